/*
 * Provides a debug page that edits the ability IDs of one unit in place in the global unit table.
 * One of two Init overloads sets unitId and records the page that opened it, so OnReturn can go
 * back there. DesignConverter repeats the ABILITY_BLOCK template once per ability slot, OnEnter
 * disables the arrows for empty slots, and UpdateUI writes each slot's ID and name. An arrow press
 * shifts an ID and sets isValidating; Update then keeps moving that ID, one step per frame in the
 * pressed direction, until it lands on an existing ability.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

// こっちはユニットPrefabの編集用
public class DebugPageUnitHack : DebugPageBase
{
    /// <summary>
    /// Key into go.units; every method here assumes it exists there.
    /// </summary>
    int unitId;

    /// <summary>
    /// Set by OnChangeAbilityId and cleared by Update once the slot holds an existing ability ID.
    /// </summary>
    bool isValidating;
    int validatingIndex;
    int validatingDelta;

    // .unity の同オブジェクトのスクリプトte何かで指定(使われない?)
    DebugPageUnitEdit pageUnitEdit;
    // .unity の同オブジェクトのスクリプトte何かで指定(使われるよ)
    DebugPageUnitFilter pageUnitFilter;

    /// <summary>
    /// Each overload clears the other page reference, so OnReturn goes back to the page that called
    /// Init.
    /// </summary>
    public void Init(DebugPageUnitEdit unitEdit, int unitId)
    {
        this.unitId = unitId;
        this.pageUnitFilter = null;
        this.pageUnitEdit = unitEdit;
    }
    public void Init(DebugPageUnitFilter unitFilter, int unitId)
    {
        this.unitId = unitId;
        this.pageUnitFilter = unitFilter;
        this.pageUnitEdit = null;
    }

    // cs.PageLayoutの仕様 気にしなくていい
    protected override string DesignConverter(string source)
    {
        GlobalObject go = GlobalObject.instance;
        string ability_block = string.Empty;
        string ability_block_replaced = string.Empty;

        // 下2行 詳細はDebugPageUtilの説明に書きます
        // <SINFO=UNITDATA:DESCRIPTION>
        ability_block = DebugPageUtil.ExtractBlock(ref source, "ABILITY_BLOCK");
        {
            int ability_index = 0;
            // Expands the block once per slot, replacing #ABILITY_INDEX# with 0, 1, ... and
            // #ABILITY_ID# with the slot's current ID.
            foreach( int abilityId in go.units[unitId].abilityID )
            {
                string str = ability_block;
                str = str.Replace("#ABILITY_INDEX#", ability_index.ToString());
                str = str.Replace("#ABILITY_ID#", abilityId.ToString());
                ability_block_replaced += str;
                ++ability_index;
            }
        }
        source = source.Replace("#ABILITY_BLOCK_REPLACED#", ability_block_replaced);
        var unit = go.units[unitId];
        // The header shows the name and rarity, e.g. "Name ☆5".
        source = source.Replace("#UNIT_DESC#", unit.GetName() + " ☆" + unit.rare);
        // </SINFO=UNITDATA:DESCRIPTION>
        return source;
    }
    // UIからのコールバック 値の変更を行うのはここ
    void OnChangeAbilityId(string info)
    {
        // The callback parameter holds the slot index and a delta separated by a space, e.g. "2
        // -1"; the ID is shifted at once and Update corrects it.
        string[] commands = info.Split(' ');
        int index = int.Parse(commands[0]);
        int delta = int.Parse(commands[1]);
        GlobalObject go = GlobalObject.instance;
        go.units[unitId].abilityID[index] += delta;
        isValidating = true;
        validatingDelta = Math.Sign(delta);
        validatingIndex = index;
        UpdateUI();
    }
    // input変更からの呼び出しはここが更新地点
    void OnSubmitAbilityId(GameObject input)
    {
        GlobalObject go = GlobalObject.instance;
        PageLayoutWidget widget = input.GetComponent<PageLayoutWidget>();
        // 矢印ボタンのインデクス取得
        int index = int.Parse( widget.widget.extentions.Find(ext => ext.key == "Index").value );
        // 入力値取得
        int value = ParseUtil.Int.SafeParse(widget.widget.callbackParam, go.units[unitId].abilityID[index]);

        // SafeParse falls back to the slot's current ID, so unparsable input leaves the slot
        // unchanged.
        go.units[unitId].abilityID[index] = value;
        UpdateUI();
    }

    // ページに入ったので、UI更新を行う(消したら多分動かない)
    protected override void OnEnter()
    {
        GlobalObject go = GlobalObject.instance;
        PageLayoutWidget[] widgets = pageLayout.GetAllWidget();
        Unit unit = go.units[unitId];

        // Matches arrow buttons whose callback parameter starts with "index ", and disables them
        // while that slot's ID is 0.
        for (int ability_index = 0; ability_index < unit.abilityID.Length; ++ability_index)
        {
            PageLayoutWidget[] targets = ArrayExtention.FindAll<PageLayoutWidget>(widgets, w =>
                (
                    w.widget.widgetMode == PageLayout.WidgetMode.Button &&
                    w.widget.callback == "OnChangeAbilityId" &&
                    w.widget.callbackParam.StartsWith(ability_index.ToString() + " ")
                )
            );
            foreach (var target in targets)
            {
                var button = target.GetComponent<UIButton>();
                button.isEnabled = (unit.abilityID[ability_index] == 0) ? false : true;
            }
        }
    }

    // ページのUI更新 ※PageLayoutの仕様に大きく依存しているため学ばないといけません
    public override void UpdateUI()
    {
        GlobalObject go = GlobalObject.instance;
        Unit unit = go.units[unitId];

        for (int i = 0; i < unit.abilityID.Length; ++i)
        {
            PageLayoutWidget inputAbilityName = pageLayout.GetWidget("Ability" + i + "Name");
            PageLayoutWidget inputAbilityId = pageLayout.GetWidget("InputAbilityId" + i);
            int abid = unit.abilityID[i];

            inputAbilityId.GetComponentInChildren<UILabel>().text = abid.ToString();

            string infoStr = "アビ" + i + ":";
            // IDs above 0 found in abilitySkills show their name, 0 shows "(なし)", and anything
            // else shows a red NOT FOUND.
            if (go.abilitySkills.ContainsKey(abid) && abid > 0)
            {
                infoStr += go.abilitySkills[abid].nameJP;
            }
            else if (abid == 0)
            {
                infoStr += "(なし)";
            }
            else
            {
                infoStr += "[ff0000]NOT FOUND";
            }
            inputAbilityName.GetComponentInChildren<UILabel>().text = infoStr;
        }
    }

    // ひとつ戻るボタンを押したら何が起こるか記載
    protected override void OnReturn()
    {
        // Returns to the filter page first, then the edit page, and otherwise uses the default
        // return.
        if (pageUnitFilter != null)
        {
            ChangePage(pageUnitFilter);
        }
        else if (pageUnitEdit != null)
        {
            ChangePage(pageUnitEdit);
        }
        else base.OnReturn();
    }
    // Hackのページ間の動的更新 allvalueについて
    void Update()
    {
        if (!isValidating) return;
        GlobalObject go = GlobalObject.instance;
        Unit unit = go.units[unitId];
        int currentAbilityId = unit.abilityID[validatingIndex];
        int allCount = 1;
        List<AbilitySkill> abSkill = new List<AbilitySkill>();
        foreach (var i in go.abilitySkills)
        {
            abSkill.Add(i.Value);
        }
        // The ID is wrapped into 1..allCount, e.g. with allCount 50, 51 -> 1 and 0 -> 50.
        allCount = ListExtention.FindBestPriority<int, AbilitySkill>( abSkill, abis => abis.id, true);
        currentAbilityId -= 1;
        currentAbilityId = (currentAbilityId + allCount) % allCount;
        currentAbilityId += 1;
        // An existing ID ends validation; otherwise the ID moves one more step and is checked
        // again next frame.
        if (go.abilitySkills.ContainsKey(currentAbilityId) && currentAbilityId != 0)
        {
            isValidating = false;
            go.units[unitId].abilityID[validatingIndex] = currentAbilityId;
            UpdateUI();
        }
        else
        {
            currentAbilityId += validatingDelta;
            go.units[unitId].abilityID[validatingIndex] = currentAbilityId;
            UpdateUI();
        }
    }

    // デバッグ用
    [ContextMenu("Test Open")]
    void TestOpen()
	{
		// ContextMenu lets this be run from the component's inspector menu.
		ChangePage (this);
	}
}
