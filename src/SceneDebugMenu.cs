using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The debug-menu scene written as code: the objects the scene file holds and the values set in
/// the Inspector. Awake builds everything; DebugPageMainMenu.Start then opens the first page.
/// </summary>
public class SceneDebugMenu : MonoBehaviour
{
	private const BindingFlags declaredFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	private PageLayout pageLayout;
	private DebugPageShared shared;

	private void Awake()
	{
		GameObject global = new GameObject("GlobalObject");
		global.AddComponent<GlobalObject>();
		global.AddComponent<AppNet>();
		global.AddComponent<StoryEventController>();
		global.AddComponent<TutorialController>();
		new GameObject("HomeManager").AddComponent<HomeManager>();
		new GameObject("Camera").AddComponent<UICamera>();

		// Prefabs sit under an inactive holder, so only their clones are on screen.
		GameObject prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		GameObject unitObject = new GameObject("CUnit");
		unitObject.transform.parent = prefabs.transform;
		CUnit unitPrefab = unitObject.AddComponent<CUnit>();
		GameObject auraBookObject = new GameObject("AuraBookIcon");
		auraBookObject.transform.parent = prefabs.transform;
		auraBookObject.AddComponent<AuraBookIcon>();

		// One layout for every page: the layout root under a scrolling panel.
		GameObject layoutObject = new GameObject("PageLayout");
		pageLayout = layoutObject.AddComponent<PageLayout>();
		pageLayout.cameraAnchor = layoutObject.AddComponent<UIAnchor>();
		GameObject panel = new GameObject("Panel");
		panel.transform.parent = layoutObject.transform;
		panel.AddComponent<UIPanel>();
		panel.AddComponent<SpringPanel>();
		GameObject layoutRoot = new GameObject("LayoutRoot");
		layoutRoot.transform.parent = panel.transform;
		pageLayout.layoutRoot = layoutRoot.transform;
		pageLayout.debugActionsRoot = new GameObject("DebugActions");
		shared = pageLayout.debugActionsRoot.AddComponent<DebugPageShared>();
		shared.auraBookIcon = auraBookObject;

		TextAsset patternValueDial = Resources.Load<TextAsset>("DebugPage/ValueDial");

		var mainMenu = Page<DebugPageMainMenu>(null);
		var unitMaker = Page<DebugPageUnitMaker>(mainMenu);
		var unitFilter = Page<DebugPageUnitFilter>(mainMenu);
		var unitList = Page<DebugPageUnitList>(mainMenu);
		var auraBookFilter = Page<DebugPageAuraBookFilter>(mainMenu);
		var userMenu = Page<DebugPageUserMenu>(mainMenu);
		var dungeonMenu = Page<DebugPageDungeonMenu>(mainMenu);
		var friendMenu = Page<DebugPageFriendMenu>(mainMenu);
		var disableMenu = Page<DebugPageDisableMenu>(mainMenu);
		var resetMenu = Page<DebugPageResetMenu>(mainMenu);
		var logToolMenu = Page<DebugPageLogToolMenu>(mainMenu);
		var storyMenu = Page<DebugPageStoryMenu>(mainMenu);
		var tutorialMenu = Page<DebugPageTutorialMenu>(mainMenu);
		var deckTemplate = Page<DebugPageDeckTemplate>(mainMenu);
		var downloadMenu = Page<DebugPageDownloadMenu>(mainMenu);
		// Unit edit is opened from the unit list and the unit maker's list; it returns to the list.
		var unitEdit = Page<DebugPageUnitEdit>(unitList);
		// Unit hack returns to whichever page opened it (its own OnReturn).
		var unitHack = Page<DebugPageUnitHack>(unitFilter);
		var missionNormal = Page<DebugPageDungeonMissionNormal>(dungeonMenu, "DungeonMission");
		var missionHard = Page<DebugPageDungeonMissionHard>(dungeonMenu, "DungeonMission");
		var dungeonEvent = Page<DebugPageDungeonEvent>(dungeonMenu);
		var dungeonHunter = Page<DebugPageDungeonHunter>(dungeonMenu);
		var hunterSubdue = Page<DebugPageDungeonHunterSubdue>(dungeonHunter);
		var hunterDefense = Page<DebugPageDungeonHunterDefense>(dungeonHunter);
		var hunterBodyGuard = Page<DebugPageDungeonHunterBodyGuard>(dungeonHunter);
		var hunterLimited = Page<DebugPageDungeonHunterLimited>(dungeonHunter);
		var friendList = Page<DebugPageFriendList>(friendMenu);
		var friendEdit = Page<DebugPageFriendEdit>(friendList);
		// The tutorial menu passes straight on to its main page, so that page returns to the main menu.
		var tutorialMain = Page<DebugPageTutorialMain>(mainMenu);

		Deserialize(mainMenu,
			"pageJustNowMenu", unitList, "pageUnitMaker", unitMaker, "pageUnitFilter", unitFilter,
			"pageAuraBookFilter", auraBookFilter, "pageUserMenu", userMenu, "pageDungeonMenu", dungeonMenu,
			"pageFriendMenu", friendMenu, "pageDisableMenu", disableMenu, "pageResetMenu", resetMenu,
			"pageLogToolMenu", logToolMenu, "pageStoryMenu", storyMenu, "pageTutorialMenu", tutorialMenu,
			"pageDeckTemplate", deckTemplate, "pageDownloadMenu", downloadMenu);
		Deserialize(dungeonMenu,
			"pageDungeonMissionNormal", missionNormal, "pageDungeonMissionHard", missionHard,
			"pageDungeonEvent", dungeonEvent, "pageDungeonHunter", dungeonHunter);
		Deserialize(dungeonHunter,
			"pageSubdue", hunterSubdue, "pageDefense", hunterDefense,
			"pageBodyGuard", hunterBodyGuard, "pageLimited", hunterLimited);
		Deserialize(friendMenu, "pageFriendList", friendList);
		friendList.pageFriendEdit = friendEdit;
		tutorialMenu.pageTutorialMain = tutorialMain;
		unitList.prefabUnit = unitPrefab;
		unitList.pageUnitEdit = unitEdit;
		unitMaker.pageUnitEdit = unitEdit;
		Deserialize(unitMaker, "unitPrefab", unitPrefab);
		Deserialize(unitEdit, "pageUnitHack", unitHack, "unitPrefab", unitPrefab, "patternValueDial", patternValueDial);
		Deserialize(unitFilter, "pageUnitHack", unitHack, "unitPrefab", unitPrefab,
			"buttonBattle.handle", "ButtonBattle", "buttonBattle.state", true,
			"buttonNotBattle.handle", "ButtonNotBattle", "buttonNotBattle.state", true,
			"dialCount.dialEditor.minValue", 1, "dialCount.dialEditor.value", 1,
			"dialLevel.dialEditor.minValue", 1, "dialLevel.dialEditor.value", 1,
			"dialSkillLevel.dialEditor.minValue", 1, "dialSkillLevel.dialEditor.value", 1);
		Deserialize(auraBookFilter, "dialCount.dialEditor.minValue", 1, "dialCount.dialEditor.value", 1);
		Deserialize(userMenu, "patternValueDial", patternValueDial);
		Deserialize(deckTemplate, "pageUnitFilter", unitFilter,
			"data", LitJson.JsonMapper.ToObject<DebugPageDeckTemplateData>(Resources.Load<TextAsset>("DeckTemplates").text));
		storyMenu.typeNames = new string[] { "メイン", "サブ", "イベント" };
		storyMenu.ids = new int[] { 1, 0, 0, 0, 0, 1 };
	}

	private void Update()
	{
		// The device's back key, as the phone's back button sends it.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			pageLayout.gameObject.SendMessage("OnButtonHomeReturn");
		}
	}

	/// <summary>
	/// One page object under debugActionsRoot, registered as a callback target under its class
	/// name without "DebugPage"; its design is Resources "DebugPage/(design or that name)".
	/// </summary>
	private T Page<T>(DebugPageBase pageReturn, string design = null) where T : DebugPageBase
	{
		string target = typeof(T).Name.Substring("DebugPage".Length);
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.parent = pageLayout.debugActionsRoot.transform;
		T page = go.AddComponent<T>();
		page.shared = shared;
		page.pageLayout = pageLayout;
		pageLayout.targets.Add(new PageLayout.TargetDatabase { name = target, instance = go });
		Deserialize(page, "pageDesign", Resources.Load<TextAsset>("DebugPage/" + (design ?? target)), "pageReturn", pageReturn);
		return page;
	}

	/// <summary>
	/// Sets serialized fields as the engine's scene loader does: a serialized field that the page
	/// declares, of a [Serializable] game class and still null, gets a new instance; then each named
	/// field, private ones too, takes its value; "a.b" names a field inside a field.
	/// </summary>
	private static void Deserialize(object target, params object[] fieldValues)
	{
		foreach (FieldInfo field in target.GetType().GetFields(declaredFields))
		{
			Type fieldType = field.FieldType;
			if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && fieldType.Assembly == typeof(SceneDebugMenu).Assembly
				&& fieldType.IsDefined(typeof(SerializableAttribute), false) && field.GetValue(target) == null)
			{
				field.SetValue(target, Activator.CreateInstance(fieldType));
			}
		}
		for (int i = 0; i < fieldValues.Length; i += 2)
		{
			object owner = target;
			string[] path = ((string)fieldValues[i]).Split('.');
			for (int j = 0; j < path.Length; j++)
			{
				FieldInfo field = null;
				for (Type type = owner.GetType(); field == null; type = type.BaseType)
				{
					field = type.GetField(path[j], declaredFields);
				}
				if (j < path.Length - 1)
				{
					owner = field.GetValue(owner);
				}
				else
				{
					field.SetValue(owner, fieldValues[i + 1]);
				}
			}
		}
	}
}
