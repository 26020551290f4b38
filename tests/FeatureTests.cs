// One test per feature of the game, through the host's scenes and input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ChartboostSDK;
using com.sylato.notification_library;
using Facebook.Unity;
using GoogleMobileAds.Api;
using Revmob;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class FeatureTests
{
    // The Startup Scene boots GameManager (version, store, Play Games) and the Home Scene shows highscore and coins
    [Fact]
    public void Start()
    {
        Game.boot(before: () => { PlayerData.m_Highscore.Value = 420; PlayerData.m_Coins.Value = 77; });
        Game.sees("Highscore", "420", "Coins", "77", "Play");
        Assert.Contains("Google Play Services initialization success.", Game.Out.ToString());
        Assert.Contains("OnInitialized: PASS", Game.Out.ToString());
    }

    // Play opens the Game Scene with 28 slots, the texts and one piece; the first game starts the tutorial
    [Fact]
    public void NewGame()
    {
        Game.boot(tutorial: true);
        Game.play();
        Assert.Equal(28, Host.screen().Count(l => l.StartsWith("mesh Slot ")));
        Game.sees("Score", "0", "Highscore", "Coins", "150", "Undo", "Erase", "Garbage", "This game is about triangles.");
        Assert.Equal(new[] { "Piece 1 (0.00, -3.20)" }, Game.piece());
    }

    // A piece dragged onto free slots lands there, a drop that does not fit goes back, the next piece comes
    [Fact]
    public void Place()
    {
        // Slot 11 holds a level-2 triangle; the pieces to come are a single 1, then a double of 1
        // and 3.
        Game.boot(before: () => Game.store(new Dictionary<int, int> { [11] = 2 }, new[] { 1 }, new[] { 1, 3 }));
        Game.play();
        // Slot 11 is taken, so this drop does not fit.
        Game.put(11);
        // This drop lands beside the board at (3, 3); the one-second wait lets the piece go back
        // to (0, -3.2).
        Host.drag(0, -3.2f, 3, 3);
        Host.wait(1);
        Assert.Equal(new[] { "Piece 1 (0.00, -3.20)" }, Game.piece());
        Game.put(12);
        Assert.Contains("mesh Triangle 1 on slot 12 (0.59, -0.68)", Host.screen());
        Assert.Equal(new[] { "Piece 1 (-0.29, -3.37)", "Piece 3 (0.29, -3.03)" }, Game.piece());
        // The double's two triangles go to slots 0 and 3 together.
        Game.put(0, 3);
        Assert.Equal(new[] { "Triangle 1 on slot 0", "Triangle 3 on slot 3", "Triangle 2 on slot 11", "Triangle 1 on slot 12" }, Game.board());
        Assert.NotEmpty(Game.piece());
    }

    // A double turns right and left before it is placed
    [Fact]
    public void Rotate()
    {
        Game.boot(before: () => Game.store(new Dictionary<int, int>(), new[] { 1, 2 }, new[] { 1, 2 }, new[] { 3 }));
        Game.play();
        // Unturned, the double does not fit slots 11 and 12, so nothing is placed.
        Game.put(11, 12);
        Assert.Empty(Game.board());
        Game.click("Rotate Right", 0.5f);
        Game.put(11, 12);
        Assert.Equal(new[] { "Triangle 1 on slot 11", "Triangle 2 on slot 12" }, Game.board());
        // Two left turns bring the next double to fit slots 16 and 17.
        Game.click("Rotate Left", 0.5f);
        Game.click("Rotate Left", 0.5f);
        Game.put(16, 17);
        Assert.Equal(new[] { "Triangle 1 on slot 11", "Triangle 2 on slot 12", "Triangle 1 on slot 16", "Triangle 2 on slot 17" }, Game.board());
    }

    // Three level-1 triangles merge into a level 2 at the placed one, which chains into a level 3: a 2x combo
    [Fact]
    public void MergeAndScore()
    {
        Game.boot(before: () => Game.store(new Dictionary<int, int> { [11] = 1, [18] = 1, [13] = 2, [14] = 2 }, new[] { 1 }, new[] { 3 }));
        Game.play();
        Game.put(12);
        Assert.Equal(new[] { "Triangle 3 on slot 12" }, Game.board());
        Game.sees("2x Combo!", "+18", "18");
        Assert.Equal(18, PlayerData.m_Score.Value);
        Assert.Equal(new[] { 1, 1, 1 }, new[] { PlayerData.m_Merge1Count.Value, PlayerData.m_Merge2Count.Value, PlayerData.m_Combo2XCount.Value });
        // one merge sound a merged level
        Assert.Equal(new[] { "merge0", "merge1", "merge2", "merge3" }, Game.Out.ToString().Split('\n').Where(l => l.StartsWith("Sound: merge")).Select(l => l.Substring(7).Trim()));

        // a combo while the last combo's text goes away shows its text for its own life
        Game.boot(before: () => Game.store(new Dictionary<int, int> { [11] = 1, [18] = 1, [13] = 2, [14] = 2, [9] = 1, [8] = 1, [3] = 2, [2] = 2 }, new[] { 1 }, new[] { 1 }, new[] { 3 }));
        Game.play();
        Game.put(12);
        // This piece is placed while the first combo's text is still going away.
        Game.put(10);
        Game.sees("2x Combo!");
    }

    // Three level-7 triangles explode and clear their neighbours: 21 x 2 + (2 + 3) x 3
    [Fact]
    public void Explosion()
    {
        Game.boot(before: () => Game.store(new Dictionary<int, int> { [11] = 7, [18] = 7, [13] = 2, [5] = 3, [27] = 4 }, new[] { 7 }, new[] { 1 }));
        Game.play();
        Game.put(12);
        Host.wait(0.5f);
        // Slots 13 and 5 are cleared as neighbours; slot 27 is out of reach and keeps its level 4.
        Assert.Equal(new[] { "Triangle 4 on slot 27" }, Game.board());
        // 21 x 2 = 42, plus (2 + 3) x 3 = 15, gives 57.
        Game.sees("Explosion!!!", "+57");
        Assert.Equal(57, PlayerData.m_Score.Value);
        Assert.Equal(1, PlayerData.m_ExplosionCount.Value);
    }

    // Undo takes back the last placement (triangles, piece, score, counters), charges 10 coins, the price goes to 14
    [Fact]
    public void Undo()
    {
        Game.boot(before: () => Game.store(new Dictionary<int, int> { [11] = 1, [18] = 1 }, new[] { 1 }, new[] { 2 }));
        Game.play();
        Game.put(12);
        Assert.Equal(new[] { "Triangle 2 on slot 12" }, Game.board());
        Game.click("Undo");
        Assert.Equal(new[] { "Triangle 1 on slot 11", "Triangle 1 on slot 18" }, Game.board());
        Assert.Equal(new[] { "Piece 1 (0.00, -3.20)" }, Game.piece());
        // The score goes back to 0, coins are 150 - 10 = 140, and the next price is 14.
        Game.sees("0", "140", "14");
        Assert.Equal(new[] { 0, 0, 140, 14 }, new[] { PlayerData.m_Score.Value, PlayerData.m_Merge1Count.Value, PlayerData.m_Coins.Value, PlayerData.m_UndoActionCurrentPrice.Value });
    }

    // Erase marks the triangles, a tap beside them costs nothing, a tap on one removes it for 10 coins; Undo brings it back
    [Fact]
    public void Erase()
    {
        Game.boot(before: () => Game.store(new Dictionary<int, int> { [11] = 1, [18] = 2 }, new[] { 3 }, new[] { 3 }));
        Game.play();
        Game.put(27);
        Game.click("Erase");
        Assert.Contains("Triangle 1 on slot 11 erasable", Game.board());
        // (3, 3) hits no triangle, so nothing is removed or charged.
        Host.tap(3, 3);
        Host.wait(0.5f);
        Assert.Equal(new[] { "Triangle 1 on slot 11", "Triangle 2 on slot 18", "Triangle 3 on slot 27" }, Game.board());
        Assert.Equal(150, PlayerData.m_Coins.Value);
        Game.click("Erase");
        // (0, -0.34) lies on slot 11's triangle.
        Host.tap(0, -0.34f);
        Host.wait(0.5f);
        Assert.Equal(new[] { "Triangle 2 on slot 18", "Triangle 3 on slot 27" }, Game.board());
        // 150 - 10 = 140 coins, and the price rises to 14.
        Game.sees("140", "14");
        Game.click("Undo");
        Assert.Equal(new[] { "Triangle 1 on slot 11", "Triangle 2 on slot 18", "Triangle 3 on slot 27" }, Game.board());
    }

    // Garbage throws the piece away for one of other levels, charges 10 coins (price 14); Undo brings it back
    [Fact]
    public void Garbage()
    {
        Game.boot(before: () => Game.store(new Dictionary<int, int>(), new[] { 1 }));
        Game.play();
        Game.click("Garbage");
        Assert.NotEmpty(Game.piece());
        // The new piece is of some level other than 1.
        Assert.DoesNotContain(Game.piece(), p => p.StartsWith("Piece 1 "));
        Game.sees("140", "14");
        Game.click("Undo");
        Assert.Equal(new[] { "Piece 1 (0.00, -3.20)" }, Game.piece());
    }

    // An action the coins do not cover shows a message, then the Shop
    [Fact]
    public void TooFewCoins()
    {
        // 5 coins are below the 10-coin price of Garbage.
        Game.boot(before: () => PlayerData.m_Coins.Value = 5);
        Game.play();
        Game.click("Garbage");
        Game.sees("You ran out of coin. Don't worry, you can get some in the shop.");
        Game.click("OK");
        Game.sees("Shop", "Remove Ads", "400 Coins", "EUR 0.9");
        // The refused action charges nothing.
        Assert.Equal(5, PlayerData.m_Coins.Value);
    }

    // Filling the last slot ends the game: Evaluation counts the score, new highscore posted, score/5 coins; Retry starts over
    [Fact]
    public void GameOver()
    {
        Game.boot(before: () =>
        {
            // Placing the level-3 piece on slot 12 fills the board and ends the game.
            Game.store(Game.full(1, 2, 12), new[] { 3 });
            PlayerData.m_Score.Value = 100;
        });
        Game.play();
        Game.put(12);
        Game.sees("Wow! Amazing!");
        // The wait covers the evaluation counting up the score.
        Host.wait(7);
        Game.sees("100", "New highscore!", "20");
        // 150 starting coins plus 100 / 5 = 20 gives 170.
        Assert.Equal(new[] { 100, 100, 170 }, new[] { PlayerData.m_Score.Value, PlayerData.m_Highscore.Value, PlayerData.m_Coins.Value });
        string log = Game.Out.ToString();
        Assert.Contains("ReportScore 100 Success", log);
        Assert.Contains("GameAnalytics design event: Score = 100", log);
        Game.click("Share");
        // The default of -1 makes a missing entry fail this check.
        Assert.True(PlayerPrefs.GetInt("PlayerFloatValue", -1) > 0, "the share is not recorded");
        Game.click("Retry");
        Assert.Empty(Game.board());
        Assert.Equal(0, PlayerData.m_Score.Value);
        Assert.NotEmpty(Game.piece());

        // a game below the stored highscore shares the highscore, not this game's score
        Game.boot(before: () =>
        {
            Game.store(Game.full(1, 2, 12), new[] { 3 });
            PlayerData.m_Score.Value = 100;
            PlayerData.m_Highscore.Value = 500;
            PlayerData.m_PlayedGameCount.Value = 30;
        });
        Game.play();
        Game.put(12);
        Host.wait(7);
        Game.click("Share");
        Assert.Contains("My highscore is 500.", Game.Out.ToString());
        // games after the thirtieth still count
        Assert.Equal(31, PlayerData.m_PlayedGameCount.Value);
    }

    // The board, piece, score and prices survive leaving the game and restarting the program
    [Fact]
    public void SaveAndResume()
    {
        Game.boot(before: () => { Game.store(new Dictionary<int, int> { [11] = 1, [18] = 1 }, new[] { 1 }, new[] { 2 }); PlayerData.m_Coins.Value = 1000; });
        Game.play();
        Game.put(12);
        Game.put(27);
        // more pieces than the stack keeps
        for (int i = 0; i < Configs.UndoStepMaxCount; i++)
        {
            Game.click("Garbage");
        }
        List<string> piece = Game.piece();
        // clear: false keeps the stored data, as a restart of the program does.
        Game.boot(clear: false);
        Game.play();
        Assert.Equal(new[] { "Triangle 2 on slot 12", "Triangle 2 on slot 27" }, Game.board());
        Assert.Equal(piece, Game.piece());
        // Score 3. Ten Garbage presses at 10, 14, ..., 46 cost 280, so 1000 - 280 = 720 coins, and
        // the next price is 50.
        Game.sees("3", "720", "50");
    }

    // Pause offers Retry (asked first), Shop, Settings and Home
    [Fact]
    public void Pause()
    {
        Game.boot(before: () => { Game.store(new Dictionary<int, int> { [11] = 1 }, new[] { 2 }); PlayerData.m_Score.Value = 50; });
        Game.play();
        Game.click("Pause");
        Game.sees("Pause", "Retry", "Shop", "Settings", "Home");
        Game.click("Shop");
        Game.sees("Remove Ads");
        // a dialog goes away in its disappear time (0.2 s), not its appear time (0.3 s)
        Game.click("Close", 0.25f);
        Game.seesNot("Remove Ads");
        Game.click("Pause");
        Game.click("Settings");
        Game.sees("Unmuted");
        Game.click("Close");
        Game.click("Pause");
        Game.click("Retry");
        Game.sees("Are you sure want to retry?");
        Game.click("Yes");
        Assert.Empty(Game.board());
        Assert.Equal(0, PlayerData.m_Score.Value);
        Game.click("Pause");
        Game.click("Home");
        Game.sees("Play", "How to play");
    }

    // The store declines purchases unless it is paid; a rewarded video and a Facebook share give 200 coins each
    [Fact]
    public void Shop()
    {
        // Chartboost having ads lets the rewarded video for 200 coins play.
        Game.boot(before: () => Chartboost.AdsAvailable = true);
        Game.play();
        Game.click("Pause");
        Game.click("Shop");
        // Without approval the store declines both purchases.
        Game.click("400 Coins");
        Game.click("Remove Ads");
        Assert.Contains("OnPurchaseFailed", Game.Out.ToString());
        Assert.Equal(new[] { 150, 0 }, new[] { PlayerData.m_Coins.Value, PlayerData.m_RemoveAdsBought.Value });
        Game.click("Pause");
        Game.click("Shop");
        // From here on the store pays every purchase.
        UnityPurchasing.ApprovePurchases = true;
        Game.click("400 Coins");
        // 150 + 400 = 550.
        Assert.Equal(550, PlayerData.m_Coins.Value);
        // A rewarded video, then a share, each add 200: first 750, then 950.
        Game.click("200 Coins");
        Game.sees("You earned 200 coins.");
        Game.click("OK");
        Assert.Equal(750, PlayerData.m_Coins.Value);
        Game.click("200 Coins for share");
        Game.click("OK");
        Assert.Equal(950, PlayerData.m_Coins.Value);
        // A second share right after the first is refused with the time left to wait.
        Game.click("200 Coins for share");
        Assert.Contains(Host.screen(), l => l.StartsWith("text You can't share at the moment please try again 29 minutes") || l.StartsWith("text You can't share at the moment please try again 30 minutes"));
    }

    // Settings mutes (kept over a restart) and turns the notifications off after asking
    [Fact]
    public void Settings()
    {
        Game.boot();
        Game.click("Settings");
        Game.click("Unmuted");
        Game.sees("Muted");
        Game.click("Notifications enabled");
        Game.sees("You are not going to receive the daily coin pack! Are you sure want to turn off the notifications?");
        Game.click("Yes");
        Game.sees("Notifications disabled");
        // Turning notifications off drops every scheduled one.
        Assert.Empty(Notifier.Schedules);
        // After the restart both settings must hold and nothing may be scheduled again.
        Game.boot(clear: false);
        Game.click("Settings");
        Game.sees("Muted", "Notifications disabled");
        Assert.Empty(Notifier.Schedules);
    }

    // Home's How to play asks when a game is in progress, Contact us opens a mail, Social invites and opens Play Games
    [Fact]
    public void Home()
    {
        // Two recipients give FacebookInvite = 2; the stored game makes How to play ask first.
        Game.boot(before: () => { Game.store(new Dictionary<int, int> { [11] = 1 }, new[] { 2 }); FB.AppRequestRecipients.AddRange(new[] { "ann", "bob" }); });
        Game.click("Contact us");
        Assert.Contains("Open URL: mailto:feedback@metrio.example?subject=Metrio Remark", Game.Out.ToString());
        Game.click("Social");
        Game.click("Invite");
        Game.click("Leaderboard");
        Game.click("Achievements");
        string log = Game.Out.ToString();
        Assert.Contains("GameAnalytics design event: FacebookInvite = 2", log);
        Assert.Contains("Play Games leaderboards:", log);
        Assert.Contains("Play Games achievements:", log);
        Game.click("Close");
        Game.click("How to play");
        Game.sees("Are you sure want to play tutorial? The current status will be lost!");
        // Waits 2 s for the tutorial to start.
        Game.click("Yes", 2);
        Game.sees("This game is about triangles.");
        Assert.Empty(Game.board());
    }

    // The tutorial greets, accepts only slot 12, then 11 and 18, keeps its step over a restart, then asks to rotate right and left
    [Fact]
    public void Tutorial()
    {
        Game.boot(tutorial: true);
        Game.play();
        Game.click("OK");
        Game.sees("Match 3 or more triangles to get points.");
        Game.click("OK");
        // The tutorial refuses slot 11 here; only slot 12 is accepted first.
        Game.put(11);
        Assert.Empty(Game.board());
        Game.put(12);
        Assert.Equal(new[] { "Triangle 1 on slot 12" }, Game.board());
        // This restarts in the middle of the tutorial, and the greeting must not come back.
        Game.boot(clear: false);
        Game.play();
        Game.seesNot("This game is about triangles.");
        // Slot 18 before slot 11 is refused.
        Game.put(18);
        Assert.Equal(new[] { "Triangle 1 on slot 12" }, Game.board());
        Game.put(11);
        Game.put(18);
        // 11 and 18 with 12 make three level-1 triangles, which merge into a level 2 at the last
        // placed slot, 18.
        Assert.Equal(new[] { "Triangle 2 on slot 18" }, Game.board());
        Assert.Equal(2, Game.piece().Count);
        int status = PlayerData.m_TutorialStatus.Value;
        // A left turn before the asked-for right turn does not advance the tutorial.
        Game.click("Rotate Left");
        Assert.Equal(status, PlayerData.m_TutorialStatus.Value);
        Game.click("Rotate Right");
        Game.click("Rotate Left");
        Assert.Equal(status + 2, PlayerData.m_TutorialStatus.Value);
    }

    // A combo of merges unlocks the first merge, score and combo tiers on Play Games, reveals the next, and keeps them
    [Fact]
    public void Achievements()
    {
        Game.boot(before: () => Game.store(new Dictionary<int, int> { [11] = 1, [18] = 1, [13] = 2, [14] = 2 }, new[] { 1 }, new[] { 3 }));
        Game.play();
        Game.put(12);
        Game.click("Pause");
        Game.click("Home");
        Game.click("Social");
        Game.click("Achievements");
        string log = Game.Out.ToString();
        // For each kind reached, tier 01 is unlocked and tier 02 is revealed at 0%.
        foreach (string kind in new[] { "MERGE", "SCORE", "COMBO2X" })
        {
            Assert.Contains(kind + "_ACHIEVEMENT_ID_01: 100%", log);
            Assert.Contains(kind + "_ACHIEVEMENT_ID_02: 0%", log);
        }
        // No 3x combo happened, so that kind is not revealed at all.
        Assert.DoesNotContain("COMBO3X_ACHIEVEMENT_ID_01", log);
        // The unlocked state is saved in the MergeAchievements file.
        Assert.Contains("\"m_Completed\":true", GameDataStorage.LoadSerializedDataFromFile("MergeAchievements", ""));
    }

    // Opening the app from the afternoon notification gives the daily coin pack, the morning one does not
    [Fact]
    public void DailyNotification()
    {
        Game.boot();
        // Notification 0, the morning one, is counted but gives no coin pack.
        Host.notification(0);
        Host.wait(1);
        Assert.Equal(1, PlayerData.m_StartupFromNotificationCount0.Value);
        Game.seesNot("Daily coin pack");
        Host.notification(1);
        Host.wait(1);
        Game.sees("Daily coin pack", "Hurray! You gain 150 coins today.");
        Game.click("Collect");
        // 150 + 150 = 300.
        Game.sees("300");
        Assert.Equal(300, PlayerData.m_Coins.Value);
    }

    // A banner, and at game over a Chartboost interstitial, else AdMob's; none once Remove ads is bought
    [Fact]
    public void Ads()
    {
        // Each case is (Chartboost has ads, Remove ads bought).
        foreach ((bool chartboost, bool removed) in new[] { (true, false), (false, false), (true, true) })
        {
            Game.boot(before: () =>
            {
                Chartboost.AdsAvailable = chartboost;
                AdRequest.AdsAvailable = true;
                PlayerData.m_RemoveAdsBought.Value = removed ? 1 : 0;
                Game.store(Game.full(1, 2, 12), new[] { 3 });
            });
            Game.play();
            bool admob = false;
            // The private interstitial is read to hook OnAdOpening and so learn whether AdMob's ad
            // was shown.
            InterstitialAd ad = (InterstitialAd)typeof(AdmobManager).GetField("interstitial", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(AdsManager.instance.GetComponent<AdmobManager>());
            if (ad != null)
            {
                // When the field is null, admob stays false.
                ad.OnAdOpening += (sender, args) => admob = true;
            }
            Game.put(12);
            // The wait gives the game-over flow time to show its interstitial.
            Host.wait(5);
            string log = Game.Out.ToString();
            Assert.Equal(!removed, log.Contains("Admob: HandleOnAdLoaded"));
            Assert.Equal(!removed && chartboost, log.Contains("didCloseInterstitial: Default"));
            Assert.Equal(!removed && !chartboost, admob);
        }
    }

    // The Home logo triangle turns by 120 degrees and takes the next colour, again and again
    [Fact]
    public void LogoTriangle()
    {
        Game.boot();
        Transform logo = HomeManager.instance.m_LogoTriangle.transform;
        // The angle is compared to one decimal place.
        Assert.Equal(0, logo.rotation.eulerAngles.z, 1);
        // After 2.5 s one 120-degree turn is done.
        Host.wait(2.5f);
        Assert.Equal(120, logo.rotation.eulerAngles.z, 1);
        Assert.Equal(Configs.TriangleColors[1], (Color32)logo.GetComponent<MeshRenderer>().material.color);
        Host.wait(2);
        Assert.Equal(Configs.TriangleColors[2], (Color32)logo.GetComponent<MeshRenderer>().material.color);
    }

    // Button, grab and place sounds play from Resources/Sounds, and none when muted
    [Fact]
    public void Sounds()
    {
        foreach (int mute in new[] { 0, 1 })
        {
            Game.boot(before: () => { PlayerData.m_Mute.Value = mute; Game.store(new Dictionary<int, int>(), new[] { 1 }); });
            Game.play();
            Game.put(12);
            string log = Game.Out.ToString();
            // The sounds are loaded whether muted or not.
            Assert.Contains("16 sounds are loaded", log);
            Assert.Equal(mute == 0, log.Contains("Sound: DM-CGS-21") && log.Contains("Sound: DM-CGS-32") && log.Contains("Sound: place"));
            // When muted, not a single sound line is printed.
            Assert.Equal(mute == 0, log.Contains("Sound: "));
        }
    }

    // RevMobManager answers showBanner, showInterstitial and showRewardedVideo through their callbacks
    [Fact]
    public void RevMobManager()
    {
        // The type is looked up by name, since inside this class RevMobManager names the test
        // method.
        Type type = typeof(GameManager).Assembly.GetType("RevMobManager");
        List<string> answers = new List<string>();
        // Boots with or without ads and starts a RevMobManager; gives a way to call its show methods
        Func<bool, Action<string, Action<bool>>> start = available =>
        {
            Game.boot(before: () => RevMob.AdsAvailable = available);
            Component manager = new GameObject("RevMob").AddComponent(type);
            answers.Clear();
            // init takes app ids per platform and the name of the listener's object, which
            // RevMob.Start looks up.
            type.GetMethod("init").Invoke(manager, new object[] { new Dictionary<string, string> { ["Android"] = "id" }, "RevMob" });
            // The wait lets SessionIsStarted, which is posted for a later frame, arrive.
            Host.wait(0.1f);
            return (name, cb) => type.GetMethod(name).Invoke(manager, new object[] { cb });
        };
        foreach (bool available in new[] { false, true })
        {
            Action<string, Action<bool>> call = start(available);
            foreach (string show in new[] { "showBanner", "showInterstitial", "showRewardedVideo" })
            {
                call(show, ok => answers.Add(show + " " + ok));
                // Each answer also comes on a later frame.
                Host.wait(0.1f);
            }
            Assert.Contains("showBanner " + available, answers);
            Assert.Contains("showRewardedVideo " + available, answers);
            Assert.Contains("showInterstitial " + available, answers);
        }

        // a banner with no callback waiting, shown or failed, leaves the waiting interstitial's answer alone
        foreach (bool banner in new[] { true, false })
        {
            Action<string, Action<bool>> call = start(true);
            // The banner and the interstitial get opposite fills, so the answer shows which ad it
            // came from.
            RevMob.AdsAvailable = banner;
            call("showBanner", null);
            if (banner)
            {
                // the banner is received: it is shown on the next frame, after the interstitial is asked for
                Engine.RunFrame();
            }
            RevMob.AdsAvailable = !banner;
            call("showInterstitial", ok => answers.Add("showInterstitial " + ok));
            Host.wait(0.1f);
            Assert.Equal(new[] { "showInterstitial " + !banner }, answers);
        }
    }

    // Data stored under another data version is cleared at start
    [Fact]
    public void DataVersion()
    {
        Game.boot(before: () =>
        {
            // One below the current version counts as another data version.
            PlayerPrefs.SetInt("DataVersion", PlayerData.m_DataVersion - 1);
            PlayerData.m_Coins.Value = 999;
            GameDataStorage.SaveSerializedDataToFile("PlacedTriangles", "[]");
        });
        // Coins are back to the 150 a new player has.
        Game.sees("150");
        Assert.Equal(PlayerData.m_DataVersion, PlayerPrefs.GetInt("DataVersion", 0));
        // The cleared file gives back the default.
        Assert.Equal("gone", GameDataStorage.LoadSerializedDataFromFile("PlacedTriangles", "gone"));
    }
}
