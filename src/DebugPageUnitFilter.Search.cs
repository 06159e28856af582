using System.Collections.Generic;
using System.Linq;

// The unit filter's search: finding units and laying out the results.
public partial class DebugPageUnitFilter
{
	protected override string DesignConverter(string source)
	{
		List<KeyValuePair<int, string>> results = units.Select(unit => new KeyValuePair<int, string>(unit.id, "ID:" + unit.id + " " + unit.nameJP + " ☆" + unit.rare)).ToList();
		return DebugPageUtil.ConvertSearchResults(source, searchFilterMode, GetSearchFilterModeName(searchFilterMode), searchName, results, ref page);
	}

	private void OnPagePrev()
	{
		page--;
		ChangePage(this);
	}

	private void OnPageNext()
	{
		page++;
		ChangePage(this);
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
		page = 0;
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
