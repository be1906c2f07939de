/*
 * Manages the workshop level editor. It keeps the grid of floor codes, lays out a pooled editor
 * cell for each entry and enforces limits on players and portals. It also turns the grid into a
 * stage string that StageManager can play. The usual flow is ResizeStage or ClearBoard, then
 * LoadWorkshopStage to rebuild cells, with ButtonFloorWorkshop writing codes back into
 * floorsString. CreateStageString then serializes the grid, parses it into a Stage and loads it
 * for testing. qtyPlayers and qtyPortals are shared with ButtonFloorWorkshop, which increments
 * them as cells are set.
 */
using UnityEngine;
using System.Text;

public class WorkshopManager : MonoBehaviour {
	public Transform stageParent;
	public Transform stageParentPosition;

	public static int maxSize = 8;

	public Transform[] backgroundSides;

	/// <summary>
	/// Prefab of the editor cell; Awake creates its pool, and LoadWorkshopStage spawns from and
	/// recycles it.
	/// </summary>
	public Transform buttonFloorWorkshop;

	private static WorkshopManager instance;
	/// <summary>
	/// Returns the instance set in Awake, or searches the scene if accessed earlier.
	/// </summary>
	public static WorkshopManager Instance {
		get {
			if(instance == null)
				instance = FindObjectOfType<WorkshopManager>();
			return instance;
		}
	}

	private int spaceBetween = 9;
	private int spriteSize = 128;

	/// <summary>
	/// Reset to zero by LoadWorkshopStage and recounted by each cell's SetFloor.
	/// </summary>
	public int qtyPlayers;
	public int qtyPortals;
	public bool canSaveStage;

	private int startPositionY;
	/// <summary>
	/// spriteSize plus spaceBetween, 128 + 9 = 137. It is set only in Start, so a layout run before
	/// Start would stack every cell at one point.
	/// </summary>
	private int spriteSizeWithSpace;

	public string stringStage;
	private Stage currentStage;
	/// <summary>
	/// Indexed [row, column]; null entries are treated as "E" when the grid is loaded.
	/// </summary>
	public string[,] floorsString = new string[4, 4];

	/// <summary>
	/// Cleared whenever a stage is built or reloaded; AddSolutionToStage appends it to stringStage.
	/// </summary>
	public string solution = string.Empty;

	private int shareCodeMinimumSize = 5;

	private void Awake() {
		instance = this;

		buttonFloorWorkshop.CreatePool(32);
	}

	void Start() {
		spriteSizeWithSpace = spriteSize + spaceBetween;
	}

	/// <summary>
	/// Returns to an empty 4x4 grid without rebuilding any cells.
	/// </summary>
	public void ResetWorkshopStage() {
		floorsString = new string[4, 4];
	}

	public void LoadWorkshopStage() {
		qtyPlayers = 0;
		qtyPortals = 0;
		// Every pool is emptied first, which is why cells are then set with recycleCurrent false.
		buttonFloorWorkshop.RecycleAll();
		PrefabManager.Instance.player.RecycleAll();
		PrefabManager.Instance.playerInverted.RecycleAll();
		PrefabManager.Instance.floor.RecycleAll();
		PrefabManager.Instance.steppedFloor.RecycleAll();
		PrefabManager.Instance.block.RecycleAll();
		PrefabManager.Instance.portal.RecycleAll();
		PrefabManager.Instance.dirDown.RecycleAll();
		PrefabManager.Instance.dirLeft.RecycleAll();
		PrefabManager.Instance.dirUp.RecycleAll();
		PrefabManager.Instance.dirRight.RecycleAll();
		PrefabManager.Instance.axisBarrier.RecycleAll();

		Vector2 localPosition = Vector2.zero;
		int startPositionX = 0;

		// Centers the columns. With an even width of 4: -(137/2) - 137*(2-1) = -68 - 137 = -205,
		// giving x = -205, -68, 69, 206. With an odd width of 3 it is -137, giving -137, 0, 137.
		if(floorsString.GetLength(1) % 2 == 0) {
			localPosition.x = -(spriteSizeWithSpace / 2) - (spriteSizeWithSpace) * ((floorsString.GetLength(1) / 2) - 1);
			startPositionX = (int)localPosition.x;
		} else {
			localPosition.x = -(spriteSizeWithSpace) * (floorsString.GetLength(1) / 2);
			startPositionX = (int)localPosition.x;
		}

		// Same centering for rows, starting at the top. A height of 4 gives 68 + 137 = 205, and
		// each row moves 137 down.
		if(floorsString.GetLength(0) % 2 == 0) {
			localPosition.y = spriteSizeWithSpace / 2 + (spriteSizeWithSpace) * ((floorsString.GetLength(0) / 2) - 1);
			startPositionY = (int)localPosition.y;
		} else {
			localPosition.y = (spriteSizeWithSpace) * (floorsString.GetLength(0) / 2);
			startPositionY = (int)localPosition.y;
		}

		float scale = 0;
		// Wide or square grids scale by width and screen aspect. For example, 4 columns on a
		// 1.77777 aspect give 2.6/4 * 1 * 0.9 = 0.585. Taller grids use 3 divided by the row
		// count, so 5 rows give 0.6.
		if(floorsString.GetLength(1) >= floorsString.GetLength(0)) {
			scale = 2.6f / floorsString.GetLength(1);
			scale *= 1.77777f / ScreenManager.Instance.screenAspect;
			scale *= 0.9f;
		} else {
			scale = 3f / floorsString.GetLength(0);
		}

		stageParent.localScale = new Vector3(scale, scale, scale);

		localPosition.y = startPositionY;

		for(int i = 0; i < floorsString.GetLength(0); i++) {
			for(int j = 0; j < floorsString.GetLength(1); j++) {
				Transform t = buttonFloorWorkshop.Spawn();
				AddChildToStageParent(t, localPosition);
				ButtonFloorWorkshop buttonFloorW = t.GetComponent<ButtonFloorWorkshop>();

				// Empty entries are stored back as "E", so later serialization never sees null.
				if(string.IsNullOrEmpty(floorsString[i, j])) {
					floorsString[i, j] = "E";
				}

				// SetIndexes must come before SetFloor, which writes the code into floorsString at
				// these indexes.
				buttonFloorW.SetIndexes(i, j);
				buttonFloorW.SetFloor(floorsString[i, j]);

				localPosition.x += spriteSizeWithSpace;
			}

			localPosition.x = startPositionX;
			localPosition.y -= spriteSizeWithSpace;
		}

		stageParent.gameObject.SetActive(true);
	}

	public void ResizeStage(int width, int height) {
		// Arguments are reordered to [rows, columns], then every cell is rebuilt.
		floorsString = floorsString.ResizeArray(height, width);
		LoadWorkshopStage();
	}

	private void AddChildToStageParent(Transform t, Vector2 pos) {
		t.parent = stageParentPosition;
		t.localScale = Vector3.one;
		t.localPosition = pos;
		t.gameObject.SetActive(true);
	}

	/// <summary>
	/// Serializes as "WxH/" followed by rows joined by commas and cells by spaces. For example, a
	/// 2x2 grid of E,B over PN,E becomes "2x2/E B,PN E".
	/// </summary>
	public void CreateStageString() {
		solution = string.Empty;

		StringBuilder builder = new StringBuilder();

		int width = floorsString.GetLength(1);
		int height = floorsString.GetLength(0);

		builder.Append(width + "x" + height + "/");
		for(int i = 0; i < floorsString.GetLength(0); i++) {
			for(int j = 0; j < floorsString.GetLength(1); j++) {
				builder.Append(floorsString[i, j]);

				if(j < floorsString.GetLength(1) - 1) {
					builder.Append(" ");
				}
			}

			if(i < floorsString.GetLength(0) - 1) {
				builder.Append(",");
			}
		}

		stringStage = builder.ToString();

		// The string just built is parsed back into a Stage, so the editor test runs from the
		// serialized form.
		SetStage();
	}

	private void SetStage() {
		string[] stageInfo = stringStage.Split('/');
		// Reads "WxH" from the first segment; the rows come from the second, and a third segment
		// added by AddSolutionToStage is not read here.
		string[] size = stageInfo[0].Split('x');
		int width = int.Parse(size[0]);
		int height = int.Parse(size[1]);

		string[] lines = stageInfo[1].Split(',');
		StageFloorInfo[,] newStage = new StageFloorInfo[height, width];

		for(int i = 0; i < height; i++) {
			string[] floors = lines[i].Split(' ');
			for(int j = 0; j < width; j++) {
				newStage[i, j] = new StageFloorInfo();
				newStage[i, j].value = floors[j];
			}
		}

		// The stage gets id -1 and an empty share code, then is played through StageManager while
		// the editor grid is hidden.
		currentStage = new Stage(-1, width, height, newStage, string.Empty);
		StageManager.Instance.LoadStage(currentStage, false);

		stageParent.gameObject.SetActive(false);
	}

	/// <summary>
	/// Replays the last built stage and clears any solution recorded for it.
	/// </summary>
	public void LoadCurrentStage() {
		solution = string.Empty;
		StageManager.Instance.LoadStage(currentStage, false);
	}

	/// <summary>
	/// Refuses a test when no player is placed or when exactly one portal is placed.
	/// </summary>
	public bool CanTest() {
		if(qtyPlayers == 0) {
			PopupDalrimex.Instance.ShowPopupOk("PlayerRequirement");
			return false;
		} else if(qtyPortals == 1) {
			PopupDalrimex.Instance.ShowPopupOk("PortalRequirement");
			return false;
		}
		return true;
	}

	/// <summary>
	/// Allows at most two players, counting both player codes together, and at most two portals.
	/// </summary>
	public bool CanPutFloor(string floorString) {
		if(floorString == "PN" || floorString == "PI") {
			if(qtyPlayers == 2) {
				PopupDalrimex.Instance.ShowPopupOk("PlayerLimit");
				return false;
			}
		}

		if(floorString == "P" && qtyPortals == 2) {
			PopupDalrimex.Instance.ShowPopupOk("PortalLimit");
			return false;
		}

		return true;
	}

	public void AddSolutionToStage() {
		stringStage = stringStage + "/" + solution;
	}

	/// <summary>
	/// Stops play, locks pause, save and restart, and opens the save popup after 1 second. The
	/// popup is invoked by method name, so renaming OpenPopupSaveStage breaks this call only at
	/// runtime.
	/// </summary>
	public void CanSaveStage() {
		GameManager.Instance.Playing = false;
		canSaveStage = true;
		ScreenManager.Instance.screenWorkshop.canPauseSaveOrRestart = false;
		ScreenManager.Instance.screenWorkshop.Invoke("OpenPopupSaveStage", 1f);
	}

	public string GetShareCode(int stageId) {
		string clearCode = Base36.Encode(stageId);
		StringBuilder builder = new StringBuilder();
		// Left-pads the encoded id with zeros to at least 5 characters; for example, "1Z" becomes
		// "0001Z". Longer codes are returned unchanged.
		for(int i = 0; i < shareCodeMinimumSize - clearCode.Length; i++) {
			builder.Append("0");
		}
		builder.Append(clearCode);
		return builder.ToString();
	}

	public void ClearBoard() {
		// Keeps the current size with all entries null, which the reload turns into "E".
		floorsString = new string[floorsString.GetLength(0), floorsString.GetLength(1)];
		LoadWorkshopStage();
	}
}
