// Stands in for the host's part of the Unity player (scene loading, frames, renderer and touch
// screen): prints the screen, then runs one command per input line (see PlayerHost).
using System;

public static class Program
{
	public static void Main(string[] args)
	{
		PlayerHost host = new PlayerHost();
		host.RunUntilIdle();
		Console.WriteLine(host.Screen());
		string line;
		while (!host.ended && (line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			Console.WriteLine(host.Command(line));
		}
	}
}
