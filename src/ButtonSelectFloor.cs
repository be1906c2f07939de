/*
 * Holds a floor code string for a selection button; no behavior.
 */
using UnityEngine;

public class ButtonSelectFloor : MonoBehaviour {
	public string floorString;
}
