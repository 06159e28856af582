/// <summary>
/// debugページの開き方はMenuDebugCategoryRoot.csを参照してください
/// オブジェクトのセットはSceneDebugMenu.csを参照してください
/// </summary>
public class DebugPageDungeonHunterSubdue : DebugPageDungeonHunterBase
{
    public override HunterMissionType missionType { get { return HunterMissionType.Subdue; } }

    /// <summary>
    /// Sent as the category parameter of the inherited reset-all and complete-all requests,
    /// alongside the Subdue list.
    /// </summary>
    public override string category { get { return "subdue"; } }
}
