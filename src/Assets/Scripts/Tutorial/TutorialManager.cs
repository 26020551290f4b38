/*
 * Builds and runs a fixed tutorial sequence plus three one-time "first event" dialogs, each as a
 * child GameObject carrying a TutorialStep component. init must run once: it builds the 19
 * sequential steps, seeds the piece stack on a fresh start and starts the step at the resume
 * index. The game then reports progress through stepCompleted and occasionallyStepCompleted. Only
 * the current step can advance, and the step-done callback receives the index just left. The
 * manager fires the done callback and destroys itself only when the sequence has run past its end
 * and every occasional step has been shown.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour {
    public StepGroup CurrentStepGroup
    {
        get
        {
            // m_CurrentStep moves one past the last index once the sequence finishes, so callers
            // get Zero instead of an out-of-range read.
            if(m_CurrentStep > m_TutorialSteps.Count - 1) return StepGroup.Zero;

            return m_TutorialSteps[m_CurrentStep].StepGroup;
        }
    }
    public TutorialStep CurrentStep
    {
        get
        {
            if (m_CurrentStep > m_TutorialSteps.Count - 1) return null;

            return m_TutorialSteps[m_CurrentStep];
        }
    }

    [SerializeField]
    private GameObject m_HandPrefab;

    /// <summary>
    /// Ordered sequence built by init: 0 greeting, 1-3 placing, 4-5 rotate buttons, 6-7 empty, 8
    /// combo dialog, 9-10 empty, 11 help, 12 undo, 13-14 empty, 15 erase, 16 empty, 17 garbage, 18
    /// empty.
    /// </summary>
    List<TutorialStep> m_TutorialSteps = new List<TutorialStep>();
    /// <summary>
    /// Steps that sit outside the sequence, each paired with a flag that is 0 until its dialog has
    /// been shown once.
    /// </summary>
    Dictionary<TutorialStep, PlayerIntValue> m_OccasionallyTutorialSteps = new Dictionary<TutorialStep, PlayerIntValue>();
    int m_CurrentStep = 0;
    System.Action m_TutorialDoneCB;
    System.Action<int> m_StepDoneCB;

    public static TutorialManager instance = null;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Slot indices for the three placement steps, in order; index i here pairs with placement step
    /// i + 1.
    /// </summary>
    int[] placeIds = { 12, 11, 18 };
    /// <summary>
    /// currentStep is the resume index and must name one of the steps built here, because the final
    /// line starts that step directly.
    /// </summary>
    public void init(PlayerData<List<Trianglemino.Descriptor>> stack, int currentStep,
        System.Action<int> stepDoneCB, System.Action tutorialDoneCB)
    {
        // Shared by every animated step; set before any of them is built or started.
        TutorialAnimStep.sm_HandPrefab = m_HandPrefab;

        this.m_TutorialDoneCB = tutorialDoneCB;
        this.m_StepDoneCB = stepDoneCB;
        this.m_CurrentStep = currentStep;

        // Forces a layout pass so the button and container positions read below are up to date.
        Canvas.ForceUpdateCanvases();

        int cnt = 0;
        {
            string msg = "This game is about triangles.";
            string msg2 = "Match 3 or more triangles to get points.";
            // The callback opens the second message, and only the OK of that second message
            // completes the step, so one step spans two dialogs.
            DialogContentMessage.Descriptor d = new DialogContentMessage.Descriptor("Tutorial", msg, "OK", () =>
            {
                DialogContentMessage.Descriptor d2 = new DialogContentMessage.Descriptor("Tutorial", msg2, "OK", () =>
                {
                    stepCompleted(StepGroup.Greetings);
                });

                GameManager.instance.showMessage(d2);
            });

            GameObject step = new GameObject("Tutorial step " + cnt++, new Type[] { typeof(TutorialDialog) });
            step.GetComponent<TutorialDialog>().init(StepGroup.Greetings, d);
            step.transform.SetParent(transform, false);
            m_TutorialSteps.Add(step.GetComponent<TutorialStep>());
        }

        Vector3 from = GamePlayManager.instance.m_TriangleminosContainer.transform.position;
        for (int i = 0; i < 3; i++)
        {
            // Steps 1 and 2 share a group, so the same completion is reported twice; with i = 2
            // the third step gets its own group.
            StepGroup sg = i < 2 ? StepGroup.PutFirstAndSecondTriangle : StepGroup.PutThirdTriangle;
            GameObject step = new GameObject("Tutorial step " + cnt++, new Type[] { typeof(TutorialStepPut) });
            step.GetComponent<TutorialStepPut>().init(sg, from, GamePlayManager.instance.Slots[placeIds[i]], placeIds[i]);
            step.transform.SetParent(transform, false);
            m_TutorialSteps.Add(step.GetComponent<TutorialStep>());
        }

        Vector3 from2 = GamePlayManager.instance.m_RotateRightButton.transform.position;
        // The hand animates between the button and a point offset by (0.2, -0.2) from it.
        Vector3 to2 = from2 + new Vector3(0.2f, -0.2f, 0);
        {
            GameObject step = new GameObject("Tutorial step " + cnt++, new Type[] { typeof(TutorialStepPush) });
            step.GetComponent<TutorialStepPush>().init(StepGroup.RotateRight, from2, to2,
                GamePlayManager.instance.m_RotateRightButton.GetComponentInChildren<Image>());
            step.transform.SetParent(transform, false);
            m_TutorialSteps.Add(step.GetComponent<TutorialStep>());
        }

        Vector3 from3 = GamePlayManager.instance.m_RotateLeftButton.transform.position;
        Vector3 to3 = from3 + new Vector3(0.2f, -0.2f, 0);
        {
            GameObject step = new GameObject("Tutorial step " + cnt++, new Type[] { typeof(TutorialStepPush) });
            step.GetComponent<TutorialStepPush>().init(StepGroup.RotateLeft, from3, to3,
                GamePlayManager.instance.m_RotateLeftButton.GetComponentInChildren<Image>());
            step.transform.SetParent(transform, false);
            m_TutorialSteps.Add(step.GetComponent<TutorialStep>());
        }
        
        {
            for (int i = 0; i < 3; i++)
            {
                Vector3 pos = new Vector3(GamePlayManager.instance.m_TriangleminosContainer.transform.position.x,
                    GamePlayManager.instance.m_TriangleminosContainer.transform.position.y, -2);

                Trianglemino.Descriptor d = new Trianglemino.Descriptor(pos, 0, 4, null, null);
                d.created(Trianglemino.Type.Simple, new int[] { 1 });
                // Pieces are only pushed when the tutorial starts from step 0, so a resumed run
                // does not add them a second time.
                if (currentStep == 0) stack.Value.Add(d);
            }
        }

        for (int i = 0; i < 3; i++)
        {
            Vector3 pos = new Vector3(GamePlayManager.instance.m_TriangleminosContainer.transform.position.x,
                GamePlayManager.instance.m_TriangleminosContainer.transform.position.y, -2);

            Trianglemino.Descriptor d = new Trianglemino.Descriptor(pos, 0, 4, null, null);
            d.created(Trianglemino.Type.Double, new int[] { 1, 2 });
            if (currentStep == 0) stack.Value.Add(d);
        }

        // Empty steps use the TriangleAppear group, so each advances only when that group is
        // completed while it is current.
        for(int i = 0; i < 2; i++) addEmptyStep(cnt++);

        {
            string msg = "Make a combo and reach higher points.";
            string msg2 = "Get achievements, and get on the leaderboard.";
            DialogContentMessage.Descriptor d = new DialogContentMessage.Descriptor("Tutorial", msg, "OK", () =>
            {
                DialogContentMessage.Descriptor d2 = new DialogContentMessage.Descriptor("Tutorial", msg2, "OK", () =>
                {
                    stepCompleted(StepGroup.ComboAndScoreExpls);
                });

                GameManager.instance.showMessage(d2);
            });

            GameObject step = new GameObject("Tutorial step " + cnt++, new Type[] { typeof(TutorialDialog) });
            step.GetComponent<TutorialDialog>().init(StepGroup.ComboAndScoreExpls, d);
            step.transform.SetParent(transform, false);
            m_TutorialSteps.Add(step.GetComponent<TutorialStep>());
        }

        for (int i = 0; i < 2; i++) addEmptyStep(cnt++);
        {
            string msg = "Use help if you get stuck!";
            DialogContentMessage.Descriptor d = new DialogContentMessage.Descriptor("Tutorial", msg, "OK", () =>
            {
                stepCompleted(StepGroup.UseHelp);
            });
            GameObject step = new GameObject("Tutorial step " + cnt++, new Type[] { typeof(TutorialDialog) });
            step.GetComponent<TutorialDialog>().init(StepGroup.UseHelp, d);
            step.transform.SetParent(transform, false);
            m_TutorialSteps.Add(step.GetComponent<TutorialStep>());
        }
        {
            string[] msgs = { "Use this to revert your last step.", "You can remove any triangle with this.",
                "Simply throw away the triangle if useless."};
            PricedAction[] acts = { GamePlayManager.instance.m_UndoAction,
                GamePlayManager.instance.m_EraseAction,
                GamePlayManager.instance.m_GarbageAction };
            StepGroup[] groups = { StepGroup.UseUndo, StepGroup.UseErase, StepGroup.UseGarbage };
            for (int i = 0; i < 3; i++)
            {
                // Read before the empty steps below take their numbers: with i = 0, stepId is 12
                // and the empty steps get 13 and 14.
                int stepId = cnt++;
                PricedAction act = acts[i];
                string msg = msgs[i];
                StepGroup group = groups[i];
                Bubble.Descriptor d = new Bubble.Descriptor(msg, act.transform as RectTransform);
                GameObject step = new GameObject("Tutorial step " + stepId, new Type[] { typeof(TutorialBubble) });
                step.GetComponent<TutorialBubble>().init(group, d, act);
                step.transform.SetParent(transform, false);
                m_TutorialSteps.Add(step.GetComponent<TutorialStep>());

                // Buttons whose step already lies behind the resume index stay as they are; the
                // rest are suspended and get their clicks routed here.
                if (currentStep <= stepId)
                {
                    act.Suspended = true;
                    act.ManuallyOnClick = (PricedAction ac) =>
                    {
                        // Clicks made while another step is current do nothing; on the matching
                        // step, the handler removes itself, dismisses the bubble, waits 0.5 s,
                        // then unsuspends and performs the action before advancing.
                        if (CurrentStepGroup == group)
                        {
                            ac.ManuallyOnClick = null;
                            step.GetComponent<TutorialBubble>().Bubble.GetComponent<Bubble>().die(() =>
                            {
                                ac.delay(0.5f, () =>
                                {
                                    ac.Suspended = false;
                                    ac.act();
                                    stepCompleted(group);
                                });
                            });
                        }
                    };
                }

                addEmptyStep(cnt++);
                // Only the undo step is followed by two empty steps; erase and garbage get one
                // each.
                if (i == 0) addEmptyStep(cnt++);
            }
        }
        {
            string[] msgs = { "Wow! This is your first 7 triangle. 3 of these will make an explosion",
                "Awesome! You can get score multiplier with combos.",
                "Nice! You can clear the field and reach higher points with explosion."};
            StepGroup[] groups = { StepGroup.FirstSeventh, StepGroup.FirstCombo, StepGroup.FirstExplosion };
            for (int i = 0; i < msgs.Length; i++)
            {
                string msg = msgs[i];
                StepGroup group = groups[i];
                // The flag's key is the group name, and it starts at 0.
                PlayerIntValue pv = new PlayerIntValue(group.ToString(), 0);
                DialogContentMessage.Descriptor d = new DialogContentMessage.Descriptor("Tutorial", msg, "OK", () =>
                {
                });
                GameObject step = new GameObject("Tutorial step " + cnt++, new Type[] { typeof(TutorialDialog) });
                step.GetComponent<TutorialDialog>().init(group, d);
                step.transform.SetParent(transform, false);
                // These steps stay out of m_TutorialSteps, so the sequence index never reaches
                // them.
                m_OccasionallyTutorialSteps.Add(step.GetComponent<TutorialStep>(), pv);
            }
        }

        foreach (var sg in m_TutorialSteps)
        {
            if (sg.StepGroup == StepGroup.Uninitted)
            {
                Debug.LogErrorFormat("Tutorial step is uninitted: {0}", sg.ToString());
            }
        }

        // Starts the step at the resume index.
        m_TutorialSteps[m_CurrentStep].start();
    }

    private void addEmptyStep(int stepId)
    {
        GameObject step = new GameObject("Tutorial step " + stepId, new Type[] { typeof(TutorialStepNOP) });
        step.GetComponent<TutorialStep>().init(StepGroup.TriangleAppear);
        step.transform.SetParent(transform, false);
        m_TutorialSteps.Add(step.GetComponent<TutorialStep>());
    }

    /// <summary>
    /// Returns true only when the current step belongs to stepGroup, so late or repeated reports
    /// are ignored. With moveNext false, the step stops but the index stays, leaving stepNext to
    /// the caller.
    /// </summary>
    public bool stepCompleted(StepGroup stepGroup, bool moveNext = true)
    {
        if (m_CurrentStep < m_TutorialSteps.Count && m_TutorialSteps[m_CurrentStep].StepGroup == stepGroup)
        {
            m_TutorialSteps[m_CurrentStep].stop();
            if (moveNext) stepNext();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Shows each of the three first-event dialogs at most once by flipping its flag from 0 to 1.
    /// Later reports for that group only re-check completion.
    /// </summary>
    public void occasionallyStepCompleted(StepGroup stepGroup)
    {
        switch (stepGroup)
        {
            case StepGroup.FirstSeventh:
            case StepGroup.FirstExplosion:
            case StepGroup.FirstCombo:
                bool done = false;
                foreach(var kv in m_OccasionallyTutorialSteps)
                {
                    if(kv.Key.StepGroup == stepGroup)
                    {
                        if(kv.Value.Value == 0)
                        {
                            kv.Key.start();
                            kv.Value.Value = 1;
                        }

                        done = true;
                        break;
                    }
                }

                if (!done)
                {
                    Debug.LogErrorFormat("Tutorial step group doesn't exist: {0}", stepGroup);
                    return;
                }

                // The sequence may already be past its end, so the last occasional step shown can
                // be the one that finishes the tutorial.
                tryFinish();

                break;
            default:
                Debug.LogErrorFormat("Invalid tutorial step group: {0}", stepGroup);
                break;
        }
    }
    /// <summary>
    /// Clearing the flags lets every first-event dialog be shown again and keeps tryFinish from
    /// finishing.
    /// </summary>
    public void resetOccasionallySteps()
    {
        foreach (var kv in m_OccasionallyTutorialSteps)
        {
            kv.Value.Value = 0;
        }
    }

    /// <summary>
    /// After the last step (index 18), the index becomes 19 and tryFinish runs instead of the
    /// step-done callback. Otherwise the callback gets the index just left and the next step
    /// starts.
    /// </summary>
    public void stepNext()
    {
        if (++m_CurrentStep > m_TutorialSteps.Count - 1) tryFinish();
        else
        {
            if(m_StepDoneCB != null) m_StepDoneCB(m_CurrentStep - 1);
            m_TutorialSteps[m_CurrentStep].start();
        }
    }
    /// <summary>
    /// Both conditions are required: the sequence has run past its end and no occasional flag is
    /// still 0. Destroying the GameObject also removes every step object parented under it.
    /// </summary>
    void tryFinish()
    {
        bool allDone = true;
        foreach (var kv in m_OccasionallyTutorialSteps)
        {
            if(kv.Value.Value == 0)
            {
                allDone = false;
                break;
            }
        }
        if(allDone && m_CurrentStep > m_TutorialSteps.Count - 1)
        {
            if (m_TutorialDoneCB != null) m_TutorialDoneCB();

            Destroy(gameObject);
        }
    }

    void Update()
    {
        // The N key stops the current step and starts the next one without calling the step-done
        // callback. The modulo wraps the index, so 18 + 1 = 19 becomes 0.
        if (Input.GetKeyUp("n") && m_CurrentStep < m_TutorialSteps.Count)
        {
            m_TutorialSteps[m_CurrentStep++].stop();
            m_CurrentStep %= m_TutorialSteps.Count;
            m_TutorialSteps[m_CurrentStep].start();
        }
    }
}
