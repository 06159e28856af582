// The rules under every page: PageLayout's parsing, layout and callbacks.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RuleTests
{
	class Receiver : MonoBehaviour
	{
		public List<object> got = new List<object>();
		void OnA() { got.Add("A"); }
		void OnP(string p) { got.Add(p); }
		void OnGo(GameObject go) { got.Add(go); }
	}

	// A PageLayout of its own with a callback target "A", built from the design as a page builds it,
	// with the line ends of a design saved on Windows.
	static PageLayout Build(string design, out Receiver receiver)
	{
		Engine.Clear();
		new GameObject("Camera").AddComponent<UICamera>();
		PageLayout layout = new GameObject("PageLayout").AddComponent<PageLayout>();
		layout.layoutRoot = new GameObject("LayoutRoot").transform;
		layout.layoutRoot.parent = layout.transform;
		receiver = new GameObject("A").AddComponent<Receiver>();
		layout.targets.Add(new PageLayout.TargetDatabase { name = "A", instance = receiver.gameObject });
		layout.StartCoroutine(BuildTask(layout, design.Replace("\r", "").Replace("\n", "\r\n")));
		for (int i = 0; i < 10000 && Engine.RunFrame(); i++) { }
		return layout;
	}

	static IEnumerator BuildTask(PageLayout layout, string design)
	{
		yield return layout.Parse(design);
		yield return layout.CreateNGUI(layout.layoutRoot);
	}

	[Fact]
	public void LayoutParsesOptionsTargetsAndSkipsBadLines()
	{
		PageLayout layout = Build(@"Widget,Button,Handle,B0,Text,Zero,Callback,OnA
Default,Target,A
Widget,Button,Handle,B1,Text,One,Callback,OnA,Width,200,Height,60
Widget,Button,Handle,B2,Text,Two,Callback,OnP,Param,7,Color,red
Widget,Label,Handle,Dup,Text,Hi,Width,100,Height,45
Nonsense,line
Widget,Button,Handle,Bad,Width,abc,Text,Lost
Layout,BeginHorizontal
Widget,Button,Handle,H1,Text,H,Callback,OnA
Layout,EndVertical
Widget,Button,Handle,H2,Text,H,Callback,OnA,Target,None
Layout,EndHorizontal
Widget,Label,Handle,Dup,Text,Again
Widget,Input,Handle,I1,Callback,OnP,Width,100,Height,45
Widget,Input,Handle,I2,Callback,OnGo,SubmitType,GameObject,Width,100,Height,45", out Receiver receiver);
		try
		{
			PageLayout.Widget b0 = layout.GetWidget("B0").widget, b1 = layout.GetWidget("B1").widget, b2 = layout.GetWidget("B2").widget;
			Assert.Equal("", b0.callbackTarget);
			Assert.Equal(new object[] { "A", "One", 200f, 200f, 60f, 60f }, new object[] { b1.callbackTarget, b1.text, b1.width, b1.maxWidth, b1.height, b1.minHeight });
			Assert.Equal("7", b2.callbackParam);
			Assert.Contains(b2.extentions, e => e.key == "Color" && e.value == "red");
			// The faulty line keeps what was read before the fault; the lines after it are parsed.
			PageLayout.Widget bad = layout.GetWidget("Bad").widget;
			Assert.Null(bad.text);
			Assert.Equal(-1f, bad.width);
			// A mismatched End is ignored: H2 stays in the horizontal layout, the label after it is back in the root.
			PageLayout.Widget h2 = layout.GetWidget("H2").widget;
			Assert.Same(layout.GetWidget("H1").widget.parentWidget, h2.parentWidget);
			Assert.Equal(PageLayout.LayoutMode.Hozirontal, h2.parentWidget.layoutMode);
			Assert.Equal(2, layout.GetWidgets("Dup").Length);
			Assert.Null(layout.GetWidget("Missing"));
			Assert.Null(layout.GetWidgets("Dup")[0].widget.parentWidget.parentWidget);
			Assert.Null(layout.GetWidgets("Dup")[1].widget.parentWidget.parentWidget);

			// Taps: no target (B0) or an unknown one (H2) sends nothing; Param goes along when given.
			foreach (string handle in new[] { "B0", "B1", "H2", "B2" })
			{
				UICamera.Click(layout.GetWidget(handle).gameObject);
			}
			Assert.Equal(new object[] { "A", "7" }, receiver.got.ToArray());
			receiver.got.Clear();
			layout.GetWidgetComponent<UIInput>("I1").Submit("42");
			layout.GetWidgetComponent<UIInput>("I2").Submit("typed");
			Assert.Equal(new object[] { "42", layout.GetWidget("I2").gameObject }, receiver.got.ToArray());
		}
		finally
		{
			Engine.Clear();
		}
	}

	[Fact]
	public void LayoutStacksByMeasuredSizeAndSpace()
	{
		PageLayout layout = Build(@"Widget,Button,Handle,V1,Text,A,Width,100,Height,60
Layout,Space,20
Widget,Label,Handle,V2,Text,B,Width,100,Height,50
Layout,BeginHorizontal
Widget,Button,Handle,H1,Text,E,Width,100,Height,60
Layout,Space,30
Widget,Button,Handle,H2,Text,F,Width,150,Height,60
Layout,EndHorizontal
Widget,Button,Handle,V3,Text,C,Width,100,Height,50", out Receiver receiver);
		try
		{
			Func<string, Vector3> at = handle => layout.GetWidget(handle).transform.localPosition;
			// Each item moves the next down by its measured height, a Space by its size.
			Assert.Equal(new[] { 0f, -80f }, new[] { at("V1").y, at("V2").y });
			Assert.Equal(-130f, layout.GetWidget("H1").transform.parent.localPosition.y);
			Assert.Equal(-190f, at("V3").y);
			// In a row, across by width: 100 + 30.
			Assert.Equal(new[] { 0f, 130f }, new[] { at("H1").x, at("H2").x });
		}
		finally
		{
			Engine.Clear();
		}
	}
}
