/*
 * Debug page that lists deck template packages as buttons and turns a chosen package into the
 * player's first team. DesignConverter copies a button XML fragment once per package in data,
 * filling in the package's name and list index. The button handler parses that index and adds each
 * of the package's units through the unit filter page. It then writes the first five new units
 * into deck 0, saves, and fetches player data again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// デッキテンプレートページ.
/// </summary>
public class DebugPageDeckTemplate : DebugPageBase
{
    /// <summary>ユニットのフィルターのアドレス.</summary>
    [SerializeField]
    private DebugPageUnitFilter pageUnitFilter;

    [SerializeField]
    private DebugPageDeckTemplateData data;
    
    // <summary>Xml展開.</summary>
    protected override string DesignConverter(string source)
    {
        // #BUTTON# を置換.
        {
            string buttonSource = string.Empty;
            string escpaedStart = Regex.Escape("#BUTTON_START#");
            string escpaedEnd = Regex.Escape("#BUTTON_END#");
            // @note Groupが欲しいので「(?:)」を一度挟む.
            string pattern = "(?:" + escpaedStart + ")(?<content>.*?)(?:" + escpaedEnd + ")";
            // Singleline lets . cross newlines, and the lazy .*? stops at the first end marker, so
            // the first START/END block supplies the template.
            Match match = Regex.Match(
                source,
                pattern,
                RegexOptions.Singleline);
            if (match.Groups["content"].Success)
            {   // Groupがあれば取る.
                buttonSource = match.Groups["content"].Value;
            }
            // Every marked block becomes the placeholder. With no block at all, the template stays
            // empty and the placeholder never appears.
            source = Regex.Replace(source, pattern, "#BUTTON_BLOCK_REPLACED#", RegexOptions.Singleline);

            string replaceBlock = string.Empty;
            if (data != null)
            {
                // Each package gives one copy of the template; for example, two packages give
                // buttons with PACKAGE_ID 0 and 1. With data unassigned, the block is replaced by
                // nothing.
                for (int i = 0; i < data.packages.Count; ++i)
                {   // 置き換え文章作成.
                    var packageData = data.packages[i];
                    var button = buttonSource;
                    button = button.Replace("#PACKAGE_NAME#", packageData.name);
                    button = button.Replace("#PACKAGE_ID#", i.ToString());
                    replaceBlock += (button + '\n');
                }
            }

            // 作成したXMLコードで置換.
            source = source.Replace("#BUTTON_BLOCK_REPLACED#", replaceBlock);
        }
        

        return base.DesignConverter(source);
    }

    /// <summary>
    /// 指定したデッキパッケージを作成する.
    /// </summary>
    /// <param name="param"></param>
    private void OnButton(string param)
    {
        // The parameter must be a decimal index into data.packages; int.Parse throws on anything
        // else.
        StartCoroutine(TaskMakeDeck(int.Parse(param)));
    }

    private IEnumerator TaskMakeDeck(int packagesId)
    {
        ChangeAllWidgetEnable(false);

        List<DebugPageDeckTemplateData.UnitInfo> units = data.packages[packagesId].units;
        var adds = new List<ResUnit>();
        foreach (var unit in units)
        {
            // Filled by the call: "success", and "resData" (the added ResUnit). A refused ID leaves it false.
            var hash = new Hashtable { { "success", false } };
            // Adds one unit per call with its lv, skill, ability and lpt. The first refusal stops
            // the loop, and units added before it stay added.
            yield return StartCoroutine(pageUnitFilter.TaskAddMultiUnits(new List<int> { unit.id }, unit.lv, unit.skill, unit.ability, unit.lpt, 1, hash));
            if ((bool)hash["success"])
            {
                adds.Add((ResUnit)hash["resData"]);
            }
            else
            {
                ChangeAllWidgetEnable(true);
                yield break;
            }
        }

        var go = GlobalObject.instance;
        var net = go.net;

        List<int[]> decks = new List<int[]>();
        foreach (var deck in go.playerInfo.deck)
        {
            decks.Add(deck.deck);
        }

        // Team 0 becomes the active team and its five slots take the numbers of the first five
        // added units, so a package needs at least five units.
        go.playerInfo.teamIndex = 0;
        decks[0][0] = adds[0].no;
        decks[0][1] = adds[1].no;
        decks[0][2] = adds[2].no;
        decks[0][3] = adds[3].no;
        decks[0][4] = adds[4].no;
        go.net.StartSaveDeck(go.playerInfo.teamIndex, decks.ToArray());
        go.playerInfo.Save();
        // Player data is reloaded only after the save request reports done.
        while (!net.isDone) { yield return null; }

        yield return TaskGetPlayerData(new Hashtable());


        ChangeAllWidgetEnable(true);
    }
}
