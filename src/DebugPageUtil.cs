using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers shared by the debug pages: number dials, state buttons, unit faces and small tasks.
/// </summary>
public static class DebugPageUtil
{
	/// <summary>
	/// Waits for any request in flight, fetches the player data, then reports whether it arrived.
	/// </summary>
	public static IEnumerator TaskGetPlayerData(TaskResult<bool> succeed, Action<bool> applyPlayerInfo)
	{
		AppNet net = GlobalObject.instance.net;
		while (net.state == Net.State.Wait)
		{
			yield return null;
		}
		net.StartGetPlayerData();
		while (net.state == Net.State.Wait)
		{
			yield return null;
		}
		succeed.result = net.state == Net.State.Succeeded;
		applyPlayerInfo(succeed.result);
	}

	/// <summary>
	/// Takes "#NAME_START#...#NAME_END#" out of source, leaves "#NAME_REPLACED#" in its place and
	/// returns the text between the markers (empty, source unchanged, when there is no block).
	/// </summary>
	public static string ExtractBlock(ref string source, string blockName)
	{
		string start = "#" + blockName + "_START#";
		string end = "#" + blockName + "_END#";
		int s = source.IndexOf(start);
		int e = s < 0 ? -1 : source.IndexOf(end, s);
		if (e < 0)
		{
			return string.Empty;
		}
		string block = source.Substring(s + start.Length, e - s - start.Length);
		source = source.Substring(0, s) + "#" + blockName + "_REPLACED#" + source.Substring(e + end.Length);
		return block;
	}

	/// <summary>Result rows on one page of the search pages.</summary>
	private const int searchRowsPerPage = 10;

	/// <summary>
	/// The search pages' results: keeps the #MODE_&lt;MODE&gt;_START# block of the current mode and
	/// drops the others, repeats the #RESULT_START# row (#RESULT_ID#, #RESULT_DESC#) for the results
	/// of the given page (wrapped into range), and fills #RESULT_COUNT# (count and page),
	/// #SEARCH_MODE# and #SEARCH_NAME#.
	/// </summary>
	public static string ConvertSearchResults(string source, Enum currentMode, string modeName, string searchName, List<KeyValuePair<int, string>> results, ref int page)
	{
		foreach (Enum mode in Enum.GetValues(currentMode.GetType()))
		{
			string name = "MODE_" + mode.ToString().ToUpper();
			string block = ExtractBlock(ref source, name);
			source = source.Replace("#" + name + "_REPLACED#", mode.Equals(currentMode) ? block : string.Empty);
		}
		int pages = Math.Max(1, (results.Count + searchRowsPerPage - 1) / searchRowsPerPage);
		page = (page % pages + pages) % pages;
		string row = ExtractBlock(ref source, "RESULT");
		string rows = string.Empty;
		for (int i = page * searchRowsPerPage; i < results.Count && i < (page + 1) * searchRowsPerPage; i++)
		{
			rows += row.Replace("#RESULT_ID#", results[i].Key.ToString()).Replace("#RESULT_DESC#", results[i].Value);
		}
		source = source.Replace("#RESULT_REPLACED#", rows);
		source = source.Replace("#RESULT_COUNT#", results.Count + "件 (" + (page + 1) + "/" + pages + ")");
		source = source.Replace("#SEARCH_MODE#", modeName);
		// A comma would split the design line.
		return source.Replace("#SEARCH_NAME#", searchName.Replace(",", ""));
	}

	public class TaskResult<T>
	{
		public T result;
	}

	/// <summary>Shared by the dials of one page.</summary>
	[Serializable]
	public class UIControlCenter
	{
	}

	/// <summary>
	/// A number edited one decimal digit at a time. rank is the selected digit (0 = ones).
	/// </summary>
	[Serializable]
	public class UintDialEditor
	{
		public int value;
		public int minValue;
		public int maxValue = int.MaxValue;
		public int rank;

		public void SetValue(int value)
		{
			this.value = value;
		}

		public int GetSafeValue()
		{
			return Clamp(value);
		}

		/// <summary>-1 (◀) selects the next higher digit, 1 (▶) the next lower, within maxValue's digits.</summary>
		public void ShiftRank(int delta)
		{
			rank = Math.Min(Math.Max(rank - delta, 0), maxValue.ToString().Length - 1);
		}

		/// <summary>Adds delta × 10^rank, kept within [minValue, maxValue].</summary>
		public void ShiftValue(int delta)
		{
			value = Clamp(GetSafeValue() + delta * (long)Math.Pow(10, rank));
		}

		public void Validate()
		{
			value = GetSafeValue();
		}

		/// <summary>The value with the selected digit in red, e.g. "1[ff0000]2[-]0" for tens.</summary>
		public string ToNGUIString()
		{
			string text = GetSafeValue().ToString().PadLeft(rank + 1, '0');
			int i = text.Length - 1 - rank;
			return text.Substring(0, i) + "[ff0000]" + text[i] + "[-]" + text.Substring(i + 1);
		}

		private int Clamp(long v)
		{
			return (int)Math.Min(Math.Max(v, minValue), maxValue);
		}
	}

	/// <summary>
	/// A dial whose value the page sends with its own start method; Task waits for the reply.
	/// </summary>
	[Serializable]
	public class DialUI
	{
		public UintDialEditor dialEditor = new UintDialEditor();
		private DebugPageBase page;
		private string labelHandle;
		private Action validate;
		private Action startApi;

		public void Init(UIControlCenter controlCenter, DebugPageBase page, UintDialEditor dialEditor, string labelHandle, Action validate, Action startApi)
		{
			this.page = page;
			this.dialEditor = dialEditor;
			this.labelHandle = labelHandle;
			this.validate = validate;
			this.startApi = startApi;
		}

		public IEnumerator Task()
		{
			AppNet net = GlobalObject.instance.net;
			validate();
			while (net.state == Net.State.Wait)
			{
				yield return null;
			}
			startApi();
			while (net.state == Net.State.Wait)
			{
				yield return null;
			}
		}

		/// <summary>Shows the error (a network failure when none is given) on the dial's label.</summary>
		public void NetErrorPostProcess(string message = null)
		{
			page.pageLayout.GetWidget(labelHandle).GetComponentInChildren<UILabel>().text = message ?? "[ff0000]失敗(ﾈｯﾄﾜｰｸ)";
		}
	}

	/// <summary>A dial whose Task runs the task given to Init.</summary>
	[Serializable]
	public class DialUI2
	{
		public UintDialEditor dialEditor = new UintDialEditor();
		private Func<IEnumerator> task;

		public void Init(UIControlCenter controlCenter, string name, DebugPageBase page, UintDialEditor dialEditor, string labelHandle, Func<IEnumerator> task)
		{
			this.dialEditor = dialEditor;
			this.task = task;
		}

		public IEnumerator Task()
		{
			return task();
		}
	}

	/// <summary>A value stepped by arrow buttons; the page itself shows it and runs no task for it.</summary>
	[Serializable]
	public class ArrowUI
	{
		public UintDialEditor dialEditor = new UintDialEditor();

		public void Init(UIControlCenter controlCenter, DebugPageBase page, string name, UintDialEditor dialEditor, string labelHandle, Func<IEnumerator> task)
		{
			this.dialEditor = dialEditor;
		}
	}

	/// <summary>
	/// A button that keeps a state: each Invoke steps it with next and writes toLabel(state) on the
	/// label of the widget named handle (set in the Inspector).
	/// </summary>
	[Serializable]
	public class ButtonUI<T>
	{
		public T state;
		public string handle;
		private DebugPageBase page;
		private Func<T, T> next;
		private Func<T, string> toLabel;

		public void Init(DebugPageBase page, Func<T, T> next, Func<T, string> toLabel)
		{
			this.page = page;
			this.next = next;
			this.toLabel = toLabel;
			UpdateLabel();
		}

		public void Invoke()
		{
			state = next(state);
			UpdateLabel();
		}

		private void UpdateLabel()
		{
			page.pageLayout.GetWidget(handle).GetComponentInChildren<UILabel>().text = toLabel(state);
		}
	}

	/// <summary>
	/// A unit face beside the layout widget named handle; the widget's label shows the sort value.
	/// </summary>
	public class LayoutUnitFace
	{
		private DebugPageBase page;
		private CUnit prefab;
		private string handle;
		private CUnit unit;

		public void Init(DebugPageBase page, CUnit prefab, string handle)
		{
			this.page = page;
			this.prefab = prefab;
			this.handle = handle;
		}

		public void Update(SortUnit.UnitInfo unitInfo, SortUnit.SortArg.SortType sortType)
		{
			PageLayoutWidget widget = page.pageLayout.GetWidget(handle);
			if (unit == null)
			{
				// Placed as the pages place their faces: under the widget's parent, 50 right and 50 down.
				unit = UnityEngine.Object.Instantiate(prefab) as CUnit;
				unit.gameObject.SetLayerRecursively(page.gameObject.layer);
				unit.transform.parent = widget.transform.parent;
				unit.transform.localScale = Vector3.one;
				unit.transform.localPosition = widget.transform.localPosition + new Vector3(50, -50, 0);
			}
			unit.charaType = unitInfo.mi.unitId;
			widget.GetComponentInChildren<UILabel>().text = (unitInfo.isUseNowDeck ? "ﾃﾞｯｷ " : "") + SortUnit.SortArg.GetString(unitInfo, sortType, HomeManager.PageViewUnit.Type.Select);
		}

		/// <summary>A tap on the face sends functionName with param to target.</summary>
		public void AddOnClick(GameObject target, string functionName, int param)
		{
			NGUITools.AddWidgetCollider(unit.gameObject);
			UnitFaceClick click = unit.gameObject.AddComponent<UnitFaceClick>();
			click.target = target;
			click.functionName = functionName;
			click.param = param;
		}
	}

	public class UnitFaceClick : MonoBehaviour
	{
		public GameObject target;
		public string functionName;
		public int param;

		private void OnClick()
		{
			target.SendMessage(functionName, param);
		}
	}
}
