// Runs the program as the Player does, against the server stand-in started in-process on a free
// loopback port, with its local data in a fresh temporary folder. Engine state is global, so
// tests run one at a time.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Session : IDisposable
{
	public readonly GameServer.Server server = new GameServer.Server();
	public readonly PlayerHost player;
	public string screen;

	public Session(bool auth = true)
	{
		string data = Path.Combine(Path.GetTempPath(), "debugmenu-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		Environment.SetEnvironmentVariable("DEBUGMENU_DATA", data);
		string url = GameServer.Server.FreeUrl();
		server.Start(url);
		player = new PlayerHost();
		GlobalObject.instance.net.serverUrl = url;
		player.RunUntilIdle();
		screen = player.Screen();
		if (auth)
		{
			Tap("ユーザー");
			Tap("認証");
			Tap("もどる");
		}
	}

	public GameServer.User user { get { return server.users.Values.First(u => !u.name.StartsWith("TEST_")); } }

	public PlayerInfo playerInfo { get { return GlobalObject.instance.playerInfo; } }

	// Runs one Player command and keeps the screen it prints.
	public string Do(string command)
	{
		screen = player.Command(command);
		return screen;
	}

	// Taps the item shown as "[n] text", on the first line that starts with row when one is given.
	public string Tap(string text, string row = null)
	{
		return Do(Number(@"\[(\d+|-)\] ", text, row));
	}

	// Types into the input shown as "<n> ...", on the first line that starts with row.
	public string Type(string row, string text)
	{
		Match m = Regex.Match(Line(row), @"<(\d+)>");
		Assert.True(m.Success, "no input on " + row + "\n" + screen);
		return Do(m.Groups[1].Value + " " + text);
	}

	public bool Usable(string text, string row = null)
	{
		return !Number(@"\[(\d+|-)\] ", text, row).StartsWith("-");
	}

	string Line(string row)
	{
		string line = screen.Split('\n').FirstOrDefault(l => l.StartsWith(row));
		Assert.True(line != null, "no line " + row + "\n" + screen);
		return line;
	}

	string Number(string mark, string text, string row)
	{
		foreach (string line in row == null ? screen.Split('\n') : new[] { Line(row) })
		{
			foreach (string item in Regex.Split(line.TrimEnd('\r'), "  "))
			{
				Match m = Regex.Match(item, "^" + mark + "(.*)$");
				if (m.Success && m.Groups[2].Value == text) { return m.Groups[1].Value; }
			}
		}
		Assert.Fail("no item " + text + "\n" + screen);
		return null;
	}

	public void Dispose()
	{
		server.Stop();
		Engine.Clear();
	}
}
