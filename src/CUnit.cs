using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AuraBookIcon : MonoBehaviour
{
	public int AuraBookId { get; set; }
}
public class CUnit : MonoBehaviour
{
	public int charaType { get; set; }
}
