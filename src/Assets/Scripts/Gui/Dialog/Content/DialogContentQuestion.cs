/*
 * Builds a question dialog's content from a Descriptor: it sets the message text, sets up two or
 * three buttons, can switch the buttons to a vertical layout, and fixes the window height. Each
 * button click first plays the frame's closing animation and then runs that button's callback.
 * Descriptor is a read-only bag of values passed to init. It reaches its frame through the Frame
 * property, which DialogFrame.init sets before it calls init here. The Title value is carried but
 * not read in this class.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class DialogContentQuestion : DialogContent
{
    public class Descriptor : DialogContentDescriptor
    {
        private string m_Title;
        private string m_Message;

        private float m_WindowHeight;
        private bool m_VerticalButtons;

        private string m_Button1Text;
        private Action m_Button1CB;
        private string m_Button2Text;
        private Action m_Button2CB;
        private string m_Button3Text;
        private Action m_Button3CB;
        
        public Descriptor(string title, string message, string button1Text, Action button1CB, string button2Text, Action button2CB, 
            bool verticalButtons, float windowHeight)
        {
            m_Title = title;
            m_Message = message;

            m_Button1Text = button1Text;
            m_Button1CB = button1CB;
            m_Button2Text = button2Text;
            m_Button2CB = button2CB;

            // The two-button constructor leaves button 3 null. init creates a third button only
            // when its callback is non-null, so this form always gives two buttons.
            m_Button3Text = null;
            m_Button3CB = null;

            m_VerticalButtons = verticalButtons;
            m_WindowHeight = windowHeight;
        }
        
        public Descriptor(string title, string message, string button1Text, Action button1CB, string button2Text, Action button2CB, 
            string button3Text, Action button3CB, bool verticalButtons, float windowHeight)
        {
            m_Title = title;
            m_Message = message;

            m_Button1Text = button1Text;
            m_Button1CB = button1CB;
            m_Button2Text = button2Text;
            m_Button2CB = button2CB;

            m_Button3Text = button3Text;
            m_Button3CB = button3CB;

            m_VerticalButtons = verticalButtons;
            m_WindowHeight = windowHeight;
        }
        
        public string Title { get { return m_Title; } }
        public string Message { get { return m_Message; } }
        public float WindowHeight { get { return m_WindowHeight; } }

        public bool VerticalButtons { get { return m_VerticalButtons; } }
        public string Button1Text { get { return m_Button1Text; } }
        public Action Button1CB { get { return m_Button1CB; } }
        public string Button2Text { get { return m_Button2Text; } }
        public Action Button2CB { get { return m_Button2CB; } }
        public string Button3Text { get { return m_Button3Text; } }
        public Action Button3CB { get { return m_Button3CB; } }
    }
    
    // ---------- Fields ----------
    
    [SerializeField] private Text m_MessageText;

    [SerializeField] private GameObject m_ButtonPanel;
    [SerializeField] private Button m_Button1;
    [SerializeField] private Button m_Button2;

    private RectTransform m_ContentTransform;
    
    private Descriptor m_Desc;
    
    
    // ---------- Manipulations ----------

    public override void born(Action done = null) { 
    }
    
    public override void init(DialogContentDescriptor desc)
    {
        // The cast yields null for any other descriptor type, and the next line would then throw,
        // so callers must pass a Descriptor.
        m_Desc = desc as Descriptor;
        
        // Initialize text
        m_MessageText.text = m_Desc.Message;
        
        // Change buttons layout if needed
        if (m_Desc.VerticalButtons)
        {
            // DestroyImmediate removes the horizontal group before AddComponent runs on the next
            // line, whereas Destroy would remove it only at the end of the frame.
            DestroyImmediate(m_ButtonPanel.GetComponent<HorizontalLayoutGroup>());
            VerticalLayoutGroup vlg = m_ButtonPanel.AddComponent<VerticalLayoutGroup>();
            
            // The group does not control child sizes, so buttons keep their own width and height.
            // They are centred with 20 units between them.
            vlg.childForceExpandHeight = false;
            vlg.childForceExpandWidth = true;
            vlg.childControlHeight = false;
            vlg.childControlWidth = false;
            
            vlg.childAlignment = TextAnchor.MiddleCenter;
            vlg.spacing = 20;
        }
        
        // Initialize buttons
        m_Button1.gameObject.GetComponentInChildren<Text>().text = m_Desc.Button1Text;
        // die runs first, and the callback runs only from die's completion, so it fires after the
        // closing animation ends. AddListener adds to any listeners already on the button.
        m_Button1.onClick.AddListener(() => {
            m_Desc.Frame.die(() => { m_Desc.Button1CB(); });
        });
        
        m_Button2.gameObject.GetComponentInChildren<Text>().text = m_Desc.Button2Text;
        m_Button2.onClick.AddListener(() => {
            m_Desc.Frame.die(() => { m_Desc.Button2CB(); });
        });
        
        // Instantiate the third button
        if (m_Desc.Button3CB != null)
        {
            // The third button is a clone of button 2 under the same parent, so it takes button
            // 2's look and is placed after it in the layout.
            Button b = Instantiate(m_Button2, m_Button2.transform.parent);
            b.gameObject.GetComponentInChildren<Text>().text = m_Desc.Button3Text;
            b.onClick.AddListener(() => {
                m_Desc.Frame.die(() => { m_Desc.Button3CB(); });
            });
        }
        
        // Forces a layout pass now, so the new buttons and layout group are laid out within this
        // call rather than on the next frame.
        Canvas.ForceUpdateCanvases();
        // Only the height is replaced, using the descriptor's WindowHeight. The width keeps its
        // current value.
        m_Desc.Frame.m_Window.sizeDelta = new Vector2(
            m_Desc.Frame.m_Window.sizeDelta.x,
            m_Desc.WindowHeight    
        );
    }
}
