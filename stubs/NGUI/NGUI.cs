using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Pivot pivot { get; set; }
	public Color color { get; set; }
	public enum Pivot
	{
		TopLeft,
		Center,
	}
}
public class UILabel : UIWidget
{
	public UIFont font { get; set; }
	public string text { get; set; }
	public int lineWidth { get; set; }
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
	public bool isEnabled { get; set; }
}
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;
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
	public KeyboardType type;
	public UILabel label;
	public bool useLabelTextAtStart;
	public OnSubmit onSubmit;
	public Validator validator;
	public string text { get; set; }
	public string defaultText { get; set; }
	public enum KeyboardType
	{
		Default,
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
public class UICamera : MonoBehaviour
{
}
public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
}
public static class NGUITools
{
	public static BoxCollider AddWidgetCollider(GameObject go) { throw new System.NotImplementedException(); }
}
public static class NGUIMath
{
	public static Bounds CalculateRelativeWidgetBounds(Transform t) { throw new System.NotImplementedException(); }
}
