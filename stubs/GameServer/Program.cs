// Stand-in for the game server: the console program. Serves on the URL given as the first argument,
// else http://127.0.0.1:5080/, until it is ended.
using System;
using System.Threading;

public static class Program
{
	public static void Main(string[] args)
	{
		var server = new GameServer.Server();
		server.Start(args.Length > 0 ? args[0] : "http://127.0.0.1:5080/");
		Console.WriteLine("Game server stand-in on " + server.url);
		Thread.Sleep(Timeout.Infinite);
	}
}
