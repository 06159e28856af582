using System;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class UserMenuTests
{
	[Fact]
	public void DialsApplyValuesThatServerHoldsAndLabelsShow()
	{
		using (var s = new Session())
		{
			s.Tap("ユーザー");
			Dial(s, "ランク", "＋", "＋", "適用");
			Assert.Equal("3", Shown(s, "ランク"));
			Dial(s, "経験値", "◀", "＋", "適用");
			Dial(s, "ｼﾞｪﾆｰ", "◀", "◀", "＋", "＋", "適用");
			Dial(s, "念宝石", "＋", "適用");
			Dial(s, "ﾉｰﾏﾙ", "＋", "＋", "適用");
			Dial(s, "ﾚｱ", "＋", "適用");
			Dial(s, "ｽﾍﾟｼｬﾙ", "＋", "＋", "＋", "適用");
			Dial(s, "ｽﾀﾐﾅ", "＋", "適用");
			Dial(s, "FP", "◀", "＋", "適用");
			Dial(s, "ﾁｹｯﾄ", "＋", "＋", "適用");
			GameServer.User u = s.user;
			var held = new[] { u.rank, u.exp, u.ring, u.jewel, u.normal, u.rare, u.special, u.sta, u.fp, u.bt };
			Assert.Equal(new[] { 3, 10, 200, 1, 2, 1, 3, 22, 10, 2 }, held);
			// Reopened, the page shows what the replies brought.
			s.Tap("もどる");
			s.Tap("ユーザー");
			var rows = new[] { "ランク", "経験値", "ｼﾞｪﾆｰ", "念宝石", "ﾉｰﾏﾙ", "ﾚｱ", "ｽﾍﾟｼｬﾙ", "ｽﾀﾐﾅ", "FP", "ﾁｹｯﾄ" };
			Assert.Equal(held.Select(v => v.ToString()), rows.Select(r => Shown(s, r)));
		}
	}

	[Fact]
	public void DialStopsAtBoundsShowsRefusalAndSendsGemDifference()
	{
		using (var s = new Session())
		{
			s.Tap("ユーザー");
			Dial(s, "ランク", "－", "適用");
			Assert.Equal("{res:1}", Shown(s, "ランク"));
			Assert.Equal(1, s.user.rank);
			// Rank stops at the table's top, exp at the rank's need, stamina at the rank's max.
			Dial(s, "ランク", "◀", "◀", "◀", "＋", "＋", "＋", "＋");
			Assert.Equal(GlobalObject.instance.playerParamInfo.maxRank.ToString(), Shown(s, "ランク"));
			Dial(s, "経験値", "◀", "◀", "＋", "＋");
			Assert.Equal(s.playerInfo.GetNeedExp().ToString(), Shown(s, "経験値"));
			Dial(s, "ｽﾀﾐﾅ", "＋", "＋");
			Assert.Equal(s.playerInfo.GetStamina().ToString(), Shown(s, "ｽﾀﾐﾅ"));
			// The selected digit shows beyond the value's digits; ▶ stops at the ones.
			Dial(s, "ﾉｰﾏﾙ", "◀");
			Assert.Equal("00", Shown(s, "ﾉｰﾏﾙ"));
			// Gems are sent as the difference from what is owned.
			Dial(s, "ﾉｰﾏﾙ", "▶", "▶", "＋", "＋", "適用", "－", "適用");
			Assert.Equal(1, s.user.normal);
		}
	}

	[Fact]
	public void ArenaPointSetOnlyWhileEventRuns()
	{
		using (var s = new Session())
		{
			s.Tap("ユーザー");
			// The reply comes after the page's slide: the page shows it all the same.
			HoldServer(s, 500);
			s.Tap("同期");
			Assert.Contains("イベント状態:開催中", s.screen);
			Dial(s, "闘技P", "＋", "＋", "適用");
			Assert.Equal(2, s.user.arenaPoints[s.server.data.arena.aid]);
			s.Tap("同期");
			Assert.Equal("2", Shown(s, "闘技P"));
			// The event ends while the page still holds it: the server refuses and the state is read again.
			s.server.data.arena.close = 0;
			Dial(s, "闘技P", "＋", "適用");
			Assert.Contains("イベント状態:*なし*", s.screen);
			Dial(s, "闘技P", "適用");
			Assert.Equal("イベント / 開催時間外", Shown(s, "闘技P"));
			Assert.Equal(2, s.user.arenaPoints[s.server.data.arena.aid]);
		}
	}

	[Fact]
	public void LoginCountsAndTimeShiftThenDailyUpdate()
	{
		foreach (string row in new[] { "通算ログイン", "連続ログイン", "ログイン時間" })
		{
			using (var s = new Session())
			{
				int lastLogin = s.user.lastLogin;
				s.Tap("ユーザー");
				Dial(s, row, "＋", "＋", "＋", "適用");
				Assert.Equal("LoadLevel: Home", s.screen);
				Assert.Equal(TransitMode.DailyUpdate, GlobalObject.instance.transitMode);
				GameServer.User u = s.user;
				Assert.Equal(3, row == "通算ログイン" ? u.loginCount : row == "連続ログイン" ? u.continuousLoginCount : lastLogin - u.lastLogin);
			}
		}
	}

	[Fact]
	public void FriendPointsStaminaAndUnitMaxChange()
	{
		using (var s = new Session())
		{
			s.Tap("ユーザー");
			s.Tap("FP追加");
			Assert.Equal(GameServer.Server.FriendPointStep, s.user.fp);
			Assert.Equal(s.user.fp.ToString(), Shown(s, "FP"));
			Dial(s, "ｽﾀﾐﾅ", "－", "適用");
			Assert.Equal(s.playerInfo.GetStamina() - 1, s.user.sta);
			s.Tap("ｽﾀﾐﾅ全回復");
			Assert.Equal(s.playerInfo.GetStamina(), s.user.sta);
			Assert.Equal(s.user.sta.ToString(), Shown(s, "ｽﾀﾐﾅ"));
			s.Tap("上限拡張");
			Assert.Equal(GameServer.Server.UnitSlots + GameServer.Server.UnitSlotStep, s.user.umax);
			Assert.Equal(s.user.umax.ToString(), Shown(s, "ﾕﾆｯﾄ上限"));
		}
	}

	[Fact]
	public void CacheClearsResetsAndArenaSyncReachServer()
	{
		using (var s = new Session())
		{
			s.user.birth = s.playerInfo.birthDay2 = "0101";
			s.user.monthlyAmount = 980;
			s.user.arenaAchievements.Add(1);
			s.Tap("ユーザー");
			Assert.Contains("birthday = \"0101\"", s.screen);
			// Clearing the akey cache reports only a failure.
			s.Tap("akeyキャッシュ削除");
			Assert.Equal("---", Shown(s, "認証"));
			s.Tap("ユーザーキャッシュ削除");
			Assert.Equal("成功", Shown(s, "認証"));
			s.Tap("誕生日リセット");
			Assert.Equal("", s.user.birth);
			Assert.Contains("birthday = \"\"", s.screen);
			s.Tap("月額課金リセット");
			Assert.Equal(0, s.user.monthlyAmount);
			s.Tap("実績削除");
			Assert.Empty(s.user.arenaAchievements);
			Assert.Equal("成功", Shown(s, "認証"));
			s.Tap("同期");
			Assert.Equal(s.server.data.arena.aid, GlobalObject.instance.arenaId);
		}
	}

	[Fact]
	public void StoppedServerShowsFailureTexts()
	{
		using (var s = new Session())
		{
			s.Tap("ユーザー");
			s.server.Stop();
			Dial(s, "ｼﾞｪﾆｰ", "＋", "適用");
			Assert.Equal("失敗(ﾈｯﾄﾜｰｸ)", Shown(s, "ｼﾞｪﾆｰ"));
			Dial(s, "経験値", "＋", "適用");
			Assert.Equal("失敗(ﾈｯﾄﾜｰｸ)", Shown(s, "経験値"));
			Assert.Equal("1", Shown(s, "ランク"));
			Dial(s, "通算ログイン", "＋", "適用");
			Assert.Equal("失敗(ﾈｯﾄﾜｰｸ)", Shown(s, "通算ログイン"));
			s.Tap("誕生日リセット");
			Assert.Equal("失敗(ﾈｯﾄﾜｰｸ)", Shown(s, "認証"));
			s.Tap("認証");
			Assert.Equal("通信失敗：ユーザー認証", Shown(s, "認証"));
			Assert.Null(Application.loadedLevelName);
		}
	}

	[Fact]
	public void DeleteUserForgetsUserAndLoadsHome()
	{
		using (var s = new Session())
		{
			s.Tap("ユーザー");
			s.Tap("ユーザー削除");
			Assert.Equal("LoadLevel: Home", s.screen);
			Assert.Empty(s.server.users);
			Assert.Equal("", PlayerInfo.Load().ckey);
		}
	}

	// Keeps the server's one request thread on a request whose body comes only after the time given.
	static void HoldServer(Session s, int milliseconds)
	{
		var url = new Uri(s.server.url);
		var client = new TcpClient(url.Host, url.Port);
		byte[] head = Encoding.ASCII.GetBytes("POST /hold HTTP/1.1\r\nHost: " + url.Authority + "\r\nContent-Length: 1\r\n\r\n");
		client.GetStream().Write(head, 0, head.Length);
		Task.Delay(milliseconds).ContinueWith(t => { client.GetStream().WriteByte(0); client.Dispose(); });
	}

	// Taps the buttons, in turn, on the screen line that shows the item name.
	static void Dial(Session s, string name, params string[] buttons)
	{
		foreach (string button in buttons)
		{
			Match m = Regex.Match(Row(s, name), @"\[(\d+)\] " + button + "(  |$)");
			Assert.True(m.Success, "no " + button + " beside " + name + "\n" + s.screen);
			s.Do(m.Groups[1].Value);
		}
	}

	// The text shown beside the item name: the first other untapped item of its line, colour marks removed.
	static string Shown(Session s, string name)
	{
		return Items(Row(s, name)).FirstOrDefault(i => !i.StartsWith("[") && i != name)?.Replace("*", "") ?? "";
	}

	static string Row(Session s, string name)
	{
		string line = s.screen.Split('\n').FirstOrDefault(l => Items(l).Any(i => Regex.Replace(i, @"^\[(\d+|-)\] ", "") == name));
		Assert.True(line != null, "no " + name + "\n" + s.screen);
		return line;
	}

	static string[] Items(string line)
	{
		return Regex.Split(line.TrimEnd('\r'), "  ");
	}
}
