using System;
using UnityEngine;

/// <summary>
/// Container class containing a preserved level
/// </summary>
public class LevelPreserver : MonoBehaviour {
	[NonSerialized]
	public LevelMatrix preservedLevel;
}
