/*
 * Debug page for previewing and starting a story event. The event id is held as six digits, and
 * the resource type as an index into typeNames. Each digit or type change calls UpdateUI, which
 * refreshes the labels and starts a new download. Start is enabled only after that download finds
 * an event. OnStart hides every UICamera and runs the event, then restores the cameras and the
 * home BGM in the completion callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TS;
using UnityEngine;

/// <summary>
/// シーンの画面構築に関する責務を負う。
/// </summary>
public class DebugPageStoryMenu : DebugPageBase
{
	/// <summary>
	/// Passed to StartEvent and shown as 黒 when true, 透明 when false.
	/// </summary>
	public bool blackBackground = true;

	void IDP0() { ChangeID(0, +1); }
	void IDP1() { ChangeID(1, +1); }
	void IDP2() { ChangeID(2, +1); }
	void IDP3() { ChangeID(3, +1); }
	void IDP4() { ChangeID(4, +1); }
	void IDP5() { ChangeID(5, +1); }
	void IDM0() { ChangeID(0, -1); }
	void IDM1() { ChangeID(1, -1); }
	void IDM2() { ChangeID(2, -1); }
	void IDM3() { ChangeID(3, -1); }
	void IDM4() { ChangeID(4, -1); }
	void IDM5() { ChangeID(5, -1); }

	void ChangeID(int index, int delta)
	{
		// The +10 keeps the left operand non-negative, because C# % keeps the sign. Digit 9 with
		// +1 wraps to 0. Digit 0 with -1 gives (0-1+10)%10 = 9.
		ids[index] = (ids[index] + delta + 10) % 10;
		UpdateUI();
	}

	void DebugSetID(int newId)
	{
		// IDの各桁の数字を配列に格納する。
		int value = newId;
		// The last digit goes into ids[5], so 123456 gives [1,2,3,4,5,6]. Digits above six are
		// dropped, so 1234567 is stored as 234567.
		for (int i = 5; i >= 0; --i)
		{
			int digit = value % 10;
			this.ids[i] = digit;
			value = (value - digit) / 10;
		}

		this.UpdateUI();
	}
	
	void OnSwitchType()
	{
		// Cycles 0, 1, 2. GetResourceType casts this index to StoryEvent.ResourceType.
		typeIndex = (typeIndex + 1) % 3;
		UpdateUI();
	}

	void OnSwitchBgColor()
	{
		blackBackground = !blackBackground;
		UpdateUI();
	}

	void OnSwitchDebugSettingEnableAutoSkip()
	{
		StoryEventController instance = StoryEventController.instance;
		if (instance)
		{
			instance.debugSetting.enableAutoSkip = !instance.debugSetting.enableAutoSkip;
		}
		UpdateUI();
	}

	void OnStart()
	{
		// storyEvent is set only by TaskDownloadStoryEvent, so nothing starts until a preview has
		// loaded.
		if (storyEvent == null)
		{
			return;
		}

		GlobalObject go = GlobalObject.instance;
		StoryEventController controller = go.GetComponent<StoryEventController>();

		List<UICamera> uiCameras = ((UICamera[])UnityEngine.Object.FindObjectsOfType(typeof(UICamera))).ToList<UICamera>();
		// The cameras are kept in a list so the completion callback can re-enable the same ones.
		uiCameras.ForEach(c => c.enabled = false);

		// StartボタンをOFFってしまうとキー入力イベントも全部潰れちゃうっぽいので、キャンセルできるようにシーンを選択できないようにしておく。
		pageLayout.GetWidget("StartButton").GetComponentInChildren<UIButton>().isEnabled = false;
		ChangePageSelf(string.Empty);
		
		controller.StartEvent(
			GetId(),
			GetResourceType(),
			env =>
			{
				uiCameras.ForEach(c => c.enabled = true);
				if (go != null)
				{
					go.PlayBgm("home", 0.0f);
				}
				this.ChangePage(this);
			},
			StoryEventController.Scene.Home,
			blackBackground);
	}
	
	#region upper fields

	public int typeIndex;
	public string[] typeNames;
	public string[] pathNames;
	/// <summary>
	/// Six digits, with ids[0] the most significant. Only ChangeID and DebugSetID change them.
	/// </summary>
	public int[] ids;
	StoryEvent storyEvent;

	#endregion upper fields

	public override void UpdateUI()
	{
		// 種類
		{
			var widget = pageLayout.GetWidget("StoryType");
			if (widget != null)
			{
				widget.GetComponentInChildren<UILabel>().text = typeNames[typeIndex];
			}
		}

		// ID
		{
			for (int i = 0; i < 6; ++i)
			{
				var widget = pageLayout.GetWidget("ID" + i);
				if (widget != null) widget.GetComponentInChildren<UILabel>().text = ids[i].ToString();
			}
		}

		// 背景色
		{
			var widget = pageLayout.GetWidget("LabelBgColor");
			if (widget != null)
			{
				widget.GetComponentInChildren<UILabel>().text = blackBackground ? "黒" : "透明";
			}
		}

		// 自動スキップ有効設定 debugSetting.enableAutoSkip
		{
			var widget = pageLayout.GetWidget("LabelDebugSettingEnableAutoSkip");
			if (widget != null)
			{
				StoryEventController controller = StoryEventController.instance;
				widget.GetComponentInChildren<UILabel>().text = controller.debugSetting.enableAutoSkip ? "ON" : "OFF";
			}
		}

		// プレビュー
		{
			// Every redraw starts another download, even if only a label changed.
			StartCoroutine(TaskDownloadStoryEvent());
		}
	}

	int GetId()
	{
		// For example, [0,0,1,2,0,5] gives 1205. The result ranges from 0 to 999999.
		return
			(ids[0] * 100000) +
			(ids[1] * 10000) +
			(ids[2] * 1000) +
			(ids[3] * 100) +
			(ids[4] * 10) +
			(ids[5]);
	}

	StoryEvent.ResourceType GetResourceType()
	{
		return (StoryEvent.ResourceType)typeIndex;
	}

	IEnumerator TaskDownloadStoryEvent()
	{
		var widget = pageLayout.GetWidget("Desc");
		if (widget != null)
		{
			widget.GetComponentInChildren<UILabel>().text = "Now Loading...";
		}

		// Start stays disabled while loading, so OnStart cannot use a stale event.
		widget = pageLayout.GetWidget("StartButton");
		if (widget != null)
		{
			widget.GetComponentInChildren<UIButton>().isEnabled = false;
		}

		var request = StoryEvent.Download(GetResourceType(), GetId());
		while (request.isDone == false) yield return null;

		storyEvent = request.asset;

		var msg = string.Empty;
		if (storyEvent == null)
		{
			msg = "=====\n[ff0000]FILE\nNOT FOUND";
		}
		else
		{
			msg = "=====\n" + storyEvent.description;
		}

		// Wraps each line after every 18th character. A 40-character line breaks after characters
		// 18 and 36 and then gets its own newline.
		var msgLines = msg.Split('\n');
		msg = string.Empty;
		for (int i = 0; i < msgLines.Length; ++i)
		{
			for (int j = 0; j < msgLines[i].Length; ++j)
			{
				msg += msgLines[i][j];

				if (j % 18 == 17)
				{
					msg += "\n";
				}
			}
			msg += "\n";
		}

		widget = pageLayout.GetWidget("Desc");
		if (widget != null)
		{
			widget.GetComponentInChildren<UILabel>().text = msg;
		}

		widget = pageLayout.GetWidget("StartButton");
		if (widget != null)
		{
			// A missing file leaves Start disabled, so the layout's Start button is never left
			// enabled without a loaded event.
			widget.GetComponentInChildren<UIButton>().isEnabled = (storyEvent != null);
		}
	}

	protected override void OnEnter()
	{
		UpdateUI();
	}
}
