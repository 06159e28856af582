/*
 * Debug page that reads and edits the current player's values (rank, exp, money, gems, stamina,
 * friend points, login counts, login time and arena tickets and points) through debug server
 * endpoints, and runs one-shot actions such as cache clears and resets. Each editable value pairs
 * a dial editor with a DialUI: OnEnter binds them, and ApplyPlayerInfo copies the values from
 * GlobalObject.instance.playerInfo into the editors. DesignConverter expands a text template into
 * the layout, which creates the OnDelta and OnApply callbacks by name. Delta callbacks change an
 * editor and redraw through UpdateUI. Apply callbacks run the DialUI task, the Start methods send
 * the edited value, and the Recieve methods copy the server reply back into playerInfo before
 * redrawing. The one-shot coroutines wait until the shared AppNet leaves Wait, send a request,
 * wait again and then report in the Message label, with widgets disabled in between.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

/// <summary>
/// ユーザーメニュー
/// </summary>
public class DebugPageUserMenu : DebugPageBase
{
	//--------------------------------
	// inner class
	//--------------------------------
	public class ResDebugModRank : ResBase
	{
		/// <summary>
		/// Reply shape shared by modrank and modExp. RecieveAPIModRank copies rank, exp, sta and
		/// sta_time into playerInfo. RecieveAPIModExp copies only rank and exp.
		/// </summary>
		public int rank;
		public int exp;
		public int sta;
		public int sta_time;
		public int dmax;
		public int fmax;
	}
	/// <summary>
	/// Reply of user/modring. RecieveAPIModRing writes ring into playerInfo.money.
	/// </summary>
	public class ResDebugRing : ResBase
	{
		public int ring;
	}
	/// <summary>
	/// Reply of modJewel. RecieveAPIModGem writes jewel into playerInfo.gem.
	/// </summary>
	public class ResDebugModGewel : ResBase
	{
		public int jewel;
	}
	public class ResDebugModStamina : ResBase
	{
		/// <summary>
		/// Reply of user/modstamina. These become playerInfo.stamina and
		/// playerInfo.lastStaminaTime.
		/// </summary>
		public int st;
		public int st_time;
	}
	public class ResDebugModFriendPoint : ResBase
	{
		/// <summary>
		/// Reply of modFriendPoint. RecieveAPIModFriendPoint writes fp into playerInfo.friendPoint.
		/// </summary>
		public int fp;
	}
	public class ResDebugModGem : ResBase
	{
		/// <summary>
		/// Reply of modjem. These are treated as totals and overwrite the three playerInfo gem
		/// counts, even though the request carries differences.
		/// </summary>
		public int normal;
		public int rare;
		public int special;
	}
	public class ResDebugModBattleTicket : ResBase
	{
		/// <summary>
		/// Reply of modbattleticket. RecieveAPIModArenaTicket writes bt into
		/// playerInfo.arenaTicket.
		/// </summary>
		public int bt;
	}

	//--------------------------------
	// local param
	//--------------------------------
	[SerializeField]
	private UnityEngine.TextAsset patternValueDial;
	/// <summary>
	/// OnEnter sets this editor's maxValue from playerParamInfo.maxRank before seeding it. Validate
	/// then runs on it each time the page is redrawn.
	/// </summary>
	[SerializeField]
	private DebugPageUtil.UintDialEditor rankEditor = new DebugPageUtil.UintDialEditor ();
	/// <summary>
	/// Validate resets this editor's maxValue to playerInfo.GetNeedExp() on every call, so the
	/// limit follows the player's current state.
	/// </summary>
	[SerializeField]
	private DebugPageUtil.UintDialEditor expEditor = new DebugPageUtil.UintDialEditor ();
	/// <summary>
	/// Drawn in LabelMoney. Its value is sent as the "ring" parameter.
	/// </summary>
	[SerializeField]
	public DebugPageUtil.UintDialEditor moneyEditor = new DebugPageUtil.UintDialEditor ();
	/// <summary>
	/// StartAPIModGem reads this editor directly and sends its value as "num".
	/// </summary>
	[SerializeField]
	public DebugPageUtil.UintDialEditor gemEditor = new DebugPageUtil.UintDialEditor ();
	/// <summary>
	/// Validate resets this editor's maxValue to playerInfo.GetStamina() on every call.
	/// </summary>
	[SerializeField]
	private DebugPageUtil.UintDialEditor staminaEditor = new DebugPageUtil.UintDialEditor ();
	[SerializeField]
	private DebugPageUtil.UintDialEditor friendPointEditor = new DebugPageUtil.UintDialEditor ();
	/// <summary>
	/// Sent as "cnt" to user/logincount. ApplyPlayerInfo does not seed this editor; it keeps its
	/// own value.
	/// </summary>
	[SerializeField]
	private DebugPageUtil.UintDialEditor loginCountEditor = new DebugPageUtil.UintDialEditor();
	[SerializeField]
	private DebugPageUtil.UintDialEditor dailyLoginCountEditor = new DebugPageUtil.UintDialEditor();
	/// <summary>
	/// Sent as "diff" to user/alterlogintime. ApplyPlayerInfo does not seed this editor either.
	/// </summary>
	[SerializeField]
	private DebugPageUtil.UintDialEditor alterLoginTimeEditor = new DebugPageUtil.UintDialEditor();
	/// <summary>
	/// The three gem editors hold target totals. Their Start methods send the difference from the
	/// matching playerInfo count.
	/// </summary>
	[SerializeField]
	private DebugPageUtil.UintDialEditor normalGemEditor = new DebugPageUtil.UintDialEditor ();
	[SerializeField]
	private DebugPageUtil.UintDialEditor rareGemEditor = new DebugPageUtil.UintDialEditor ();
	[SerializeField]
	private DebugPageUtil.UintDialEditor specialGemEditor = new DebugPageUtil.UintDialEditor ();
	[SerializeField]
	private DebugPageUtil.UintDialEditor arenaTicketEditor = new DebugPageUtil.UintDialEditor ();	// 闘技大会チケット
	[SerializeField]
	private DebugPageUtil.UintDialEditor arenaPointEditor = new DebugPageUtil.UintDialEditor ();	// 闘技大会ポイント

	/// <summary>
	/// Display-only copy of playerInfo.memberSlotCount, taken in ApplyPlayerInfo and drawn into the
	/// UnitMax label; it has no dial.
	/// </summary>
	private int unitMax;
	/// <summary>
	/// OnEnter binds each DialUI to the control center, this page, one editor, a label name,
	/// Validate and the Start method that sends its request.
	/// </summary>
	public DebugPageUtil.DialUI cluiRank = new DebugPageUtil.DialUI();
	public DebugPageUtil.DialUI cluiExp = new DebugPageUtil.DialUI();
	public DebugPageUtil.DialUI cluiMoney = new DebugPageUtil.DialUI();
	public DebugPageUtil.DialUI cluiStamina = new DebugPageUtil.DialUI();
	public DebugPageUtil.DialUI cluiFriendPoint = new DebugPageUtil.DialUI();
	public DebugPageUtil.DialUI cluiGem = new DebugPageUtil.DialUI();
	public DebugPageUtil.DialUI cluiLoginCount = new DebugPageUtil.DialUI();
	public DebugPageUtil.DialUI cluiDailyLoginCount = new DebugPageUtil.DialUI();
	public DebugPageUtil.DialUI cluiAlterLoginTime = new DebugPageUtil.DialUI();
	public DebugPageUtil.DialUI cluiNGem = new DebugPageUtil.DialUI ();
	public DebugPageUtil.DialUI cluiRGem = new DebugPageUtil.DialUI ();
	public DebugPageUtil.DialUI cluiSGem = new DebugPageUtil.DialUI ();
	public DebugPageUtil.DialUI cluiArenaTicket = new DebugPageUtil.DialUI ();
	public DebugPageUtil.DialUI cluiArenaPoint = new DebugPageUtil.DialUI ();

	/// <summary>
	/// One instance shared by every DialUI through Init.
	/// </summary>
	[SerializeField]
	private DebugPageUtil.UIControlCenter uiControlCenter = new DebugPageUtil.UIControlCenter();

	//--------------------------------
	// funciton
	//--------------------------------
	protected override string DesignConverter (string source)
	{
		// Each call swaps one "#ValueDial_<tag>#" placeholder for the expanded template. The
		// placeholders are matched whole, so "#ValueDial_Gem#" does not match inside
		// "#ValueDial_NormalGem#" and the order of these calls does not matter.
		source = ConvertPattern(source, "Rank", "ランク");
		source = ConvertPattern(source, "Exp", "経験値");
		source = ConvertPattern(source, "Money", "ｼﾞｪﾆｰ");
		source = ConvertPattern(source, "Gem", "念宝石");
		source = ConvertPattern(source, "Stamina", "ｽﾀﾐﾅ");
		source = ConvertPattern(source, "FriendPoint", "FP");
		source = ConvertPattern(source, "NormalGem", "ﾉｰﾏﾙ");
		source = ConvertPattern(source, "RareGem", "ﾚｱ");
		source = ConvertPattern(source, "SpecialGem", "ｽﾍﾟｼｬﾙ");
		source = ConvertPattern(source, "ArenaTicket", "ﾁｹｯﾄ");
		source = ConvertPattern(source, "ArenaPoint", "闘技P");
		source = ConvertPattern(source, "LoginCount", "通算ログイン");
		source = ConvertPattern(source, "DailyLoginCount", "連続ログイン");
		source = ConvertPattern(source, "AlterLoginTime", "ログイン時間");

		// Placeholders with no matching call stay in the source unchanged.
		return source;
	}

	private string ConvertPattern(string source, string tag, string valueName)
	{
		// The template is read again and normalised to "\n" line endings on every call, so each
		// tag starts from a fresh copy.
		string pattern = patternValueDial.GetTextUTF8 ();
		pattern = pattern.Replace("\r\n", "\n");
		string pREPLACE_TAG = "#REPLACE_TAG#";
		string pCALLBACK_SHIFT_RANK = "#CALLBACK_SHIFT_RANK#";
		string pCALLBACK_SHIFT_VALUE = "#CALLBACK_SHIFT_VALUE#";
		string pCALLBACK_APPLY = "#CALLBACK_APPLY#";
		string pVALUE_NAME = "#VALUE_NAME#";
		string pVALUE_VIEW_HANDLE = "#VALUE_VIEW_HANDLE#";

		// For tag "Rank" the template gets the callbacks OnDeltaRankRank, OnDeltaRankValue and
		// OnApplyRank and the label LabelRank, which is why the handlers below carry these exact
		// names.
		pattern = pattern.Replace(pREPLACE_TAG, tag);
		pattern = pattern.Replace(pCALLBACK_SHIFT_RANK, "OnDelta" + tag + "Rank");
		pattern = pattern.Replace(pCALLBACK_SHIFT_VALUE, "OnDelta" + tag + "Value");
		pattern = pattern.Replace(pCALLBACK_APPLY, "OnApply" + tag);
		pattern = pattern.Replace(pVALUE_NAME, valueName);
		pattern = pattern.Replace(pVALUE_VIEW_HANDLE, "Label" + tag);

		// Only the exact placeholder is replaced. If it is absent, source comes back unchanged.
		source = source.Replace("#ValueDial_" + tag + "#", pattern);

		return source;
	}

	/// <summary>
	/// Returns the enum member's name, so the layer name must match that spelling.
	/// </summary>
	public static string GetLayerName (DebugPageUnitFilter.ConnectLayer connectLayer)
	{
		return connectLayer.ToString ();
	}
	
	//--------------------------------
	// callback
	//--------------------------------
	void OnAuth ()
	{
		// TaskAuth2 re-enables the widgets through the base method; this page's own call makes
		// isEnable follow, so the back key works after authenticating. The dungeon pages' data is
		// loaded in between.
		StartCoroutine (MargeEnumerator (TaskAuth2 (), DebugPageTaskUtil.Task.TaskLoadDungeonInfo (), ActionToEnumerator (() => ChangeAllWidgetEnable (true))));
	}

	/// <summary>
	/// Template callback: delta arrives as a string and is parsed with int.Parse, which throws if
	/// it is not an integer. UpdateUI then validates and redraws every label, not only this one.
	/// </summary>
	void OnDeltaRankRank (string delta)
	{
		rankEditor.ShiftRank (int.Parse (delta));
		UpdateUI ();
	}
	void OnDeltaRankValue (string delta)
	{
		rankEditor.ShiftValue (int.Parse (delta));
		UpdateUI ();
	}
	/// <summary>
	/// Apply callbacks only start the DialUI's Task coroutine. The request itself is the Start
	/// method passed to cluiRank.Init in OnEnter.
	/// </summary>
	void OnApplyRank ()
	{
		StartCoroutine (cluiRank.Task ());
	}

	void OnDeltaExpRank (string delta)
	{
		expEditor.ShiftRank (int.Parse (delta));
		UpdateUI ();
	}
	void OnDeltaExpValue (string delta)
	{
		expEditor.ShiftValue (int.Parse (delta));
		UpdateUI ();
	}
	void OnApplyExp ()
	{
		StartCoroutine (cluiExp.Task ());
	}

	/// <summary>
	/// Same delta and apply pattern for money. Its request is StartAPIModRing.
	/// </summary>
	void OnDeltaMoneyRank (string delta)
	{
		moneyEditor.ShiftRank (int.Parse (delta));
		UpdateUI ();
	}
	void OnDeltaMoneyValue (string delta)
	{
		moneyEditor.ShiftValue (int.Parse (delta));
		UpdateUI ();
	}
	void OnApplyMoney ()
	{
		StartCoroutine (cluiMoney.Task ());
	}

	void OnDeltaGemRank (string delta)
	{
		gemEditor.ShiftRank (int.Parse (delta));
		UpdateUI ();
	}
	void OnDeltaGemValue (string delta)
	{
		gemEditor.ShiftValue (int.Parse (delta));
		UpdateUI ();
	}
	void OnApplyGem ()
	{
		StartCoroutine (cluiGem.Task ());
	}

	void OnDeltaStaminaRank (string delta)
	{
		staminaEditor.ShiftRank (int.Parse (delta));
		UpdateUI ();
	}
	void OnDeltaStaminaValue (string delta)
	{
		staminaEditor.ShiftValue (int.Parse (delta));
		UpdateUI ();
	}
	void OnApplyStamina ()
	{
		StartCoroutine (cluiStamina.Task ());
	}

	void OnDeltaFriendPointRank (string delta)
	{
		friendPointEditor.ShiftRank (int.Parse (delta));
		UpdateUI ();
	}
	void OnDeltaFriendPointValue (string delta)
	{
		friendPointEditor.ShiftValue (int.Parse (delta));
		UpdateUI ();
	}
	void OnApplyFriendPoint ()
	{
		StartCoroutine (cluiFriendPoint.Task ());
	}

	/// <summary>
	/// The normal, rare and special gem dials go through cluiNGem, cluiRGem and cluiSGem. All three
	/// requests end in StartAPIModExGem.
	/// </summary>
	void OnDeltaNormalGemRank (string delta)
	{
		normalGemEditor.ShiftRank (int.Parse (delta));
		UpdateUI ();
	}
	void OnDeltaNormalGemValue (string delta)
	{
		normalGemEditor.ShiftValue (int.Parse (delta));
		UpdateUI ();
	}
	void OnApplyNormalGem ()
	{
		StartCoroutine (cluiNGem.Task ());
	}

	void OnDeltaRareGemRank (string delta)
	{
		rareGemEditor.ShiftRank (int.Parse (delta));
		UpdateUI ();
	}
	void OnDeltaRareGemValue (string delta)
	{
		rareGemEditor.ShiftValue (int.Parse (delta));
		UpdateUI ();
	}
	void OnApplyRareGem ()
	{
		StartCoroutine (cluiRGem.Task ());
	}

	void OnDeltaSpecialGemRank (string delta)
	{
		specialGemEditor.ShiftRank (int.Parse (delta));
		UpdateUI ();
	}
	void OnDeltaSpecialGemValue (string delta)
	{
		specialGemEditor.ShiftValue (int.Parse (delta));
		UpdateUI ();
	}
	void OnApplySpecialGem ()
	{
		StartCoroutine (cluiSGem.Task ());
	}
	
	/// <summary>
	/// Applying the login count goes through StartAPILoginCount. On success that opens the daily
	/// update screen.
	/// </summary>
	void OnDeltaLoginCountRank (string delta)
	{
		loginCountEditor.ShiftRank (int.Parse (delta));
		UpdateUI ();
	}
	void OnDeltaLoginCountValue (string delta)
	{
		loginCountEditor.ShiftValue (int.Parse (delta));
		UpdateUI ();
	}
	void OnApplyLoginCount ()
	{
		StartCoroutine (cluiLoginCount.Task ());
	}
	
	void OnDeltaDailyLoginCountRank (string delta)
	{
		dailyLoginCountEditor.ShiftRank (int.Parse (delta));
		UpdateUI ();
	}
	void OnDeltaDailyLoginCountValue (string delta)
	{
		dailyLoginCountEditor.ShiftValue (int.Parse (delta));
		UpdateUI ();
	}
	void OnApplyDailyLoginCount ()
	{
		StartCoroutine (cluiDailyLoginCount.Task ());
	}

	void OnDeltaAlterLoginTimeRank (string delta)
	{
		alterLoginTimeEditor.ShiftRank (int.Parse (delta));
		UpdateUI ();
	}
	void OnDeltaAlterLoginTimeValue (string delta)
	{
		alterLoginTimeEditor.ShiftValue (int.Parse (delta));
		UpdateUI ();
	}
	void OnApplyAlterLoginTime ()
	{
		StartCoroutine (cluiAlterLoginTime.Task ());
	}

	void OnDeltaArenaTicketRank (string delta)
	{
		arenaTicketEditor.ShiftRank (int.Parse (delta));
		UpdateUI ();
	}
	void OnDeltaArenaTicketValue (string delta)
	{
		arenaTicketEditor.ShiftValue (int.Parse (delta));
		UpdateUI ();
	}
	void OnApplyArenaTicket ()
	{
		StartCoroutine (cluiArenaTicket.Task ());
	}

	/// <summary>
	/// Applying arena points is refused with a message when no arena event is running (arenaId &lt;
	/// 0).
	/// </summary>
	void OnDeltaArenaPointRank (string delta)
	{
		arenaPointEditor.ShiftRank (int.Parse (delta));
		UpdateUI ();
	}
	void OnDeltaArenaPointValue (string delta)
	{
		arenaPointEditor.ShiftValue (int.Parse (delta));
		UpdateUI ();
	}
	void OnApplyArenaPoint ()
	{
		StartCoroutine (cluiArenaPoint.Task ());
	}

	/// <summary>
	/// Server-side delete. Afterwards TaskDeleteArenaAchieve resets the local arena timer and list.
	/// </summary>
	void OnDeleteArenaAchieve ()
	{
		StartCoroutine (TaskDeleteArenaAchieve ());
	}

	/// <summary>
	/// Passing true resets the friend point label and reloads player data afterwards.
	/// </summary>
	void OnAddFriendPoint ()
	{
		StartCoroutine (TaskAddFriendPoint (true));
	}
	void OnMaxStamina ()
	{
		StartCoroutine (TaskMaxStamina ());
	}
	
	/// <summary>
	/// Sends extendUnitMax and then reloads player data, which refreshes unitMax.
	/// </summary>
	void OnAddUnitMax ()
	{
		StartCoroutine (TaskAddUnitMax ());
	}
	

	void OnOpenDailyUpdate ()
	{
		OpenDailyUpdate ();
	}

	/// <summary>
	/// Leaves this page for the home manager's DailyUpdate mode. Used after login count and login
	/// time edits.
	/// </summary>
	void OpenDailyUpdate ()
	{
		HomeManager.Instance.TransitTo (TransitMode.DailyUpdate);
	}

	void OnCacheClearAKey ()
	{
		StartCoroutine (TaskCacheClearAKey ());
	}
	void OnCacheClearUserData ()
	{
		StartCoroutine (TaskCacheClearUserData ());
	}
	/// <summary>
	/// The local birthday is cleared and saved before the server request, so the Birthday label
	/// already shows an empty value while deletebirth is running.
	/// </summary>
	void OnResetBirthday ()
	{
		GlobalObject.instance.playerInfo.birthDay2 = string.Empty;
		GlobalObject.instance.playerInfo.Save ();
		UpdateUI ();
		StartCoroutine(TaskResetBirthday ());
	}
	
	/// <summary>
	/// UpdateUI runs before the request, so the labels show the state before the reset.
	/// </summary>
	void OnResetThisMonthBillingInfo ()
	{
		UpdateUI ();
		StartCoroutine(TaskResetThisMonthBillingInfo ());
	}
	
	/// <summary>
	/// The delete flow belongs to HomeManager; this page only starts it.
	/// </summary>
	void OnUserDelete ()
	{
		HomeManager.Instance.StartDebugUserDelete ();
	}

	void OnSyncArena ()
	{
		// Starts the arena fetch and reopens this page once its reply is in.
		GlobalObject go = GlobalObject.instance;
		go.net.StartArenaInfo ();
		StartCoroutine (MargeEnumerator (DebugPageTaskUtil.Task.TaskWaitAppNetIsDone (), ActionToEnumerator (() => ChangePage (this))));
	}
	
	//--------------------------------
	// event
	//--------------------------------
	void Update ()
	{
		// Nothing runs per frame, whether the page is open or closed.
		if (!isOpen) {
			return;
		}
	}
	
	/// <summary>
	/// One-shot cache clear: Validate runs, Message is reset to "---" and widgets are disabled. The
	/// first wait keeps this request from starting while another one is still pending on the shared
	/// AppNet.
	/// </summary>
	IEnumerator TaskCacheClearAKey ()
	{
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;

		Validate ();

		pageLayout.GetWidget ("Message").GetComponentInChildren<UILabel> ().text = "---";

		ChangeAllWidgetEnable(false);

		while (net.state == Net.State.Wait) {
			yield return null;
		}

		// Its first Use flag is true, unlike the other debug calls here. The Run callback is
		// empty, so the result is read only from net.state after the wait.
		net.ReadyDebugJSON ("cache/clearakey")
		.Use (true, true, false, false)
		.Run (res => {
		});

		while (net.state == Net.State.Wait) {
			yield return null;
		}

		// Widgets come back before the result is checked. On success Message stays "---"; only a
		// network failure is reported.
		ChangeAllWidgetEnable(true);
		
		if (net.state != Net.State.Succeeded) {
			pageLayout.GetWidget ("Message").GetComponentInChildren<UILabel> ().text = "[ff0000]失敗(ﾈｯﾄﾜｰｸ)";
		}
	}

	/// <summary>
	/// Same flow as TaskCacheClearAKey, but this one also parses the reply to tell a server refusal
	/// from success.
	/// </summary>
	IEnumerator TaskCacheClearUserData ()
	{
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;
		
		Validate ();
		
		pageLayout.GetWidget ("Message").GetComponentInChildren<UILabel> ().text = "---";
		
		ChangeAllWidgetEnable(false);
		
		while (net.state == Net.State.Wait) {
			yield return null;
		}

		net.ReadyDebugJSON ("cache/clearuserdata")
		.Use (false, true, false, false)
		.Run (res => {
		});

		while (net.state == Net.State.Wait) {
			yield return null;
		}
	
		ChangeAllWidgetEnable(true);
		
		if (net.state == Net.State.Succeeded) {
			// The reply is a plain ResBase. Here res == 0 counts as success and any other code as
			// a response failure.
			var res = net.JsonToObject<ResBase> (true);
			if (res.res == 0) {
				pageLayout.GetWidget ("Message").GetComponentInChildren<UILabel> ().text = "成功";
			} else {
				pageLayout.GetWidget ("Message").GetComponentInChildren<UILabel> ().text = "[ff0000]失敗(ﾚｽﾎﾟﾝｽ)";
			}
		} else {
			pageLayout.GetWidget ("Message").GetComponentInChildren<UILabel> ().text = "[ff0000]失敗(ﾈｯﾄﾜｰｸ)";
		}
	}

	/// <summary>
	/// Does not call Validate or reset Message to "---"; it only disables the widgets during the
	/// request.
	/// </summary>
	IEnumerator TaskDeleteArenaAchieve ()
	{
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;

		ChangeAllWidgetEnable(false);
		
		while (net.state == Net.State.Wait) {
			yield return null;
		}
		
		net.ReadyDebug ("deletearenaachieve")
		.Use (false, true, false, false)
		.Run (r => {});
		
		while (net.state == Net.State.Wait) {
			yield return null;
		}

		// These two resets run whether or not the request succeeded.
		go.ResetArenaInfoUpdateTimer ();
		go.ResetCurrentArenaList ();

		ChangeAllWidgetEnable(true);
		
		if (net.state == Net.State.Succeeded) {
			pageLayout.GetWidget ("Message").GetComponentInChildren<UILabel> ().text = "成功";
		} else {
			pageLayout.GetWidget ("Message").GetComponentInChildren<UILabel> ().text = "[ff0000]失敗(ﾈｯﾄﾜｰｸ)";
		}
	}
	
	IEnumerator TaskResetBirthday ()
	{
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;
		
		ChangeAllWidgetEnable(false);
		
		while (net.state == Net.State.Wait) {
			yield return null;
		}
		
		// Sent with no parameters. Success is judged only by the network state.
		net.StartDebug ("deletebirth", null);
	
		while (net.state == Net.State.Wait) {
			yield return null;
		}
		
		ChangeAllWidgetEnable(true);
		
		if (net.state == Net.State.Succeeded) {
			pageLayout.GetWidget ("Message").GetComponentInChildren<UILabel> ().text = "成功";
		} else {
			pageLayout.GetWidget ("Message").GetComponentInChildren<UILabel> ().text = "[ff0000]失敗(ﾈｯﾄﾜｰｸ)";
		}
	}
	
	IEnumerator TaskResetThisMonthBillingInfo ()
	{
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;
		
		ChangeAllWidgetEnable(false);
		
		while (net.state == Net.State.Wait) {
			yield return null;
		}
		
		// Same flow as TaskResetBirthday, using the deletemonthlyamount endpoint.
		net.StartDebug ("deletemonthlyamount", null);

		while (net.state == Net.State.Wait) {
			yield return null;
		}
		
		ChangeAllWidgetEnable(true);
		
		if (net.state == Net.State.Succeeded) {
			pageLayout.GetWidget ("Message").GetComponentInChildren<UILabel> ().text = "成功";
		} else {
			pageLayout.GetWidget ("Message").GetComponentInChildren<UILabel> ().text = "[ff0000]失敗(ﾈｯﾄﾜｰｸ)";
		}
	}

	/// <summary>
	/// Checks only the rank, exp, money, friend point and stamina editors. Exp and stamina get
	/// their maxValue from playerInfo first, so those limits follow the current player.
	/// </summary>
	void Validate ()
	{
		rankEditor.Validate ();
		expEditor.maxValue = GlobalObject.instance.playerInfo.GetNeedExp ();
		expEditor.Validate ();
		moneyEditor.Validate ();
		friendPointEditor.Validate ();
		staminaEditor.maxValue = GlobalObject.instance.playerInfo.GetStamina ();
		staminaEditor.Validate ();
	}

	/// <summary>
	/// Public so other code can run it. With updateUI false, the label is not blanked and player
	/// data is not reloaded afterwards.
	/// </summary>
	public IEnumerator TaskAddFriendPoint (bool updateUI)
	{
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;

		Validate ();

		if (updateUI) {
			pageLayout.GetWidget ("LabelFriendPoint").GetComponentInChildren<UILabel> ().text = "---";
		}

		ChangeAllWidgetEnable(false);

		while (net.state == Net.State.Wait) {
			yield return null;
		}

		// The endpoint is called with an empty parameter dictionary.
		Dictionary<string, string> paramList = new Dictionary<string, string> ();
		net.StartDebug ("addFriendPoint", paramList);

		while (net.state == Net.State.Wait) {
			yield return null;
		}

		ChangeAllWidgetEnable(true);

		if (updateUI) {
			yield return StartCoroutine (TaskGetPlayerDataLegacy ());
		}
	}

	/// <summary>
	/// Unlike the other tasks, it waits for TaskGetPlayerData before turning the widgets back on,
	/// so the controls stay locked until the new stamina has been loaded.
	/// </summary>
	public IEnumerator TaskMaxStamina ()
	{
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;
		
		Validate ();
		
		pageLayout.GetWidget ("Stamina").GetComponentInChildren<UILabel> ().text = "---";
		
		ChangeAllWidgetEnable(false);
		
		while (net.state == Net.State.Wait) {
			yield return null;
		}
		
		Dictionary<string, string> paramList = new Dictionary<string, string> ();
		net.StartDebug ("staminaMax", paramList);
		
		while (net.state == Net.State.Wait) {
			yield return null;
		}
		
		yield return StartCoroutine (TaskGetPlayerData (new Hashtable ()));

		ChangeAllWidgetEnable(true);
	}

	/// <summary>
	/// Blanks UnitMax, sends extendUnitMax, then reloads player data through the legacy path so
	/// ApplyPlayerInfo can store the new memberSlotCount.
	/// </summary>
	public IEnumerator TaskAddUnitMax ()
	{
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;
		
		Validate ();
		
		pageLayout.GetWidget ("UnitMax").GetComponentInChildren<UILabel> ().text = "---";
		
		ChangeAllWidgetEnable(false);
		
		while (net.state == Net.State.Wait) {
			yield return null;
		}
		
		Dictionary<string, string> paramList = new Dictionary<string, string> ();
		net.StartDebug ("extendUnitMax", paramList);
		
		while (net.state == Net.State.Wait) {
			yield return null;
		}

		ChangeAllWidgetEnable(true);
		
		yield return StartCoroutine (TaskGetPlayerDataLegacy ());
	}

	/// <summary>
	/// Hides the base method instead of overriding it. Calls made through a DebugPageUserMenu
	/// reference also set isEnable, while calls made through the base type change only the widgets.
	/// </summary>
	public void ChangeAllWidgetEnable (bool enable)
	{
		base.ChangeAllWidgetEnable (enable);
		isEnable = enable;
	}

	/// <summary>
	/// Validate runs first, so every label shows the values after limits are applied. This method
	/// runs after each dial change and after each successful reply.
	/// </summary>
	public override void UpdateUI ()
	{
		Validate ();

		pageLayout.GetWidget ("LabelRank").GetComponentInChildren<UILabel> ().text = rankEditor.ToNGUIString ();
		pageLayout.GetWidget ("LabelExp").GetComponentInChildren<UILabel> ().text = expEditor.ToNGUIString ();
		pageLayout.GetWidget ("LabelMoney").GetComponentInChildren<UILabel> ().text = moneyEditor.ToNGUIString ();
		pageLayout.GetWidget ("LabelFriendPoint").GetComponentInChildren<UILabel> ().text = friendPointEditor.ToNGUIString ();
		pageLayout.GetWidget ("LabelStamina").GetComponentInChildren<UILabel> ().text = staminaEditor.ToNGUIString ();
		pageLayout.GetWidget ("LabelGem").GetComponentInChildren<UILabel> ().text = gemEditor.ToNGUIString ();
		pageLayout.GetWidget ("UnitMax").GetComponentInChildren<UILabel> ().text = unitMax.ToString ();
		pageLayout.GetWidget ("LabelLoginCount").GetComponentInChildren<UILabel> ().text = loginCountEditor.ToNGUIString ();
		pageLayout.GetWidget ("LabelDailyLoginCount").GetComponentInChildren<UILabel> ().text = dailyLoginCountEditor.ToNGUIString ();
		pageLayout.GetWidget ("LabelAlterLoginTime").GetComponentInChildren<UILabel> ().text = alterLoginTimeEditor.ToNGUIString ();
		pageLayout.GetWidget ("LabelNormalGem").GetComponentInChildren<UILabel> ().text = normalGemEditor.ToNGUIString ();
		pageLayout.GetWidget ("LabelRareGem").GetComponentInChildren<UILabel> ().text = rareGemEditor.ToNGUIString ();
		pageLayout.GetWidget ("LabelSpecialGem").GetComponentInChildren<UILabel> ().text = specialGemEditor.ToNGUIString ();
		pageLayout.GetWidget ("LabelArenaTicket").GetComponentInChildren<UILabel> ().text = arenaTicketEditor.ToNGUIString ();
		pageLayout.GetWidget ("LabelArenaPoint").GetComponentInChildren<UILabel> ().text = arenaPointEditor.ToNGUIString ();
		// A negative arenaId is shown in yellow as no event running. This matches the check that
		// refuses arena point edits.
		pageLayout.GetWidget ("ArenaState").GetComponentInChildren<UILabel> ().text =
			"イベント状態:" +
			((GlobalObject.instance.arenaId < 0) ? "[ffff00]なし" : "開催中");
		
		// The value is wrapped in quotes, so an empty birthday shows up as "".
		pageLayout.GetWidget ("Birthday").GetComponentInChildren<UILabel> ().text =
			"birthday = \"" + GlobalObject.instance.playerInfo.birthDay2 + "\"";

		GlobalObject go = GlobalObject.instance;
		// With no akey, every widget except AuthButton is disabled, so authenticating is the only
		// thing left to do. OnAuth turns the widgets back on afterwards.
		if (string.IsNullOrEmpty (go.net.akey)) {
			ChangeAllWidgetEnable (false);
			pageLayout.GetWidget ("AuthButton").GetComponent<UIButton> ().isEnabled = true;
		}
	}

	/// <summary>
	/// Starts the API mod rank.
	/// </summary>
	void StartAPIModRank ()
	{
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;
		// Sends cluiRank's editor value through GetSafeValue as "rank". RunBy hands the reply to
		// RecieveAPIModRank as a parsed ResDebugModRank.
		net.ReadyDebugJSON ("modrank")
			.AddParam ("rank", cluiRank.dialEditor.GetSafeValue ())
			.RunBy<ResDebugModRank>(RecieveAPIModRank);
	}

	/// <summary>
	/// Recieves the API mod rank.
	/// </summary>
	void RecieveAPIModRank (ResDebugModRank res)
	{
		GlobalObject go = GlobalObject.instance;
		// A null reply means the request failed. A non-zero res is a server-side refusal and is
		// shown as a yellow message.
		if (res == null) {
			cluiRank.NetErrorPostProcess ();
			return;
		}
		if (res.res != 0) {
			cluiRank.NetErrorPostProcess ("[ffff00]{res:1}");
			return;
		}

		// Rank, exp and stamina are updated together from one reply, and UpdateUI redraws them.
		go.playerInfo.rank = res.rank;
		go.playerInfo.exp = res.exp;
		go.playerInfo.stamina = res.sta;
		go.playerInfo.lastStaminaTime = res.sta_time;

		UpdateUI ();
	}

	/// <summary>
	/// Starts the API mod exp.
	/// </summary>
	void StartAPIModExp ()
	{
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;
		net.ReadyDebugJSON ("modExp")
			.AddParam ("exp", cluiExp.dialEditor.GetSafeValue ())
			.RunBy<ResDebugModRank>(RecieveAPIModExp);
	}

	/// <summary>
	/// Recieves the API mod exp.
	/// </summary>
	void RecieveAPIModExp (ResDebugModRank res)
	{
		GlobalObject go = GlobalObject.instance;

		// Only a null reply is treated as an error here. Otherwise rank and exp are taken from the
		// reply.
		if (res == null) {
			cluiExp.NetErrorPostProcess ();
			return;
		}

		go.playerInfo.rank = res.rank;
		go.playerInfo.exp = res.exp;
		
		UpdateUI ();
	}

	/// <summary>
	/// Starts the API mod ring.
	/// </summary>
	void StartAPIModRing ()
	{
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;
		// The money dial is sent as "ring", and the reply's ring becomes playerInfo.money.
		net.ReadyDebugJSON ("user/modring")
			.AddParam ("ring", cluiMoney.dialEditor.GetSafeValue ())
			.RunBy<ResDebugRing>(RecieveAPIModRing);
	}

	/// <summary>
	/// Recieves the API mod ring.
	/// </summary>
	void RecieveAPIModRing (ResDebugRing res)
	{
		GlobalObject go = GlobalObject.instance;

		if (res == null) {
			cluiMoney.NetErrorPostProcess ();
			return;
		}
		
		go.playerInfo.money = res.ring;
		
		UpdateUI ();
	}

	/// <summary>
	/// Starts the API mod stamina.
	/// </summary>
	void StartAPIModStamina ()
	{
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;
		// Sends "st" and keeps both the stamina value and the stamina time from the reply.
		net.ReadyDebugJSON ("user/modstamina")
			.Use (false, true, false, false)
			.AddParam ("st", cluiStamina.dialEditor.GetSafeValue ())
			.RunBy<ResDebugModStamina>(RecieveAPIModStamina);
	}

	/// <summary>
	/// Recieves the API mod stamina.
	/// </summary>
	void RecieveAPIModStamina (ResDebugModStamina res)
	{
		GlobalObject go = GlobalObject.instance;
		
		if (res == null) {
			cluiStamina.NetErrorPostProcess ();
			return;
		}
		
		go.playerInfo.stamina = res.st;
		go.playerInfo.lastStaminaTime = res.st_time;
		
		UpdateUI ();
	}

	/// <summary>
	/// Starts the API mod friend point.
	/// </summary>
	void StartAPIModFriendPoint ()
	{
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;
		// Sends "fp". The reply's fp replaces playerInfo.friendPoint.
		net.ReadyDebugJSON ("modFriendPoint")
			.Use (false, true, false, false)
			.AddParam ("fp", cluiFriendPoint.dialEditor.GetSafeValue ())
			.RunBy<ResDebugModFriendPoint>(RecieveAPIModFriendPoint);
	}

	/// <summary>
	/// Recieves the API mod friend point.
	/// </summary>
	void RecieveAPIModFriendPoint (ResDebugModFriendPoint res)
	{
		GlobalObject go = GlobalObject.instance;
		
		if (res == null) {
			cluiFriendPoint.NetErrorPostProcess ();
			return;
		}
		
		go.playerInfo.friendPoint = res.fp;
		
		UpdateUI ();
	}

	/// <summary>
	/// Starts the API mod gem.
	/// </summary>
	void StartAPIModGem ()
	{
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;
		// The value comes from gemEditor itself, which is the editor bound to cluiGem in OnEnter.
		net.ReadyDebugJSON ("modJewel")
			.Use (false, true, false, false)
			.AddParam ("num", gemEditor.GetSafeValue ())
			.RunBy<ResDebugModGewel>(RecieveAPIModGem);
	}

	/// <summary>
	/// Recieves the API mod gem.
	/// </summary>
	void RecieveAPIModGem (ResDebugModGewel res)
	{
		GlobalObject go = GlobalObject.instance;
		
		if (res == null) {
			cluiGem.NetErrorPostProcess ();
			return;
		}
		
		go.playerInfo.gem = res.jewel;
		
		UpdateUI ();
	}
	
	/// <summary>
	/// Starts the api login count.
	/// </summary>
	void StartAPILoginCount ()
	{
		AppNet net = GlobalObject.instance.net;
		
		// Sent with RunBy<ResBase>. On success the labels are redrawn and the page moves to the
		// daily update screen.
		net.ReadyDebugJSON ("user/logincount")
			.Use (false, true, false, false)
			.AddParam ("cnt", loginCountEditor.GetSafeValue ())
			.RunBy<ResBase>(RecieveAPILoginCount);
	}

	/// <summary>
	/// Recieves the api login count.
	/// </summary>
	/// <param name="res">Res.</param>
	void RecieveAPILoginCount (ResBase res)
	{
		if (res == null) {
			cluiLoginCount.NetErrorPostProcess ();
			return;
		}
		UpdateUI ();
		OnOpenDailyUpdate ();
	}
	
	/// <summary>
	/// Starts the api continuous login count.
	/// </summary>
	void StartAPIContinuousLoginCount ()
	{
		AppNet net = GlobalObject.instance.net;
		
		// Uses Run instead of RunBy. On success it goes straight to the daily update screen
		// without calling UpdateUI.
		net.ReadyDebugJSON ("user/continuouslogincount")
			.Use (false, true, false, false)
			.AddParam ("cnt", dailyLoginCountEditor.GetSafeValue ())
			.Run (RecieveAPIContinuousLoginCount);
	}
	
	/// <summary>
	/// Recieves the api continuous login count.
	/// </summary>
	/// <param name="res">Res.</param>
	void RecieveAPIContinuousLoginCount (ResBase res)
	{
		if (res == null) {
			cluiDailyLoginCount.NetErrorPostProcess ();
			return;
		}
		
		OpenDailyUpdate ();
	}

	/// <summary>
	/// Starts the api alter login time.
	/// </summary>
	void StartAPIAlterLoginTime ()
	{
		AppNet net = GlobalObject.instance.net;
		
		// The editor value is sent as "diff". Success also ends on the daily update screen.
		net.ReadyDebugJSON ("user/alterlogintime")
			.Use (false, true, false, false)
			.AddParam ("diff", alterLoginTimeEditor.GetSafeValue ())
			.Run (RecieveAPIAlterLoginTime);
	}

	/// <summary>
	/// Recieves the api alter login time.
	/// </summary>
	/// <param name="res">Res.</param>
	void RecieveAPIAlterLoginTime (ResBase res)
	{
		if (res == null) {
			cluiAlterLoginTime.NetErrorPostProcess ();
			return;
		}
		UpdateUI ();
		OnOpenDailyUpdate ();
	}
	
	/// <summary>
	/// Starts the API mod arena point.
	/// </summary>
	void StartAPIArenaPoint ()
	{
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;

		// No request is sent while arenaId is negative; the DialUI shows the closed-event message
		// instead.
		if (go.arenaId < 0) {
			cluiArenaPoint.NetErrorPostProcess ("[ffff00]イベント\n開催時間外");
			return;
		}

		// Sends the event id and the new point value. The reply is ignored, and the arena info is
		// fetched again so the page shows what the server now holds.
		net.ReadyDebugJSON ("modbattlepoint")
			.Use (false, true, false, false)
			.AddParam ("aid", go.arenaId)
			.AddParam ("bp", arenaPointEditor.GetSafeValue ())
			.Run (res => StartAPIArenaInfo (cluiArenaPoint));
	}

	void StartAPIArenaInfo (DebugPageUtil.DialUI clui)
	{
		StartCoroutine (TaskAPIArenaInfo (clui));
	}

	/// <summary>
	/// Waits on net.isDone rather than net.state. UpdateUI runs before the error check, so the
	/// labels are redrawn even when the fetch failed.
	/// </summary>
	IEnumerator TaskAPIArenaInfo (DebugPageUtil.DialUI clui)
	{
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;
		net.StartArenaInfo ();

		while (!net.isDone) {
			yield return null;
		}
		UpdateUI ();

		if (net.isError) {
			clui.NetErrorPostProcess ();
			yield break;
		}
	}

	/// <summary>
	/// Starts the API mod normal gem.
	/// </summary>
	void StartAPIModNormalGem ()
	{
		GlobalObject go = GlobalObject.instance;
		
		// The request carries a difference, not a total. If playerInfo.normalGem is 120 and the
		// dial reads 150, this sends normal=30, rare=0, special=0; a dial of 100 sends -20.
		StartAPIModExGem (normalGemEditor.GetSafeValue () - go.playerInfo.normalGem, 0, 0);
	}
	
	/// <summary>
	/// Starts the API mod rare gem.
	/// </summary>
	void StartAPIModRareGem ()
	{
		GlobalObject go = GlobalObject.instance;
		
		StartAPIModExGem (0, rareGemEditor.GetSafeValue () - go.playerInfo.rareGem, 0);
	}

	/// <summary>
	/// Starts the API mod special gem.
	/// </summary>
	void StartAPIModSpecialGem ()
	{
		GlobalObject go = GlobalObject.instance;
		
		StartAPIModExGem (0, 0, specialGemEditor.GetSafeValue () - go.playerInfo.specialGem);
	}

	/// <summary>
	/// Starts the API mod ex gem.
	/// </summary>
	void StartAPIModExGem (int deltaNormal, int deltaRare, int deltaSpecial)
	{
		// All three gem dials share this request. Only one parameter is non-zero for any single
		// dial.
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;
		net.ReadyDebugJSON ("modjem")
			.Use (false, true, false, false)
			.AddParam ("normal", deltaNormal)
			.AddParam ("rare", deltaRare)
			.AddParam ("special", deltaSpecial)
			.RunBy<ResDebugModGem>(RecieveAPIExGem);
	}

	/// <summary>
	/// Recieves the API mod ex gem.
	/// </summary>
	void RecieveAPIExGem (ResDebugModGem res)
	{
		// The shared reply cannot tell which dial started the request, so all three DialUIs show
		// the error.
		if (res == null) {
			cluiNGem.NetErrorPostProcess ();
			cluiRGem.NetErrorPostProcess ();
			cluiSGem.NetErrorPostProcess ();
			return;
		}
		GlobalObject go = GlobalObject.instance;

		// The reply's totals overwrite all three counts, including those of the two dials that
		// were not applied.
		go.playerInfo.normalGem = res.normal;
		go.playerInfo.rareGem = res.rare;
		go.playerInfo.specialGem = res.special;
		UpdateUI ();
	}

	/// <summary>
	/// Starts the API mod arena ticket.
	/// </summary>
	void StartAPIModArenaTicket ()
	{
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;
		// Sends cluiArenaTicket's editor value as "bt".
		net.ReadyDebugJSON ("modbattleticket")
			.Use (false, true, false, false)
			.AddParam ("bt", cluiArenaTicket.dialEditor.GetSafeValue ())
			.RunBy<ResDebugModBattleTicket>(RecieveAPIModArenaTicket);
	}

	/// <summary>
	/// Recieves the API mod arena ticket.
	/// </summary>
	void RecieveAPIModArenaTicket (ResDebugModBattleTicket res)
	{
		if (res == null) {
			cluiArenaTicket.NetErrorPostProcess ();
			return;
		}
		GlobalObject go = GlobalObject.instance;
		
		// A null reply is handled above. Otherwise the ticket count comes straight from the reply.
		go.playerInfo.arenaTicket = res.bt;
		UpdateUI ();
	}

	//--------------------------------
	// override function
	//--------------------------------
	protected override void OnEnter ()
	{
		// The rank limit must be set before ApplyPlayerInfo, because that call seeds the editors
		// and runs UpdateUI, which validates them.
		rankEditor.maxValue = GlobalObject.instance.playerParamInfo.maxRank;

		AppNet net = GlobalObject.instance.net;
		ResLoginBonusInfo info = net.resLoginBonusInfo;
		ApplyPlayerInfo (true);

		// Binding happens after seeding. Each DialUI gets Validate plus its own Start method,
		// which is what its Apply callback ends up sending.
		cluiRank.Init (uiControlCenter, this, rankEditor, "LabelRank", Validate, StartAPIModRank);
		cluiExp.Init (uiControlCenter, this, expEditor, "LabelExp", Validate, StartAPIModExp);
		cluiMoney.Init (uiControlCenter, this, moneyEditor, "LabelMoney", Validate, StartAPIModRing);
		cluiStamina.Init (uiControlCenter, this, staminaEditor, "LabelStamina", Validate, StartAPIModStamina);
		cluiFriendPoint.Init (uiControlCenter, this, friendPointEditor, "LabelFriendPoint", Validate, StartAPIModFriendPoint);
		cluiGem.Init (uiControlCenter, this, gemEditor, "LabelGem", Validate, StartAPIModGem);
		cluiLoginCount.Init (uiControlCenter, this, loginCountEditor, "LabelLoginCount", Validate, StartAPILoginCount);
		cluiDailyLoginCount.Init (uiControlCenter, this, dailyLoginCountEditor, "LabelDailyLoginCount", Validate, StartAPIContinuousLoginCount);
		cluiAlterLoginTime.Init (uiControlCenter, this, alterLoginTimeEditor, "LabelAlterLoginTime", Validate, StartAPIAlterLoginTime);
		cluiNGem.Init (uiControlCenter, this, normalGemEditor, "LabelNormalGem", Validate, StartAPIModNormalGem);
		cluiRGem.Init (uiControlCenter, this, rareGemEditor, "LabelRareGem", Validate, StartAPIModRareGem);
		cluiSGem.Init (uiControlCenter, this, specialGemEditor, "LabelSpecialGem", Validate, StartAPIModSpecialGem);
		cluiArenaTicket.Init (uiControlCenter, this, arenaTicketEditor, "LabelArenaTicket", Validate, StartAPIModArenaTicket);
		cluiArenaPoint.Init (uiControlCenter, this, arenaPointEditor, "LabelArenaPoint", Validate, StartAPIArenaPoint);
	}

	/// <summary>
	/// Does nothing on failure, so the editors keep their previous values. Arena point comes from
	/// GlobalObject.arenaPoint, not from playerInfo.
	/// </summary>
	protected override void ApplyPlayerInfo (bool success)
	{
		if (success) {
			GlobalObject go = GlobalObject.instance;
			rankEditor.SetValue (go.playerInfo.rank);
			expEditor.SetValue (go.playerInfo.exp);
			moneyEditor.SetValue (go.playerInfo.money);
			gemEditor.SetValue (go.playerInfo.gem);
			friendPointEditor.SetValue (go.playerInfo.friendPoint);
			staminaEditor.SetValue (go.playerInfo.stamina);
			// Kept as a plain int because UnitMax is a read-only label, changed only through
			// TaskAddUnitMax.
			unitMax = go.playerInfo.memberSlotCount;
			normalGemEditor.SetValue (go.playerInfo.normalGem);
			rareGemEditor.SetValue (go.playerInfo.rareGem);
			specialGemEditor.SetValue (go.playerInfo.specialGem);
			arenaTicketEditor.SetValue (go.playerInfo.arenaTicket);
			arenaPointEditor.SetValue (go.arenaPoint);
			UpdateUI();
		}
	}
}
