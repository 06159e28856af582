/*
 * Drives the debug menu's dungeon pages by tapping labelled buttons on a Session and checking two
 * things: the user record the server holds, and rows of the rendered screen read back with Line.
 * Each test opens a page through Open and then acts on it. The tests cover setting normal and hard
 * mission progress, toggling event clear flags, paging the event list, completing and resetting
 * hunter missions, and what happens once the server is stopped.
 */
using System;
using System.Linq;
using Xunit;

public class DungeonTests
{
	/// <summary>
	/// The dungeon menu has to be opened first; page is the label of a button on it.
	/// </summary>
	static void Open(Session s, string page)
	{
		s.Tap("ダンジョン");
		s.Tap(page);
	}

	// The first screen line that starts with start, or the line under it when below is set (the
	// mission pages' 現在 / 次 / 設定先 rows).
	static string Line(Session s, string start, bool below = false)
	{
		// Stripping the trailing \r lets StartsWith and Equal match whether the screen uses \n or
		// \r\n line ends.
		string[] lines = s.screen.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
		int i = Array.FindIndex(lines, l => l.StartsWith(start));
		// The failure message carries the whole screen, so a missing row can be seen at once.
		Assert.True(i >= 0, "no line " + start + "\n" + s.screen);
		return lines[below ? i + 1 : i];
	}

	[Fact]
	public void NormalMissionSetAndDownloadShowServerProgress()
	{
		using (var s = new Session())
		{
			Open(s, "ノーマル");
			// The dial starts on index 0 (stage 001001), so two steps reach index 2 (stage
			// 001003), which 設定 stores as normalProgress 2.
			s.Tap("+1");
			s.Tap("+1");
			Assert.Equal("ﾀｲﾄﾙ:はじまりの草原 - 草原の主 / ﾀﾞﾝｼﾞｮﾝ:000 ｽﾃｰｼﾞ:001003", Line(s, "設定先", true));
			s.Tap("設定");
			Assert.Equal(2, s.user.normalProgress);
			// 現在 is the stage at the stored index and is marked *済*; 次 is index 3, the first stage
			// of dungeon 001, still 未.
			Assert.Equal("ﾀｲﾄﾙ:草原の主 / ﾀﾞﾝｼﾞｮﾝ:000 ｽﾃｰｼﾞ:001003  *済*", Line(s, "現在", true));
			Assert.Equal("ﾀｲﾄﾙ:森の小道 / ﾀﾞﾝｼﾞｮﾝ:001 ｽﾃｰｼﾞ:001011  未", Line(s, "次", true));

			// Progress changed on the server is shown once the list is downloaded.
			s.user.normalProgress = 5;
			// The new server value only shows once リスト取得 reloads the list: index 5 is stage
			// 001013.
			s.Tap("リスト取得");
			Assert.Equal("ﾀｲﾄﾙ:森の奥 / ﾀﾞﾝｼﾞｮﾝ:001 ｽﾃｰｼﾞ:001013  *済*", Line(s, "現在", true));
		}
	}

	[Fact]
	public void HardMissionSetMovesHardProgressOnly()
	{
		using (var s = new Session())
		{
			Open(s, "ハード");
			s.Tap("+1");
			s.Tap("+1");
			// Three steps give hard index 3 (stage 003011), while normalProgress keeps its
			// starting -1.
			s.Tap("+1");
			s.Tap("設定");
			Assert.Equal(3, s.user.hardProgress);
			Assert.Equal(-1, s.user.normalProgress);
			Assert.Equal("ﾀｲﾄﾙ:闇の小道 / ﾀﾞﾝｼﾞｮﾝ:001 ｽﾃｰｼﾞ:003011  *済*", Line(s, "現在", true));
			Assert.Equal("ﾀｲﾄﾙ:迷いの広場 / ﾀﾞﾝｼﾞｮﾝ:001 ｽﾃｰｼﾞ:003012  未", Line(s, "次", true));
		}
	}

	[Fact]
	public void MissionStepsClampAtBothEndsAndTheClampedStageIsSent()
	{
		using (var s = new Session())
		{
			Open(s, "ノーマル");
			// -1 on index 0 stays there, and +10 stops at the last normal index, 8 (stage 001023),
			// which is the value 設定 sends.
			s.Tap("-1");
			Assert.EndsWith("ｽﾃｰｼﾞ:001001", Line(s, "設定先", true));
			s.Tap("+10");
			Assert.EndsWith("ｽﾃｰｼﾞ:001023", Line(s, "設定先", true));
			s.Tap("設定");
			Assert.Equal(8, s.user.normalProgress);
			// -10 from index 8 clamps at 0 rather than going negative.
			s.Tap("-10");
			Assert.EndsWith("ｽﾃｰｼﾞ:001001", Line(s, "設定先", true));
		}
	}

	[Fact]
	public void EventSwitchFlipsClearFlag()
	{
		using (var s = new Session())
		{
			Open(s, "イベント");
			// The four stages of the starting events fit on one page.
			Assert.Contains("4件中 1-4 / (1/1)", s.screen);
			s.Tap("切替", "ﾀｲﾄﾙ:塔の一階");
			// The second argument picks the 切替 on that stage's row; the first tap adds stage 2011
			// to specialClears and the second tap removes it.
			Assert.Equal(2011, Assert.Single(s.user.specialClears));
			Assert.Contains("*済*", Line(s, "ﾀｲﾄﾙ:塔の一階"));
			Assert.Contains("  未  ", Line(s, "ﾀｲﾄﾙ:塔の頂上"));
			s.Tap("切替", "ﾀｲﾄﾙ:塔の一階");
			Assert.Empty(s.user.specialClears);
			Assert.Contains("  未  ", Line(s, "ﾀｲﾄﾙ:塔の一階"));
		}
	}

	[Fact]
	public void EventListPagesTwentyStagesAndWraps()
	{
		using (var s = new Session())
		{
			var events = s.server.data.events;
			// Ten more runs of the treasury's event: 4 + 10 * 2 stages.
			for (int i = 0; i < 10; i++)
			{
				// Each copy reuses dungeon 0 and the first event's open and close times, so it is
				// open whenever that event is.
				events.Add(new GameServer.EventDungeon { dungeonId = 0, open = events[0].open, close = events[0].close });
			}
			Open(s, "イベント");
			s.Tap("リスト取得");
			// Twenty stages fit on a page, so the 24 stages make two pages and the second holds
			// four rows with a 切替 each.
			Assert.Contains("24件中 1-20 / (1/2)", s.screen);
			s.Tap("▶");
			Assert.Contains("24件中 21-24 / (2/2)", s.screen);
			Assert.Equal(4, s.screen.Split('\n').Count(l => l.Contains("切替")));
			// ▶ on the last page wraps round to page 1, and ◀ on page 1 wraps round to the last
			// page.
			s.Tap("▶");
			Assert.Contains("(1/2)", s.screen);
			s.Tap("◀");
			Assert.Contains("(2/2)", s.screen);
		}
	}

	[Fact]
	public void HunterMissionsResetAndCompleteByAllCategoryAndOne()
	{
		using (var s = new Session())
		{
			Open(s, "ハンターミッション");
			// 認証 has loaded the missions: a category lists them on its first open.
			s.Tap("防衛");
			Assert.Contains("村の門を守り抜け", s.screen);
			s.Tap("もどる");
			// 全達成 sets all eight missions to 1 and turns into 全リセット.
			s.Tap("全達成");
			Assert.True(s.Usable("全リセット"));
			Assert.Equal(8, s.user.missions.Count(m => m.Value == 1));
			s.Tap("討伐");
			Assert.Contains("草原の大猪を討伐せよ", s.screen);
			Assert.DoesNotContain("村の門を守り抜け", s.screen);

			// Resetting one mission changes only that mission, both on the server and in
			// hxmManagerInfo.
			s.Tap("ﾘｾｯﾄ", "洞窟の大蝙蝠を討伐せよ");
			Assert.Equal(0, s.user.missions[102]);
			Assert.Equal(1, s.user.missions[101]);
			Assert.Equal(0, GlobalObject.instance.hxmManagerInfo.states[102]);

			// 全リセット resets only the category on screen (討伐, 101-103); mission 201 of another
			// category stays 1.
			s.Tap("全リセット");
			Assert.True(s.Usable("全達成"));
			Assert.Equal(new[] { 0, 0, 0 }, new[] { 101, 102, 103 }.Select(id => s.user.missions[id]));
			Assert.Equal(1, s.user.missions[201]);
			Assert.Equal(1, GlobalObject.instance.hxmManagerInfo.states[201]);
			Assert.Equal(0, GlobalObject.instance.hxmManagerInfo.states[101]);
		}
	}

	[Fact]
	public void ServerStoppedKeepsTheListsAndGivesTheButtonsBack()
	{
		using (var s = new Session())
		{
			Open(s, "イベント");
			s.Tap("リスト取得");
			// Once the server is stopped, nothing on the server or on the screen changes, but the
			// buttons are usable again.
			s.server.Stop();
			s.Tap("切替", "ﾀｲﾄﾙ:塔の一階");
			Assert.Contains("  未  ", Line(s, "ﾀｲﾄﾙ:塔の一階"));
			Assert.True(s.Usable("リスト取得"));

			s.Tap("もどる");
			s.Tap("ハンターミッション");
			s.Tap("全達成");
			Assert.True(s.Usable("全達成"));
			s.Tap("防衛");
			s.Tap("全達成");
			Assert.True(s.Usable("全リセット"));
			// No request got through, so neither missions nor clears were stored.
			Assert.Empty(s.user.missions);
			Assert.Empty(s.user.specialClears);
		}
	}
}
