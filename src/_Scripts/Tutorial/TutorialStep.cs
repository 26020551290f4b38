/*
 * Base class for tutorial steps. Each step holds the StepGroup passed to init, which is Uninitted
 * until then, implements start and stop, and has stop called when it is destroyed. TutorialStepNOP
 * does nothing on either call.
 */
using UnityEngine;

public abstract class TutorialStep : MonoBehaviour
{
	#region Initializing Methods
	
	public void init(StepGroup stepGroup)
	{
		m_StepGroup = stepGroup;
	}

	public abstract void start();
	public abstract void stop();

	private void OnDestroy()
	{
		this.stop();
	}

	#endregion

	#region Properties

	public StepGroup StepGroup
	{
		get
		{
			return m_StepGroup;
		}
	}

	private StepGroup m_StepGroup = StepGroup.Uninitted;

	#endregion
}

public class TutorialStepNOP : TutorialStep
{
	#region Initializing Methods

	public override void start()
	{
		// NOP.
	}
	
	public override void stop()
	{
		// NOP.
	}
	
	#endregion
}
