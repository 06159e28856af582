/*
 * Builds a paged debug list of the player's units from a text design template. DesignConverter
 * first rebuilds a cache of members that pass the deck filter, sorted by sortType, then fills line
 * and unit blocks for the members on the current page. OnEnter creates a clickable face widget for
 * the same members, and clicking a face passes its member no to the edit page. The sort, filter
 * and page buttons change sortType, deckFilterMode or page and then rebuild this page through
 * ChangePage. Delete-all needs two presses, then runs the delete task and the data refresh task in
 * order before rebuilding.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DebugPageUnitList : DebugPageBase
{
    public int page;
    public enum DeckFilterMode
    {
        All = 0,
        Deck1,
        Deck2,
        Deck3,
        AnyDeck,
        NoDeck,
    }
    /// <summary>
    /// Each UNIT_LINE block holds five slots, #UNIT_BLOCK_0# to #UNIT_BLOCK_4#, which
    /// DesignConverter fills in order; the sixth unit on a page starts a new line block.
    /// </summary>
    private const int unitPerLine = 5;
    /// <summary>
    /// Divisor in GetPageCount, so it must be nonzero.
    /// </summary>
    public int unitsPerPage = 20;
    public CUnit prefabUnit;
    /// <summary>
    /// Page positions index into this list, which holds only the members that pass deckFilterMode,
    /// in sortType order.
    /// </summary>
    public List<MemberInfo> cacheMembers = new List<MemberInfo>();
    public DebugPageUnitEdit pageUnitEdit;
    public SortUnit.SortArg.SortType sortType;
    public DeckFilterMode deckFilterMode;

    /// <summary>
    /// Indexed by (int)deckFilterMode in UpdateUIDeckFilterMode, so the entries must stay in the
    /// enum's order.
    /// </summary>
    private string[] deckFilterModeNames = new string[]
    {
        "全表示",
        "デッキ1",            
        "デッキ2",
        "デッキ3",
        "デッキ123",
        "デッキ未使用",           
    };

    /// <summary>
    /// While true, the next OnDeleteAll press only arms the confirmation; OnEnter sets it back to
    /// true.
    /// </summary>
    public bool safetyDeleteAll = true;

    protected override string DesignConverter(string source)
    {
        // Forced, so the template reflects the current filter and sort even when the member count
        // has not changed.
        ReflechCache(true);
        string blockLine = DebugPageUtil.ExtractBlock(ref source, "UNIT_LINE");
        string blockUnit = DebugPageUtil.ExtractBlock(ref source, "UNIT_BLOCK");

        string unitLines = string.Empty;
        int unitLine = 0;
        for (int i = 0; i < cacheMembers.Count; ++i)
        {
            MemberInfo mi = cacheMembers[i];
            if (!IsValidUnitInPage(i))
            {
                continue;
            }

            string blockUnitReplaced = blockUnit;
            // The handle "UnitFace" + no must match the one CreateUnitFace passes to
            // LayoutUnitFace.Init, so the face lands in this slot.
            blockUnitReplaced = blockUnitReplaced.Replace("#UNIT_FACE#", "UnitFace" + mi.no);

            // Slot 0 appends a fresh line block. With 7 units on a page, units 0 to 4 fill the
            // first line, unit 5 appends a second line and takes its slot 0, and unit 6 takes slot
            // 1.
            if (unitLine == 0)
            {
                unitLines += blockLine;
            }
            // Earlier lines had this placeholder replaced already, so only the newest line still
            // matches.
            unitLines = unitLines.Replace("#UNIT_BLOCK_" + unitLine + "#", blockUnitReplaced);
            unitLine = (unitLine + 1) % unitPerLine;
        }

        source = source.Replace("#UNIT_BLOCK_REPLACED#", string.Empty);
        source = source.Replace("#UNIT_LINE_REPLACED#", unitLines);

        // The page is shown 1-based; page 0 of 3 pages reads "1/3".
        source = source.Replace("#PAGE_INFO#", (page+1) + "/" + GetPageCount());

        return source;
    }

    protected override void OnEnter()
    {
        safetyDeleteAll = true;
        CreateUnitFace();
    }

    private void CreateUnitFace()
    {
        for (int i = 0; i < cacheMembers.Count; ++i)
        {
            MemberInfo mi = cacheMembers[i];
            if (!IsValidUnitInPage(i))
            {
                continue;
            }

            DebugPageUtil.LayoutUnitFace layoutUnitFace = new DebugPageUtil.LayoutUnitFace();
            layoutUnitFace.Init(this, prefabUnit, "UnitFace" + mi.no);

            SortUnit.UnitInfo unitInfo = new SortUnit.UnitInfo(mi);
            // Marks whether the member is in any deck, regardless of the current filter.
            unitInfo.isUseNowDeck = IsValidUnitInDeckFilterMode(mi, DeckFilterMode.AnyDeck);

            layoutUnitFace.Update(unitInfo, sortType);

            // The click is routed by method name to OnClickUnit, which receives the member no.
            layoutUnitFace.AddOnClick(gameObject, "OnClickUnit", mi.no);
        }
    }

    private void OnClickUnit(int no)
    {
        OnOpenEdit(no);
    }

    private void OnPageNext()
    {
        ++page;
        // Adding the page count before the modulo keeps the result non-negative. With 3 pages,
        // page 2 becomes 3, and (3+3)%3 gives 0.
        page = (page + GetPageCount()) % GetPageCount();
        pageMoveDirection = -Vector2.right;

        ChangeAllWidgetEnable(false);
        ChangePage(this, ChangePageOption.DontResetScroll | ChangePageOption.Instant);
    }

    private void OnPagePrev()
    {
        --page;
        // With 3 pages, page 0 becomes -1, and (-1+3)%3 gives 2.
        page = (page + GetPageCount()) % GetPageCount();
        pageMoveDirection = Vector2.right;

        ChangeAllWidgetEnable(false);
        ChangePage(this, ChangePageOption.DontResetScroll | ChangePageOption.Instant);
    }

    private void OnOpenEdit(int unitNo)
    {
        // Set before ChangePage so the edit page opens on this member.
        pageUnitEdit.no = unitNo;
        ChangePage(pageUnitEdit);
    }

    private void OnDeleteAll()
    {
        // The first press only relabels the button in red. Only OnEnter re-arms the flag.
        if (safetyDeleteAll)
        {
            safetyDeleteAll = false;

            PageLayoutWidget widget = pageLayout.GetWidget("ButtonDeleteAll");
            UILabel label = widget.GetComponentInChildren<UILabel>();
            label.text = "[ff0000]本当に全削除しますか？";
            return;
        }
        StartCoroutine(TaskDeleteAll());
    }

    private IEnumerator TaskDeleteAll()
    {
        DebugPageTaskUtil.AsyncTask<bool> deleteunits = DebugPageTaskUtil.Task.CreateAsyncTaskDeleteUnits();
        DebugPageTaskUtil.AsyncTask<bool> getdata = DebugPageTaskUtil.Task.CreateAsyncTaskGetData();

        ChangeAllWidgetEnable(false);

        // The delete runs to completion before the data fetch starts, so the refreshed members
        // reflect the deletion.
        StartCoroutine(deleteunits.taskCreator());
        while (!deleteunits.isDone)
        {
            yield return null;
        }

        StartCoroutine(getdata.taskCreator());
        while (!getdata.isDone)
        {
            yield return null;
        }

        ChangePage(this);
    }

    private bool IsValidUnitInPage(int index)
    {
        // Index is a position in cacheMembers, not a member no; with 20 per page, page 1 accepts
        // positions 20 to 39.
        return unitsPerPage * page <= index && index < unitsPerPage * (page + 1);
    }

    private bool IsValidUnitInFilter(MemberInfo memberInfo)
    {
        return IsValidUnitInDeckFilterMode(memberInfo, deckFilterMode);
    }

    private bool IsValidUnitInDeckFilterMode(MemberInfo memberInfo, DeckFilterMode deckFilterMode)
    {
        GlobalObject go = GlobalObject.instance;
        // Holds the indexes of the decks that contain this member, so Deck1 to Deck3 map to
        // indexes 0 to 2.
        int[] deckArray = go.playerInfo.deck.FindAllIndex(d => d.deck.Containts(memberInfo.no));

        switch (deckFilterMode)
        {
            case DeckFilterMode.NoDeck:
                return deckArray.Length == 0;
            case DeckFilterMode.AnyDeck:
                return deckArray.Length != 0;
            case DeckFilterMode.Deck1:
                return deckArray.Containts(0);
            case DeckFilterMode.Deck2:
                return deckArray.Containts(1);
            case DeckFilterMode.Deck3:
                return deckArray.Containts(2);
            case DeckFilterMode.All:
            // All and any unlisted value accept every member.
            default:           
                return true;
        }
    }

    private int GetPageCount()
    {
        // Ceiling division: 41 members at 20 per page gives 2 + 1 = 3 pages. An empty cache gives
        // 0, which Max raises to 1 so the page modulo never divides by zero.
        int pageCount = (cacheMembers.Count / unitsPerPage) + (cacheMembers.Count % unitsPerPage == 0 ? 0 : 1);
        return Mathf.Max(pageCount, 1);
    }

    public override void UpdateUI()
    {
        UpdateUISortType();
        UpdateUIDeckFilterMode();
    }

    private void UpdateUISortType()
    {
        PageLayoutWidget widget = pageLayout.GetWidget("LabelSortType");
        if (widget == null)
        {
            return;
        }

        UILabel label = widget.GetComponentInChildren<UILabel>();
        // SORT_NAME is indexed by the sort type's integer value.
        label.text = "並び替え:" + SortUnit.SortArg.SORT_NAME[(int)sortType];
    }

    private void UpdateUIDeckFilterMode()
    {
        PageLayoutWidget widget = pageLayout.GetWidget("LabelDeckFilterMode");
        if (widget == null)
        {
            return;
        }

        UILabel label = widget.GetComponentInChildren<UILabel>();
        label.text = "ﾃﾞｯｷ絞込:" + deckFilterModeNames[(int)deckFilterMode];
    }

    private void OnSortNext()
    {
        do
        {
            // Keeps stepping until CheckSortUnit returns the same type, skipping any type it maps
            // to another.
            sortType = Enum<SortUnit.SortArg.SortType>.Iterator.GetNext(sortType);
        }
        while (sortType != SortUnit.SortArg.CheckSortUnit(sortType));

        UpdateUISortType();
        // Page is kept, because sorting does not change the member count.
        UpdatePageInternal();

    }

    private void OnSortPrev()
    {
        do
        {
            sortType = Enum<SortUnit.SortArg.SortType>.Iterator.GetPreview(sortType);
        }
        while (sortType != SortUnit.SortArg.CheckSortUnit(sortType));

        UpdateUISortType();
        UpdatePageInternal();
    }

    private void OnDeckFilterNext()
    {
        deckFilterMode = Enum<DeckFilterMode>.Iterator.GetNext(deckFilterMode);

        UpdateUIDeckFilterMode();
        // The filter changes the list length, so the page restarts at 0.
        page = 0;
        UpdatePageInternal();
    }

    private void OnDeckFilterPrev()
    {
        deckFilterMode = Enum<DeckFilterMode>.Iterator.GetPreview(deckFilterMode);

        UpdateUIDeckFilterMode();
        page = 0;
        UpdatePageInternal();
    }

    private void UpdatePageInternal()
    {
        ChangeAllWidgetEnable(false);
        ChangePage(this, ChangePageOption.Instant);
    }
    private void ReflechCache(bool force)
    {
        GlobalObject go = GlobalObject.instance;
        // Without force, the rebuild is skipped when the member count matches; the only call shown
        // passes true.
        if (go.playerInfo.members.Count == cacheMembers.Count && !force)
        {
            return;
        }

        cacheMembers.Clear();
        foreach (MemberInfo m in go.playerInfo.members.Values)
        {
            if (IsValidUnitInFilter(m))
            {
                cacheMembers.Add(m);
            }
        }

        // Ordering by no first gives SortCache a fixed starting order.
        cacheMembers.Sort((x, y) => x.no - y.no);
        SortCache();
        // Fewer members can leave fewer pages than the current index.
        page = Mathf.Min(page, GetPageCount() - 1);
    }

    private void SortCache()
    {
        List<SortUnit.UnitInfo> unitInfoList = cacheMembers.ConvertAll(memberInfo => new SortUnit.UnitInfo(memberInfo));
        unitInfoList.Sort(SortUnit.SortArg.UnitComparison[(int)sortType]);
        // Replaces cacheMembers with a new list in comparison order.
        cacheMembers = unitInfoList.ConvertAll(unitInfo => unitInfo.mi);
    }
}
