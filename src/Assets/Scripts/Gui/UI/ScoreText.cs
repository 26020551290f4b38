/*
 * A score label whose whole life starts at init. animateT drives the fade and the rise over
 * m_LifeTime. Its end callback calls destroy, which hands the object to a Recycle listener if one
 * is subscribed and otherwise destroys the GameObject. m_Recycled is false while enabled and is
 * set true by OnDisable or by destroy. Awake fetches the Text, so it must have run before init.
 */
using System;

using UnityEngine;
using UnityEngine.UI;


public class ScoreText : MonoBehaviour, PoolManager.IPoolable
{
    // ---------- Fields ---------- 


    public event Action Recycle;

    private bool m_Recycled;
    public bool Recycled
    {
        get { return m_Recycled; }
    }

    private Text m_Text;

    [SerializeField] private float m_LifeTime             = 0.8f;
    [SerializeField] private float m_RiseHeight           = 0.4f;
    [SerializeField] private EasingFunction.Ease m_RiseType = EasingFunction.Ease.EaseOutCubic;
    [SerializeField] private EasingFunction.Ease m_FadeType = EasingFunction.Ease.EaseInCubic;


    // ---------- Initialization ---------- 

    private void Awake()
    {
        m_Text = GetComponent<Text>();
    }

    // Shows "+score" in the given colour where it stands, rises and fades, then recycles itself.
    public void init(int score, Color32 color)
    {
        m_Text.text  = "+" + score.ToString();
        m_Text.color = color;

        Vector3 fromPos = transform.position;
        // Both ends are fixed here at init: with the default 0.4, a label at y = 2 ends at y =
        // 2.4.
        Vector3 toPos   = fromPos + new Vector3(0, m_RiseHeight, 0);

        this.animateT(
            m_LifeTime,
            (t) => {

                // Only alpha is eased; copying the current colour keeps the RGB values set in
                // init.
                Color col    = m_Text.color;
                col.a        = EasingFunction.EaseFloat(m_FadeType, 1, 0, t);
                m_Text.color = col;

                transform.position = EasingFunction.EaseVector3(m_RiseType, fromPos, toPos, t);
            },
            () => {

                destroy();
            }
        );
    }

    private void OnEnable()
    {
        m_Recycled = false;
    }

    private void OnDisable()
    {
        m_Recycled = true;
    }

    public void destroy()
    {
        m_Recycled = true;

        if (Recycle != null)
        {
            Recycle();
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
