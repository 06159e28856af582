/*
 * Describes one node of a page-layout tree. A node is either a layout container (vertical,
 * horizontal, fixed or flexible space) or a leaf widget (button, label, texture, input), and it
 * carries its text, callback settings and key/value extensions. Nodes link down through
 * innerWidgets and up through parentWidget, so size lookups can climb toward the root. Every size
 * field uses a negative value for unset, and 0 counts as a real size.
 */
using System.Collections.Generic;

using UnityEngine;

using System;
using System.Linq;
using System.Xml.Serialization;

public partial class PageLayout
{
	public enum LayoutMode
	{
		None,
		Vertical,
		Hozirontal,
		Space,
		FlexibleSpace,
	}
	

	
	public enum WidgetMode
	{
		None,
		Button,
		Label,
		Texture,
		Input,
	}

	public class Widget
	{
		public LayoutMode layoutMode;
		public WidgetMode widgetMode;

		public string handle;

		public string callback;
		public string callbackParam;
		public string callbackTarget;
		public string text;
		public string texture;

		public Widget parentWidget;

		public float width = -1f;
		public float height = -1f;
		public float maxWidth = -1f;
		public float minWidth = -1f;
		public float maxHeight = -1f;
		public float minHeight = -1f;

		public List<Widget> innerWidgets = new List<Widget>();

		[Serializable]
		public class Extention
		{
			public string key;
			public string value;
			public Extention(string key, string value) { this.key = key; this.value = value; }
		}

		public List<Extention> extentions = new List<Extention>();

		public Widget() { }
		public Widget(LayoutMode layoutMode) { this.layoutMode = layoutMode; }
		public Widget(WidgetMode widgetMode) { this.widgetMode = widgetMode; }

		
		/// <summary>
		/// Finds the nearest height by climbing parents. At each node a set height wins, then a set
		/// minHeight. At the root, whose parent is null, maxHeight is returned even when unset
		/// (-1). For a node with no heights under a root whose maxHeight is 640, the result is 640.
		/// </summary>
		public float GetVerticalRange()
		{
			for (Widget trace = this; trace != null; trace = trace.parentWidget)
			{
				if (trace.height >= 0f) {
					return trace.height;
				}
				if (trace.minHeight >= 0f) {
					return trace.minHeight;
				}
				if (trace.parentWidget == null) {
					return trace.maxHeight;
				}
			}
			return 0f;
		}
		/// <summary>
		/// Same walk as GetVerticalRange, using width, minWidth and maxWidth.
		/// </summary>
		public float GetHorizontalRange()
		{
			for (Widget trace = this; trace != null; trace = trace.parentWidget)
			{
				if (trace.width >= 0f) {
					return trace.width;
				}
				if (trace.minWidth >= 0f) {
					return trace.minWidth;
				}
				if (trace.parentWidget == null) {
					return trace.maxWidth;
				}
			}
			return 0f;
		}
		
		/// <summary>
		/// Turns only the set size fields into GUILayout options, so a node with width 100 and
		/// nothing else yields a single Width(100).
		/// </summary>
		private GUILayoutOption[] GetGUILayoutOptions()
		{
			List<GUILayoutOption> options = new List<GUILayoutOption>();
			if (width >= 0f) {
				options.Add(GUILayout.Width(width));
			}
			if (height >= 0f) {
				options.Add(GUILayout.Height(height));
			}
			if (maxWidth >= 0f) {
				options.Add(GUILayout.MaxWidth(maxWidth));
			}
			if (minWidth >= 0f) {
				options.Add(GUILayout.MinWidth(minWidth));
			}
			if (maxHeight >= 0f) {
				options.Add(GUILayout.MaxHeight(maxHeight));
			}
			if (minHeight >= 0f) {
				options.Add(GUILayout.MinHeight(minHeight));
			}
			return options.ToArray();
		}
	}
}
