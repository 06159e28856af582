/*
 * Builds a debug page that grants units to the player, either one chosen by ID or the whole result
 * list, with level, skill level, ability level, limited point and count taken from the arrow
 * dials. OnEnter wires the dials, the two battle toggles and the ID input validator, and layout
 * callbacks then change fields such as unitId, searchFilterMode and rareFilterMode before
 * redrawing the matching label. The focused ID drives a preview CUnit, which is created once, and
 * a description label; both are refreshed by UpdateUIInputId, which Update also calls whenever the
 * ID text changes. Grants run through the TaskAddMultiUnits coroutine, and OnGetAllUnits first
 * applies a 1000-unit cap and a two-press confirmation for 100 or more units. OnHackUnit hands an
 * ID to the DebugPageUnitHack page.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System;
using UnityEngine;


// Debugページのユニットフィルター
public partial class DebugPageUnitFilter : DebugPageBase
{
    // .unity の同オブジェクトのスクリプトte何かで指定
    [SerializeField]
    private DebugPageUnitHack pageUnitHack;
    /// <summary>
    /// Result list that OnSearch refills through UpdateUnits; switching the search mode empties it,
    /// and OnGetAllUnits turns it into the ID list and the grant total.
    /// </summary>
    private List<Unit> units = new List<Unit>();

    //  UI双方向接続オプション
    public enum ConnectLayer
    {
        /// <summary>
        /// Each value is a distinct power of two, so layers can be OR-ed together, e.g. Count |
        /// Level = 0x03.
        /// </summary>
        None            = 0x00,
        Count           = 0x01,
        Level           = 0x02,
        SkillLevel      = 0x04,
        AbilityLevel    = 0x08,
    };
    /// <summary>
    /// Holds the text from OnSubmitUnitName; storing it starts no search.
    /// </summary>
    private string searchName = string.Empty;
    // .unityのinspectorで指定
    [SerializeField]
    private DebugPageUtil.ArrowUI dialCount = new DebugPageUtil.ArrowUI();
    [SerializeField]
    private DebugPageUtil.ArrowUI dialLevel = new DebugPageUtil.ArrowUI();
    [SerializeField]
    private DebugPageUtil.ArrowUI dialSkillLevel = new DebugPageUtil.ArrowUI();
    [SerializeField]
    private DebugPageUtil.ArrowUI dialAbilityLevel = new DebugPageUtil.ArrowUI();
    [SerializeField]
    private DebugPageUtil.DialUI dialLimitedPoint = new DebugPageUtil.DialUI();
    //ユニット追加フィルタ用
    [SerializeField]
    private ButtonUI buttonBattle = new ButtonUI();
    [SerializeField]
    private ButtonUI buttonNotBattle = new ButtonUI();

    /// <summary>
    /// Focused unit ID, set by typing, submitting or stepping; TaskSearchUnitId wraps it into
    /// 0..4999 while stepping.
    /// </summary>
    private int unitId;
    [SerializeField]
    private CUnit unitPrefab;
    /// <summary>
    /// Preview instance, null until UpdateUIInputId first instantiates it from unitPrefab.
    /// </summary>
    private CUnit unit;

    [SerializeField]
    private DebugPageUtil.UIControlCenter controlCenter;

    private int page;
    /// <summary>
    /// Confirmation latch for bulk grants: armed on entering the page, after a successful grant and
    /// after a cap rejection; the first request of 100 or more units disarms it, so only a second
    /// press goes through.
    /// </summary>
    private bool safety;

    /// <summary>
    /// OnChangeUnitNameOptionRareFilter cycles All -&gt; Highest -&gt; Lowest -&gt; All.
    /// </summary>
    public enum RareFilterMode { All, Highest, Lowest }
    public enum SearchFilterMode { Name, Id }
    // [Debug]フィルターモード用
    private SearchFilterMode searchFilterMode;
    // [Debug]レアフィルターモード用
    private RareFilterMode rareFilterMode;

    /// <summary>
    /// Non-generic subclass marked Serializable so the bool-valued button can be set up in the
    /// inspector; TaskSearchUnitId reads its state.
    /// </summary>
    [System.Serializable]
    public class ButtonUI : DebugPageUtil.ButtonUI<bool> { }

    // .unitypageの値が変わったときによばれる
    protected override void OnEnter()
    {
        // Re-armed on every entry, so a confirmation left half-done on an earlier visit does not
        // carry over.
        safety = true;

        // UnityEditorのInspectorにて
        // イベント"PageLayoutWidget.SetValidatorAfterOnEnter"で定義するコールバック。
        // Start()でのPageLayoutWidgetの初期化が終わった後に呼ばれる
        // NGUIを使ってるときに有効

        //入力欄のバリデーションの設定
        PageLayoutWidget widget = pageLayout.GetWidget("InputId");
        // Layouts without an InputId widget skip the validator.
        if (widget != null)
        {
            UIInput input = widget.GetComponentInChildren<UIInput>();
            input.validator = ValidateInputId;
        }


        //数値表示矢印UIの初期化
        dialCount.Init(
            controlCenter, this,
            "Count", dialCount.dialEditor,
            "LabelCount",
            () => TaskChangeCount()
        );
        dialLevel.Init(
            controlCenter, this,
            "Level", dialLevel.dialEditor,
            "LabelLevel",
            () => TaskChangeLevel()
        );
        dialSkillLevel.Init(
            controlCenter, this,
            "SkillLevel", dialSkillLevel.dialEditor,
            "LabelSkillLevel",
            () => TaskChangeSkillLevel()
        );
        dialAbilityLevel.Init(
            controlCenter, this,
            "AbilityLevel", dialAbilityLevel.dialEditor,
            "LabelAbilityLevel",
            () => TaskChangeAbilityLevel()
        );
        // The limited point dial gets empty callbacks; its label is redrawn directly by
        // OnDeltaLimitedPointRank and OnDeltaLimitedPointValue.
        dialLimitedPoint.Init(
            controlCenter, this, dialLimitedPoint.dialEditor, "LabelLimitedPoint",
            () => { }, () => { }
        );
        // The first lambda flips the bool on each press; the second gives the caption, e.g. true
        // -> "戦闘OK".
        buttonBattle.Init(this, b => { return !b; }, b => { return b ? "戦闘OK" : "戦闘NG"; });
        buttonNotBattle.Init(this, b => { return !b; }, b => { return b ? "非戦OK" : "非戦NG"; });

        // In Id mode the preview and description are refreshed at once so they match unitId on
        // entry.
        if (searchFilterMode == SearchFilterMode.Id) UpdateUIInputId();
    }
    private void OnChangeBattleFilter() { buttonBattle.Invoke(); }
    private void OnChangeNotBattleFilter() { buttonNotBattle.Invoke(); }

    /// <summary>
    /// The TaskChange* coroutines end at once, so dial changes have no effect until a grant reads
    /// the dial values.
    /// </summary>
    private IEnumerator TaskChangeCount()
    {
        yield break;
    }

    private IEnumerator TaskChangeLevel()
    {
        yield break;
    }

    private IEnumerator TaskChangeSkillLevel()
    {
        yield break;
    }

    private IEnumerator TaskChangeAbilityLevel()
    {
        yield break;
    }

    private IEnumerator TaskChangeLimitedPoint()
    {
        yield break;
    }

    // searchfilter切り替え処理
    private void OnChangeFilterMode()
    {
        // Only two modes exist, so each call flips Id and Name.
        switch (searchFilterMode)
        {
            // 今の入力方式が Id なら NAME に Change
            case SearchFilterMode.Id:
                searchFilterMode = SearchFilterMode.Name;
                break;
            // 今の入力方式が NAME なら Id に Change
            case SearchFilterMode.Name:
                searchFilterMode = SearchFilterMode.Id;
                break;
        }
        // The old results came from the other mode, so they are dropped before the page is shown
        // again.
        units.Clear();
        ChangePage(this);
    }

    // rarefilter切り替え処理
    private void OnChangeUnitNameOptionRareFilter()
    {
        // Each call moves one step around the three-mode cycle, and the label is redrawn right
        // after.
        switch (rareFilterMode)
        {
                // allならhighestに
            case RareFilterMode.All:
                rareFilterMode = RareFilterMode.Highest;
                break;
                // highestならlowestに
            case RareFilterMode.Highest:
                rareFilterMode = RareFilterMode.Lowest;
                break;
                // lowestならallに
            case RareFilterMode.Lowest:
                rareFilterMode = RareFilterMode.All;
                break;
        }
        UpdateUIRareFilter();
    }

    // callback<CALLBACK=#MSG:#ACTION STR=OnDeltaCount CALLBACK>
    private void OnDeltaCount(string delta)
    {
        // The delta comes from the layout's callback parameter, e.g. "-10" or "1"; int.Parse
        // throws on non-numeric text.
        dialCount.dialEditor.ShiftValue(int.Parse(delta));
        UpdateUICount();
    }
    // callback<CALLBACK=#MSG:#ACTION STR=OnDeltaLevel CALLBACK>
    private void OnDeltaLevel(string delta)
    {
        dialLevel.dialEditor.ShiftValue(int.Parse(delta));
        UpdateUILevel();
    }
    // callback<CALLBACK=#MSG:#ACTION STR=OnDeltaSkillLevel CALLBACK>
    private void OnDeltaSkillLevel(string delta)
    {
        dialSkillLevel.dialEditor.ShiftValue(int.Parse(delta));
        UpdateUISkillLevel();
    }
    // callback<CALLBACK=#MSG:#ACTION STR=OnDeltaAbilityLevel CALLBACK>
    private void OnDeltaAbilityLevel(string delta)
    {
        dialAbilityLevel.dialEditor.ShiftValue(int.Parse(delta));
        UpdateUIAbilityLevel();
    }
    // callback<CALLBACK=#MSG:#ACTION STR=OnDeltaLimitedPointRank CALLBACK>
    private void OnDeltaLimitedPointRank(string delta)
    {
        // Limited point has two steppers, rank and value, and both redraw the same label.
        dialLimitedPoint.dialEditor.ShiftRank(int.Parse(delta));
        UpdateUILimitedPoint();
    }
    private void OnDeltaLimitedPointValue(string delta)
    {
        dialLimitedPoint.dialEditor.ShiftValue(int.Parse(delta));
        UpdateUILimitedPoint();
    }

    // searchfilterのnameを取得(日本語のやつ)
    private string GetSearchFilterModeName(SearchFilterMode mode)
    {
        // Gives the display caption; any value outside the enum shows "Not Impl".
        switch (mode)
        {
            case SearchFilterMode.Id:
                return "ID";
            case SearchFilterMode.Name:
                return "キャラ名";
            default:
                return "Not Impl";
        }
    }
    // rarefilterのnameを取得(日本語のやつ)
    private string GetRareFilterModeName(RareFilterMode mode)
    {
        switch (mode)
        {
            case RareFilterMode.All:
                return "全表示";
            case RareFilterMode.Highest:
                return "最高レアのみ";
            case RareFilterMode.Lowest:
                return "最低レアのみ";
            default:
                return "Not Impl";
        }
    }


    // nameによるマッチングの為の入力欄SUBMITされた時の処理(入力確定時、戻る所で呼ばれる)
    void OnSubmitUnitName(string unitName)
    {
        searchName = unitName;
    }
    // idによる個別指定の為の入力欄SUBMITされた時の処理(入力確定時、戻る所で呼ばれる)
    void OnSubmitId(string id)
    {
        // Passes 0 as the fallback, then syncs the preview, the description and the input text.
        unitId = ParseUtil.Int.SafeParse(id, 0);
        UpdateUIInputId();
    }
    // idを入力用のUIを±10,±1しした時の処理
    void OnDeltaId(string delta)
    {
        // Moves the ID by the full delta first; the search then steps one at a time in that
        // direction, e.g. ID 10 with "+10" starts searching at 20.
        int deltaV = ParseUtil.Int.SafeParse(delta, 0);
        unitId += deltaV;
        StartCoroutine(TaskSearchUnitId(deltaV));
    }

    // 表示UI更新
    public override void UpdateUI()
    {
        // Redraws every dial label and the rare filter; the focused-unit display is refreshed
        // separately by UpdateUIInputId.
        base.UpdateUI();
        UpdateUIRareFilter();
        UpdateUILevel();
        UpdateUICount();
        UpdateUISkillLevel();
        UpdateUIAbilityLevel();
        UpdateUILimitedPoint();
    }

    // RareFilterのUI更新
    private void UpdateUIRareFilter()
    {
        PageLayoutWidget widget = pageLayout.GetWidget("UnitNameOptionRareFilter");
        // Skipped when the layout has no rare filter widget.
        if (widget != null) widget.GetComponentInChildren<UILabel>().text = GetRareFilterModeName(rareFilterMode);
    }
    private void UpdateUILevel()
    {
        // TryFindWidget fills widget through ref, and the label then shows the dial's
        // GetSafeValue.
        PageLayoutWidget widget = null; TryFindWidget(ref widget, "LabelLevel");
        widget.GetComponentInChildren<UILabel>().text = dialLevel.dialEditor.GetSafeValue().ToString();
    }
    private void UpdateUISkillLevel()
    {
        PageLayoutWidget widget = null; TryFindWidget(ref widget, "LabelSkillLevel");
        widget.GetComponentInChildren<UILabel>().text = dialSkillLevel.dialEditor.GetSafeValue().ToString();
    }
    private void UpdateUIAbilityLevel()
    {
        PageLayoutWidget widget = null; TryFindWidget(ref widget, "LabelAbilityLevel");
        widget.GetComponentInChildren<UILabel>().text = dialAbilityLevel.dialEditor.GetSafeValue().ToString();
    }
    private void UpdateUILimitedPoint()
    {
        PageLayoutWidget widget = null; TryFindWidget(ref widget, "LabelLimitedPoint");
        // Unlike the other dials, this label uses the editor's own NGUI string instead of a single
        // number.
        widget.GetComponentInChildren<UILabel>().text = dialLimitedPoint.dialEditor.ToNGUIString();
    }
    private void UpdateUICount()
    {
        PageLayoutWidget widget = null; TryFindWidget(ref widget, "LabelCount");
        widget.GetComponentInChildren<UILabel>().text = dialCount.dialEditor.GetSafeValue().ToString();
    }

    // input id を元に ユニットをパーソンとさがす
    private IEnumerator TaskSearchUnitId(int delta)
    {
        GlobalObject go = GlobalObject.instance;
        // Reduced to -1, 0 or +1 so each step moves by one ID whatever the button size; 0 skips
        // the loop.
        delta = Math.Sign(delta);
        while (delta != 0)
        {
            // Only IDs in unitIdList can end the search: ID 0, or a unit matching an active toggle
            // (battle-capable with buttonBattle on, not battle-capable with buttonNotBattle on).
            // With both toggles off, only ID 0 stops it.
            bool validId = go.unitIdList.Contains(unitId);
            bool keepSearch = true;
            if (validId)
            {
                Unit unit = go.units[unitId];
                if( unitId == 0 ) keepSearch = false;
                if( (buttonBattle.state) && CanBattle(unit)) keepSearch = false;
                if( (buttonNotBattle.state) && !CanBattle(unit)) keepSearch = false;
            }
            if (!keepSearch) break;

            unitId += delta;
            UpdateUIInputId();
            // One step per frame, so the input field visibly counts through the IDs.
            yield return null;

            // Wraps the range, e.g. stepping down from 0 gives -1, which becomes 4999.
            if (unitId < 0) unitId = 4999;
            else if (5000 <= unitId) unitId = 0;
        }
        // Final redraw for the ID where the search stopped.
        UpdateUIInputId();
    }

    // inputiduiを更新 ユニット更新されたときにもこれをよばないといけない
    private void UpdateUIInputId()
    {
        // cuが nullならInstantiateする
        if (unit == null)
        {
            // Created once, set to this page's layer, placed beside the UnitFace widget and offset
            // by (50, -50, 0) from its local position.
            unit = Instantiate(unitPrefab) as CUnit;
            GameObjectExtension.SetLayerRecursively(unit.gameObject, this.gameObject.layer);
            PageLayoutWidget cuBasePos = pageLayout.GetWidget("UnitFace");
            unit.transform.parent = cuBasePos.transform.parent;
            unit.transform.localScale = Vector3.one;
            unit.transform.localPosition = cuBasePos.transform.localPosition + new Vector3(50, -50, 0);
        }
        // cuを更新
        if (unit != null)
            unit.charaType = unitId;

        //unitlabelのdescを更新
        GlobalObject go = GlobalObject.instance;
        // The verbatim @"\n" literals pass a backslash and an n to the label, not a newline
        // character.
        UILabel unitLabel = GetCachedLabel("LabelFocusUnitDesc");
        if (go.unitIdList.Contains(unitId))
        {
            // Unit data is looked up only for IDs in unitIdList; any other ID shows "(NO DATA)".
            Unit unitData = null; unitData = go.units[unitId];
            unitLabel.text =
                "ID:" + unitData.id + @"\n" +
                unitData.nameJP + " ☆" + unitData.rare + @"\n" +
                unitData.name2 + @"\n" +
                "maxLV" + unitData.maxLevel;
        }
        else
        {
            unitLabel.text = "(NO DATA)";
        }

        // The input text is written last, so it always matches the final unitId.
        UIInput inputId = GetIdInput();
        if (inputId != null)
            inputId.text = unitId.ToString();
    }

    // 検索ボタン
    private void OnSearch()
    {
        // Refills units from the current filters, then shows the page again.
        UpdateUnits();
        ChangePage(this);
    }

    // システムidガチャチケボタンを押した時の処理
    void OnGetUnit(string id)
    {
        // Sends a one-ID list with the current dial values; TaskAddMultiUnits clamps them per
        // unit.
        int unitId = int.Parse(id);
        StartCoroutine(TaskAddMultiUnits(
            new List<int>() { unitId },
            dialLevel.dialEditor.GetSafeValue(),
            dialSkillLevel.dialEditor.GetSafeValue(),
            dialAbilityLevel.dialEditor.GetSafeValue(),
            dialLimitedPoint.dialEditor.GetSafeValue(),
            dialCount.dialEditor.GetSafeValue()
        ));
    }
    // 入力idのユニットを入手する
    void OnGetUnitCurrent()
    {
        // Grants the focused ID through the same path as the per-ID button.
        OnGetUnit(unitId.ToString());
    }
    // idを入力しハックモードとして入る
    void OnHackUnit(string id)
    {
        // Init runs before ChangePage so the hack page knows the unit and can return here.
        int unitId = int.Parse(id);
        pageUnitHack.Init(this, unitId);
        ChangePage(pageUnitHack);
    }

    // ユニットのリストからidのリストを切り出す
    private List<int> GetUnitIdsFromUnits()
    {
        // ConvertAll keeps the list order and any duplicates.
        return units.ConvertAll(x => { return x.id; });
    }

    // ユニットを入手する
    public IEnumerator TaskAddMultiUnits(List<int> unitIds, int unitLevel, int unitSkillLevel, int unitAbilityLevel, int limitedPoint, int unitCount, Hashtable hash = null)
    {
        // Checks each ID before any request is made, so one missing ID cancels the whole batch.
        // Level is clamped to maxLevel, ability level to abilityCount, and skill level to the
        // skill's maxLevel, or 0 without a skill entry; limited point is not clamped. Each ID is
        // repeated unitCount times, e.g. 3 IDs with count 2 give 6 entries.
        GlobalObject go = GlobalObject.instance;
        UILabel label = GetMessageLabel();
        // Widgets stay disabled while this runs; each exit path enables them again.
        ChangeAllWidgetEnable(false);

        List<DebugPageTaskUtil.Task.UnitData> unitDatas = new List<DebugPageTaskUtil.Task.UnitData>();
        foreach (int uid in unitIds)
        {
            if (!go.units.ContainsKey(uid))
            {
                ChangeAllWidgetEnable(true);
                label.text = "ID:" + uid + "は存在しません";
                yield break;
            }
            Unit unit = go.units[uid];

            int level = Mathf.Min(unit.maxLevel, unitLevel);
            int alevel = Mathf.Min(unit.abilityCount, unitAbilityLevel); ;
            int slevel = 0;
            if (go.skills.ContainsKey(unit.skillId))
                slevel = Mathf.Min(go.skills[unit.skillId].maxLevel, unitSkillLevel);

            for (int i = 0; i < unitCount; ++i)
            {
                unitDatas.Add(
                    new DebugPageTaskUtil.Task.UnitData(
                        unit.id, level, slevel, alevel, limitedPoint
                    )
                );
            }
        }
        // Taken before the request so the result message can show the change in member count.
        int oldUnitCount = go.playerInfo.members.Count;
        DebugPageTaskUtil.AsyncTask<bool> task = DebugPageTaskUtil.Task.CreateAsyncTaskAddMultiUnits(unitDatas, hash);
        // Starts the request coroutine, then polls isDone once per frame.
        StartCoroutine(task.taskCreator());
        label.text = "通信中...";
        while (!task.isDone)
        {
            yield return null;
        }
        // A non-empty error ends the run with a red message and no count report.
        if (!string.IsNullOrEmpty(task.error))
        {
            ChangeAllWidgetEnable(true);
            label.text = "[ff0000]NET ERR";
            yield break;
        }
        ChangeAllWidgetEnable(true);
        int newUnitCount = go.playerInfo.members.Count;
        label.text = "完了.ﾕﾆｯﾄ数:\n" + oldUnitCount + " -> " + newUnitCount;
        // Re-arms the latch so the next bulk request of 100 or more needs confirming again.
        this.safety = true;
    }

    // 確認後に すべてのユニットを入手する
    void OnGetAllUnits()
    {
        // addCount is the result size times the count dial, e.g. 40 units x 3 = 120.
        GlobalObject go = GlobalObject.instance;
        int oldUnitCount = go.playerInfo.members.Count;
        int addCount = units.Count * dialCount.dialEditor.GetSafeValue();
        // Rejects outright when the player would reach 1000 or more units, and re-arms the latch.
        if ((addCount + oldUnitCount) >= 1000)
        {
            safety = true;
            string msg = "所持ユニットが1000体以上(" + (addCount + oldUnitCount) + ")" +
                "になるため、操作を無視しました";
            msg = "[ff0000]" + StringExtensions.ToMultiline(msg, 17);
            GetMessageLabel().text = msg;
            return;
        }
        // With 100 or more units and the latch armed, this press only disarms it and warns; the
        // next press passes this check and starts the grant.
        if (addCount >= 100 && safety)
        {
            safety = false;
            string msg = "100体以上(" + addCount + ")のユニットを入手しようと" +
                "しています。本当にこの操作を行う場合、もういちど" +
                "押してください";
            msg = "[ffff00]" + StringExtensions.ToMultiline(msg, 17);
            GetMessageLabel().text = msg;
            return;
        }
        StartCoroutine(TaskAddMultiUnits(
            GetUnitIdsFromUnits(),
            dialLevel.dialEditor.GetSafeValue(),
            dialSkillLevel.dialEditor.GetSafeValue(),
            dialAbilityLevel.dialEditor.GetSafeValue(),
            dialLimitedPoint.dialEditor.GetSafeValue(),
            dialCount.dialEditor.GetSafeValue()
        ));
    }

    // 戦闘ができるか
	private bool CanBattle(Unit unit) { return unit.CanBattle; }

    // メッセージ欄のUILabel
    private UILabel GetMessageLabel()
    {
        return GetCachedLabel("Message");
    }
    // ID入力欄のUIInput
    private UIInput GetIdInput()
    {
        return GetCachedInput("InputId");
    }
    // ハンドルネームを指定したらUILabel探してくれる(PageLayoutどうこうの仕様 気にしなくていい)
    private UILabel FindLabel(string handleName)
    {
        // Returns null when the layout has no widget with that handle.
        PageLayoutWidget widget = pageLayout.GetWidget(handleName);
        if (widget == null)
            return null;

        return widget.GetComponentInChildren<UILabel>();
    }
    // ハンドルネームを指定したらUIInput探してくれる(PageLayoutどうこうの仕様 気にしなくていい)
    private UIInput FindInput(string handleName)
    {
        PageLayoutWidget widget = pageLayout.GetWidget(handleName);
        if (widget == null)
            return null;

        return widget.GetComponentInChildren<UIInput>();
    }

    // 一度探したUILabelはdictionaryに詰めて、次からはdictionaryからとってくる
    private Dictionary<string, UILabel> cachedLabel = new Dictionary<string, UILabel>();
    // 一度探したUIInputはdictionaryに詰めて、次からはdictionaryからとってくる
    private Dictionary<string, UIInput> cachedInput = new Dictionary<string, UIInput>();

    // キャッシュ使う探索処理
    private UILabel GetCachedLabel(string handleName)
    {
        // Unity's Object truth test is false for a destroyed object as well as null, so a stale or
        // null cache entry is looked up again and replaced.
        if (cachedLabel.ContainsKey(handleName))
        {
            UILabel label = cachedLabel[handleName];
            if (label)
                return label;

            cachedLabel[handleName] = FindLabel(handleName);
            return cachedLabel[handleName];
        }

        cachedLabel[handleName] = FindLabel(handleName);
        return cachedLabel[handleName];
    }
    // キャッシュ使う探索処理
    private UIInput GetCachedInput(string handleName)
    {
        // Same caching rule as GetCachedLabel, for UIInput.
        if (cachedInput.ContainsKey(handleName))
        {
            UIInput input = cachedInput[handleName];
            if (input)
                return input;

            cachedInput[handleName] = FindInput(handleName);
            return cachedInput[handleName];
        }

        cachedInput[handleName] = FindInput(handleName);
        return cachedInput[handleName];
    }

    // idが書き変わったときに更新するためのキャッシュ
    private string lastIdText = string.Empty;
    // 現在のUIのidを常に監視してなんか変わったらinspectorのidの値をそれにする。
    void Update()
    {
        // Runs only while the page is open and in Id mode. Text that does not parse still updates
        // lastIdText, so it is not parsed again until it changes.
        if (!isOpen) return;
        switch (searchFilterMode)
        {
            // 今の入力方式が Id のとき
            case SearchFilterMode.Id:
                UIInput inputId = GetIdInput();
                if (inputId == null) return;
                if (inputId.text != lastIdText)
                {
                    lastIdText = inputId.text;
                    int? inputIdValue = ParseUtil.Int.TryParse(lastIdText);
                    if (inputIdValue != null)
                    {
                        unitId = (int)inputIdValue;
                        UpdateUIInputId();
                    }
                }
                break;
        }
    }
}
