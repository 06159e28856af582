// Stands in for the host's part of the Unity player: it loads the scene, runs frames, draws the
// screen as text (the renderer) and takes taps and typing (the touch screen).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class PlayerHost
{
	const int IdleFrames = 30;
	const double MaxSeconds = 10;

	public bool ended;
	string levelMessage;
	// The tappable objects of the last screen, by number.
	List<GameObject> numbered = new List<GameObject>();
	static Dictionary<Type, bool> onClick = new Dictionary<Type, bool>();

	// Loads the scene as the engine would (Awake runs); frames start with RunUntilIdle.
	public PlayerHost()
	{
		Engine.Clear();
		// This build holds only the debug menu: any other level ends the player.
		Application.levelLoaded += level =>
		{
			ended = true;
			levelMessage = "LoadLevel: " + level;
		};
		new GameObject("SceneDebugMenu").AddComponent<SceneDebugMenu>();
	}

	// Frames until no coroutine runs and the screen stays the same for 30 frames, at most 10 s.
	public void RunUntilIdle()
	{
		Stopwatch watch = Stopwatch.StartNew();
		string last = null;
		int same = 0;
		while (!ended && same < IdleFrames && watch.Elapsed.TotalSeconds < MaxSeconds)
		{
			bool running = Engine.RunFrame();
			string screen = Screen();
			same = screen == last && !running ? same + 1 : 0;
			last = screen;
		}
	}

	// Runs one command as typed and returns the new screen, or what was wrong.
	public string Command(string line)
	{
		line = line.Trim();
		string[] parts = line.Split(new[] { ' ' }, 2);
		int n;
		if (line == "quit")
		{
			ended = true;
			return string.Empty;
		}
		else if (line == "tap")
		{
			Engine.PressMouse();
		}
		else if (line == "back")
		{
			Engine.PressKey(KeyCode.Escape);
		}
		else if (int.TryParse(parts[0], out n))
		{
			if (n < 1 || n > numbered.Count)
			{
				return "No item " + n + ".";
			}
			GameObject item = numbered[n - 1];
			if (parts.Length > 1)
			{
				UIInput input = item.GetComponent<UIInput>();
				if (input == null)
				{
					return "Item " + n + " is not an input.";
				}
				input.Submit(parts[1]);
			}
			else
			{
				Engine.PressMouse();
				UICamera.Click(item);
			}
		}
		else if (line != string.Empty)
		{
			return "Unknown command: " + line;
		}
		RunUntilIdle();
		return Screen();
	}

	// Every active label and tappable object, in rows from top to bottom, left to right.
	public string Screen()
	{
		if (levelMessage != null)
		{
			return levelMessage;
		}
		List<Item> items = new List<Item>();
		List<GameObject> tappables = new List<GameObject>();
		foreach (GameObject root in Engine.RootObjects)
		{
			foreach (BoxCollider box in root.GetComponentsInChildren<BoxCollider>())
			{
				GameObject go = box.gameObject;
				UIInput input = go.GetComponent<UIInput>();
				if (input != null || AnswersOnClick(go))
				{
					tappables.Add(go);
					string text = input != null ? Text(input.label, input.text) : Text(go.GetComponentInChildren<UILabel>(), go.name);
					items.Add(new Item(go.transform, text) { tappable = go, input = input != null, enabled = box.enabled });
				}
			}
		}
		foreach (GameObject root in Engine.RootObjects)
		{
			foreach (UILabel label in root.GetComponentsInChildren<UILabel>())
			{
				if (label.text.Trim() != string.Empty && !Under(label.transform, tappables))
				{
					items.Add(new Item(label.transform, Text(label, string.Empty)));
				}
			}
		}
		// Rows: an item joins the row whose first item's height range holds its middle. Tappables
		// are numbered in reading order.
		items = items.OrderByDescending(i => i.top).ThenBy(i => i.left).ToList();
		numbered = new List<GameObject>();
		StringBuilder screen = new StringBuilder();
		for (int start = 0; start < items.Count;)
		{
			int end = start + 1;
			while (end < items.Count && items[end].middle >= items[start].bottom)
			{
				end++;
			}
			List<string> row = new List<string>();
			foreach (Item item in items.GetRange(start, end - start).OrderBy(i => i.left))
			{
				if (item.enabled)
				{
					numbered.Add(item.tappable);
				}
				string mark = item.enabled ? numbered.Count.ToString() : "-";
				row.Add(item.tappable == null ? item.text : item.input ? "<" + mark + "> " + item.text : "[" + mark + "] " + item.text);
			}
			screen.AppendLine(string.Join("  ", row));
			start = end;
		}
		return screen.ToString();
	}

	// Lines are joined by " / "; coloured text ([rrggbb]...[-]) shows between asterisks.
	static string Text(UILabel label, string none)
	{
		return label == null ? none : Regex.Replace(label.text.Trim(), @"\[[0-9a-fA-F]{6}\](.*?)(\[-\]|$)", "*$1*", RegexOptions.Singleline).Replace("\n", " / ");
	}

	static bool Under(Transform t, List<GameObject> objects)
	{
		for (; t != null; t = t.parent)
		{
			if (objects.Contains(t.gameObject))
			{
				return true;
			}
		}
		return false;
	}

	// A component answers OnClick if a method of that name is declared on it or its base classes.
	static bool AnswersOnClick(GameObject go)
	{
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
		{
			Type type = mb.GetType();
			if (!onClick.TryGetValue(type, out bool answers))
			{
				for (Type t = type; t != typeof(MonoBehaviour) && !answers; t = t.BaseType)
				{
					answers = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Any(m => m.Name == "OnClick");
				}
				onClick[type] = answers;
			}
			if (answers)
			{
				return true;
			}
		}
		return false;
	}

	class Item
	{
		public float top, bottom, middle, left;
		public string text;
		public GameObject tappable;
		public bool input, enabled;

		// Placed by the world rectangle of its widgets.
		public Item(Transform t, string text)
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(null, t);
			top = b.center.y + b.extents.y;
			bottom = b.center.y - b.extents.y;
			middle = b.center.y;
			left = b.center.x - b.extents.x;
			this.text = text;
		}
	}
}
