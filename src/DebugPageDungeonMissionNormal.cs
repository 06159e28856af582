/*
 * Debug page that shows the current and next normal mission stages and lets a tester send a chosen
 * stage from dungeon list 0 to the server. A single counter, normalMissionIndex, walks every stage
 * of every dungeon in list order. OnEnter seeds it from the current stage, and OnNormalDelta
 * shifts it and redraws. UpdateUI turns it into the dungeonId and stageId fields, which
 * TaskSetNormal posts to "dungeon/normal" before reloading all dungeon lists and rebuilding the
 * page.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// debugページの開き方はMenuDebugCategoryRoot.csを参照してください
/// オブジェクトのセットはSceneDebugMenu.csを参照してください
/// </summary>

public class DebugPageDungeonMissionNormal : DebugPageBase
{
    /// <summary>
    /// Target for TaskSetNormal, written by UpdateUI; dungeonId is a list position and stageId is a
    /// stage value.
    /// </summary>
    private int dungeonId = 0;
    private int stageId = 0;
    /// <summary>
    /// IntField edit state: the text being typed and the control it was seeded for.
    /// </summary>
    private string buffer = string.Empty;
    private string lastFocusControlName = string.Empty;
    /// <summary>
    /// Flat position over all list-0 stages; it starts at -1.
    /// </summary>
    private int normalMissionIndex = -1;

    /// <summary>
    /// ページレイアウトとして登録されたテキストにマクロ変換を行う
    /// 上から順に実行される。そのため、他処理でテキスト最下部に追加された数値を参照するなどの処理にはそのしくみをよく理解する必要がある
    /// </summary>
    /// <param name="source">ページレイアウトのテキスト文字列</param>
    /// <returns></returns>
    protected override string DesignConverter(string source)
    {
        GlobalObject go = GlobalObject.instance;

        source = source.Replace("#TARGET_NAME#", "DungeonMissionNormal");

        // A null current or next stage leaves its placeholders unreplaced.
        if (go.missionInfo.normalDungeonCurrent != null)
        {
            MissionInfo.DungeonStage unit = go.missionInfo.normalDungeonCurrent;

            string title = "UNKNOWN";
            title = GetTitle(unit, 0);

            source = source.Replace("#NORMAL_CUR_DESC#", string.Format("ﾀｲﾄﾙ:{2}\\nﾀﾞﾝｼﾞｮﾝ:{0:D3} ｽﾃｰｼﾞ:{1:D6}"
                    , unit.dungeonId, unit.stageId, title));
            source = source.Replace("#NORMAL_CUR_CID#", unit.IsClear() ? "[ffff00]済" : "未");
        }

        if (go.missionInfo.normalDungeonNext != null)
        {
            MissionInfo.DungeonStage unit = go.missionInfo.normalDungeonNext;

            string title = GetTitle(unit, 0);

            source = source.Replace("#NORMAL_NEXT_DESC#", string.Format("ﾀｲﾄﾙ:{2}\\nﾀﾞﾝｼﾞｮﾝ:{0:D3} ｽﾃｰｼﾞ:{1:D6}"
                    , unit.dungeonId, unit.stageId, title));
            source = source.Replace("#NORMAL_NEXT_CID#", unit.IsClear() ? "[ffff00]済" : "未");
        }

        return base.DesignConverter(source);
    }

    /// <summary>
    /// Lookup chain: list by type, dungeon by position, stage position found by searching for
    /// stageId, then StageInfo; the first miss returns a bracketed marker instead of throwing.
    /// </summary>
    private string GetTitle(MissionInfo.DungeonStage unit, int dungeonType)
    {
        GlobalObject go = GlobalObject.instance;

        if (!go.dungeonInfo.dungeons.IsValidIndex(dungeonType))
        {
            return "!NO DUNGEON LIST!";
        }

        DungeonList dungeonList = go.dungeonInfo.dungeons[dungeonType];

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

        StageInfo stageInfo = go.dungeonInfo.GetStageInfo(dungeonType, dungeonIndex, stageIndex);
        if (stageInfo == null)
        {
            return "!NO STAGE INFO!";
        }

        return stageInfo.title;
    }

    private int IntField(string controlName, int value)
    {
        int result = value;

        string focusedName = UnityEngine.GUI.GetNameOfFocusedControl();
        UnityEngine.GUI.SetNextControlName(controlName);

        // Only a field that already had focus edits through buffer; the first focused pass seeds
        // buffer from value and returns value unchanged.
        if (focusedName == controlName)
        {
            if (controlName == lastFocusControlName)
            {
                buffer = UnityEngine.GUILayout.TextField(buffer);

                // An emptied field yields 0; other text goes through ParseUtil.Int.SafeParse with
                // the old value as its second argument.
                if (string.IsNullOrEmpty(buffer))
                {
                    result = 0;
                }
                else
                {
                    result = ParseUtil.Int.SafeParse(buffer, value);
                }
            }
            else
            {
                lastFocusControlName = controlName;
                buffer = UnityEngine.GUILayout.TextField(value.ToString());
            }
        }
        else
        {
            // When unfocused, the value is shown and whatever the text field returns is ignored.
            UnityEngine.GUILayout.TextField(value.ToString());
            return value;
        }

        return result;
    }

    private void OnNormalDelta(string value)
    {
        // Signed step from the button parameter; UpdateUI clamps an index that leaves the stage
        // range.
        normalMissionIndex += int.Parse(value);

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

            int MissionNum = go.dungeonInfo.dungeons[0].dungeonList.Count;
            bool found = false;
            for (int j = 0; j < MissionNum; j++)
            {
                DungeonData dungeonData = go.dungeonInfo.dungeons[0].dungeonList[j];

                // Position i runs on across dungeons: with stage counts 2, 4 and 1, index 5 stops
                // at j = 1, k = 3, the last stage of the second dungeon.
                for (int k = 0, len_k = dungeonData.stageList.Count; k < len_k; k++)
                {
                    if (i == normalMissionIndex)
                    {
                        // Also writes the fields sent by TaskSetNormal.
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

            // Clamped into 0..count-1 and redrawn once more. With 5 stages, -2 becomes 0. With no
            // stages there is nothing to find, and NO DATA stays.
            if (!found)
            {
                normalMissionIndex = Mathf.Clamp(normalMissionIndex, 0, i - 1);
            }

            // Without a match, this describes the previously picked stage that is still held in
            // the fields.
            MissionInfo.DungeonStage unit = new MissionInfo.DungeonStage(dungeonId, stageId, 0);
            foundTitle += " - " + GetTitle(unit, 0);

            label.text = string.Format(string.Format("ﾀｲﾄﾙ:{2}\\nﾀﾞﾝｼﾞｮﾝ:{0:D3} ｽﾃｰｼﾞ:{1:D6}"
                            , foundDungeonId, foundStageId, foundTitle));

            // The clamp puts the index inside 0..i-1, so the recursive call finds a stage and goes
            // no deeper.
            if (!found && i > 0)
            {
                UpdateUI();
            }
        }
    }

    protected override void OnEnter()
    {
        GlobalObject go = GlobalObject.instance;

        MissionInfo.DungeonStage targetDungeonInfo = go.missionInfo.normalDungeonCurrent;

        int missionIndex = 0;

        if (targetDungeonInfo == null)
        {

            // Nothing is selected or redrawn when there is no current normal stage.
            return;
        }

        int MissionNum = go.dungeonInfo.dungeons[0].dungeonList.Count;
        bool found = false;
        for (int j = 0; j < MissionNum; j++)
        {
            DungeonData dungeonData = go.dungeonInfo.dungeons[0].dungeonList[j];

            for (int k = 0, len_k = dungeonData.stageList.Count; k < len_k; k++)
            {
                if (dungeonData.stageList[k] == targetDungeonInfo.stageId)
                {
                    // Picks the stage before the current one: a match at position 6 leaves 5, and
                    // a match at 0 leaves -1, which UpdateUI clamps to 0.
                    normalMissionIndex = missionIndex - 1;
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
        // The reply is not inspected; the lambda just ends the polling loop below.
        go.net.ReadyDebugJSON("dungeon/normal").Use(false, true, false, false)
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

        // An error skips the update of stored data, but ChangePage still runs with the scroll
        // kept.
        if (go.net.phase != Phase.Error)
        {
            // Stored clear infos are emptied before the fresh list is applied and saved.
            go.playerInfo.stageClearInfos.Clear();
            go.ApplyDungeonListAll(go.net.resDungeonListAll);
            go.playerInfo.Save();
        }

        ChangePage(this, ChangePageOption.DontResetScroll);
    }
}
