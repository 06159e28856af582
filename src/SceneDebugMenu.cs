using UnityEngine;

public class SceneDebugMenu : MonoBehaviour
{
}
