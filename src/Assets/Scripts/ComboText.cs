/*
 * Pooled text popup that scales in, lives for m_LifeTime seconds, then scales out and returns to
 * its pool or destroys itself. OnEnable (fresh spawn) and reInit (reuse while visible) both
 * restart an appear tween and reset m_Age. Update ages the popup until die starts the disappear
 * tween and actuallyDie, which calls destroy after m_DisappearTime. m_Dying stops aging, so die
 * fires once per life. Recycled is true from disable or destroy until the next enable.
 */
using UnityEngine;
using System.Collections;

public class ComboText : MonoBehaviour, PoolManager.IPoolable {	
	private bool m_Recycled = false;
	private Coroutine m_Anim;

	[SerializeField]
	private float m_AppearTime = 1;
	[SerializeField]
	private float m_DisappearTime = 1;
	[SerializeField]
	private float m_LifeTime = 2.5f;

	private float m_Age;

	private bool m_Dying = false;

	public bool Recycled
	{
		get{ return m_Recycled; }
	}

	public float AppearTime
	{
		get { return m_AppearTime; }
	}

	public float DisappearTime
	{
		get { return m_DisappearTime; }
	}



	public event System.Action Recycle;

	public void init(string text)
	{
		GetComponent<UnityEngine.UI.Text> ().text = text;
	}

	public void reInit(string text)
	{
		GetComponent<UnityEngine.UI.Text> ().text = text;

		// stops the animation and, while dying, the pending actuallyDie
		StopAllCoroutines ();
		m_Dying = false;

		m_Anim = this.animateT (m_AppearTime, t => {
			Vector3 scale = transform.localScale;
			// Starts from a 1.4-tall, 0.6-wide squash rather than zero height, so an already
			// visible popup bounces in place.
			scale.y = EasingFunction.EaseFloat(EasingFunction.Ease.EaseOutElastic, 1.4f, 1f, t);
			scale.x = EasingFunction.EaseFloat(EasingFunction.Ease.EaseOutElastic, 0.6f, 1f, t);
			transform.localScale = scale;
		});

		dieAuto ();
	}

	void OnEnable()
	{
		m_Recycled = false;

		if (m_Anim != null) {
			StopCoroutine (m_Anim);
		}

		m_Anim = this.animateT (m_AppearTime, t => {
			Vector3 scale = transform.localScale;
			scale.y = EasingFunction.EaseFloat(EasingFunction.Ease.EaseOutElastic, 0, 1f, t);
			scale.x = EasingFunction.EaseFloat(EasingFunction.Ease.EaseOutElastic, 1.5f, 1f, t);
			transform.localScale = scale;
		});

		dieAuto ();
	}

	private void dieAuto()
	{
		// Resetting the age restarts the full m_LifeTime countdown checked in Update.
		m_Age = 0;
	}

	void Update()
	{
		if (!m_Dying) {
			m_Age += Time.deltaTime;

			if (m_Age > m_LifeTime) {
				die ();
			}
		}
	}

	public void die()
	{
		if (m_Anim != null) {
			StopCoroutine (m_Anim);
		}

		m_Dying = true;
		m_Anim = this.animateT (m_DisappearTime, t => {
			Vector3 scale = transform.localScale;
			scale.y = EasingFunction.EaseFloat(EasingFunction.Ease.EaseInOutQuad, 1f, 0, t);
			scale.x = EasingFunction.EaseFloat(EasingFunction.Ease.EaseInOutQuad, 1f, 1.5f, t);
			transform.localScale = scale;
		});
		StartCoroutine (actuallyDie ());
	}

	IEnumerator actuallyDie() {
		yield return new WaitForSeconds (m_DisappearTime);
		destroy ();
	}

	void OnDisable()
	{
		m_Recycled = true;
	}

	public void destroy()
	{
		m_Recycled = true;
		// With a pool subscribed, the age and dying flag are cleared before handing the object
		// back, so it starts its next life fresh.
		if (Recycle != null) {
			m_Dying = false;
			m_Age = 0;
			Recycle ();
		} else {
			Destroy (gameObject);
		}
	}
}
