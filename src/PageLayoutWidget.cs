/*
 * Unity component that stores one PageLayout.Widget on its game object.
 */
using UnityEngine;
using System.Xml.Schema;
using System.Xml.Serialization;


public class PageLayoutWidget : MonoBehaviour {

	public PageLayout.Widget widget;
}
