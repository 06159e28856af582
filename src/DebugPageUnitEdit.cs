/*
 * Drives a debug page for inspecting and editing one owned unit, picked by the member number in
 * `no`. A value-dial text template is expanded once per edited value (level, skill level, ability
 * level, limited point). Each expansion wires its buttons to the matching OnDelta/OnApply methods
 * by name. Apply goes through a DialUI bound in OnEnter, which starts a coroutine that sends a
 * debug request and then either stores the new value locally or reloads player data. UpdateUI
 * re-reads the member, clamps the editors and redraws every label, so nearly every handler ends by
 * calling it.
 */
using UnityEngine;
using System.Collections;

public class DebugPageUnitEdit : DebugPageBase
{
	/// <summary>
	/// Bit flags with one bit per editable value, so several can be OR-ed together, e.g. Level |
	/// AbilityLevel = 0x5.
	/// </summary>
	[System.Flags]
	public enum ChangedFlags
	{
		None			= 0x00000000,
		Level			= 0x00000001,
		SkillLevel		= 0x00000002,
		AbilityLevel	= 0x00000004,
		LimitedAuraLevel = 0x00000008
	}

	/// <summary>
	/// Sub-page opened by OnHackUnit; it is given this page and the unit id before the switch.
	/// </summary>
	[SerializeField] private DebugPageUnitHack pageUnitHack = null;

	/// <summary>
	/// One dial editor per value; OnEnter sets its min/max, and Validate and the delta handlers
	/// change it.
	/// </summary>
	[SerializeField] private DebugPageUtil.UintDialEditor levelEditor = new DebugPageUtil.UintDialEditor();
	[SerializeField] private DebugPageUtil.UintDialEditor skillLevelEditor = new DebugPageUtil.UintDialEditor();
	[SerializeField] private DebugPageUtil.UintDialEditor abilityLevelEditor = new DebugPageUtil.UintDialEditor();
	[SerializeField] private DebugPageUtil.UintDialEditor limitedPointEditor = new DebugPageUtil.UintDialEditor();
	
	/// <summary>
	/// Each DialUI ties an editor to its label widget, the Validate callback and the matching
	/// StartAPI method.
	/// </summary>
	[SerializeField] DebugPageUtil.DialUI cluiLevel = new DebugPageUtil.DialUI();
	[SerializeField] DebugPageUtil.DialUI cluiSkillLevel = new DebugPageUtil.DialUI();
	[SerializeField] DebugPageUtil.DialUI cluiAbilityLevel = new DebugPageUtil.DialUI();
	[SerializeField] DebugPageUtil.DialUI cluiLimitedPoint = new DebugPageUtil.DialUI();
	
	[SerializeField] private DebugPageUtil.UIControlCenter uiControlCenter = new DebugPageUtil.UIControlCenter();
	
	/// <summary>
	/// Template text whose #...# markers ConvertPattern fills in once per edited value.
	/// </summary>
	[SerializeField]
	private TextAsset patternValueDial = null;
	
	[SerializeField]
	private CUnit unitPrefab = null;

	public MemberInfo memberInfo = null;

	/// <summary>
	/// Member number of the unit being edited; it is the key for playerInfo lookups and the "no"
	/// request parameter.
	/// </summary>
	public int no = 0;
	
	public ChangedFlags changedFlags = ChangedFlags.None;
	
	private CUnit unit = null;

	/// <summary>
	/// Expands the four #ValueDial_&lt;tag&gt;# placeholders in the page design; the second
	/// argument is the caption shown on the dial.
	/// </summary>
	protected override string DesignConverter(string source)
	{
		source = ConvertPattern(source, "Level", "LV");
		source = ConvertPattern(source, "SkillLevel", "SKILL");
		source = ConvertPattern(source, "AbilityLevel", "ABILITY");
		source = ConvertPattern(source, "LimitedPoint", "Limited\nPoint");
		return source;
	}
	
	/// <summary>
	/// For tag "Level", the template's callbacks become OnDeltaLevelRank, OnDeltaLevelValue and
	/// OnApplyLevel, and its label becomes LabelLevel, which are the exact names of the methods and
	/// widget used below. Renaming either side breaks the link.
	/// </summary>
	private string ConvertPattern(string source, string tag, string valueName)
	{
		string text = patternValueDial.GetTextUTF8();
		// Line endings are normalised so the template yields the same text whether it was saved
		// with CRLF or LF.
		text = text.Replace("\r\n", "\n");
		
		const string MARKER_REPLACE_TAG = "#REPLACE_TAG#";
		const string MARKER_CALLBACK_SHIFT_RANK = "#CALLBACK_SHIFT_RANK#";
		const string MARKER_CALLBACK_SHIFT_VALUE = "#CALLBACK_SHIFT_VALUE#";
		const string MARKER_CALLBACK_APPLY = "#CALLBACK_APPLY#";
		const string MARKER_VALUE_NAME = "#VALUE_NAME#";
		const string MARKER_VALUE_VIEW_HANDLE = "#VALUE_VIEW_HANDLE#";
		
		text = text.Replace(MARKER_REPLACE_TAG, tag);
		text = text.Replace(MARKER_CALLBACK_SHIFT_RANK, "OnDelta" + tag + "Rank");
		text = text.Replace(MARKER_CALLBACK_SHIFT_VALUE, "OnDelta" + tag + "Value");
		text = text.Replace(MARKER_CALLBACK_APPLY, "OnApply" + tag);
		text = text.Replace(MARKER_VALUE_NAME, valueName);
		text = text.Replace(MARKER_VALUE_VIEW_HANDLE, "Label" + tag);
		
		// Only the placeholder for this tag is replaced, so the other tags' placeholders survive
		// for their own passes.
		source = source.Replace("#ValueDial_" + tag + "#", text);
		
		return source;
	}

	protected override void OnEnter()
	{
		GlobalObject go = GlobalObject.instance;
		
		// A fresh entry starts with no changes recorded.
		changedFlags = ChangedFlags.None;

		memberInfo = go.playerInfo.GetMember(no);
		
		Unit unit = go.GetUnit(memberInfo.unitId);

		// Ranges come from master data: level 1..unit max, skill level 1..skill max, ability level
		// 0..ability count.
		levelEditor.minValue = 1;
		levelEditor.maxValue = unit.maxLevel;

		Skill skill = go.GetSkill(unit.skillId);

		skillLevelEditor.minValue = 1;
		skillLevelEditor.maxValue = skill.maxLevel;
		
		abilityLevelEditor.minValue = 0;
		abilityLevelEditor.maxValue = unit.abilityCount;
		
		limitedPointEditor.minValue = 0;
		limitedPointEditor.maxValue = 999999999;

		
		// Editors start from the member's stored values before the DialUIs are bound to them.
		levelEditor.SetValue(memberInfo.level);
		skillLevelEditor.SetValue(memberInfo.skillLevel);
		abilityLevelEditor.SetValue(memberInfo.abilityLevel);
		limitedPointEditor.SetValue(memberInfo.lpt);
		
		cluiLevel.Init(uiControlCenter, this, levelEditor, "LabelLevel", Validate, StartAPILevel);
		cluiSkillLevel.Init(uiControlCenter, this, skillLevelEditor, "LabelSkillLevel", Validate, StartAPISkillLevel);
		cluiAbilityLevel.Init(uiControlCenter, this, abilityLevelEditor, "LabelAbilityLevel", Validate, StartAPIAbilityLevel);
		cluiLimitedPoint.Init(uiControlCenter, this, limitedPointEditor, "LabelLimitedPoint", Validate, StartAPILimitedPoint);
		
		// First draw; it also runs Validate, so out-of-range stored values are clamped before
		// display.
		UpdateUI();
	}
	
	/// <summary>
	/// Clamps the editors to the unit's current limits, e.g. level 73 with maxLevel 50 becomes 50.
	/// The limited point editor is not touched here.
	/// </summary>
	public void Validate()
	{
		GlobalObject go = GlobalObject.instance;
		
		Unit unit = go.GetUnit(memberInfo.unitId);

		int vLevel = Mathf.Clamp(levelEditor.GetSafeValue(), 1, unit.maxLevel);

		levelEditor.SetValue(vLevel);
		
		if (go.IsExistSkill(unit.skillId))
		{
			Skill skill = go.GetSkill(unit.skillId);
			int vSkillLevel = Mathf.Clamp(skillLevelEditor.GetSafeValue(), 1, skill.maxLevel);
			
			skillLevelEditor.SetValue(vSkillLevel);
		}
		else
		{
			// A unit whose skill id has no skill entry is pinned to skill level 1.
			skillLevelEditor.SetValue(1);
		}
		
		int vAbilityLevel = Mathf.Clamp(abilityLevelEditor.GetSafeValue(), 0, unit.abilityCount);

		abilityLevelEditor.SetValue(vAbilityLevel);
	}

	// 表示値をいじる系イベント
	private void OnDeltaLevelRank(string delta)
	{
		// The template sends the delta as a string; int.Parse throws if it is not a whole number.
		levelEditor.ShiftRank(int.Parse(delta));

		UpdateUI();
	}
	
	private void OnDeltaLevelValue(string delta)
	{
		levelEditor.ShiftValue(int.Parse(delta));
		
		UpdateUI();
	}
	
	private void OnApplyLevel()
	{
		// Runs the DialUI task, which was bound in OnEnter to Validate and StartAPILevel.
		StartCoroutine(cluiLevel.Task());
	}
	
	private void OnDeltaSkillLevelRank(string delta)
	{
		skillLevelEditor.ShiftRank(int.Parse(delta));
		
		UpdateUI();
	}
	
	private void OnDeltaSkillLevelValue(string delta)
	{
		skillLevelEditor.ShiftValue(int.Parse(delta));
		
		UpdateUI();
	}
	
	private void OnApplySkillLevel()
	{
		StartCoroutine(cluiSkillLevel.Task());
	}
	
	private void OnDeltaAbilityLevelRank(string delta)
	{
		abilityLevelEditor.ShiftRank(int.Parse(delta));
		
		UpdateUI();
	}
	
	private void OnDeltaAbilityLevelValue(string delta)
	{
		abilityLevelEditor.ShiftValue(int.Parse(delta));
		
		UpdateUI();
	}
	
	private void OnApplyAbilityLevel()
	{
		StartCoroutine(cluiAbilityLevel.Task());
	}
	
	private void OnDeltaLimitedPointRank(string delta)
	{
		limitedPointEditor.ShiftRank(int.Parse(delta));
		
		UpdateUI();
	}
	
	private void OnDeltaLimitedPointValue(string delta)
	{
		limitedPointEditor.ShiftValue(int.Parse(delta));
		
		UpdateUI();
	}
	
	private void OnApplyLimitedPoint()
	{
		StartCoroutine(cluiLimitedPoint.Task());
	}
	
	protected override void OnReturn()
	{
		// Only defers to the base page; the delete and clone tasks call it to leave after success.
		base.OnReturn ();
	}

	private void OnClone()
	{
		StartCoroutine(TaskClone());
	}
	
	private void OnDelete()
	{
		StartCoroutine(TaskDelete());
	}

	IEnumerator TaskDelete()
	{
		// Uses the member's own number, which is the same key as `no` via GetMember.
		DebugPageTaskUtil.AsyncTask<bool> deleteunits = DebugPageTaskUtil.Task.CreateAsyncTaskSellUnit(memberInfo.no);
		IEnumerator task = deleteunits.taskCreator();
		
		// Widgets stay disabled while the task enumerator is stepped once per frame, which blocks
		// repeat taps.
		ChangeAllWidgetEnable(false);
		
		while (task.MoveNext()) yield return null;
		
		ChangeAllWidgetEnable(true);

		// On error the page stays open so the unit can still be seen; on success it returns,
		// because the member may no longer exist.
		if (!string.IsNullOrEmpty(deleteunits.error))
		{
			yield break;
		}
		
		OnReturn();
	}

	private void OnHackUnit()
	{
		// The hack page needs this page and the unit id before ChangePage shows it.
		pageUnitHack.Init(this, memberInfo.unitId);
		
		ChangePage(pageUnitHack);
	}
	
	IEnumerator TaskClone()
	{
		// Adds one new unit copying the stored level, skill level, ability level and limited
		// point, not the unsent editor values.
		DebugPageTaskUtil.AsyncTask<bool> addmultiunits = DebugPageTaskUtil.Task.CreateAsyncTaskAddMultiUnits(new System.Collections.Generic.List<DebugPageTaskUtil.Task.UnitData>()
		{
			new DebugPageTaskUtil.Task.UnitData(memberInfo.unitId, memberInfo.level, memberInfo.skillLevel, memberInfo.abilityLevel, memberInfo.lpt),
		});
		IEnumerator task = addmultiunits.taskCreator();
		
		ChangeAllWidgetEnable(false);
		
		while (task.MoveNext()) yield return null;
		
		ChangeAllWidgetEnable(true);

		if (!string.IsNullOrEmpty(addmultiunits.error))
		{
			yield break;
		}

		OnReturn();
	}

	/// <summary>
	/// These four are the apply callbacks handed to the DialUIs; each only starts its request
	/// coroutine.
	/// </summary>
	private void StartAPILevel()
	{
		StartCoroutine(TaskLevel());
	}
	
	private void StartAPISkillLevel()
	{
		StartCoroutine(TaskSkillLevel());
	}
	
	private void StartAPIAbilityLevel()
	{
		StartCoroutine(TaskAbilityLevel());
	}
	
	private void StartAPILimitedPoint()
	{
		StartCoroutine(TaskLimitedPoint());
	}
	

	private IEnumerator TaskLevel()
	{
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;
		// The value is read before the request, so later dial changes do not affect what is sent
		// or stored.
		int newLevel = cluiLevel.dialEditor.GetSafeValue();
		
		ChangeAllWidgetEnable(false);
		ResBase res = null;
		
		net.ReadyDebugJSON("modunit/level")
			.Use(false, true, false, false)
				.AddParam("no", no)
				.AddParam("level", newLevel)
		.RunBy<ResBase>(r => res = r);
		
		while (!net.isDone) yield return null;
		
		// A result code of 0 means success and only the local copy is updated. Any other outcome,
		// or no response, reloads player data so the display matches the server.
		if (res != null && res.res == 0)
		{
			memberInfo.level = newLevel;
		}
		else
		{
			yield return TaskGetPlayerData(s => {});
		}
		
		// Widgets are re-enabled only after the optional reload has finished.
		ChangeAllWidgetEnable(true);
		
		UpdateUI();
	}
	
	private IEnumerator TaskSkillLevel()
	{
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;
		int newSkillLevel = cluiSkillLevel.dialEditor.GetSafeValue();

		ChangeAllWidgetEnable(false);
		ResBase res = null;
		
		// Same flow as TaskLevel; the server parameter for skill level is "slevel".
		net.ReadyDebugJSON("modunit/skilllevel")
			.Use(false, true, false, false)
				.AddParam("no", no)
				.AddParam("slevel", newSkillLevel)
		.RunBy<ResBase>(r => res = r);

		while (!net.isDone) yield return null;
		
		if (res != null && res.res == 0)
		{
			memberInfo.skillLevel = newSkillLevel;
		}
		else
		{
			yield return TaskGetPlayerData(s => {});
		}
		
		ChangeAllWidgetEnable(true);
		
		UpdateUI();
	}
	
	private IEnumerator TaskAbilityLevel()
	{
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;
		int newAbilityLevel = cluiAbilityLevel.dialEditor.GetSafeValue();

		ChangeAllWidgetEnable(false);
		ResBase res = null;
		
		// The parameter for ability level is "alevel".
		net.ReadyDebugJSON("modunit/abilitylevel")
			.Use(false, true, false, false)
				.AddParam("no", no)
				.AddParam("alevel", newAbilityLevel)
		.RunBy<ResBase>(r => res = r);
		
		while (!net.isDone) yield return null;
		
		if (res != null && res.res == 0)
		{
			memberInfo.abilityLevel = newAbilityLevel;
		}
		else
		{
			yield return TaskGetPlayerData(s => {});
		}

		ChangeAllWidgetEnable(true);
		
		UpdateUI();
	}
	
	private IEnumerator TaskLimitedPoint()
	{
		GlobalObject go = GlobalObject.instance;
		AppNet net = go.net;
		
		ChangeAllWidgetEnable(false);
		
		// Unlike the other three tasks, this one reads the value from the editor field directly
		// and parses the reply as ResDebug.
		int newLmp = limitedPointEditor.GetSafeValue();
		ResDebug res = null;
		net.ReadyDebugJSON("addlimitedpoint")
			.Use(false, true, false, false)
				.AddParam("no", no)
				.AddParam("point",newLmp)
						.RunBy<ResDebug>(r => res = r);
					
					
		while (!net.isDone ) yield return null;
		if (res != null && res.res == 0)
		{
			memberInfo.lpt = newLmp;
		}
		else
		{
			yield return TaskGetPlayerData(s => {});
		}
		ChangeAllWidgetEnable(true);
		
		UpdateUI();
	}
	
	public override void UpdateUI()
	{
		// Redraws without naming any changed value.
		UpdateUIChangedFlags(ChangedFlags.None);
	}
	
	private void UpdateUIChangedFlags(ChangedFlags flags)
	{
		GlobalObject go = GlobalObject.instance;
		
		// Re-reads the member by `no` from the members dictionary, so values refreshed by
		// TaskGetPlayerData are picked up.
		memberInfo = go.playerInfo.members[no.ToString()];
		
		Validate();
		
		string DeckNo = string.Empty;
		// Builds a list of deck indices holding this member, e.g. decks 0 and 2 give "0 ,2".
		for (int i = 0; i < go.playerInfo.deck.Count; ++i)
		{
			Deck d = go.playerInfo.deck[i];
			if (d.deck.FindAll(memberNo => memberNo == memberInfo.no).Length > 0)
			{
				if (!string.IsNullOrEmpty(DeckNo)) DeckNo += " ,";
				DeckNo += i;
			}
		}
		
		string vLevel = string.Empty;
		string vSkillLevel = string.Empty;
		string vAbilityLevel = string.Empty;
		string vLimitedPoint = string.Empty;
		
		Unit unit = go.GetUnit(memberInfo.unitId);
		
		vLevel = levelEditor.ToNGUIString();
		
		// This skill id is read through go.units, whereas Validate reads it through GetUnit.
		int skillId = go.units[memberInfo.unitId].skillId;
		if (go.IsExistSkill(skillId))
		{
			vSkillLevel = skillLevelEditor.ToNGUIString();
		}
		else
		{
			vSkillLevel = "[ffff00]NO SKILL";
		}
		
		int aCount = unit.abilityCount;
		// A unit with zero abilities shows a placeholder instead of the dial value.
		if (aCount > 0)
		{
			vAbilityLevel = abilityLevelEditor.ToNGUIString();
		}
		else
		{
			vAbilityLevel = "[ffff00]NO ABILITY";
		}
		vLimitedPoint = limitedPointEditor.ToNGUIString();
		

		pageLayout.GetWidget("LabelLevel").GetComponentInChildren<UILabel>().text = vLevel;
		pageLayout.GetWidget("LabelSkillLevel").GetComponentInChildren<UILabel>().text = vSkillLevel;
		pageLayout.GetWidget("LabelAbilityLevel").GetComponentInChildren<UILabel>().text = vAbilityLevel;
		pageLayout.GetWidget("LabelLimitedPoint").GetComponentInChildren<UILabel>().text = vLimitedPoint;
		
		string vLimitedLevel = string.Empty;
		int level;
		int remaining;
		
		// level and remaining are out parameters filled from the arena aura id and the current lpt.
		go.GetCurrentLimitedAura(unit.limitedAuraIdArena , memberInfo.lpt ,out level  , out remaining);  
		vLimitedLevel = "LV:" +  level + " Before:" + remaining;
		pageLayout.GetWidget("LabelLimitedLevel").GetComponentInChildren<UILabel>().text = vLimitedLevel;
		
		// UnitData
		MemberInfo m = go.playerInfo.GetMember(no);
		Unit u = go.GetUnit(m.unitId);
		
		string LabelDesc = string.Empty;
		// The shown star count is rare minus 1; the last line shows GetExp(level) minus current
		// exp.
		LabelDesc += u.GetName() + " ☆" + (u.rare - 1) + "\n";
		if (go.skills.ContainsKey(u.skillId)) LabelDesc += "ｽｷﾙ:" + go.GetSkill(u.skillId).nameJP + "\n";
		else LabelDesc += "ｽｷﾙ:なし\n";
		LabelDesc += "ﾃﾞｯｷ:" + (string.IsNullOrEmpty(DeckNo) ? "なし" : DeckNo + "番") + "\n";
		LabelDesc += "次のレベルまで:" + (u.GetExp(m.level) - m.exp);
		
		string LabelSubDesc1 = string.Empty;
		string LabelSubDesc2 = string.Empty;
		
		{
			// The stats preview works on a clone carrying the unsent dial values, so HP and the
			// others show what the unit would have without changing the stored member.
			var tempm = m.Clone();
			tempm.level = levelEditor.GetSafeValue();
			tempm.skillLevel = skillLevelEditor.GetSafeValue();
			tempm.abilityLevel = abilityLevelEditor.GetSafeValue();
			var unitInfo = new SortUnit.UnitInfo(tempm);
			
			LabelSubDesc1 += "ＨＰ:" + SortUnit.SortArg.GetString(unitInfo, SortUnit.SortArg.SortType.Hp               , HomeManager.PageViewUnit.Type.Select) + "\n";
			LabelSubDesc1 += "攻撃:" + SortUnit.SortArg.GetString(unitInfo, SortUnit.SortArg.SortType.AtkPow           , HomeManager.PageViewUnit.Type.Select) + "\n";
			LabelSubDesc1 += "回復:" + SortUnit.SortArg.GetString(unitInfo, SortUnit.SortArg.SortType.Recovery         , HomeManager.PageViewUnit.Type.Select) + "\n";
			LabelSubDesc1 += "速さ:" + SortUnit.SortArg.GetString(unitInfo, SortUnit.SortArg.SortType.AtkSpeed         , HomeManager.PageViewUnit.Type.Select) + "\n";
			LabelSubDesc1 += "射程:" + SortUnit.SortArg.GetString(unitInfo, SortUnit.SortArg.SortType.AtkRange         , HomeManager.PageViewUnit.Type.Select) + "\n";
			
			LabelSubDesc2 += "タイプ:" + SortUnit.SortArg.GetString(unitInfo, SortUnit.SortArg.SortType.Type            , HomeManager.PageViewUnit.Type.Select) + "\n";
			LabelSubDesc2 += "系統:" + SortUnit.SortArg.GetString(unitInfo, SortUnit.SortArg.SortType.Attr            , HomeManager.PageViewUnit.Type.Select) + "\n";
		}
		
		pageLayout.GetWidget("LabelDesc").GetComponentInChildren<UILabel>().text = LabelDesc;
		pageLayout.GetWidget("LabelSubDesc1").GetComponentInChildren<UILabel>().text = LabelSubDesc1;
		pageLayout.GetWidget("LabelSubDesc2").GetComponentInChildren<UILabel>().text = LabelSubDesc2;
		// Delete is only possible for a unit that is in no deck.
		pageLayout.GetWidget("ButtonDelete").GetComponentInChildren<UIButton>().isEnabled = string.IsNullOrEmpty(DeckNo);
		
		// The unit model is created once, moved into the page layer and placed 50 right and 50
		// down from the UnitFace widget. Later calls reuse it.
		if (this.unit == null)
		{
			this.unit = Object.Instantiate(unitPrefab) as CUnit;
			this.unit.gameObject.SetLayerRecursively(pageLayout.gameObject.layer);
			PageLayoutWidget face = pageLayout.GetWidget("UnitFace");
			this.unit.transform.parent = face.transform.parent;
			this.unit.transform.localScale = Vector3.one;
			this.unit.transform.localPosition = face.transform.localPosition + new Vector3(50, -50, 0);
		}
		if (this.unit != null)
		{
			// The character type is refreshed on every redraw, so the model always follows the
			// current member's unit.
			this.unit.charaType = go.playerInfo.members[no.ToString()].unitId;
		}
	}
}
