using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoryEventController : MonoBehaviour
{
	public static StoryEventController instance { get; }
	public DebugSetting debugSetting;
	public void StartEvent(int id, StoryEvent.ResourceType type, Action<object> onEnd, Scene scene, bool blackBackground) { }
	public enum Scene
	{
		Home,
	}
	public class DebugSetting
	{
		public bool enableAutoSkip;
	}
}
public class StoryEvent
{
	public string description;
	public static DownloadRequest Download(ResourceType type, int id) { throw new System.NotImplementedException(); }
	public enum ResourceType
	{
	}
	public class DownloadRequest
	{
		public bool isDone;
		public StoryEvent asset;
	}
}
