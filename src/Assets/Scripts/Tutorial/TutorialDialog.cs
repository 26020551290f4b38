/*
 * A tutorial step that shows a message dialog from the descriptor passed to init when it starts;
 * stopping it does nothing.
 */
using UnityEngine;

public class TutorialDialog : TutorialStep
{
    private DialogContentMessage.Descriptor m_Desc;

    public TutorialDialog()
    {
    }

    public void init(StepGroup stepGroup, DialogContentMessage.Descriptor desc)
    {
        init(stepGroup);
        this.m_Desc = desc;
    }
    public override void start()
    {
        GameManager.instance.showMessage(m_Desc);
    }
    public override void stop()
    {
    }
}
