/// <summary>
/// 無効化機能メニュー.
/// </summary>
public class DebugPageDisableMenu : DebugPageBase
{
    /// <summary>ユニット図鑑を全て未登録にする.</summary>
    private void OnClearAllKnownUnits()
    {
        // Only the in-memory collection on playerInfo is cleared; no handler on this page calls
        // Save afterwards.
        GlobalObject.instance.playerInfo.knownIds.Clear();
    }

    /// <summary>お気に入りを全て解除する.</summary>
    private void OnClearAllFavoriteUnits()
    {
        // Same pattern for favourites here and for new-unit marks below.
        GlobalObject.instance.playerInfo.favoriteUnits.Clear();
    }

    /// <summary>新規ユニットを全て解除する.</summary>
    private void OnClearAllNewUnits()
    {
        GlobalObject.instance.playerInfo.newUnits.Clear();
    }
}
