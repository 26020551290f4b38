/*
 * Runs the game's persistent controller, reached through the static instance set in Awake. Start
 * builds the object pools: one pool per dialog kind, plus pools for triangles, score texts and
 * explosion pieces. It preconfigures each dialog frame with its buttons and content, so the show
 * methods only need to parent and reveal a frame. It also registers the coin packages and the
 * ad-removal product with IAPManager, and loads the home scene. After that, it serves UI requests
 * such as messages, questions, the tutorial and returning home, and it projects the pointer onto
 * the z = 0 plane every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System;
using UnityEngine.UI;
using GameAnalyticsSDK;
using UnityEngine.Purchasing;

public class GameManager : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake, so if several GameManager objects wake, the last one replaces the earlier
    /// ones.
    /// </summary>
    public static GameManager instance = null;

    [Header("Prefabs")]
    public GameObject m_IntroVideo;
    public GameObject m_TrianglePrefab;
    public GameObject m_SlotPrefab;
    public GameObject m_TriangleminoPrefab;
    public GameObject m_ComboTextPrefab;
    public GameObject m_OverallScoreTextPrefab;
    public GameObject m_ScoreTextPrefab;
    public GameObject m_ExplosionTrianglePrefab;

    [Header("Dialogs")]
    public GameObject m_DialogFrame;
    public GameObject m_Bubble;

    [HideInInspector]
    public PoolManager m_TrianglePool;
    [HideInInspector]
    public PoolManager m_TriangleMinoPool;
    [HideInInspector]
    public PoolManager m_ComboTextPool;
    [HideInInspector]
    public PoolManager m_OverallScoreTextPool;
    [HideInInspector]
    public PoolManager m_ScoreTextPool;
    [HideInInspector]
    public PoolManager m_ExplosionTrianglePool;

    /// <summary>
    /// Each value is a key into m_WindowPools, which Start fills for every value before
    /// preloadWindow or the show methods look one up.
    /// </summary>
    public enum WindowType { Pause, Shop, Evaluation, Settings, Achievements, Leaderboard, Social, Message, Question };
    [HideInInspector]
    private Dictionary<WindowType, PoolManager> m_WindowPools = new Dictionary<WindowType, PoolManager>();


    private Canvas m_CurrentCanvas = null;
    /// <summary>
    /// The show methods and notificationEnableButton read this property, so it must be set to a
    /// live canvas before any dialog is shown.
    /// </summary>
    public Canvas CurrentCanvas { get; set; }

    [Header("System")]
    public EventSystem m_EventSystem = null;

    /// <summary>
    /// Counts dialogs reported as open through pushDialog and popDialog. It is a plain counter with
    /// no lower bound, so the calls must come in pairs.
    /// </summary>
    private int m_DialogStack = 0;

    /// <summary>
    /// The settings dialog shares one descriptor per state, and muteButton switches the button
    /// between the two.
    /// </summary>
    private DialogElementButtonDescriptor m_AudioMutedButtonDesc;
    private DialogElementButtonDescriptor m_AudioUnmutedButtonDesc;

    /// <summary>
    /// Same pairing for the notification toggle, used by notificationEnableButton.
    /// </summary>
    private DialogElementButtonDescriptor m_NotificationDisaledButtonDesc;
    private DialogElementButtonDescriptor m_NotificationEnabledButtonDesc;

    /// <summary>
    /// Filled by loadIAP: the ad-removal product first, then one consumable per coin package. The
    /// whole list is handed to IAPManager.Init.
    /// </summary>
    public List<IAPProduct> m_IAPProducts = new List<IAPProduct>();
    /// <summary>
    /// Describes a coin package once. The same list supplies both the store product ids in loadIAP
    /// and the shop buttons in preloadWindow, so the package id a button buys matches a registered
    /// product.
    /// </summary>
    private class PurchaseElement
    {
        private string m_Name;
        private string m_Price;
        private string m_Package;
        private Action m_OnBuy;

        public PurchaseElement(string name, string price, string package, Action onBuy) { m_Name = name; m_Price = price; m_Package = package; m_OnBuy = onBuy; }

        public string Name { get { return m_Name; } }
        public string Price { get { return m_Price; } }
        public string Package { get { return m_Package; } }
        public Action OnBuy { get { return m_OnBuy; } }
    }
    /// <summary>
    /// Filled by loadIAP, which Start calls before preloadWindow(Shop) iterates this list. The list
    /// is therefore populated by the time the shop buttons are built.
    /// </summary>
    private List<PurchaseElement> m_PurchaseElements = new List<PurchaseElement>();

    /// <summary>
    /// Deactivating the EventSystem object stops UI input from reaching any element until unblockUI
    /// reactivates it.
    /// </summary>
    public void blockUI()
    {
        m_EventSystem.gameObject.SetActive(false);
    }

    public void unblockUI()
    {
        m_EventSystem.gameObject.SetActive(true);
    }

    /// <summary>
    /// The blocked state is read directly from the EventSystem's active flag, so no separate field
    /// can drift from it.
    /// </summary>
    public bool isUIBlocked()
    {
        return !m_EventSystem.gameObject.activeSelf;
    }

    /// <summary>
    /// Awake runs before any Start, so other objects can reach instance from their own Start. It
    /// locks portrait orientation, keeps the screen awake, caps the frame rate at 60 and checks the
    /// stored player data version.
    /// </summary>
    void Awake()
    {
        instance = this;
        Screen.orientation = ScreenOrientation.Portrait;
        Screen.sleepTimeout = 0;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;
        PlayerData.checkDataVersion();
    }

    void Start()
    {
        // If any of the three setup calls throws, only the message is logged. The remaining calls
        // inside the try are skipped, but pool creation below still runs.
        try
        {
            initSomeDescriptors();
            loadIAP();
            GPSManager.init();
        }
        catch (Exception e) { Debug.LogErrorFormat("Init problem: {0}", e.Message); }

        // Single-use dialogs get dedicated pools. Message and Question get pools sized 5, because
        // several of them can be open at once, such as a question opened from the pause dialog.
        m_WindowPools[WindowType.Pause] = PoolManager.addDedicatedManager(m_DialogFrame.GetComponent<PoolManager.IPoolable>(), "Pause Dialog");
        m_WindowPools[WindowType.Shop] = PoolManager.addDedicatedManager(m_DialogFrame.GetComponent<PoolManager.IPoolable>(), "Shop Dialog");
        m_WindowPools[WindowType.Evaluation] = PoolManager.addDedicatedManager(m_DialogFrame.GetComponent<PoolManager.IPoolable>(), "Eval Dialog");
        m_WindowPools[WindowType.Settings] = PoolManager.addDedicatedManager(m_DialogFrame.GetComponent<PoolManager.IPoolable>(), "Settings Dialog");
        m_WindowPools[WindowType.Achievements] = PoolManager.addDedicatedManager(m_DialogFrame.GetComponent<PoolManager.IPoolable>(), "Achivements Dialog");
        m_WindowPools[WindowType.Leaderboard] = PoolManager.addDedicatedManager(m_DialogFrame.GetComponent<PoolManager.IPoolable>(), "Leaderboard Dialog");
        m_WindowPools[WindowType.Social] = PoolManager.addDedicatedManager(m_DialogFrame.GetComponent<PoolManager.IPoolable>(), "Social Dialog");
        m_WindowPools[WindowType.Message] = PoolManager.addManager(m_DialogFrame.GetComponent<PoolManager.IPoolable>(), "Message Dialogs", 5);
        m_WindowPools[WindowType.Question] = PoolManager.addManager(m_DialogFrame.GetComponent<PoolManager.IPoolable>(), "Question Dialogs", 5);

        // The pools must already exist here, because preloadWindow indexes m_WindowPools by type.
        preloadWindow(WindowType.Shop);
        preloadWindow(WindowType.Pause);
        preloadWindow(WindowType.Evaluation);
        preloadWindow(WindowType.Settings);
        preloadWindow(WindowType.Achievements);
        preloadWindow(WindowType.Leaderboard);
        preloadWindow(WindowType.Social);
        // Five preloads per type match the size of 5 given to the Message and Question pools.
        for (int i = 0; i < 5; ++i)
        {
            preloadWindow(WindowType.Message);
            preloadWindow(WindowType.Question);
        }

        // Gameplay pools. The sizes are 40 triangles, 2 trianglemino pieces, 20 score texts and
        // Configs.ExplosionTriangleCount explosion pieces; the combo and overall score texts get
        // dedicated pools.
        m_TrianglePool = PoolManager.addManager(m_TrianglePrefab.GetComponent<PoolManager.IPoolable>(), "Triangle", 40);
        m_TriangleMinoPool = PoolManager.addManager(m_TriangleminoPrefab.GetComponent<PoolManager.IPoolable>(), "Trianglemino", 2);
        m_ComboTextPool = PoolManager.addDedicatedManager(m_ComboTextPrefab.GetComponent<PoolManager.IPoolable>(), "ComboText");
        m_OverallScoreTextPool = PoolManager.addDedicatedManager(m_OverallScoreTextPrefab.GetComponent<PoolManager.IPoolable>(), "OverallScoreText");
        m_ScoreTextPool = PoolManager.addManager(m_ScoreTextPrefab.GetComponent<PoolManager.IPoolable>(), "ScoreText", 20);
        m_ExplosionTrianglePool = PoolManager.addManager(m_ExplosionTrianglePrefab.GetComponent<PoolManager.IPoolable>(), "ExplosionTriangle", Configs.ExplosionTriangleCount);

        // A count of 1 means only this scene is open, so the home scene is added on top of it. If
        // another scene is already loaded, nothing is added.
        if (SceneManager.sceneCount == 1)
        {
            SceneManager.LoadScene("Home Scene", LoadSceneMode.Additive);
        }
    }

    /// <summary>
    /// Each package's OnBuy lambda adds its coin amount to PlayerData.m_Coins. For example, a
    /// purchase of coin_package_2 runs the third lambda and adds 2600.
    /// </summary>
    private void loadIAP()
    {
        m_PurchaseElements.Add(new PurchaseElement("400 Coins", "EUR 0.9", "coin_package_0", () => { PlayerData.m_Coins.Value += 400; }));
        m_PurchaseElements.Add(new PurchaseElement("1300 Coins", "EUR 2.9", "coin_package_1", () => { PlayerData.m_Coins.Value += 1300; }));
        m_PurchaseElements.Add(new PurchaseElement("2600 Coins", "EUR 4.9", "coin_package_2", () => { PlayerData.m_Coins.Value += 2600; }));
        m_PurchaseElements.Add(new PurchaseElement("5000 Coins", "EUR 8.9", "coin_package_3", () => { PlayerData.m_Coins.Value += 5000; }));
        m_PurchaseElements.Add(new PurchaseElement("10000 Coins", "EUR 16.9", "coin_package_4", () => { PlayerData.m_Coins.Value += 10000; }));

        // The ad removal is registered as non-consumable and the coin packs as consumable. The
        // callback passed with each product is what grants its content.
        m_IAPProducts.Add(new IAPProduct("remove_ads", ProductType.NonConsumable, onRemoveAdsPurchased));
        foreach (PurchaseElement pe in m_PurchaseElements)
        {
            m_IAPProducts.Add(new IAPProduct(pe.Package, ProductType.Consumable, pe.OnBuy));
        }
        // IAPManager is read from this same GameObject, so both components must sit on one object.
        GetComponent<IAPManager>().Init(m_IAPProducts);
    }

    /// <summary>
    /// The flag check makes repeat deliveries harmless: only the first sets the flag and hides the
    /// banner.
    /// </summary>
    private void onRemoveAdsPurchased()
    {
        if (PlayerData.m_RemoveAdsBought.Value == 0)
        {
            PlayerData.m_RemoveAdsBought.Value = 1;
            AdsManager.instance.hideBanner();
        }
    }

    /// <summary>
    /// Each push must be matched by a popDialog. hasDialog reports true while more pushes than pops
    /// have been made.
    /// </summary>
    public void pushDialog()
    {
        ++m_DialogStack;
    }

    public void popDialog()
    {
        --m_DialogStack;
    }

    public bool hasDialog()
    {
        return (m_DialogStack > 0);
    }

    /// <summary>
    /// Builds the four shared toggle descriptors from sprites under Resources/Sprites. Each pair
    /// shares one click handler, which swaps in the other descriptor of its pair.
    /// </summary>
    private void initSomeDescriptors()
    {
        m_AudioMutedButtonDesc = new DialogElementButtonDescriptor(Resources.Load<Sprite>("Sprites/mute"), "Muted", muteButton);
        m_AudioUnmutedButtonDesc = new DialogElementButtonDescriptor(Resources.Load<Sprite>("Sprites/unmute"), "Unmuted", muteButton);

        m_NotificationDisaledButtonDesc = new DialogElementButtonDescriptor(Resources.Load<Sprite>("Sprites/notification-disabled"), "Notifications disabled", notificationEnableButton);
        m_NotificationEnabledButtonDesc = new DialogElementButtonDescriptor(Resources.Load<Sprite>("Sprites/notification-enabled"), "Notifications enabled", notificationEnableButton);
    }

    /// <summary>
    /// The start action marks the game for initialization and sets TutorialStatus to 0. It then
    /// starts play through HomeManager when the current scene is the home scene, or restarts
    /// GamePlayManager otherwise.
    /// </summary>
    public void startTutorial()
    {
        var start = new Action(() =>
        {
            PlayerData.m_InitializeGame.Value = 1;
            PlayerData.m_TutorialStatus.Value = 0;
            if (PlayerData.m_CurrentScene.Value == "Home Scene")
            {
                HomeManager.instance.onPlayButtonClick();
            }
            else
            {
                GamePlayManager.instance.initGame();
            }
        });

        // m_InitializeGame equal to 0 means a game is stored, so the player is asked before it is
        // discarded. Any other value starts the tutorial at once.
        if (PlayerData.m_InitializeGame.Value == 0)
        {
            var question = new DialogContentQuestion.Descriptor("Question", "Are you sure want to play tutorial? The current status will be lost!", "Yes", () =>
            {
                start();
            }, "No", () => { }, false, 518);
            showQuestion(question);
        }
        else start();
    }

    /// <summary>
    /// No init happens here. The frame shows whatever content preloadWindow gave it. Setting z to
    /// -4 places it in front of content at z = 0.
    /// </summary>
    public void showWindow(WindowType dialogType)
    {
        var go = m_WindowPools[dialogType].get();
        go.SetActive(true);
        // Passing false keeps the frame's local layout instead of its old world position when it
        // moves under the canvas.
        go.transform.SetParent(CurrentCanvas.transform, false);
        var pos = go.transform.position;
        pos.z = -4;
        go.transform.position = pos;
        go.GetComponent<DialogFrame>().born(null);
    }

    /// <summary>
    /// Unlike showWindow, this re-initializes the pooled frame on every call with a new
    /// DialogDescriptor built from desc. A reused frame therefore never shows text from an earlier
    /// message.
    /// </summary>
    public void showMessage(DialogContentMessage.Descriptor desc)
    {
        var go = m_WindowPools[WindowType.Message].get();
        go.SetActive(true);
        go.transform.SetParent(CurrentCanvas.transform, false);
        var df = go.GetComponent<DialogFrame>();

        var dialogDesc = new DialogDescriptor(desc.Title);
        dialogDesc.DialogContentDescriptor = desc;
        df.init(dialogDesc);

        var pos = go.transform.position;
        pos.z = -4;
        go.transform.position = pos;
        go.GetComponent<DialogFrame>().born(null);
    }

    /// <summary>
    /// Same flow as showMessage, but it draws from the Question pool and uses the question content.
    /// </summary>
    public void showQuestion(DialogContentQuestion.Descriptor desc)
    {
        var go = m_WindowPools[WindowType.Question].get();
        go.SetActive(true);
        go.transform.SetParent(CurrentCanvas.transform, false);
        var df = go.GetComponent<DialogFrame>();

        var dialogDesc = new DialogDescriptor(desc.Title);
        dialogDesc.DialogContentDescriptor = desc;
        df.init(dialogDesc);

        var pos = go.transform.position;
        pos.z = -4;
        go.transform.position = pos;
        go.GetComponent<DialogFrame>().born(null);
    }

    /// <summary>
    /// Fetches a frame with getExactly and configures it for its type. The button handlers capture
    /// df, so each handler closes that specific pooled frame.
    /// </summary>
    public void preloadWindow(WindowType dialogType)
    {
        var go = m_WindowPools[dialogType].getExactly();
        var df = go.GetComponent<DialogFrame>();
        switch (dialogType)
        {
            case WindowType.Pause:
                {
                    var dialogDesc = new DialogDescriptor("Pause", Resources.Load<Sprite>("Sprites/pause"), true, true);
                    // Retry first asks for confirmation. On yes, the pause frame closes, and only
                    // after its die callback runs is the game reinitialized, with TutorialStatus
                    // set to -1.
                    dialogDesc.DialogElementDescriptors.Add(new DialogElementButtonDescriptor(Resources.Load<Sprite>("Sprites/retry"), "Retry", (button) =>
                    {
                        var question = new DialogContentQuestion.Descriptor("Question", "Are you sure want to retry?", "Yes", () =>
                        {
                            df.die(() =>
                            {
                                PlayerData.m_InitializeGame.Value = 1;
                                PlayerData.m_TutorialStatus.Value = -1;
                                GamePlayManager.instance.initGame();
                            });
                        }, "No", () => { }, false, 430);
                        showQuestion(question);
                    }));
                    // Shop, Settings and Home each close the pause frame first and act inside the
                    // die callback, so the next window opens only after this one is gone.
                    dialogDesc.DialogElementDescriptors.Add(new DialogElementButtonDescriptor(Resources.Load<Sprite>("Sprites/shop"), "Shop", (button) =>
                    {
                        df.die(() => { showWindow(WindowType.Shop); });
                    }));
                    dialogDesc.DialogElementDescriptors.Add(new DialogElementButtonDescriptor(Resources.Load<Sprite>("Sprites/settings"), "Settings", (button) =>
                    {
                        df.die(() => { showWindow(WindowType.Settings); });
                    }));
                    dialogDesc.DialogElementDescriptors.Add(new DialogElementButtonDescriptor(Resources.Load<Sprite>("Sprites/home"), "Home", (button) =>
                    {
                        df.die(onHomeButtonClick);
                    }));

                    df.init(dialogDesc, "Prefabs/Gui/Dialogs/Dialog Content Button List");
                }
                break;
            case WindowType.Shop:
                {
                    var dialogDesc = new DialogDescriptor("Shop", Resources.Load<Sprite>("Sprites/shop"), true, true);
                    // The remove-ads button depends on the purchase flag read when this preload
                    // runs. A purchase made later does not remove the button from this frame.
                    if (PlayerData.m_RemoveAdsBought.Value == 0)
                    {
                        dialogDesc.DialogElementDescriptors.Add(new DialogElementPurchaseButtonDescriptor(Resources.Load<Sprite>("Sprites/remove_ads"), "Remove Ads", "EUR 0.9", (button) =>
                        {
                            df.die(() => { IAPManager.instance.BuyProductID("remove_ads"); });
                        }));
                    }
                    foreach (PurchaseElement pe in m_PurchaseElements)
                    {
                        // The package id is copied into a local variable, so each button's lambda
                        // keeps its own id.
                        var p = pe.Package;
                        dialogDesc.DialogElementDescriptors.Add(new DialogElementPurchaseButtonDescriptor(Resources.Load<Sprite>("Sprites/coin"), pe.Name, pe.Price, (button) =>
                        {
                            IAPManager.instance.BuyProductID(p);
                        }));
                    }

                    // Pressing this button shows a rewarded video if one is ready. On success, the
                    // coins are credited in the OK action of the message that follows, not at the
                    // moment the video reports success.
                    dialogDesc.DialogElementDescriptors.Add(new DialogElementPurchaseButtonDescriptor(Resources.Load<Sprite>("Sprites/play-video"), string.Format("{0} Coins", Configs.VideoRewardCoins), "FREE!", (button) =>
                    {
                        if (AdsManager.instance.hasRewardedVideo())
                        {
                            AdsManager.instance.showRewardedVideo((success) =>
                            {
                                if (success)
                                {
                                    showMessage(new DialogContentMessage.Descriptor("Attention", string.Format("You earned {0} coins.", Configs.VideoRewardCoins), "OK", () =>
                                    {
                                        PlayerData.m_Coins.Value += Configs.VideoRewardCoins;
                                    }));
                                }
                                else
                                {
                                    showMessage(new DialogContentMessage.Descriptor("Attention", string.Format("Unfortunately you didn't get {0} coins.", Configs.VideoRewardCoins), "OK"));
                                }
                            });
                        }
                        else
                        {
                            showMessage(new DialogContentMessage.Descriptor("Attention", "There is no advertisement now. Try again later.", "OK"));
                        }
                    }));
                    // Sharing is offered only when canShare is true. Otherwise the message reports
                    // waitMinutes, and each outcome is sent to analytics as its own design event.
                    dialogDesc.DialogElementDescriptors.Add(new DialogElementPurchaseButtonDescriptor(Resources.Load<Sprite>("Sprites/facebook"), string.Format("{0} Coins for share", Configs.ShareRewardCoins), string.Empty, (button) =>
                    {
                        if (FacebookManager.instance.canShare())
                        {
                            FacebookManager.instance.share(new FacebookManager.ShareData("Metrio Merge Triangle Puzzle", string.Format("My highscore is {0}.\nCan you beat it?", PlayerData.m_Highscore.Value)), (success) =>
                            {
                                if (success)
                                {
                                    showMessage(new DialogContentMessage.Descriptor("Attention", string.Format("You earned {0} coins.", Configs.ShareRewardCoins), "OK", () =>
                                    {
                                        PlayerData.m_Coins.Value += Configs.ShareRewardCoins;
                                    }));
                                    GameAnalytics.NewDesignEvent("ShareForCoinSuccess");
                                }
                                else
                                {
                                    showMessage(new DialogContentMessage.Descriptor("Attention", string.Format("Unfortunately you didn't get {0} coins.", Configs.ShareRewardCoins), "OK"));
                                    GameAnalytics.NewDesignEvent("ShareForCoinUnsuccess");
                                }
                            });
                        }
                        else
                        {
                            showMessage(new DialogContentMessage.Descriptor("Attention", string.Format("You can't share at the moment please try again {0} minutes later.", FacebookManager.instance.waitMinutes()), "OK"));
                            GameAnalytics.NewDesignEvent("ShareForCoinTryLater");
                        }
                    }));

                    df.init(dialogDesc, "Prefabs/Gui/Dialogs/Dialog Content Button List");
                    break;
                }
            case WindowType.Evaluation:
                {
                    // An empty title and the evaluation content prefab. The content is filled
                    // elsewhere.
                    var dialogDesc = new DialogDescriptor("");
                    df.init(dialogDesc, "Prefabs/Gui/Dialogs/Dialog Content Evaluation");
                    break;
                }
            case WindowType.Settings:
                {
                    var dialogDesc = new DialogDescriptor("Settings", Resources.Load<Sprite>("Sprites/settings"), true, true);
                    // The chosen descriptor reflects the mute and notification states at preload
                    // time. After that, only the toggle handlers change what the buttons show.
                    if (AudioManager.instance.isMuted())
                    {
                        dialogDesc.DialogElementDescriptors.Add(m_AudioMutedButtonDesc);
                    }
                    else
                    {
                        dialogDesc.DialogElementDescriptors.Add(m_AudioUnmutedButtonDesc);
                    }
                    if (NotificationManager.isEnabled())
                    {
                        dialogDesc.DialogElementDescriptors.Add(m_NotificationEnabledButtonDesc);
                    }
                    else
                    {
                        dialogDesc.DialogElementDescriptors.Add(m_NotificationDisaledButtonDesc);
                    }

                    df.init(dialogDesc, "Prefabs/Gui/Dialogs/Dialog Content Button List");
                    break;
                }
            // No init is done for these two types. The frame fetched above is left as the pool
            // created it.
            case WindowType.Achievements:
                {
                    break;
                }
            case WindowType.Leaderboard:
                {
                    break;
                }
            case WindowType.Social:
                {
                    // The Profile dialog offers Invite, Leaderboard and Achievements. The invite
                    // reports the returned invite count to analytics as the event value.
                    var dialogDesc = new DialogDescriptor("Profile", Resources.Load<Sprite>("Sprites/settings"), true, true);
                    dialogDesc.DialogElementDescriptors.Add(new DialogElementButtonDescriptor(Resources.Load<Sprite>("Sprites/facebook2"), "Invite", (button) =>
                    {
                        var shareData = new FacebookManager.ShareData("Free Triangle Merging Puzzle: Metrio", "Amazing triangle merging puzzle on Android!");
                        FacebookManager.instance.invite(shareData, (invitedCount) => { GameAnalytics.NewDesignEvent("FacebookInvite", invitedCount); });
                    }));
                    dialogDesc.DialogElementDescriptors.Add(new DialogElementButtonDescriptor(Resources.Load<Sprite>("Sprites/rankings"), "Leaderboard", (button) =>
                    {
                        LeaderboardManager.instance.show();
                        GameAnalytics.NewDesignEvent("OpenLeaderboard");
                    }));
                    dialogDesc.DialogElementDescriptors.Add(new DialogElementButtonDescriptor(Resources.Load<Sprite>("Sprites/achievement"), "Achievements", (button) =>
                    {
                        AchievementManager.instance.showUI();
                        GameAnalytics.NewDesignEvent("OpenAchievements");
                    }));

                    df.init(dialogDesc, "Prefabs/Gui/Dialogs/Dialog Content Button List");
                    break;
                }
            case WindowType.Message:
                {
                    // Message and Question frames start with generic text and their content
                    // prefab. showMessage and showQuestion replace that with real descriptors on
                    // each use.
                    var dialogDesc = new DialogDescriptor("Title");
                    var contentDesc = new DialogContentMessage.Descriptor("Message", "Text", "OK", () => { });
                    dialogDesc.DialogContentDescriptor = contentDesc;
                    df.init(dialogDesc, "Prefabs/Gui/Dialogs/Dialog Content Message");
                    break;
                }
            case WindowType.Question:
                {
                    var dialogDesc = new DialogDescriptor("Title");
                    var contentDesc = new DialogContentQuestion.Descriptor("Question", "Text", "NO", () => { }, "YES", () => { }, false, 400);
                    dialogDesc.DialogContentDescriptor = contentDesc;
                    df.init(dialogDesc, "Prefabs/Gui/Dialogs/Dialog Content Question");
                    break;
                }
        }
    }

    /// <summary>
    /// The bubble is instantiated fresh rather than pooled, so the caller owns the returned object
    /// and must destroy it.
    /// </summary>
    public GameObject showBubble(Bubble.Descriptor desc, Transform parent)
    {
        var bubble = GameObject.Instantiate(m_Bubble, parent, false);
        // Vector3.back lowers z by 4 from the local placement, bringing the bubble toward the
        // camera.
        bubble.transform.position += Vector3.back * 4;
        bubble.GetComponent<Bubble>().init(desc);

        return bubble;
    }

    public void showRateUsDialog()
    {
        var content = "Wow, what a great performance!!! Would you mind to tell us what you like in the game?\nIt really helps us! Thank you for your support ;)";
        // There are three answers. "Maybe later" sets RateUsStatus to 0, while "No, thanks" and
        // "Sure" set it to 1, and only "Sure" opens the store page. Each choice logs its own
        // analytics event.
        var question = new DialogContentQuestion.Descriptor("Rate Us!", content, "Maybe later", () => { PlayerData.m_RateUsStatus.Value = 0; GameAnalytics.NewDesignEvent("RateUsDialog:Later"); }, "No, thanks", () => { PlayerData.m_RateUsStatus.Value = 1; GameAnalytics.NewDesignEvent("RateUsDialog:No"); }, "Sure, take me there", () => { PlayerData.m_RateUsStatus.Value = 1; GameAnalytics.NewDesignEvent("RateUsDialog:Sure"); Application.OpenURL("https://play.google.com/store/apps/details?id=com.sylatogames.metrio"); }, true, 870);

        showQuestion(question);
        GameAnalytics.NewDesignEvent("RateUsDialogAppeared");
    }

    /// <summary>
    /// The handler toggles mute, then reads the state back to choose the descriptor, so the button
    /// shows the state actually reached.
    /// </summary>
    private void muteButton(DialogElementButton button)
    {
        AudioManager.instance.mute(!AudioManager.instance.isMuted());
        if (AudioManager.instance.isMuted())
        {
            button.init(m_AudioMutedButtonDesc);
        }
        else
        {
            button.init(m_AudioUnmutedButtonDesc);
        }
    }

    /// <summary>
    /// Turning notifications off needs confirmation, while turning them on happens at once. After
    /// each change, notifications are reinitialized with CurrentCanvas and the button is
    /// re-initialized from the new state.
    /// </summary>
    private void notificationEnableButton(DialogElementButton button)
    {
        var change = new Action(() =>
        {
            NotificationManager.setEnable(!NotificationManager.isEnabled());
            NotificationManager.initNotification(CurrentCanvas);
            if (NotificationManager.isEnabled())
            {
                button.init(m_NotificationEnabledButtonDesc);
            }
            else
            {
                button.init(m_NotificationDisaledButtonDesc);
            }
        });

        if (NotificationManager.isEnabled())
        {
            var question = new DialogContentQuestion.Descriptor("Question", "You are not going to receive the daily coin pack! Are you sure want to turn off the notifications?", "No", () => { }, "Yes", () =>
            {
                change();
            }, false, 530);
            showQuestion(question);
        }
        else change();
    }

    /// <summary>
    /// The work runs in a coroutine, so it can wait until the end of the current frame first.
    /// </summary>
    public void onHomeButtonClick()
    {
        StartCoroutine(onHomeClick());
    }

    IEnumerator onHomeClick()
    {
        // Waiting lets the current frame finish before gameplay objects are returned to their
        // pools and the game scene is unloaded.
        yield return new WaitForEndOfFrame();
        GamePlayManager.instance.recycleObjects();
        // The unload is asynchronous and is not awaited, so the home scene load is requested while
        // the game scene is still unloading.
        SceneManager.UnloadSceneAsync("Game Scene");
        SceneManager.LoadScene("Home Scene", LoadSceneMode.Additive);
    }

    /// <summary>
    /// A static value shared by every reader, holding the pointer's world position on the z = 0
    /// plane. It keeps its last value when no projection succeeds.
    /// </summary>
    public static Vector2 MousePos = Vector2.zero;
    /// <summary>
    /// A normal of (0, 0, 1) with distance 0 defines the plane z = 0.
    /// </summary>
    Plane dragPlane = new Plane(new Vector3(0, 0, 1), 0);

    /// <summary>
    /// Casts the pointer ray from the main camera and intersects it with dragPlane. For example, a
    /// ray starting at z = -10 and pointing along +z hits at distance 10, and GetPoint(10) is taken
    /// as the 2D position. With no main camera, or no hit in front of the ray, MousePos is left
    /// unchanged.
    /// </summary>
    private void calcMousePos()
    {
        if (Camera.main)
        {
            Ray mousRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            float rayDistance = 0;

            if (dragPlane.Raycast(mousRay, out rayDistance))
            {
                MousePos = (Vector2)mousRay.GetPoint(rayDistance);
            }
        }
    }

    /// <summary>
    /// Refreshing the pointer every frame keeps MousePos current for anything that reads it during
    /// the same frame.
    /// </summary>
    void Update()
    {
        calcMousePos();
    }

}
