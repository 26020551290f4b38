/*
 * Dialog body showing a message and one button; a click closes the frame and then runs the
 * descriptor's callback. init casts the descriptor, fills the texts, wires the click, and sizes
 * the frame window to the title bar plus content plus padding. born does nothing, so all layout
 * happens in init.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DialogContentMessage : DialogContent
{
    [SerializeField]
    private Text m_MessageText;
    [SerializeField]
    private Button m_Button;

    private RectTransform m_ContentTransform;
    private Descriptor m_Desc;

    /// <summary>
    /// Frame is inherited and must be set before init, which reads it.
    /// </summary>
    public class Descriptor : DialogContentDescriptor
    {
        private string m_Title;
        private string m_Message;
        private string m_ButtonText;
        private System.Action m_DoneCB;

        public Descriptor(string title, string message, string buttonText, System.Action doneCB = null)
        {
            m_Title = title;
            m_Message = message;
            m_ButtonText = buttonText;
            m_DoneCB = doneCB;
        }

        public string Title
        {
            get { return m_Title; }
        }

        public string Message
        {
            get { return m_Message; }
        }

        public string ButtonText
        {
            get { return m_ButtonText; }
        }

        public System.Action DoneCB
        {
            get { return m_DoneCB; }
        }
    }

    public override void born(System.Action done = null)
    {
    }

    public override void init(DialogContentDescriptor desc)
    {
        // The descriptor must be a DialogContentMessage.Descriptor; any other type gives null here
        // and the next line throws.
        m_Desc = desc as Descriptor;
        m_MessageText.text = m_Desc.Message;
        // The label is the first Text found on or under the button.
        m_Button.gameObject.GetComponentInChildren<UnityEngine.UI.Text>().text = m_Desc.ButtonText;
        m_Button.onClick.AddListener(() =>
        {
            // DoneCB is passed as die's completion callback, so it runs after the frame's closing
            // step and only if it is set.
            m_Desc.Frame.die(() =>
            {
                if (m_Desc.DoneCB != null)
                {
                    m_Desc.DoneCB();
                }
            });
        });

        // Forces layout so sizeDelta reflects the new message text.
        Canvas.ForceUpdateCanvases();


        m_ContentTransform = transform as RectTransform;
        // e.g. title bar 80 and content 200 give 80 + 200 + 100 = 380.
        float newWindowHeight = m_Desc.Frame.m_TitleBar.sizeDelta.y + m_ContentTransform.sizeDelta.y + 100;
        m_Desc.Frame.m_Window.sizeDelta = new Vector2(m_Desc.Frame.m_Window.sizeDelta.x, newWindowHeight);
    }
}
