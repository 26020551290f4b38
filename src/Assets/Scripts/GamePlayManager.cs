/*
 * Runs the game scene: it builds a grid of upright and inverted triangle slots, feeds the player
 * one piece at a time from a saved stack of piece descriptors, and resolves each placed piece into
 * merges and explosions. The resolves are scored, saved and recorded as undoable commands. Awake
 * allocates the slot array, then Start calls initGame, which rebuilds the map and either starts a
 * new game or restores the saved board, stack cursor and undo list. m_CollectedTriangles carries a
 * resolve's results into calculateScore, whose m_LastScorePrefs resolveDone then books into score,
 * achievements and the undo command. Undo, erase and garbage are paid actions. Several coroutines
 * switch between a background thread and Unity's main thread through the Thread Ninja jump points,
 * and they keep the UI blocked until they finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;
using CielaSpike;
using UnityEngine.UI;
using LitJson;
using GameAnalyticsSDK;

public class GamePlayManager : MonoBehaviour
{
    /// <summary>
    /// Scene-wide singleton, set in Awake; no duplicate check is made.
    /// </summary>
    public static GamePlayManager instance = null;

    [Header("Triangles")]
    public GameObject m_TriangleminosContainer = null;
    public GameObject m_SlotsContainer = null;

    /// <summary>
    /// Holds the pieces currently offered; with one element there is only ever one live piece, and
    /// a descriptor's m_Id indexes this array. The rotate handlers always act on index 0.
    /// </summary>
    private Trianglemino[] m_Triangleminos = new Trianglemino[1];
    public TriangleSlot[] Slots
    {
        get { return m_Slots; }
    }
    /// <summary>
    /// Stores a slot at the flat index row * MapWidth * 2 + col and tells the slot its id. With
    /// MapWidth 5, row 2 col 3 gives 23. An index outside the array is logged and nothing is stored
    /// or assigned.
    /// </summary>
    private void setElement(int row, int col, TriangleSlot value)
    {
        int index = Configs.MapWidth * 2 * row + col;
        if (index >= m_Slots.Length || index < 0)
        {
            Debug.LogErrorFormat("ID out of range, row: {0}, col: {1}, id: {2}", row, col, index);
            return;
        }

        m_Slots[index] = value;
        value.setId(index);
    }
    /// <summary>
    /// Reads a slot using the same flat indexing as setElement; out-of-range indices log an error
    /// and yield null.
    /// </summary>
    private TriangleSlot getElement(int row, int col)
    {
        int index = Configs.MapWidth * 2 * row + col;
        if (index >= m_Slots.Length || index < 0)
        {
            Debug.LogErrorFormat("ID out of range, row: {0}, col: {1}, id: {2}", row, col, index);
            return null;
        }
        return m_Slots[index];
    }
    /// <summary>
    /// Persisted history of piece descriptors, oldest first, capped by cropTriangleMinoStack. Undo
    /// moves back through it and later play replays it instead of generating new pieces.
    /// </summary>
    private PlayerData<List<Trianglemino.Descriptor>> m_TriangleminoStack =
        new PlayerData<List<Trianglemino.Descriptor>>("TriangleMinoStack", new List<Trianglemino.Descriptor>());

    /// <summary>
    /// Cursor into m_TriangleminoStack that marks the descriptor currently on the board. It is
    /// persisted so a loaded game resumes the same piece.
    /// </summary>
    public PlayerIntValue m_CurrentTriangleminoDescId = new PlayerIntValue("CurrentTriangleminoDescId", 0);
    public UndoableCommandList m_UndoableCommandList = new UndoableCommandList();
    /// <summary>
    /// Shared by every resolve in one placement. It is cleared at the start of
    /// placedTriangleMinoCoroutine and read by calculateScore and resolveDone.
    /// </summary>
    private Triangle.CollectedTriangleList m_CollectedTriangles = new Triangle.CollectedTriangleList();

    [Header("Gui")]
    public Text m_ScoreText = null;
    public Text m_HighscoreText = null;
    public Text m_CoinsText = null;
    public Button m_PauseButton = null;
    public GameObject m_RotateLeftButton = null;
    public GameObject m_RotateRightButton = null;

    [Header("Action Buttons")]
    public PricedAction m_UndoAction = null;
    public PricedAction m_EraseAction = null;
    public PricedAction m_GarbageAction = null;
    /// <summary>
    /// True while the game waits for the player to tap a triangle to erase. Update polls input only
    /// while it is set.
    /// </summary>
    private bool m_EraseActionEnabled = false;

    [Header("System")]
    public Canvas m_GuiCanvas = null;

    [Header("Tutorial")]
    public GameObject m_TutorialManagerPrefab = null;
    private TutorialManager m_TutorialManager = null;

    private TriangleSlot[] m_Slots = null;
    /// <summary>
    /// Tracks the button state so addMino animates only on a real change from Simple to Double
    /// pieces or back.
    /// </summary>
    private bool m_RotationButtonsVisible = false;
    private int m_ComboCounter = 0;
    /// <summary>
    /// Counts explosions in the current placement; each explosion also bumps m_ComboCounter.
    /// </summary>
    private int m_ExplCounter = 0;
    private ComboText m_ComboText = null;
    private OverallScoreText overallScoreText = null;

    /// <summary>
    /// The placed piece's triangles sorted by level, walked by index in resolveByMinoTriangleId.
    /// </summary>
    private List<Triangle> resolvableTrianglesFromDiedMino = null;
    /// <summary>
    /// Undo command for the current placement. It is created per placement and added to the undo
    /// list in resolveDone.
    /// </summary>
    private PlaceAndResolveTriangleminoCommand m_CommandFromResolve = null;
    /// <summary>
    /// Result of the latest calculateScore call. resolveDone applies it to the score and attaches
    /// it to the undo command.
    /// </summary>
    private ScorePrefs m_LastScorePrefs = null;

    /// <summary>
    /// Level and slot id pair saved per placed triangle; JsonUtility maps it by the field names
    /// m_Level and m_Id.
    /// </summary>
    private class SerializedTriangle
    {
        public int m_Level;
        public TriangleSlot.ID m_Id;

        public SerializedTriangle(int level, TriangleSlot.ID id)
        {
            m_Level = level;
            m_Id = id;
        }
    }

    /// <summary>
    /// If no GameManager exists, the startup scene is loaded additively. The slot array is sized
    /// MapWidth * (MapWidth * 2 + 1), which leaves room for every row * MapWidth * 2 + col index
    /// initGame produces.
    /// </summary>
    private void Awake()
    {
        if (GameManager.instance == null)
        {
            SceneManager.LoadScene("Startup Scene", LoadSceneMode.Additive);
        }

        PlayerData.m_CurrentScene.Value = "Game Scene";

        GameManager.instance.CurrentCanvas = m_GuiCanvas;
        instance = this;

        m_Slots = new TriangleSlot[Configs.MapWidth * (Configs.MapWidth * 2 + 1)];
        for (int i = 0; i < m_Slots.Length; ++i)
        {
            m_Slots[i] = null;
        }

        for (int i = 0; i < m_Triangleminos.Length; ++i)
        {
            m_Triangleminos[i] = null;
        }
    }

    /// <summary>
    /// Shows a one-button message; doneCB runs when it is dismissed.
    /// </summary>
    private void showMessage(string message, System.Action doneCB)
    {
        DialogContentMessage.Descriptor descriptor = new DialogContentMessage.Descriptor(
            "Message",
            message,
            "OK",
            doneCB
        );
        GameManager.instance.showMessage(descriptor);
    }
    private void showWindow(GameManager.WindowType type)
    {
        GameManager.instance.showWindow(type);
    }

    /// <summary>
    /// initGame must run before the listeners are set because it builds the map and action buttons;
    /// notifications are bound to this scene's canvas.
    /// </summary>
    private void Start()
    {
        initGame();

        m_PauseButton.onClick.AddListener(() =>
        {
            showWindow(GameManager.WindowType.Pause);
        });

        NotificationManager.initNotification(m_GuiCanvas);
    }

    /// <summary>
    /// Notifications are set up again each time the app regains focus.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            NotificationManager.initNotification(m_GuiCanvas);
        }
    }

    /// <summary>
    /// Returns pieces, placed triangles and floating texts to their pools; unlike initGame it
    /// leaves the slot objects in place.
    /// </summary>
    public void recycleObjects()
    {
        for (int i = 0; i < m_Triangleminos.Length; ++i)
        {
            if (m_Triangleminos[i])
            {
                m_Triangleminos[i].destroy();
                m_Triangleminos[i] = null;
            }
        }

        for (int i = 0; i < m_Slots.Length; ++i)
        {
            if (m_Slots[i] && m_Slots[i].Triangle)
            {
                m_Slots[i].Triangle.destroy();
            }
        }

        if (m_ComboText != null && !m_ComboText.Recycled)
        {
            m_ComboText.destroy();
        }
        if (overallScoreText != null && !overallScoreText.Recycled)
        {
            overallScoreText.destroy();
        }
    }

    /// <summary>
    /// Rebuilds everything from scratch on each call: it destroys old pieces and slots, lays out a
    /// new slot grid, links neighbours and rebinds the text callbacks. It then branches on
    /// m_InitializeGame: 1 resets all run data and starts fresh, anything else restores the saved
    /// board. Both branches spawn the piece a frame later.
    /// </summary>
    public void initGame()
    {
        // init
        initComboCounter();

        // clearing out triangles
        for (int i = 0; i < m_Triangleminos.Length; ++i)
        {
            // Each live piece is destroyed and its entry nulled, so addTriangleminos sees a free
            // entry later.
            if (m_Triangleminos[i])
            {
                m_Triangleminos[i].destroy();
                m_Triangleminos[i] = null;
            }
        }

        // clearing out slots - recreate the whole map if necessary
        for (int i = 0; i < m_Slots.Length; i++)
        {
            if (m_Slots[i])
            {
                if (m_Slots[i].Triangle)
                {
                    m_Slots[i].Triangle.destroy();
                }
                Destroy(m_Slots[i].gameObject);
                m_Slots[i] = null;
            }
        }

        // Create triangle map, instantiate all slots and add neighbours
        Vector3 mapOriginal = new Vector3(
            -(Configs.MapWidth / 2f + 1f) * Configs.HorizontalAdvance,
            -(Configs.MapWidth) * Configs.VerticalAdvance - Configs.VerticalAdvance,
            -1
        );

        // Outer loop r walks grid columns and inner c walks rows. Each (r, c) makes two slots, or
        // one when r is the last column. Parity of c decides which comes first: for even c the
        // first slot is the inverted one (col 2r+1) and the second the upright one (col 2r),
        // shifted one horizontal step right. Odd c reverses that, so the triangles alternate in a
        // row. Upright slots always land on even columns and inverted ones on odd columns.
        for (int r = 0; r < Configs.MapWidth; ++r)
        {
            for (int c = 0; c < Configs.MapWidth; ++c)
            {
                Vector3 localTranslation =
                    new Vector3(r * Configs.HorizontalAdvance * 2, c * (Configs.TriangleRadius + Configs.VerticalAdvance), 0)
                    + mapOriginal;

                for (int i = 0; i < (r < Configs.MapWidth - 1 ? 2 : 1); ++i)
                {
                    // The true argument keeps the prefab's world transform; the position is then
                    // set explicitly below.
                    GameObject slotObj = Instantiate(GameManager.instance.m_SlotPrefab, m_SlotsContainer.transform, true);
                    if (i != c % 2)
                    {
                        slotObj.transform.position = m_SlotsContainer.transform.position + localTranslation;
                        setElement(c, r * 2, slotObj.GetComponent<TriangleSlot>());
                    }
                    else
                    {
                        // Inverted slots are raised by one VerticalAdvance and turned 180 degrees
                        // about z so they point down.
                        slotObj.transform.position = m_SlotsContainer.transform.position + localTranslation
                            + new Vector3(0, Configs.VerticalAdvance, 0);
                        slotObj.transform.rotation = Quaternion.Euler(0, 0, 180);
                        setElement(c, r * 2 + 1, slotObj.GetComponent<TriangleSlot>());
                    }
                    // Moves the x position on for the second slot of the pair.
                    localTranslation += new Vector3(Configs.HorizontalAdvance, 0, 0);
                }
            }
        }

        // Every ordered pair of slots is compared, which is quadratic in slot count. Centres
        // closer than 1.5 triangle radii count as neighbours, and because each pair is visited
        // both ways, both slots record each other.
        foreach (TriangleSlot s1 in m_Slots)
        {
            if (!s1)
            {
                continue;
            }

            foreach (TriangleSlot s2 in m_Slots)
            {
                if (!s2 || s1 == s2)
                {
                    continue;
                }

                float distance = Vector3.Distance(s1.transform.position, s2.transform.position);
                if (distance < Configs.TriangleRadius * 1.5f)
                {
                    s1.addNeighbor(s2);
                }
            }
        }

        // update texts
        m_ScoreText.text = PlayerData.m_Score.ToString();
        // Plain assignment replaces any earlier handler, so calling initGame again does not stack
        // score or coin callbacks.
        PlayerData.m_Score.OnChangeCB = (int oldValue, int newValue) =>
        {
            m_ScoreText.text = PlayerData.m_Score.ToString();
        };
        m_HighscoreText.text = PlayerData.m_Highscore.ToString();
        m_CoinsText.text = PlayerData.m_Coins.ToString();
        PlayerData.m_Coins.OnChangeCB = (int oldValue, int newValue) =>
        {
            m_CoinsText.text = PlayerData.m_Coins.ToString();
        };

        // Load or init game
        if (PlayerData.m_InitializeGame.Value == 1)
        {
            // init game
            m_RotateLeftButton.transform.localScale = Vector3.zero;
            m_RotateRightButton.transform.localScale = Vector3.zero;
            m_RotationButtonsVisible = false;
            PlayerData.m_Score.reset();
            PlayerData.m_UndoActionCurrentPrice.reset();
            PlayerData.m_EraseActionCurrentPrice.reset();
            PlayerData.m_GarbageActionCurrentPrice.reset();
            m_TriangleminoStack.Value.Clear();
            m_CurrentTriangleminoDescId.Value = 0;

            tutorialInitialization();

            m_UndoableCommandList.clear();
            // The slots were just rebuilt empty, so this writes an empty list and overwrites the
            // previous board.
            savePlacedTriangles();
            m_TriangleminoStack.save();

            // init stats and achivements
            PlayerData.m_UndoActionUsedCount.reset();
            PlayerData.m_GarbageActionUsedCount.reset();
            PlayerData.m_EraseActionUsedCount.reset();
            PlayerData.m_Merge1Count.reset();
            PlayerData.m_Merge2Count.reset();
            PlayerData.m_Merge3Count.reset();
            PlayerData.m_Merge4Count.reset();
            PlayerData.m_Merge5Count.reset();
            PlayerData.m_Merge6Count.reset();
            PlayerData.m_Combo2XCount.reset();
            PlayerData.m_Combo3XCount.reset();
            PlayerData.m_ExplosionCount.reset();

            // Cleared so a later initGame restores this run instead of resetting it; gameFinished
            // sets it back to 1.
            PlayerData.m_InitializeGame.Value = 0;

            // With the tutorial active, the stack was handed to TutorialManager.init above and its
            // first entry is spawned. loadMinoNextFrame reads the element at the cursor, 0, so the
            // stack must be non-empty by then or ElementAt throws. Without the tutorial a new
            // piece is generated.
            if (PlayerData.m_TutorialStatus.Value != -1)
            {
                StartCoroutine(loadMinoNextFrame());
            }
            else
            {
                StartCoroutine(addMinoNextFrame());
            }
        }
        else
        {
            // load game
            m_UndoableCommandList.load();
            loadPlacedTriangles();
            StartCoroutine(loadMinoNextFrame());

            tutorialInitialization();
        }

        initAchievementListeners();
        setUpPricedActions();
    }

    /// <summary>
    /// Replaces any existing tutorial manager. A status of -1 means finished; any other value is
    /// the step to resume. The step callback stores the next step so a restart resumes there, and
    /// the finish callback stores -1. Status 0, a fresh tutorial, also resets the occasional steps.
    /// </summary>
    private void tutorialInitialization()
    {
        if (TutorialManager.instance)
        {
            Destroy(TutorialManager.instance.gameObject);
        }
        if (PlayerData.m_TutorialStatus.Value != -1)
        {
            m_TutorialManager = Instantiate(m_TutorialManagerPrefab, m_GuiCanvas.transform, false)
                .GetComponent<TutorialManager>();
            TutorialManager.instance.init(m_TriangleminoStack, PlayerData.m_TutorialStatus.Value,
                (int step) => {
                    GameAnalytics.NewDesignEvent("TutorialStepCompleted", step);
                    PlayerData.m_TutorialStatus.Value = step + 1;
                },
                () => {
                    PlayerData.m_TutorialStatus.Value = -1;
                    GameAnalytics.NewDesignEvent("TutorialStepFinished");
                }
            );
            if (PlayerData.m_TutorialStatus.Value == 0)
            {
                m_TutorialManager.resetOccasionallySteps();
            }
        }
    }

    /// <summary>
    /// Waits until the end of the frame so the rebuilt slots and UI exist before a new piece is
    /// generated.
    /// </summary>
    IEnumerator addMinoNextFrame()
    {
        yield return new WaitForEndOfFrame();
        addTriangleminos();
    }
    /// <summary>
    /// Spawns the descriptor at the stored cursor instead of generating one.
    /// </summary>
    IEnumerator loadMinoNextFrame()
    {
        yield return new WaitForEndOfFrame();
        Trianglemino.Descriptor minoDescriptor = m_TriangleminoStack.Value.ElementAt(m_CurrentTriangleminoDescId.Value);
        addMino(minoDescriptor);
    }

    /// <summary>
    /// The default "{}" parses to an empty object with Count 0, so a missing file yields an empty
    /// board. LitJson splits the array and each element is converted back through JsonUtility.
    /// </summary>
    private void loadPlacedTriangles()
    {
        string serialized = GameDataStorage.LoadSerializedDataFromFile("PlacedTriangles", "{}");
        JsonData jsonData = JsonMapper.ToObject(serialized);
        for (int i = 0; i < jsonData.Count; ++i)
        {
            string jsonTriangle = jsonData[i].ToJson();
            SerializedTriangle tr = JsonUtility.FromJson<SerializedTriangle>(jsonTriangle);

            instantiateTriangleOnSlot(tr.m_Level, tr.m_Id);
        }
    }

    /// <summary>
    /// Writes a JSON array of the placed triangles in slot index order by joining each element's
    /// JSON with commas; no triangles gives "[]".
    /// </summary>
    private void savePlacedTriangles()
    {
        List<SerializedTriangle> triangles = new List<SerializedTriangle>();
        foreach (TriangleSlot slot in Slots)
        {
            if (slot && slot.Triangle)
            {
                Triangle tr = slot.Triangle;
                triangles.Add(new SerializedTriangle(tr.Level, tr.Slot.Id));
            }
        }

        string str = string.Empty;
        for (int i = 0; i < triangles.Count; ++i)
        {
            str += JsonUtility.ToJson(triangles[i], false);
            if (i < triangles.Count - 1)
            {
                str += ",";
            }
        }

        GameDataStorage.SaveSerializedDataToFile("PlacedTriangles", "[" + str + "]");
    }

    /// <summary>
    /// Binds each paid action to its persisted price and a click handler. Every handler checks
    /// coins first and, when they are short, shows a message whose OK opens the shop.
    /// </summary>
    private void setUpPricedActions()
    {
        string notEnoughCoinMsg = "You ran out of coin. Don't worry, you can get some in the shop.";

        m_UndoAction.init(PlayerData.m_UndoActionCurrentPrice,
            (PricedAction action) =>
            {
                if (PlayerData.m_Coins.Value >= action.Price)
                {
                    // Undo runs only when the cursor is above 0, meaning an earlier piece is still
                    // in the stack.
                    if (m_CurrentTriangleminoDescId.Value > 0)
                    {
                        GameManager.instance.blockUI();
                        this.StartCoroutineAsync(undo());
                    }
                }
                else
                {
                    showMessage(notEnoughCoinMsg, () =>
                    {
                        showWindow(GameManager.WindowType.Shop);
                    });
                }
            }
        );
        m_EraseAction.init(PlayerData.m_EraseActionCurrentPrice,
            (PricedAction action) =>
            {
                if (PlayerData.m_Coins.Value >= action.Price)
                {
                    // Erase only enters pick mode here; doErase charges the price once a triangle
                    // is actually chosen.
                    GameManager.instance.blockUI();
                    StartCoroutine(eraseCallback(action));
                }
                else
                {
                    showMessage(notEnoughCoinMsg, () =>
                    {
                        showWindow(GameManager.WindowType.Shop);
                    });
                }
            }
        );

        m_GarbageAction.init(PlayerData.m_GarbageActionCurrentPrice,
            (PricedAction action) =>
            {
                if (PlayerData.m_Coins.Value >= action.Price)
                {
                    bool actionActivated = false;
                    // Each live piece is destroyed and garbagedTrianglemino starts for it. The
                    // charge and the price increase below happen once if at least one piece was
                    // discarded.
                    foreach (Trianglemino mino in m_Triangleminos)
                    {
                        if (mino)
                        {
                            mino.destroy();
                            GameManager.instance.blockUI();
                            this.StartCoroutineAsync(garbagedTrianglemino());
                            actionActivated = true;
                        }
                    }

                    if (actionActivated)
                    {
                        PlayerData.m_Coins.Value -= action.Price;
                        m_CoinsText.text = PlayerData.m_Coins.ToString();
                        action.Price += Configs.GarbageActionPriceIncement;
                        PlayerData.m_GarbageActionUsedCount.Value += 1;
                    }
                }
                else
                {
                    showMessage(notEnoughCoinMsg, () =>
                    {
                        showWindow(GameManager.WindowType.Shop);
                    });
                }
            }
        );

        m_UndoAction.GetComponent<AnimatePricedAction>().Animating = true;
        m_EraseAction.GetComponent<AnimatePricedAction>().Animating = true;
        m_GarbageAction.GetComponent<AnimatePricedAction>().Animating = true;
    }

    /// <summary>
    /// Starts on a background thread through StartCoroutineAsync. The undo itself runs on the main
    /// thread because it changes scene objects; saving the command list and board then runs back on
    /// the worker. The UI is unblocked on the main thread.
    /// </summary>
    IEnumerator undo()
    {
        yield return Ninja.JumpToUnity;

        m_UndoableCommandList.undo();

        yield return Ninja.JumpBack;

        m_UndoableCommandList.save();

        savePlacedTriangles();

        yield return Ninja.JumpToUnity;

        GameManager.instance.unblockUI();
    }

    /// <summary>
    /// Setting the flag only at the end of the frame keeps the mouse release that pressed the
    /// button from being read as the erase pick by this frame's Update. All triangles then start
    /// their erase animation.
    /// </summary>
    IEnumerator eraseCallback(PricedAction action)
    {
        yield return new WaitForEndOfFrame();
        m_EraseActionEnabled = true;
        foreach (TriangleSlot slot in m_Slots)
        {
            if (slot && slot.Triangle)
            {
                slot.Triangle.eraseAnimation(true);
            }
        }
    }

    /// <summary>
    /// On mouse release it casts a 3D physics ray from the main camera. A hit starts doErase with
    /// whatever Triangle component the hit object has, possibly none. A miss cancels pick mode and
    /// unblocks the UI.
    /// </summary>
    private void eraseInAction()
    {
        if (Input.GetMouseButtonUp(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                Triangle hitTriangle = hit.transform.gameObject.GetComponent<Triangle>();
                this.StartCoroutineAsync(doErase(hitTriangle));
            }
            else
            {
                stopEraseAction();
                GameManager.instance.unblockUI();
            }
        }
    }

    /// <summary>
    /// Only a triangle that sits in a slot is erased: the price is charged and raised, the undo
    /// command is recorded while the triangle still has its slot, the triangle is detached and
    /// destroyed, and the board is saved. Either way pick mode ends and the UI is unblocked.
    /// </summary>
    IEnumerator doErase(Triangle triangle)
    {
        if (triangle && triangle.Slot)
        {
            yield return Ninja.JumpToUnity;
            PlayerData.m_Coins.Value -= m_EraseAction.Price;
            m_EraseAction.Price += Configs.EraseActionPriceIncement;

            yield return Ninja.JumpBack;

            m_UndoableCommandList.addCommand(new EraseCommand(triangle));

            yield return Ninja.JumpToUnity;
            triangle.Slot = null;
            triangle.destroy();

            yield return Ninja.JumpBack;

            savePlacedTriangles();
        }

        yield return Ninja.JumpToUnity;

        stopEraseAction();
        GameManager.instance.unblockUI();
    }
    /// <summary>
    /// Runs only when pick mode is on, so repeated calls stop the erase animations once.
    /// </summary>
    private void stopEraseAction()
    {
        if (m_EraseActionEnabled)
        {
            m_EraseActionEnabled = false;
            foreach (TriangleSlot slot in m_Slots)
            {
                if (slot && slot.Triangle)
                {
                    slot.Triangle.eraseAnimation(false);
                }
            }
        }
    }

    /// <summary>
    /// The tutorial is told first, then the current piece is rotated.
    /// </summary>
    public void onMinoRotateLeft()
    {
        if (TutorialManager.instance)
        {
            TutorialManager.instance.stepCompleted(StepGroup.RotateLeft, true);
        }
        m_Triangleminos[0].rotate(false);
    }
    public void onMinoRotateRight()
    {
        if (TutorialManager.instance)
        {
            TutorialManager.instance.stepCompleted(StepGroup.RotateRight, true);
        }
        m_Triangleminos[0].rotate(true);
    }

    /// <summary>
    /// Erase input is polled each frame while pick mode is on; the keyboard shortcuts exist only in
    /// debug builds.
    /// </summary>
    private void Update()
    {
        if (m_EraseActionEnabled)
        {
            eraseInAction();
        }

        if (Debug.isDebugBuild)
        {
            if (Input.GetKeyUp(KeyCode.A))
            {
                PlayerData.m_Score.Value += 100;
            }
            if (Input.GetKeyUp(KeyCode.C))
            {
                increaseComboCounter();
            }
            if (Input.GetKeyUp(KeyCode.X))
            {
                initComboCounter();
            }
            if (Input.GetKeyUp(KeyCode.E))
            {
                showWindow(GameManager.WindowType.Evaluation);
            }
            if (Input.GetKeyUp(KeyCode.R))
            {
                GameManager.instance.showRateUsDialog();
            }
            if (Input.GetKeyUp(KeyCode.M))
            {
                DialogContentMessage.Descriptor descriptor = new DialogContentMessage.Descriptor(
                    "Message",
                    "Balalajka",
                    "Understand",
                    () =>
                    {
                        Debug.Log("yooo");
                    }
                );
                GameManager.instance.showMessage(descriptor);
            }

            if (Input.GetKeyUp(KeyCode.I) && TutorialManager.instance)
            {
                TutorialManager.instance.occasionallyStepCompleted(StepGroup.FirstCombo);
            }
            if (Input.GetKeyUp(KeyCode.O) && TutorialManager.instance)
            {
                TutorialManager.instance.occasionallyStepCompleted(StepGroup.FirstSeventh);
            }
            if (Input.GetKeyUp(KeyCode.P) && TutorialManager.instance)
            {
                TutorialManager.instance.occasionallyStepCompleted(StepGroup.FirstExplosion);
            }
        }
    }

    /// <summary>
    /// Marks the run as finished so the next initGame starts a new game, then shows the evaluation
    /// window.
    /// </summary>
    private void gameFinished()
    {
        PlayerData.m_InitializeGame.Value = 1;
        showWindow(GameManager.WindowType.Evaluation);
    }

    /// <summary>
    /// A largest free area of 0 means no slot is empty, which ends the game. If the cursor is below
    /// the top of the stack, as after an undo, the next stored descriptor is replayed. Otherwise
    /// each empty piece entry gets a new descriptor built from the levels on the board, and the
    /// stack is cropped and saved with the cursor moved to its top.
    /// </summary>
    private void addTriangleminos(bool differentThanPrev = false)
    {
        int maxFreePackSizeForSingleDie = calculateMaxFreePackSize();
        if (maxFreePackSizeForSingleDie == 0)
        {
            gameFinished();
            return;
        }

        // Example: stack count 5 with cursor 2 replays element 3 and leaves the cursor at 3.
        if (m_TriangleminoStack.Value.Count - 1 > m_CurrentTriangleminoDescId.Value)
        {
            Trianglemino.Descriptor minoDescriptor =
                m_TriangleminoStack.Value.ElementAt(++m_CurrentTriangleminoDescId.Value);
            addMino(minoDescriptor);
        }
        else
        {
            List<Triangle> existingTriangles = new List<Triangle>();
            foreach (TriangleSlot slot in m_Slots)
            {
                if (slot && slot.Triangle)
                {
                    existingTriangles.Add(slot.Triangle);
                }
            }

            // The first occurrence of a level starts at count 0, so counts are occurrences minus
            // one. The descending order is unaffected: board levels 2, 2, 3 give {2:1, 3:0} and
            // the ordered list 2, 3.
            List<TriangleValue> triangleValues = new List<TriangleValue>(); // in this list all values unique
            foreach (Triangle tri in existingTriangles)
            {
                bool found = false;
                foreach (TriangleValue val in triangleValues)
                {
                    if (val.level == tri.Level)
                    {
                        val.count++;
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    triangleValues.Add(new TriangleValue(tri.Level));
                }
            }
            triangleValues = triangleValues.OrderByDescending(v => v.count).ToList(); // desending order by counts
            List<int> triangleLevels = new List<int>();
            foreach (TriangleValue val in triangleValues)
            {
                triangleLevels.Add(val.level);
            }

            List<int> triangleOddLevels = new List<int>();
            // When a replacement must differ from the last piece, that piece's levels leave the
            // candidate list and go into the second list passed to the descriptor. Remove deletes
            // one matching entry and does nothing if the level is absent.
            if (differentThanPrev)
            {
                Trianglemino.Descriptor lastMinoDescriptor =
                    m_TriangleminoStack.Value.ElementAt(m_TriangleminoStack.Value.Count - 1);
                for (int i = 0; i < lastMinoDescriptor.Levels.Length; ++i)
                {
                    triangleLevels.Remove(lastMinoDescriptor.Levels[i]);
                    triangleOddLevels.Add(lastMinoDescriptor.Levels[i]);
                }
            }

            for (int mi = 0; mi < m_Triangleminos.Length; ++mi)
            {
                if (!m_Triangleminos[mi] || m_Triangleminos[mi].Recycled)
                {
                    // New pieces sit at the container's x and y with z = -2; the entry index
                    // becomes the descriptor's id.
                    Trianglemino.Descriptor minoDescriptor =
                        new Trianglemino.Descriptor(
                            new Vector3(
                                m_TriangleminosContainer.transform.position.x,
                                m_TriangleminosContainer.transform.position.y,
                                -2
                            ),
                            mi,
                            maxFreePackSizeForSingleDie,
                            triangleLevels,
                            triangleOddLevels
                        );
                    addMino(minoDescriptor);
                    m_TriangleminoStack.Value.Add(minoDescriptor);
                }
            }

            cropTriangleMinoStack();
            m_TriangleminoStack.save();

            m_CurrentTriangleminoDescId.Value = m_TriangleminoStack.Value.Count - 1;
        }
    }

    /// <summary>
    /// Takes a piece from the pool and parents it keeping its world position. It stores the piece
    /// at the descriptor's id and initialises it from the descriptor, then shows rotation buttons
    /// for Double pieces and hides them for Simple ones. The first Double piece during the
    /// PutThirdTriangle tutorial step advances the tutorial.
    /// </summary>
    private void addMino(Trianglemino.Descriptor descriptor)
    {
        // get new Triangle Mino from pool and init it.
        GameObject trianglemino = GameManager.instance.m_TriangleMinoPool.get();
        trianglemino.SetActive(true);
        Trianglemino triangleminoComponent = trianglemino.GetComponent<Trianglemino>();
        trianglemino.transform.SetParent(m_TriangleminosContainer.transform, true);
        m_Triangleminos[descriptor.m_Id] = triangleminoComponent;
        m_Triangleminos[descriptor.m_Id].init(descriptor);

        // setUp rotation UI
        switch (descriptor.Type)
        {
            case Trianglemino.Type.Simple:
                if (m_RotationButtonsVisible)
                {
                    hideRotationButtons();
                    m_RotationButtonsVisible = false;
                }
                break;
            case Trianglemino.Type.Double:
                if (!m_RotationButtonsVisible)
                {
                    unhideRotationButtons();
                    m_RotationButtonsVisible = true;
                    if (TutorialManager.instance && TutorialManager.instance.CurrentStepGroup == StepGroup.PutThirdTriangle)
                    {
                        TutorialManager.instance.stepNext();
                    }
                }
                break;
            default:
                Debug.LogError("wtf");
                break;
        }
    }

    /// <summary>
    /// Grows both rotation buttons from zero to full scale over 0.2 with sine easing.
    /// </summary>
    private void unhideRotationButtons()
    {
        this.animateT(0.2f, (float t) =>
        {
            Vector3 v3 = EasingFunction.EaseVector3(EasingFunction.Ease.EaseInOutSine,
                Vector3.zero, Vector3.one, t);
            m_RotateLeftButton.transform.localScale = v3;
            m_RotateRightButton.transform.localScale = v3;
        }, null);
    }
    private void hideRotationButtons()
    {
        this.animateT(0.2f, (float t) =>
        {
            Vector3 v3 = EasingFunction.EaseVector3(EasingFunction.Ease.EaseInOutSine,
                Vector3.one, Vector3.zero, t);
            m_RotateLeftButton.transform.localScale = v3;
            m_RotateRightButton.transform.localScale = v3;
        }, null);
    }

    /// <summary>
    /// Steps the cursor back one descriptor, removes whatever piece occupies that id and spawns the
    /// earlier piece in its place.
    /// </summary>
    public void addPrevMino()
    {
        Trianglemino.Descriptor descriptor = m_TriangleminoStack.Value.ElementAt(--m_CurrentTriangleminoDescId.Value);
        if (m_Triangleminos[descriptor.m_Id])
        {
            m_Triangleminos[descriptor.m_Id].destroy();
        }
        addMino(descriptor);
    }

    /// <summary>
    /// Drops the oldest descriptors until the stack holds at most UndoStepMaxCount and shifts the
    /// cursor down with them. With a limit of 10, 11 entries and cursor 10, one entry goes and the
    /// cursor becomes 9.
    /// </summary>
    private void cropTriangleMinoStack()
    {
        while (m_TriangleminoStack.Value.Count > Configs.UndoStepMaxCount)
        {
            m_TriangleminoStack.Value.RemoveAt(0);
            m_CurrentTriangleminoDescId.Value--;
        }
    }

    private class TriangleValue
    {
        public int level;
        public int count;
        public TriangleValue(int level)
        {
            this.level = level;
            count = 0;
        }
    }

    /// <summary>
    /// True only when every piece entry has gone back to its pool.
    /// </summary>
    private bool isDiedAllTriangleminos()
    {
        for (int i = 0; i < m_Triangleminos.Length; ++i)
        {
            if (!m_Triangleminos[i].Recycled)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Runs on a background thread: the garbage command is recorded there, then on the main thread
    /// new pieces are generated once all are gone. They exclude the discarded piece's levels
    /// through differentThanPrev.
    /// </summary>
    IEnumerator garbagedTrianglemino()
    {
        m_UndoableCommandList.addCommand(new GarbageCommand());

        yield return Ninja.JumpToUnity;

        if (isDiedAllTriangleminos())
        {
            addTriangleminos(true);
        }

        GameManager.instance.unblockUI();
    }

    /// <summary>
    /// Entry point after a piece lands: pick mode is cancelled, the UI stays blocked until
    /// resolveDone, and merge sounds are reset before resolution starts. PutThirdTriangle is
    /// reported only when reporting PutFirstAndSecondTriangle returns false.
    /// </summary>
    public void placedTrianglemino(List<Triangle> placedTriangles, List<TriangleSlot.ID> touchingSlotIds)
    {
        stopEraseAction();

        if (TutorialManager.instance && !TutorialManager.instance.stepCompleted(StepGroup.PutFirstAndSecondTriangle))
        {
            TutorialManager.instance.stepCompleted(StepGroup.PutThirdTriangle, false);
        }

        GameManager.instance.blockUI();

        Triangle.initMergeSound();
        StartCoroutine(placedTriangleMinoCoroutine(placedTriangles, touchingSlotIds));
    }

    /// <summary>
    /// The combo text is taken from its pool the first time, then reused. Both counters reset, and
    /// a visible combo text is dismissed.
    /// </summary>
    public void initComboCounter()
    {
        if (m_ComboText == null)
        {
            m_ComboText = GameManager.instance.m_ComboTextPool.getExactly().GetComponent<ComboText>();
        }
        m_ComboCounter = 0;
        m_ExplCounter = 0;
        if (!m_ComboText.Recycled)
        {
            m_ComboText.die();
        }
    }
    /// <summary>
    /// The combo text appears only from the second step on; steps 2 and 3 get their own sounds.
    /// Each call recomputes and shows the running score.
    /// </summary>
    public void increaseComboCounter()
    {
        m_ComboCounter += 1;
        if (m_ComboCounter > 1)
        {
            if (m_ComboText.Recycled)
            {
                m_ComboText.gameObject.transform.SetParent(m_GuiCanvas.transform, false);
                m_ComboText.gameObject.SetActive(true);
                m_ComboText.init(m_ComboCounter + "x Combo!");
            }
            else
            {
                m_ComboText.reInit(m_ComboCounter + "x Combo!");
            }
            if (m_ComboCounter == 2)
            {
                AudioManager.instance.playSound(Configs.Effects.Combo2x);
            }
            else if (m_ComboCounter == 3)
            {
                AudioManager.instance.playSound(Configs.Effects.Combo3x);
            }
        }

        updateOverallScoreText();
    }
    /// <summary>
    /// An explosion counts as a combo step as well, so it raises both counters.
    /// </summary>
    public void increaseExplodeCounter()
    {
        m_ComboCounter += 1;
        m_ExplCounter += 1;

        if (m_ComboText.Recycled)
        {
            m_ComboText.gameObject.transform.SetParent(m_GuiCanvas.transform, false);
            m_ComboText.gameObject.SetActive(true);
            m_ComboText.init("Explosion!!!");
        }
        else
        {
            m_ComboText.reInit("Explosion!!!");
        }
        AudioManager.instance.playSound(Configs.Effects.Explosion);

        updateOverallScoreText();
    }

    /// <summary>
    /// Recomputes m_LastScorePrefs from the collected triangles and shows it. The floating text is
    /// fetched once and pushed 2 units back on z; a recycled text is re-parented, activated and
    /// initialised, and a visible one is updated.
    /// </summary>
    private void updateOverallScoreText()
    {
        // count overall score and in case of a combo display it
        calculateScore(m_CollectedTriangles);
        if (!overallScoreText)
        {
            GameObject objPoint = GameManager.instance.m_OverallScoreTextPool.get();
            objPoint.transform.position += Vector3.back * 2f;
            overallScoreText = objPoint.GetComponent<OverallScoreText>();
        }
        if (overallScoreText.Recycled)
        {
            overallScoreText.gameObject.transform.SetParent(m_GuiCanvas.transform, false);
            overallScoreText.gameObject.SetActive(true);
            overallScoreText.init(m_LastScorePrefs.m_Score);
        }
        else
        {
            overallScoreText.reInit(m_LastScorePrefs.m_Score);
        }
    }

    /// <summary>
    /// Waits until the end of the frame, then resolves the piece's triangles one by one, lowest
    /// level first, into a cleared collection. When the chain ends and all pieces are gone, scoring
    /// continues in resolveDone on a background thread.
    /// </summary>
    IEnumerator placedTriangleMinoCoroutine(List<Triangle> placedTriangles, List<TriangleSlot.ID> touchingSlotIds)
    {
        yield return new WaitForEndOfFrame();
        initComboCounter();

        // resolving all, but only trianglemino's cubes
        resolvableTrianglesFromDiedMino = placedTriangles.OrderBy(go => go.Level).ToList();
        m_CommandFromResolve = new PlaceAndResolveTriangleminoCommand(touchingSlotIds);

        m_CollectedTriangles.clear();

        resolveByMinoTriangleId(0, () =>
        {
            if (isDiedAllTriangleminos())
            {
                this.StartCoroutineAsync(resolveDone());
            }
        });
    }

    /// <summary>
    /// Only a placement that collected triangles adds score, analytics and tutorial events. The
    /// score and its breakdown are applied on the main thread from the latest calculateScore
    /// result. Every placement still records its undo command, saves the board and then, on the
    /// main thread, spawns the next piece and unblocks the UI.
    /// </summary>
    IEnumerator resolveDone()
    {
        if (m_CollectedTriangles.Triangles.Count > 0)
        {
            m_CommandFromResolve.addCollectedTriangles(m_CollectedTriangles);

            #region main_thread
            yield return Ninja.JumpToUnity;

            if (m_LastScorePrefs == null)
            {
                Debug.LogError("Fatal error: Last score data is null");
            }
            PlayerData.m_Score.Value += m_LastScorePrefs.m_Score;
            m_ScoreText.text = PlayerData.m_Score.ToString();

            m_CommandFromResolve.setScorePrefs(m_LastScorePrefs);
            #endregion

            collectAnalyticsAndAchievements(m_LastScorePrefs);

            if (m_TutorialManager)
            {
                if (m_ComboCounter > 1)
                {
                    m_TutorialManager.occasionallyStepCompleted(StepGroup.FirstCombo);
                }
                if (m_ExplCounter > 0)
                {
                    m_TutorialManager.occasionallyStepCompleted(StepGroup.FirstExplosion);
                }
            }
            yield return Ninja.JumpBack;
        }

        m_UndoableCommandList.addCommand(m_CommandFromResolve);
        savePlacedTriangles();

        yield return Ninja.JumpToUnity;
        addTriangleminos();
        GameManager.instance.unblockUI();

        yield return null;
    }

    /// <summary>
    /// Resolves triangle id and passes the next call as its completion callback, so resolves run
    /// strictly one after another. The chain ends, calling done once, at the end of the list or at
    /// the first triangle already back in its pool; later triangles are then not resolved.
    /// </summary>
    void resolveByMinoTriangleId(int id, System.Action done)
    {
        if (resolvableTrianglesFromDiedMino.Count > id && !resolvableTrianglesFromDiedMino[id].Recycled)
        {
            resolvableTrianglesFromDiedMino[id].resolve(m_CollectedTriangles, () =>
            {
                resolveByMinoTriangleId(id + 1, done);
            });
        }
        else
        {
            done();
        }
    }

    /// <summary>
    /// Reacts only to increases. It walks the list in order and unlocks each incomplete achievement
    /// whose goal the new value reaches, reveals the next one and saves. It stops at the first goal
    /// not reached, so goals must be ascending. Goals 10, 50, 100 with a new value of 60 unlock 10
    /// and 50, reveal 100 and stop.
    /// </summary>
    private void achievementListListener(int oldValue, int newValue, PlayerData<List<AchievementManager.Achievement>> achievementList)
    {
        if (newValue > oldValue)
        {
            for (int i = 0; i < achievementList.Value.Count; ++i)
            {
                AchievementManager.Achievement achievement = achievementList.Value[i];
                AchievementManager.Achievement nextAchievement = null;
                if (i < achievementList.Value.Count - 1)
                {
                    nextAchievement = achievementList.Value[i + 1];
                }
                if (newValue >= achievement.Goal)
                {
                    if (!achievement.Completed)
                    {
                        achievement.unlock();
                        // reveal next achievment if there is any
                        if (nextAchievement != null)
                        {
                            nextAchievement.reveal();
                        }

                        achievementList.save();
                    }
                }
                else
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Assignment replaces earlier handlers; each record counter drives its own achievement list.
    /// </summary>
    private void initAchievementListeners()
    {
        PlayerData.m_MergeRecord.OnChangeCB = (int oldValue, int newValue) =>
        {
            achievementListListener(oldValue, newValue, PlayerData.m_MergeAchievements);
        };
        PlayerData.m_ScoreRecord.OnChangeCB = (int oldValue, int newValue) =>
        {
            achievementListListener(oldValue, newValue, PlayerData.m_ScoreAchievements);
        };
        PlayerData.m_ExplosionRecord.OnChangeCB = (int oldValue, int newValue) =>
        {
            achievementListListener(oldValue, newValue, PlayerData.m_ExplosionAchievements);
        };
        PlayerData.m_Combo2XRecord.OnChangeCB = (int oldValue, int newValue) =>
        {
            achievementListListener(oldValue, newValue, PlayerData.m_Combo2XAchievements);
        };
        PlayerData.m_Combo3XRecord.OnChangeCB = (int oldValue, int newValue) =>
        {
            achievementListListener(oldValue, newValue, PlayerData.m_Combo3XAchievements);
        };
    }

    /// <summary>
    /// Only multipliers of exactly 2 and 3 are counted as combos. The per-level merge counts feed
    /// the run statistics and their sum raises the merge record, which fires its achievement
    /// listener. The score record only ever moves up to the current score.
    /// </summary>
    private void collectAnalyticsAndAchievements(ScorePrefs currentScorePrefs)
    {
        // Combo related 
        if (currentScorePrefs.m_ComboMultiplier == 2) // Combo 2x
        {
            PlayerData.m_Combo2XCount.Value++;
            PlayerData.m_Combo2XRecord.Value++;
            Debug.Log("combo2x: " + PlayerData.m_Combo2XCount.Value);
        }
        else if (currentScorePrefs.m_ComboMultiplier == 3) // Combo 3x
        {
            PlayerData.m_Combo3XCount.Value++;
            PlayerData.m_Combo3XRecord.Value++;
            Debug.Log("combo3x: " + PlayerData.m_Combo3XCount.Value);
        }
        if (currentScorePrefs.m_Exploded) // Explode
        {
            PlayerData.m_ExplosionCount.Value++;
            PlayerData.m_ExplosionRecord.Value++;
            Debug.Log("explosion: " + PlayerData.m_ExplosionCount.Value);
        }

        int roundMergeCount = 0;
        if (currentScorePrefs.m_Merge1Count > 0) // Merge1
        {
            PlayerData.m_Merge1Count.Value += currentScorePrefs.m_Merge1Count;
            roundMergeCount += currentScorePrefs.m_Merge1Count;
            Debug.LogFormat("Merge 1 Count: {0}", PlayerData.m_Merge1Count);
        }
        if (currentScorePrefs.m_Merge2Count > 0) // Merge2
        {
            PlayerData.m_Merge2Count.Value += currentScorePrefs.m_Merge2Count;
            roundMergeCount += currentScorePrefs.m_Merge2Count;
            Debug.LogFormat("Merge 2 Count: {0}", PlayerData.m_Merge2Count);
        }
        if (currentScorePrefs.m_Merge3Count > 0) // Merge3
        {
            PlayerData.m_Merge3Count.Value += currentScorePrefs.m_Merge3Count;
            roundMergeCount += currentScorePrefs.m_Merge3Count;
            Debug.LogFormat("Merge 3 Count: {0}", PlayerData.m_Merge3Count);
        }
        if (currentScorePrefs.m_Merge4Count > 0) // Merge4
        {
            PlayerData.m_Merge4Count.Value += currentScorePrefs.m_Merge4Count;
            roundMergeCount += currentScorePrefs.m_Merge4Count;
            Debug.LogFormat("Merge 4 Count: {0}", PlayerData.m_Merge4Count);
        }
        if (currentScorePrefs.m_Merge5Count > 0) // Merge5
        {
            PlayerData.m_Merge5Count.Value += currentScorePrefs.m_Merge5Count;
            roundMergeCount += currentScorePrefs.m_Merge5Count;
            Debug.LogFormat("Merge 5 Count: {0}", PlayerData.m_Merge5Count);
        }
        if (currentScorePrefs.m_Merge6Count > 0) // Merge6
        {
            PlayerData.m_Merge6Count.Value += currentScorePrefs.m_Merge6Count;
            roundMergeCount += currentScorePrefs.m_Merge6Count;
            Debug.LogFormat("Merge 6 Count: {0}", PlayerData.m_Merge6Count);
        }

        if (PlayerData.m_ScoreRecord.Value < PlayerData.m_Score.Value)
        {
            PlayerData.m_ScoreRecord.Value = PlayerData.m_Score.Value;
        }

        PlayerData.m_MergeRecord.Value += roundMergeCount;
    }

    /// <summary>
    /// Serializable snapshot of one placement's scoring, kept on the undo command.
    /// </summary>
    [System.Serializable]
    public class ScorePrefs
    {
        public int m_Score;
        public int m_ComboMultiplier;
        public bool m_Exploded;
        public int m_Merge1Count;
        public int m_Merge2Count;
        public int m_Merge3Count;
        public int m_Merge4Count;
        public int m_Merge5Count;
        public int m_Merge6Count;

        public ScorePrefs(int score, int comboMultiplier, bool exploded,
            int merge1Count, int merge2Count, int merge3Count,
            int merge4Count, int merge5Count, int merge6Count)
        {
            m_Score = score;
            m_ComboMultiplier = comboMultiplier;
            m_Exploded = exploded;
            m_Merge1Count = merge1Count;
            m_Merge2Count = merge2Count;
            m_Merge3Count = merge3Count;
            m_Merge4Count = merge4Count;
            m_Merge5Count = merge5Count;
            m_Merge6Count = merge6Count;
        }
    }

    /// <summary>
    /// mergeLevel starts at the first collected triangle's level, which is counted once whatever
    /// its type. Each merge at a new level raises the multiplier and counts that level. Merges add
    /// their level to score and explosions to expScore, and having both kinds raises the multiplier
    /// again. Merges at levels 2, 2, 3 give a multiplier of 2, a score of 7 and a final score of
    /// 14. The list must be non-empty, levels start at 1, and TriangleMaxLevel must be at least 6
    /// for the six count reads.
    /// </summary>
    private void calculateScore(Triangle.CollectedTriangleList collectedTriangles)
    {
        int score = 0;
        int expScore = 0;
        int comboMultiplier = 1;
        int[] mergeCounts = new int[Configs.TriangleMaxLevel];

        int mergeLevel = collectedTriangles.Triangles[0].m_Level;
        if (mergeLevel <= Configs.TriangleMaxLevel)
        {
            mergeCounts[mergeLevel - 1] += 1;
        }

        foreach (Triangle.CollectedTriangle collectedTriangle in collectedTriangles.Triangles)
        {
            switch (collectedTriangle.m_Type)
            {
                case Triangle.CollectedTriangle.Type.Merged:
                    if (collectedTriangle.m_Level != mergeLevel)
                    {
                        mergeLevel = collectedTriangle.m_Level;
                        comboMultiplier++;
                        if (mergeLevel <= Configs.TriangleMaxLevel)
                        {
                            mergeCounts[mergeLevel - 1] += 1;
                        }
                    }
                    score += collectedTriangle.m_Level;
                    break;
                case Triangle.CollectedTriangle.Type.Exploded:
                    expScore += collectedTriangle.m_Level;
                    break;
                default:
                    break;
            }
        }
        HashSet<Triangle.CollectedTriangle.Type> hashSet = new HashSet<Triangle.CollectedTriangle.Type>();
        foreach (Triangle.CollectedTriangle currTriangle in collectedTriangles.Triangles)
        {
            hashSet.Add(currTriangle.m_Type);
        }
        if (hashSet.Count == 2)
        {
            comboMultiplier++;
        }

        int finalScore = (score * comboMultiplier) + (expScore * Configs.ExplodeScoreMultiplier);
        m_LastScorePrefs = new ScorePrefs(finalScore, comboMultiplier, expScore > 0,
            mergeCounts[0], mergeCounts[1], mergeCounts[2],
            mergeCounts[3], mergeCounts[4], mergeCounts[5]);
    }

    /// <summary>
    /// For each empty slot it counts the slot plus its empty neighbours and keeps the largest
    /// count. An empty slot with two empty neighbours gives 3, and a full board gives 0, which ends
    /// the game.
    /// </summary>
    private int calculateMaxFreePackSize()
    {
        int maxFreePackSize = 0;
        foreach (TriangleSlot currSlot in m_Slots)
        {
            if (currSlot && currSlot.Triangle == null)
            {
                int currentFreePackSize = 1;
                foreach (TriangleSlot neighbour in currSlot.neighbors)
                {
                    if (neighbour.Triangle == null)
                    {
                        ++currentFreePackSize;
                    }
                }
                maxFreePackSize = Mathf.Max(maxFreePackSize, currentFreePackSize);
            }
        }
        return maxFreePackSize;
    }

    /// <summary>
    /// Every Triangle in the scene is included, placed or not.
    /// </summary>
    public void updateAll()
    {
        Triangle[] triangles = FindObjectsOfType<Triangle>();
        foreach (Triangle tri in triangles)
        {
            tri.updateDepthFriendList();
        }
    }

    /// <summary>
    /// Takes a triangle from the pool and places it on the slot with that id, one unit further
    /// along negative z and with the slot's rotation, so inverted slots get inverted triangles.
    /// Level and slot are set before the object is activated.
    /// </summary>
    public void instantiateTriangleOnSlot(int level, TriangleSlot.ID slotId)
    {
        TriangleSlot slot = Slots[slotId.Value];
        GameObject spawningTriangle = GameManager.instance.m_TrianglePool.get();
        spawningTriangle.transform.SetParent(slot.transform, false);
        spawningTriangle.transform.position = slot.transform.position + Vector3.back;
        spawningTriangle.transform.rotation = slot.transform.rotation;
        Triangle triangle = spawningTriangle.GetComponent<Triangle>();
        triangle.Level = level;
        triangle.Slot = slot;
        spawningTriangle.SetActive(true);
    }
}
