/*
 * Debug page for creating units and browsing owned ones, with two states. In Main, buttons adjust
 * unitID, unitLevel and unitCount, and UpdateUIMain clamps and shows them with a preview model.
 * Create and the two-press delete-all start coroutines that disable widgets while waiting on
 * network tasks. OnOpenList switches to List, refreshes pageList.cacheMembers by no, and builds
 * comma-separated layout text for the current page. TaskOpenList then applies that text, and
 * UpdateUIList fills rows by handle. OnReturn goes from List back to Main, or leaves the page from
 * Main, and UpdateUI dispatches on state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DebugPageUnitMaker : DebugPageBase
{
    private enum State
    {
        Main, List,
    }

    private enum SafetyMode
    {
        None, DeleteAll,
    }

    [SerializeField]
    private CUnit unitPrefab;

    /// <summary>
    /// Picks the UpdateUI branch and decides what OnReturn does.
    /// </summary>
    private State state = State.Main;
    /// <summary>
    /// Preview model for Main, created once in UpdateUIMain and reused by changing its charaType.
    /// </summary>
    private CUnit unit;
    /// <summary>
    /// Every other button resets this to None, so pressing anything else cancels an armed
    /// delete-all.
    /// </summary>
    private SafetyMode safety;

    /// <summary>
    /// Validate inside UpdateUIMain keeps unitID in 0 to 4999 and unitLevel in 1 to 99.
    /// OnDeltaCount keeps unitCount in 1 to 99.
    /// </summary>
    private int unitID = 0;
    private int unitLevel = 1;
    private int unitCount = 1;

    [Serializable]
    public class PageList
    {
        public int page;
        /// <summary>
        /// Divisor in GetPageCount, so it must be nonzero.
        /// </summary>
        public int unitsPerPage = 20;
        public List<MemberInfo> cacheMembers = new List<MemberInfo>();
    }

    public PageList pageList;

    public DebugPageUnitEdit pageUnitEdit;

    private void OnAddLv1()
    {
        safety = SafetyMode.None;
        // Left unclamped here; the Validate call inside UpdateUI corrects it. For example, 95 + 10
        // = 105 is shown as 99.
        ++unitLevel;
        UpdateUI();
    }

    private void OnSubLv1()
    {
        safety = SafetyMode.None;
        --unitLevel;
        UpdateUI();
    }

    private void OnAddLv10()
    {
        safety = SafetyMode.None;
        unitLevel += 10;
        UpdateUI();
    }

    private void OnSubLv10()
    {
        safety = SafetyMode.None;
        unitLevel -= 10;
        UpdateUI();
    }

    private void OnAddID1()
    {
        safety = SafetyMode.None;
        // Out-of-range IDs are clamped by Validate during UpdateUI, e.g. -1 becomes 0.
        ++unitID;
        UpdateUI();
    }

    private void OnSubID1()
    {
        safety = SafetyMode.None;
        --unitID;
        UpdateUI();
    }

    private void OnAddID10()
    {
        safety = SafetyMode.None;
        unitID += 10;
        UpdateUI();
    }

    private void OnSubID10()
    {
        safety = SafetyMode.None;
        unitID -= 10;
        UpdateUI();
    }

    private void OnDeltaCount(string number)
    {
        safety = SafetyMode.None;
        // The string is parsed as a signed int, so "-10" from a count of 5 gives -5, which is
        // clamped to 1. int.Parse throws on text that is not a number.
        unitCount += int.Parse(number);
        unitCount = Mathf.Clamp(unitCount, 1, 99);
        UpdateUI();
    }

    private void OnPageNext()
    {
        ++pageList.page;
        // Wraps like the list page; with 3 pages, page 2 moves to 0.
        pageList.page = (pageList.page + GetPageCount()) % GetPageCount();
        pageMoveDirection = -Vector2.right;

        ChangeAllWidgetEnable(false);
        // The list layout is regenerated for the new page instead of calling ChangePage.
        OnOpenList();
    }

    private void OnPagePrev()
    {
        --pageList.page;
        pageList.page = (pageList.page + GetPageCount()) % GetPageCount();
        pageMoveDirection = Vector2.right;

        ChangeAllWidgetEnable(false);
        OnOpenList();
    }

    private void OnOpenUnit(string unitNo)
    {
        // The Param field in the list layout carries the member no as text.
        pageUnitEdit.no = int.Parse(unitNo);
        ChangePage(pageUnitEdit);
    }

    private IEnumerator TaskOpenUnit(string source)
    {
        // Waits for the layout to apply before UpdateUI looks up widgets in it.
        yield return StartCoroutine(TaskChangePageSelf(source));
        UpdateUI();
    }

    protected override void OnReturn()
    {
        safety = SafetyMode.None;
        // From List, returns to Main by rebuilding this page; from Main, leaves through the base
        // behaviour.
        switch (state)
        {
            case State.Main:
                state = State.Main;
                base.OnReturn();
                break;

            case State.List:
                state = State.Main;
                ChangePage(this);
                break;
        }
    }

    private bool IsValidUnitInPage(int index)
    {
        // Callers pass the list position, not a member no.
        return (pageList.unitsPerPage * pageList.page <= index) && (index < pageList.unitsPerPage * (pageList.page + 1));
    }

    private int GetPageCount()
    {
        // Ceiling division; an empty list still reports 1 page, so the page modulo never divides
        // by zero.
        int pageCount = (pageList.cacheMembers.Count / pageList.unitsPerPage) + (pageList.cacheMembers.Count % pageList.unitsPerPage == 0 ? 0 : 1);
        return Mathf.Max(pageCount, 1);
    }

    private void ReflechCache(bool force)
    {
        GlobalObject go = GlobalObject.instance;
        if (go.playerInfo.members.Count == pageList.cacheMembers.Count && !force)
        {
            return;
        }

        pageList.cacheMembers.Clear();
        // Unlike the filtered list page, every owned member is cached.
        foreach (MemberInfo m in go.playerInfo.members.Values)
        {
            pageList.cacheMembers.Add(m);
        }

        pageList.cacheMembers.Sort((x, y) => x.no - y.no);
        // Clamps the page when fewer members leave fewer pages.
        pageList.page = Mathf.Min(pageList.page, GetPageCount() - 1);
    }

    private void OnOpenList()
    {
        // Set before the layout is applied so the UpdateUI after it runs UpdateUIList.
        state = State.List;

        ReflechCache(true);

        // Each line is one layout command with comma-separated fields. The face, unit and desc
        // handles carry the member no so UpdateUIList can find each row.
        string source = "Default,Target,UnitMaker";

        source += "\nLayout,BeginHorizontal";
        source += "\nLayout,Space,20";
        source += "\nLayout,BeginVertical,Width,600";

        source += "\nLayout,Space,20";

        source += "\nLayout,BeginHorizontal";
        source += "\nWidget,Button,Width,100,Height,50,Text,<,Callback,OnPagePrev";
        source += "\nWidget,Label,Width,400,Height,50,Text," + (pageList.page + 1) + "/" + GetPageCount();
        source += "\nWidget,Button,Width,100,Height,50,Text,>,Callback,OnPageNext";
        source += "\nLayout,EndHorizontal";

        source += "\nLayout,Space,20";

        {
            // Counts every cached member, so IsValidUnitInPage receives the list position.
            int index = 0;
            foreach (MemberInfo member in pageList.cacheMembers)
            {
                if (IsValidUnitInPage(index))
                {
                    source += "\nLayout,BeginHorizontal";
                    source += "\nWidget,Texture,Width,100,Height,100,Handle,face" + member.no;
                    source += "\nLayout,Space,100";
                    source += "\nWidget,Label,Width,200,Height,100,Text,loading...,Handle,unit" + member.no;
                    source += "\nLayout,Space,200";
                    source += "\nWidget,Button,Width,100,Height,100,Text,編集,Callback,OnOpenUnit,Param," + member.no + ",Handle,desc" + member.no;
                    source += "\nLayout,EndHorizontal";
                }
                ++index;
            }
        }

        source += "\nLayout,Space,50";

        source += "\nLayout,BeginHorizontal";
        source += "\nWidget,Button,Width,100,Height,50,Text,<,Callback,OnPagePrev";
        source += "\nWidget,Label,Width,400,Height,50,Text," + (pageList.page + 1) + "/" + GetPageCount();
        source += "\nWidget,Button,Width,100,Height,50,Text,>,Callback,OnPageNext";
        source += "\nLayout,EndHorizontal";

        source += "\nLayout,Space,50"; 

        source += "\nWidget,Button,Width,100,Height,100,Text,もどる,Callback,OnReturn";

        source += "\nLayout,Space,20";
        source += "\nLayout,EndVertical";
        source += "\nLayout,Space,20";
        source += "\nLayout,EndHorizontal";

        // Applied in a coroutine, because the row widgets exist only after TaskChangePageSelf
        // completes.
        StartCoroutine(TaskOpenList(source));
    }

    private IEnumerator TaskOpenList(string source)
    {
        yield return StartCoroutine(TaskChangePageSelf(source));
        UpdateUI();
    }

    [ContextMenu("OnMain")]
    private void OnMain()
    {
        state = State.Main;

        // Restores the Main layout from the page's design text; ContextMenu also lists it in the
        // Unity inspector menu.
        ChangePageSelf(pageDesign.GetTextUTF8());
    }

    private void OnDeleteAllUnits()
    {
        // The first press only arms the confirmation and relabels the button; the second press
        // deletes.
        if (safety != SafetyMode.DeleteAll)
        {
            safety = SafetyMode.DeleteAll;
            UpdateUI();
        }
        else
        {
            safety = SafetyMode.None;
            UpdateUI();
            StartCoroutine(TaskDeleteAllUnits());
        }
    }

    private IEnumerator TaskDeleteAllUnits()
    {
        GlobalObject go = GlobalObject.instance;
        AppNet net = go.net;

        pageLayout.GetWidget("Message").GetComponentInChildren<UILabel>().text = "全ユニットを削除中...";
        ChangeAllWidgetEnable(false);

        // Waits for any running request to finish, starts the delete, then waits for it to finish
        // as well.
        while(net.state == Net.State.Wait)
        {
            yield return null;
        }

        Dictionary<string, string> paramList = new Dictionary<string, string>();
        net.StartDebug("deleteUnits", paramList);

        while (net.state == Net.State.Wait)
        {
            yield return null;
        }

        pageLayout.GetWidget("Message").GetComponentInChildren<UILabel>().text = "所持ユニット一覧を更新中...";

        // Reloads the owned units so the member count reflects the deletion.
        yield return StartCoroutine(TaskGetPlayerDataLegacy());

        pageLayout.GetWidget("Message").GetComponentInChildren<UILabel>().text = "完了";

        // Re-enabled here because no page rebuild follows; UpdateUI disables create again for an ID with no data.
        ChangeAllWidgetEnable(true);
        UpdateUI();
    }

    /// <summary>
    /// Creates unitCount units of unitID at unitLevel (capped at the unit's max level, as the name
    /// label shows it) and writes the owned count before and after to Message.
    /// </summary>
    private void OnCreate()
    {
        safety = SafetyMode.None;
        UpdateUI();
        StartCoroutine(TaskCreateUnits());
    }

    private IEnumerator TaskCreateUnits()
    {
        GlobalObject go = GlobalObject.instance;
        UILabel label = pageLayout.GetWidget("Message").GetComponentInChildren<UILabel>();

        // Capped at the unit's max level. UpdateUIMain enables the create button only for nonzero
        // IDs found in go.units.
        int level = Mathf.Clamp(unitLevel, 1, go.units[unitID].maxLevel);
        List<DebugPageTaskUtil.Task.UnitData> units = new List<DebugPageTaskUtil.Task.UnitData>();
        for (int i = 0; i < unitCount; ++i)
        {
            // Every entry uses the same ID and level; the remaining three arguments are fixed at
            // 1, 0, 0.
            units.Add(new DebugPageTaskUtil.Task.UnitData(unitID, level, 1, 0, 0));
        }

        label.text = "ユニットを作成中...";
        ChangeAllWidgetEnable(false);

        // Read before the task runs so the message can show the count before and after, such as
        // "10 -> 13".
        int oldUnitCount = go.playerInfo.members.Count;
        DebugPageTaskUtil.AsyncTask<bool> task = DebugPageTaskUtil.Task.CreateAsyncTaskAddMultiUnits(units);
        StartCoroutine(task.taskCreator());
        while (!task.isDone)
        {
            yield return null;
        }

        // A non-empty error replaces the count with red error text.
        label.text = string.IsNullOrEmpty(task.error) ? "完了.ﾕﾆｯﾄ数:\n" + oldUnitCount + " -> " + go.playerInfo.members.Count : "[ff0000]" + task.error;

        // Widgets come back whether the task succeeded or failed.
        ChangeAllWidgetEnable(true);
    }

    private void Validate()
    {
        unitID = Mathf.Clamp(unitID, 0, 4999);
        unitLevel = Mathf.Clamp(unitLevel, 1, 99);
    }

    public override void UpdateUI()
    {
        switch (state)
        {
            case State.Main: UpdateUIMain(); break;
            case State.List: UpdateUIList(); break;
        }
    }

    private void UpdateUIMain()
    {
        GlobalObject go = GlobalObject.instance;

        Validate();

        pageLayout.GetWidget("LabelDeleteAllUnits").GetComponentInChildren<UILabel>().text = (safety == SafetyMode.DeleteAll) ? "[ff0000]本当に\nユニット全削除しますか？" : "ユニット全削除"; 
        pageLayout.GetWidget("UnitID").GetComponentInChildren<UILabel>().text = unitID.ToString();
        pageLayout.GetWidget("UnitLv").GetComponentInChildren<UILabel>().text = unitLevel.ToString();
        pageLayout.GetWidget("UnitCount").GetComponentInChildren<UILabel>().text = unitCount.ToString();

        int validUnitID = 0;
        // ID 0 is treated as no data even if go.units contains it.
        if (go.units.ContainsKey(unitID) && unitID != 0)
        {
            validUnitID = unitID;
            pageLayout.GetWidget("UnitName").GetComponentInChildren<UILabel>().text = go.units[validUnitID].nameJP + " ☆" + go.units[validUnitID].rare + "\nLv:" +
                                                                                      Mathf.Clamp(unitLevel, 1, go.units[validUnitID].maxLevel) + "/" + go.units[validUnitID].maxLevel;
            pageLayout.GetWidget("CreateButton").GetComponent<UIButton>().isEnabled = true;
        }
        else
        {
            pageLayout.GetWidget("UnitName").GetComponentInChildren<UILabel>().text = "[ff0000]ID : NO DATA";
            pageLayout.GetWidget("CreateButton").GetComponent<UIButton>().isEnabled = false;
        }

        // Created once beside the UnitFace widget, offset by 50, -50, then kept for later calls.
        if (unit == null)
        {
            unit = Instantiate(unitPrefab) as CUnit;
            unit.gameObject.SetLayerRecursively(gameObject.layer);
            PageLayoutWidget faceWidget = pageLayout.GetWidget("UnitFace");
            unit.transform.parent = faceWidget.transform.parent;
            unit.transform.localScale = Vector3.one;
            unit.transform.localPosition = faceWidget.transform.localPosition + new Vector3(50, -50, 0);
        }

        if (unit != null)
        {
            // Gets 0 when the ID is not valid.
            unit.charaType = validUnitID;
        }
    }

    private void UpdateUIList()
    {
            // Uses the same position count as OnOpenList, so it visits exactly the rows that were
            // laid out.
            int index = 0;
            foreach (MemberInfo member in pageList.cacheMembers)
            {
                if (IsValidUnitInPage(index))
                {
                    PageLayoutWidget unitWidget = pageLayout.GetWidget("unit" + member.no);
                    PageLayoutWidget faceWidget = pageLayout.GetWidget("face" + member.no);

                    // Rows whose widgets are not found are skipped.
                    if (unitWidget == null || faceWidget == null)
                    {
                        continue;
                    }

                    UILabel labelInfo = unitWidget.GetComponentInChildren<UILabel>();
                    Transform faceTransform = faceWidget.transform;

                    labelInfo.pivot = UIWidget.Pivot.TopLeft;
                    labelInfo.transform.localPosition = Vector3.zero;

                    labelInfo.text = "NO:" + member.no + " ID:" + member.unitId + "\nLV:" + member.level + " EXP:" + member.exp + "\nSKILL:" + member.skillLevel;
                    labelInfo.lineWidth = 200;

                    // A new model is made for each visible row on every call, placed beside its
                    // face widget.
                    CUnit unit = Instantiate(unitPrefab) as CUnit;
                    unit.gameObject.SetLayerRecursively(gameObject.layer);
                    unit.transform.parent = faceTransform.parent;
                    unit.transform.localScale = Vector3.one;
                    unit.transform.localPosition = faceTransform.localPosition + new Vector3(50, -50, 0);
                    unit.charaType = member.unitId;
                }
                ++index;
            }
    }
}
