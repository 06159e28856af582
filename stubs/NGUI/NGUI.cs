// Replaces the NGUI UI kit: a small working set of widgets, written from what the callers use.
// Nothing is drawn; widgets keep what they are given and measure plain rectangles.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Center,
	}

	public Pivot pivot { get; set; }
	public Color color { get; set; } = Color.white;

	// The size in the widget's own space; sprites and textures are 1 by 1, so their local scale is
	// their size.
	internal virtual Vector2 size { get { return new Vector2(1f, 1f); } }

	// The rectangle in the widget's own space, placed by the pivot.
	internal void GetCorners(out Vector3 min, out Vector3 max)
	{
		Vector2 s = size;
		min = pivot == Pivot.TopLeft ? new Vector3(0f, -s.y, 0f) : new Vector3(-s.x / 2f, -s.y / 2f, 0f);
		max = min + new Vector3(s.x, s.y, 0f);
	}
}

public class UILabel : UIWidget
{
	string mText = string.Empty;

	public UIFont font { get; set; }
	public int lineWidth { get; set; }

	// A written backslash-n becomes a line break, as the designs write them.
	public string text
	{
		get { return mText; }
		set { mText = (value ?? string.Empty).Replace("\\n", "\n"); }
	}

	// Half the scale per character wide, the scale per line high.
	internal override Vector2 size
	{
		get
		{
			string[] lines = mText.Split('\n');
			int chars = 0;
			foreach (string line in lines) { chars = Math.Max(chars, line.Length); }
			return new Vector2(chars * 0.5f, lines.Length);
		}
	}
}

public class UISlicedSprite : UIWidget
{
	public UIAtlas atlas { get; set; }
	public string spriteName { get; set; }
}

public class UITexture : UIWidget
{
	public Texture mainTexture { get; set; }
	public Shader shader { get; set; }
}

public class UIButton : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color defaultColor { get; set; }
	public Color hover;
	public Color pressed;
	public Color disabledColor;
	public float duration;

	// A disabled button's collider is off, so no tap reaches it; its target shows disabledColor.
	public bool isEnabled
	{
		get { return GetComponent<Collider>().enabled; }
		set
		{
			GetComponent<Collider>().enabled = value;
			tweenTarget.GetComponent<UIWidget>().color = value ? defaultColor : disabledColor;
		}
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	// A tap sends functionName to the target with this button's GameObject.
	void OnClick()
	{
		target.SendMessage(functionName, gameObject);
	}
}

public class UIButtonOffset : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 pressed;
	public float duration;
}

public class UIInput : MonoBehaviour
{
	public delegate void OnSubmit(string inputString);
	public delegate char Validator(string currentText, char nextChar);

	public enum KeyboardType
	{
		Default,
	}

	string mText = string.Empty;

	public KeyboardType type;
	public UILabel label;
	public bool useLabelTextAtStart;
	public OnSubmit onSubmit;
	public Validator validator;
	public string defaultText { get; set; }

	// The text shows in the label.
	public string text
	{
		get { return mText; }
		set
		{
			mText = value;
			label.text = value;
		}
	}

	// The host types the text and submits it: each character goes through the validator, which
	// drops it by answering '\0'.
	public void Submit(string typed)
	{
		string result = string.Empty;
		foreach (char c in typed)
		{
			char accepted = validator != null ? validator(result, c) : c;
			if (accepted != '\0') { result += accepted; }
		}
		text = result;
		onSubmit(result);
	}
}

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange { get; set; }
}

public class UIAnchor : MonoBehaviour
{
	public Vector2 relativeOffset;
}

public class UIFont : MonoBehaviour
{
}

public class UIAtlas : MonoBehaviour
{
}

public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
}

public class UICamera : MonoBehaviour
{
	// The host's tap on an object reaches it as OnClick only while some UICamera is enabled.
	public static void Click(GameObject go)
	{
		foreach (UICamera cam in (UICamera[])FindObjectsOfType(typeof(UICamera)))
		{
			if (cam.enabled)
			{
				go.SendMessage("OnClick");
				return;
			}
		}
	}
}

public static class NGUITools
{
	// A BoxCollider fitted to the widgets under the object.
	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null) { box = go.AddComponent<BoxCollider>(); }
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform);
		box.center = b.center;
		box.size = b.size;
		return box;
	}
}

public static class NGUIMath
{
	// The union of the widgets' rectangles under t, in t's local space.
	public static Bounds CalculateRelativeWidgetBounds(Transform t)
	{
		return CalculateRelativeWidgetBounds(t, t);
	}

	// The same for the widgets under content, in relativeTo's space (world space when null).
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		Vector3 min = Place(content, relativeTo, Vector3.zero), max = min;
		bool any = false;
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
		{
			w.GetCorners(out Vector3 a, out Vector3 b);
			a = Place(w.transform, relativeTo, a);
			b = Place(w.transform, relativeTo, b);
			min = any ? Min(min, Min(a, b)) : Min(a, b);
			max = any ? Max(max, Max(a, b)) : Max(a, b);
			any = true;
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}

	// A point in t's space carried up to relativeTo's space by the local scales and positions.
	static Vector3 Place(Transform t, Transform relativeTo, Vector3 p)
	{
		for (; t != null && t != relativeTo; t = t.parent)
		{
			Vector3 s = t.localScale, o = t.localPosition;
			p = new Vector3(p.x * s.x + o.x, p.y * s.y + o.y, p.z * s.z + o.z);
		}
		return p;
	}

	static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
	static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }
}
