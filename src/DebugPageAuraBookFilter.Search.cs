using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class DebugPageAuraBookFilter
{
	private static char ValidateIdInput(string text, char addedChar) { throw new System.NotImplementedException(); }
	private List<int> GetValidAuraBookIds() { throw new System.NotImplementedException(); }
	private IEnumerator TaskSearchAuraBookId(int delta) { yield break; }
	private void UpdateAuraBooks() { }
}
