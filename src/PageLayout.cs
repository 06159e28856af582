/*
 * Turns a comma-separated page description into a tree of Widget nodes, then into NGUI
 * GameObjects. Parse splits the text into fields and handles one line per step. Begin and End
 * lines move the shared current cursor down and up the tree, and other lines append nodes under
 * it. CreateNGUI walks the tree recursively, creating an object per node, tagging it with a
 * PageLayoutWidget and stacking children along the layout axis. Button clicks and input submits
 * come back here and are forwarded by SendMessage to a GameObject looked up by name in targets.
 * Parse must finish before CreateNGUI.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using System;
using System.Xml.Serialization;

public partial class PageLayout : MonoBehaviour
{
	/// <summary>
	/// Z offset given to every button, label and input text object relative to its background.
	/// </summary>
	private const float c_NGUIButton_BackGroundToLabelDepth = -1f;

	
	/// <summary>
	/// One entry per source line, holding that line's comma-separated fields; Parse clears and
	/// refills it, and the Process methods index it by line number.
	/// </summary>
	public List<List<string>> tokens = new List<List<string>>();
	
	public Transform layoutRoot;
	public UIAnchor cameraAnchor;
	public UIFont defaultFont;
	/// <summary>
	/// Running counter that SetObjectName puts in front of created object names; neither Reset nor
	/// Parse sets it back, so names keep counting up across builds.
	/// </summary>
	public int objectId;

	/// <summary>
	/// Callback target given to Button, Input and layout lines that have no Target field; a
	/// Default,Target line changes it only for the lines after it.
	/// </summary>
	public string defaultTargetName = string.Empty;
	
	/// <summary>
	/// Name-to-object table that OnButton and OnSubmit search by a node's callbackTarget; a name
	/// with no entry makes the event do nothing.
	/// </summary>
	public List<TargetDatabase> targets = new List<TargetDatabase>();
	
	public GameObject debugActionsRoot;
	
	public bool homeRequestReturn = false;

	private const char tokenSplitter = ',';

	/// <summary>
	/// Root of the tree built by Parse: a vertical layout capped at 640 by 640. Range lookups end
	/// at its maxWidth and maxHeight when nothing below sets a size.
	/// </summary>
	[SerializeField]
	private Widget rootWidget;

	/// <summary>
	/// Parse's cursor: the layout that new nodes are appended to. Begin lines move it to the new
	/// child, and End lines move it back to its parent.
	/// </summary>
	[SerializeField]
	private Widget current;
	
	[Serializable]
	public class NGUIDefault
	{
		public Shader shader;
		public UIFont font;
		/// <summary>
		/// Textures made at runtime are not serialized, so they must be built again after loading;
		/// Start rebuilds textureClear.
		/// </summary>
		[NonSerialized]
		public Texture2D textureWhite;
		[NonSerialized]
		public Texture2D textureClear;

		public UIAtlas buttonAtlas;
		public string buttonSpriteName;

		public UIAtlas inputAtlas;
		public string inputSpriteName;
		
		public float labelSize = 42f;

		/// <summary>
		/// Builds the two 1x1 solid textures, white and fully transparent.
		/// </summary>
		public void Init()
		{
			textureWhite = new Texture2D(1, 1);
			textureWhite.SetPixel(0, 0, Color.white);
			textureWhite.Apply();
			textureClear = new Texture2D(1, 1);
			textureClear.SetPixel(0, 0, Color.clear);
			textureClear.Apply();
		}
	}
	
	public NGUIDefault nguiDefault = new NGUIDefault();

	/// <summary>
	/// Puts the object on this component's layer and prefixes its name with the counter padded to
	/// four digits, then advances the counter. For example, objectId 7 with "Button" gives "0007
	/// Button".
	/// </summary>
	private void SetObjectName(GameObject go, string widgetName)
	{
		go.layer = this.gameObject.layer;
		go.name = objectId.ToString("D4") + " " + widgetName;
		objectId++;
	}

	/// <summary>
	/// Only the clear texture is made here; label backgrounds use it.
	/// </summary>
	private void Start()
	{
		nguiDefault.textureClear = new Texture2D(1, 1);
		nguiDefault.textureClear.SetPixel(0, 0, Color.clear);
		nguiDefault.textureClear.Apply();
	}

	/// <summary>
	/// All children are collected before any is destroyed. Destroy takes effect at the end of the
	/// frame, so the old objects remain until then. Unity also calls a MonoBehaviour method named
	/// Reset from the editor.
	/// </summary>
	public void Reset()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < layoutRoot.childCount; i++)
		{
			list.Add(layoutRoot.GetChild(i));
		}
		for (int i = 0; i < list.Count; i++)
		{
			Destroy(list[i].gameObject);
		}
	}

	public IEnumerator Parse(TextAsset textAsset)
	{
		return Parse(textAsset.GetTextUTF8());
	}

	/// <summary>
	/// Rebuilds the tree from scratch: a fresh root replaces the previous tree and the cursor
	/// returns to it. An unknown or empty first field is ignored. A line with too few fields throws
	/// and is logged. An End line that closes the root sets current to null, after which every
	/// following line that adds or closes a node fails.
	/// </summary>
	public IEnumerator Parse(string source)
	{
		rootWidget = new Widget(LayoutMode.Vertical);
        rootWidget.maxWidth = 640f;
        rootWidget.maxHeight = 640f;
		current = rootWidget;
		tokens.Clear();
		// Splits on line breaks ("\r\n" or "\n"), with no quoting, so a field can never contain a comma.
		string[] code = source.Replace("\r\n", "\n").Split('\n');
		for (int i = 0; i < code.Length; i++) {
			tokens.Add(code[i].Split(tokenSplitter).ToList());
		}
		for (int i = 0; i < tokens.Count; i++) {
			// Any exception on a line, including a layout mismatch, drops just that line and is
			// logged, and parsing continues with the next.
			try{
				switch (tokens[i][0]) {
				case "Default": ProcessDefault(i); break;
				case "Layout": ProcessLayout(i); break;
				case "Widget": ProcessWidget(i); break;
				}
			}catch (Exception e) {
				Debug.LogException(e);
			}
            
            // process EVERY tick
            yield return null;
		}
	}
	
	/// <summary>
	/// Builds NGUI objects for the tree from the last Parse under root. It then adds a collider to
	/// layoutRoot, forces the collider's width to 640 and moves its centre 10 units further along
	/// z.
	/// </summary>
	public IEnumerator CreateNGUI(Transform root)
	{
		// One Workspace is shared by the whole recursive build; each builder leaves its new object
		// in created for its caller to pick up.
		Workspace workspace = new Workspace();
		yield return ProcessCreateNGUILayout(workspace, root, rootWidget);
		BoxCollider collider = NGUITools.AddWidgetCollider(layoutRoot.gameObject);
		collider.size = collider.size.SetX(640f);
		collider.center = collider.center.SetZ(collider.center.z + 10f);
	}
	
	/// <summary>
	/// Creates an empty container for a layout node, builds its children into it, then positions
	/// them. created is cleared first and set only at the end, after the nested child builds (which
	/// also write created) have run. The caller reads it right after, so yielded child enumerators
	/// must finish before this one resumes, as Task does. A node with layoutMode None leaves
	/// created null.
	/// </summary>
	private IEnumerator ProcessCreateNGUILayout(Workspace workspace, Transform root, Widget widget)
	{
		workspace.created = null;
		switch (widget.layoutMode) {
		case LayoutMode.Vertical:
		{
				GameObject go = new GameObject();
				this.SetObjectName(go, "LayoutVertical");
				go.transform.parent = root.transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localScale = Vector3.one;
				// Collects one transform per child, in innerWidgets order; ApplyLayout depends on
				// that alignment.
				List<Transform> nguiWidgets = new List<Transform>();
				yield return ProcessCreateNGUIWidgetChildlen(workspace, go.transform, widget, nguiWidgets);
				yield return ProcessCreateNGUIWidgetApplyLayout(workspace, go.transform, widget, nguiWidgets);
				// Added after the children are built and laid out; the search API and the
				// callbacks find nodes through this component.
				PageLayoutWidget pageLayoutWidget = go.AddComponent<PageLayoutWidget>();
				pageLayoutWidget.widget = widget;
				workspace.created = go.transform;
				break;}
		case LayoutMode.Hozirontal:{
			GameObject go = new GameObject();
			this.SetObjectName(go, "LayoutHorizontal");
			go.transform.parent = root.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			List<Transform> nguiWidgets = new List<Transform>();
			yield return ProcessCreateNGUIWidgetChildlen(workspace, go.transform, widget, nguiWidgets);
			yield return ProcessCreateNGUIWidgetApplyLayout(workspace, go.transform, widget, nguiWidgets);
			PageLayoutWidget pageLayoutWidget = go.AddComponent<PageLayoutWidget>();
			pageLayoutWidget.widget = widget;
			workspace.created = go.transform;
			break;}
		case LayoutMode.Space:{
			GameObject go = new GameObject();
			this.SetObjectName(go, "Space");
			go.transform.parent = root.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			List<Transform> nguiWidgets = new List<Transform>();
			yield return ProcessCreateNGUIWidgetChildlen(workspace, go.transform, widget, nguiWidgets);
			yield return ProcessCreateNGUIWidgetApplyLayout(workspace, go.transform, widget, nguiWidgets);
			PageLayoutWidget pageLayoutWidget = go.AddComponent<PageLayoutWidget>();
			pageLayoutWidget.widget = widget;
			workspace.created = go.transform;
			break;}
		case LayoutMode.FlexibleSpace:{
			GameObject go = new GameObject();
			this.SetObjectName(go, "FlexibleSpace");
			go.transform.parent = root.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			List<Transform> nguiWidgets = new List<Transform>();
			yield return ProcessCreateNGUIWidgetChildlen(workspace, go.transform, widget, nguiWidgets);
			yield return ProcessCreateNGUIWidgetApplyLayout(workspace, go.transform, widget, nguiWidgets);
			PageLayoutWidget pageLayoutWidget = go.AddComponent<PageLayoutWidget>();
			pageLayoutWidget.widget = widget;
			workspace.created = go.transform;
			break;}
		}
	}

	/// <summary>
	/// Stacks the children along the layout axis, then shares the leftover room among flexible
	/// spaces. In the first pass a Space moves the pen by its height (downward) or its width, and a
	/// flexible space is only counted. Any other child is placed at the pen and moves it by its
	/// measured size. Index i walks innerWidgets and nguiWidgets together.
	/// </summary>
	private IEnumerator ProcessCreateNGUIWidgetApplyLayout(Workspace workspace, Transform root, Widget widget, List<Transform> nguiWidgets)
	{
		yield return null;
		Vector3 pos = Vector3.zero;
		{
			int i = 0;
			float flexibleSpace = 0f;
			int flexibleSpaceCount = 0;
			foreach (var w in widget.innerWidgets)
			{
				if (w.layoutMode == LayoutMode.FlexibleSpace)
				{
					flexibleSpaceCount++;
				}
			}
			foreach (var w in widget.innerWidgets)
			{
				if (w.layoutMode == LayoutMode.Space) {
					if (widget.layoutMode == LayoutMode.Vertical) {
						pos.y -= w.height;
					} else {
						pos.x += w.width;
					}
				} else if (w.layoutMode != LayoutMode.FlexibleSpace) {
					// Size comes from the NGUI widgets under the object, measured relative to it;
					// extents are half-sizes, hence the doubling.
					var b = NGUIMath.CalculateRelativeWidgetBounds(nguiWidgets[i]);
					nguiWidgets[i].transform.localPosition = pos;
					if (widget.layoutMode == LayoutMode.Vertical) {
						pos.y -= b.extents.y * 2f;
					} else {
						pos.x += b.extents.x * 2f;
					}
				}
				i++;
				yield return null;
			}
			// Leftover space is the available range minus the used length. For a vertical range of
			// 640 with children using 400, pos.y is -400, so 640 + -400 = 240; a negative result
			// becomes 0.
			if (widget.layoutMode == LayoutMode.Vertical) {
				flexibleSpace = widget.GetVerticalRange() + pos.y;
			} else {
				flexibleSpace = widget.GetHorizontalRange() - pos.x;
			}
			flexibleSpace = Mathf.Max(0f, flexibleSpace);
			i = 0;
			// Each flexible space at index i shifts itself and every later object by leftover /
			// count. With 240 left and two flexible spaces, objects after the first move 120 and
			// objects after the second move 240 in total. With no flexible spaces the division
			// never runs.
			foreach (var w in widget.innerWidgets)
			{
				if (w.layoutMode == LayoutMode.FlexibleSpace) {
					for (int j = i; j < nguiWidgets.Count; j++) {
						Vector3 nguiWidgetPos = nguiWidgets[j].transform.localPosition;
						if (widget.layoutMode == LayoutMode.Vertical) {
							nguiWidgetPos.y -= flexibleSpace / flexibleSpaceCount;
						} else {
							nguiWidgetPos.x += flexibleSpace / flexibleSpaceCount;
						}
						nguiWidgets[j].transform.localPosition = nguiWidgetPos;
					}
				}
				i++;
				yield return null;
			}
		}
	}

	/// <summary>
	/// Builds a leaf object under root for the node's widgetMode and stores it in
	/// workspace.created. Texture has no case of its own, so it gets an empty object named
	/// Undefined Widget. Every object gets a PageLayoutWidget at the end.
	/// </summary>
	private void ProcessCreateNGUIWidget(Workspace workspace, Transform root, Widget widget)
	{
		GameObject go = null;
		switch (widget.widgetMode) {
		case WidgetMode.Button: {
			go = new GameObject();
			this.SetObjectName(go, "Button");
			go.transform.parent = root.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			
			{
				// Clicks go to this component's OnButton, which receives the button's GameObject.
				UIButtonMessage uiButtonMessage = go.AddComponent<UIButtonMessage>();
				uiButtonMessage.target = this.gameObject;
				uiButtonMessage.functionName = "OnButton";
			}
			
			GameObject goBackground = new GameObject();
			this.SetObjectName(goBackground, "Background");
			goBackground.transform.parent = go.transform;
			UISlicedSprite backgroundSlicedSprite = goBackground.AddComponent<UISlicedSprite>();
			backgroundSlicedSprite.atlas = nguiDefault.buttonAtlas;
			backgroundSlicedSprite.spriteName = nguiDefault.buttonSpriteName;
			backgroundSlicedSprite.pivot = UIWidget.Pivot.TopLeft;
			goBackground.transform.localPosition = Vector3.zero;
			goBackground.transform.localRotation = Quaternion.identity;
			// The background is sized through its scale, using the node's width and height.
			goBackground.transform.localScale = new Vector3(widget.width, widget.height, 1f);

			GameObject goLabel = new GameObject();
			SetObjectName(goLabel, "Label");
			goLabel.transform.parent = go.transform;
			UILabel label = goLabel.AddComponent<UILabel>();
			label.font = defaultFont;
			label.pivot = UIWidget.Pivot.Center;
			label.text = widget.text;
			// The label sits at the background's centre; y is negative because the background
			// hangs down from its top-left pivot.
			goLabel.transform.localPosition = new Vector3(widget.width / 2f, -widget.height / 2f, c_NGUIButton_BackGroundToLabelDepth);
			goLabel.transform.localRotation = Quaternion.identity;
			// labelSize is applied as the label's scale.
			goLabel.transform.localScale = new Vector3(nguiDefault.labelSize, nguiDefault.labelSize, 1f);

			// Added once the background and label exist, so the collider can be sized around them.
			NGUITools.AddWidgetCollider(go);
			UIButton btn = go.AddComponent<UIButton>();
			btn.tweenTarget = goBackground;
			btn.defaultColor = Color.white;
			btn.hover = Color.white;
			btn.pressed = Color.green;
			btn.disabledColor = Color.gray;
			btn.duration = 0.05f;
			
			UIButtonOffset btnOffset = go.AddComponent<UIButtonOffset>();
			btnOffset.tweenTarget = go.transform;
			btnOffset.duration = 0.05f;
			// A pressed button tints its background green and shifts by (3, -3, 3) over 0.05
			// seconds.
			btnOffset.pressed = new Vector3(3f, -3f, 3f);

			workspace.created = go.transform;
			break;}
		case WidgetMode.Label:{
			go = new GameObject();
			SetObjectName(go, "LabelBase");
			go.transform.parent = root.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			
			GameObject goBackground = new GameObject();
			SetObjectName(goBackground, "Background");
			goBackground.transform.parent = go.transform;
			// A transparent texture at the declared size gives the label an invisible widget.
			// ApplyLayout measures bounds from it, so they cover the full width and height and not
			// just the text.
			UITexture backgroundTexture = goBackground.AddComponent<UITexture>();
			backgroundTexture.mainTexture = nguiDefault.textureClear;
			backgroundTexture.shader = nguiDefault.shader;
			backgroundTexture.pivot = UIWidget.Pivot.TopLeft;
			goBackground.transform.localPosition = Vector3.zero;
			goBackground.transform.localRotation = Quaternion.identity;
			goBackground.transform.localScale = new Vector3(widget.width, widget.height, 1f);

			GameObject goLabel = new GameObject();
			SetObjectName(goLabel, "Label");
			goLabel.transform.parent = go.transform;
			UILabel label = goLabel.AddComponent<UILabel>();
			label.font = defaultFont;
			label.pivot = UIWidget.Pivot.Center;
			label.text = widget.text;
			goLabel.transform.localPosition = new Vector3(widget.width / 2f, -widget.height / 2f, c_NGUIButton_BackGroundToLabelDepth);
			goLabel.transform.localRotation = Quaternion.identity;
			goLabel.transform.localScale = new Vector3(nguiDefault.labelSize, nguiDefault.labelSize, 1f);
			
			workspace.created = go.transform;
			break;}
		case WidgetMode.Input: {
			go = new GameObject();
			this.SetObjectName(go, "Input");
			go.transform.parent = root.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			
			GameObject goBackground = new GameObject();
			SetObjectName(goBackground, "Background");
			goBackground.transform.parent = go.transform;
			UISlicedSprite backgroundSlicedSprite = goBackground.AddComponent<UISlicedSprite>();
			backgroundSlicedSprite.atlas = nguiDefault.inputAtlas;
			backgroundSlicedSprite.spriteName = nguiDefault.inputSpriteName;
			backgroundSlicedSprite.pivot = UIWidget.Pivot.TopLeft;
			goBackground.transform.localPosition = Vector3.zero;
			goBackground.transform.localRotation = Quaternion.identity;
			goBackground.transform.localScale = new Vector3(widget.width, widget.height, 1f);

			GameObject goLabel = new GameObject();
			SetObjectName(goLabel, "Label");
			goLabel.transform.parent = go.transform;
			UILabel label = goLabel.AddComponent<UILabel>();
			label.font = defaultFont;
			label.pivot = UIWidget.Pivot.Center;
			label.text = widget.text;
			goLabel.transform.localPosition = new Vector3(widget.width / 2f, -widget.height / 2f, c_NGUIButton_BackGroundToLabelDepth);
			goLabel.transform.localRotation = Quaternion.identity;
			goLabel.transform.localScale = new Vector3(nguiDefault.labelSize, nguiDefault.labelSize, 1f);

			NGUITools.AddWidgetCollider(go);
			UIInput input = go.AddComponent<UIInput>();
			input.type = UIInput.KeyboardType.Default;
			input.label = label;
			input.useLabelTextAtStart = true;
			// Stores the submitted text as callbackParam before OnSubmit forwards it. The
			// PageLayoutWidget is looked up at submit time, since it is added at the end of this
			// method, after this lambda is made.
			input.onSubmit = (submit => {
				PageLayoutWidget layoutWidget = go.GetComponent<PageLayoutWidget>();
				layoutWidget.widget.callbackParam = submit;
				OnSubmit(go);
			});
			input.text = string.Empty;
			input.defaultText = string.Empty;
			input.text = widget.text;
			// A Validator extension picks a character filter. An empty value clears it; IntField
			// and FloatField keep a typed character only if the whole text with it still parses;
			// any other value leaves the default.
			Widget.Extention ext = widget.extentions.Find(e => e.key == "Validator");
			if (ext != null) {
				string validatorType = ext.value;
				if (validatorType != null) {
					switch(validatorType) {
					case "": input.validator = null; break;
					// Returning '\0' rejects the character. With "12" typed, '3' gives "123" and
					// is kept, while 'a' gives "12a" and is dropped. A leading '-' alone does not
					// parse as an int, so it is dropped too.
					case "IntField": input.validator = ((currentText, newChar) => {
						int result = 0;
						if (int.TryParse(currentText + newChar, out result)) {
							return newChar;
						} else {
							return '\0';
						}
					}); break;
					case "FloatField": input.validator = ((currentText, newChar) => {
						float result = 0f;
						if (float.TryParse(currentText + newChar, out result)) {
							return newChar;
						} else {
							return '\0';
						}
					}); break;
					}
				}
			}
			
			workspace.created = go.transform;
			break;}
		default:{
			go = new GameObject();
			this.SetObjectName(go, "Undefined Widget");
			go.transform.parent = root.transform;
			go.transform.position = Vector3.zero;
			go.transform.rotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			workspace.created = go.transform;
			break;}
		}

		PageLayoutWidget pageLayoutWidget = go.AddComponent<PageLayoutWidget>();
		pageLayoutWidget.widget = widget;
	}
	
	/// <summary>
	/// Builds each child in order, one step apart. A child with a layoutMode other than None
	/// becomes a container, and one with a widgetMode other than None becomes a leaf. Whatever
	/// lands in workspace.created is appended. Nodes made by Parse set only one of the two modes,
	/// so each child adds one transform.
	/// </summary>
	private IEnumerator ProcessCreateNGUIWidgetChildlen(Workspace workspace, Transform root, Widget widget, List<Transform> nguiWidgets)
	{
		foreach (var w in widget.innerWidgets)
		{
			yield return null;
			switch (w.layoutMode)
			{
			case LayoutMode.None:
				break;
			default:
				yield return ProcessCreateNGUILayout(workspace, root, w);
				if (workspace.created != null) {
					nguiWidgets.Add(workspace.created);
				}
				break;
			}
			switch (w.widgetMode)
			{
			case WidgetMode.None:
				break;
			default:
				ProcessCreateNGUIWidget(workspace, root, w);
				if (workspace.created != null) {
					nguiWidgets.Add(workspace.created);
				}
				break;
			}
		}
	}

	private IEnumerator ProcessCreateNGUIApplyLayout(Workspace workspace, Transform root, Widget widget, List<Transform> nguiWidgets)
	{
		yield break;
	}
	
	/// <summary>
	/// Handles "Default,Target,&lt;name&gt;"; other keys are ignored, and a missing field throws to
	/// Parse, which logs it.
	/// </summary>
	private void ProcessDefault(int i)
	{
		switch (tokens[i][1])
		{
		case "Target": defaultTargetName = tokens[i][2]; break;
		}
	}
	/// <summary>
	/// Begin lines append a container under current and descend into it. End lines check that
	/// current has the matching mode and climb to its parent; a mismatch throws and leaves current
	/// unchanged. Space and FlexibleSpace are appended without moving current. Failures are
	/// rethrown with the 0-based line index and the rejoined fields, e.g. "LINE:3
	/// Layout,EndVertical".
	/// </summary>
	private void ProcessLayout(int i)
	{
		try{
			switch (tokens[i][1])
			{
			case "BeginVertical":
			{
				var widget = new Widget(LayoutMode.Vertical);
				widget.parentWidget = current;
				current.innerWidgets.Add(widget);
				current = widget;
				// Runs after the node is in the tree and current has moved, so a bad field throws
				// but still leaves the container open.
				InitLayoutVH(widget, tokens[i]);
				break;
			}
			case "EndVertical":
			{
				if (current.layoutMode != LayoutMode.Vertical) { throw new Exception("Layout Mismatch"); }
				current = current.parentWidget; break;
			}
			case "BeginHorizontal":
			{
				var widget = new Widget(LayoutMode.Hozirontal);
				widget.parentWidget = current;
				current.innerWidgets.Add(widget);
				current = widget;
				InitLayoutVH(widget, tokens[i]);
				break;
			}
			case "EndHorizontal":
			{
				if (current.layoutMode != LayoutMode.Hozirontal) { throw new Exception("Layout Mismatch"); }
				current = current.parentWidget; break;
			}
			case "Space":
			{
				var widget = new Widget(LayoutMode.Space);
				widget.parentWidget = current;
				current.innerWidgets.Add(widget);
				InitLayoutSpace(widget, tokens[i]);
				break;
			}
			case "FlexibleSpace":
			{
				var widget = new Widget(LayoutMode.FlexibleSpace);
				widget.parentWidget = current;
				current.innerWidgets.Add(widget);
				break;
			}
			default: break;
			}
		}catch (Exception e) {
			var tokenStr = "LINE:" + i + " " + string.Join(",", tokens[i].ToArray());
			throw new System.Exception(tokenStr, e);
		}
	}
	/// <summary>
	/// Appends a leaf node of the named kind under current, then fills it from the remaining
	/// fields. The node is added before its fields are read, so a malformed field throws to Parse
	/// and leaves the node in the tree, partly filled.
	/// </summary>
	private void ProcessWidget(int i)
	{
		switch (tokens[i][1])
		{
		case "Button":
		{
			var widget = new Widget(WidgetMode.Button);
			widget.parentWidget = current;
			current.innerWidgets.Add(widget);
			InitWidgetButton(widget, tokens[i]);
			break;
		}
		case "Label":
		{
			var widget = new Widget(WidgetMode.Label);
			widget.parentWidget = current;
			current.innerWidgets.Add(widget);
			InitWidgetLabel(widget, tokens[i]);
			break;
		}
		case "Texture":
		{
			var widget = new Widget(WidgetMode.Texture);
			widget.parentWidget = current;
			current.innerWidgets.Add(widget);
			InitWidgetTexture(widget, tokens[i]);
			break;
		}
		case "Input":
		{
			var widget = new Widget(WidgetMode.Input);
			widget.parentWidget = current;
			current.innerWidgets.Add(widget);
			InitWidgetInput(widget, tokens[i]);
			break;
		}
		default: break;
		}
	}
	/// <summary>
	/// Puts the space length on the enclosing layout's axis: height in a vertical layout, width in
	/// a horizontal one, with min and max pinned to the same value. "Layout,Space,20" in a vertical
	/// layout gives height 20; a non-number in the third field throws.
	/// </summary>
	private void InitLayoutSpace(Widget widget, List<string> token)
	{
		var layoutAxis = GetLayoutAxis(widget);
		float space = float.Parse(token[2]);
		switch (layoutAxis)
		{
		case LayoutMode.Vertical: widget.height = widget.maxHeight = widget.minHeight = space; break;
		case LayoutMode.Hozirontal: widget.width = widget.maxWidth = widget.minWidth = space; break;
		}
	}
	/// <summary>
	/// Returns the mode of the nearest vertical or horizontal ancestor. In trees built by Parse,
	/// current is always such a layout, so this is the immediate parent.
	/// </summary>
	private LayoutMode GetLayoutAxis(Widget widget)
	{
		for (var trace = widget.parentWidget; trace != null; trace = trace.parentWidget)
		{
			if (trace.layoutMode == LayoutMode.Vertical) {
				return LayoutMode.Vertical;
			} else if (trace.layoutMode == LayoutMode.Hozirontal) {
				return LayoutMode.Hozirontal;
			}
		}
		return LayoutMode.None;
	}
	/// <summary>
	/// Reads key/value pairs from field 2 onward. A known key consumes its value by advancing i.
	/// For example, "Layout,BeginVertical,Width,300,Align,Top" sets width 300 and adds the
	/// extension Align=Top.
	/// </summary>
	private void InitLayoutVH(Widget widget, List<string> token)
	{
		widget.callbackTarget = this.defaultTargetName;
		for (int i = 2; i < token.Count; i++)
		{
			int o = i;
			TrySetWidgetDataWidth(widget, token, ref i);
			TrySetWidgetDataHeight(widget, token, ref i);
			// o == i means no setter took this field, so it and the next field become an
			// extension; a lone trailing field reads past the end and throws.
			if (o == i) {
				SetWidgetExtention(widget, token, ref i);
			}
		}
	}
	/// <summary>
	/// The setters run in a fixed order within one pass, and each checks the field at the current
	/// i. A value equal to a later key is therefore taken as that key: "Text,Callback,OnOk" sets
	/// the text to "Callback" and the callback to OnOk.
	/// </summary>
	private void InitWidgetButton(Widget widget, List<string> token)
	{
		widget.callbackTarget = this.defaultTargetName;
		for (int i = 2; i < token.Count; i++)
		{
			int o = i;
			TrySetWidgetDataHandle(widget, token, ref i);
			TrySetWidgetDataText(widget, token, ref i);
			TrySetWidgetDataCallback(widget, token, ref i);
			TrySetWidgetDataTarget(widget, token, ref i);
			TrySetWidgetDataParam(widget, token, ref i);
			TrySetWidgetDataWidth(widget, token, ref i);
			TrySetWidgetDataHeight(widget, token, ref i);
			if (o == i) {
				SetWidgetExtention(widget, token, ref i);
			}
		}
	}
	/// <summary>
	/// Labels and textures take no callback fields and leave callbackTarget unset.
	/// </summary>
	private void InitWidgetLabel(Widget widget, List<string> token)
	{
		for (int i = 2; i < token.Count; i++)
		{
			int o = i;
			TrySetWidgetDataHandle(widget, token, ref i);
			TrySetWidgetDataText(widget, token, ref i);
			TrySetWidgetDataWidth(widget, token, ref i);
			TrySetWidgetDataHeight(widget, token, ref i);
			if (o == i) {
				SetWidgetExtention(widget, token, ref i);
			}
		}
	}
	private void InitWidgetTexture(Widget widget, List<string> token)
	{
		for (int i = 2; i < token.Count; i++)
		{
			int o = i;
			TrySetWidgetDataHandle(widget, token, ref i);
			TrySetWidgetDataText(widget, token, ref i);
			TrySetWidgetDataWidth(widget, token, ref i);
			TrySetWidgetDataHeight(widget, token, ref i);
			if (o == i) {
				SetWidgetExtention(widget, token, ref i);
			}
		}
	}
	
	/// <summary>
	/// The text given here becomes the input's starting text.
	/// </summary>
	private void InitWidgetInput(Widget widget, List<string> token)
	{
		widget.callbackTarget = this.defaultTargetName;
		for (int i = 2; i < token.Count; i++)
		{
			int o = i;
			TrySetWidgetDataHandle(widget, token, ref i);
			TrySetWidgetDataCallback(widget, token, ref i);
			TrySetWidgetDataTarget(widget, token, ref i);
			TrySetWidgetDataText(widget, token, ref i);
			TrySetWidgetDataWidth(widget, token, ref i);
			TrySetWidgetDataHeight(widget, token, ref i);
			if (o == i) {
				SetWidgetExtention(widget, token, ref i);
			}
		}
	}

	/// <summary>
	/// Each TrySet method checks the field at i against its key; on a match it steps i onto the
	/// value and stores it. A key given as the last field throws.
	/// </summary>
	private void TrySetWidgetDataText(Widget widget, List<string> token, ref int i)
	{
		if (token[i] == "Text")
		{
			i++;
			widget.text = token[i];
		}
	}
	private void TrySetWidgetDataCallback(Widget widget, List<string> token, ref int i)
	{
		if (token[i] == "Callback")
		{
			i++;
			widget.callback = token[i];
		}
	}
	private void TrySetWidgetDataTarget(Widget widget, List<string> token, ref int i)
	{
		if (token[i] == "Target")
		{
			i++;
			widget.callbackTarget = token[i];
		}
	}
	private void TrySetWidgetDataParam(Widget widget, List<string> token, ref int i)
	{
		if (token[i] == "Param")
		{
			i++;
			widget.callbackParam = token[i];
		}
	}
	private void TrySetWidgetDataHandle(Widget widget, List<string> token, ref int i)
	{
		if (token[i] == "Handle")
		{
			i++;
			widget.handle = token[i];
		}
	}
	/// <summary>
	/// Width fixes the size by setting min and max to the same value, so range lookups stop at this
	/// node.
	/// </summary>
	private void TrySetWidgetDataWidth(Widget widget, List<string> token, ref int i)
	{
		if (token[i] == "Width")
		{
			i++;
			widget.width = float.Parse(token[i]);
			widget.maxWidth = widget.minWidth = widget.width;
		}
	}
	private void TrySetWidgetDataHeight(Widget widget, List<string> token, ref int i)
	{
		if (token[i] == "Height")
		{
			i++;
			widget.height = float.Parse(token[i]);
			widget.maxHeight = widget.minHeight = widget.height;
		}
	}
	/// <summary>
	/// Stores the field at i as the key and the next field as the value, and moves i onto the
	/// value.
	/// </summary>
	private void SetWidgetExtention(Widget widget, List<string> token, ref int i)
	{
		widget.extentions.Add(new Widget.Extention(token[i], token[i + 1]));
		i++;
	}

	/// <summary>
	/// Finds the target by the node's callbackTarget and sends it the callback name. callbackParam
	/// is passed as the argument only when it is neither null nor empty.
	/// </summary>
	private void OnButton(GameObject go)
	{
		PageLayoutWidget layoutWidget = go.GetComponent<PageLayoutWidget>();
		if (layoutWidget == null) { return; }
		var target = targets.Find(t => t.name == layoutWidget.widget.callbackTarget);
		if (target != null) {
			if (string.IsNullOrEmpty(layoutWidget.widget.callbackParam)) {
				target.instance.SendMessage(layoutWidget.widget.callback);
			} else {
				target.instance.SendMessage(layoutWidget.widget.callback, layoutWidget.widget.callbackParam);
			}
		}
	}
	
	/// <summary>
	/// With an extension SubmitType=GameObject, the target receives the input's GameObject.
	/// Otherwise it receives callbackParam, which the submit handler has just set to the submitted
	/// text.
	/// </summary>
	private void OnSubmit(GameObject go)
	{
		PageLayoutWidget layoutWidget = go.GetComponent<PageLayoutWidget>();
		if (layoutWidget == null) { return; }
		var target = targets.Find(t => t.name == layoutWidget.widget.callbackTarget);
		if (target != null) {
			Widget.Extention submitValues = layoutWidget.widget.extentions.Find(ext => ext.key == "SubmitType" && ext.value == "GameObject");
			if (submitValues != null) {
				target.instance.SendMessage(layoutWidget.widget.callback, layoutWidget.gameObject);
			} else {
				target.instance.SendMessage(layoutWidget.widget.callback, layoutWidget.widget.callbackParam);
			}
		}
	}

	//Widget Search API
	
	public PageLayoutWidget[] GetAllWidget()
	{
		// Collects every PageLayoutWidget under layoutRoot; GetComponentsInChildren without
		// arguments leaves out inactive objects.
		return layoutRoot.gameObject.GetComponentsInChildren<PageLayoutWidget>();
	}
	public PageLayoutWidget GetWidget(string handlerName)
	{
		var widgets = GetAllWidget();
		// Matches on the handle set by a Handle field; GetWidgets returns every match instead of
		// one.
		return widgets.Find(w => w.widget.handle == handlerName);
	}
	public T GetWidgetComponent<T>(string handlerName) where T : Component
	{
		return GetWidget(handlerName).GetComponent<T>();
	}
	public T GetWidgetComponentInChildren<T>(string handlerName) where T : Component
	{
		return GetWidget(handlerName).GetComponentInChildren<T>();
	}
	public PageLayoutWidget[] GetWidgets(string handlerName)
	{
		var widgets = GetAllWidget();
		return widgets.FindAll(w => w.widget.handle == handlerName);
	}

	
	/// <summary>
	/// Carries the object just built by a builder back to its caller, since the builders are
	/// iterators and cannot return a value.
	/// </summary>
	public class Workspace
	{
		public Transform created;
	}

	/// <summary>
	/// Entry in targets; callbackTarget values are matched against name.
	/// </summary>
	[Serializable]
	public class TargetDatabase
	{
		public string name;
		public GameObject instance;
	}

	/// <summary>
	/// Relays the call to every component under debugActionsRoot through BroadcastMessage.
	/// </summary>
	private void OnButtonHomeReturn()
	{
		debugActionsRoot.BroadcastMessage("OnButtonHomeReturn");
	}

	/// <summary>
	/// Drives a tree of nested enumerators one step per Step call, so a parent resumes only after
	/// its child has finished.
	/// </summary>
	public class Task
	{
		private IEnumerator current;
		
		public Task() { }

		public void Start(IEnumerator task) { current = Run(task); }

		/// <summary>
		/// Advances once and returns true while work remains; returns false before Start and after
		/// completion.
		/// </summary>
		public bool Step()
		{
			if (current != null) {
				if (!current.MoveNext()) {
					current = null;
				}
			}
			return current != null;
		}

		/// <summary>
		/// When the top enumerator yields an IEnumerator, that one is pushed and advanced at once,
		/// without a step passing. Any other yielded value, such as null, ends the step, and a
		/// finished enumerator is popped so its parent resumes. So CreateNGUI's whole subtree build
		/// runs before the collider is added.
		/// </summary>
		private IEnumerator Run(IEnumerator task)
		{
			Stack<IEnumerator> taskStack = new Stack<IEnumerator>();

			taskStack.Push(task);

			while (taskStack.Count > 0)
			{
				if (taskStack.Peek().MoveNext())
				{
					IEnumerator subTask = taskStack.Peek().Current as IEnumerator;

					if (subTask != null) { taskStack.Push(subTask); }
					else { yield return taskStack.Peek().Current; }
				}
				else { taskStack.Pop(); }
			}
		}
	}
}
