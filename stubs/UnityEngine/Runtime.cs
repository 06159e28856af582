// Stand-in for the Unity engine: time, input, resources, the application, the log, the attributes
// and the immediate-mode GUI that only dead code names (declarations that do nothing).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		// Seconds since the start (or the last Engine.Clear), fixed for a frame.
		public static float time { get; internal set; }
	}

	public enum KeyCode
	{
		Escape,
	}

	// What the host pressed is down during the one next frame. Escape is the only key.
	public static class Input
	{
		static bool pendingMouse, mouse, pendingEscape, escape;

		public static bool GetMouseButtonDown(int button) { return button == 0 && mouse; }
		public static bool GetKeyDown(KeyCode key) { return escape; }

		internal static void Press(KeyCode? key)
		{
			if (key == null) { pendingMouse = true; } else { pendingEscape = true; }
		}

		internal static void BeginFrame()
		{
			mouse = pendingMouse;
			escape = pendingEscape;
			pendingMouse = pendingEscape = false;
		}

		internal static void EndFrame()
		{
			mouse = escape = false;
		}

		internal static void Reset()
		{
			mouse = escape = pendingMouse = pendingEscape = false;
		}
	}

	public static class Resources
	{
		// A file Resources/<path>.<any extension> beside the program, as a TextAsset; null if none.
		public static T Load<T>(string path) where T : Object
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*") : new string[0];
			if (files.Length == 0) { return null; }
			return new TextAsset(File.ReadAllText(files[0])) as T;
		}
	}

	public static class Application
	{
		// DEBUGMENU_DATA overrides the folder.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("DEBUGMENU_DATA");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DebugMenu");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string loadedLevelName { get; private set; }

		// The host decides what a level change does.
		public static event Action<string> levelLoaded;

		public static void LoadLevel(string name)
		{
			loadedLevelName = name;
			levelLoaded?.Invoke(name);
		}

		internal static void Reset()
		{
			loadedLevelName = null;
			levelLoaded = null;
		}
	}

	// The log goes to standard error, so the screen on standard output stays clean.
	public class Debug
	{
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
	}

	public class GUI
	{
		public static string GetNameOfFocusedControl() { return string.Empty; }
		public static void SetNextControlName(string name) { }
	}

	public class GUILayout
	{
		public static string TextField(string text, params GUILayoutOption[] options) { return text; }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(); }
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption(); }
		public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption(); }
	}

	public sealed class GUILayoutOption
	{
	}

	public sealed class SerializeField : Attribute
	{
	}

	public sealed class ContextMenu : Attribute
	{
		public ContextMenu(string itemName) { }
	}
}
