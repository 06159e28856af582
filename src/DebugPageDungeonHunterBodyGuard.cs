/// <summary>
/// debugページの開き方はMenuDebugCategoryRoot.csを参照してください
/// オブジェクトのセットはSceneDebugMenu.csを参照してください
/// </summary>
public class DebugPageDungeonHunterBodyGuard : DebugPageDungeonHunterBase
{
    public override HunterMissionType missionType { get { return HunterMissionType.BodyGuard; } }

    /// <summary>
    /// Category text for the inherited reset-all and complete-all requests; the property above
    /// picks which mission list is drawn.
    /// </summary>
    public override string category { get { return "bodyguard"; } }
}
