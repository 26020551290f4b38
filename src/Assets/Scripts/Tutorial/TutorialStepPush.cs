/*
 * Shows a pulsing highlight on a button image and a hand that grows in and then moves back and
 * forth between two points. The hand is created from the shared prefab when the step starts and
 * destroyed when it stops, and the image color is reset then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialStepPush : TutorialAnimStep
{
    private GameObject m_Hand;
    private Vector3 m_FromPosition = Vector3.zero;
    private Vector3 m_ToPosition = Vector3.zero;
    private Image m_Img;

    public TutorialStepPush()
    {
    }

    public void init(StepGroup stepGroup, Vector3 fromPosition, Vector3 toPosition, Image img)
    {
        init(stepGroup);
        this.m_FromPosition = fromPosition;
        this.m_ToPosition = toPosition;
        this.m_Img = img;
        // Both endpoints are forced to z = -3, whatever depth the source transforms had.
        m_FromPosition.z = -3;
        m_ToPosition.z = -3;
    }
    public override void start()
    {
        m_Hand = UnityEngine.Object.Instantiate(sm_HandPrefab);
        m_Hand.transform.SetParent(transform, false);
        base.start();

        // The highlight runs alongside the hand animation that base.start is given the chance to
        // drive.
        StartCoroutine(animHighlight());
    }
    public override void stop()
    {
        base.stop();
        GameObject.Destroy(m_Hand);
        m_Hand = null;
        // Puts the image back to the plain slot color, whatever point the pulse had reached.
        m_Img.color = Configs.SlotColor;
    }

    private IEnumerator animHighlight()
    {
        this.animateT(0.75f, (float t) =>
        {
            // The blend factor is sin(2πt)·0.5 + 0.5: t = 0 gives 0.5, t = 0.25 gives 1 (place
            // color), and t = 0.75 gives 0 (slot color).
            m_Img.color = Color32.Lerp(Configs.SlotColor, Configs.SlotPlaceColor, Mathf.Sin(t * 2 * Mathf.PI) * 0.5f + 0.5f);
        }, () =>
        {
            // Each finished 0.75 s cycle starts another one, so the pulse repeats.
            StartCoroutine(animHighlight());
        });
        yield return null;
    }

    override protected IEnumerator animate()
    {
        // Scale starts at zero so the hand stays invisible during the 0.2 s wait.
        m_Hand.transform.localScale = Vector3.zero;
        yield return new WaitForSeconds(0.2f);
        this.animateT(0.25f, (float t) =>
        {
            m_Hand.transform.position = m_ToPosition;
            m_Hand.transform.localScale = EasingFunction.EaseVector3(appearScaleType, Vector3.zero, Vector3.one, t);
        }, () =>
        {
            // The hand grows in place at the target, then loops between the target and the start
            // point.
            this.animateTLoopPingPongDelayed(0.1f, 0.4f, (float t, bool forth) =>
            {
                Vector3 p = EasingFunction.EaseVector3(moveType, m_ToPosition, m_FromPosition, t);
                m_Hand.transform.position = p;
            });
        });
    }
}
