/*
 * Base class for tutorial steps that play a looping animation. start runs the subclass's animate
 * coroutine, and stop halts every coroutine on the object. A static hand prefab and the default
 * easing choices are shared by all subclasses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class TutorialAnimStep : TutorialStep
{
	#region Properties

	public static GameObject sm_HandPrefab = null;

	protected EasingFunction.Ease appearScaleType = EasingFunction.Ease.EaseInOutCubic;
	protected EasingFunction.Ease disappearScaleType = EasingFunction.Ease.EaseInOutCubic;
	protected EasingFunction.Ease moveType = EasingFunction.Ease.EaseInOutCubic;

	#endregion

	#region Initializing Methods
	
	protected abstract IEnumerator animate();

	/// <summary>
	/// Maps t to a 0-1-0 wave: 0 at t=0, 1 at t=0.5 and 0 again at t=1.
	/// </summary>
	protected float serp(float t)
	{
		return Mathf.Sin(t * Mathf.PI * 2f - Mathf.PI / 2f) * 0.5f + 0.5f;
	}
	
	public override void start()
	{
		StartCoroutine(this.animate());
	}

	public override void stop()
	{
		this.StopAllCoroutines();
	}

	#endregion
}
