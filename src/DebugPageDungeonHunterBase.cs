/*
 * Shared logic for the per-category hunter mission pages. A subclass names the mission list to
 * draw (missionType) and the category string sent with the reset-all and complete-all requests.
 * DesignConverter turns that list into one label and one reset button per mission, and each button
 * passes the mission id to OnResetMission. Every request ends in CallbackResponse, which reloads
 * hunter mission info and then re-enables the widgets.
 */
using DebugPageTaskUtil;
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// debugページの開き方はMenuDebugCategoryRoot.csを参照してください
/// オブジェクトのセットはSceneDebugMenu.csを参照してください
/// </summary>
public abstract class DebugPageDungeonHunterBase : DebugPageBase
{
    /// <summary>
    /// Picks the list DesignConverter draws, via hxmDungeonInfo.Find.
    /// </summary>
    public abstract HunterMissionType missionType { get; }

    /// <summary>
    /// Sent as the "category" parameter of reset-all and complete-all.
    /// </summary>
    public abstract string category { get; }

    #region Relay
    private void OnResetAll()
    {
        GlobalObject go = GlobalObject.instance;

        go.net.ReadyDebugJSON("huntermission/reset")
                .Use(false, true, false, false)
                .AddParam("category", category)
                .Run(CallbackResponse);
        ChangeAllWidgetEnable(false);
    }
    private void OnCompleteAll()
    {
        GlobalObject go = GlobalObject.instance;

        go.net.ReadyDebugJSON("huntermission/complete")
                .Use(false, true, false, false)
                .AddParam("category", category)
                .Run(CallbackResponse);
        ChangeAllWidgetEnable(false);
    }

    private void CallbackResponse(ResBase res)
    {
        GlobalObject go = GlobalObject.instance;

        // Unlike the hub page, no wait comes before StartHxMInfo here. The chain then waits for
        // the network, rebuilds hxmManagerInfo from the reply and re-enables the widgets.
        IEnumerator task = DebugPageTaskUtility.Continues(
                                DebugPageTaskUtility.Continues(
                                    DebugPageTaskUtility.Continues(
                                        ActionToEnumerator(new Action(() => { go.net.StartHxMInfo(); }))
                                        ,
                                        Task.TaskWaitAppNetIsDone()
                                    )
                                    ,
                                    new Action(() => { go.hxmManagerInfo = new HunterMissionManageInfo(); go.ApplyHxMInfo(go.net.resHxMInfo); })
                                )
                                ,
                                new Action(() => { ChangeAllWidgetEnable(true); })
                            );

        StartCoroutine(task);
    }

    private void CallbackGetPlayerData(bool success)
    {
        ChangeAllWidgetEnable(true);
    }

    /// <summary>
    /// The id is text from the button parameter written by CreateDungeonDesign. Widgets are not
    /// disabled first, though CallbackResponse still re-enables them.
    /// </summary>
    private void OnResetMission(string dungeonId)
    {
        GlobalObject go = GlobalObject.instance;

        go.net.ReadyDebugJSON("huntermission/resetdungeon")
                .Use(false, true, false, false)
                .AddParam("dungeonId", int.Parse(dungeonId))
                .Run(CallbackResponse);
    }

    #endregion

    //--------------------------------

    protected override string DesignConverter(string source)
    {
        HunterMissionList missionList = GlobalObject.instance.hxmDungeonInfo.Find(missionType);
        source = source.Replace("#MISSION_LIST#", CreateListDesign(missionList));

        // Returned without passing through base.DesignConverter.
        return source;
    }

    private string CreateListDesign(HunterMissionList missionList)
    {
        string design = string.Empty;

        // Each mission block gets a trailing extra newline, and an empty list yields an empty
        // string.
        foreach (HunterMissionData missionData in missionList.dungeonList)
        {
            design += CreateDungeonDesign(missionData);
            design += "\n";
        }

        return design;
    }

    private string CreateDungeonDesign(HunterMissionData missionData)
    {
        string title = missionData.title;
        int id = missionData.id;

        if (string.IsNullOrEmpty(title))
        {
            title = "(No Title)";
        }

        // Each line is one comma-separated layout instruction; #TITLE# and #MISSION_ID# are
        // substituted below.
        string design
            = "\n"
            + "Layout,BeginHorizontal\n"
            + "Widget,Label,Width,400,Height,50,Text,#TITLE#\n"
            + "Layout,FlexibleSpace\n"
            + "Widget,Button,Width,100,Height,50,Text,ﾘｾｯﾄ,Callback,OnResetMission,Param,#MISSION_ID#\n"
            + "Layout,EndHorizontal\n"
            ;
        design = design.Replace("#TITLE#", title);
        design = design.Replace("#MISSION_ID#", id.ToString());

        return design;
    }
}
