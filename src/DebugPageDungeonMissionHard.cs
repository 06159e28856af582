/*
 * Debug page that shows the current and next hard mission stages and lets a tester set another
 * stage from dungeon list 3 on the server. The choice is one position, hardMissionIndex, counted
 * across every stage of every dungeon in list order. OnEnter places it next to the current stage,
 * OnNormalDelta moves it, and UpdateUI resolves it into dungeonId and stageId. OnSetNormal sends
 * those fields as a "dungeon/hard" request, then reloads all dungeon lists and rebuilds the page.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// debugページの開き方はMenuDebugCategoryRoot.csを参照してください
/// オブジェクトのセットはSceneDebugMenu.csを参照してください
/// </summary>

public class DebugPageDungeonMissionHard : DebugPageBase
{
    /// <summary>
    /// The pick made by UpdateUI: dungeonId is a position in the dungeon list, and stageId is a
    /// stage value.
    /// </summary>
    private int dungeonId = 0;
    private int stageId = 0;
    /// <summary>
    /// The edit text of IntField and the control it was seeded for.
    /// </summary>
    private string buffer = string.Empty;
    private string lastFocusControlName = string.Empty;
    /// <summary>
    /// Flat stage position; it stays -1 until OnEnter or a delta changes it.
    /// </summary>
    private int hardMissionIndex = -1;

    /// <summary>
	/// ページレイアウトとして登録されたテキストにマクロ変換を行う
	/// 上から順に実行される。そのため、他処理でテキスト最下部に追加された数値を参照するなどの処理にはそのしくみをよく理解する必要がある
	/// </summary>
	/// <param name="source">ページレイアウトのテキスト文字列</param>
	/// <returns></returns>
	protected override string DesignConverter(string source)
    {
        GlobalObject _go = GlobalObject.instance;

        source = source.Replace("#TARGET_NAME#", "DungeonMissionHard");

        // The #NORMAL_ placeholders receive hard mission data; if a stage is null, its
        // placeholders stay in the text.
        if (_go.missionInfo.hardDungeonCurrent != null)
        {
            MissionInfo.DungeonStage unit = _go.missionInfo.hardDungeonCurrent;

            string title = GetTitle(unit, 3);

            source = source.Replace("#NORMAL_CUR_DESC#", string.Format("ﾀｲﾄﾙ:{2}\\nﾀﾞﾝｼﾞｮﾝ:{0:D3} ｽﾃｰｼﾞ:{1:D6}"
                    , unit.dungeonId, unit.stageId, title));
            source = source.Replace("#NORMAL_CUR_CID#", unit.IsClear() ? "[ffff00]済" : "未");
        }

        if (_go.missionInfo.hardDungeonNext != null)
        {
            MissionInfo.DungeonStage unit = _go.missionInfo.hardDungeonNext;

            string title = GetTitle(unit, 3);

            source = source.Replace("#NORMAL_NEXT_DESC#", string.Format("ﾀｲﾄﾙ:{2}\\nﾀﾞﾝｼﾞｮﾝ:{0:D3} ｽﾃｰｼﾞ:{1:D6}"
                    , unit.dungeonId, unit.stageId, title));
            source = source.Replace("#NORMAL_NEXT_CID#", unit.IsClear() ? "[ffff00]済" : "未");
        }

        return base.DesignConverter(source);
    }

    /// <summary>
    /// Returns the title, or a bracketed marker naming the first failed lookup; dungeonId is a
    /// direct list position, while stageId is searched for by value.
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

    private int IntField(string controlName, int value)
    {
        int result = value;

        // The focused name is read before controlName is attached to the text field drawn below.
        string focusedName = UnityEngine.GUI.GetNameOfFocusedControl();
        UnityEngine.GUI.SetNextControlName(controlName);

        if (focusedName == controlName)
        {
            // The first focused pass seeds the buffer from the value and returns the value; later
            // passes edit and parse the buffer.
            if (controlName == lastFocusControlName)
            {
                buffer = UnityEngine.GUILayout.TextField(buffer);

                if (string.IsNullOrEmpty(buffer))
                {
                    result = 0;
                }

                result = ParseUtil.Int.SafeParse(buffer, value);
            }
            else
            {
                lastFocusControlName = controlName;
                buffer = UnityEngine.GUILayout.TextField(value.ToString());
            }
        }
        else
        {
            // An unfocused field shows the value and discards what the text field returns.
            UnityEngine.GUILayout.TextField(value.ToString());
            return value;
        }

        return result;
    }

    private void OnNormalDelta(string value)
    {
        // The button parameter is a signed step; an index pushed out of range is handled by the
        // clamp in UpdateUI.
        hardMissionIndex += int.Parse(value);

        UpdateUI();
    }

    public override void UpdateUI()
    {
        GlobalObject go = GlobalObject.instance;

        PageLayoutWidget widget = pageLayout.GetWidget("LabelCurrentMission");
        if (widget != null)
        {
            UILabel label = widget.GetComponentInChildren<UILabel>();

            int i = 0;
            int foundDungeonId = -1;
            int foundStageId = -1;
            string foundTitle = "[ffff00]NO DATA[ffffff]";

            int MissionNum = go.dungeonInfo.dungeons[3].dungeonList.Count;
            bool found = false;
            // i counts stages in list order. With dungeons of 3 and 2 stages, index 4 is reached
            // at j = 1, k = 1, so dungeonId becomes 1 and stageId becomes that dungeon's second
            // stage value.
            for (int j = 0; j < MissionNum; j++)
            {
                DungeonData dungeonData = go.dungeonInfo.dungeons[3].dungeonList[j];

                for (int k = 0, len_k = dungeonData.stageList.Count; k < len_k; k++)
                {
                    if (i == hardMissionIndex)
                    {
                        // These assignments also set the fields that TaskSetNormal sends.
                        foundDungeonId = dungeonId = j;
                        foundStageId = stageId = dungeonData.stageList[k];
                        foundTitle = dungeonData.title;
                        found = true;
                        break;
                    }

                    i++;
                }

                if (found)
                {
                    break;
                }
            }

            // An out-of-range index is clamped into 0..count-1, then the redraw below runs again
            // with it. Index 7 with 5 stages becomes 4. With no stages there is nothing to find, and
            // NO DATA stays.
            if (!found)
            {
                hardMissionIndex = Mathf.Clamp(hardMissionIndex, 0, i - 1);
            }

            // If nothing was found, dungeonId and stageId still hold the previous pick, so this
            // title describes that stage.
            MissionInfo.DungeonStage unit = new MissionInfo.DungeonStage(dungeonId, stageId, 0);
            foundTitle += " - " + GetTitle(unit, 3);

            label.text = string.Format(string.Format("ﾀｲﾄﾙ:{2}\\nﾀﾞﾝｼﾞｮﾝ:{0:D3} ｽﾃｰｼﾞ:{1:D6}"
                            , foundDungeonId, foundStageId, foundTitle));

            // After clamping, the index is in range, so this second pass finds a stage and stops
            // recursing.
            if (!found && i > 0)
            {
                UpdateUI();
            }
        }
    }

    protected override void OnEnter()
    {
        GlobalObject go = GlobalObject.instance;

        MissionInfo.DungeonStage targetDungeonInfo = go.missionInfo.hardDungeonCurrent;

        int missionIndex = 0;

        if (targetDungeonInfo == null)
        {

            // With no current hard stage, the index keeps its value and the label is not
            // refreshed.
            return;
        }

        int MissionNum = go.dungeonInfo.dungeons[3].dungeonList.Count;
        bool found = false;
        for (int j = 0; j < MissionNum; j++)
        {
            DungeonData dungeonData = go.dungeonInfo.dungeons[3].dungeonList[j];

            for (int k = 0, len_k = dungeonData.stageList.Count; k < len_k; k++)
            {
                // Matches on stage value only; the first dungeon holding it wins.
                if (dungeonData.stageList[k] == targetDungeonInfo.stageId)
                {
                    // Sets the index one before the match: a current stage at position 4 gives 3,
                    // and one at position 0 gives -1, which UpdateUI clamps to 0.
                    hardMissionIndex = missionIndex - 1;
                    found = true;
                    break;
                }

                missionIndex++;
            }

            if (found)
            {
                break;
            }
        }

        UpdateUI();
    }

    private void OnSetNormal()
    {
        ChangeAllWidgetEnable(false);

        StartCoroutine(TaskSetNormal());
    }

    private void OnDownloadList()
    {
        ChangeAllWidgetEnable(false);

        StartCoroutine(TaskDungeonListAll());
    }

    private IEnumerator TaskSetNormal()
    {
        bool isDone = false;
        GlobalObject go = GlobalObject.instance;
        // The callback ignores the response and only ends the wait loop; the list reload follows
        // once it fires.
        go.net.ReadyDebugJSON("dungeon/hard").Use(false, true, false, false)
            .AddParam("dungeon", dungeonId)
            .AddParam("stage", stageId)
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

        // On error the stored lists stay unchanged, yet the page is still rebuilt with its scroll
        // kept.
        if (go.net.phase != Phase.Error)
        {
            go.playerInfo.stageClearInfos.Clear();
            go.ApplyDungeonListAll(go.net.resDungeonListAll);
            go.playerInfo.Save();
        }

        ChangePage(this, ChangePageOption.DontResetScroll);
    }
}
