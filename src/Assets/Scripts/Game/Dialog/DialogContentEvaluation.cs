/*
 * End-of-game result dialog. born counts the score up with a ticking sound and stores a new
 * highscore, which is also posted to the leaderboard. It adds the coins earned to the player's
 * total and sends analytics. It then reveals the highscore, coin and new-highscore elements in
 * sequence. After that it either shows the rate-us dialog or an interstitial ad, depending on
 * whether remove-ads was bought. UI input is blocked from the start of born until that last step.
 * init must run before born, since the buttons and born use the stored frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DialogContentEvaluation : DialogContent 
{
	public Text m_ScoreText;
	public Text m_HighscoreText;
	public GameObject m_NewHighscoreText;
	public Text m_CoinText;

	public Button m_ShareButton;
	public Button m_RetryButton;
	public Button m_HomeButton;

	private DialogFrame m_Frame;

	void Awake()
	{
		m_ShareButton.onClick.AddListener (onShareClick);
		m_RetryButton.onClick.AddListener (onRetryClick);
		m_HomeButton.onClick.AddListener (onHomeClick);

		m_NewHighscoreText.SetActive (false);
	}

	private void onShareClick()
	{
		FacebookManager.instance.share (new FacebookManager.ShareData ("Metrio Merge Triangle Puzzle", string.Format ("My highscore is {0}.\nCan you beat it?", PlayerData.m_Highscore.Value)), success => {
		});
	}

	private void onRetryClick()
	{
		// Closes the frame first and starts a new game only from its completion callback.
		m_Frame.die (() => {
			GamePlayManager.instance.initGame();
		});
	}

	private void onHomeClick()
	{
		m_Frame.die (GameManager.instance.onHomeButtonClick);
	}

	void showNewHighscoreText()
	{
		m_NewHighscoreText.SetActive (true);

		Text text = m_NewHighscoreText.GetComponent<Text>();
		Color color = text.color;
		this.animateTLoop(1, t => {
			color.a = t;
			text.color = color;
		});
	}

	public override void born(System.Action done = null)
	{
		GameManager.instance.blockUI ();

		m_Frame.setTitleText ("Wow! Amazing!");
		m_Frame.m_Window.sizeDelta = new Vector2 (530, 790);

		animObj (m_ScoreText, 0);
		// Shows the previous highscore, because the stored value is updated only below.
		animObj (m_HighscoreText, PlayerData.m_Highscore.Value);
		animObj (m_CoinText, 0);

		m_NewHighscoreText.SetActive (false);

		bool newHighscore = false;

		if (PlayerData.m_Score.Value > PlayerData.m_Highscore.Value) {
			PlayerData.m_Highscore.Value = PlayerData.m_Score.Value;
			LeaderboardManager.instance.postScore (PlayerData.m_Highscore.Value);
			newHighscore = true;
		}

		int coins =  Configs.evaluateCoinsFromScore(PlayerData.m_Score.Value);
		// Coins are added before sendAnalytics, so the reported coin total includes this game's
		// earnings.
		PlayerData.m_Coins.Value += coins;

		sendAnalytics (coins);
		PlayerData.m_InitializeGame.Value = 1;
		PlayerData.m_TutorialStatus.Value = -1;

		int score = PlayerData.m_Score.Value;
		int prevValue = 0;
		int currentValue = 0;

		// Duration is score^0.3 clamped to 2–5 s: a score of 100 gives about 3.98 s, and 1000
		// gives 7.94, clamped to 5.
		this.animateT (Mathf.Clamp(Mathf.Pow (PlayerData.m_Score.Value, 0.3f), 2, 5), t => {
			currentValue = (int) EasingFunction.EaseFloat(EasingFunction.Ease.EaseOutQuad, 0, score, t);
			// The sound plays only when the displayed integer changes, not on every frame.
			if (currentValue != prevValue) {
				m_ScoreText.text = currentValue.ToString();
				prevValue = currentValue;
				AudioManager.instance.playSound(Configs.Effects.ButtonRelease);
			}
		}, () => {
			// One second after the count-up, the text is pinned to the exact score. A new
			// highscore then chains the highscore pop, then the coin pop. Otherwise coins pop only
			// when some were earned.
			this.delay(1, () => {
				m_ScoreText.text = score.ToString ();
				if (newHighscore) {
					animObj (m_HighscoreText, PlayerData.m_Highscore.Value, () => {
						animObj (m_CoinText, coins);
					});

					this.delay (0.2f, () => {
						m_NewHighscoreText.SetActive (true);
						appearObj (m_NewHighscoreText, () => {
							lfoText (m_NewHighscoreText.GetComponent<Text> ());
						});
					});
				} else if (coins > 0)
				{
					animObj (m_CoinText, coins);
				}
			});

			// Both branches end in unblockUI, releasing the block taken at the top of born. The
			// rate-us path waits another 1.5 s first.
			this.delay (1.5f, () => {
				if (Configs.canShowRateUsDialog())
				{
					this.delay(1.5f, ()=>{
						GameManager.instance.unblockUI ();
						GameManager.instance.showRateUsDialog();
					});
				}
				else
				{
					if (PlayerData.m_RemoveAdsBought.Value == 0)
					{
						AdsManager.instance.showInterstitial ();
					}
					GameManager.instance.unblockUI ();
				}
			});
		});
	}

	public override void init(DialogContentDescriptor desc) 
	{
		// Must run before born, because born and the button handlers use m_Frame.
		m_Frame = desc.Frame;
	}

	void animObj(Text text, int value, System.Action done = null)
	{
		text.text = value.ToString ();
		appearObj (text.gameObject, done);
	}

	void appearObj(GameObject go, System.Action done = null)
	{
		AudioManager.instance.playSound(Configs.Effects.ButtonRelease);
		// Pops the object from zero to full scale over 0.5 s with an elastic ease and then calls
		// done, which lets callers chain reveals.
		this.animateT (0.5f, t => {
			go.transform.localScale = EasingFunction.EaseVector3(EasingFunction.Ease.EaseOutElastic, Vector3.zero, Vector3.one, t);
		}, done);
	}

	void lfoText(Text text)
	{
		Color color = text.color;

		this.animateTLoop (1, t => {
			// Alpha follows a cosine pulse: t = 0 gives 1, t = 0.5 gives 0, and t = 1 gives 1
			// again.
			color.a = Mathf.Cos (t * Mathf.PI * 2) * 0.5f + 0.5f;
			text.color = color;
		});
	}

	void sendEventPerGame(string game, PlayerIntValue value)
	{
		sendEventPerGame (game, value.Name, value.Value);
	}

	void sendEventPerGame(string game, string name, int value)
	{
		sendEvent (string.Format("{0} Per {1} Game", name, game), value);
	}

	void sendEvent(PlayerIntValue value)
	{
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent (value.Name, value.Value);
	}

	void sendEvent(string name, int value)
	{
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent (name, value);
	}

	void sendAnalytics(int coins)
	{
		// The played-game counter is incremented here, so this must run once per evaluation.
		int playedGameCount = PlayerData.m_PlayedGameCount.Value + 1;
		PlayerData.m_PlayedGameCount.Value = playedGameCount;
		if (playedGameCount <= 30) {
			// For game 3 the index is "3.", producing event names of the form "<name> Per 3.
			// Game". Per-game events are sent only for the first 30 games.
			string playedGameIndex = playedGameCount + ".";

			sendEventPerGame (playedGameIndex, PlayerData.m_Score);
			sendEventPerGame (playedGameIndex, PlayerData.m_Coins);
			sendEventPerGame (playedGameIndex, "EvaluatedCoins", coins);

			sendEventPerGame (playedGameIndex, PlayerData.m_UndoActionUsedCount);
			sendEventPerGame (playedGameIndex, PlayerData.m_GarbageActionUsedCount);
			sendEventPerGame (playedGameIndex, PlayerData.m_EraseActionUsedCount);

			sendEventPerGame (playedGameIndex, PlayerData.m_Merge1Count);
			sendEventPerGame (playedGameIndex, PlayerData.m_Merge2Count);
			sendEventPerGame (playedGameIndex, PlayerData.m_Merge3Count);
			sendEventPerGame (playedGameIndex, PlayerData.m_Merge4Count);
			sendEventPerGame (playedGameIndex, PlayerData.m_Merge5Count);
			sendEventPerGame (playedGameIndex, PlayerData.m_Merge6Count);

			sendEventPerGame (playedGameIndex, PlayerData.m_Combo2XCount);
			sendEventPerGame (playedGameIndex, PlayerData.m_Combo3XCount);

			sendEventPerGame (playedGameIndex, PlayerData.m_ExplosionCount);
		}

		// Totals are sent after every game, regardless of the 30-game limit.
		sendEvent (PlayerData.m_Score);
		sendEvent (PlayerData.m_Coins);
		sendEvent ("EvaluatedCoins", coins);

		sendEvent (PlayerData.m_PlayedGameCount);

		sendEvent (PlayerData.m_UndoActionUsedCount);
		sendEvent (PlayerData.m_GarbageActionUsedCount);
		sendEvent (PlayerData.m_EraseActionUsedCount);

		sendEvent (PlayerData.m_Merge1Count);
		sendEvent (PlayerData.m_Merge2Count);
		sendEvent (PlayerData.m_Merge3Count);
		sendEvent (PlayerData.m_Merge4Count);
		sendEvent (PlayerData.m_Merge5Count);
		sendEvent (PlayerData.m_Merge6Count);

		sendEvent (PlayerData.m_Combo2XCount);
		sendEvent (PlayerData.m_Combo3XCount);

		sendEvent (PlayerData.m_ExplosionCount);
	}
}
