/*
 * A tutorial step that shows a bubble from its descriptor under the step's parent and pulses the
 * linked priced action until stopped; init must run before start, since start reads the stored
 * descriptor and action.
 */
using UnityEngine;

public class TutorialBubble : TutorialStep
{
    private Bubble.Descriptor m_Desc;
    protected GameObject m_Bubble;
    public GameObject Bubble
    {
        get
        {
            return m_Bubble;
        }
    }
    PricedAction m_Action;
    private Coroutine m_Anim;

    public TutorialBubble()
    {
    }

    public void init(StepGroup stepGroup, Bubble.Descriptor desc, PricedAction action)
    {
        init(stepGroup);
        this.m_Desc = desc;
        this.m_Action = action;
    }
    public override void start()
    {
        m_Bubble = GameManager.instance.showBubble(m_Desc, transform.parent);

        float s = 0.10f;
        m_Anim = m_Action.animateTLoopPingPong(1.00f, (float t, bool d) =>
        {
            m_Action.transform.localScale = EasingFunction.EaseVector3(EasingFunction.Ease.EaseInOutSine, Vector3.one * (1 - s), Vector3.one * (1 + s), t);
        });
    }
    public override void stop()
    {
        if (m_Anim != null) m_Action.StopCoroutine(m_Anim);
        // The pulse may be halted midway, so the scale is set back to one; with s = 0.10 it swings
        // between 0.9 and 1.1.
        m_Action.transform.localScale = Vector3.one;
    }
}
