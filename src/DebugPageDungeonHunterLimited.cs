/// <summary>
/// debugページの開き方はMenuDebugCategoryRoot.csを参照してください
/// オブジェクトのセットはSceneDebugMenu.csを参照してください
/// </summary>
public class DebugPageDungeonHunterLimited : DebugPageDungeonHunterBase
{
    /// <summary>
    /// Limited missions are drawn, and "limited" is the category sent by the inherited reset and
    /// complete buttons.
    /// </summary>
    public override HunterMissionType missionType { get { return HunterMissionType.Limited; } }

    public override string category { get { return "limited"; } }
}
