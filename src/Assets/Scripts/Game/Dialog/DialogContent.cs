/*
 * Abstract base for dialog bodies; the descriptor's Frame links each body to its DialogFrame,
 * which subclasses read in init and born.
 */
using System;
using UnityEngine;

public class DialogContentDescriptor
{
	private DialogFrame m_Frame;

	public DialogFrame Frame
	{
		get { return m_Frame; }
		set { m_Frame = value; }
	}
}

public abstract class DialogContent : MonoBehaviour 
{

	public  abstract void init (DialogContentDescriptor contentDescriptor);
	public  abstract void born (Action done = null);
}
