/*
 * Base component for debug menu pages: each page builds its UI from XML design text through
 * PageLayout and switches pages with a camera slide. ChangePage disables the current page's
 * buttons and starts a coroutine on the next page. That coroutine first runs the old page's close
 * (slide out, layout reset, OnExit) and then its own open (build, OnEnter, slide in). Subclasses
 * hook in through DesignConverter, UpdateUI, OnEnter, OnExit, OnReturn and ApplyPlayerInfo. Shared
 * coroutines run login and player-data requests, show progress in a widget named Message and lock
 * buttons while they run.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// デバッグページの基底クラス.
/// </summary>
public class DebugPageBase : MonoBehaviour
{
    // ページめくりのフレーム数.
    private const int pageChangeFrame = 15;

    /// <summary>シェア.</summary>
    [SerializeField]
    public DebugPageShared shared;

    /// <summary>
    /// Holds the built widgets and the camera anchor that the slide moves; every UI access in this
    /// class goes through it.
    /// </summary>
    [SerializeField]
    public PageLayout pageLayout;

    /// <summary>ページのUIをxmlで作成.</summary>
    [SerializeField]
    protected TextAsset pageDesign;

    /// <summary>ページ戻る時の移動.</summary>
    [SerializeField]
    protected DebugPageBase pageReturn;

    /// <summary>ページが表示されるか.</summary>
    private bool mIsOpen = false;
    /// <summary>
    /// Set after the build finishes and cleared only after the close slide, the layout reset and
    /// one more frame.
    /// </summary>
    public bool isOpen
    {
        get { return mIsOpen; }
        private set { mIsOpen = value; }
    }

    /// <summary>カメラのデフォルト位置.</summary>
    private readonly Vector2 cameraDefaultOffset = new Vector2(0.0f, -0.05f);

    /// <summary>ページ移動位置.</summary>
    protected Vector2 pageMoveDirection = new Vector2(1, 0);
    
    /// <summary>有効状態フラグ.</summary>
    protected bool isEnable = true;

    /// <summary>
    /// Bit flags that can be combined with |: DontResetScroll keeps the scroll position on rebuild,
    /// and Instant shortens each slide to a single step.
    /// </summary>
    [Flags]
    public enum ChangePageOption
    {
        None = 0,
        DontResetScroll = 1,
        Instant = 1 << 1,
    }

    public void ChangePage(DebugPageBase nextPage)
    {
        ChangePage(nextPage, ChangePageOption.None);
    }

    /// <summary>
    /// This page's buttons are disabled first, so a second tap cannot start another change. The
    /// coroutine runs on nextPage, so it keeps going while this page closes. Passing this page
    /// closes and rebuilds it in place.
    /// </summary>
    public void ChangePage(DebugPageBase nextPage, ChangePageOption option)
    {
        if (nextPage == null)
        {
            throw new System.ArgumentNullException("nextPage");
        }

        ChangeAllWidgetEnable(false);
        nextPage.StartCoroutine(nextPage.TaskChangePage(this, option));
    }

    private IEnumerator TaskChangePage(DebugPageBase prevPage)
    {
        return TaskChangePage(prevPage, ChangePageOption.None);
    }

    /// <summary>
    /// The old page finishes sliding out and resetting its layout before the new page is built and
    /// slides in.
    /// </summary>
    private IEnumerator TaskChangePage(DebugPageBase prevPage, ChangePageOption option)
    {
        yield return prevPage.StartCoroutine(prevPage.TaskPageClose(option));
        yield return StartCoroutine(TaskPageOpen(option));
    }

    protected void ChangePageSelf(string source)
    {
        StartCoroutine(TaskChangePageSelf(source));
    }
    public IEnumerator TaskChangePageSelf(string source)
    {
        yield return TaskChangePageSelf(source, ChangePageOption.None);
    }

    public IEnumerator TaskChangePageSelf(string source, ChangePageOption option)
    {
        yield return StartCoroutine(TaskPageClose(option));
        yield return StartCoroutine(TaskPageOpen(source, option));

    }

    private IEnumerator TaskPageOpen()
    {
        return TaskPageOpen(ChangePageOption.None);
    }
    private IEnumerator TaskPageOpen(ChangePageOption option)
    {
        {
            // Steps the build to its end without yielding, so parsing and widget creation finish
            // within the current frame, before OnEnter runs.
            var task = new PageLayout.Task();
            task.Start(TaskPageBuild(option));
            while (task.Step()) { }
        }
        isOpen = true;
        OnEnter();
        yield return StartCoroutine(TaskPagePop(option));
    }
    
    private IEnumerator TaskPageOpen(string source, ChangePageOption option)
    {
        {
            var task = new PageLayout.Task();
            task.Start(TaskPageBuild(source, option));
            while (task.Step()) { }
        }
        isOpen = true;
        OnEnter();
        yield return StartCoroutine(TaskPagePop(option));
    }

    private IEnumerator TaskPageClose(ChangePageOption option)
    {
        // After the slide, the layout is reset and one frame passes before the page counts as
        // closed and OnExit runs.
        yield return StartCoroutine(TaskPagePush(option));
        pageLayout.Reset();
        yield return null;
        isOpen = false;
        OnExit();
    }

    /// <summary>
    /// Subclasses can rewrite the design XML here before it is parsed; the base version returns it
    /// unchanged.
    /// </summary>
    protected virtual string DesignConverter(string source)
    {
        return source;
    }

    private IEnumerator TaskPageBuild(ChangePageOption option)
    {
        return TaskPageBuild(pageDesign.GetTextUTF8(), option);
    }

    private IEnumerator TaskPageBuild(string source, ChangePageOption option)
    {
        // Unless DontResetScroll is set, the scroll view goes back to the top: the clip range and
        // the panel position are set to Y 0. A SpringPanel, if present, is aimed at zero and
        // disabled so it cannot pull the panel toward an old target.
        if ((option & ChangePageOption.DontResetScroll) == 0)
        {   // スクロール位置のリセット.
            // UIPanelのスクロール位置を先頭に.
            var panel = pageLayout.GetComponentInChildren<UIPanel>();
            var crange = panel.clipRange;
            crange.y = 0;
            panel.clipRange = crange;
            var tra = panel.transform;
            tra.localPosition = tra.localPosition.SetY(0);
            // SpringPanelのスクロール位置を先頭に.
            var spring = pageLayout.GetComponentInChildren<SpringPanel>();
            if (spring != null)
            {
                spring.target = Vector3.zero;
                spring.enabled = false;
            }
        }
        // UpdateUI runs only after both Parse and CreateNGUI have completed, so overrides can look
        // up the new widgets.
        yield return pageLayout.Parse(DesignConverter(source));
        yield return pageLayout.CreateNGUI(pageLayout.layoutRoot);
        UpdateUI();
    }

    // ページを押し込む.
    private IEnumerator TaskPagePush(ChangePageOption option)
    {
        var cameraAnchor = pageLayout.cameraAnchor;

        int frame;

        // Normally 15 steps. Instant uses 1, which still yields twice, once at t = 0 and once at t
        // = 1.
        if ((option & ChangePageOption.Instant) == 0)
        {
            frame = pageChangeFrame;
        }
        else
        {
            frame = 1;
        }

        cameraAnchor.relativeOffset = cameraDefaultOffset;
        // Runs frame + 1 steps, one per frame, and squares t so the slide starts slowly and speeds
        // up. With 15 frames, step 5 moves (5/15)^2 ≈ 0.11 of pageMoveDirection and step 15 moves
        // the full amount.
        for (int i = 0; i <= frame; i++)
        {
            float t = i / (float)frame;
            t *= t;
            cameraAnchor.relativeOffset = pageMoveDirection * t + cameraDefaultOffset;
            yield return null;
        }
        cameraAnchor.relativeOffset = pageMoveDirection + cameraDefaultOffset;
        pageLayout.Reset();
    }

    // ページを引き出す.
    private IEnumerator TaskPagePop(ChangePageOption option)
    {
        var cameraAnchor = pageLayout.cameraAnchor;

        int frame;

        if ((option & ChangePageOption.Instant) == 0)
        {
            frame = pageChangeFrame;
        }
        else
        {
            frame = 1;
        }

        // Starts one full direction on the opposite side and counts down, so the squared t shrinks
        // fast at first and the page eases into place. With 15 frames, i = 5 leaves about 0.11 of
        // the offset.
        cameraAnchor.relativeOffset = -pageMoveDirection + cameraDefaultOffset;
        for (int i = frame; i >= 0; i--)
        {
            float t = i / (float)frame;
            t *= t;
            cameraAnchor.relativeOffset = -pageMoveDirection * t + cameraDefaultOffset;
            yield return null;
        }
        cameraAnchor.relativeOffset = cameraDefaultOffset;
    }

    public void ChangeAllWidgetEnable(bool enable)
    {
        // GetComponentsInChildren skips inactive objects by default, so only active UIButtons
        // under the layout change.
        var buttons = pageLayout.GetComponentsInChildren<UIButton>();
        foreach (var button in buttons)
        {
            button.isEnabled = enable;
        }
    }

    public void TrySetUIButtonIsEnabled(PageLayoutWidget widget, bool isEnabled)
    {
        if (widget != null)
        {
            widget.GetComponent<UIButton>().isEnabled = isEnabled;
        }
    }

    public void TryFindWidget(ref PageLayoutWidget widget, string name)
    {
        // Looks the widget up only while the reference is null, so later calls keep the first
        // result.
        if (widget == null)
        {
            widget = pageLayout.GetWidget(name);
        }
    }

    /// <summary>ページ構築後に呼ばれる.</summary>
    public virtual void UpdateUI()
    {

    }

    /// <summary>「戻る」ボタンが押された時に呼ばれる.</summary>
    protected virtual void OnReturn()
    {
        // ChangePage throws ArgumentNullException if pageReturn is not assigned.
        ChangePage(pageReturn);
    }

    /// <summary>本体ホームボタンが押された時に呼ばれる.</summary>
    protected virtual void OnButtonHomeReturn()
    {
        if (isOpen&&isEnable)
        {
            OnReturn();
        }
    }

    /// <summary>ページ表示時に呼ばれる.</summary>
    protected virtual void OnEnter() { }
    
    /// <summary>ページ終了時に呼ばれる.</summary>
    protected virtual void OnExit() { }

    /// <summary>アカウントを引き継ぎ、GetPlayerData()を実行する.</summary>
    protected IEnumerator TaskAKey()
    {
        var go = GlobalObject.instance;
        var net = go.net;

        var msgWidget = pageLayout.GetWidget("Message");
        if (msgWidget != null)
        {
            msgWidget.GetComponentInChildren<UILabel>().text = "ユーザー認証中...";
        }
        ChangeAllWidgetEnable(false);

        // 前リクエストがおわるまで待機.
        while (net.state == Net.State.Wait) { yield return null; }
        // A request already in flight is waited out first. After the new request starts, its state
        // is polled each frame until it leaves Wait.
        net.StartAkey(go.playerInfo.ckey);
        while (net.state == Net.State.Wait) { yield return null; }
        // On failure the message turns red through NGUI's [ff0000] colour tag and buttons are
        // re-enabled. The coroutine then stops without fetching player data or requesting the Home
        // transition.
        if (net.state == Net.State.Failed)
        {
            if (msgWidget != null)
            {
                msgWidget.GetComponentInChildren<UILabel>().text = "[ff0000]通信失敗：ユーザー認証\n";
            }
            ChangeAllWidgetEnable(true);
            yield break;
        }

        yield return StartCoroutine(TaskGetPlayerDataLegacy());
        yield return null;

        // ホーム画面へ遷移リクエストを送る.
        go.transitMode = TransitMode.Home;
    }

    /// <summary>ユーザー認証を行い、GetPlayerData()を実行する.</summary>
    protected IEnumerator TaskAuth2()
    {
        var go = GlobalObject.instance;
        var net = go.net;

        var msgWidget = pageLayout.GetWidget("Message");
        if (msgWidget != null)
        {
            msgWidget.GetComponentInChildren<UILabel>().text = "ユーザー認証中...";
        }
        ChangeAllWidgetEnable(false);

        // 前リクエストがおわるまで待機.
        while (net.state == Net.State.Wait) { yield return null; }
        net.StartAuth();
        while (net.state == Net.State.Wait) { yield return null; }
        if (net.state == Net.State.Failed)
        {
            if (msgWidget != null)
            {
                msgWidget.GetComponentInChildren<UILabel>().text = "[ff0000]通信失敗：ユーザー認証\n";
            }
            ChangeAllWidgetEnable(true);
            yield break;
        }
        if (msgWidget != null)
        {
            msgWidget.GetComponentInChildren<UILabel>().text = "完了";
        }

        yield return StartCoroutine(TaskGetPlayerDataLegacy());
        yield return null;

        // ホーム画面へ遷移リクエストを送る.
        go.transitMode = TransitMode.Home;
    }

    /// <summary>getplaydataを実行する</summary>
    protected IEnumerator TaskGetPlayerDataLegacy()
    {
        var msgWidget = pageLayout.GetWidget("Message");
        if (msgWidget != null)
        {
            msgWidget.GetComponentInChildren<UILabel>().text = "プレイヤーデータの通信中...";
        }
        // Buttons stay disabled until the fetch coroutine has ended.
        ChangeAllWidgetEnable(false);

        yield return StartCoroutine(TaskGetPlayerData(new Hashtable()));
        if (msgWidget != null)
        {
            msgWidget.GetComponentInChildren<UILabel>().text = "完了";
        }
        ChangeAllWidgetEnable(true);
    }

    /// <summary>
    /// Both overloads run the shared fetch with ApplyPlayerInfo as this page's hook. This one
    /// reports the outcome through a callback; the other writes it to a success entry in the given
    /// Hashtable.
    /// </summary>
    protected IEnumerator TaskGetPlayerData(System.Action<bool> callbackTrueIfSuccess)
    {
        DebugPageUtil.TaskResult<bool> succeed = new DebugPageUtil.TaskResult<bool>();
        yield return StartCoroutine(DebugPageUtil.TaskGetPlayerData(
            succeed, ApplyPlayerInfo));
        callbackTrueIfSuccess(succeed.result);
    }

    protected IEnumerator TaskGetPlayerData(Hashtable resultHash)
    {
        DebugPageUtil.TaskResult<bool> succeed = new DebugPageUtil.TaskResult<bool>();
        yield return StartCoroutine(DebugPageUtil.TaskGetPlayerData(
            succeed, ApplyPlayerInfo));
        resultHash["success"] = succeed.result;
    }

    /// <summary>DebugPageUtil.TaskGetPlayerData()を処理完了時に反映する内容を各ページで定義する.
    /// ※必要に応じて各ページで具象化する.</summary>
    protected virtual void ApplyPlayerInfo(bool success)
    {

    }

    /// <summary>StartCoroutine()を使わない処理を詰める.</summary>
    public IEnumerator ActionToEnumerator(System.Action action)
    {
        // Iterator bodies are deferred, so action runs on the first MoveNext, when the coroutine
        // starts, not when this method is called.
        action();
        yield break;
    }

    /// <summary>処理完了を待つ.</summary>
    public IEnumerator MargeEnumerator(params IEnumerator[] routines)
    {   // routinesは可変引数.
        // Each routine becomes its own coroutine and is waited for before the next starts, so they
        // run one after another. An empty call ends at once.
        var max = routines.Length;
        for (var i = 0; i < max; i++)
        {
            yield return StartCoroutine(routines[i]);
        }
    }
}
