using UnityEngine;

// A unit's face. No art here: a blank placeholder whose label names the unit.
public class CUnit : MonoBehaviour
{
	// Unit id; 0 or an unknown id shows nothing.
	public int charaType
	{
		set
		{
			SetLabel(this, GlobalObject.instance.GetUnit(value) == null ? string.Empty : value + " " + GlobalObject.instance.GetUnit(value).GetName());
		}
	}

	// Writes the icon's label, a child made on first use (clones bring their own copy).
	internal static void SetLabel(Component icon, string text)
	{
		UILabel label = icon.GetComponentInChildren<UILabel>();
		if (label == null)
		{
			GameObject child = new GameObject("Label");
			child.layer = icon.gameObject.layer;
			child.transform.parent = icon.transform;
			label = child.AddComponent<UILabel>();
		}
		label.text = text;
	}
}

// An aura book's icon, shown like CUnit: a label with the book's id and name.
public class AuraBookIcon : MonoBehaviour
{
	public int AuraBookId
	{
		set
		{
			CUnit.SetLabel(this, value + " " + GlobalObject.instance.GetAuraBook(value).GetName());
		}
	}
}
