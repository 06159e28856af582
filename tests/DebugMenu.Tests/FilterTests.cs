/*
 * Exercises the unit search, the ability editor it opens, the aura book search and the deck
 * templates through a Session, checking the screen text and what the server stored. Dials are
 * stepped with Tap(label, row key) and set with Type. The counts asserted rest on the fixed test
 * catalogue, in which the highest unit ID is 40 and book IDs run from 20001 to 20008 without
 * 20004. Every get button sends a request, so the tests check both the "before -> after" result
 * line and the server's user record.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The unit filter, the unit hack, the aura book filter and the deck templates.
public class FilterTests
{
	[Fact]
	public void UnitFilterFindsUnitsByNameAndById()
	{
		using (var s = new Session())
		{
			s.Tap("ユニット検索");
			// No name: every unit, ten a page; the pages wrap.
			s.Tap("検索");
			Assert.Contains("結果 15件 (1/2)", s.screen);
			Assert.DoesNotContain("ID:40 ", s.screen);
			// ◀ on page 1 wraps round to page 2, which holds unit 40.
			s.Tap("◀", "結果");
			Assert.Contains("結果 15件 (2/2)", s.screen);
			Assert.Contains("ID:40 ", s.screen);
			// The name filter matches part of a name: three units contain 剣士.
			s.Type("名前", "剣士");
			s.Tap("検索");
			Assert.Contains("結果 3件", s.screen);
			Assert.Contains("ID:3 見習い剣士 ☆5", s.screen);
			// In ID mode the dial steps over IDs that have no unit, so two +1 steps from 11 end on
			// 20.
			s.Tap("検索方法 切替");
			s.Tap("+10", "ID ");
			s.Tap("+1", "ID ");
			Assert.Contains("ID:11 / 魔導士 ☆6", s.screen);
			s.Tap("+1", "ID ");
			s.Tap("+1", "ID ");
			Assert.Contains("ID:20 / 練習用人形", s.screen);
			s.Tap("検索");
			Assert.Contains("結果 1件", s.screen);
			// A typed ID with no unit is kept as typed and shows (NO DATA).
			s.Type("ID ", "4");
			Assert.Contains("(NO DATA)", s.screen);
			// With both battle filters off, stepping stops only on ID 0, from either side.
			s.Tap("戦闘OK");
			s.Tap("非戦OK");
			s.Type("ID ", "5");
			s.Tap("+1", "ID ");
			Assert.Contains("ID:0 / ダミー", s.screen);
			s.Type("ID ", "5");
			s.Tap("-1", "ID ");
			Assert.Contains("ID:0 / ダミー", s.screen);
		}
	}

	[Fact]
	public void UnitFilterGetsUnitsWithDialValuesClampedPerUnit()
	{
		using (var s = new Session())
		{
			s.Tap("ユニット検索");
			s.Type("名前", "魔導士");
			s.Tap("検索");
			// The LV dial starts at 1, so four +10 steps make 41. Getting a unit then caps each
			// dial at that unit's own maximum.
			for (int i = 0; i < 4; i++) { s.Tap("+10", "LV"); }
			s.Tap("+10", "SKILL");
			s.Tap("+1", "ABILITY");
			s.Tap("+1", "ABILITY");
			s.Tap("＋", "LPT");
			// 数 goes from 1 to 2, so 入手 gets two of ID:11 and 全て入手 gets two of each search result.
			s.Tap("+1", "数");
			s.Tap("入手", "ID:11");
			Assert.Contains("0 -> 2", s.screen);
			s.Tap("全て入手");
			Assert.Contains("2 -> 6", s.screen);
			// Unit 10: max level 40, one ability; unit 11: max level 60, three; their skill goes to 10.
			var got = s.user.units.Select(m => string.Join(",", m.uid, m.ulv, m.uslv, m.ablv, m.lpt)).ToArray();
			// The first two units come from 入手; 全て入手 then adds two of each result, with unit 10
			// first.
			Assert.Equal(new[] { "11,41,10,2,1", "11,41,10,2,1", "10,40,10,1,1", "10,40,10,1,1", "11,41,10,2,1", "11,41,10,2,1" }, got);
		}
	}

	[Fact]
	public void BattleFiltersSplitUnitsAndRareFilterKeepsHighestOrLowestOfEachName()
	{
		using (var s = new Session())
		{
			s.Tap("ユニット検索");
			// With 戦闘OK off, the four non-battle units remain; with 非戦OK off as well, nothing is
			// left.
			s.Tap("戦闘OK");
			s.Tap("検索");
			Assert.Contains("結果 4件", s.screen);
			Assert.Contains("ID:20 練習用人形", s.screen);
			s.Tap("非戦OK");
			s.Tap("検索");
			Assert.Contains("結果 0件", s.screen);
			s.Tap("戦闘NG");
			s.Type("名前", "剣士");
			// Each tap moves the rarity filter on one step: from 全表示 to the highest rarity of each
			// name (☆5), then to the lowest (☆3).
			s.Tap("全表示");
			s.Tap("検索");
			Assert.Contains("結果 1件", s.screen);
			Assert.Contains("ID:3 見習い剣士 ☆5", s.screen);
			s.Tap("最高レアのみ");
			s.Tap("検索");
			Assert.Contains("結果 1件", s.screen);
			Assert.Contains("ID:1 見習い剣士 ☆3", s.screen);
			// Stepping the ID stops only on units the filters let through.
			s.Tap("検索方法 切替");
			s.Type("ID ", "12");
			// Non-battle units are now hidden and only the lowest rarity of each name is kept, so
			// +1 from 12 passes over 20 and lands on 30.
			s.Tap("+1", "ID ");
			Assert.Contains("ID:30 / 竜騎士", s.screen);
		}
	}

	[Fact]
	public void UnitFilterIdStepsWrapInputTakesDigitsAndUnknownIdsGetNothing()
	{
		using (var s = new Session())
		{
			s.Tap("ユニット検索");
			s.Tap("検索方法 切替");
			s.Type("ID ", "0");
			// One search steps one ID a frame: -1 from 0 wraps to 4999, then 20 frames count down 20.
			var filter = (DebugPageUnitFilter)Object.FindObjectsOfType(typeof(DebugPageUnitFilter))[0];
			filter.gameObject.SendMessage("OnDeltaId", "-1");
			for (int i = 0; i < 20; i++) { Engine.RunFrame(); }
			// Player.Screen renders the current frame; after s.Do("") the search has finished on
			// 40, the highest unit.
			Assert.Contains("<4> 4979", s.player.Screen());
			Assert.Contains("ID:40 / 旅の商人", s.Do(""));
			// +1 from the highest unit wraps round to 0.
			s.Tap("+1", "ID ");
			Assert.Contains("ID:0 / ダミー", s.screen);
			// Input with no digits leaves the ID at 0.
			s.Type("ID ", "ab");
			Assert.Contains("<4> 0", s.screen);
			s.Type("ID ", "13");
			// Getting an ID that has no unit shows an error, and nothing is stored.
			s.Tap("入手");
			Assert.Contains("ID:13は存在しません", s.screen);
			Assert.Empty(s.user.units);
		}
	}

	[Fact]
	public void GetAllUnitsConfirmsFromHundredAndRefusesAtThousand()
	{
		using (var s = new Session())
		{
			s.Tap("ユニット検索");
			// 士 matches 7 units and 数 becomes 101, giving 707 units, which needs a confirming
			// second press. Five more +10 steps make 151 × 7 = 1057, which is refused.
			s.Type("名前", "士");
			s.Tap("検索");
			Assert.Contains("結果 7件", s.screen);
			for (int i = 0; i < 10; i++) { s.Tap("+10", "数"); }
			s.Tap("全て入手");
			Assert.Contains("100体以上(707)", s.screen);
			for (int i = 0; i < 5; i++) { s.Tap("+10", "数"); }
			s.Tap("全て入手");
			Assert.Contains("1000体以上(10 / 57)", s.screen);
			// The refusal asks for the confirmation again.
			for (int i = 0; i < 5; i++) { s.Tap("-10", "数"); }
			s.Tap("全て入手");
			Assert.Contains("100体以上(707)", s.screen);
			// 竜騎士 alone gives 101 units, still 100 or more: the first press asks and only the
			// second press sends.
			s.Type("名前", "竜騎士");
			s.Tap("検索");
			s.Tap("全て入手");
			Assert.Contains("100体以上(101)", s.screen);
			Assert.Empty(s.user.units);
			s.Tap("全て入手");
			Assert.Contains("0 -> 101", s.screen);
			Assert.Equal(101, s.user.units.Count(m => m.uid == 30));
		}
	}

	[Fact]
	public void UnitHackStepsToKnownAbilitiesAndShowsUnknownTyped()
	{
		using (var s = new Session())
		{
			s.Tap("ユニット検索");
			s.Type("名前", "魔導士");
			s.Tap("検索");
			// アビリティ opens the unit hack for ID:11, and ▶ steps slot 2 only through known ability
			// IDs.
			s.Tap("アビリティ", "ID:11");
			Assert.Contains("アビ2:すばやさアップ", s.screen);
			s.Tap("▶", "アビ2");
			Assert.Contains("アビ2:挑発", s.screen);
			s.Tap("▶", "アビ2");
			Assert.Contains("アビ2:反撃  [7] ◀  <8> 12", s.screen);
			// A typed ID with no ability is kept and shown as *NOT FOUND*.
			s.Type("アビ2", "11");
			Assert.Contains("アビ2:*NOT FOUND*", s.screen);
			// The hack writes into GlobalObject.instance.units, the unit data loaded on the
			// client.
			Assert.Equal(11, GlobalObject.instance.units[11].abilityID[2]);
			// もどる goes back to the page that opened the hack.
			s.Tap("もどる");
			Assert.StartsWith("ユニット検索", s.screen);
		}
	}

	[Fact]
	public void UnitHackWrapsKeepsEmptySlotsAndReturnsToItsLastOpener()
	{
		using (var s = new Session())
		{
			s.Tap("ユニット検索");
			s.Tap("検索方法 切替");
			s.Type("ID ", "1");
			s.Tap("入手");
			s.Tap("検索");
			s.Tap("アビリティ", "ID:1");
			// An empty slot has its ◀ disabled and stays empty.
			Assert.False(s.Usable("◀", "アビ1:(なし)"));
			// ◀ wraps from 攻撃力アップ to the last known ability, 不屈, and ▶ wraps back again.
			s.Tap("◀", "アビ0");
			Assert.Contains("アビ0:不屈", s.screen);
			s.Tap("▶", "アビ0");
			Assert.Contains("アビ0:攻撃力アップ", s.screen);
			// The hack returns to whichever page opened it last, here unit edit rather than the
			// search.
			s.Tap("もどる");
			s.Tap("もどる");
			s.Tap("所持ユニット");
			s.Tap("1 見習い剣士");
			s.Tap("アビリティ");
			s.Tap("もどる");
			Assert.StartsWith("ユニット編集", s.screen);
		}
	}

	[Fact]
	public void AuraBookFilterGetsBooksAndDeletesThemOnTheSecondPress()
	{
		using (var s = new Session())
		{
			// The page opens on 20001; +1 and 数 2 get two of book 20002.
			s.Tap("ブック検索");
			Assert.Contains("ID:20001戦士の書", s.screen);
			s.Tap("+1", "ID ");
			s.Tap("+1", "数");
			s.Tap("入手");
			Assert.Contains("0 -> 2", s.screen);
			s.Tap("検索方法 切替");
			// The name filter 炎 matches one book, 20005, so 全て入手 adds two of it.
			s.Type("名前", "炎");
			s.Tap("検索");
			Assert.Contains("結果 1件", s.screen);
			s.Tap("全て入手");
			Assert.Contains("2 -> 4", s.screen);
			Assert.Equal("20002:2 20005:2", string.Join(" ", s.user.books.OrderBy(b => b.Key).Select(b => b.Key + ":" + b.Value)));
			// The first press only asks; the confirming button is labelled with the question.
			s.Tap("全ブック削除");
			Assert.Contains("本当に", s.screen);
			Assert.Equal(2, s.user.books.Count);
			s.Tap("*本当に / 全ブックを削除しますか？ / 装備中ブックは解除されます*");
			Assert.Empty(s.user.books);
			// Deletion empties both the server's books and the local playerInfo.
			Assert.Empty(s.playerInfo.auraBooks);
			// The server's bmax alone is raised to 150. The result line still shows 100 -> 100,
			// and the server ends at BookSlots.
			s.user.bmax = 150;
			s.Tap("ブック上限リセット");
			Assert.Contains("ブック上限リセット / 完了(100 -> 100)", s.screen);
			Assert.Equal(GameServer.Server.BookSlots, s.user.bmax);
		}
	}

	[Fact]
	public void AuraBookIdStepsWrapUnknownIdsGetNothingAndGetAllIsGuarded()
	{
		using (var s = new Session())
		{
			s.Tap("ブック検索");
			// -1 from 20001 wraps round to 20008, and +1 from 20003 skips the missing 20004.
			s.Tap("-1", "ID ");
			Assert.Contains("<4> 20008", s.screen);
			s.Type("ID ", "20003");
			s.Tap("+1", "ID ");
			Assert.Contains("<4> 20005", s.screen);
			s.Type("ID ", "20004");
			Assert.Contains("(NO DATA)", s.screen);
			s.Tap("入手");
			Assert.Contains("ID:20004は存在しません", s.screen);
			// Two switches go from ID search through name search to description search.
			s.Tap("検索方法 切替");
			s.Tap("検索方法 切替");
			s.Type("説明文", "味方全員");
			s.Tap("検索");
			Assert.Contains("結果 4件", s.screen);
			// 数 goes from 1 to 25, and 4 × 25 = 100 already needs confirming.
			for (int i = 0; i < 24; i++) { s.Tap("+1", "数"); }
			s.Tap("全て入手");
			Assert.Contains("100体以上(100)", s.screen);
			Assert.Empty(s.user.books);
			s.Tap("全て入手");
			Assert.Contains("0 -> 100", s.screen);
			// 23 more +10 steps make 数 255, or 1020 books, which is refused; the 100 books already
			// got stay.
			for (int i = 0; i < 23; i++) { s.Tap("+10", "数"); }
			s.Tap("全て入手");
			Assert.Contains("1000体以上(102 / 4)", s.screen);
			Assert.Equal(100, s.user.books.Values.Sum());
		}
	}

	[Fact]
	public void DeckTemplateAddsItsUnitsAndSavesDeckZeroWithTheFirstFive()
	{
		using (var s = new Session())
		{
			s.Tap("デッキテンプレ");
			// Template C adds six units at level 50 and stores the owned numbers of the first five
			// as deck 0, both on the server and locally.
			s.Tap("テンプレートC");
			Assert.Contains("完了", s.screen);
			Assert.Equal(new[] { 31, 30, 11, 6, 3, 12 }, s.user.units.Select(m => m.uid));
			Assert.All(s.user.units, m => Assert.Equal(50, m.ulv));
			Assert.Equal(s.user.units.Take(5).Select(m => m.no), s.user.decks[0]);
			Assert.Equal(s.user.decks[0], s.playerInfo.deck[0].deck);
		}
	}

	[Fact]
	public void RequestsWithTheServerStoppedShowNetError()
	{
		using (var s = new Session())
		{
			// With the server stopped, every request shows NET ERR and its button becomes usable
			// again.
			s.server.Stop();
			s.Tap("デッキテンプレ");
			s.Tap("テンプレートA");
			Assert.Contains("NET ERR", s.screen);
			Assert.True(s.Usable("テンプレートA"));
			s.Tap("もどる");
			s.Tap("ブック検索");
			s.Tap("入手");
			Assert.Contains("NET ERR", s.screen);
			Assert.True(s.Usable("入手"));
			s.Tap("もどる");
			s.Tap("ユニット検索");
			s.Tap("検索方法 切替");
			s.Tap("入手");
			Assert.Contains("NET ERR", s.screen);
			Assert.True(s.Usable("入手"));
		}
	}
}
