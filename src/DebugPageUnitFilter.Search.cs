using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class DebugPageUnitFilter
{
	private char ValidateInputId(string text, char addedChar) { throw new System.NotImplementedException(); }
	private void UpdateUnits() { }
}
