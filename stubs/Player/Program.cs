// Stand-in for the host's part of the Unity player (scene loading, frames, screen and touch): placeholder.
public static class Program
{
	public static void Main(string[] args) { }
}
