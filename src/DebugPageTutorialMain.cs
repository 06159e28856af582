/*
 * Debug page that shows the main tutorial phase and the next one, and sets the progress on the
 * server. A set chains these steps: lock widgets, enter tutorial mode, post the new progress,
 * reread it, unlock, redraw, then sync the controller. progress holds the phase index that
 * UpdateUI looks up in the phase-name table.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class DebugPageTutorialMain : DebugPageBase
{
	/// <summary>
	/// -1 until OnEnter reads the controller. UpdateUI then shows ？？？ for the current phase.
	/// </summary>
	int progress = -1;

	protected override void OnEnter()
	{
        this.progress = (int)TutorialController.instance.phaseMain;
        this.UpdateUI();
	}

    void OnGetProgress()
    {
        // The fetch and the redraw are passed to MargeEnumerator in that order, so the label is
        // built from the progress just read.
        StartCoroutine(MargeEnumerator(
            TaskGetProgress(),
            ActionToEnumerator(UpdateUI)
        ));
    }

    void OnSetProgress(string token)
	{
        // The token comes from the button and must be numeric, or int.Parse throws.
        var nextProgress = int.Parse(token);
        StartCoroutine(MargeEnumerator(
            ActionToEnumerator(() => ChangeAllWidgetEnable(false)),
            ActionToEnumerator(SetTutorialMode),
            TaskSetProgress(nextProgress),
            TaskGetProgress(),
            ActionToEnumerator(() => ChangeAllWidgetEnable(true)),
            ActionToEnumerator(UpdateUI)
            ,
            ActionToEnumerator(UpdateTutorialController)
        ));
	}

	IEnumerator TaskSetProgress(int index)
	{
        var go = GlobalObject.instance;
        var net = go.net;

        // The response is discarded. The new value is read back by TaskGetProgress afterwards.
        net.ReadyDebugJSON("debug/tutorial/progress", false)
            .Use(useDebugRes : false)
            .AddParam("tid", index)
            .Run(r => { });

        // 通信が行われるまで待機
        while (net.state == Net.State.Wait) yield return null;
	}

	IEnumerator TaskGetProgress()
	{
        var go = GlobalObject.instance;
        var net = go.net;

        // 通信が行われるまで待機
        while (net.isDone == false) yield return null;

        net.StartTutorialMain();
        while (net.isDone == false) yield return null;

        this.progress = net.resTutorialMain.tutorial.prog;

        // The controller is switched to Type.None before Apply receives the server state.
        TutorialController.instance.TryEnterTutorial(TutorialController.Type.None);
        TutorialController.instance.Apply(net.resTutorialMain);
	}

	public override void UpdateUI()
	{
        string text = "進行度：";
        if (TutorialController.GetPhaseMainNames().IsValidIndex(this.progress))
            text += TutorialController.GetPhaseMainNames()[this.progress];
        else
            text += "？？？";
        text += "\n次進行：";
        // With progress -1, the current phase shows ？？？ and the next one shows the name at index
        // 0.
        if (TutorialController.GetPhaseMainNames().IsValidIndex(this.progress + 1))
            text += TutorialController.GetPhaseMainNames()[this.progress + 1];
        else
            text += "？？？";
		pageLayout.GetWidget("Progress").GetComponentInChildren<UILabel>().text = text;
	}


    void SetTutorialMode()
    {
        TutorialController.instance.TryEnterTutorial(TutorialController.Type.Main);
    }

    void UpdateTutorialController()
    {
        TutorialController.instance.DebugSync();
        // Reaching Complete through this page notifies HomeManager that the tutorial has ended.
        if (TutorialController.instance.phaseMain == TutorialController.PhaseMain.Complete)
		{
			TS.Singleton<HomeManager>.Instance.OnTutorialEnd();
		}
    }

	/// <summary>
	/// Inspector context-menu commands that hide or show the DebugOnlyPanel.
	/// </summary>
	[ContextMenu("A")]
	void TEST()
	{
		GameObject.Find("DebugOnlyPanel").GetComponent<UIPanel>().enabled = false;
	}
	[ContextMenu("B")]
	void TEST2()
	{
		GameObject.Find("DebugOnlyPanel").GetComponent<UIPanel>().enabled = true;
	}
}
