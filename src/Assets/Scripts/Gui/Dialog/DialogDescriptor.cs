/*
 * Holds the settings for one dialog before it is built: its title, an optional icon, a
 * close-button flag, animation durations, a content descriptor and an ordered list of element
 * descriptors. Callers fill that list through DialogElementDescriptors, whose getter returns the
 * live list rather than a copy.
 */
using System.Collections.Generic;
using UnityEngine;

public class DialogDescriptor
{
    public float m_AppearAnimationDuration = 0.3f;
    public float m_DisappearAnimationDuration = 0.2f;


    private string m_Title;
    private Sprite m_Icon;

    /// <summary>
    /// Kept apart from m_Icon, so an icon can be given while HasIcon stays false, or the flag can
    /// be set with a null icon.
    /// </summary>
    private bool m_HasIcon;

    private bool m_HasCloseButton;

    private DialogContentDescriptor m_DialogContentDescriptor;
    private List<DialogElementDescriptor> m_DialogElementDescriptors = new List<DialogElementDescriptor>();

    
    public DialogDescriptor(string title, Sprite icon = null, bool hasIcon = false, bool hasCloseButton = false)
    {
        m_Title = title;
        m_Icon = icon;
        m_HasIcon = hasIcon;
        m_HasCloseButton = hasCloseButton;
    }


    // ---------- Properties ----------
    public DialogContentDescriptor DialogContentDescriptor
    {
        get { return m_DialogContentDescriptor;  }
        set { m_DialogContentDescriptor = value; }
    }
    
    public string Title
    {
        get { return m_Title;  }
        set { m_Title = value; }
    }

    public Sprite Icon { get { return m_Icon; } }

    public bool HasIcon { get { return m_HasIcon; } }

    public bool HasCloseButton { get { return m_HasCloseButton; } }

    public List<DialogElementDescriptor> DialogElementDescriptors { get { return m_DialogElementDescriptors; } }
    
}
