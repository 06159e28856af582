/*
 * Holds three inspector-assigned GameObject references and two Vector3 positions whose defaults
 * differ only in z.
 */
using UnityEngine;

public class DebugPageShared : MonoBehaviour
{
    public GameObject unitEditDeckIconIcon;
    public GameObject unitEditDeckIconGround;
    public GameObject auraBookIcon;

    public Vector3 unitEditDeckIconIconPosition = new Vector3(0f, 0f, 10f);
    public Vector3 unitEditDeckIconGroundPosition = new Vector3(0f, 0f, 20f);
}
