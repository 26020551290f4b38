/*
 * Hosts one dialog. init fills the title bar from a DialogDescriptor, creates or reuses the
 * content object, and passes the content its descriptor after pointing that descriptor back at
 * this frame. born fades in the dark backdrop and grows and raises the window. die shrinks the
 * window and fades the backdrop, then raises Recycle and restores alpha and scale so a pooled
 * frame can be shown again. Enabling and disabling the object call GameManager's pushDialog and
 * popDialog. born must run before die, because die animates from the alpha and scale that born
 * records.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class DialogFrame : MonoBehaviour, PoolManager.IPoolable
{
    [Header("Components")]

    [SerializeField] private Image m_TitleIcon;
    [SerializeField] private Text m_TitleText;
    [SerializeField] private Button m_CloseButton;
    [SerializeField] private Transform m_ContentPanel;
    /// <summary>
    /// The backdrop Image on this same object, fetched in Awake. Its starting alpha is the target
    /// that born fades up to.
    /// </summary>
    private Image               m_DarkPanel;

    /// <summary>
    /// Stays 0 until born captures it. die fades from this value and restores it afterwards.
    /// </summary>
    private float m_BaseAlpha;

    private Vector3 m_FromWindowPos;
    private Vector3 m_ToWindowPos;
    private Vector3 m_BaseWindowScale;

    public RectTransform m_TitleBar;
    public RectTransform m_Window;
    
    private DialogDescriptor m_Descriptor;
    private GameObject       m_Content;

    private List<DialogElement> m_Elements = new List<DialogElement>();   
    
    // ---------- Properties ----------

    public DialogDescriptor Descriptor { get { return m_Descriptor; } }

    
    // ---------- Events ----------
    
    public event Action Recycle;


    // ---------- Initilalization ---------

    private void Awake()
    {
        m_DarkPanel = GetComponent<Image>();
    }

    private void OnEnable()
    {
        GameManager.instance.pushDialog();
    }

    private void OnDisable()
    {
        GameManager.instance.popDialog();
    }

    public void init(DialogDescriptor desc, string contentPrefab = null)
    {
        m_Descriptor = desc;
        m_TitleText.text = desc.Title;

        // The icon shows only when it is flagged and a sprite is set; otherwise it is hidden.
        // Nothing here re-activates the icon or the close button, so on a reused frame they stay
        // hidden.
        if (desc.HasIcon && desc.Icon)
        {
            m_TitleIcon.sprite = desc.Icon;
            m_TitleIcon.color = Configs.DialogTitleColor;
        }
        else
        { 
            m_TitleIcon.gameObject.SetActive(false);
        }

        if (!desc.HasCloseButton)
        {
            m_CloseButton.gameObject.SetActive(false);
        }

        // A plain descriptor is created when none is given, so the content always receives a
        // non-null descriptor that carries Frame.
        if (desc.DialogContentDescriptor == null)
        {
            desc.DialogContentDescriptor = new DialogContentDescriptor();
        }
        desc.DialogContentDescriptor.Frame = this;

        // Initialize content
        if (contentPrefab != null)
        {
            // Loading a prefab into a frame that already has content logs an error and returns
            // without running the content's init. Passing null reuses the content that is already
            // there.
            if (m_Content != null)
            {
                Debug.LogError("Dialog content is alredy exist!");
                return;
            }

            // The path is resolved inside Resources folders. The instance is parented to the
            // content panel with worldPositionStays false, so it keeps its prefab layout.
            GameObject res = Resources.Load<GameObject>(contentPrefab);
            m_Content = Instantiate(res, m_ContentPanel, false);
        }
        else if (m_Content == null)
        {
            Debug.LogError("Dialog content doesn't exist!");
            return;
        }

        // The content's init runs last, after Frame is set, because button handlers in the content
        // call Frame.die.
        m_Content.GetComponent<DialogContent>().init(desc.DialogContentDescriptor);
    }   
    
    public void setTitleText(string titleText)
    {
        // Keeps the stored descriptor and the visible label in step.
        m_Descriptor.Title = titleText;
        m_TitleText.text = m_Descriptor.Title;
    }
    
    public void onCloseButtonClicked()
    {
        die();
    }
    

    // ---------- Manipulations ---------

    public void born(Action done = null)
    {
        // Only the first DialogContent found among the children is notified.
        GetComponentInChildren<DialogContent>().born();

        m_BaseAlpha = m_DarkPanel.color.a;

        // The window starts 10 units below its resting position at zero scale, then eases up to
        // rest and full size.
        m_FromWindowPos    = m_Window.transform.position + new Vector3(0, -10, 0);
        m_ToWindowPos      = m_Window.transform.position;
        m_BaseWindowScale  = m_Window.transform.localScale;

        /* Animation */
        this.animateT(m_Descriptor.m_AppearAnimationDuration, (t) => {

            Color col            = m_DarkPanel.color;
            col.a                = EasingFunction.EaseFloat(EasingFunction.Ease.EaseInOutSine, 0, m_BaseAlpha, t);
            m_DarkPanel.color    = col; 

            EasingFunction.Ease windowEase = EasingFunction.Ease.EaseOutExpo;
            m_Window.transform.position  = EasingFunction.EaseVector3(windowEase, m_FromWindowPos, m_ToWindowPos, t);
            m_Window.transform.localScale = EasingFunction.EaseVector3(windowEase, Vector3.zero, m_BaseWindowScale, t);

        }, () => {

            if (done != null)
                done();
        });
    }
    
    public void die(Action done = null)
    {
        /* Animation */
        this.animateT(m_Descriptor.m_DisappearAnimationDuration, (t) => {

            Color col            = m_DarkPanel.color;
            col.a                = EasingFunction.EaseFloat(EasingFunction.Ease.EaseInOutSine, m_BaseAlpha, 0, t);
            m_DarkPanel.color    = col; 

            EasingFunction.Ease windowEase = EasingFunction.Ease.EaseInExpo;
            // Closing only shrinks the window; it does not move it.
            m_Window.transform.localScale = EasingFunction.EaseVector3(windowEase, m_BaseWindowScale, Vector3.zero, t);

        }, () => {

            // Recycle handlers run before alpha and scale are reset, and before done, so a button
            // callback passed as done runs last.
            if (Recycle != null)
                Recycle();

            // Restoring these values lets the next born capture the original alpha and scale
            // rather than the faded ones.
            Color col            = m_DarkPanel.color;
            col.a                = m_BaseAlpha;
            m_DarkPanel.color    = col; 

            m_Window.transform.localScale = m_BaseWindowScale;

            if (done != null)
                done();
        });
    }   
}
