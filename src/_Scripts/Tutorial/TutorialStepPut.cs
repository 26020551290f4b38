/*
 * Tutorial step that shows a hand moving from a start point to a target slot while the slot pulses
 * between two colours. init must run before start. start creates the hand under this object and
 * starts two loops, each of which restarts itself. stop halts the coroutines, destroys the hand
 * and resets the slot colour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialStepPut : TutorialAnimStep
{
	#region Properties
	
	public int PlaceID
	{
		get
		{
			return m_PlaceID;
		}
	}
	
	private GameObject m_Hand;
	private TriangleSlot m_ToSlot;
	private Coroutine m_SlotAnim;
	
	private int m_PlaceID;

	private Vector3 m_FromPosition = Vector3.zero;
	private Vector3 m_ToPosition = Vector3.zero;

	#endregion

	#region Initializing Methods

	public void init(StepGroup stepGroup, Vector3 fromPosition, TriangleSlot toSlot, int placeID)
	{
		this.init(stepGroup);
		
		m_PlaceID = placeID;
		m_FromPosition = fromPosition;		
		m_ToSlot = toSlot;
		m_ToPosition = toSlot.transform.position;

		// Both ends share z = -3, so the hand moves at a single depth.
		m_FromPosition.z = -3;
		m_ToPosition.z = -3;
	}
	
	public override void start()
	{
		// Instantiate Hand.
		m_Hand = GameObject.Instantiate(TutorialAnimStep.sm_HandPrefab);
		m_Hand.transform.SetParent(transform, false);
		
		// Anim.
		base.start();
		
		// Slot highlight.
		StartCoroutine(this.animHighlight());
	}

	public override void stop()
	{
		// Hand.
		base.stop();
		Destroy(m_Hand);
		m_Hand = null;
	
		// Reset color.
		if (m_ToSlot != null)
		{
			m_ToSlot.setColor(Configs.SlotColor);
		}
	}

	#endregion

	/// <summary>
	/// Each 0.75-second pulse starts the next one from its end callback. The blend is
	/// sin(2πt)·0.5+0.5, which starts at 0.5, peaks at 1 at t=0.25 and reaches 0 at t=0.75.
	/// </summary>
	private IEnumerator animHighlight()
	{
		this.animateT(0.75f, (float t) =>
		{
			if (m_ToSlot != null)
			{
				m_ToSlot.setColor(Color32.Lerp(Configs.SlotColor, Configs.SlotPlaceColor, (Mathf.Sin(t * 2 * Mathf.PI)) * 0.5f + 0.5f));
			}
		},
		() => 
		{
			this.StartCoroutine(this.animHighlight());
		});
		
		yield return null;
	}

	/// <summary>
	/// Hand loop: it is hidden, then grows at the start point, moves to the slot, shrinks, and
	/// restarts from its final callback.
	/// </summary>
	protected override IEnumerator animate()
	{
		m_Hand.transform.localScale = Vector3.zero;

		yield return new WaitForSeconds(0.2f);
		
		// Appear.
		this.animateT(0.25f, (float t) =>
		{
			// Position is reset on every step of the grow, so each loop begins at the start point.
			m_Hand.transform.position = m_FromPosition;
			m_Hand.transform.localScale = EasingFunction.EaseVector3(appearScaleType, Vector3.zero, Vector3.one, t);
		}, () =>
		{
			// Move.
			this.animateTDelayed(0.2f, 0.7f, (float t) =>
			{
				Vector3 pos = EasingFunction.EaseVector3(moveType, m_FromPosition, m_ToPosition, t);
				// serp peaks at the midpoint, pushing the path up to 0.5 units along x there.
				pos.x += this.serp(t) * 0.5f;
				m_Hand.transform.position = pos;
			}, () =>
			{
				// Shrink.
				this.animateTDelayed(0f, 0.25f, (float t) =>
				{
					m_Hand.transform.localScale = EasingFunction.EaseVector3(disappearScaleType, Vector3.one, Vector3.zero, t);
				}, () =>
				{
					this.StartCoroutine(this.animate());
				});
			});
		});
	}
}
