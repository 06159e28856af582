using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The unit filter's search: finding units and laying out the results.
public partial class DebugPageUnitFilter
{
	/// <summary>Result rows shown; the page has no paging handlers, so longer results show their first rows.</summary>
	private const int resultRows = 10;

	/// <summary>
	/// Keeps the #MODE_NAME_START#/#MODE_ID_START# block of the current mode and drops the other,
	/// fills #SEARCH_MODE#, #SEARCH_NAME#, #RESULT_COUNT# and repeats the #RESULT_START# row per
	/// found unit with #RESULT_ID# and #RESULT_DESC#.
	/// </summary>
	protected override string DesignConverter(string source)
	{
		foreach (SearchFilterMode mode in Enum.GetValues(typeof(SearchFilterMode)))
		{
			string name = "MODE_" + mode.ToString().ToUpper();
			string block = DebugPageUtil.ExtractBlock(ref source, name);
			source = source.Replace("#" + name + "_REPLACED#", mode == searchFilterMode ? block : string.Empty);
		}
		string row = DebugPageUtil.ExtractBlock(ref source, "RESULT");
		string rows = string.Empty;
		foreach (Unit unit in units.Take(resultRows))
		{
			rows += row.Replace("#RESULT_ID#", unit.id.ToString()).Replace("#RESULT_DESC#", "ID:" + unit.id + " " + unit.nameJP + " ☆" + unit.rare);
		}
		source = source.Replace("#RESULT_REPLACED#", rows);
		source = source.Replace("#RESULT_COUNT#", units.Count + "件" + (units.Count > resultRows ? "(先頭" + resultRows + "件)" : ""));
		source = source.Replace("#SEARCH_MODE#", GetSearchFilterModeName(searchFilterMode));
		// A comma would split the design line.
		return source.Replace("#SEARCH_NAME#", searchName.Replace(",", ""));
	}

	// Only digits can be typed into the ID input.
	private char ValidateInputId(string text, char addedChar)
	{
		return ('0' <= addedChar && addedChar <= '9') ? addedChar : '\0';
	}

	/// <summary>
	/// Units whose name (name mode) or ID (ID mode) matches and that pass an enabled battle filter.
	/// With the rare filter on, only the highest (or lowest) ☆ of each found name stays.
	/// </summary>
	private void UpdateUnits()
	{
		GlobalObject go = GlobalObject.instance;
		units.Clear();
		foreach (int id in go.unitIdList)
		{
			Unit unit = go.units[id];
			bool match = (searchFilterMode == SearchFilterMode.Id) ? id == unitId : (unit.nameJP + "\n" + unit.name2).Contains(searchName);
			if (match && ((buttonBattle.state && CanBattle(unit)) || (buttonNotBattle.state && !CanBattle(unit))))
			{
				units.Add(unit);
			}
		}
		if (rareFilterMode != RareFilterMode.All)
		{
			List<Unit> found = units;
			units = found.FindAll(u =>
			{
				IEnumerable<int> rares = found.Where(o => o.nameJP == u.nameJP).Select(o => o.rare);
				return u.rare == ((rareFilterMode == RareFilterMode.Highest) ? rares.Max() : rares.Min());
			});
		}
	}
}
