/*
 * Speech bubble that scales its window in with an elastic ease, places and turns a leg toward a
 * focus RectTransform, and on die shrinks and destroys itself. init must run first, since popLeg
 * reads the stored descriptor.
 */
using UnityEngine;

public class Bubble : MonoBehaviour 
{
	public class Descriptor
	{
		private string m_Text;
		private RectTransform m_FocusObject;

		public Descriptor(string text, RectTransform focusObject)
		{
			m_Text = text;
			m_FocusObject = focusObject;
		}

		public string Text
		{
			get { return m_Text; }
		}

		public RectTransform FocusObject
		{
			get { return m_FocusObject; }
		}
	}

	private Descriptor m_Desc;

	[SerializeField]
	private UnityEngine.UI.Text m_Text;
	[SerializeField]
	private RectTransform m_Window;
	[SerializeField]
	private RectTransform m_Leg;

	public void init(Descriptor desc)
	{
		m_Desc = desc;
		m_Text.text = desc.Text;
		m_Leg.localScale = Vector3.zero;
		popLeg ();

		// EaseOutElastic overshoots, so the window briefly grows past full size.
		this.animateT (0.5f, t => {
			Vector3 newScale = EasingFunction.EaseVector3(EasingFunction.Ease.EaseOutElastic, Vector3.zero, Vector3.one, t);
			m_Window.localScale = newScale;
		}, () => {
		});
	}

	void popLeg()
	{
		m_Leg.localScale = new Vector3 (1, 1, 1);
		Vector3 localPos = new Vector3();
		// The leg sits 30% of the way from the focus x toward the window centre, e.g. focus x 200
		// gives Lerp(200, 0, 0.3) = 140.
		localPos.x = Mathf.Lerp (m_Desc.FocusObject.localPosition.x, 0, 0.3f);
		// Half the window height down puts the leg on its bottom edge.
		localPos.y = -(m_Window.sizeDelta.y / 2);
		localPos.z = 0;
		m_Leg.localPosition = localPos;

		Vector3 origin = Vector3.zero;
		Vector3 target = m_Desc.FocusObject.position;
		// z is zeroed so the look direction, from the focus's world position toward the world
		// origin, lies in the XY plane.
		origin.z = target.z = 0;
		m_Leg.rotation = Quaternion.LookRotation (origin - target) * Quaternion.Euler (90, 0, 0) * Quaternion.Euler (0, 90, 0);
	}

	public void die(System.Action done)
	{
		this.animateT (0.5f, t => {
			Vector3 newScale = EasingFunction.EaseVector3(EasingFunction.Ease.EaseInBack, Vector3.one, Vector3.zero, t);
			m_Window.localScale = newScale;
		}, () => {
			if (done != null)
			{
				done();
			}
			// done runs before the bubble's GameObject is destroyed.
			Destroy(gameObject);
		});
	}
}
