using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HomeManager : TS.Singleton<HomeManager>
{
	public void TransitTo(TransitMode mode) { }
	public void StartDebugUserDelete() { }
	public void OnTutorialEnd() { }
	public class PageViewUnit
	{
		public enum Type
		{
			Select,
		}
	}
}
namespace TS
{
	public class Singleton<T>
	{
		public static T Instance { get; }
		public static bool IsExist() { throw new System.NotImplementedException(); }
	}
}
