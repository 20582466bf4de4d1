// for now, it is used only in (top players list) for stadium

using UnityEngine;

/// <summary>
/// Marker that holds a text mesh and its string for a stadium top list.
/// </summary>
public class Top20List : MonoBehaviour {

	// only for names top list
	public bool names = false;

	[System.NonSerialized] public TextMesh textMesh;
	[System.NonSerialized] public string str;	
}
