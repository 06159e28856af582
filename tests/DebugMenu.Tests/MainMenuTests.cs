/*
 * Checks the menu's starting state, authentication, and the ways back home. Session(auth: false)
 * starts unauthenticated, so only the user menu works. 認証 copies the server's akey and unit slot
 * count to the client and unlocks the other menus.
 */
using UnityEngine;
using Xunit;

// The start, authentication, the return home and the device back key.
public class MainMenuTests
{
	[Fact]
	public void StartShowsMainMenuWithOnlyUserMenuUsable()
	{
		using (var s = new Session(auth: false))
		{
			Assert.True(GlobalObject.instance.isLoadGameDataFinished);
			Assert.True(s.Usable("ユーザー"));
			Assert.False(s.Usable("ユニット作成"));
		}
	}

	[Fact]
	public void AuthLoadsPlayerAndUnlocksMenu()
	{
		using (var s = new Session(auth: false))
		{
			s.Tap("ユーザー");
			s.Tap("認証");
			Assert.Contains("完了", s.screen);
			Assert.Equal(s.user.akey, GlobalObject.instance.net.akey);
			Assert.Equal(s.user.umax, s.playerInfo.memberSlotCount);
			s.Tap("もどる");
			Assert.True(s.Usable("ユニット作成"));
			Assert.True(s.Usable("リセット"));
		}
	}

	[Fact]
	public void GameCallWithoutAkeyIsRefusedAndEndsFailed()
	{
		using (var s = new Session(auth: false))
		{
			AppNet net = GlobalObject.instance.net;
			net.StartGetPlayerData();
			s.player.RunUntilIdle();
			// Without an akey the call is refused, and the net state ends as Failed.
			Assert.Equal(Net.State.Failed, net.state);
		}
	}

	[Fact]
	public void BackKeyReturnsOnlyFromOpenEnabledPage()
	{
		using (var s = new Session(auth: false))
		{
			s.Tap("ユーザー");
			// Before authentication the user menu is disabled but for 認証.
			Assert.False(s.Usable("もどる"));
			// Back does nothing while the page's もどる is disabled.
			s.Do("back");
			Assert.True(s.Usable("認証"));
			s.Tap("認証");
			s.Do("back");
			Assert.Contains("デバッグメニュー", s.screen);
			s.Do("back");
			Assert.Equal("Home", Application.loadedLevelName);
		}
	}

	[Fact]
	public void MainMenuReturnRequestsHome()
	{
		using (var s = new Session())
		{
			GlobalObject.instance.transitMode = TransitMode.None;
			s.Tap("もどる");
			Assert.Equal(TransitMode.Home, GlobalObject.instance.transitMode);
			Assert.Equal("Home", Application.loadedLevelName);
		}
	}
}
