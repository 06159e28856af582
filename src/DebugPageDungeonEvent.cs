/*
 * Debug page that lists the special dungeon stages in missionInfo twenty to a page, with a button
 * per stage that flips its clear state on the server. DesignConverter expands a marked row
 * template for the current page only, and OnPageAdd and OnPageSub wrap between pages. A switch
 * button calls OnSwitchSpecial, which stores the target in the fields and starts TaskSetSpecial.
 * Once the debug request returns, TaskDungeonListAll reloads every dungeon list and rebuilds the
 * page so the new state shows.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// debugページの開き方はMenuDebugCategoryRoot.csを参照してください
/// オブジェクトのセットはSceneDebugMenu.csを参照してください
/// </summary>

public class DebugPageDungeonEvent : DebugPageBase
{
	private int pageIndex = 0;
	private int dungeonId = 0;
	private int stageId = 0;
	private int clearId = 0;
    private const int dataPerPage = 20;

    /// <summary>
    /// Maps a one-based entry position to a zero-based page: positions 1 to 20 give 0, and 21 gives
    /// 1.
    /// </summary>
    private int GetPageIndex(int dataIndex)
    {
        return (dataIndex - 1) / dataPerPage;
    }
    /// <summary>
    /// Never below one: 45 entries give 44 / 20 + 1 = 3, and an empty list gives -1 / 20 + 1 = 1,
    /// because integer division truncates toward zero.
    /// </summary>
    private int GetPageMax()
    {
        GlobalObject _go = GlobalObject.instance;
        return Mathf.Max((_go.missionInfo.specialDungeon.Count - 1) / dataPerPage + 1);
    }
    private bool IsValidPage(int dataIndex)
    {
        return GetPageIndex(dataIndex) == pageIndex;
    }

	/// <summary>
	/// ページレイアウトとして登録されたテキストにマクロ変換を行う
	/// 上から順に実行される。そのため、他処理でテキスト最下部に追加された数値を参照するなどの処理にはそのしくみをよく理解する必要がある
	/// </summary>
	/// <param name="source">ページレイアウトのテキスト文字列</param>
	/// <returns></returns>
	protected override string DesignConverter(string source)
	{
		GlobalObject _go = GlobalObject.instance;

		string replacedGroup = string.Empty;

        //--------------------------------

        source = source.Replace
        (
            "#PAGE_INDEX#"
            , _go.missionInfo.specialDungeon.Count + "件中 "
                + (pageIndex * dataPerPage + 1) + "-" + Mathf.Min(((pageIndex + 1) * dataPerPage), _go.missionInfo.specialDungeon.Count)
                + "\\n(" + (pageIndex + 1) + "/" + GetPageMax() + ")")
        ;

        // #PAGE_INDEX# is already filled above. With 45 entries on page index 2 it reads 45件中
        // 41-45 and (3/3), and the upper bound is capped by the count.
        string startKeyWord = System.Text.RegularExpressions.Regex.Escape("#START_SPECIAL_BLOCK#");
        string endKeyWord = System.Text.RegularExpressions.Regex.Escape("#END_SPECIAL_BLOCK#");
        // A lazy named group sits between the two markers, and Singleline lets it span lines.
        string regexGroup = @"(?:" + startKeyWord + @")(?<content>.*?)(?:" + endKeyWord + @")";

        System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(
            source
            , regexGroup
            , System.Text.RegularExpressions.RegexOptions.Singleline
        );

        if (match.Groups["content"].Success)
		{
			replacedGroup = match.Groups["content"].Value;
		}
		else
		{
        }
        // Every marked block becomes the placeholder, and each is later filled with rows built
        // from the first block's template. With no block there is no placeholder, so the rows
        // built below are dropped.
        source = System.Text.RegularExpressions.Regex.Replace(
            source
            , regexGroup
            , "#REPLACED_SPECIAL_BLOCK#"
            , System.Text.RegularExpressions.RegexOptions.Singleline
        );

		string replacedGroupResult = string.Empty;
		if (_go != null)
		{

            for (int missionIndex = 0; missionIndex < _go.missionInfo.specialDungeon.Count; missionIndex++)
            {
                if (!IsValidPage(missionIndex + 1))
                {
                    continue;
                }

				MissionInfo.DungeonStage unit = _go.missionInfo.specialDungeon[missionIndex];

				//------------

				string title = "UNKNOWN";
				title = GetTitle(unit, 2);

				//-------------
				string row = replacedGroup;

				// D3 and D6 zero-pad, so dungeon 7 and stage 1203 show as 007 and 001203; \\n is a
				// backslash followed by n, not a line break.
				row = row.Replace("#SPECIAL_DESC#", string.Format("ﾀｲﾄﾙ:{4}\\nﾀﾞﾝｼﾞｮﾝ:{0:D3} ｽﾃｰｼﾞ:{1:D6}\\n開:{2}\\n閉{3}"
					, unit.dungeonId, unit.stageId, TimeUtil.GetDateTimeUTC(unit.openDate), TimeUtil.GetDateTimeUTC(unit.closeDate), title));
				row = row.Replace("#SPECIAL_CID#", unit.IsClear() ? "[ffff00]済" : "未");
				// The parameter is the zero-based list index that OnSwitchSpecial parses back.
				row = row.Replace("#SPECIAL_SWITCH#", "切替,Callback,OnSwitchSpecial,Param," + missionIndex);

				replacedGroupResult = replacedGroupResult + row + "\n";
			}
		}

		source = source.Replace("#REPLACED_SPECIAL_BLOCK#", replacedGroupResult);


		return base.DesignConverter(source);
	}

	/// <summary>
	/// Returns the stage title, or a bracketed marker naming the first lookup that failed;
	/// dungeonId is used directly as a list position, while stageId is searched for by value.
	/// </summary>
	private string GetTitle(MissionInfo.DungeonStage unit, int dungeonType)
	{
		GlobalObject _go = GlobalObject.instance;

		if (!_go.dungeonInfo.dungeons.IsValidIndex(dungeonType))
		{
			return "!NO DUNGEON LIST!";
		}

		DungeonList dungeonList = _go.dungeonInfo.dungeons[dungeonType];

		if (!dungeonList.dungeonList.IsValidIndex(unit.dungeonId))
		{
			return "!BAD DUNGEON ID!";
		}

		DungeonData dungeonData = dungeonList.dungeonList[unit.dungeonId];

		int dungeonIndex = unit.dungeonId;
		int stageIndex = dungeonData.stageList.IndexOf(unit.stageId);
		if (stageIndex < 0)
		{
			return "!BAD STAGE ID!";
		}

		StageInfo stageInfo = _go.dungeonInfo.GetStageInfo(dungeonType, dungeonIndex, stageIndex);
		if (stageInfo == null)
		{
			return "!NO STAGE INFO!";
		}

		return stageInfo.title;
	}

	private void OnPageAdd()
	{
		// Adding the page count before the modulo keeps the result non-negative: with 3 pages, 2
		// wraps to 0 here and 0 wraps to 2 in OnPageSub.
		pageIndex = (pageIndex + 1 + GetPageMax()) % GetPageMax();
		ChangePage(this);
	}

	private void OnPageSub()
	{
		pageIndex = (pageIndex - 1 + GetPageMax()) % GetPageMax();
		ChangePage(this);
	}

	private void OnSwitchSpecial(string value)
	{
		GlobalObject _go = GlobalObject.instance;

		MissionInfo.DungeonStage unit = _go.missionInfo.specialDungeon[int.Parse(value)];
		dungeonId = unit.dungeonId;
		stageId = unit.stageId;
        // Requests the opposite clear value: 0 sends 1, and anything else sends 0.
        this.clearId = unit.clear == 0 ? 1 : 0;

        OnSetSpecial();
    }

	private void OnSetSpecial()
	{
		ChangeAllWidgetEnable(false);

		StartCoroutine(TaskSetSpecial());
	}

	private void OnDownloadList()
	{
		ChangeAllWidgetEnable(false);

		StartCoroutine(TaskDungeonListAll());
	}

	private IEnumerator TaskSetSpecial()
	{
		bool isDone = false;
		GlobalObject go = GlobalObject.instance;
		// The response is not read; the callback only ends the wait loop, which yields one frame
		// per pass.
		go.net.ReadyDebugJSON("dungeon/special").Use(false, true, false, false)
			.AddParam("dungeon", dungeonId)
			.AddParam("stage", stageId)
            .AddParam("clear", clearId)
            .Run((res) =>
		{
			isDone = true;
		});
		while (!(isDone))
		{
			yield return null;
		}

		yield return StartCoroutine(TaskDungeonListAll());
	}


	private IEnumerator TaskDungeonListAll()
	{
		//マイデータ取得
		GlobalObject go = GlobalObject.instance;
		go.net.StartDungeonList(DungeonType.All);
		while (!(go.net.isDone))
		{
			yield return null;
		}

		// On error the stored lists stay as they were, but the page is still rebuilt with its
		// scroll kept.
		if (go.net.phase != Phase.Error)
		{
			go.playerInfo.stageClearInfos.Clear();
			go.ApplyDungeonListAll(go.net.resDungeonListAll);
			go.playerInfo.Save();
		}

		ChangePage(this, ChangePageOption.DontResetScroll);
	}
}
