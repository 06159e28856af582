/*
 * Debug menu page whose four handlers each switch to one dungeon sub-page through the base class's
 * animated page change.
 */
using UnityEngine;

/// <summary>
/// ダンジョンメニュー画面.
/// </summary>
public class DebugPageDungeonMenu : DebugPageBase
{
    /// <summary>
    /// Each of these four fields must be set in the inspector, because ChangePage throws
    /// ArgumentNullException when its target page is null.
    /// </summary>
    [SerializeField]
    private DebugPageDungeonMissionNormal pageDungeonMissionNormal;

    [SerializeField]
    private DebugPageDungeonMissionHard pageDungeonMissionHard;

    [SerializeField]
    private DebugPageDungeonEvent pageDungeonEvent;

    [SerializeField]
    private DebugPageDungeonHunter pageDungeonHunter;

    /// <summary>ダンジョンミッション（ノーマル）画面に移動.</summary>
    private void OnOpenPageDungeonMissionNormal()
    {
        ChangePage(pageDungeonMissionNormal);
    }

    /// <summary>ダンジョンミッション（ハード）画面に移動.</summary>
    private void OnOpenPageDungeonMissionHard()
    {
        ChangePage(pageDungeonMissionHard);
    }

    /// <summary>ダンジョンイベント画面に移動.</summary>
    private void OnOpenPageDungeonEvent()
    {
        ChangePage(pageDungeonEvent);
    }

    /// <summary>ダンジョンハンター画面に移動.</summary>
    private void OnOpenPageDungeonHunter()
    {
        ChangePage(pageDungeonHunter);
    }
}
