using System;
using UnityEngine;

// Keeps the tutorial mode and the main tutorial's phase.
public class TutorialController : MonoBehaviour
{
	public static TutorialController instance { get; private set; }
	public PhaseMain phaseMain { get; private set; }
	public Type type { get; private set; }

	void Awake()
	{
		instance = this;
	}

	public void TryEnterTutorial(Type type)
	{
		this.type = type;
	}

	// Takes the phase the server reports.
	public void Apply(ResTutorialMain res)
	{
		phaseMain = (PhaseMain)res.tutorial.prog;
	}

	// The mode follows the phase: in the main tutorial until it is complete.
	public void DebugSync()
	{
		type = phaseMain == PhaseMain.Complete ? Type.None : Type.Main;
	}

	// Indexed by phase value.
	public static string[] GetPhaseMainNames()
	{
		return Enum.GetNames(typeof(PhaseMain));
	}

	public enum Type
	{
		None,
		Main,
	}

	public enum PhaseMain
	{
		Start,
		Complete,
	}
}
