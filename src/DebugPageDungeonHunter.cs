/*
 * Debug hub for hunter missions: buttons reset or complete every mission through debug requests,
 * and others open the four category pages set in the inspector. When either request answers,
 * CallbackResponse starts a chained coroutine. It waits for the network, requests fresh hunter
 * mission info, waits again, replaces hxmManagerInfo with a new instance filled from that reply,
 * and then re-enables the widgets that were switched off when the request went out.
 */
using DebugPageTaskUtil;
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// debugページの開き方はMenuDebugCategoryRoot.csを参照してください
/// オブジェクトのセットはSceneDebugMenu.csを参照してください
/// </summary>

public class DebugPageDungeonHunter : DebugPageBase
{
    /// <summary>
    /// Assigned in the inspector and handed unchanged to ChangePage by the OnOpen methods.
    /// </summary>
    [SerializeField] private DebugPageDungeonHunterSubdue pageSubdue = null;
    [SerializeField] private DebugPageDungeonHunterDefense pageDefense = null;
    [SerializeField] private DebugPageDungeonHunterBodyGuard pageBodyGuard = null;
    [SerializeField] private DebugPageDungeonHunterLimited pageLimited = null;

    #region Relay
    private void OnResetAll()
    {
        GlobalObject go = GlobalObject.instance;

        go.net.ReadyDebug("huntermission/reset")
                .Use(false,true,false,false)
                .Run(CallbackResponse);
        // Widgets stay off until the last step of CallbackResponse.
        ChangeAllWidgetEnable(false);
    }
    private void OnCompleteAll()
    {
        GlobalObject go = GlobalObject.instance;

        go.net.ReadyDebug("huntermission/complete")
                .Use(false,true,false,false)
                .Run(CallbackResponse);
        ChangeAllWidgetEnable(false);
    }

    private void CallbackResponse(ResBase res)
    {
        GlobalObject go = GlobalObject.instance;

        // Read from the innermost call outward: wait, start the info request, wait, apply the
        // reply, enable widgets; the first wait keeps StartHxMInfo from starting before the
        // network reports done.
        IEnumerator task = DebugPageTaskUtility.Continues(
                                DebugPageTaskUtility.Continues(
                                    DebugPageTaskUtility.Continues(
                                        DebugPageTaskUtility.Continues(
                                            Task.TaskWaitAppNetIsDone()
                                            ,
                                            new Action(() => { go.net.StartHxMInfo(); })
                                        )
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

    /// <summary>
    /// Re-enables the widgets whatever the success flag is.
    /// </summary>
    private void CallbackGetPlayerData(bool success)
    {
        ChangeAllWidgetEnable(true);
    }

    private void OnOpenSubdue()
    {
        ChangePage(pageSubdue);
    }

    private void OnOpenDefence()
    {
        ChangePage(pageDefense);
    }

    private void OnOpenBodyGuard()
    {
        ChangePage(pageBodyGuard);
    }
    private void OnOpenLimited()
    {
        ChangePage(pageLimited);
    }

    #endregion
}
