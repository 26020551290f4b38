/*
 * Bobs a UI element up and down while idle and eases it back to its resting height while the
 * primary mouse button is held. Update runs only when Animating is set, tracks press edges in
 * m_Touch, and calls touched or unTouched. Each of those first stops all coroutines, so only one
 * motion runs at a time. m_BaseY is read in Start after forcing a canvas layout update.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimatePricedAction : MonoBehaviour {

	[SerializeField]
	private int m_Id;
	private float m_BaseY;

	private bool m_Animating = false;

	public bool Animating
	{
		get{ return m_Animating; }
		set{ m_Animating = value; }
	}

	void Start () {
		Canvas.ForceUpdateCanvases ();
		m_BaseY = this.transform.localPosition.y;

	}

	/// <summary>
	/// Starts true, so the first unpressed frame counts as a release and starts the idle bounce.
	/// </summary>
	bool m_Touch = true;
	float m_JumpSize = 20;
	float m_RepeatInterval = 10;
	float m_AnimTime = 1;
	float m_BackAnimTime = 0.5f;

	void touched()
	{
		StopAllCoroutines ();

		float currentY = this.transform.localPosition.y;
		if (m_BaseY != currentY)
		{
			// Scales the return time by how high the element sits: 10 units above base with a jump
			// of 20 gives 0.5 * 0.5 = 0.25 s.
			float animTime = m_BackAnimTime * ((currentY - m_BaseY)/m_JumpSize);
			this.animateT (animTime, t => {
				Vector3 pos = transform.localPosition;
				pos.y = EasingFunction.EaseFloat(EasingFunction.Ease.EaseOutExpo, currentY, m_BaseY, t);
				transform.localPosition = pos;
			});
		}
	}

	void unTouched()
	{
		StopAllCoroutines ();
		// The start is staggered by id, so id 3 waits 0.99 s.
		this.delay (m_Id * 0.33f, () => {
			this.tick(m_RepeatInterval, () => {
				this.animateTPingPong(m_AnimTime, (t, dir) => {
					Vector3 pos = transform.localPosition;
					pos.y = m_BaseY + EasingFunction.EaseFloat(EasingFunction.Ease.EaseInExpo, 0, m_JumpSize, t);
					transform.localPosition = pos;
				});
			});
		});
	}

	void Update()
	{
		if (!Animating)
		{
			return;
		}

		if (Input.GetMouseButton(0))
		{
			if (!m_Touch)
			{
				m_Touch = true;
				touched ();
			}
		}
		else
		{
			if (m_Touch)
			{
				m_Touch = false;
				unTouched ();
			}
		}
	}
}
