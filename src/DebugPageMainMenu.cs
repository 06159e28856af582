/*
 * Root debug menu. Start makes it the current page. Each OnOpen handler switches to a page
 * assigned in the Inspector. On entry it keeps input disabled until game data has loaded and a
 * session key exists. OnReturn leaves the debug UI for the home screen.
 */
using UnityEngine;
using System.Collections;

public class DebugPageMainMenu : DebugPageBase
{
    [SerializeField]
    DebugPageBase pageJustNowMenu;
    [SerializeField]
    DebugPageBase pageUnitMaker;
    [SerializeField]
    DebugPageBase pageUnitFilter;
    [SerializeField]
    DebugPageBase pageAuraBookFilter;
    [SerializeField]
    DebugPageBase pageUserMenu;
    [SerializeField]
    DebugPageBase pageDungeonMenu;
    [SerializeField]
    DebugPageBase pageFriendMenu;
    [SerializeField]
    DebugPageBase pageDisableMenu;
    [SerializeField]
    DebugPageBase pageResetMenu;
    [SerializeField]
    DebugPageBase pageLogToolMenu;
    [SerializeField]
    DebugPageBase pageStoryMenu;
    [SerializeField]
    DebugPageBase pageTutorialMenu;
    [SerializeField]
    DebugPageBase pageDeckTemplate;
    [SerializeField]
    DebugPageBase pageDownloadMenu;

	/// <summary>
	/// Nothing in this class sets this field, so the scene reload in OnReturn depends on it being
	/// set elsewhere.
	/// </summary>
	bool selfInit = false; // 行き場のないデバッグページのときの個別初期化用

    void Start()
    {
        // The menu shows itself as soon as it starts, which runs OnEnter.
        ChangePage(this);
    }

    void OnOpenUnitMaker()
    {
        ChangePage(pageUnitMaker);
    }
    void OnOpenUnitFilter()
    {
        ChangePage(pageUnitFilter);
    }
    void OnOpenUserMenu()
    {
        ChangePage(pageUserMenu);
    }
    void OnOpenFriendMenu()
    {
        ChangePage(pageFriendMenu);
    }
    void OnOpenDungeonMenu()
    {
        ChangePage(pageDungeonMenu);
    }
    void OnOpenDisableMenu()
    {
        ChangePage(pageDisableMenu);
    }
    void OnOpenResetMenu()
    {
        ChangePage(pageResetMenu);
    }
    void OnOpenLogToolMenu()
    {
        ChangePage(pageLogToolMenu);
    }
    void OnOpenStoryMenu()
    {
        ChangePage(pageStoryMenu);
    }
    void OnOpenJustNowMenu()
    {
        ChangePage(pageJustNowMenu);
    }
    void OnOpenTutorialMenu()
    {
        ChangePage(pageTutorialMenu);
    }
    void OnOpenDeckTemplate()
    {
        ChangePage(pageDeckTemplate);
    }
    void OnOpenDownloadMenu()
    {
        ChangePage(pageDownloadMenu);
    }
    void OnOpenAuraBookFilter()
    {
        ChangePage(pageAuraBookFilter);
    }

	protected override void OnReturn()
	{
		// The home manager transition is skipped if no HomeManager singleton exists.
		if (TS.Singleton<HomeManager>.IsExist())
		{
			TS.Singleton<HomeManager>.Instance.TransitTo(TransitMode.Home);
		}

		if (this.selfInit)
		{
			// The transit mode is set before the Home scene loads, so it is already in place when
			// that scene starts.
			GlobalObject.instance.transitMode = TransitMode.Home;
			Application.LoadLevel("Home");
		}
	}

    protected override void OnEnter()
    {
        StartCoroutine(TaskOnEnter());
    }

    /// <summary>
    /// Widgets stay disabled while the coroutine waits, first for GlobalObject to exist and then
    /// for the game data to finish loading.
    /// </summary>
    IEnumerator TaskOnEnter()
    {
        ChangeAllWidgetEnable(false);

        while (GlobalObject.instance == null) yield return null;
        var go = GlobalObject.instance;

        // ゲームデータの取得を開始
        go.StartLoadGameData();

        // 必要な情報が準備できるまで待つ
        while (go.isLoadGameDataFinished == false) yield return null;

		// An empty or null akey leaves every widget disabled except the user menu button below.
		if (string.IsNullOrEmpty(go.net.akey) == false)
		{
			ChangeAllWidgetEnable(true);
		}

        // ユーザー情報編集は常に許可する
        pageLayout.GetWidget("UserMenuButton").GetComponent<UIButton>().isEnabled = true;
    }
}
