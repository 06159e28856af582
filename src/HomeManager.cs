using UnityEngine;

// The home screen's manager: the debug menu asks it to go home and to delete the user.
public class HomeManager : TS.Singleton<HomeManager>
{
	public void TransitTo(TransitMode mode)
	{
		GlobalObject.instance.transitMode = mode;
		Application.LoadLevel("Home");
	}

	// Deletes the user on the server, then forgets the local account and reloads home.
	public void StartDebugUserDelete()
	{
		GlobalObject.instance.net.ReadyDebugJSON("user/delete").Run(res =>
		{
			ResetCenter.ResetAccount();
			Application.LoadLevel("Home");
		});
	}

	public void OnTutorialEnd()
	{
		TutorialController.instance.TryEnterTutorial(TutorialController.Type.None);
	}

	public class PageViewUnit
	{
		public enum Type
		{
			Select,
		}
	}
}

namespace TS
{
	// One component of type T; the last one awoken is the instance.
	public class Singleton<T> : MonoBehaviour where T : Singleton<T>
	{
		public static T Instance { get; private set; }

		public static bool IsExist()
		{
			return Instance != null;
		}

		protected virtual void Awake()
		{
			Instance = (T)this;
		}
	}
}
