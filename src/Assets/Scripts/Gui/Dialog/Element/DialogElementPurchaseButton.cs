/*
 * Describes a purchase button by its sprite, text, price text and click callback. instantiate
 * clones the purchase-button prefab from Resources and hands the descriptor to init. Unlike the
 * plain button, this component attaches its click listener inside init and leaves the icon color
 * untouched.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DialogElementPurchaseButtonDescriptor : DialogElementDescriptor
{
    private Sprite m_Sprite;
    private string m_Text;

    private Action<DialogElementPurchaseButton> m_OnClick;

    private string m_PriceText;

    public DialogElementPurchaseButtonDescriptor(Sprite sprite, string text, string priceText, 
        Action<DialogElementPurchaseButton> onClick)
    {
        m_Sprite = sprite;
        m_Text = text;

        m_OnClick = onClick;

        m_PriceText = priceText;
    }

    public Sprite Sprite { get { return m_Sprite; } }
    public string Text { get { return m_Text; } }

    public Action<DialogElementPurchaseButton> OnClick { get { return m_OnClick; } }

    public string PriceText { get { return m_PriceText; } }

    public override DialogElement instantiate()
    {
        GameObject go = MonoBehaviour.Instantiate(Resources.Load<GameObject>("Prefabs/Gui/Dialogs/Dialog Element Purchase Button"));
        DialogElementPurchaseButton rtn = go.GetComponent<DialogElementPurchaseButton>();
        rtn.init(this);
        return rtn;
    }
}

public class DialogElementPurchaseButton : DialogElement
{
    // ---------- Fields ----------

    [SerializeField] private Image m_Icon;
    [SerializeField] private Text m_Text;
    [SerializeField] private Text m_Price;
    
    private DialogElementPurchaseButtonDescriptor m_Descriptor;


    // ---------- Manipulations ---------- 

    public override void init(DialogElementDescriptor desc)
    {
        // The cast throws InvalidCastException if any other descriptor type is passed.
        m_Descriptor = (DialogElementPurchaseButtonDescriptor)desc;

        m_Icon.sprite = m_Descriptor.Sprite;
        m_Text.text = m_Descriptor.Text;
        m_Price.text = m_Descriptor.PriceText;

        // A listener is added on each init call, so repeated calls make one click invoke the
        // callback again. The lambda reads m_Descriptor at click time, so it uses the latest
        // descriptor.
        GetComponent<Button>().onClick.AddListener(() => {
            m_Descriptor.OnClick(this);
        });
    }
}
