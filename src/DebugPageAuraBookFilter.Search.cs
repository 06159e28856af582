using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The aura book filter's search: finding books and laying out the results.
public partial class DebugPageAuraBookFilter
{
	/// <summary>Result rows shown; the page has no paging handlers, so longer results show their first rows.</summary>
	private const int resultRows = 10;

	/// <summary>
	/// Keeps the #MODE_ID_START#/#MODE_NAME_START#/#MODE_EXPLANATION_START# block of the current
	/// mode and drops the others, fills #SEARCH_MODE#, #SEARCH_NAME#, #RESULT_COUNT# and repeats the
	/// #RESULT_START# row per found book with #RESULT_ID# and #RESULT_DESC#.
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
		foreach (AuraBook.AuraBookData found in auraBooks.Take(resultRows))
		{
			AuraBook.IAuraBookData book = go.GetAuraBook(found.GetSeqID());
			rows += row.Replace("#RESULT_ID#", book.GetSeqID().ToString()).Replace("#RESULT_DESC#", "ID:" + book.GetSeqID() + " " + book.GetName() + " ☆" + book.GetRare());
		}
		source = source.Replace("#RESULT_REPLACED#", rows);
		source = source.Replace("#RESULT_COUNT#", auraBooks.Count + "件" + (auraBooks.Count > resultRows ? "(先頭" + resultRows + "件)" : ""));
		source = source.Replace("#SEARCH_MODE#", GetSearchFilterModeName(searchFilterMode));
		// A comma would split the design line.
		return source.Replace("#SEARCH_NAME#", searchName.Replace(",", ""));
	}

	// Only digits can be typed into the ID input.
	private static char ValidateIdInput(string text, char addedChar)
	{
		return ('0' <= addedChar && addedChar <= '9') ? addedChar : '\0';
	}

	/// <summary>The existing books whose ids IsValidAuraBookId accepts, in ascending order.</summary>
	private List<int> GetValidAuraBookIds()
	{
		List<int> ids = new List<int>();
		for (int id = 20000; id < 30000; ++id)
		{
			if (IsValidAuraBookId(id) && go.IsExistAuraBook(id))
			{
				ids.Add(id);
			}
		}
		return ids;
	}

	/// <summary>
	/// Moves auraBookId to the nearest existing book in the direction of delta (itself if it
	/// exists), wrapping past either end.
	/// </summary>
	private IEnumerator TaskSearchAuraBookId(int delta)
	{
		List<int> ids = GetValidAuraBookIds();
		if (delta != 0 && ids.Count > 0)
		{
			int i = (delta > 0) ? ids.FindIndex(id => id >= auraBookId) : ids.FindLastIndex(id => id <= auraBookId);
			if (i < 0)
			{
				i = (delta > 0) ? 0 : ids.Count - 1;
			}
			auraBookId = ids[i];
		}
		UpdateUIInputId();
		yield break;
	}

	/// <summary>Books whose id, name or skill explanation (by mode) matches.</summary>
	private void UpdateAuraBooks()
	{
		auraBooks.Clear();
		foreach (int id in GetValidAuraBookIds())
		{
			AuraBook.IAuraBookData book = go.GetAuraBook(id);
			bool match;
			switch (searchFilterMode)
			{
			case SearchFilterMode.Id: match = id == auraBookId; break;
			case SearchFilterMode.Name: match = book.GetName().Contains(searchName); break;
			default: match = go.GetSkill(book.GetSkillID()).explanationJP.Contains(searchName); break;
			}
			if (match)
			{
				auraBooks.Add((AuraBook.AuraBookData)book);
			}
		}
	}
}
