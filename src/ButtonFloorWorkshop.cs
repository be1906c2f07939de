/*
 * Runs one clickable cell of the workshop level editor grid. WorkshopManager spawns a cell, calls
 * SetIndexes to record its grid position and rest position, then calls SetFloor with a floor code.
 * SetFloor bumps the manager's player and portal counters and spawns the matching pooled prefab as
 * the cell's child. It then writes the code back into WorkshopManager.floorsString at the cell's
 * indexes. OnPress animates the cell down and up around the stored rest position.
 */
using UnityEngine;

public class ButtonFloorWorkshop : MonoBehaviour {
	public string floorString;
	public Transform currentFloorTransform;

	public int indexVertical;
	public int indexHorizontal;

	public Transform cachedTransform;

	private Vector2 originalPosition;

	public void SetIndexes(int indexVertical, int indexHorizontal) {
		// Captures the rest position at setup time; OnPress snaps back to it, so an unfinished
		// tween cannot leave the cell drifting.
		originalPosition = cachedTransform.localPosition;
		this.indexVertical = indexVertical;
		this.indexHorizontal = indexHorizontal;
	}

	/// <summary>
	/// recycleCurrent defaults to false because LoadWorkshopStage recycles every prefab pool before
	/// rebuilding; pass true when replacing the piece on a single live cell.
	/// </summary>
	public void SetFloor(string strFloor, bool recycleCurrent = false) {
		if(recycleCurrent && currentFloorTransform != null)
			currentFloorTransform.Recycle();

		floorString = strFloor;

		// Counting runs before the spawn and uses the same codes, so WorkshopManager.CanPutFloor
		// and CanTest see the updated totals. "PN" and "PI" both count as players.
		switch(floorString) {
			case "P":
				WorkshopManager.Instance.qtyPortals++;
				break;
			case "PN":
				WorkshopManager.Instance.qtyPlayers++;
				break;
			case "PI":
				WorkshopManager.Instance.qtyPlayers++;
				break;
			default:
				break;
		}

		switch(strFloor) {
			case "E":
				Transform floor = PrefabManager.Instance.floor.Spawn();
				floor.GetComponent<ThemeSelector>().ApplyNormalTheme();
				AddChild(floor);
				break;
			case "PN":
				SetPlayer(0);
				break;
			case "PI":
				SetPlayer(1);
				break;
			case "B":
				Transform block = PrefabManager.Instance.block.Spawn();
				block.GetComponent<ThemeSelector>().ApplyNormalTheme();
				AddChild(block);
				break;
			case "DD":
				Transform dirDown = PrefabManager.Instance.dirDown.Spawn();
				dirDown.GetComponent<ThemeSelector>().ApplyNormalTheme();
				AddChild(dirDown);
				break;
			case "DL":
				Transform dirLeft = PrefabManager.Instance.dirLeft.Spawn();
				dirLeft.GetComponent<ThemeSelector>().ApplyNormalTheme();
				AddChild(dirLeft);
				break;
			case "DU":
				Transform dirUp = PrefabManager.Instance.dirUp.Spawn();
				dirUp.GetComponent<ThemeSelector>().ApplyNormalTheme();
				AddChild(dirUp);
				break;
			case "DR":
				Transform dirRight = PrefabManager.Instance.dirRight.Spawn();
				dirRight.GetComponent<ThemeSelector>().ApplyNormalTheme();
				AddChild(dirRight);
				break;
			case "P":
				Transform portal = PrefabManager.Instance.portal.Spawn();
				portal.GetComponent<ThemeSelector>().ApplyNormalTheme();
				AddChild(portal);
				break;
			case "BH":
				Transform barrierH = PrefabManager.Instance.axisBarrier.Spawn();
				// "BH" and "BV" share the axisBarrier prefab; only the z rotation differs, 0
				// degrees for one and 90 for the other.
				barrierH.localEulerAngles = new Vector3(0, 0, 0);
				barrierH.GetComponent<ThemeSelector>().ApplyNormalTheme();
				AddChild(barrierH);
				break;
			case "BV":
				Transform barrierV = PrefabManager.Instance.axisBarrier.Spawn();
				barrierV.localEulerAngles = new Vector3(0, 0, 90);
				barrierV.GetComponent<ThemeSelector>().ApplyNormalTheme();
				AddChild(barrierV);
				break;
			default:
				break;
		}

		// Needs SetIndexes to have run first, since the code is stored at indexVertical (row) and
		// indexHorizontal (column).
		WorkshopManager.Instance.floorsString[indexVertical, indexHorizontal] = strFloor;
	}

	/// <summary>
	/// Parents a spawned piece to this cell at unit scale and the cell's center, and remembers it
	/// as the piece to recycle next.
	/// </summary>
	private void AddChild(Transform t) {
		t.parent = cachedTransform;
		t.localScale = Vector3.one;
		t.localPosition = Vector2.zero;
		// Toggling off then on makes OnEnable run on the pooled object even if Spawn returned it
		// already active.
		t.gameObject.SetActive(false);
		t.gameObject.SetActive(true);
		currentFloorTransform = t;
	}

	/// <summary>
	/// type 0 spawns the normal player and any other value spawns the inverted one, which also gets
	/// its particle size from stageParent's x scale.
	/// </summary>
	private void SetPlayer(int type) {
		Player player;

		if(type == 0) {
			player = PrefabManager.Instance.player.Spawn().GetComponent<Player>();
		} else {
			player = PrefabManager.Instance.playerInverted.Spawn().GetComponent<Player>();

			player.SetParticleSize(WorkshopManager.Instance.stageParent.localScale.x);
		}

		// The collider is turned off so the player placed in the editor does not take part in
		// collisions.
		player.collider.enabled = false;

		if(player.playerSkin != null) {
			// Any skin left on a pooled player is recycled, then replaced by a fresh spawn of the
			// first entry in StageManager.playerSkins under player.panel.
			player.playerSkin.transform.Recycle();
		}

		Transform t = StageManager.Instance.playerSkins[0].cachedTransform.Spawn(player.panel);
		t.localScale = Vector3.one;
		t.gameObject.SetActive(true);

		player.playerSkin = t.GetComponent<PlayerSkin>();

		AddChild(player.cachedTransform);
	}

	private void OnPress(bool isPressed) {
		if(isPressed) {
			// Resets to the rest position before each press tween; both tweens last 0.1 seconds
			// and use opposite offsets.
			cachedTransform.localPosition = originalPosition;
			TweenPosition.Begin(gameObject, 0.1f, cachedTransform.GetLocalPositionCustomY(-11));
		} else {
			TweenPosition.Begin(gameObject, 0.1f, cachedTransform.GetLocalPositionCustomY(11));
		}
	}
}
