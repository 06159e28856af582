/*
 * A debug page for looking up aura books by id, name or explanation text, and for granting,
 * deleting or resetting the book slot limit through debug server calls. Each frame, Update polls
 * the text input of the active filter mode and copies the id or search text into the page's
 * fields. UpdateUIInputId then redraws the icon and description for the current id. Button
 * handlers start coroutines that disable all widgets, wait for the network to finish, re-enable
 * the widgets and write before/after totals to the message label. Bulk grant and delete-all each
 * need a second press, tracked by two flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class DebugPageAuraBookFilter : DebugPageBase
{
	public enum ConnectLayer
	{
		None,
		Count
	}

	/// <summary>
	/// OnChangeFilterMode cycles through these as Id -&gt; Name -&gt; Explanation -&gt; Id, and
	/// Update reads the current mode to decide which input to poll.
	/// </summary>
	public enum SearchFilterMode
	{
		Name,
		Id,
		Explanation
	}

	[Serializable]
	public class UIControlCenter : DebugPageUtil.UIControlCenter
	{
	}

	[Serializable]
	public class ArrowUI : DebugPageUtil.ArrowUI
	{
	}

	[Serializable]
	public class ButtonUI : DebugPageUtil.ButtonUI<bool>
	{
	}

	[SerializeField]
	private DebugPageAuraBookFilter.UIControlCenter controlCenter;

	/// <summary>
	/// Its value is the number of copies of each book to grant, read through GetSafeValue by both
	/// the single and the bulk grant.
	/// </summary>
	[SerializeField]
	private DebugPageAuraBookFilter.ArrowUI dialCount = new DebugPageAuraBookFilter.ArrowUI();

	/// <summary>
	/// Name mode and Explanation mode share this one field, so it holds the text of whichever input
	/// changed last.
	/// </summary>
	private string searchName = string.Empty;

	private int auraBookId;

	private DebugPageAuraBookFilter.SearchFilterMode searchFilterMode = DebugPageAuraBookFilter.SearchFilterMode.Id;

	private AuraBookIcon auraBookIcon;

	/// <summary>
	/// Search results; cleared on a filter mode change, and their ids are what OnGetAllAuraBooks
	/// grants.
	/// </summary>
	private List<AuraBook.AuraBookData> auraBooks = new List<AuraBook.AuraBookData>();

	private Dictionary<string, UILabel> cachedLabel = new Dictionary<string, UILabel>();

	private Dictionary<string, UIInput> cachedInput = new Dictionary<string, UIInput>();

	/// <summary>
	/// Last text seen in each input, so Update only reacts when the text changes rather than on
	/// every frame.
	/// </summary>
	private string lastIdText = string.Empty;

	private string lastNameText = string.Empty;

	private string lastExplanationText = string.Empty;

	private int page;
	/// <summary>
	/// While true, a bulk grant of 100 or more is only warned about and the flag is cleared, so the
	/// next press goes ahead. It is set back to true on entry, on an over-1000 refusal and after a
	/// successful grant.
	/// </summary>
	private bool getAllSafety;
	/// <summary>
	/// The first delete-all press sets this and the second press clears it and runs the delete.
	/// </summary>
	private bool deleteAllSafety;

	private static GlobalObject go
	{
		get
		{
			return GlobalObject.instance;
		}
	}

	/// <summary>
	/// If the current id has no book, it falls back to the smallest id from GetValidAuraBookIds, so
	/// UpdateUIInputId can run twice on entry.
	/// </summary>
	protected override void OnEnter()
	{
		this.getAllSafety = true;
		PageLayoutWidget widget = this.pageLayout.GetWidget("InputId");
		if (widget != null)
		{
			UIInput input = widget.GetComponentInChildren<UIInput>();
			input.validator = DebugPageAuraBookFilter.ValidateIdInput;
		}
		this.dialCount.Init(this.controlCenter, this, "Count", this.dialCount.dialEditor, "LabelCount", () => null);
		if (this.searchFilterMode == DebugPageAuraBookFilter.SearchFilterMode.Id)
		{
			this.UpdateUIInputId();
		}
		if (!go.IsExistAuraBook(this.auraBookId))
		{
			this.auraBookId = this.GetValidAuraBookIds().MinForUnity();
			this.UpdateUIInputId();
		}
	}

	/// <summary>
	/// Results are cleared because they were found under the previous mode.
	/// </summary>
	private void OnChangeFilterMode()
	{
		switch (this.searchFilterMode)
		{
		case DebugPageAuraBookFilter.SearchFilterMode.Id:
			this.searchFilterMode = DebugPageAuraBookFilter.SearchFilterMode.Name;
			break;
		case DebugPageAuraBookFilter.SearchFilterMode.Name:
			this.searchFilterMode = DebugPageAuraBookFilter.SearchFilterMode.Explanation;
			break;
		case DebugPageAuraBookFilter.SearchFilterMode.Explanation:
			this.searchFilterMode = DebugPageAuraBookFilter.SearchFilterMode.Id;
			break;
		}
		this.auraBooks.Clear();
		this.ChangePage(this);
	}

	/// <summary>
	/// The delta must be numeric, because int.Parse throws otherwise.
	/// </summary>
	private void OnDeltaCount(string delta)
	{
		this.dialCount.dialEditor.ShiftValue(int.Parse(delta));
		this.UpdateUICount();
	}

	private string GetSearchFilterModeName(DebugPageAuraBookFilter.SearchFilterMode mode)
	{
		switch (mode)
		{
		case DebugPageAuraBookFilter.SearchFilterMode.Id:
			return "ID";
		case DebugPageAuraBookFilter.SearchFilterMode.Name:
			return "名前";
		case DebugPageAuraBookFilter.SearchFilterMode.Explanation:
			return "説明文";
		}
		return "Not Impl";
	}

	private bool IsValidAuraBookId(int id)
	{
		return 20000 < id && id < 30000;
	}

	private void OnSubmitSearchName(string searchName)
	{
		this.searchName = searchName;
	}

	/// <summary>
	/// Text that cannot be parsed becomes 0, and the description then shows "(NO DATA)" unless a
	/// book with id 0 exists.
	/// </summary>
	private void OnSubmitId(string id)
	{
		this.auraBookId = ParseUtil.Int.SafeParse(id, 0);
		this.UpdateUIInputId();
	}

	/// <summary>
	/// The id is shifted at once, and the coroutine receives the same delta.
	/// </summary>
	private void OnDeltaId(string delta)
	{
		int deltaValue = ParseUtil.Int.SafeParse(delta, 0);
		this.auraBookId += deltaValue;
		base.StartCoroutine(this.TaskSearchAuraBookId(deltaValue));
	}

	public override void UpdateUI()
	{
		base.UpdateUI();
		this.UpdateUICount();
	}

	/// <summary>
	/// TryFindWidget's result is used without a null check, so the "LabelCount" widget must exist.
	/// </summary>
	private void UpdateUICount()
	{
		PageLayoutWidget widget = null;
		base.TryFindWidget(ref widget, "LabelCount");
		widget.GetComponentInChildren<UILabel>().text = this.dialCount.dialEditor.GetSafeValue().ToString();
	}

	private void UpdateUIInputId()
	{
		// The icon is created only once, given the page's layer, and placed 50 right and 50 down
		// from the "UnitFace" widget under the same parent.
		if (this.auraBookIcon == null)
		{
			this.auraBookIcon = GameObjectExtension.Instantiate<AuraBookIcon>(base.shared.auraBookIcon, null);
			this.auraBookIcon.gameObject.SetLayerRecursively(base.gameObject.layer);
			PageLayoutWidget widget = this.pageLayout.GetWidget("UnitFace");
			this.auraBookIcon.transform.parent = widget.transform.parent;
			this.auraBookIcon.transform.localScale = Vector3.one;
			this.auraBookIcon.transform.localPosition = widget.transform.localPosition + new Vector3(50f, -50f, 0f);
		}
		// If the id has no book, the icon keeps showing the last existing book.
		if (this.auraBookIcon != null && go.IsExistAuraBook(this.auraBookId))
		{
			AuraBook.IAuraBookData auraBook = go.GetAuraBook(this.auraBookId);
			this.auraBookIcon.AuraBookId = auraBook.GetSeqID();
		}
		UILabel descLabel = this.GetCachedLabel("LabelFocusUnitDesc");
		if (go.IsExistAuraBook(this.auraBookId))
		{
			AuraBook.IAuraBookData auraBook = go.GetAuraBook(this.auraBookId);
			Skill skill = go.GetSkill(auraBook.GetSkillID());
			// The ID and name are joined without a separator, followed by the rarity, the skill
			// name and the skill explanation passed through ToMultiline(20).
			descLabel.text = string.Concat(new object[]
			{
				"ID:",
				auraBook.GetSeqID(),
				auraBook.GetName(),
				"\\n☆",
				auraBook.GetRare(),
				" ",
				skill.nameJP,
				"\\n",
				skill.explanationJP.ToMultiline(20)
			});
		}
		else
		{
			descLabel.text = "(NO DATA)";
		}
		// Writing the id back changes the input text, so on the next frame Update parses the same
		// id once more and then finds the text unchanged.
		UIInput idInput = this.GetIdInput();
		if (idInput != null)
		{
			idInput.text = this.auraBookId.ToString();
		}
	}

	private void OnSearch()
	{
		this.UpdateAuraBooks();
		this.ChangePage(this);
	}

	private void OnGetAuraBook(string id)
	{
		int auraBookId = int.Parse(id);
		base.StartCoroutine(this.TaskAddMultiAuraBooks(new List<int>
		{
			auraBookId
		}, this.dialCount.dialEditor.GetSafeValue()));
	}

	private void OnGetAuraBookCurrent()
	{
		this.OnGetAuraBook(this.auraBookId.ToString());
	}

	private List<int> GetIdsFromSearchResult()
	{
		return this.auraBooks.ConvertAll((AuraBook.AuraBookData ab) => ab.GetSeqID());
	}

	/// <summary>
	/// Every id is checked before any request. A single missing id aborts the whole batch, shows
	/// which id failed and re-enables the widgets. The grant runs as a separate coroutine that is
	/// polled through isDone, and a non-empty error is shown in red.
	/// </summary>
	public IEnumerator TaskAddMultiAuraBooks(List<int> auraBookIds, int auraBookCount)
	{
		UILabel label = this.GetMessageLabel();
		this.ChangeAllWidgetEnable(false);
		List<DebugPageTaskUtil.Task.AuraBookData> taskData = new List<DebugPageTaskUtil.Task.AuraBookData>();
		foreach (int id in auraBookIds)
		{
			if (!go.IsExistAuraBook(id))
			{
				this.ChangeAllWidgetEnable(true);
				label.text = "ID:" + id + "は存在しません";
				yield break;
			}
			AuraBook.IAuraBookData auraBook = go.GetAuraBook(id);
			taskData.Add(new DebugPageTaskUtil.Task.AuraBookData(auraBook.GetSeqID(), auraBookCount));
		}
		// Totals are the sum of possess across entries, not the number of entries.
		int beforeCount = go.playerInfo.auraBooks.SumForUnity((AuraBookInfo ab) => ab.possess);
		DebugPageTaskUtil.AsyncTask<bool> task = DebugPageTaskUtil.Task.CreateAsyncTaskAddMultiAuraBooks(taskData);
		base.StartCoroutine(task.taskCreator());
		label.text = "通信中...";
		while (!task.isDone)
		{
			yield return null;
		}
		this.ChangeAllWidgetEnable(true);
		if (!string.IsNullOrEmpty(task.error))
		{
			label.text = "[ff0000]NET ERR";
		}
		else
		{
			int afterCount = go.playerInfo.auraBooks.SumForUnity((AuraBookInfo ab) => ab.possess);
			label.text = string.Concat(new object[]
			{
				"完了.ﾌﾞｯｸ数:\n",
				beforeCount,
				" -> ",
				afterCount
			});
			this.getAllSafety = true;
		}
	}

	public IEnumerator TaskAuraBookDelete()
	{
		UILabel label = this.GetMessageLabel();
		this.ChangeAllWidgetEnable(false);
		label.text = "通信中...";
		int beforeAuraBooksCount = 0;
		if (go.playerInfo.auraBooks.Count > 0)
		{
			beforeAuraBooksCount = go.playerInfo.auraBooks.SumForUnity((AuraBookInfo a) => a.possess);
		}
		// The callback is empty, so completion is found by polling go.net.isDone.
		go.net.ReadyDebugJSON("aurabook/delete").Use(false, true, false, false).Run((ResBase r) => { });
		while (!go.net.isDone)
		{
			yield return null;
		}
		// Player data is requested again before counting, so the "after" figure is read only after
		// that request finishes.
		go.net.StartGetPlayerData();
		while (!go.net.isDone)
		{
			yield return null;
		}
		// This starts as the entry count, which is 0 when the list is empty, and becomes the
		// possess sum otherwise.
		int afterAuraBooksCount = go.playerInfo.auraBooks.Count;
		if (go.playerInfo.auraBooks.Count > 0)
		{
			afterAuraBooksCount = go.playerInfo.auraBooks.SumForUnity((AuraBookInfo a) => a.possess);
		}
		label.text = string.Format("所持ブック削除\n完了({0} -> {1})\n", beforeAuraBooksCount, afterAuraBooksCount);
		this.ChangeAllWidgetEnable(true);
		// Redraws the page once the delete has finished.
		this.ChangePage(this);
	}

	public IEnumerator TaskResetAuraBookMax()
	{
		UILabel label = this.GetMessageLabel();
		this.ChangeAllWidgetEnable(false);
		label.text = "通信中...";
		// The slot count is read before the reset request and again after player data is
		// requested, giving the before -> after text.
		int beforeMax = go.playerInfo.auraBookSlotCount;
		go.net.ReadyDebugJSON("user/resetaurabookmax").Use(false, true, false, false).Run((ResBase r) => { });
		while (!go.net.isDone)
		{
			yield return null;
		}
		go.net.StartGetPlayerData();
		while (!go.net.isDone)
		{
			yield return null;
		}
		int afterMax = go.playerInfo.auraBookSlotCount;
		label.text = string.Format("ブック上限リセット\n完了({0} -> {1})", beforeMax, afterMax);
		this.ChangeAllWidgetEnable(true);
	}

	/// <summary>
	/// The owned count is the number of entries, while the added count is results × copies per
	/// book. Example: 900 owned, 5 results × 20 = 100, and 1000 ≥ 1000, so the grant is refused.
	/// Another: 10 owned, 3 × 40 = 120, which gets a warning first. The 1000 check comes first, so
	/// even a confirmed press is refused.
	/// </summary>
	private void OnGetAllAuraBooks()
	{
		int ownedCount = go.playerInfo.auraBooks.Count;
		int addCount = this.auraBooks.Count * this.dialCount.dialEditor.GetSafeValue();
		if (addCount + ownedCount >= 1000)
		{
			this.getAllSafety = true;
			string text = "所持ブックが1000体以上(" + (addCount + ownedCount) + ")になるため、操作を無視しました";
			text = "[ff0000]" + text.ToMultiline(17);
			this.GetMessageLabel().text = text;
		}
		else if (addCount >= 100 && this.getAllSafety)
		{
			this.getAllSafety = false;
			string text = "100体以上(" + addCount + ")のブックを入手しようとしています。本当にこの操作を行う場合、もういちど押してください";
			text = "[ffff00]" + text.ToMultiline(17);
			this.GetMessageLabel().text = text;
		}
		else
		{
			base.StartCoroutine(this.TaskAddMultiAuraBooks(this.GetIdsFromSearchResult(), this.dialCount.dialEditor.GetSafeValue()));
		}
	}

	private void OnDeleteAll()
	{
		UILabel deleteAllLabel = this.GetDeleteAllLabel();
		if (!this.deleteAllSafety)
		{
			this.deleteAllSafety = true;
			// The confirmation text goes on the delete-all button's own label.
			deleteAllLabel.text = "[ff0000]本当に\n全ブックを削除しますか？\n装備中ブックは解除されます";
			return;
		}
		this.deleteAllSafety = false;
		base.StartCoroutine(this.TaskAuraBookDelete());
	}

	private void OnResetMax()
	{
		base.StartCoroutine(this.TaskResetAuraBookMax());
	}

	private UILabel GetMessageLabel()
	{
		return this.GetCachedLabel("Message");
	}

	private UILabel GetSubMessageLabel()
	{
		return this.GetCachedLabel("Message");
	}

	private UIInput GetIdInput()
	{
		return this.GetCachedInput("InputId");
	}

	private UIInput GetNameInput()
	{
		return this.GetCachedInput("InputName");
	}

	private UIInput GetExplanationInput()
	{
		return this.GetCachedInput("InputExplanation");
	}

	private UILabel GetDeleteAllLabel()
	{
		return this.GetCachedLabel("ButtonDeleteAll");
	}

	private UILabel FindLabel(string handleName)
	{
		PageLayoutWidget widget = this.pageLayout.GetWidget(handleName);
		if (widget == null)
		{
			return null;
		}
		return widget.GetComponentInChildren<UILabel>();
	}

	private UIInput FindInput(string handleName)
	{
		PageLayoutWidget widget = this.pageLayout.GetWidget(handleName);
		if (widget == null)
		{
			return null;
		}
		return widget.GetComponentInChildren<UIInput>();
	}

	/// <summary>
	/// A Unity object tests false once destroyed, so a stale or null entry is looked up again. It
	/// returns null if the widget is absent, and the lookup is retried on the next call.
	/// </summary>
	private UILabel GetCachedLabel(string handleName)
	{
		if (this.cachedLabel.ContainsKey(handleName))
		{
			UILabel label = this.cachedLabel[handleName];
			if (label)
			{
				return label;
			}
		}
		this.cachedLabel[handleName] = this.FindLabel(handleName);
		return this.cachedLabel[handleName];
	}

	private UIInput GetCachedInput(string handleName)
	{
		if (this.cachedInput.ContainsKey(handleName))
		{
			UIInput input = this.cachedInput[handleName];
			if (input)
			{
				return input;
			}
		}
		this.cachedInput[handleName] = this.FindInput(handleName);
		return this.cachedInput[handleName];
	}

	/// <summary>
	/// Only the active mode's input is read. If that input is missing, the frame is skipped.
	/// </summary>
	private void Update()
	{
		if (!this.isOpen)
		{
			return;
		}
		if (this.searchFilterMode == DebugPageAuraBookFilter.SearchFilterMode.Id)
		{
			UIInput idInput = this.GetIdInput();
			if (idInput == null)
			{
				return;
			}
			if (idInput.text != this.lastIdText)
			{
				this.lastIdText = idInput.text;
				// Text that is not a number leaves the id unchanged, but lastIdText is still
				// updated, so the same text is not parsed again.
				int? parsedId = ParseUtil.Int.TryParse(this.lastIdText);
				if (parsedId.HasValue)
				{
					this.auraBookId = parsedId.Value;
					this.UpdateUIInputId();
				}
			}
		}
		else if (this.searchFilterMode == DebugPageAuraBookFilter.SearchFilterMode.Name)
		{
			UIInput nameInput = this.GetNameInput();
			if (nameInput == null)
			{
				return;
			}
			if (nameInput.text != this.lastNameText)
			{
				this.lastNameText = nameInput.text;
				this.searchName = this.lastNameText;
			}
		}
		else if (this.searchFilterMode == DebugPageAuraBookFilter.SearchFilterMode.Explanation)
		{
			UIInput explanationInput = this.GetExplanationInput();
			if (explanationInput == null)
			{
				return;
			}
			if (explanationInput.text != this.lastExplanationText)
			{
				this.lastExplanationText = explanationInput.text;
				this.searchName = this.lastExplanationText;
			}
		}
	}
}
