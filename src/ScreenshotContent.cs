/*
 * Builds a still image of a stage for sharing. LoadScreenshotStage first picks the caption, either
 * a share code or a chapter-stage number. It then returns every pooled stage piece and lays the
 * stage grid out cell by cell around the centre, scaling stageParent to fit. SetFloor places a
 * themed floor in each cell and, depending on the cell's code, adds a player, block, direction
 * piece, portal or barrier on top. Inverted players show a question mark that is recorded so
 * DisableQuestionMarks can hide it later. Pieces come from PrefabManager's pools, so recycling
 * must come before spawning, or pieces from an earlier load would remain.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenshotContent : MonoBehaviour
{
	public UILabel labelCode;
	public UILabel labelStage;
	public GameObject code;

	public Transform stageParent;
	public Transform stageParentPosition;

	/// <summary>
	/// Cell pitch is a 128-unit sprite plus a 9-unit gap, 137 units between cell centres.
	/// spriteSizeWithSpace is written as a constant, so changing either of the other two fields
	/// alone does not change it.
	/// </summary>
	private int spaceBetween = 9;
	private int spriteSize = 128;
	private int spriteSizeWithSpace = 128 + 9;

	private int startPositionY;
	private float parentSize;

	public List<GameObject> questionMarkPlayers;

	public void LoadScreenshotStage(Stage stage, GeneralSharing.ShareType shareType)
	{
		StageManager.Instance.ChangeBackgroundTheme();

		// Level shares always show the code. Other share types show the chapter-stage number for
		// normal stages and the code otherwise.
		if (shareType == GeneralSharing.ShareType.Level)
		{
			labelCode.text = stage.shareCode;
			labelStage.enabled = false;
			code.SetActive(true);
		}
		else
		{
			if (GameManager.Instance.currentStageType == GameManager.StageType.Normal)
			{
				// Both indices are zero-based, so chapter index 0 with stage 4 reads "1-5".
				labelStage.text = (ScreenManager.Instance.screenChapterSelect.currentButton.chapterIndex + 1) + "-" + (ScreenManager.Instance.screenStageSelect.currentStage + 1);
				labelStage.enabled = true;
				code.SetActive(false);
			}
			else
			{
				labelCode.text = stage.shareCode;
				labelStage.enabled = false;
				code.SetActive(true);
			}
		}

		// A fresh list replaces the old one, so DisableQuestionMarks only reaches marks from this
		// load.
		questionMarkPlayers = new List<GameObject>();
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

		Vector2 pos = Vector2.zero;
		int startPositionX = 0;
		// The first column's x centres the row on zero. For 4 columns, 137 / 2 is 68 in integer
		// division, so x starts at -68 - 137 = -205 and the columns fall at -205, -68, 69 and 206.
		// For 3 columns x starts at -137, giving -137, 0 and 137.
		if (stage.stageFloorsInfo.GetLength(1) % 2 == 0)
		{
			pos.x = -(spriteSizeWithSpace / 2) - spriteSizeWithSpace * ((stage.stageFloorsInfo.GetLength(1) / 2) - 1);
			startPositionX = (int)pos.x;
		}
		else
		{
			pos.x = -spriteSizeWithSpace * (stage.stageFloorsInfo.GetLength(1) / 2);
			startPositionX = (int)pos.x;
		}

		// Rows mirror this on y, starting at the top and going down: 4 rows start at 68 + 137 =
		// 205, and 3 rows start at 137.
		if (stage.stageFloorsInfo.GetLength(0) % 2 == 0)
		{
			pos.y = +(spriteSizeWithSpace / 2) + spriteSizeWithSpace * ((stage.stageFloorsInfo.GetLength(0) / 2) - 1);
			startPositionY = (int)pos.y;
		}
		else
		{
			pos.y = +spriteSizeWithSpace * (stage.stageFloorsInfo.GetLength(0) / 2);
			startPositionY = (int)pos.y;
		}

		parentSize = 0.0f;

		// Wide or square grids are fitted by column count, corrected against a 16:9 screen aspect
		// and shrunk by 10%: 5 columns at that aspect give 2.6 / 5 × 1 × 0.9 = 0.468. Taller grids
		// are fitted by row count only: 6 rows give 3 / 6 = 0.5.
		if (stage.stageFloorsInfo.GetLength(1) >= stage.stageFloorsInfo.GetLength(0))
		{
			parentSize = 2.6f / stage.stageFloorsInfo.GetLength(1);
			parentSize *= 1.77777f / ScreenManager.Instance.screenAspect;
			parentSize *= 0.9f;
		}
		else
		{
			parentSize = 3f / stage.stageFloorsInfo.GetLength(0);
		}

		stageParent.localScale = new Vector3(parentSize, parentSize, parentSize);

		pos.y = startPositionY;

		// Rows run top to bottom and columns left to right. After each row, x returns to the first
		// column and y drops by one pitch.
		for (int i = 0; i < stage.stageFloorsInfo.GetLength(0); i++)
		{
			for (int j = 0; j < stage.stageFloorsInfo.GetLength(1); j++)
			{
				SetFloor(stage.stageFloorsInfo[i, j].value, pos, false);

				pos.x += spriteSizeWithSpace;
			}

			pos.x = startPositionX;
			pos.y = pos.y - spriteSizeWithSpace;
		}

		gameObject.SetActive(true);
	}

	private void AddChildToStageParent(Transform t, Vector2 pos)
	{
		// Parenting comes first, so the scale and position set below are local to
		// stageParentPosition.
		t.parent = stageParentPosition;
		t.localScale = Vector3.one;
		t.localPosition = pos;
		t.gameObject.SetActive(true);
	}

	#region Loading Stage

	/// <summary>
	/// Every cell gets a floor spawned from the pool, themed for halloween or normal play according
	/// to StageManager's flag.
	/// </summary>
	public void SetFloor(string strFloor, Vector2 pos, bool recycleCurrent = false)
	{
		Transform floor = PrefabManager.Instance.floor.Spawn();

		if (StageManager.Instance.halloweenActive)
			floor.GetComponent<ThemeSelector>().ApplyHalloweenTheme();
		else
			floor.GetComponent<ThemeSelector>().ApplyNormalTheme();

		AddChildToStageParent(floor, pos);

		// PN and PI add players, B adds a block, DD, DL, DU and DR add direction pieces, and P
		// adds a portal. BH and BV add the same barrier, at 0 and 90 degrees. Any other code
		// leaves a bare floor.
		switch (strFloor)
		{
			case "PN":
				{
					SetPlayer(0, pos);
					break;
				}
			case "PI":
				{
					SetPlayer(1, pos);
					break;
				}
			case "B":
				{
					Transform block = PrefabManager.Instance.block.Spawn();

					if (StageManager.Instance.halloweenActive)
						block.GetComponent<ThemeSelector>().ApplyHalloweenTheme();
					else
						block.GetComponent<ThemeSelector>().ApplyNormalTheme();

					AddChildToStageParent(block, pos);
					break;
				}
			case "DD":
				{
					Transform dirDown = PrefabManager.Instance.dirDown.Spawn();

					if (StageManager.Instance.halloweenActive)
						dirDown.GetComponent<ThemeSelector>().ApplyHalloweenTheme();
					else
						dirDown.GetComponent<ThemeSelector>().ApplyNormalTheme();

					AddChildToStageParent(dirDown, pos);
					break;
				}
			case "DL":
				{
					Transform dirLeft = PrefabManager.Instance.dirLeft.Spawn();

					if (StageManager.Instance.halloweenActive)
						dirLeft.GetComponent<ThemeSelector>().ApplyHalloweenTheme();
					else
						dirLeft.GetComponent<ThemeSelector>().ApplyNormalTheme();

					AddChildToStageParent(dirLeft, pos);
					break;
				}
			case "DU":
				{
					Transform dirUp = PrefabManager.Instance.dirUp.Spawn();

					if (StageManager.Instance.halloweenActive)
						dirUp.GetComponent<ThemeSelector>().ApplyHalloweenTheme();
					else
						dirUp.GetComponent<ThemeSelector>().ApplyNormalTheme();

					AddChildToStageParent(dirUp, pos);
					break;
				}
			case "DR":
				{
					Transform dirRight = PrefabManager.Instance.dirRight.Spawn();

					if (StageManager.Instance.halloweenActive)
						dirRight.GetComponent<ThemeSelector>().ApplyHalloweenTheme();
					else
						dirRight.GetComponent<ThemeSelector>().ApplyNormalTheme();

					AddChildToStageParent(dirRight, pos);
					break;
				}
			case "P":
				{
					Transform portal = PrefabManager.Instance.portal.Spawn();

					if (StageManager.Instance.halloweenActive)
						portal.GetComponent<ThemeSelector>().ApplyHalloweenTheme();
					else
						portal.GetComponent<ThemeSelector>().ApplyNormalTheme();

					AddChildToStageParent(portal, pos);
					break;
				}
			case "BH":
				{
					Transform barrier = PrefabManager.Instance.axisBarrier.Spawn();
					barrier.localEulerAngles = Vector3.zero;

					if (StageManager.Instance.halloweenActive)
						barrier.GetComponent<ThemeSelector>().ApplyHalloweenTheme();
					else
						barrier.GetComponent<ThemeSelector>().ApplyNormalTheme();

					AddChildToStageParent(barrier, pos);

					break;
				}
			case "BV":
				{
					Transform barrier = PrefabManager.Instance.axisBarrier.Spawn();
					barrier.localEulerAngles = new Vector3(0, 0, 90);

					if (StageManager.Instance.halloweenActive)
						barrier.GetComponent<ThemeSelector>().ApplyHalloweenTheme();
					else
						barrier.GetComponent<ThemeSelector>().ApplyNormalTheme();

					AddChildToStageParent(barrier, pos);

					break;
				}
		}
	}

	/// <summary>
	/// Type 0 spawns a normal player. Any other value spawns an inverted player, sets its particle
	/// size from StageManager's stage scale, and shows and records its question mark.
	/// </summary>
	private void SetPlayer(int type, Vector2 pos)
	{
		Player player;

		if (type == 0)
		{
			player = PrefabManager.Instance.player.Spawn().GetComponent<Player>();
		}
		else
		{
			player = PrefabManager.Instance.playerInverted.Spawn().GetComponent<Player>();
			player.SetParticleSize(StageManager.Instance.stageParent.localScale.x);

			GameObject questionMark = player.panel.FindChild("Sprites Question Mark").gameObject;
			questionMark.SetActive(true);
			questionMarkPlayers.Add(questionMark);
		}

		// A pooled player may still hold a skin from an earlier use. A different skin is recycled
		// and the current one spawned under the panel, a matching skin is reused, and a player
		// without one gets a new skin.
		Transform skin = StageManager.Instance.currentPlayerSkin.cachedTransform;
		if (player.playerSkin != null)
		{
			if (player.playerSkin.id != StageManager.Instance.currentPlayerSkin.id)
			{
				player.playerSkin.transform.Recycle();
				skin = StageManager.Instance.currentPlayerSkin.transform.Spawn(player.panel);
			}
			else
			{
				skin = player.playerSkin.cachedTransform;
			}
		}
		else
		{
			skin = StageManager.Instance.currentPlayerSkin.transform.Spawn(player.panel);
		}

		// The skin is reset to unit scale and shown, then stored on the player so the next reuse
		// can compare its id.
		skin.localScale = Vector3.one;
		skin.gameObject.SetActive(true);
		player.playerSkin = skin.GetComponent<PlayerSkin>();

		AddChildToStageParent(player.cachedTransform, pos);
	}

	/// <summary>
	/// Hides the question marks recorded by the latest LoadScreenshotStage.
	/// </summary>
	public void DisableQuestionMarks()
	{
		for (int i = 0; i < questionMarkPlayers.Count; i++)
			questionMarkPlayers[i].SetActive(false);
	}

	#endregion
}
