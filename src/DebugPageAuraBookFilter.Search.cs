using System.Collections;
using System.Collections.Generic;
using System.Linq;

// The aura book filter's search: finding books and laying out the results.
public partial class DebugPageAuraBookFilter
{
	protected override string DesignConverter(string source)
	{
		List<KeyValuePair<int, string>> results = auraBooks.Select(book => new KeyValuePair<int, string>(book.GetSeqID(), "ID:" + book.GetSeqID() + " " + book.GetName() + " ☆" + book.GetRare())).ToList();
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
	private static char ValidateIdInput(string text, char addedChar)
	{
		return ('0' <= addedChar && addedChar <= '9') ? addedChar : '\0';
	}

	/// <summary>The existing books whose ids IsValidAuraBookId accepts, in ascending order.</summary>
	private List<int> GetValidAuraBookIds()
	{
		return go.auraBooks.Keys.Where(IsValidAuraBookId).OrderBy(id => id).ToList();
	}

	/// <summary>
	/// Moves auraBookId to the nearest existing book in the direction of delta (itself if it
	/// exists), wrapping past either end.
	/// </summary>
	private IEnumerator TaskSearchAuraBookId(int delta)
	{
		List<int> ids = GetValidAuraBookIds();
		if (delta != 0)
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
		page = 0;
		auraBooks.Clear();
		foreach (int id in GetValidAuraBookIds())
		{
			AuraBook.AuraBookData book = go.auraBooks[id];
			bool match;
			switch (searchFilterMode)
			{
			case SearchFilterMode.Id: match = id == auraBookId; break;
			case SearchFilterMode.Name: match = book.GetName().Contains(searchName); break;
			default: match = go.GetSkill(book.GetSkillID()).explanationJP.Contains(searchName); break;
			}
			if (match)
			{
				auraBooks.Add(book);
			}
		}
	}
}
