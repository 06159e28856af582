/*
 * A ScriptableObject asset that stores a tree of help entries: a top-level list of HelpDirectory
 * items, each with a title, a text, two flags and its own child list. Both levels offer the same
 * index-based operations to add, copy, delete, clear, read and replace entries. None of them check
 * bounds, so an index outside the list throws from List.
 */
using UnityEngine;
using System.Collections.Generic;

namespace HxH.Home
{
[System.Serializable]
public class HelpData : ScriptableObject
{
	[SerializeField]
	private List<HelpDirectory> m_mainDirectory = new List<HelpDirectory>();
	public int Length
	{
		get { return m_mainDirectory.Count; }
	}
	public void AddDirectory()
	{
		m_mainDirectory.Add(new HelpDirectory());
	}
	public void AddDirectory(HelpDirectory item)
	{
		m_mainDirectory.Add(item);
	}
	/// <summary>
	/// A copy inserts the same instance rather than a clone; inserting at index puts it before the
	/// original, which moves to index + 1.
	/// </summary>
	public void CopyDirectory(int index,bool isInsertEnd)
	{
		if(isInsertEnd)
			m_mainDirectory.Add(m_mainDirectory[index]);
		else
			m_mainDirectory.Insert(index,m_mainDirectory[index]);
	}
	public void DeleteDirectory(int index)
	{
		m_mainDirectory.RemoveAt(index);
	}
	public void ClearDirectory()
	{
		m_mainDirectory.Clear();
	}
	public HelpDirectory GetData(int index)
	{
		return m_mainDirectory[index];
	}
	public void SetData(int index,HelpDirectory item)
	{
		m_mainDirectory[index] = item;
	}
	/// <summary>
	/// Holds its children in m_subDirectory, so entries nest inside entries.
	/// </summary>
	[System.Serializable]
	public class HelpDirectory
	{
		[SerializeField]
		private bool m_isHelpText = false;
		[SerializeField]
		private string m_title = "NoTitle";
		[SerializeField]
		private bool m_isSub = true;
		[SerializeField]
		private List<HelpDirectory> m_subDirectory = new List<HelpDirectory>();
		[SerializeField]
		private string m_helpText = "NoText";
		public string Title
		{
			get{return m_title;}
			set{m_title = value;}
		}
		public bool isSub
		{
			get{return m_isSub;}
			set{m_isSub = value;}
		}
		public bool isText
		{
			get{return m_isHelpText;}
			set{m_isHelpText = value;}
		}
		public string Text
		{
			get{return m_helpText;}
			set{m_helpText = value;}
		}
		public int Length
		{
			get { return m_subDirectory.Count; }
		}
		public void AddDirectory()
		{
			m_subDirectory.Add(new HelpDirectory());
		}
		/// <summary>
		/// Same-instance copy as at the top level; appending leaves the original's index unchanged.
		/// </summary>
		public void CopyDirectory(int index,bool isInsertEnd)
		{
			if(isInsertEnd)
				m_subDirectory.Add(m_subDirectory[index]);
			else
				m_subDirectory.Insert(index,m_subDirectory[index]);
		}
		public void DeleteDirectory(int index)
		{
			m_subDirectory.RemoveAt(index);
		}
		public void ClearDirectory()
		{
			m_subDirectory.Clear();
		}
		public HelpDirectory GetDirectoryData(int index)
		{
			return m_subDirectory[index];
		}
		public void SetDirectoryData(int index,HelpDirectory item)
		{
			m_subDirectory[index] = item;
		}
	}
}
}
