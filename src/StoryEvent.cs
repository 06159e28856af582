using System;
using LitJson;
using UnityEngine;

// Plays a story: its lines one at a time in a full-screen label; a tap shows the next.
public class StoryEventController : MonoBehaviour
{
	public static StoryEventController instance { get; private set; }
	public DebugSetting debugSetting = new DebugSetting();

	StoryEvent.DownloadRequest request;
	Action<object> onEnd;
	GameObject view;
	int line;

	void Awake()
	{
		instance = this;
	}

	public void StartEvent(int id, StoryEvent.ResourceType type, Action<object> onEnd, Scene scene, bool blackBackground)
	{
		this.onEnd = onEnd;
		request = StoryEvent.Download(type, id);
	}

	void Update()
	{
		if (request == null || !request.isDone)
		{
			return;
		}
		string[] lines = request.asset == null ? new string[0] : request.asset.lines;
		if (view == null)
		{
			view = new GameObject("StoryEvent");
			view.AddComponent<UILabel>();
			line = 0;
		}
		else if (Input.GetMouseButtonDown(0))
		{
			line++;
		}
		if (debugSetting.enableAutoSkip)
		{
			line = lines.Length;
		}
		if (line < lines.Length)
		{
			view.GetComponent<UILabel>().text = lines[line];
			return;
		}
		Destroy(view);
		view = null;
		request = null;
		onEnd(null);
	}

	public enum Scene
	{
		Home,
	}

	public class DebugSetting
	{
		public bool enableAutoSkip;
	}
}

// A story as the server sends it.
public class StoryEvent
{
	public string description;
	public string[] lines;

	// Asks the server for the story; asset stays null when there is none.
	public static DownloadRequest Download(ResourceType type, int id)
	{
		DownloadRequest request = new DownloadRequest();
		GlobalObject.instance.net.ReadyDebugJSON("story", false).AddParam("type", (int)type).AddParam("id", id).Run(res =>
		{
			if (res.res == 0)
			{
				request.asset = JsonMapper.ToObject<Reply>(((ResDebugJSON)res).json).story;
			}
			request.isDone = true;
		});
		return request;
	}

	class Reply
	{
		public StoryEvent story;
	}

	public enum ResourceType
	{
		Main,
		Sub,
		Event,
	}

	public class DownloadRequest
	{
		public bool isDone;
		public StoryEvent asset;
	}
}
