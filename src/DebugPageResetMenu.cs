/*
 * Fills the #STAGE_CLEAR_INFO# placeholder in the reset-menu layout with one label row per line of
 * the serialised stage-clear data. Each reset handler passes straight to a single ResetCenter
 * call.
 */
using UnityEngine;
using LitJson;
using System;

public class DebugPageResetMenu : DebugPageBase
{
	protected override string DesignConverter(string source)
	{
        var go = GlobalObject.instance;

        var jsonText = JsonMapper.ToJson(go.playerInfo.stageClearInfos);
        // "}," must be replaced before ",". For example, [{"a":1},{"a":2}] becomes ［{"a":1}，
        // \n{"a":2}］\n, which splits into three lines, the last one empty. Full-width commas keep
        // ASCII commas out of the comma-separated row.
        jsonText = jsonText.Replace("[", "［");
        jsonText = jsonText.Replace("]", "］\n");
        jsonText = jsonText.Replace("},", "},  \n");
        jsonText = jsonText.Replace(",", "，");

        var lines = jsonText.Split(new string[] { "\n" }, StringSplitOptions.None);
        var widgetLines = string.Empty;
        // Each line, including the empty one after the final ］, becomes a label 400 wide and 16
        // high.
        foreach (var line in lines) widgetLines += @"Widget,Label,Text," + line + @",Width,400,Height,16" + "\n";

        source = source.Replace(@"#STAGE_CLEAR_INFO#", widgetLines);

		return source;
	}

    void OnResetFavoriteUnits()
    {
        ResetCenter.ResetFavoriteUnits();
    }
    void OnResetFavoriteFriends()
    {
        ResetCenter.ResetFavoriteFriends();
    }
    
    void OnResetNewUnits()
    {
        ResetCenter.ResetNewunits();
    }

    void OnResetKnownUnits()
    {
        ResetCenter.ResetKnownIds();
    }

    void OnResetDownload()
    {
        ResetCenter.ResetDownload();
    }

    void OnResetBattleMilestone()
    {
        ResetCenter.ResetBattleMilestone();
    }

    void OnResetStageClearInfo()
    {
        ResetCenter.ResetStageClearInfo();
    }

    void OnResetAccout()
	{
        ResetCenter.ResetAccount();
	}

	void OnResetAll()
	{
        ResetCenter.ResetAll();
	}

    void OnResetPlayerInfo()
    {
        ResetCenter.ResetPlayerInfo();
    }

}
