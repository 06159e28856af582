/*
 * Debug page that edits one friend account on the server: the friend's rank, and the leader unit
 * of the current deck (its unit id, level, skill level and ability level). On entry it requests
 * the friend's player data and copies it into five dials. The user nudges the dials through the
 * delta handlers. Applying a dial runs a chain of coroutines: a debug API request whose callback
 * marks an AsyncTask done or failed, then a wait for the network, then a deck save for the leader
 * dials, then a fresh getdata sync that redraws the labels. Update also steps the leader unit id
 * dial toward the next battle-capable unit in the master data.
 */
using UnityEngine;
using System.Collections;
using Debug = UnityEngine.Debug;
using LitJson;

public class DebugPageFriendEdit : DebugPageBase {
	/// <summary>
	/// Account id of the friend being edited. Every request here targets it, either as the fid
	/// parameter or through HackUserId, and Reflesh and DesignConverter look it up in the player's
	/// friend list.
	/// </summary>
	public int userId;
	/// <summary>
	/// Rank copied from the friend list by Reflesh, clamped by Validate and sent by TaskApplyRank;
	/// Init also seeds the rank dial from it.
	/// </summary>
	public int rank;
	/// <summary>
	/// Seconds handed to DebugPageTaskUtility.Timeout by each TaskChange coroutine.
	/// </summary>
	private const float timeOutSeconds = 5.0f;
	/// <summary>
	/// Last getdata response for the friend, null until the first response arrives. The leader
	/// getters read from it, so they reflect the last sync rather than the dials.
	/// </summary>
	private ResGetPlayerData friendData;
	/// <summary>
	/// Deck slot number of the leader unit. Each sync sets it from the current deck, the addunit
	/// response overwrites it, and TaskAPISaveDeck writes it into all three decks.
	/// </summary>
	public int leaderUnitNo;
	/// <summary>
	/// Direction of a pending unit id search: +1 or -1, or 0 when idle. It is set from the sign of
	/// the last id delta and cleared when UpdateUnitId lands on a battle-capable unit.
	/// </summary>
	int unitIdSearch = 0;
	/// <summary>
	/// Largest unit id in the master data, found in OnEnter. It stays -1 if the master has no
	/// units, and it is the wrap point for the id search.
	/// </summary>
	int unitIdMax = -1;

	/// <summary>
	/// Shared by all five dials, each of which registers with it in Init.
	/// </summary>
	[SerializeField]
	DebugPageUtil.UIControlCenter controlCenter = new DebugPageUtil.UIControlCenter();

	[SerializeField]
	private DebugPageUtil.DialUI2 dialRank = new DebugPageUtil.DialUI2();
	[SerializeField]
	private DebugPageUtil.DialUI2 dialLeaderUnitId = new DebugPageUtil.DialUI2();
	[SerializeField]
	private DebugPageUtil.DialUI2 dialLeaderUnitLevel = new DebugPageUtil.DialUI2();
	[SerializeField]
	private DebugPageUtil.DialUI2 dialLeaderUnitSkillLevel = new DebugPageUtil.DialUI2();
	[SerializeField]
	private DebugPageUtil.DialUI2 dialLeaderUnitAbilityLevel = new DebugPageUtil.DialUI2();
	
	// convert macro => user info

	protected override string DesignConverter(string source) {
		// Fills layout placeholders with the friend's id, name and last login time from the local
		// friend list, and calls Reflesh to copy the rank before the page text is returned.
		GlobalObject game = GlobalObject.instance;

		// Get current info
		FriendInfo friendInfo = game.playerInfo.friends.Find((f) => { return f.userId == this.userId; } );

		// Convert
		source = source.Replace("#FRIEND_ID#", "ID: " + friendInfo.userId);
		source = source.Replace("#FRIEND_NAME#", "名前: " + friendInfo.name);
		source = source.Replace("#FRIEND_PLAYTIME#", "[世界標準]最終ﾛｸｲﾝ:" + TimeUtil.GetDateTimeUTC(friendInfo.lastPlayTime));

		Reflesh();

		return source;
	}


	protected override void OnEnter() {
		// Get max unit id to skip invalid unit id
		GlobalObject game = GlobalObject.instance;
		// Max starts from the field's current value, and the field is not reset here, so the -1
		// start applies only to the first entry.
		foreach(var unit in game.units.Values) {
			this.unitIdMax = Mathf.Max(unit.id, this.unitIdMax);
		}
		
		// UIﾗｲﾌﾞﾗﾘ構築系処理なので、ｺﾝｽﾄﾗｸﾄだと呼べなかったのでOnEnterで呼出へ変更
		Init();

		UpdateUIWaitSync();

		// The data request comes last; its callback fills the dials and redraws the labels once
		// the response arrives.
		OnGetFriendData();
	}

	void OnDeltaRankValue(string delta) {
		// Rank changes are applied at once: the dial's task starts right after the shift, whereas
		// the leader dials wait for OnApplyLeaderChange.
		this.dialRank.dialEditor.ShiftValue(int.Parse(delta));
		Validate();
		UpdateUI();

		StartCoroutine(this.dialRank.Task());
	}

	void OnDeltaRankRank(string delta) {
		this.dialRank.dialEditor.ShiftRank(int.Parse(delta));
		UpdateUI();
	}

	void OnDeltaLeaderUnitIdValue(string delta) {
		this.dialLeaderUnitId.dialEditor.ShiftValue(int.Parse(delta));
		LimitValidate();
		Validate();
		UpdateUI();
		// Set after the shift, so Update's UpdateUnitId steps from the new value toward a
		// battle-capable unit; e.g. a delta of "-10" gives -1, searching downward.
		this.unitIdSearch = System.Math.Sign(int.Parse(delta));
	}

	void OnDeltaLeaderUnitIdRank(string delta) {
		this.dialLeaderUnitId.dialEditor.ShiftRank(int.Parse(delta));
		UpdateUI();
	}

	void OnDeltaLeaderUnitLevelValue(string delta) {
		// LimitValidate runs before the shift so this dial's maximum matches the unit id currently
		// on the id dial.
		LimitValidate();
		this.dialLeaderUnitLevel.dialEditor.ShiftValue(int.Parse(delta));
		Validate();
		UpdateUI();
	}

	void OnDeltaLeaderUnitLevelRank(string delta) {
		this.dialLeaderUnitLevel.dialEditor.ShiftRank(int.Parse(delta));
		UpdateUI();
	}
	
	void OnDeltaLeaderUnitSkillLevelValue(string delta) {
		LimitValidate();
		this.dialLeaderUnitSkillLevel.dialEditor.ShiftValue(int.Parse(delta));
		UpdateUI();
	}
	
	void OnDeltaLeaderUnitSkillLevelRank(string delta) {
		this.dialLeaderUnitSkillLevel.dialEditor.ShiftRank(int.Parse(delta));
		UpdateUI();
	}

	/// <summary>
	/// Walks leaderUnitNo to the player's own member, then its master unit, then that unit's skill,
	/// returning 0 at the first missing link; e.g. a skill with maxLevel 10 gives 10.
	/// </summary>
	int GetSkillLevelMax() {
		GlobalObject game = GlobalObject.instance;

		// ﾒﾝﾊﾞ所持しない
		if(!game.playerInfo.members.ContainsKey(this.leaderUnitNo.ToString())) {
			return 0;
		}
		MemberInfo member = game.playerInfo.GetMember(this.leaderUnitNo);
		// ﾕﾆｯﾄ所持しない
		if(!game.units.ContainsKey(member.unitId)) {
			return 0;
		}
		Unit unit = game.GetUnit(member.unitId);
		// ｽｷﾙ所持しない
		if(!game.skills.ContainsKey(unit.skillId)) {
			return 0;
		}
		Skill skill = game.GetSkill(unit.skillId);
		// ｿｳﾙｽｷﾙﾚﾍﾞﾙの最大値を返す.
		return skill.maxLevel;
	}
	
	void OnDeltaLeaderUnitAbilityLevelValue(string delta) {
		this.dialLeaderUnitAbilityLevel.dialEditor.ShiftValue(int.Parse(delta));
		UpdateUI();
	}
	
	void OnDeltaLeaderUnitAbilityLevelRank(string delta) {
		this.dialLeaderUnitAbilityLevel.dialEditor.ShiftRank(int.Parse(delta));
		UpdateUI();
	}

	/// <summary>
	/// Registers each dial with the control center under a name, along with its label widget and a
	/// factory for the coroutine that applies its value; the factories return the TaskChange
	/// coroutines below.
	/// </summary>
	void Init() {
		this.dialRank.Init(this.controlCenter, "Rank", this, this.dialRank.dialEditor, "LabelRank", () => {return TaskChangeRank();} );

		this.dialLeaderUnitId.Init(controlCenter, "LeaderID", this, this.dialLeaderUnitId.dialEditor, "LabelLeaderUnitId", () => {return TaskChangeLeaderUnitId();} );
		this.dialLeaderUnitLevel.Init(this.controlCenter, "LeaderLevel", this, this.dialLeaderUnitLevel.dialEditor, "LabelLeaderUnitLevel", () => {return TaskChangeLeaderUnitLevel();} );
		this.dialLeaderUnitSkillLevel.Init(this.controlCenter, "LeaderSkillLevel", this, this.dialLeaderUnitSkillLevel.dialEditor, "LabelLeaderUnitSkillLevel", () => {return TaskChangeLeaderUnitSkillLevel();} );
		this.dialLeaderUnitAbilityLevel.Init(this.controlCenter, "LeaderAbilityLevel", this, this.dialLeaderUnitAbilityLevel.dialEditor, "LabelLeaderUnitAbilityLevel", () => {return TaskChangeLeaderUnitAbilityLevel();} );

		// Seeds the rank dial from the rank field; the first sync later overwrites it with the
		// server's rank.
		this.dialRank.dialEditor.SetValue(rank);
	}
	
	/// <summary>
	/// Combines three things under a timeout of timeOutSeconds: a repeat task that sends the dial's
	/// rank and syncs, a condition that holds while the dial still differs from friendData.rank,
	/// and a sync that refreshes dials and labels. The loop drives the combined enumerator itself,
	/// one MoveNext per frame.
	/// </summary>
	IEnumerator TaskChangeRank() {
		var task = DebugPageTaskUtil.DebugPageTaskUtility.Timeout(
			DebugPageTaskUtil.AsyncTask<bool>.CreateDoWhile(
				()=>{ return TaskFriendModRank(this.dialRank.dialEditor.GetSafeValue()); },
				()=>{ return this.dialRank.dialEditor.GetSafeValue() != this.friendData.rank; }).taskCreator(),
			TaskSync(null, ()=>{ SyncCallbackApplyUnitInfoAndUpdateUI(); }),
			DebugPageFriendEdit.timeOutSeconds);
		
		while(task.MoveNext())
			yield return null;
	}
	/// <summary>
	/// Same pattern as TaskChangeRank, comparing the id dial with the synced leader unit's uid; the
	/// three level variants below compare ulv, uslv and ablv.
	/// </summary>
	IEnumerator TaskChangeLeaderUnitId() {
		var task = DebugPageTaskUtil.DebugPageTaskUtility.Timeout(
			DebugPageTaskUtil.AsyncTask<bool>.CreateDoWhile(
				()=>{ return TaskLeaderUnitId(this.dialLeaderUnitId.dialEditor.GetSafeValue()); },
				()=>{ return this.dialLeaderUnitId.dialEditor.GetSafeValue() != this.GetLeaderUnitId(); }).taskCreator(),
			TaskSync(null, ()=>{ SyncCallbackApplyUnitInfoAndUpdateUI(); }),
			DebugPageFriendEdit.timeOutSeconds);
		
		while(task.MoveNext())
			yield return null;
	}
	IEnumerator TaskChangeLeaderUnitLevel() {
		var task = DebugPageTaskUtil.DebugPageTaskUtility.Timeout(
			DebugPageTaskUtil.AsyncTask<bool>.CreateDoWhile(
				()=>{ return TaskLeaderUnitLevel(this.dialLeaderUnitLevel.dialEditor.GetSafeValue()); },
				()=>{ return this.dialLeaderUnitLevel.dialEditor.GetSafeValue() != this.GetLeaderUnitLevel(); }).taskCreator(),
			TaskSync(null, ()=>{ SyncCallbackApplyUnitInfoAndUpdateUI(); }),
			DebugPageFriendEdit.timeOutSeconds);
		
		while(task.MoveNext())
			yield return null;
	}
	IEnumerator TaskChangeLeaderUnitSkillLevel() {
		var task = DebugPageTaskUtil.DebugPageTaskUtility.Timeout(
			DebugPageTaskUtil.AsyncTask<bool>.CreateDoWhile(
				()=>{ return TaskLeaderUnitSkillLevel(this.dialLeaderUnitSkillLevel.dialEditor.GetSafeValue()); },
				()=>{ return this.dialLeaderUnitSkillLevel.dialEditor.GetSafeValue() != this.GetLeaderUnitSkillLevel(); }).taskCreator(),
			TaskSync(null, ()=>{ SyncCallbackApplyUnitInfoAndUpdateUI(); }),
			DebugPageFriendEdit.timeOutSeconds);
		
		while(task.MoveNext())
			yield return null;
	}
	IEnumerator TaskChangeLeaderUnitAbilityLevel() {
		var task = DebugPageTaskUtil.DebugPageTaskUtility.Timeout(
			DebugPageTaskUtil.AsyncTask<bool>.CreateDoWhile(
				()=>{ return TaskLeaderUnitAbilityLevel(this.dialLeaderUnitAbilityLevel.dialEditor.GetSafeValue()); },
				()=>{ return this.dialLeaderUnitAbilityLevel.dialEditor.GetSafeValue() != this.GetLeaderUnitAbilityLevel(); }).taskCreator(),
			TaskSync(null, ()=>{ SyncCallbackApplyUnitInfoAndUpdateUI(); }),
			DebugPageFriendEdit.timeOutSeconds);
		
		while(task.MoveNext())
			yield return null;
	}
	
	/// <summary>
	/// Polls the shared AppNet each frame until it reports done. It is appended after each request
	/// task because those tasks return before the response arrives.
	/// </summary>
	IEnumerator TaskWaitNet() {
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;
		while(!net.isDone)
			yield return null;
	}
	
	/// <summary>
	/// Each factory returns an AsyncTask whose taskCreator builds a fresh enumerator on every call:
	/// the request coroutine, then TaskWaitNet. The lambda captures result so the request callback
	/// sets isDone and error on the same object the caller polls.
	/// </summary>
	DebugPageTaskUtil.AsyncTask<bool> CreateAsyncTaskFriendModRank(int rank) {
		var result = new DebugPageTaskUtil.AsyncTask<bool>();
		result.taskCreator = () => {
			// 1.特別なﾀｽｸ
			// 2.共通の待機ﾀｽｸ
			return DebugPageTaskUtil.DebugPageTaskUtility.Continues(
				TaskAPIFriendModRank(result, rank),
				TaskWaitNet());
		};
		
		return result;
	}
	
	DebugPageTaskUtil.AsyncTask<bool> CreateAsyncTaskDeleteUnits() {
		var result = new DebugPageTaskUtil.AsyncTask<bool>();
		result.taskCreator = () => {
			// 1.特別なﾀｽｸ
			// 2.共通の待機ﾀｽｸ
			return DebugPageTaskUtil.DebugPageTaskUtility.Continues(
				TaskAPIDeleteUnits(result),
				TaskWaitNet());
		};
		
		return result;
	}
	
	DebugPageTaskUtil.AsyncTask<int> CreateAsyncTaskAddUnit(int id) {
		var result = new DebugPageTaskUtil.AsyncTask<int>();
		result.taskCreator = () => {
			// 1.特別なﾀｽｸ
			// 2.共通の待機ﾀｽｸ
			return DebugPageTaskUtil.DebugPageTaskUtility.Continues(
				TaskAPIAddUnit(result, id),
				TaskWaitNet());
		};
		
		return result;
	}

	/// <summary>
	/// No TaskWaitNet is appended because TaskSync already waits for the network and then marks the
	/// task done itself; the empty action skips any UI refresh.
	/// </summary>
	DebugPageTaskUtil.AsyncTask<bool> CreateAsyncTaskSyncData() {
		var result = new DebugPageTaskUtil.AsyncTask<bool>();
		result.taskCreator = () => {
			// 1.特別なﾀｽｸ
			// 2.共通の待機ﾀｽｸ
			return TaskSync(result, ()=>{});
		};
		
		return result;
	}

	DebugPageTaskUtil.AsyncTask<bool> CreateAsyncTaskSaveDeck() {
		var result = new DebugPageTaskUtil.AsyncTask<bool>();
		result.taskCreator = () => {
			// 1.特別なﾀｽｸ
			// 2.共通の待機ﾀｽｸ
			return DebugPageTaskUtil.DebugPageTaskUtility.Continues(
				TaskAPISaveDeck(result),
				TaskWaitNet());
		};
		
		return result;
	}

	DebugPageTaskUtil.AsyncTask<bool> CreateAsyncTaskModUnitLevel(int level) {
		var result = new DebugPageTaskUtil.AsyncTask<bool>();
		result.taskCreator = () => {
			// 1.特別なﾀｽｸ
			// 2.共通の待機ﾀｽｸ
			return DebugPageTaskUtil.DebugPageTaskUtility.Continues(
				TaskAPIModUnitLevel(result, level),
				TaskWaitNet());
		};
		
		return result;
	}
	
	DebugPageTaskUtil.AsyncTask<bool> CreateAsyncTaskModUnitSkillLevel(int skillLevel) {
		var result = new DebugPageTaskUtil.AsyncTask<bool>();
		result.taskCreator = () => {
			// 1.特別なﾀｽｸ
			// 2.共通の待機ﾀｽｸ
			return DebugPageTaskUtil.DebugPageTaskUtility.Continues(
				TaskAPIModUnitSkillLevel(result, skillLevel),
				TaskWaitNet());
		};
		
		return result;
	}

	DebugPageTaskUtil.AsyncTask<bool> CreateAsyncTaskModUnitAbilityLevel(int abilityLevel) {
		var result = new DebugPageTaskUtil.AsyncTask<bool>();
		result.taskCreator = () => {
			// 1.特別なﾀｽｸ
			// 2.共通の待機ﾀｽｸ
			return DebugPageTaskUtil.DebugPageTaskUtility.Continues(
				TaskAPIModUnitAbilityLevel(result, abilityLevel),
				TaskWaitNet());
		};
		
		return result;
	}

	///////////////////////////////////////////////////////////////////////
	// API task
	///////////////////////////////////////////////////////////////////////

	IEnumerator TaskAPIFriendModRank(DebugPageTaskUtil.AsyncTask<bool> asyncTask, int rank) {
		// Fires the request and ends at once, so completion is signalled only through the
		// callback. isDone and error are set in the same callback, so a caller polling on a later
		// frame sees both together. A nonzero res marks failure.
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;

		net
			.ReadyDebugJSON("friend/modrank")
			.Use(false, true, false, false)
			.AddParam("fid", this.userId)
			.AddParam("rank", rank)
			.Run((res) => {
				asyncTask.isDone = true;
				if(res.res != 0) {
					asyncTask.error = "FRIND MOD RANK FAILED";
				}
			});
		yield break;
	}

	IEnumerator TaskAPIDeleteUnits(DebugPageTaskUtil.AsyncTask<bool> asyncTask) {
		// Sends userId through HackUserId rather than as an fid parameter, like the other unit and
		// deck requests below.
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;
		
		net
			.ReadyDebugJSON("deleteUnits")
			.HackUserId(this.userId)
			.Use(true, false, true, true)
			.Run((res) => {
				asyncTask.isDone = true;
				if(res.res != 0) {
					asyncTask.error = "DELETE UNITS FAILED";
				}
			});
		yield break;
	}

	IEnumerator TaskAPIAddUnit(DebugPageTaskUtil.AsyncTask<int> asyncTask, int id) {
		// Adds the unit at level 1. On success, the first returned unit's no becomes both
		// leaderUnitNo and the task result; TaskAPISaveDeck reads that field, so addunit must
		// finish before savedeck starts. On failure leaderUnitNo is left unchanged.
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;
		
		net
			.ReadyDebugJSON("addunit")
			.HackUserId(this.userId)
			.AddParam("unitId", id)
			.AddParam("level", 1)
			.Use(false, false, false, false)
			.RunByJson((JsonData res) => {
				if((int)res["res"] != 0) {
					asyncTask.error = "ADD UNIT FAILED";
					asyncTask.isDone = true;
					return;
				}
				this.leaderUnitNo = (int)res["units"][0]["no"];

				// 結果保持.
				asyncTask.result = this.leaderUnitNo;
				
				asyncTask.isDone = true;
			});
		yield break;
	}

	IEnumerator TaskAPISaveDeck(DebugPageTaskUtil.AsyncTask<bool> asyncTask) {
		// Writes the same deck to all three slots, with leaderUnitNo first and zeros in the other
		// four, and selects deck 0. E.g. leaderUnitNo 57 sends
		// [[57,0,0,0,0],[57,0,0,0,0],[57,0,0,0,0]], replacing whatever else the friend's decks
		// held.
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;
		
		net
			.ReadyDebugJSON("savedeck")
			.HackUserId(this.userId)
			.Use(false, false, false, false)
			.AddParam("curdeck", 0)
			.AddParam("decks", "[[" + this.leaderUnitNo + ",0,0,0,0],[" + this.leaderUnitNo + ",0,0,0,0],[" + this.leaderUnitNo + ",0,0,0,0]]")
			.RunByJson((JsonData res) => {
				if((int)res["res"] != 0) {
					asyncTask.error = "SAVEDECK FAILED";
					asyncTask.isDone = true;
					return;
				}
				
				// 結果保持不要.
				
				asyncTask.isDone = true;
			});
		yield break;
	}

	IEnumerator TaskAPIModUnitLevel(DebugPageTaskUtil.AsyncTask<bool> asyncTask, int level) {
		// The unit number comes from friendData's current deck, so it targets the leader as of the
		// last sync rather than leaderUnitNo.
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;
		
		net
			.ReadyDebugJSON("modunit/level")
			.HackUserId(this.userId)
			.Use(false, false, false, false)
			.AddParam("no", this.GetLeaderUnitNo())
			.AddParam("level", level)
			.RunByJson((JsonData res) => {
				asyncTask.isDone = true;
				if((int)res["res"] != 0) {
					asyncTask.error = "MOD UNIT LEVEL FAILED";
				}
			});
		yield break;
	}

	IEnumerator TaskAPIModUnitSkillLevel(DebugPageTaskUtil.AsyncTask<bool> asyncTask, int skillLevel) {
		// Same shape as the level request, with the value sent as slevel; the ability request
		// below sends alevel.
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;
		
		net
			.ReadyDebugJSON("modunit/skilllevel")
			.HackUserId(this.userId)
			.Use(false, false, false, false)
			.AddParam("no", this.GetLeaderUnitNo())
			.AddParam("slevel", skillLevel)
			.RunByJson((JsonData res) => {
				asyncTask.isDone = true;
				if((int)res["res"] != 0) {
					asyncTask.error = "MOD UNIT SKILL LEVEL FAILED";
				}
			});
		yield break;
	}
	
	IEnumerator TaskAPIModUnitAbilityLevel(DebugPageTaskUtil.AsyncTask<bool> asyncTask, int abilityLevel) {
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;
		
		net
			.ReadyDebugJSON("modunit/abilitylevel")
			.HackUserId(this.userId)
			.Use(false, false, false, false)
			.AddParam("no", this.GetLeaderUnitNo())
			.AddParam("alevel", abilityLevel)
			.RunByJson((JsonData res) => {
				asyncTask.isDone = true;
				if((int)res["res"] != 0) {
					asyncTask.error = "MOD UNIT ABILITY LEVEL FAILED";
				}
			});
		yield break;
	}

	///////////////////////////////////////////////////////////////////////
	// UI task
	///////////////////////////////////////////////////////////////////////

	IEnumerator TaskFriendModRank(int rank) {
		// Runs the rank change, then the sync, polling isDone each frame. An error string from the
		// request ends the coroutine before the sync, and the error stays only on the local task.
		var modrank = CreateAsyncTaskFriendModRank(rank);
		var syncdata = CreateAsyncTaskSyncData();
		
		StartCoroutine(modrank.taskCreator());
		while(!modrank.isDone) {
			yield return null;
		}
		if(!string.IsNullOrEmpty(modrank.error)) {
			yield break;
		}
		
		StartCoroutine(syncdata.taskCreator());
		while(!syncdata.isDone) {
			yield return null;
		}
		
		yield break;
	}

	IEnumerator TaskLeaderUnitId(int unitId) {
		// Three steps, each started only after the previous one is done without error. Addunit
		// sets leaderUnitNo, savedeck puts that number first in every deck, and the sync reloads
		// friendData so GetLeaderUnitId sees the new uid.
		var addunit = CreateAsyncTaskAddUnit(unitId);
		var savedeck = CreateAsyncTaskSaveDeck();
		var syncdata = CreateAsyncTaskSyncData();
		
		// 1.ユニットを追加する.
		StartCoroutine(addunit.taskCreator());
		while(!addunit.isDone) {
			yield return null;
		}
		if(!string.IsNullOrEmpty(addunit.error)) {
			yield break;
		}
		
		// 2.リーダに設定する保存.
		StartCoroutine(savedeck.taskCreator());
		while(!savedeck.isDone) {
			yield return null;
		}
		if(!string.IsNullOrEmpty(savedeck.error)) {
			yield break;
		}

		// 3.データを同期します
		StartCoroutine(syncdata.taskCreator());
		while(!syncdata.isDone) {
			yield return null;
		}
		
		yield break;
	}
	
	IEnumerator TaskLeaderUnitLevel(int level) {
		// Same chain with the level change first; the deck save resends the current leaderUnitNo
		// before the sync.
		var modelevel = CreateAsyncTaskModUnitLevel(level);
		var savedeck = CreateAsyncTaskSaveDeck();
		var syncdata = CreateAsyncTaskSyncData();
		
		StartCoroutine(modelevel.taskCreator());
		while(!modelevel.isDone) {
			yield return null;
		}
		if(!string.IsNullOrEmpty(modelevel.error)) {
			yield break;
		}
		
		StartCoroutine(savedeck.taskCreator());
		while(!savedeck.isDone) {
			yield return null;
		}
		if(!string.IsNullOrEmpty(savedeck.error)) {
			yield break;
		}
		
		StartCoroutine(syncdata.taskCreator());
		while(!syncdata.isDone) {
			yield return null;
		}
		
		yield break;
	}
	
	IEnumerator TaskLeaderUnitSkillLevel(int level) {
		var modslvl = CreateAsyncTaskModUnitSkillLevel(level);
		var savedeck = CreateAsyncTaskSaveDeck();
		var syncdata = CreateAsyncTaskSyncData();
		
		StartCoroutine(modslvl.taskCreator());
		while(!modslvl.isDone) {
			yield return null;
		}
		if(!string.IsNullOrEmpty(modslvl.error)) {
			yield break;
		}
		
		StartCoroutine(savedeck.taskCreator());
		while(!savedeck.isDone) {
			yield return null;
		}
		if(!string.IsNullOrEmpty(savedeck.error)) {
			yield break;
		}
		
		StartCoroutine(syncdata.taskCreator());
		while(!syncdata.isDone) {
			yield return null;
		}
		
		yield break;
	}

	IEnumerator TaskLeaderUnitAbilityLevel(int level) {
		var modalvl = CreateAsyncTaskModUnitAbilityLevel(level);
		var savedeck = CreateAsyncTaskSaveDeck();
		var syncdata = CreateAsyncTaskSyncData();
		
		StartCoroutine(modalvl.taskCreator());
		while(!modalvl.isDone) {
			yield return null;
		}
		if(!string.IsNullOrEmpty(modalvl.error)) {
			yield break;
		}
		
		StartCoroutine(savedeck.taskCreator());
		while(!savedeck.isDone) {
			yield return null;
		}
		if(!string.IsNullOrEmpty(savedeck.error)) {
			yield break;
		}
		
		StartCoroutine(syncdata.taskCreator());
		while(!syncdata.isDone) {
			yield return null;
		}
		
		yield break;
	}
	
	/// <summary>
	/// The first slot of the current deck holds the leader's unit number; e.g. curDeck 1 with
	/// decks[1] = [42,0,0,0,0] gives 42.
	/// </summary>
	int GetLeaderUnitNo() {
		return this.friendData.decks[this.friendData.curDeck][0];
	}

	/// <summary>
	/// Matches that number against friendData's unit list; Find returns null when no unit has it.
	/// </summary>
	ResUnit GetLeaderUnit() {
		int readerUnitNo = GetLeaderUnitNo();
		return this.friendData.units.Find((unit) => unit.no == readerUnitNo);
	}
	
	int GetLeaderUnitId() {
		return GetLeaderUnit().uid;
	}
	
	int GetLeaderUnitLevel() {
		return GetLeaderUnit().ulv;
	}

	int GetLeaderUnitSkillLevel() {
		return GetLeaderUnit().uslv;
	}

	int GetLeaderUnitAbilityLevel() {
		return GetLeaderUnit().ablv;
	}

	/// <summary>
	/// Requests getdata, whose callback stores the data and runs postProcess, then waits for the
	/// network, then marks asyncTask done if one was given. Null is accepted for callers that only
	/// need the wait.
	/// </summary>
	IEnumerator TaskSync(DebugPageTaskUtil.AsyncTask<bool> asyncTask, System.Action postProcess) {
		IEnumerator task = DebugPageTaskUtil.DebugPageTaskUtility.Continues(
			TaskGetFriendData(postProcess),
			TaskWaitNet());
		
		while(task.MoveNext())
			yield return null;
		
		if(asyncTask != null) {
			asyncTask.isDone = true;
		}
		
		yield break;
	}
	
	void Sync() {
		StartCoroutine(TaskSync(null, ()=>{ SyncCallbackApplyUnitInfoAndUpdateUI(); }));
	}

	/// <summary>
	/// Dials are set first, then the labels are drawn, so the labels show the synced values.
	/// </summary>
	void SyncCallbackApplyUnitInfoAndUpdateUI() {
		ApplyLeaderUnitInfo();
		UpdateUI();
	}

	/// <summary>
	/// Reads the rank from the local friend list, not from friendData.
	/// </summary>
	void Reflesh() {
		GlobalObject game = GlobalObject.instance;
		FriendInfo friendInfo = game.playerInfo.friends.Find((f) => { return f.userId == this.userId; } );
		this.rank = friendInfo.rank;
	}

	void OnLogin() {
		StartCoroutine(TaskLogin());
	}
	
	/// <summary>
	/// Sends friend/modacctime for this friend with the current time as acctime, keeping the
	/// widgets disabled meanwhile. It loops while net.state is Wait both before sending and after,
	/// then reports success when res is 0.
	/// </summary>
	IEnumerator TaskLogin() {
		//
		// 基本設定値反映
		//
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;
		
		// 値を補正
		Validate();

		// 機能停止
		pageLayout.GetWidget("Message").GetComponentInChildren<UILabel>().text = "通信中...";
		ChangeAllWidgetEnable(false);

		while(net.state == Net.State.Wait)
			yield return null;
		
		ResBase resDebug = new ResBase();
		net
			.ReadyDebugJSON("friend/modacctime")
			.Use(false, true, false, false)
			.AddParam("fid", this.userId)
			.AddParam("acctime", TimeUtil.GetNowTime())
				.Run((res) => {
					// The raw debug JSON is parsed into ResBase so the res code can be checked
					// after the wait.
					resDebug = Net.DebugJsonToObject<ResBase>(((ResDebugJSON)res).json);
				});
		
		while(net.state == Net.State.Wait)
			yield return null;
		// Enable
		ChangeAllWidgetEnable(true);

		// ﾁｪｯｸ
		if(resDebug.res == 0) {
			pageLayout.GetWidget("Message").GetComponentInChildren<UILabel>().text = "完了.";
		} else {
			pageLayout.GetWidget("Message").GetComponentInChildren<UILabel>().text = "[ff0000]失敗.";
		}
		
		// データが変わるがに一回以上書くと
		// DebugPageFriendListで取得したﾃﾞｰﾀと consoleで取得したデータが
		// かみ合わない可能性があるので、
		// 表示用の DebugFrieldList.Dataは更新しない.
		// もし次表示することになった時は通信して取得することになるため問題なし.
		yield return StartCoroutine(TaskGetPlayerDataLegacy());
		ChangePage(this);
	}
	
	void OnApplyLeaderChange() {
		StartCoroutine( TaskOnApplyLeader() );
	}
	
	protected override void OnReturn() {
		// ﾔｧﾔｧ複雑な呼び出しになるのでそのままﾘﾀｰﾝさせます
		base.OnReturn();
	}

	/// <summary>
	/// Clamps the rank field to 1..99; e.g. 150 becomes 99 and 0 becomes 1.
	/// </summary>
	void Validate() {
		this.rank = Mathf.Clamp(this.rank, 1, 99);
	}
	
	/// <summary>
	/// Sets the maxima of the level, skill level and ability level dials from the master unit shown
	/// on the id dial: its maxLevel, its skill's maxLevel (or 0 without a skill), and its
	/// abilityCount. An id absent from the master leaves the previous maxima in place.
	/// </summary>
	void LimitValidate() {
		GlobalObject game = GlobalObject.instance;
		// 入力中のﾕﾆｯﾄaidにおけるﾚﾍﾞﾙ,ｽｷﾙﾚﾍﾞﾙ,ｱﾋﾞﾘﾚﾍﾞﾙの制限を行う.
		int uintId = this.dialLeaderUnitId.dialEditor.GetSafeValue();
		if(!game.units.ContainsKey(uintId)) {
			// ﾕﾆｯﾄ設定ﾏｽﾀﾃﾞｰﾀがなかったら. 制限できないため退避
			return;
		}
		Unit unit = game.units[uintId];
		
		if(unit != null) {
			// 入力中のﾕﾆｯﾄが存在
			this.dialLeaderUnitLevel.dialEditor.maxValue = unit.maxLevel;
			
			if(game.skills.ContainsKey(unit.skillId)) {
				this.dialLeaderUnitSkillLevel.dialEditor.maxValue = game.skills[unit.skillId].maxLevel;
			} else {
				this.dialLeaderUnitSkillLevel.dialEditor.maxValue = 0;
			}

			this.dialLeaderUnitAbilityLevel.dialEditor.maxValue = unit.abilityCount;
		} else {
			// 入力中のﾕﾆｯﾄが不明
			this.dialLeaderUnitLevel.dialEditor.maxValue = 1;
			this.dialLeaderUnitSkillLevel.dialEditor.maxValue = 0;
			this.dialLeaderUnitAbilityLevel.dialEditor.maxValue = 0;
		}
		
	}
	
	/// <summary>
	/// Applies the leader dials one after another, id first, so level, skill and ability are
	/// written to whichever unit the leader slot holds after the id change has synced.
	/// </summary>
	IEnumerator TaskOnApplyLeader() {
		yield return StartCoroutine(this.dialLeaderUnitId.Task());
		yield return StartCoroutine(this.dialLeaderUnitLevel.Task());
		yield return StartCoroutine(this.dialLeaderUnitSkillLevel.Task());
		yield return StartCoroutine(this.dialLeaderUnitAbilityLevel.Task());
	}

	void OnGetFriendData() {
		StartCoroutine( TaskGetFriendData(()=>{ SyncCallbackApplyUnitInfoAndUpdateUI(); }) );
	}

	/// <summary>
	/// Returns at once; the data and callback arrive later in the response handler, which is why
	/// TaskSync appends TaskWaitNet.
	/// </summary>
	IEnumerator TaskGetFriendData(System.Action callback) {
		AppNet net = GlobalObject.instance.net;
		
		net.ReadyDebugJSON("getdata")
				.HackUserId(userId)
				.Use(true, false, true, true)
				.RunBy<ResGetPlayerData>((ResGetPlayerData res) => {
					ReciveGetFiendData(res);
					callback();
				});
		
		yield break;
	}
	
	/// <summary>
	/// Stores the response and the leader number together, so GetLeaderUnitNo and leaderUnitNo
	/// agree right after a sync.
	/// </summary>
	void ReciveGetFiendData(ResGetPlayerData friendData) {
		this.friendData = friendData;
		//
		// ﾃﾞｯｷの0番を指差すのがﾘｰﾀﾞ
		//
		this.leaderUnitNo = friendData.decks[friendData.curDeck][0];
	}

	/// <summary>
	/// If the leader number has no matching unit, only the rank dial is updated and the leader
	/// dials keep their previous values.
	/// </summary>
	void ApplyLeaderUnitInfo() {
		this.dialRank.dialEditor.SetValue(this.friendData.rank);
		var unit = friendData.units.Find((u)=>u.no == this.leaderUnitNo);
		if(unit != null) {
			this.dialLeaderUnitId.dialEditor.SetValue(unit.uid);
			this.dialLeaderUnitLevel.dialEditor.SetValue(unit.ulv);
			this.dialLeaderUnitSkillLevel.dialEditor.SetValue(unit.uslv);
			this.dialLeaderUnitAbilityLevel.dialEditor.SetValue(unit.ablv);
		}
	}

	/// <summary>
	/// Same flow as TaskLogin, but sends friend/modrank with the clamped rank field, then reloads
	/// player data without changing page.
	/// </summary>
	IEnumerator TaskApplyRank() {
		//
		// 基本設定値反映
		//
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;
		
		// 値を補正
		Validate();

		// 機能停止
		pageLayout.GetWidget("Message").GetComponentInChildren<UILabel>().text = "通信中...";
		ChangeAllWidgetEnable(false);

		while(net.state == Net.State.Wait)
			yield return null;
		ResDebugFriendModRank resDebug = new ResDebugFriendModRank();
		net
			.ReadyDebugJSON("friend/modrank")
			.Use(false, true, false, false)
			.AddParam("fid", this.userId)
			.AddParam("rank", this.rank)
				.Run((res) => {
					resDebug = Net.DebugJsonToObject<ResDebugFriendModRank>(((ResDebugJSON)res).json);
				});

		while(net.state == Net.State.Wait)
			yield return null;
		// Enable
		ChangeAllWidgetEnable(true);

		// ﾁｪｯｸ
		if(resDebug.res == 0) {
			pageLayout.GetWidget("Message").GetComponentInChildren<UILabel>().text = "完了.";
		} else {
			pageLayout.GetWidget("Message").GetComponentInChildren<UILabel>().text = "[ff0000]失敗.";
		}
		
		yield return StartCoroutine(TaskGetPlayerDataLegacy());
	}

	/// <summary>
	/// Placeholders shown between entry and the first sync.
	/// </summary>
	void UpdateUIWaitSync() {
		pageLayout.GetWidget("LabelRank").GetComponentInChildren<UILabel>().text = "--";
		pageLayout.GetWidget("LabelLeaderUnitId").GetComponentInChildren<UILabel>().text = "--";
		pageLayout.GetWidget("LabelLeaderUnitLevel").GetComponentInChildren<UILabel>().text = "--";
		pageLayout.GetWidget("LabelLeaderUnitSkillLevel").GetComponentInChildren<UILabel>().text = "--";
		pageLayout.GetWidget("LabelLeaderUnitAbilityLevel").GetComponentInChildren<UILabel>().text = "--";
	}
	
	/// <summary>
	/// The leader info label is read from the master unit table for the id dial's value, not from
	/// friendData. E.g. a unit named X with rare 5 shows "X ☆5", an empty name shows "(NO NAME)
	/// ☆5", and an id missing from the master shows NO DATA.
	/// </summary>
	public override void UpdateUI() {
		GlobalObject game = GlobalObject.instance;
		
		string leaderInfo = string.Empty;
		int uintId = this.dialLeaderUnitId.dialEditor.GetSafeValue();
		if(game.units.ContainsKey(uintId)) {
			Unit unit = game.units[uintId];
			leaderInfo = unit.GetName();
			if(string.IsNullOrEmpty(leaderInfo)) {
				leaderInfo = "(NO NAME)";
			}
			leaderInfo = leaderInfo + " ☆" + unit.rare;
		} else {
			leaderInfo = "NO DATA";
		}
		
		pageLayout.GetWidget("LabelLeaderInfo").GetComponentInChildren<UILabel>().text = leaderInfo;
		pageLayout.GetWidget("LabelRank").GetComponentInChildren<UILabel>().text = this.dialRank.dialEditor.ToNGUIString();
		pageLayout.GetWidget("LabelLeaderUnitId").GetComponentInChildren<UILabel>().text = this.dialLeaderUnitId.dialEditor.ToNGUIString();
		pageLayout.GetWidget("LabelLeaderUnitLevel").GetComponentInChildren<UILabel>().text = this.dialLeaderUnitLevel.dialEditor.ToNGUIString();
		pageLayout.GetWidget("LabelLeaderUnitSkillLevel").GetComponentInChildren<UILabel>().text = this.dialLeaderUnitSkillLevel.dialEditor.ToNGUIString();
		pageLayout.GetWidget("LabelLeaderUnitAbilityLevel").GetComponentInChildren<UILabel>().text = this.dialLeaderUnitAbilityLevel.dialEditor.ToNGUIString();
	}

	/// <summary>
	/// The clock label updates only while the page is open, but the unit id search advances every
	/// frame regardless.
	/// </summary>
	void Update() {
		if(isOpen) {
			var widget = pageLayout.GetWidget("LabelTime");
			if(widget != null) {
				widget.GetComponentInChildren<UILabel>().text = "[世界標準]現在時刻:" + TimeUtil.GetDateTimeUTC(TimeUtil.GetNowTime());
			}
		}

		UpdateUnitId();
	}

	/// <summary>
	/// Advances the id dial one step per frame in the unitIdSearch direction until it shows a
	/// master unit with CanBattle, then clears the search, applies the dial limits and redraws.
	/// </summary>
	void UpdateUnitId() {
		if(this.unitIdSearch == 0)
			return;

		GlobalObject game = GlobalObject.instance;
		// ﾕﾆｯﾄがﾏｽﾀにある場合
		if(game.units.ContainsKey(this.dialLeaderUnitId.dialEditor.GetSafeValue())) {
			// ﾕﾆｯﾄ取得して
			Unit unit = game.units[this.dialLeaderUnitId.dialEditor.GetSafeValue()];
			// ﾊﾞﾄﾙ可能であれﾘﾀｰﾝ.
			if(unit.CanBattle) {
				this.unitIdSearch = 0;

				LimitValidate();
				UpdateUI();
				return;
			}
		}
		{
			// Wraps at both ends. With unitIdMax 300, stepping +1 from 300 gives 301 and sets 0,
			// and the next frame tries 1 unless 0 is battle-capable; stepping -1 from 1 gives 0
			// and sets 300.
			int nextUnitIdSearch = this.unitIdSearch + this.dialLeaderUnitId.dialEditor.GetSafeValue();
			if(nextUnitIdSearch <= 0) {
				this.dialLeaderUnitId.dialEditor.SetValue(this.unitIdMax);
			}
			else if(this.unitIdMax < nextUnitIdSearch) {
				this.dialLeaderUnitId.dialEditor.SetValue(0);
			}
			else {
				this.dialLeaderUnitId.dialEditor.SetValue(nextUnitIdSearch);
			}
		}
		UpdateUI();
	}
}
