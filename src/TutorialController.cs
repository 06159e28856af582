using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialController
{
	public static TutorialController instance { get; }
	public PhaseMain phaseMain { get; }
	public void TryEnterTutorial(Type type) { }
	public void Apply(ResTutorialMain res) { }
	public void DebugSync() { }
	public static string[] GetPhaseMainNames() { throw new System.NotImplementedException(); }
	public enum Type
	{
		None,
		Main,
	}
	public enum PhaseMain
	{
		Complete,
	}
}
