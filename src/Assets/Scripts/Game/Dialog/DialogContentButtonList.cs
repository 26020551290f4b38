/*
 * Fills a content container with one element per descriptor of the frame, then sizes the frame
 * window to fit. Height is capped, and scrolling stays on only when the content is taller than the
 * cap. born reads what init stored, so init must run first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DialogContentButtonList : DialogContent 
{
	[SerializeField]
	private RectTransform m_ContentTransform;
	[SerializeField]
	private UnityEngine.UI.ScrollRect m_ScrollRect;

	private DialogContentDescriptor m_Desc;

	public override void born (Action done = null)
	{
		DialogFrame frame = m_Desc.Frame;
		float maxWindowHeight = 700 + frame.m_TitleBar.sizeDelta.y;

		// Forces layout so the content height includes the elements added in init.
		Canvas.ForceUpdateCanvases ();

		// Title bar plus content plus 40 padding, e.g. 80 + 500 + 40 = 620, under the 780 cap, so
		// scrolling is turned off.
		float newWindowHeight = frame.m_TitleBar.sizeDelta.y + m_ContentTransform.sizeDelta.y + 40;
		if (newWindowHeight > maxWindowHeight) {
			newWindowHeight = maxWindowHeight;
		} else {
			m_ScrollRect.verticalScrollbar.gameObject.SetActive (false);
			m_ScrollRect.enabled = false;
		}

		frame.m_Window.sizeDelta = new Vector2 (frame.m_Window.sizeDelta.x, newWindowHeight);
	}

	public override void init(DialogContentDescriptor desc) 
	{
		m_Desc = desc;
		DialogFrame frame = desc.Frame;

		m_ContentTransform.Clear ();

		foreach(DialogElementDescriptor elementDesc in frame.Descriptor.DialogElementDescriptors)
		{
			DialogElement element = elementDesc.instantiate();
			element.transform.SetParent(m_ContentTransform, false);
		}
	}
}
