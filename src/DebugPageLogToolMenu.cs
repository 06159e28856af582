/*
 * Debug page for the log tool. Each switch handler and entering the page call the single UpdateUI
 * override, which is where the page redraws itself.
 */
using UnityEngine;

public class DebugPageLogToolMenu : DebugPageBase
{
	void OnShowDebugLog()
	{
	}
	void OnSwitchIsFinger()
	{
		UpdateUI();
	}
	void OnSwitchFingerRL()
	{
		UpdateUI();
	}
	void OnSwitchAttackLog()
	{
		UpdateUI();
	}
	void OnSwitchPointer()
	{
		UpdateUI();
	}
	void OnSwitchAgeing()
	{
		UpdateUI();
	}

	public override void UpdateUI()
	{
	}

    protected override void OnEnter()
    {
        UpdateUI();
    }
}
