// Stand-in for the game server: placeholder.
public static class Program
{
	public static void Main(string[] args) { }
}
