/*
 * Tests the unit maker, unit edit and the owned-unit list through a Session, checking the screen
 * and the server's unit records. Make and Template create units by tapping, just as a user would.
 * Row, Faces and Values read a line, the unit labels and the sort values off the rendered list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Unit maker, unit edit and the unit list (main menu's 所持ユニット).
public class UnitTests
{
	[Fact]
	public void MakerShowsUnitAndCreatesOwnedUnits()
	{
		using (var s = new Session())
		{
			s.Tap("ユニット作成");
			// The ID dial starts at 0. LV 1 + 50 is 51, but the shown level is capped at unit 10's
			// maximum of 40.
			s.Tap("+10", "ID");
			for (int i = 0; i < 5; ++i) { s.Tap("+10", "LV"); }
			s.Tap("+1", "数");
			Assert.Contains("魔導士 ☆4 / Lv:40/40", s.screen);
			s.Tap("作成");
			Assert.Contains("0 -> 2", s.screen);
			// Creation stores the capped level, and the local members list matches it.
			Assert.Equal(2, s.user.units.Count(m => m.uid == 10 && m.ulv == 40));
			Assert.Equal(2, s.playerInfo.members.Count);
		}
	}

	[Fact]
	public void MakerListsOwnedUnitsTwentyAPageAndOpensEdit()
	{
		using (var s = new Session())
		{
			// Twenty units fit on a page, so the 21st is on page 2.
			Make(s, 1, 21);
			s.Tap("所持一覧");
			Assert.Contains("1/2", s.screen);
			Assert.Equal(20, Regex.Matches(s.screen, "編集").Count);
			Assert.DoesNotContain("NO:21 ", s.screen);
			s.Tap(">");
			Assert.Contains("2/2", s.screen);
			Assert.Contains("NO:21 ID:1", s.screen);
			s.Tap("編集");
			Assert.Contains("ユニット編集", s.screen);
			Assert.Contains("見習い剣士 ☆2", s.screen);
		}
	}

	[Fact]
	public void MakerDeleteAllAsksThenDeletes()
	{
		using (var s = new Session())
		{
			Make(s, 1, 2);
			s.Tap("-1", "ID");
			// The first press only asks; the confirming button is labelled with the question.
			s.Tap("ユニット全削除");
			Assert.Contains("本当に", s.screen);
			Assert.Equal(2, s.user.units.Count);
			s.Tap("*本当に / ユニット全削除しますか？*");
			Assert.Contains("完了", s.screen);
			Assert.Empty(s.user.units);
			Assert.Empty(s.playerInfo.members);
			// ID 0 has no data: create stays disabled after the widgets come back.
			Assert.False(s.Usable("作成"));
		}
	}

	[Fact]
	public void MakerBoundsIdLevelAndCount()
	{
		using (var s = new Session())
		{
			s.Tap("ユニット作成");
			// -1 from 0 stays at 0, shown between the -1 button and the next bracket, and ID 0 has
			// no data.
			s.Tap("-1", "ID");
			Assert.Contains("] -1  0  [", Row(s, "ID  ["));
			Assert.Contains("ID : NO DATA", s.screen);
			Assert.False(s.Usable("作成"));
			for (int i = 0; i < 5; ++i) { s.Tap("+1", "ID"); }
			Assert.Contains("弓使い ☆3", s.screen);
			Assert.True(s.Usable("作成"));
			// LV and 数 are held between 1 and 99: -10 from 1 stays at 1, and ten +10 steps from 1
			// stop at 99 rather than 101.
			s.Tap("-10", "LV");
			Assert.Contains("] -1  1  [", Row(s, "LV  "));
			s.Tap("-10", "数");
			Assert.Contains("] -1  1  [", Row(s, "数  ["));
			for (int i = 0; i < 10; ++i) { s.Tap("+10", "LV"); s.Tap("+10", "数"); }
			Assert.Contains("] -1  99  [", Row(s, "LV  "));
			Assert.Contains("] -1  99  [", Row(s, "数  ["));
			// The shown level is capped at unit 5's maximum of 30, while the dial holds 99.
			Assert.Contains("Lv:30/30", s.screen);
		}
	}

	[Fact]
	public void EditAppliesDialsAndShowsUnitData()
	{
		using (var s = new Session())
		{
			Make(s, 3, 1);
			s.Tap("もどる");
			s.Tap("所持ユニット");
			s.Tap("3 見習い剣士");
			Assert.Contains("見習い剣士 ☆4 / ｽｷﾙ:二段斬り / ﾃﾞｯｷ:なし / 次のレベルまで:", s.screen);
			Assert.Contains("ＨＰ:", s.screen);
			// ◀ moves the stepped digit to the tens, so two ＋ take LV from 1 to 21. The same way,
			// two ◀ and one ＋ take Limited from 0 to 100.
			s.Tap("◀", "LV");
			s.Tap("＋", "LV");
			s.Tap("＋", "LV");
			// Each dial is sent only by its own 適用.
			s.Tap("適用", "LV");
			s.Tap("＋", "SKILL");
			s.Tap("＋", "SKILL");
			s.Tap("適用", "SKILL");
			s.Tap("＋", "ABILITY");
			s.Tap("適用", "ABILITY");
			s.Tap("◀", "Limited");
			s.Tap("◀", "Limited");
			s.Tap("＋", "Limited");
			s.Tap("適用", "Limited");
			GameServer.Member m = s.user.units.Single();
			Assert.Equal(new[] { 21, 3, 1, 100 }, new[] { m.ulv, m.uslv, m.ablv, m.lpt });
			// Asterisks mark the digit being stepped.
			Assert.Contains("2*1", Row(s, "LV  "));
			Assert.Contains("*1*00", Row(s, "Limited  "));
		}
	}

	[Fact]
	public void EditClonesAndDeletesUnit()
	{
		using (var s = new Session())
		{
			Make(s, 1, 1);
			s.Tap("もどる");
			s.Tap("所持ユニット");
			s.Tap("1 見習い剣士");
			// 複製 returns to the list with a copy added; deleting the original leaves only owned
			// number 2.
			s.Tap("複製");
			Assert.Contains("所持ユニット", s.screen);
			Assert.Equal(2, Faces(s).Count);
			Assert.Equal(2, s.user.units.Count(m => m.uid == 1));
			s.Tap("1 見習い剣士");
			s.Tap("削除");
			Assert.Contains("所持ユニット", s.screen);
			Assert.Equal(new[] { 2 }, s.user.units.Select(m => m.no));
		}
	}

	[Fact]
	public void EditDeleteDisabledForDeckUnit()
	{
		using (var s = new Session())
		{
			Template(s);
			s.Tap("所持ユニット");
			s.Tap("1 見習い剣士");
			// A unit that is in a deck can be copied but not deleted.
			Assert.Contains("ﾃﾞｯｷ:0番", s.screen);
			Assert.False(s.Usable("削除"));
			Assert.True(s.Usable("複製"));
		}
	}

	[Fact]
	public void UnitListPagesSortsFiltersOpensEditAndDeletesAll()
	{
		using (var s = new Session())
		{
			Template(s);
			Make(s, 3, 16);
			s.Tap("もどる");
			s.Tap("所持ユニット");
			// Values are the sort values shown before each face; the default list shows owned
			// numbers, 20 to a page.
			Assert.Equal(Enumerable.Range(1, 20).Select(i => i.ToString()), Values(s));
			s.Tap("▶", Row(s, "1/2"));
			Assert.Equal(new[] { "21" }, Values(s));
			s.Tap("◀", Row(s, "2/2"));
			// ▶ on the sort row switches to HP, in descending order.
			s.Tap("▶", Row(s, "並び替え"));
			Assert.Contains("並び替え:ＨＰ", s.screen);
			List<int> hp = Values(s).Select(int.Parse).ToList();
			Assert.Equal(hp.OrderByDescending(v => v), hp);
			// デッキ1 shows the five template units; two ◀ steps reach デッキ未使用, which shows the 16
			// made units.
			s.Tap("▶", Row(s, "ﾃﾞｯｷ絞込"));
			Assert.Contains("ﾃﾞｯｷ絞込:デッキ1", s.screen);
			Assert.Equal(5, Faces(s).Count);
			Assert.DoesNotContain("3 見習い剣士", Faces(s));
			s.Tap("◀", Row(s, "ﾃﾞｯｷ絞込"));
			s.Tap("◀", Row(s, "ﾃﾞｯｷ絞込"));
			Assert.Contains("ﾃﾞｯｷ絞込:デッキ未使用", s.screen);
			Assert.Equal(Enumerable.Repeat("3 見習い剣士", 16), Faces(s));
			s.Tap("3 見習い剣士");
			Assert.Contains("ユニット編集", s.screen);
			Assert.Contains("ｽｷﾙ:二段斬り", s.screen);
			s.Tap("もどる");
			// The list's 全削除 also takes a second press on its question.
			s.Tap("全削除");
			Assert.Equal(21, s.user.units.Count);
			s.Tap("*本当に全削除しますか？*");
			Assert.Empty(s.user.units);
			Assert.Empty(Faces(s));
		}
	}

	[Fact]
	public void DeleteAllIsDisarmedByAnotherPressOrReopening()
	{
		using (var s = new Session())
		{
			Make(s, 1, 1);
			// Pressing something else or leaving the page disarms the delete, so the next press
			// asks again.
			s.Tap("ユニット全削除");
			s.Tap("+1", "数");
			s.Tap("ユニット全削除");
			Assert.Contains("本当に", s.screen);
			Assert.Single(s.user.units);
			s.Tap("もどる");
			s.Tap("所持ユニット");
			s.Tap("全削除");
			s.Tap("もどる");
			s.Tap("所持ユニット");
			s.Tap("全削除");
			Assert.Contains("本当に全削除しますか？", s.screen);
			Assert.Single(s.user.units);
		}
	}

	[Fact]
	public void ServerStoppedLeavesUnitsAndPagesUsable()
	{
		using (var s = new Session())
		{
			Make(s, 1, 1);
			// With the server stopped, nothing changes on the server or locally, and every page
			// stays usable.
			s.server.Stop();
			s.Tap("作成");
			Assert.DoesNotContain("完了", s.screen);
			Assert.True(s.Usable("作成"));
			s.Tap("所持一覧");
			s.Tap("編集");
			s.Tap("＋", "LV");
			s.Tap("適用", "LV");
			s.Tap("複製");
			s.Tap("削除");
			Assert.Contains("ユニット編集", s.screen);
			Assert.True(s.Usable("削除"));
			Assert.Equal(1, s.user.units.Single().ulv);
			Assert.Single(s.playerInfo.members);
		}
	}

	// Opens the unit maker from the main menu and creates count units of the given ID.
	static void Make(Session s, int id, int count)
	{
		s.Tap("ユニット作成");
		for (int i = 0; i < id; ++i) { s.Tap("+1", "ID"); }
		// Steps of +10 are used while at least 10 remain. For count 16: 1 → 11 by +10, then five
		// +1 steps to 16.
		for (int n = 1; n < count; n += count - n >= 10 ? 10 : 1) { s.Tap(count - n >= 10 ? "+10" : "+1", "数"); }
		s.Tap("作成");
	}

	// Puts package A's five units in deck 0 and returns to the main menu.
	static void Template(Session s)
	{
		s.Tap("デッキテンプレ");
		s.Tap("テンプレートA");
		s.Tap("もどる");
	}

	// The first screen line holding key.
	static string Row(Session s, string key)
	{
		// First throws if no line holds key.
		return s.screen.Split('\n').First(l => l.Contains(key));
	}

	// The unit list's faces ("<id> <name>") and the sort values shown before them.
	static List<string> Faces(Session s)
	{
		// Matches "[n] <id> <name>" and keeps "<id> <name>".
		return Regex.Matches(s.screen, @"\[\d+\] (\d+ \S+)").Select(m => m.Groups[1].Value).ToList();
	}

	static List<string> Values(Session s)
	{
		// Takes the token that comes two spaces before each face.
		return Regex.Matches(s.screen, @"(\S+)  \[\d+\] \d+ \S+").Select(m => m.Groups[1].Value).ToList();
	}
}
