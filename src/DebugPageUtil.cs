using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class DebugPageUtil
{
	public static IEnumerator TaskGetPlayerData(TaskResult<bool> succeed, Action<bool> applyPlayerInfo) { throw new System.NotImplementedException(); }
	public static string ExtractBlock(ref string source, string blockName) { throw new System.NotImplementedException(); }
	public class TaskResult<T>
	{
		public T result;
	}
	public class UIControlCenter
	{
	}
	public class UintDialEditor
	{
		public int minValue;
		public int maxValue;
		public void SetValue(int value) { }
		public int GetSafeValue() { throw new System.NotImplementedException(); }
		public void ShiftRank(int delta) { }
		public void ShiftValue(int delta) { }
		public void Validate() { }
		public string ToNGUIString() { throw new System.NotImplementedException(); }
	}
	public class DialUI
	{
		public UintDialEditor dialEditor;
		public void Init(UIControlCenter controlCenter, DebugPageBase page, UintDialEditor dialEditor, string labelHandle, Action validate, Action startApi) { }
		public IEnumerator Task() { throw new System.NotImplementedException(); }
		public void NetErrorPostProcess(string message = null) { }
	}
	public class DialUI2
	{
		public UintDialEditor dialEditor;
		public void Init(UIControlCenter controlCenter, string name, DebugPageBase page, UintDialEditor dialEditor, string labelHandle, Func<IEnumerator> task) { }
		public IEnumerator Task() { throw new System.NotImplementedException(); }
	}
	public class ArrowUI
	{
		public UintDialEditor dialEditor;
		public void Init(UIControlCenter controlCenter, DebugPageBase page, string name, UintDialEditor dialEditor, string labelHandle, Func<IEnumerator> task) { }
	}
	public class ButtonUI<T>
	{
		public T state;
		public void Init(DebugPageBase page, Func<T, T> next, Func<T, string> toLabel) { }
		public void Invoke() { }
	}
	public class LayoutUnitFace
	{
		public void Init(DebugPageBase page, CUnit prefab, string handle) { }
		public void Update(SortUnit.UnitInfo unitInfo, SortUnit.SortArg.SortType sortType) { }
		public void AddOnClick(GameObject target, string functionName, int param) { }
	}
}
