/*
 * Links a button to a PlayerSkin reference; no behavior of its own.
 */
using UnityEngine;

public class ButtonSkin : MonoBehaviour {
	public PlayerSkin playerSkin;
}
