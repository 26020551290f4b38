/*
 * Drives the home screen. Awake adds the startup scene when no GameManager exists, registers this
 * object as the static instance, fills the highscore and coin labels, wires the five buttons and
 * keeps the coin label in step with PlayerData. Pressing play shrinks each home element in turn,
 * then unloads this scene and loads the game scene additively. Notifications are set up again at
 * Start and each time the app regains focus.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HomeManager : MonoBehaviour
{
	#region Initializing Methods

	private void Awake()
	{
		// With no GameManager present, the startup scene is added alongside this one rather than
		// replacing it.
		if (GameManager.instance == null)
		{
			SceneManager.LoadScene("Startup Scene", LoadSceneMode.Additive);
		}

		PlayerData.m_CurrentScene.Value = "Home Scene";

		GameManager.instance.CurrentCanvas = m_GuiCanvas;

		instance = this;
		
		// Init UI.
		this.m_HighscoreText.text = PlayerData.m_Highscore.ToString();
		this.m_CoinsText.text = PlayerData.m_Coins.ToString();

		// Add listeners.
		this.m_PlayButton.onClick.AddListener(this.onPlayButtonClick);
		this.m_HowToPlayButton.onClick.AddListener(this.onHowToPlayButtonClick);
		this.m_SettingsButton.onClick.AddListener(() =>
		{
			GameManager.instance.showWindow(GameManager.WindowType.Settings);
		});
		this.m_ContactUsButton.onClick.AddListener(() =>
		{
			this.email();
		});
		this.m_SocialButton.onClick.AddListener(() =>
		{
			GameManager.instance.showWindow(GameManager.WindowType.Social);
		});

		// Add observers.
		PlayerData.m_Coins.OnChangeCB = (int oldValue, int newValue) =>
		{
			this.m_CoinsText.text = PlayerData.m_Coins.ToString();
		};
	}
	
	void Start()
	{
        NotificationManager.initNotification(m_GuiCanvas);
	}

	/// <summary>
	/// Runs when the app returns to the foreground, so a notification tapped meanwhile is handled
	/// and the daily schedules are renewed.
	/// </summary>
	void OnApplicationFocus(bool hasFocus)
	{
		if (hasFocus)
		{
            NotificationManager.initNotification(m_GuiCanvas);
		}
	}

	#endregion

	/// <summary>
	/// Shrinks the object from its current scale to zero over 0.2 seconds with the given easing.
	/// </summary>
	private void animateDie(GameObject go, EasingFunction.Ease type)
	{
		Vector3 fromScale = go.transform.localScale;
		this.animateT(0.2f, (float t) =>
		{
			go.transform.localScale = EasingFunction.EaseVector3(type, fromScale, Vector3.zero, t);
		});
	}

	#region Events
	
	public void onHowToPlayButtonClick()
	{
		GameManager.instance.startTutorial();
	}

	public void onPlayButtonClick()
	{
		StartCoroutine(this.onPlayClick());
	}
	
	/// <summary>
	/// Starts the shrink of the nine elements 0.05 seconds apart, then waits 0.2 seconds, the
	/// length of one shrink, so the last element has finished before the scenes are swapped.
	/// </summary>
	private IEnumerator onPlayClick()
	{
		float gap = 0.05f;
		this.animateDie(this.m_Logo, EasingFunction.Ease.EaseInBack);
		yield return new WaitForSeconds(gap);
		this.animateDie(this.m_LogoTriangle, EasingFunction.Ease.EaseInBack);
		yield return new WaitForSeconds(gap);
		this.animateDie(this.m_Highscore, EasingFunction.Ease.EaseInBack);
		yield return new WaitForSeconds(gap);
		this.animateDie(this.m_Coins, EasingFunction.Ease.EaseInBack);
		yield return new WaitForSeconds(gap);
		this.animateDie(this.m_PlayButton.gameObject, EasingFunction.Ease.EaseInBack);
		yield return new WaitForSeconds(gap);
		this.animateDie(this.m_HowToPlayButton.gameObject, EasingFunction.Ease.EaseInBack);
		yield return new WaitForSeconds(gap);
		this.animateDie(this.m_SettingsButton.gameObject, EasingFunction.Ease.EaseInBack);
		yield return new WaitForSeconds(gap);
		this.animateDie(this.m_ContactUsButton.gameObject, EasingFunction.Ease.EaseInBack);
		yield return new WaitForSeconds(gap);
		this.animateDie(this.m_SocialButton.gameObject, EasingFunction.Ease.EaseInBack);
		yield return new WaitForSeconds(0.2f);
		// The unload is not awaited, and the game scene is loaded additively, so the startup scene
		// stays loaded.
		SceneManager.UnloadSceneAsync("Home Scene");
		SceneManager.LoadScene("Game Scene", LoadSceneMode.Additive);
	}

	#endregion
	
	/// <summary>
	/// Opens the device mail client through a mailto link with the address, subject and body filled
	/// in.
	/// </summary>
	private void email()
	{
		string email = "feedback@metrio.example";
		string subject = "Metrio Remark";
		string message = "Write here your thoughts";
		Application.OpenURL(string.Format("mailto:{0}?subject={1}&body={2}", email, subject, message));
	}

	#region Properties

	/// <summary>
	/// Set in Awake; the most recently woken HomeManager replaces any earlier one.
	/// </summary>
	public static HomeManager instance = null;

	[Header("Triangles")]
	public GameObject m_HomeTrianglePrefab;
	public GameObject m_HomeTriangleContainer;
	
	[Header("Gui")]
	public GameObject m_Logo;
	public GameObject m_LogoTriangle;
	public GameObject m_Highscore;
	public GameObject m_Coins;
	public Text m_HighscoreText;
	public Text m_CoinsText;
	public Button m_PlayButton;
	public Button m_HowToPlayButton;
	public Button m_SettingsButton;
	public Button m_ContactUsButton;
	public Button m_SocialButton;
	
	[Header("System")]
	public Canvas m_GuiCanvas;

	#endregion
}
