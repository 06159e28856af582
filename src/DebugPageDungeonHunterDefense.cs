/// <summary>
/// debugページの開き方はMenuDebugCategoryRoot.csを参照してください
/// オブジェクトのセットはSceneDebugMenu.csを参照してください
/// </summary>
public class DebugPageDungeonHunterDefense : DebugPageDungeonHunterBase
{
    /// <summary>
    /// Chooses the Defense mission list for DesignConverter; the string below goes out with
    /// reset-all and complete-all.
    /// </summary>
    public override HunterMissionType missionType { get { return HunterMissionType.Defense; } }

    public override string category { get { return "defense"; } }
}
