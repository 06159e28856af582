/*
 * Builds the friend-list debug page from a layout template by copying the part between
 * #BLOCK_START# and #BLOCK_END# once per friend whose name starts with TEST_. Choosing a friend
 * calls OnOpenFriendEdit, which passes that friend's id to the edit page before switching to it.
 */
using UnityEngine;
using LitJson;
using System;

public class DebugPageFriendList : DebugPageBase
{
	public DebugPageFriendEdit pageFriendEdit;

	protected override string DesignConverter(string source)
	{
		// #BLOCK_START# ～ #BLOCK_END# のテンプレートからフレンド毎のリストを生成
		var go = GlobalObject.instance;
		var blockHead = string.Empty;
		var blockFriendTemplate = string.Empty;
		var blockTail = string.Empty;
		// The source needs both markers, in order. For example, "H#BLOCK_START#T#BLOCK_END#E"
		// splits into "H", "T" and "E". If a marker is absent, blocks[1] or blocks[2] is out of
		// range.
		var blocks = source.Split(new string[] { "#BLOCK_START#", "#BLOCK_END#" }, StringSplitOptions.None);
		blockHead = blocks[0];
		blockFriendTemplate = blocks[1];
		blockTail = blocks[2];

		// 基本コンテンツ
		source = blockHead;
		source += "\n";

		// フレンド毎
		for (int i = 0; i < go.playerInfo.friends.Count; ++i)
		{
			var friend = go.playerInfo.friends[i];

			// TEST_フレンドのみ。
			if (!friend.name.StartsWith("TEST_"))
			{
				continue;
			}

			// フレンド情報
			var block = blockFriendTemplate;
			// The verbatim @"\n" puts a literal backslash and n into the text, not a line break.
			block = block.Replace("#FRIEND_DESC#", friend.name + @"\n\nRANK" + friend.rank);
			block = block.Replace("#FRIEND_EDIT#", friend.userId.ToString());
			source += block;
			source += "\n";
		}

		source += blockTail;
		source += "\n";

		return source;
	}

	void OnOpenFriendEdit(string userId)
	{
		// The userId text comes from #FRIEND_EDIT#. int.Parse throws if that text is not a number.
		pageFriendEdit.userId = int.Parse(userId);
		ChangePage(pageFriendEdit);
	}
}
