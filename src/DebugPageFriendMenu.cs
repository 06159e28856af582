using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// シーンの画面構築に関する責務を負う。
/// </summary>
public class DebugPageFriendMenu : DebugPageBase
{
	[SerializeField]
	DebugPageBase pageFriendList;
	
	void OnFriendCreate()
	{
		StartCoroutine(TaskFriendCreate());
	}
	
	void OnFriendManage()
	{
		ChangePage(pageFriendList);
	}

	/// <summary>
	/// Waits for any earlier request, sends the debug invitation, waits again, then re-enables
	/// input, refreshes player data, then names the new friend (after the refresh, which writes
	/// its own "完了").
	/// </summary>
	public IEnumerator TaskFriendCreate()
	{
		var go = GlobalObject.instance;
		var net = go.net;

		// 入力のチェック
		Validate();

		pageLayout.GetWidget("Message").GetComponentInChildren<UILabel>().text = "通信中...";

		// 入力を禁止
		ChangeAllWidgetEnable(false);

		// 通信が行われるまで待機
		while (net.state == Net.State.Wait) yield return null;
		
		// デバッグ用インビテーション発行
		ResDebugFriendCreate resDebug = new ResDebugFriendCreate();
		{
			net.ReadyDebugJSON("friend/create")
				.Use(useDebugRes : false)
				.Run(res => resDebug = Net.DebugJsonToObject<ResDebugFriendCreate>(((ResDebugJSON)res).json));
		}

		// 通信が行われるまで待機
		while (net.state == Net.State.Wait) yield return null;

		// 入力を許可
		ChangeAllWidgetEnable(true);

		// 自分の情報を再取得
		yield return StartCoroutine(TaskGetPlayerDataLegacy());

		// メッセージ
		pageLayout.GetWidget("Message").GetComponentInChildren<UILabel>().text = "完了：" + resDebug.friend_name + " からフレンド申請が届きました";
	}

	void Validate()
	{
		// do nothing.
	}

}
