/*
 * Walks the other debug menus through a Session. The friend tests create a TEST_ user on the
 * server and check its stored rank and leader. The story tests preview, play and skip stories. The
 * disable and reset tests clear local unit flags, and Kept reloads PlayerInfo to see what each
 * reset left. The remaining tests cover the log tool switches, the download date, tutorial
 * progress, and HelpData's directory list on its own.
 */
using System;
using System.Linq;
using HxH.Home;
using Xunit;

// The friend, story, disable, reset, log tool, download and tutorial menus, and HelpData.
public class MenuTests
{
	static GameServer.User Friend(Session s)
	{
		// The test friend is the server user whose name starts with TEST_; First throws if none
		// has been created.
		return s.server.users.Values.First(u => u.name.StartsWith("TEST_"));
	}

	static GameServer.Member Leader(GameServer.User u)
	{
		// The leader is the unit whose owned number comes first in the friend's current deck.
		return u.units.Find(m => m.no == u.decks[u.curDeck][0]);
	}

	// Creates a test friend and opens its edit page.
	static GameServer.User OpenFriendEdit(Session s)
	{
		s.Tap("フレンド");
		s.Tap("テストフレンド作成");
		s.Tap("テストフレンド管理");
		s.Tap("編集");
		return Friend(s);
	}

	[Fact]
	public void FriendCreateNamesTheFriendAndListsIt()
	{
		using (var s = new Session())
		{
			s.Tap("フレンド");
			s.Tap("テストフレンド作成");
			GameServer.User friend = Friend(s);
			Assert.Contains("完了：" + friend.name + " からフレンド申請が届きました", s.screen);
			Assert.Contains(friend.id, s.user.friends);
			s.Tap("テストフレンド管理");
			Assert.Contains(friend.name, s.screen);
			Assert.True(s.Usable("編集"));
		}
	}

	[Fact]
	public void FriendEditSetsRankLeaderAndLoginOnServer()
	{
		using (var s = new Session())
		{
			GameServer.User friend = OpenFriendEdit(s);
			// A new friend starts at rank 1 with leader unit 1.
			Assert.Contains("ランク  *1*", s.screen);
			Assert.Contains("ID  *1*", s.screen);
			s.Tap("＋", "ランク");
			Assert.Equal(2, friend.rank);
			// A rank change is sent at once, while the leader dials are sent together by リーダー変更.
			s.Tap("＋", "ID  ");
			s.Tap("＋", "LV");
			s.Tap("＋", "LV");
			s.Tap("＋", "SKILL");
			s.Tap("＋", "ABILITY");
			s.Tap("リーダー変更");
			GameServer.Member leader = Leader(friend);
			// The leader becomes unit 2 at level 3, skill 2 and ability 1, read back from the
			// server.
			Assert.Equal(new[] { 2, 3, 2, 1 }, new[] { leader.uid, leader.ulv, leader.uslv, leader.ablv });

			// Set to 0 so the check below proves that ログイン stored a new time.
			friend.lastLogin = 0;
			s.Tap("ログイン");
			Assert.True(friend.lastLogin > 0);
			// The page reopens and reads the friend back from the server.
			Assert.Contains("最終ﾛｸｲﾝ:" + TimeUtil.GetDateTimeUTC(friend.lastLogin), s.screen);
			foreach (string shown in new[] { "ランク  *2*", "ID  *2*", "LV  *3*", "SKILL  *2*", "ABILITY  *1*" })
			{
				Assert.Contains(shown, s.screen);
			}
		}
	}

	[Fact]
	public void FriendRankTheServerRefusesIsReadBackAfterTimeout()
	{
		using (var s = new Session())
		{
			GameServer.User friend = OpenFriendEdit(s);
			// Rank 0 is refused; the page retries until its time runs out, then shows the server's rank.
			s.Tap("－", "ランク");
			Assert.Equal(1, friend.rank);
			Assert.Contains("ランク  *1*", s.screen);
		}
	}

	[Fact]
	public void FriendLeaderIdStepsOnlyToBattleUnitsAndWraps()
	{
		using (var s = new Session())
		{
			GameServer.User friend = OpenFriendEdit(s);
			// Below 1 it wraps to the highest id (40, no battle) and goes down to 31.
			s.Tap("－", "ID  ");
			Assert.Contains("ID  3*1*", s.screen);
			Assert.Contains("影の忍び ☆5", s.screen);
			// Above the highest id it wraps to 0, no battle unit, and goes on to 1.
			s.Tap("＋", "ID  ");
			Assert.Contains("ID  *1*", s.screen);
			Assert.Contains("見習い剣士 ☆3", s.screen);
			// The dial alone sends nothing.
			Assert.Single(friend.units);
		}
	}

	[Fact]
	public void StoryPreviewsPlaysByTapsAndReturns()
	{
		using (var s = new Session())
		{
			s.Tap("ストーリー");
			Assert.Contains("旅立ちの朝", s.screen);
			s.Tap("切替", "種類");
			// ＋ on the sub type shows story 2, 宝物庫の噂; 背景 switches to 透明.
			s.Tap("＋");
			Assert.Contains("種類  サブ", s.screen);
			Assert.Contains("ID  2  0  0  0  0  1", s.screen);
			Assert.Contains("宝物庫の噂", s.screen);
			s.Tap("切替", "背景");
			Assert.Contains("背景  透明", s.screen);

			// Playback replaces the menu and each tap shows the next line. After the last line the
			// menu is back and the BGM is home.
			s.Tap("開始");
			Assert.Contains("週末だけ開く宝物庫があるらしい。", s.screen);
			Assert.DoesNotContain("ストーリー", s.screen);
			s.Do("tap");
			Assert.Contains("「行ってみる価値はありそうだ」", s.screen);
			s.Do("tap");
			Assert.Contains("宝物庫の噂", s.screen);
			Assert.True(s.Usable("開始"));
			Assert.Equal("home", GlobalObject.instance.bgmName);
		}
	}

	[Fact]
	public void StoryWithoutFileCannotStartAndAutoSkipEndsAtOnce()
	{
		using (var s = new Session())
		{
			s.Tap("ストーリー");
			// ID 0 has no story file, so 開始 is disabled.
			s.Tap("－");
			Assert.Contains("ID  0  0  0  0  0  1", s.screen);
			Assert.Contains("FILE / NOT FOUND", s.screen);
			Assert.False(s.Usable("開始"));

			s.Tap("＋");
			// With auto skip on, the story ends at once and its first line never shows.
			s.Tap("切替", "自動スキップ");
			Assert.Contains("自動スキップ  ON", s.screen);
			s.Tap("開始");
			Assert.Contains("旅立ちの朝", s.screen);
			Assert.DoesNotContain("村の朝は静かだった。", s.screen);
		}
	}

	[Fact]
	public void DisableClearsKnownFavouriteAndNewUnits()
	{
		using (var s = new Session())
		{
			PlayerInfo info = s.playerInfo;
			info.knownIds.Add(1);
			info.favoriteUnits.Add(2);
			info.newUnits.Add(3);
			// Each button empties only its own list.
			s.Tap("無効化");
			s.Tap("図鑑登録を全解除");
			Assert.Empty(info.knownIds);
			Assert.NotEmpty(info.favoriteUnits);
			s.Tap("お気に入りを全解除");
			Assert.Empty(info.favoriteUnits);
			Assert.NotEmpty(info.newUnits);
			s.Tap("新規ユニットを全解除");
			Assert.Empty(info.newUnits);
		}
	}

	// What is kept on the device, as one mark each: favourite units, favourite friends, new units,
	// known units, download version, battle milestone, stage clears, account.
	static string Kept()
	{
		// Loading from the device means only saved state counts.
		PlayerInfo p = PlayerInfo.Load();
		bool[] kept = { p.favoriteUnits.Any(), p.favoriteFriends.Any(), p.newUnits.Any(), p.knownIds.Any(),
			LocalFile.Version.GetUTC() != 0, p.battleMilestone != 0, p.stageClearInfos.Any(), p.uuid != "" && p.ckey != "" };
		return string.Concat(kept.Select(k => k ? "1" : "0"));
	}

	[Fact]
	public void ResetShowsStageClearsAndEachButtonClearsOnlyWhatItNames()
	{
		using (var s = new Session())
		{
			s.playerInfo.stageClearInfos.Add(new StageClearInfo { stageId = 1001 });
			s.Tap("リセット");
			Assert.Contains("\"stageId\":1001", s.screen);
			// Each entry is a button label and the marks expected after pressing it, in Kept's
			// order. A single-item button clears one mark, プレイヤー情報 keeps only the download
			// version, and 全て clears everything.
			var buttons = new[]
			{
				"お気に入りユニット:01111111", "お気に入りフレンド:10111111", "新規ユニット:11011111", "図鑑登録:11101111",
				"ダウンロード:11110111", "バトル進行:11111011", "ステージクリア情報:11111101", "アカウント:11111110",
				"プレイヤー情報:00001000", "全て:00000000",
			};
			foreach (string button in buttons)
			{
				// All eight items are set and saved again before each press, so every button
				// starts from a full set.
				PlayerInfo p = s.playerInfo;
				p.favoriteUnits.Add(1);
				p.favoriteFriends.Add(2);
				p.newUnits.Add(3);
				p.knownIds.Add(4);
				p.battleMilestone = 5;
				p.stageClearInfos.Add(new StageClearInfo { stageId = 1001 });
				p.uuid = "uuid";
				p.ckey = "ckey";
				p.Save();
				// The download version is stored apart from PlayerInfo, so it is set on its own.
				LocalFile.Version.SetUTC(100);
				string[] parts = button.Split(':');
				s.Tap(parts[0]);
				Assert.True(parts[1] == Kept(), button + " kept " + Kept());
			}
		}
	}

	[Fact]
	public void LogToolSwitchesKeepThePage()
	{
		using (var s = new Session())
		{
			s.Tap("ログツール");
			// The switches change only settings; the rendered page stays the same.
			string page = s.screen;
			foreach (string button in new[] { "ログ表示", "指表示 切替", "指 左右 切替", "攻撃ログ 切替", "ポインタ 切替", "エージング 切替" })
			{
				s.Tap(button);
				Assert.Equal(page, s.screen);
			}
			s.Tap("もどる");
			Assert.Contains("デバッグメニュー", s.screen);
		}
	}

	[Fact]
	public void DownloadDateStepsAndIsKeptAfterApply()
	{
		using (var s = new Session())
		{
			s.Tap("ダウンロード");
			// Stored time 0 shows as 9:00. Month +1, day +2 and hour -1 give a shown time of
			// 1970/2/3 8:00, and the expected stored value is built from 2/2 23:00, nine hours
			// earlier.
			Assert.Contains("元  1970/1/1 9:0:0", s.screen);
			s.Tap("＋", "月");
			s.Tap("＋", "日");
			s.Tap("＋", "日");
			s.Tap("－", "時");
			Assert.Contains("新  1970/2/3 8:0:0", s.screen);
			Assert.Contains("元  1970/1/1 9:0:0", s.screen);
			s.Tap("適用");
			int utc = TimeUtil.GetUnixTime(new DateTime(1970, 2, 2, 23, 0, 0));
			Assert.Equal(utc, LocalFile.Version.GetUTC());
			s.Tap("もどる");
			s.Tap("ダウンロード");
			// On reopening, the applied value becomes the new 元.
			Assert.Contains("元  1970/2/3 8:0:0", s.screen);
		}
	}

	[Fact]
	public void TutorialProgressSetAndReadBack()
	{
		using (var s = new Session())
		{
			s.Tap("チュートリアル");
			Assert.Contains("進行度：Start / 次進行：Complete", s.screen);
			// Complete is stored on the server as 1; Start stores 0 and puts the tutorial
			// controller back to Main.
			s.Tap("Complete に設定");
			Assert.Equal(1, s.user.tutorial);
			Assert.Contains("進行度：Complete / 次進行：？？？", s.screen);
			Assert.Equal(TutorialController.Type.None, TutorialController.instance.type);
			s.Tap("Start に設定");
			Assert.Equal(0, s.user.tutorial);
			Assert.Equal(TutorialController.Type.Main, TutorialController.instance.type);

			// The value is changed on the server only, so the screen shows it only after 進行度取得
			// reads it back.
			s.user.tutorial = 1;
			s.Tap("進行度取得");
			Assert.Contains("進行度：Complete", s.screen);
		}
	}

	[Fact]
	public void HelpDataAddsCopiesInsertsDeletesAndClearsDirectories()
	{
		var help = new HelpData();
		// AddDirectory with no argument adds a directory titled NoTitle.
		help.AddDirectory();
		var second = new HelpData.HelpDirectory { Title = "B" };
		help.AddDirectory(second);
		Assert.Equal("NoTitle", help.GetData(0).Title);

		// A copy is the same directory, at the end or before the original.
		help.CopyDirectory(1, true);
		Assert.Same(second, help.GetData(2));
		help.CopyDirectory(0, false);
		Assert.Equal(4, help.Length);
		Assert.Same(help.GetData(0), help.GetData(1));
		// Deleting index 0 removes one reference and leaves NoTitle, B, B.
		help.DeleteDirectory(0);
		Assert.Equal(new[] { "NoTitle", "B", "B" }, Enumerable.Range(0, help.Length).Select(i => help.GetData(i).Title));

		// Subdirectories nest the same way.
		second.AddDirectory();
		second.CopyDirectory(0, false);
		Assert.Same(second.GetDirectoryData(0), second.GetDirectoryData(1));
		second.DeleteDirectory(1);
		// help holds the same object as second, so the change shows through help.GetData(2).
		Assert.Equal(1, help.GetData(2).Length);
		second.ClearDirectory();
		Assert.Equal(0, second.Length);
		help.ClearDirectory();
		Assert.Equal(0, help.Length);
		// Copying from an empty list throws.
		Assert.Throws<ArgumentOutOfRangeException>(() => help.CopyDirectory(0, true));
	}
}
