/*
 * Floating "+score" label. init fades it in, grows it and raises it. After that animation ends,
 * Update counts the label's age and starts die once the age exceeds m_LifeTime. die fades and
 * shrinks the label, then destroy either hands it back through Recycle or destroys the GameObject.
 * reInit updates a live label with a new score, restarts its age and plays a pop instead of the
 * fade-in. m_CanDie makes the lifetime count only after an appear animation finishes.
 */
using System;

using UnityEngine;
using UnityEngine.UI;


public class OverallScoreText : MonoBehaviour, PoolManager.IPoolable
{    
    // ---------- Fields ---------- 

    
    public event Action Recycle;

    /// <summary>
    /// Becomes true on disable or destroy, and false on enable.
    /// </summary>
    private bool m_Recycled;
    public bool Recycled
    {
        get { return m_Recycled; } 
    }
    
    private Text  m_Text;
    private int   m_Score;
    private float m_Age;
    private bool  m_CanDie;
    private bool  m_IsDying;
    /// <summary>
    /// Set by reInit and cleared by init. It only chooses which appear time FullLifeTime adds.
    /// </summary>
    private bool  m_reinitted;

    [SerializeField] private float m_AppearTime         = 0.2f;
    [SerializeField] private float m_ReappearTime       = 0.5f;
    [SerializeField] private EasingFunction.Ease m_AppearType    = EasingFunction.Ease.EaseOutExpo;
    [SerializeField] private EasingFunction.Ease m_ReappearType  = EasingFunction.Ease.EaseOutExpo;
    [SerializeField] private float m_AppearFromY        = -0.3f;
    
    [SerializeField] private float m_DisappearTime      = 0.4f;
    [SerializeField] private EasingFunction.Ease m_DisappearType = EasingFunction.Ease.EaseInExpo;
    
    [SerializeField] private float m_LifeTime           = 1.0f;


    // ---------- Properties ---------

    public float FullLifeTime
    {
        // With the defaults this gives 0.2 + 1.0 + 0.4 = 1.6 s after init, or 0.5 + 1.0 + 0.4 =
        // 1.9 s after reInit. The age must exceed m_LifeTime frame by frame, so the real span runs
        // slightly longer.
        get {
            if (m_reinitted) {
                return m_ReappearTime + m_LifeTime + m_DisappearTime;
            } else {
                return m_AppearTime + m_LifeTime + m_DisappearTime;
            }
        }
    }

    public bool IsDying
    {
        get { return m_IsDying; }
    }

    // ---------- Initialization ---------- 

    private void Awake()
    {
        m_Text = GetComponent<Text>();
        
        // The label starts fully transparent, so nothing shows before init's fade.
        var col = m_Text.color;
        col.a = 0;
        m_Text.color = col;
    }   
    
    public void init(int score)
    {
        m_reinitted = false;
        m_Score            = score;
        m_Text.text        = "+" + score.ToString();

        // With the default -0.3, the label starts 0.3 below its spot and rises to it while growing
        // from zero to unit scale.
        Vector3 fromPos    = transform.position + new Vector3(0, m_AppearFromY, 0);
        Vector3 toPos      = transform.position;
        Vector3 fromScale  = Vector3.zero;
        Vector3 toScale    = Vector3.one;

        this.animateT(
            m_AppearTime,
            (t) => {

                var col = m_Text.color;
                col.a = EasingFunction.EaseFloat(m_AppearType, 0, 1, t);
                m_Text.color = col;

                transform.position    = EasingFunction.EaseVector3(m_AppearType, fromPos, toPos, t);
                transform.localScale  = EasingFunction.EaseVector3(m_AppearType, fromScale, toScale, t);
            },
            () => {

                m_CanDie  = true;
            }
        );
    }

    public void reInit(int score)
    {
        // Aging stops until the pop finishes, and the age resets, so the full lifetime starts
        // again.
        m_CanDie = false;
        m_Age = 0;
        m_reinitted = true;
        m_Score            = score;
        m_Text.text        = "+" + score.ToString();

        // The label drops in from 0.1 above and shrinks from 1.5x scale. Alpha is not touched, so
        // the label keeps its current alpha.
        Vector3 fromPos    = transform.position + new Vector3(0, 0.1f, 0);
        Vector3 toPos      = transform.position;
        Vector3 fromScale  = Vector3.one * 1.5f;
        Vector3 toScale    = Vector3.one;

        this.animateT(
            m_ReappearTime,
            (t) => {

                transform.position    = EasingFunction.EaseVector3(m_ReappearType, fromPos, toPos, t);
                transform.localScale  = EasingFunction.EaseVector3(m_ReappearType, fromScale, toScale, t);
            },
            () => {

                m_CanDie  = true;
            }
        );
    }

    private void Update()
    {
        if (m_CanDie && !m_IsDying)
        {
            // Setting m_IsDying before calling die makes the disappearance start only once.
            m_Age += Time.deltaTime;
            if (m_Age > m_LifeTime)
            {
                m_IsDying = true;
                die();
            }
        }
    }

    private void die()
    {
        Vector3 fromScale  = Vector3.one;
        Vector3 toScale    = Vector3.zero;

        this.animateT(
            m_DisappearTime,
            (t) => {
                
                var col      = m_Text.color;
                // The fade always starts from alpha 1, not from the label's current alpha.
                col.a        = EasingFunction.EaseFloat(m_DisappearType, 1, 0, t);
                m_Text.color = col;

                transform.localScale  = EasingFunction.EaseVector3(m_DisappearType, fromScale, toScale, t);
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
            // Counters are reset before Recycle so a pooled label starts clean. m_reinitted is
            // left alone because init clears it.
            m_Age = 0;
            m_IsDying = false;
            m_CanDie = false;

            Recycle();
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
