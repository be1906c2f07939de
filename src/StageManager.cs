/*
 * Builds a playable grid from a Stage and drives how it looks. LoadStage clears the previous
 * stage's players and pooled objects and makes a fresh working Stage from the original. It then
 * walks the grid row by row, spawning floor, block, direction, barrier, portal and player pieces
 * at computed positions. Each piece goes through AddChildToStageParent, which starts it at zero
 * scale and records it in stagePieces so AnimateStage can grow the pieces in random order. The
 * theme selector stored for each cell lets ChangeTheme switch between the normal and halloween
 * looks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

public class StageManager : MonoBehaviour
{
	/// <summary>
	/// Grid pitch is spriteSize plus spaceBetween, so 128 + 9 = 137 units between cell centres.
	/// </summary>
	int spaceBetween = 9;
	int spriteSize = 128;
	
	public Color normalBackgroundColor;
	public Color halloweenBackgroundColor;
	
	public UISprite spriteBackgroundScreenshot;
	public UISprite spriteBackground;
	
	/// <summary>
	/// The stage as it was passed to LoadStage, so player cells still read "PN" or "PI" here.
	/// </summary>
	public Stage currentStageOriginal;
	/// <summary>
	/// Working copy rebuilt on every load; its player cells are rewritten to "E".
	/// </summary>
	public Stage currentStage;
	public List<Stage> stagesList = new List<Stage>();
	
	public Transform stageParent;
	public Transform stageParentPosition;
	List<Portal> portals;
	
	public Transform[] backgroundSides;
	
	public List<PlayerSkin> playerSkins;
	public PlayerSkin currentPlayerSkin;
	
	private static StageManager instance;

	public Color floorColor;
	public float particleStartSpeed;
	public float particleStartSize;
	
	public GoogleAnalyticsV3 googleAnalytics;

	int startPositionY;
	/// <summary>
	/// Set in Start. LoadStage relies on Start having run first, otherwise every piece lands at the
	/// same spot.
	/// </summary>
	public int spriteSizeWithSpace;

	int indexPlayerId;

	/// <summary>
	/// Counts reloads of the same stage id; AskForHelp fires only when the count equals exactly 6.
	/// </summary>
	public int qtyRestart = 0;
	
	public List<Transform> stagePieces;
	
	public static StageManager Instance
	{
		get
		{
			if(instance == null)
			{
				// It may be necessary to create a GameObject with the GameControl Component
				instance = FindObjectOfType<StageManager>();
			}
			return instance;
		}
	}

	public bool halloweenActive = false;

	bool changing;

	void Awake()
	{
		// Set the instance.
		instance = this;
		particleStartSpeed = 0.15f;
		particleStartSize = 0.15f;
	}

	void Start()
	{
		// Marks the seven StoreManager skin indices as achievement skins. CreateScreen runs after
		// these flags are set but before the prices below are zeroed.
		playerSkins[StoreManager.skinRandomLevels].achievementSkin = true;
		playerSkins[StoreManager.skinAbout].achievementSkin = true;
		playerSkins[StoreManager.skinBuySkins].achievementSkin = true;
		playerSkins[StoreManager.skinCompletedGame].achievementSkin = true;
		playerSkins[StoreManager.skinCreateWorkshop].achievementSkin = true;
		playerSkins[StoreManager.skinLike].achievementSkin = true;
		playerSkins[StoreManager.skinRate].achievementSkin = true;

		ScreenManager.Instance.screenCustomize.CreateScreen();
		playerSkins[StoreManager.skinRandomLevels].price = 0;
		playerSkins[StoreManager.skinAbout].price = 0;
		playerSkins[StoreManager.skinBuySkins].price = 0;
		playerSkins[StoreManager.skinCompletedGame].price = 0;
		playerSkins[StoreManager.skinCreateWorkshop].price = 0;
		playerSkins[StoreManager.skinLike].price = 0;
		playerSkins[StoreManager.skinRate].price = 0;

		spriteSizeWithSpace = spriteSize + spaceBetween;
	}
	
	public void LoadStage(Stage stage, bool setTitle = true)
	{
		// Movement checks are turned off while the grid is rebuilt.
		GameManager.Instance.checkMove = false;

		if(currentStage != null)
		{
			for(int i = 0; i < currentStage.players.Count; i ++)
			{
				currentStage.players[i].KillPlayer();
			}

			// The old players are killed first, then the list is replaced so stale references are
			// not kept.
			currentStage.players = new List<Player>();

			// Loading a different id logs a screen view; loading the same id counts as a restart.
			if(currentStage.id != stage.id)
			{
				print ("NOVA FASE");
				googleAnalytics.LogScreen("Stage-"+stage.id);
			}
			else
			{
				qtyRestart ++;
				if(qtyRestart == 6)
				{
					ScreenManager.Instance.screenIngame.AskForHelp();
				}
			}
		}

		// Player ids start at 1 and SetPlayer increments the counter, so the second player gets 2.
		indexPlayerId = 1;

		// Returns every pooled piece before any respawn, so the pools are reused instead of
		// growing.
		RecycleAll();

		stagePieces = new List<Transform>();
		portals = new List<Portal>();
		currentStageOriginal = stage;
		currentStage = new Stage();
		currentStage.Load(stage.id, stage.width, stage.height, currentStageOriginal, stage.solution);
		currentStage.players = new List<Player>();
		SaveManager.Instance.SetPlayedStage();

		if(SaveManager.Instance.Skin == 999)
		{
			// Skin 999 means a random unlocked skin is picked again on every load.
			Instance.currentPlayerSkin = playerSkins[SaveManager.Instance.unlockedSkins[Random.Range(0, SaveManager.Instance.unlockedSkins.Count)]];
		}

		//Inicializar o array da matriz de playerId com os itens vazios
		GameManager.Instance.playerIdInStageFloors = new int[stage.height, stage.width];

		ScreenManager.Instance.labelStageId.text = currentStage.id.ToString();

		if(setTitle)
		{
			ScreenManager.Instance.screenIngame.SetTitle();
		}

		GameManager.Instance.currentStage = currentStage;

		GameManager.Instance.qtyEmptyFloorStepped = 0;
		
		Vector2 currentPosition = new Vector2();

		int startPositionX = 0;

		//Verificar se é impar ou par no eixo X
		if(currentStage.width % 2 == 0)
		{
			// Even width example: width 4 gives -68 - 137*1 = -205 (137/2 is 68 in integer math),
			// so the columns sit at -205, -68, 69 and 206. Odd width 5 gives -274 through 274 with
			// the middle column at 0.
			currentPosition.x = (-spriteSizeWithSpace/2) - spriteSizeWithSpace * ((currentStage.width/2)-1);
			startPositionX = (int)currentPosition.x;
		}
		else
		{
			currentPosition.x = -spriteSizeWithSpace * (currentStage.width/2);
			startPositionX = (int)currentPosition.x;
		}
		
		//Verificar se é impar ou par no eixo Y
		if(currentStage.height % 2 == 0)
		{
			// Rows are placed the same way but start at positive y and go downward; height 4
			// starts at 68 + 137 = 205.
			currentPosition.y = (spriteSizeWithSpace/2) + spriteSizeWithSpace * ((currentStage.height/2)-1);
			startPositionY = (int)currentPosition.y;
		}
		else
		{
			currentPosition.y = spriteSizeWithSpace * (currentStage.height/2);
			startPositionY = (int)currentPosition.y;
		}
		
		float scale = 0;
		//Ajusta a escala dos objetos
		if(currentStage.width >= currentStage.height)
		{
			// Wide grids are scaled by width and screen aspect. Width 10 on a 1.77777 aspect gives
			// 2.6/10 * 1 * 0.9 = 0.234. Tall grids use only 3/height.
			scale = 2.6f / currentStage.width;
			scale *= 1.77777f/ScreenManager.Instance.screenAspect;
			scale *= 0.9f;
		}
		else
		{
			scale = 3f / currentStage.height;
		}
		
		stageParent.localScale = new Vector3(scale,scale,scale);
		
		currentPosition.y = startPositionY;

		for(int i = 0; i < currentStage.height; i ++)
		{
			for(int j = 0; j < currentStage.width; j ++)
			{
				string value = currentStageOriginal.stageFloorsInfo[i,j].value;
				currentStage.stageFloorsInfo[i,j] = new StageFloorInfo();
				currentStage.stageFloorsInfo[i,j].value = value;
				currentStage.positions[i, j] = currentPosition;

				// Only these codes get a floor tile and a stepped floor. Blocks, direction tiles
				// and portals have neither, so steppedFloors stays unset for those cells.
				if(value == "E" || value == "PN" || value == "PI" || value == "BH" || value == "BV")
				{
					//ADICIONA O REDONDO PROJETADO
					currentStage.steppedFloors[i,j] = SetSteppedFloor(currentPosition);

					Transform t = PrefabManager.Instance.floor.Spawn();
					if(halloweenActive)
					{
						t.GetComponent<ThemeSelector>().ApplyHalloweenTheme();
					}
					else
					{
						t.GetComponent<ThemeSelector>().ApplyNormalTheme();
					}
					currentStage.stageFloorsInfo[i,j].themeSelector = t.GetComponent<ThemeSelector>();
					AddChildToStageParent(t, currentPosition);
				}

				// "E" has no case and only gets the floor above. Any code not listed spawns
				// nothing at all.
				switch(value)
				{
					case "PN":
						//SET PLAYER
						SetPlayer(currentPosition, 0, i, j);
						break;
					case "PI":
						//SET PLAYER INVERTED
						SetPlayer(currentPosition, 1, i, j);
						break;
					case "B":
					{
						Transform t = PrefabManager.Instance.block.Spawn();
						currentStage.stageFloorsInfo[i,j].themeSelector = t.GetComponent<ThemeSelector>();
						AddChildToStageParent(t, currentPosition);
					}
					break;
					case "DD":
					{
						Transform t = PrefabManager.Instance.dirDown.Spawn();
						currentStage.stageFloorsInfo[i,j].themeSelector = t.GetComponent<ThemeSelector>();
						AddChildToStageParent(t, currentPosition);
					}
					break;
					case "DL":
					{
						Transform t = PrefabManager.Instance.dirLeft.Spawn();
						currentStage.stageFloorsInfo[i,j].themeSelector = t.GetComponent<ThemeSelector>();
						AddChildToStageParent(t, currentPosition);
					}
					break;
					case "DU":
					{
						Transform t = PrefabManager.Instance.dirUp.Spawn();
						currentStage.stageFloorsInfo[i,j].themeSelector = t.GetComponent<ThemeSelector>();
						AddChildToStageParent(t, currentPosition);
					}
					break;
					case "DR":
					{
						Transform t = PrefabManager.Instance.dirRight.Spawn();
						currentStage.stageFloorsInfo[i,j].themeSelector = t.GetComponent<ThemeSelector>();
						AddChildToStageParent(t, currentPosition);
					}
					break;
					case "P":
						SetPortal(currentPosition, i, j);
						break;
					case "BH":
					{
						Transform t = PrefabManager.Instance.axisBarrier.Spawn();
						// The same barrier prefab serves both codes: BH keeps 0 degrees and BV
						// turns 90 degrees about z.
						t.localEulerAngles = new Vector3(0, 0, 0);
						currentStage.stageFloorsInfo[i,j].themeSelector = t.GetComponent<ThemeSelector>();
						AddChildToStageParent(t, currentPosition);
					}
					break;
					case "BV":
					{
						Transform t = PrefabManager.Instance.axisBarrier.Spawn();
						t.localEulerAngles = new Vector3(0, 0, 90);
						currentStage.stageFloorsInfo[i,j].themeSelector = t.GetComponent<ThemeSelector>();
						AddChildToStageParent(t, currentPosition);
					}
					break;
				}

				// After its player is spawned, a start cell is stored as plain floor in the
				// working grid. The original grid keeps "PN" or "PI".
				if(value == "PN" || value == "PI")
				{
					value = "E";
				}
				currentStage.stageFloorsInfo[i,j].value = value;

				
				currentPosition.x += spriteSizeWithSpace;
			}
			// At the end of each row, x goes back to the left edge and y moves one pitch down.
			currentPosition.x = startPositionX;
			currentPosition.y -= spriteSizeWithSpace;
		}

		// Only the first two portals are linked, each pointing at the other; a lone portal has no
		// pair.
		if(portals.Count > 1)
		{
			portals[0].otherPortal = portals[1];
			portals[1].otherPortal = portals[0];
		}
		// Theme is applied again to every cell that has a selector, after all pieces exist.
		ChangeTheme();

		StartCoroutine(AnimateStage());
		GameManager.Instance.StartIdle();
	}

	IEnumerator AnimateStage()
	{
		// Waiting one frame means the pieces only start growing on the next frame, not during
		// LoadStage.
		yield return null;

		if(stagePieces.Count > 0)
		{
			// The list is shuffled with a random sort key. Each piece grows to scale 1 over 1.1s,
			// starting 0.06s after the last, so 20 pieces take 19 * 0.06 = 1.14s before the last
			// one starts.
			stagePieces = stagePieces.OrderBy(x => Random.Range(0f, 1f)).ToList();
			
			for(int i = 0; i < stagePieces.Count; i ++)
			{
				stagePieces[i].DOScale(new Vector3(1,1,1), 1.1f).SetEase(Ease.OutElastic);
				yield return new WaitForSeconds(0.06f);
			}
		}
	}

	/// <summary>
	/// Player skins are not in these pools; SetPlayer deals with them on its own.
	/// </summary>
	void RecycleAll()
	{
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
	}
	
	/// <summary>
	/// A type of 0 spawns a normal player. Any other type spawns an inverted player, whose
	/// particles are sized to the current stage scale.
	/// </summary>
	void SetPlayer(Vector2 pos, int type, int indexVertical, int indexHorizontal)
	{	
		Player player;

		if(type == 0)
		{
			player = PrefabManager.Instance.player.Spawn().GetComponent<Player>();
		}
		else
		{
			player = PrefabManager.Instance.playerInverted.Spawn().GetComponent<Player>();
			player.SetParticleSize(stageParent.localScale.x);
		}

		Transform skin = Instance.currentPlayerSkin.cachedTransform;
		// A pooled player may already carry a skin. It is reused if its id matches the current
		// skin; otherwise it is recycled and the current skin is spawned under player.panel.
		if(player.playerSkin != null)
		{
			if(player.playerSkin.id != Instance.currentPlayerSkin.id)
			{
				player.playerSkin.transform.Recycle();
				skin = Instance.currentPlayerSkin.transform.Spawn(player.panel);
			}
			else
			{
				skin = player.playerSkin.cachedTransform;
			}
		}
		else
		{
			skin = Instance.currentPlayerSkin.transform.Spawn(player.panel);
		}

		skin.localScale = Vector3.one;
		skin.gameObject.SetActive(true);
		player.playerSkin = skin.GetComponent<PlayerSkin>();

		player.Initialize(type, indexVertical, indexHorizontal, indexPlayerId);
		AddChildToStageParent(player.cachedTransform, pos);

		currentStage.players.Add(player);
		
		//Set stepped floor stage
		currentStage.steppedFloors[indexVertical, indexHorizontal].cachedTransform.localScale = Vector3.one;
		currentStage.stageFloorsInfo[indexVertical, indexHorizontal].SetPlayerInFloor(player);

		indexPlayerId ++;
	}
	
	SteppedFloor SetSteppedFloor(Vector2 pos)
	{
		SteppedFloor floor = PrefabManager.Instance.steppedFloor.Spawn().GetComponent<SteppedFloor>();
		floor.Initialize(pos);
		AddChildToStageParent(floor.cachedTransform, pos);
		
		return floor;
	}
	
	/// <summary>
	/// The portal is stored both in the grid and in the ordered list, and only the first two in
	/// row-major order get paired.
	/// </summary>
	void SetPortal(Vector2 pos, int indexVertical, int indexHorizontal)
	{
		Portal portal = PrefabManager.Instance.portal.Spawn().GetComponent<Portal>();
		currentStage.stageFloorsInfo[indexVertical, indexHorizontal].themeSelector = portal.GetComponent<ThemeSelector>();
		portal.Initialize(indexVertical, indexHorizontal);
		currentStage.portals[indexVertical, indexHorizontal] = portal;
		portals.Add(portal);
		AddChildToStageParent(portal.cachedTransform, pos);
	}

	void AddChildToStageParent(Transform t, Vector2 pos)
	{
		// The piece is placed in the local space of stageParentPosition and starts at zero scale,
		// so it stays invisible until AnimateStage grows it.
		t.parent = stageParentPosition;
		t.localScale = Vector3.zero;
		t.localPosition = pos;
		stagePieces.Add(t);
	}

	public void InputSelectStage()
	{
		// Empty input becomes 0 and is raised to 1. Text that is not a number makes int.Parse
		// throw.
		int stageId = 0;
		
		if(UIInput.current.value != string.Empty)
		{
			stageId = int.Parse(UIInput.current.value);
		}
		
		// Ids are 1-based and clamped. For example, "15" with 10 stages loads stagesList[9] and
		// sets stageIndex to 9. With an empty list the clamp gives 0 and the index -1 throws.
		if(stageId < 1)
		{
			stageId = 1;
		}
		else if(stageId > stagesList.Count)
		{
			stageId = stagesList.Count;
		}
		
		LoadStage(stagesList[stageId-1]);
		ScreenManager.Instance.stageIndex = stageId-1;
	}
	
	
	public void ChangeTheme()
	{
		for(int i = 0; i < currentStage.height; i ++)
		{
			for(int j = 0; j < currentStage.width; j ++)
			{
				if(currentStage.stageFloorsInfo[i,j].themeSelector != null)
				{
					if(!halloweenActive)
					{
						currentStage.stageFloorsInfo[i,j].themeSelector.ApplyNormalTheme();
					}
					else
					{
						currentStage.stageFloorsInfo[i,j].themeSelector.ApplyHalloweenTheme();
					}
				}
			}
		}
		
		if(!halloweenActive)
		{
			// The background colour tweens over 0.15s instead of switching at once.
			DOTween.To(()=> spriteBackground.color, x=> spriteBackground.color = x, normalBackgroundColor, 0.15f);
		}
		else
		{
			DOTween.To(()=> spriteBackground.color, x=> spriteBackground.color = x, halloweenBackgroundColor, 0.15f);
		}

		ScreenManager.Instance.screenIngame.MakeThemeChanges();
	}

	/// <summary>
	/// Unlike ChangeTheme, this sets the screenshot background colour at once, without a tween.
	/// </summary>
	public void ChangeBackgroundTheme()
	{
		if(!halloweenActive)
		{
			spriteBackgroundScreenshot.color = normalBackgroundColor;
		}
		else
		{
			spriteBackgroundScreenshot.color = halloweenBackgroundColor;
		}
	}
}
