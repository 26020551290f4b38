/*
 * Describes a dialog button by its sprite, text and click callback, and builds it. instantiate
 * loads the button prefab from Resources, clones it, takes its DialogElementButton and passes
 * itself to init. The component registers its click listener in Awake, and init later fills in the
 * icon and label from the descriptor.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DialogElementButtonDescriptor : DialogElementDescriptor
{
    private Sprite m_Sprite;
    private string m_Text;

    private Action<DialogElementButton> m_OnClick;

    public DialogElementButtonDescriptor(Sprite sprite, string text, Action<DialogElementButton> onClick)
    {
        m_Sprite = sprite;
        m_Text = text;

        m_OnClick = onClick;
    }

    public Sprite Sprite { get { return m_Sprite; } }
    public string Text { get { return m_Text; } }

    public Action<DialogElementButton> OnClick { get { return m_OnClick; } }

    public override DialogElement instantiate()
    {
        GameObject go = MonoBehaviour.Instantiate(Resources.Load<GameObject>("Prefabs/Gui/Dialogs/Dialog Element Button"));
        DialogElementButton rtn = go.GetComponent<DialogElementButton>();
        rtn.init(this);
        return rtn;
    }
}

public class DialogElementButton : DialogElement
{
    // ---------- Fields ----------

    [SerializeField] private Image m_Icon;
    [SerializeField] private Text m_Text;
    
    private DialogElementButtonDescriptor m_Descriptor;


    // ---------- Manipulations ---------- 

    private void Awake()
    {
        // The listener can be registered before init has run, so onClick checks m_Descriptor for
        // null, and a click at that point does nothing.
        GetComponent<Button>().onClick.AddListener(onClick);
    }   
    
    public override void init(DialogElementDescriptor desc)
    {
        m_Descriptor = (DialogElementButtonDescriptor)desc;

        m_Icon.sprite = m_Descriptor.Sprite;
        // The icon is always tinted with the accent color, whatever colors the sprite has.
        m_Icon.color = Configs.AccentIconColor;
        
        m_Text.text = m_Descriptor.Text;
    }   
    
    
    // ---------- Event handlers ---------- 
    
    private void onClick()
    {
        if (m_Descriptor != null && m_Descriptor.OnClick != null)
        {
            m_Descriptor.OnClick(this);
        }
    }
}
