/*
 * Tutorial menu page that goes straight to the main tutorial page, both on entry and from
 * OnOpenMain.
 */
using UnityEngine;

public class DebugPageTutorialMenu : DebugPageBase
{
	public DebugPageTutorialMain pageTutorialMain;

	protected override void OnEnter()
	{
		ChangePage(pageTutorialMain);
	}

	void OnOpenMain()
	{
		ChangePage(pageTutorialMain);
	}
}
