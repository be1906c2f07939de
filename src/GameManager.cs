/*
 * Runs the turns of a grid puzzle. Move passes an input direction to SetMovements, which gives
 * every player a direction, mirrored for inverted players. Update then calls TryMove one tile at a
 * time for each player still trying to move and not mid-animation, until none is trying. TryMove
 * checks the next cell in stageFloorsInfo, indexed [vertical, horizontal]. It turns the empty or
 * barrier tile being left into a stepped floor, handles portals and arrow tiles through the shared
 * portalMove and directionalArrowMove fields, and passes the target position to the player's
 * animation. Counted tiles raise qtyEmptyFloorStepped, and reaching the stage's qtyEmptyFloor
 * calls LevelComplete; the Playing setter turns InputManager on and off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Counts tiles entered that were empty floor or a barrier. TryMove compares it with
	/// currentStage.qtyEmptyFloor and pushes it one past that value after LevelComplete runs, so
	/// the match can't fire twice. Nothing in this class resets it.
	/// </summary>
	public int qtyEmptyFloorStepped;
	public Stage currentStage;
    public UILabel labelCurrentIndex;
    public AnimationCurve movementCurve;
    public AnimationCurve steppedFloorCurve;
    /// <summary>
    /// SetMovements replaces this with a fresh height×width array of zeros on every input.
    /// </summary>
    public int[,] playerIdInStageFloors;
    private bool moved = false;
    /// <summary>
    /// testMode skips all of LevelComplete. workshopMode sends completion to the workshop and
    /// records the solution string. solutionActive checks each input against currentStage.solution.
    /// </summary>
    public bool
        playing = false,
        testMode = false,
        workshopMode = false,
        solutionActive = false;

    public StageType currentStageType = StageType.Normal;

    /// <summary>
    /// LevelComplete reacts to two of these: Top10 marks the workshop button completed, and Random
    /// counts toward the random-levels skin.
    /// </summary>
    public enum StageType
    {
        Normal,
        My,
        Top10,
        Random,
        Search
    }

    private static GameManager instance;

	public static float playerMoveSpeed = 1350f;
	public static float animationTime = 0.2f;

    /// <summary>
    /// Seconds since the last input. AddIdleTime raises it once per second and StartIdle resets it.
    /// </summary>
    private float idleTime = 0f;

    /// <summary>
    /// MoveToPortal and MoveDirectionalArrow fill these during a TryMove call, and each call first
    /// resets them to empty. TryMove passes them to the player's move animation and reads hasPortal
    /// / hasDirectionalArrow afterwards.
    /// </summary>
    private PortalMove portalMove;

    private DirectionalArrowMove directionalArrowMove;

    /// <summary>
    /// SetMovements sets this. While it is true, Update keeps stepping players; it is cleared once
    /// no player is trying to move.
    /// </summary>
    public bool checkMove = false;

    /// <summary>
    /// Stays true until the first successful step of an input plays the slide sound. Update sets it
    /// back when that input's movement ends.
    /// </summary>
    private bool firstMove = true;
    private string originalMovementDirection = string.Empty;

    /// <summary>
    /// SetMovements resets these, so the workshop recording and the solution check each run only on
    /// the first successful step of an input, not on every tile of the slide.
    /// </summary>
    private bool solutionAdded = false;
    private bool solutionMovementChecked = false;

    public bool Playing
    {
        get
        {
            return playing;
        }
        // The pending enable is cancelled first. If Playing goes true and then false within 0.5 s,
        // the queued EnableInputManager can't turn input back on. Turning play on enables input
        // only after 0.5 s; turning it off disables input at once.
        set
        {
            print("PLA: " + playing);
            playing = value;

            CancelInvoke("EnableInputManager");

            if(playing)
            {
                Invoke("EnableInputManager", 0.5f);
            } else
            {
                InputManager.Instance.enabled = false;
            }
        }
    }

    private void EnableInputManager()
    {
        InputManager.Instance.enabled = true;
    }

    /// <summary>
    /// Finds the component in the scene if Awake has not run yet. Awake then sets this instance
    /// directly.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.FindObjectOfType<GameManager>();
            }
            return instance;
        }
    }

    void Awake()
    {
        // Caps the frame rate at 60 before anything runs.
        Application.targetFrameRate = 60;
        instance = this;
    }

	void Start ()
	{
        // Input stays off until Playing is set to true.
        Playing = false;
	}

    /// <summary>
    /// Empty directions are ignored, such as a swipe whose angle falls between sectors. Any input
    /// is also ignored while a player from the previous input is still trying to move. Each
    /// accepted input restarts the idle timer.
    /// </summary>
    public void Move(string dir)
    {
        if(dir != string.Empty)
        {
            if(!HavePlayersTryingMove(currentStage.players))
            {
                // The tutorial hand is removed only on an input equal to the literal "right".
                if(dir == "right")
                {
                    ScreenManager.Instance.screenIngame.KillTutorialHand();
                }
                SetMovements(currentStage.players, dir);

                StartIdle();
            }
        }
    }

    public void StartIdle()
    {
        idleTime = 0;
        CancelInvoke("AddIdleTime");
        Invoke("AddIdleTime", 1);
    }

    /// <summary>
    /// Once started, this reschedules itself every second; only StartIdle restarts the count. The
    /// threshold is drawn again from 2.5–5 on every tick, and idleTime takes the values 1, 2, 3 and
    /// so on. So the first blink comes at 3 s with a 20% chance, or at 4 s, and by 5 s at the
    /// latest. The count then starts over.
    /// </summary>
    private void AddIdleTime()
    {
        idleTime++;
        if(idleTime >= UnityEngine.Random.Range(2.5f, 5))
        {
            for(int i = 0; i < currentStage.players.Count; i++)
            {
                StartCoroutine(PlayerBlink(currentStage.players[i]));
            }
            idleTime = 0;
        }
        Invoke("AddIdleTime", 1);
    }

    private IEnumerator PlayerBlink(Player player)
    {
        // Each player waits its own random 0–1.5 s, so players don't blink all at once.
        yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 1.5f));
        player.playerSkin.ChangeFacialExpression(PlayerSkin.FaceExpression.Blink);
    }

    /// <summary>
    /// The portal jump only happens when the portal has a pair and no player stands on it;
    /// otherwise portalMove stays empty and the player just lands on the entry portal. The tile
    /// the player ends on is marked occupied.
    /// </summary>
    private void MoveToPortal(Player player, int indexVertical, int indexHorizontal, string dir)
    {
        Portal dest = currentStage.portals[indexVertical, indexHorizontal].otherPortal;
        // The exit is refused only when another player occupies it; the exit tile's type is not
        // checked.
        if (dest != null && !currentStage.stageFloorsInfo[dest.indexVertical, dest.indexHorizontal].havePlayer)
        {
            portalMove = new PortalMove(currentStage.portals[indexVertical, indexHorizontal].otherPortal, dir);
            indexVertical = dest.indexVertical;
            indexHorizontal = dest.indexHorizontal;
        }
        currentStage.stageFloorsInfo[indexVertical, indexHorizontal].SetPlayerInFloor(player);
    }

    /// <summary>
    /// Maps the two-letter arrow code to a direction; any other string leaves it empty.
    /// directionalArrowMove is replaced even then, built from that empty direction.
    /// </summary>
    private void MoveDirectionalArrow(string floorString)
    {
        string dir = string.Empty;
        switch (floorString)
        {
            case "DD":
                dir = VSDefine.DOWN;
                break;
            case "DL":
                dir = VSDefine.LEFT;
                break;
            case "DU":
                dir = VSDefine.UP;
                break;
            case "DR":
                dir = VSDefine.RIGHT;
                break;
        }
        directionalArrowMove = new DirectionalArrowMove(dir);
    }

    /// <summary>
    /// Uses the same mapping as MoveDirectionalArrow but returns the direction instead of setting
    /// shared state.
    /// </summary>
    private string GetDirectionalArrowDir(string floorString)
    {
        string dir = string.Empty;
        switch (floorString)
        {
            case "DD":
                dir = VSDefine.DOWN;
                break;
            case "DL":
                dir = VSDefine.LEFT;
                break;
            case "DU":
                dir = VSDefine.UP;
                break;
            case "DR":
                dir = VSDefine.RIGHT;
                break;
        }
        return dir;
    }

    private bool IsDirectionalArrow(string floorString)
    {
        return (floorString == VSDefine.DIRECTIONAL_ARROW_DOWN ||
            floorString == VSDefine.DIRECTIONAL_ARROW_LEFT ||
            floorString == VSDefine.DIRECTIONAL_ARROW_UP ||
            floorString == VSDefine.DIRECTIONAL_ARROW_RIGHT);
    }

    /// <summary>
    /// Tiles that stop movement in every direction: an already stepped floor, a block and the start
    /// tile.
    /// </summary>
    private bool IndexIsBlocked(string floorString)
    {
        return (floorString == VSDefine.STEPPED_FLOOR ||
            floorString == VSDefine.BLOCK ||
            floorString == VSDefine.START);
    }

    /// <summary>
    /// A vertical barrier blocks left/right moves both when it is the target and when the player
    /// stands on it, so a player on a vertical barrier can't leave sideways at all.
    /// IndexIsBlockedVertical applies the same rule to horizontal barriers for up/down moves.
    /// </summary>
    private bool IndexIsBlockedHorizontal(string floorString, Player player)
    {
        return (floorString == VSDefine.STEPPED_FLOOR ||
            floorString == VSDefine.BLOCK ||
            floorString == VSDefine.START ||
            floorString == VSDefine.BARRIER_VERTICAL ||
            currentStage.stageFloorsInfo[player.indexVertical, player.indexHorizontal].value == VSDefine.BARRIER_VERTICAL);
    }

    private bool IndexIsBlockedVertical(string floorString, Player player)
    {
        return (floorString == VSDefine.STEPPED_FLOOR ||
            floorString == VSDefine.BLOCK ||
            floorString == VSDefine.START ||
            floorString == VSDefine.BARRIER_HORIZONTAL ||
            currentStage.stageFloorsInfo[player.indexVertical, player.indexHorizontal].value == VSDefine.BARRIER_HORIZONTAL);
    }

    /// <summary>
    /// Moves one player by one tile. Update passes changeDirection false because nextMove already
    /// holds the mirrored direction from SetMovements. moveByInput false keeps the step out of the
    /// workshop recording.
    /// </summary>
    public void TryMove(Player player, string dir, bool changeDirection = true, bool moveByInput = true)
    {
        player.moving = true;

        // dirSolution mirrors dir for inverted players whatever changeDirection is. When Update
        // passes an already mirrored nextMove, this restores the direction the user gave: a swipe
        // right becomes nextMove left, then dirSolution right. Its first character is what gets
        // recorded and checked against the solution.
        string dirSolution = dir;

        if(player.type == Player.Type.Inverted)
        {
            switch(dir)
            {
                case VSDefine.RIGHT:
                    dirSolution = VSDefine.LEFT;
                    break;
                case VSDefine.LEFT:
                    dirSolution = VSDefine.RIGHT;
                    break;
                case VSDefine.UP:
                    dirSolution = VSDefine.DOWN;
                    break;
                case VSDefine.DOWN:
                    dirSolution = VSDefine.UP;
                    break;
            }
        }

        if (changeDirection && player.type == Player.Type.Inverted)
        {
            switch (dir)
            {
                case VSDefine.RIGHT:
                    dir = VSDefine.LEFT;
                    break;
                case VSDefine.LEFT:
                    dir = VSDefine.RIGHT;
                    break;
                case VSDefine.UP:
                    dir = VSDefine.DOWN;
                    break;
                case VSDefine.DOWN:
                    dir = VSDefine.UP;
                    break;
            }
        }

        // Keeps the start tile, because the player's indices are overwritten after the move.
        int[] playerIndex = new int[2] { player.indexVertical, player.indexHorizontal };
        // This local hides the field of the same name; only the local is used in this method.
        bool moved = false;
        portalMove = new PortalMove();
        directionalArrowMove = new DirectionalArrowMove();

        int targetIndex;
        float distance;
        string floorString = string.Empty;

        // The overlay on the start tile is shown up front. If the player doesn't move, the Disable
        // at the end hits this same tile and hides it again.
        if ((player.CurrentStageFloorString() == VSDefine.EMPTY_FLOOR) || (player.IsOnBarrier()))
        {
            currentStage.steppedFloors[player.indexVertical, player.indexHorizontal].Enable();
        }

        switch (dir)
        {
            case VSDefine.LEFT:

                // Each direction branch follows the same steps. It checks the grid bounds and
                // reads the target tile. Then it either plays the collision animations, or marks
                // the start tile stepped, moves the occupancy flag, counts the tile and handles a
                // portal or arrow.
                targetIndex = player.indexHorizontal - 1;

                if (player.indexHorizontal > 0)
                {
                    floorString = currentStage.stageFloorsInfo[player.indexVertical, targetIndex].value;

                    // Blocked either by the tile type, including a barrier on the player's own
                    // tile, or by another player on the target.
                    if (IndexIsBlockedHorizontal(floorString, player) ||
                        currentStage.stageFloorsInfo[player.indexVertical, targetIndex].havePlayer)
                    {
                        // Only a stepped-floor target plays its own bump animation; the player's
                        // collision animation plays for any block.
                        if ((floorString == VSDefine.STEPPED_FLOOR) && (!moved))
                        {
                            currentStage.steppedFloors[player.indexVertical, targetIndex].CollisionAnimationHorizontal(player, UIWidget.Pivot.Left);
                        }

                        if (IndexIsBlockedHorizontal(floorString, player) ||
                            currentStage.stageFloorsInfo[player.indexVertical, targetIndex].havePlayer)
                        {
                            player.CollisionAnimation(UIWidget.Pivot.Left);
                        }
                    }
                    else
                    {
                        // Leaving an empty or barrier tile rewrites it to STEPPED_FLOOR. The
                        // IndexIsBlocked checks treat that as a wall, so no player can cross the
                        // tile again.
                        if ((player.CurrentStageFloorString() == VSDefine.EMPTY_FLOOR) ||
                            (player.IsOnBarrier()))
                        {
                            currentStage.steppedFloors[player.indexVertical, player.indexHorizontal].Animate(1, dir);
                            currentStage.stageFloorsInfo[player.indexVertical, player.indexHorizontal].value = VSDefine.STEPPED_FLOOR;
                        }

                        currentStage.stageFloorsInfo[player.indexVertical, player.indexHorizontal].havePlayer = false;

                        // A portal tile is marked by MoveToPortal, on the exit when the player
                        // goes through.
                        if (floorString != VSDefine.PORTAL)
                        {
                            currentStage.stageFloorsInfo[player.indexVertical, targetIndex].SetPlayerInFloor(player);
                        }

                        moved = true;

                        // Only empty floor and barriers count toward completion; portals, arrows
                        // and other tiles do not.
                        if ((floorString == VSDefine.EMPTY_FLOOR) ||
                            (floorString == VSDefine.BARRIER_HORIZONTAL) ||
                            (floorString == VSDefine.BARRIER_VERTICAL))
                        {
                            qtyEmptyFloorStepped++;
                        }

                        if(floorString == VSDefine.PORTAL)
                        {
                            MoveToPortal(player, player.indexVertical, targetIndex, dir);
                        }

                        if(IsDirectionalArrow(floorString))
                        {
                            MoveDirectionalArrow(floorString);
                        }
                    }
                }
                else
                {
                    player.CollisionAnimation(UIWidget.Pivot.Left);
                }

                if (moved)
                {
                    // The new x is one cell left of the current one: x=100 with
                    // spriteSizeWithSpace 90 gives 10. It is computed before the index update
                    // because it uses indexHorizontal - targetIndex, which is 1 here.
                    distance = player.cachedTransform.localPosition.x - StageManager.Instance.spriteSizeWithSpace * (player.indexHorizontal - targetIndex);
                    player.MoveHorizontal(distance, UIWidget.Pivot.Left, portalMove, directionalArrowMove, dir);
                    // After a portal jump, the indices follow the exit portal instead of the entry
                    // tile.
                    if (!portalMove.hasPortal)
                    {
                        player.indexHorizontal = targetIndex;
                    }
                    else
                    {
                        player.indexHorizontal = portalMove.targetPortal.indexHorizontal;
                        player.indexVertical = portalMove.targetPortal.indexVertical;
                    }
                }
                break;
            case VSDefine.RIGHT:
                targetIndex = player.indexHorizontal + 1;

                // The rightmost column is width - 1; a player already there only plays the
                // collision.
                if (player.indexHorizontal < currentStage.width - 1)
                {
                    floorString = currentStage.stageFloorsInfo[player.indexVertical, targetIndex].value;

                    if (IndexIsBlockedHorizontal(floorString, player) ||
                        currentStage.stageFloorsInfo[player.indexVertical, targetIndex].havePlayer)
                    {
                        if ((floorString == VSDefine.STEPPED_FLOOR) && (!moved))
                        {
                            currentStage.steppedFloors[player.indexVertical, targetIndex].CollisionAnimationHorizontal(player, UIWidget.Pivot.Right);
                        }

                        if (IndexIsBlockedHorizontal(floorString, player) ||
                            currentStage.stageFloorsInfo[player.indexVertical, targetIndex].havePlayer)
                        {
                            player.CollisionAnimation(UIWidget.Pivot.Right);
                        }
                    }
                    else
                    {
                        if ((player.CurrentStageFloorString() == VSDefine.EMPTY_FLOOR) ||
                            (player.IsOnBarrier()))
                        {
                            currentStage.steppedFloors[player.indexVertical, player.indexHorizontal].Animate(1, dir);
                            currentStage.stageFloorsInfo[player.indexVertical, player.indexHorizontal].value = VSDefine.STEPPED_FLOOR;
                        }

                        currentStage.stageFloorsInfo[player.indexVertical, player.indexHorizontal].havePlayer = false;

                        if (floorString != VSDefine.PORTAL)
                        {
                            currentStage.stageFloorsInfo[player.indexVertical, targetIndex].SetPlayerInFloor(player);
                        }

                        moved = true;

                        if ((floorString == VSDefine.EMPTY_FLOOR) ||
                            (floorString == VSDefine.BARRIER_HORIZONTAL) ||
                            (floorString == VSDefine.BARRIER_VERTICAL))
                        {
                            qtyEmptyFloorStepped++;
                        }

                        if (floorString == VSDefine.PORTAL)
                        {
                            MoveToPortal(player, player.indexVertical , targetIndex, dir);
                        }

                        if (IsDirectionalArrow(floorString))
                        {
                            MoveDirectionalArrow(floorString);
                        }
                    }
                }
                else
                {
                    player.CollisionAnimation(UIWidget.Pivot.Right);
                }

                if (moved)
                {
                    // The new x is one cell to the right: x + spriteSizeWithSpace.
                    distance = player.cachedTransform.localPosition.x + StageManager.Instance.spriteSizeWithSpace * (targetIndex - player.indexHorizontal);
                    player.MoveHorizontal(distance, UIWidget.Pivot.Right, portalMove, directionalArrowMove, dir);
                    if (!portalMove.hasPortal)
                    {
                        player.indexHorizontal = targetIndex;
                    }
                    else
                    {
                        player.indexHorizontal = portalMove.targetPortal.indexHorizontal;
                        player.indexVertical = portalMove.targetPortal.indexVertical;
                    }
                }
                break;
            case VSDefine.UP:
                // Moving up lowers the row index but raises local y: y=0 with size 90 becomes 90.
                targetIndex = player.indexVertical - 1;

                if (player.indexVertical > 0)
                {
                    floorString = currentStage.stageFloorsInfo[targetIndex, player.indexHorizontal].value;

                    if (IndexIsBlockedVertical(floorString, player) ||
                        currentStage.stageFloorsInfo[targetIndex, player.indexHorizontal].havePlayer)
                    {
                        if ((floorString == VSDefine.STEPPED_FLOOR) && (!moved))
                        {
                            currentStage.steppedFloors[targetIndex, player.indexHorizontal].CollisionAnimationVertical(player, UIWidget.Pivot.Top);
                        }

                        if (IndexIsBlockedVertical(floorString, player) ||
                            currentStage.stageFloorsInfo[targetIndex, player.indexHorizontal].havePlayer)
                        {
                            player.CollisionAnimation(UIWidget.Pivot.Top);
                        }
                    }
                    else
                    {
                        if ((player.CurrentStageFloorString() == VSDefine.EMPTY_FLOOR) ||
                            (player.IsOnBarrier()))
                        {
                            currentStage.steppedFloors[player.indexVertical, player.indexHorizontal].Animate(1, dir);
                            currentStage.stageFloorsInfo[player.indexVertical, player.indexHorizontal].value = VSDefine.STEPPED_FLOOR;
                        }

                        currentStage.stageFloorsInfo[player.indexVertical, player.indexHorizontal].havePlayer = false;

                        if (floorString != VSDefine.PORTAL)
                        {
                            currentStage.stageFloorsInfo[targetIndex, player.indexHorizontal].SetPlayerInFloor(player);
                        }

                        moved = true;

                        if ((floorString == VSDefine.EMPTY_FLOOR) ||
                            (floorString == VSDefine.BARRIER_HORIZONTAL) ||
                            (floorString == VSDefine.BARRIER_VERTICAL))
                        {
                            qtyEmptyFloorStepped++;
                        }

                        if(floorString == VSDefine.PORTAL)
                        {
                            MoveToPortal(player, targetIndex, player.indexHorizontal, dir);
                        }

                        if (IsDirectionalArrow(floorString))
                        {
                            MoveDirectionalArrow(floorString);
                        }
                    }
                }
                else
                {
                    player.CollisionAnimation(UIWidget.Pivot.Top);
                }

                if (moved)
                {
                    distance = player.cachedTransform.localPosition.y + StageManager.Instance.spriteSizeWithSpace * (player.indexVertical - targetIndex);
                    player.MoveVertical(distance, UIWidget.Pivot.Top, portalMove, directionalArrowMove, dir);
                    if (!portalMove.hasPortal)
                    {
                        player.indexVertical = targetIndex;
                    }
                    else
                    {
                        player.indexHorizontal = portalMove.targetPortal.indexHorizontal;
                        player.indexVertical = portalMove.targetPortal.indexVertical;
                    }
                }
                break;
            case VSDefine.DOWN:
                targetIndex = player.indexVertical + 1;

                // The bottom row is height - 1; a player already there only plays the collision.
                if (player.indexVertical < currentStage.height - 1)
                {
                    floorString = currentStage.stageFloorsInfo[targetIndex, player.indexHorizontal].value;

                    if (IndexIsBlockedVertical(floorString, player) ||
                        currentStage.stageFloorsInfo[targetIndex, player.indexHorizontal].havePlayer)
                    {
                        if ((floorString == VSDefine.STEPPED_FLOOR) && (!moved))
                        {
                            currentStage.steppedFloors[targetIndex, player.indexHorizontal].CollisionAnimationVertical(player, UIWidget.Pivot.Bottom);
                        }

                        if (IndexIsBlockedVertical(floorString, player) ||
                            currentStage.stageFloorsInfo[targetIndex, player.indexHorizontal].havePlayer)
                        {
                            player.CollisionAnimation(UIWidget.Pivot.Bottom);
                        }
                    }
                    else
                    {
                        if ((player.CurrentStageFloorString() == VSDefine.EMPTY_FLOOR) ||
                            (player.IsOnBarrier()))
                        {
                            currentStage.steppedFloors[player.indexVertical, player.indexHorizontal].Animate(1, dir);
                            currentStage.stageFloorsInfo[player.indexVertical, player.indexHorizontal].value = VSDefine.STEPPED_FLOOR;
                        }

                        currentStage.stageFloorsInfo[player.indexVertical, player.indexHorizontal].havePlayer = false;

                        if (floorString != VSDefine.PORTAL)
                        {
                            currentStage.stageFloorsInfo[targetIndex, player.indexHorizontal].SetPlayerInFloor(player);
                        }
                        moved = true;

                        if ((floorString == VSDefine.EMPTY_FLOOR) ||
                            (floorString == VSDefine.BARRIER_HORIZONTAL) ||
                            (floorString == VSDefine.BARRIER_VERTICAL))
                        {
                            qtyEmptyFloorStepped++;
                        }

                        if(floorString == VSDefine.PORTAL)
                        {
                            MoveToPortal(player, targetIndex, player.indexHorizontal, dir);
                        }

                        if (IsDirectionalArrow(floorString))
                        {
                            MoveDirectionalArrow(floorString);
                        }
                    }
                } else
                {
                    player.CollisionAnimation(UIWidget.Pivot.Bottom);
                }

                if(moved)
                {
                    // Moving down subtracts one cell from y.
                    distance = player.cachedTransform.localPosition.y - StageManager.Instance.spriteSizeWithSpace * (targetIndex - player.indexVertical);
                    player.MoveVertical(distance, UIWidget.Pivot.Bottom, portalMove, directionalArrowMove, dir);
                    if(!portalMove.hasPortal)
                    {
                        player.indexVertical = targetIndex;
                    }
                    else
                    {
                        player.indexHorizontal = portalMove.targetPortal.indexHorizontal;
                        player.indexVertical = portalMove.targetPortal.indexVertical;
                    }
                }

                break;
        }

        if(moved)
        {
            // The slide sound is played once per input, and each player's facing direction is set
            // on its first step of the input, not on every tile.
            if(player.qtyMoves == 0)
            {
                player.movingDirection = dir;
            }
            if(firstMove)
            {
                float randomPitch = Random.Range(0.9f, 1.1f);
                SoundManager.PlaySFX("slide", false, 0f, float.MaxValue, randomPitch, default(Vector3), null, SoundDuckingSetting.DoNotDuck, 0f, 1f);

                firstMove = false;
            }

            // Reads the start tile again. By now the branch above has rewritten an empty or
            // barrier start tile to STEPPED_FLOOR, so this check catches those too, along with the
            // "PN" and "PI" codes.
            floorString = currentStage.stageFloorsInfo[playerIndex[0], playerIndex[1]].value;
            if ((floorString == VSDefine.EMPTY_FLOOR) ||
                (floorString == "PN") ||
                (floorString == "PI") ||
                (floorString == VSDefine.STEPPED_FLOOR))
            {
                currentStage.steppedFloors[playerIndex[0], playerIndex[1]].Animate(1, dir);
            }

            // With qtyEmptyFloor 12, the step that brings the count to 12 completes the level. The
            // count then becomes 13, so later steps in the same slide can't call LevelComplete
            // again.
            if (qtyEmptyFloorStepped == currentStage.qtyEmptyFloor)
            {
                LevelComplete();
                qtyEmptyFloorStepped++;
            }

            // Clears the start tile's occupancy. The branch above has already done this for
            // ordinary moves.
            currentStage.stageFloorsInfo[playerIndex[0], playerIndex[1]].havePlayer = false;

            if(workshopMode && moveByInput && !solutionAdded)
            {
                // The workshop solution grows by one character per input, taken from the direction
                // the user gave (see dirSolution).
                WorkshopManager.Instance.solution += dirSolution[0].ToString();
                solutionAdded = true;
            }

            if(solutionActive && !solutionMovementChecked)
            {
                solutionMovementChecked = true;
                // Compares the move with the stage's solution character at the screen's current
                // index. A matching move advances the index; any other move is marked wrong.
                if(dirSolution[0] == currentStage.solution[ScreenManager.Instance.screenIngame.indexSolution])
                {
                    ScreenManager.Instance.screenIngame.NextSolution();
                } else
                {
                    ScreenManager.Instance.screenIngame.WrongMoveSolution();
                }
            }
        }

        // Uses the indices after the move. It hides the overlay under the tile where the player
        // now stands, unless that tile is a portal or arrow or the step passed through one.
        if (!portalMove.hasPortal && player.CurrentStageFloorString() != VSDefine.PORTAL && 
            !directionalArrowMove.hasDirectionalArrow && !IsDirectionalArrow(player.CurrentStageFloorString()))
        {
            currentStage.steppedFloors[player.indexVertical, player.indexHorizontal].Disable();
        }

        // An arrow tile takes over the slide. movingDirection is cleared and nextMove is replaced
        // by the arrow's direction, or emptied by WillMove, so Update's next TryMove follows the
        // arrow.
        if(directionalArrowMove.hasDirectionalArrow)
        {
            player.movingDirection = string.Empty;
            WillMove(player, directionalArrowMove.moveDirection);
        }
        // Shows 1-based column x row: indexHorizontal 0 and indexVertical 2 give "1x3".
        labelCurrentIndex.text = (player.indexHorizontal + 1).ToString() + "x" + (player.indexVertical + 1).ToString();
    }

    /// <summary>
    /// Sets player.nextMove to dir if any tile in that line, up to the grid edge, passes the
    /// tile-type blocking test; otherwise sets it to empty. It doesn't stop at the first blocked
    /// tile or check havePlayer. With a block next to the player and an empty tile past it,
    /// nextMove is still dir, and the next TryMove plays the collision. The -1 and 999 assignments
    /// only end the loop.
    /// </summary>
    public void WillMove(Player player, string dir)
    {
        string nextMove = string.Empty;
        string floorString;
        switch (dir)
        {
            case VSDefine.LEFT:
                for (int indexHorizontal = player.indexHorizontal - 1; indexHorizontal >= 0; indexHorizontal--)
                {
                    floorString = currentStage.stageFloorsInfo[player.indexVertical, indexHorizontal].value;
                    if (!IndexIsBlockedHorizontal(floorString, player))
                    {
                        nextMove = dir;
                        indexHorizontal = -1;
                    }
                }
                break;
            case VSDefine.RIGHT:
                for (int indexHorizontal = player.indexHorizontal + 1; indexHorizontal < currentStage.width; indexHorizontal++)
                {
                    floorString = currentStage.stageFloorsInfo[player.indexVertical, indexHorizontal].value;
                    if (!IndexIsBlockedHorizontal(floorString, player))
                    {
                        nextMove = dir;
                        indexHorizontal = 999;
                    }
                }
                break;
            case VSDefine.UP:
                for (int indexVertical = player.indexVertical - 1; indexVertical >= 0; indexVertical--)
                {
                    floorString = currentStage.stageFloorsInfo[indexVertical, player.indexHorizontal].value;
                    if (!IndexIsBlockedVertical(floorString, player))
                    {
                        nextMove = dir;
                        indexVertical = -1;
                    }
                }
                break;
            case VSDefine.DOWN:
                for (int indexVertical = player.indexVertical + 1; indexVertical < currentStage.height; indexVertical++)
                {
                    floorString = currentStage.stageFloorsInfo[indexVertical, player.indexHorizontal].value;
                    if (!IndexIsBlockedVertical(floorString, player))
                    {
                        nextMove = dir;
                        indexVertical = 999;
                    }
                }
                break;
        }
        player.nextMove = nextMove;
    }

    /// <summary>
    /// True when no player is moving, and also for an empty list.
    /// </summary>
    private bool AllPlayersStopped(List<Player> players)
    {
        bool stop = true;
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].moving)
                stop = false;
        }
        return stop;
    }

    /// <summary>
    /// True if any player is still trying to move; false for an empty list. Move uses it to reject
    /// new input, and Update uses it to tell when an input has finished.
    /// </summary>
    private bool HavePlayersTryingMove(List<Player> players)
    {
        bool havePlayerMoving = false;
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].tryingMove)
                havePlayerMoving = true;
        }
        return havePlayerMoving;
    }
    /// <summary>
    /// Prepares every player for a new input: qtyMoves and moving are reset, tryingMove is set, and
    /// each player's tile is marked occupied. Setting checkMove at the end then lets Update run the
    /// steps.
    /// </summary>
    public void SetMovements(List<Player> players, string dir)
    {
        solutionAdded = false;
        solutionMovementChecked = false;
        playerIdInStageFloors = new int[currentStage.height, currentStage.width];
        originalMovementDirection = dir;
        string movementDir;
        for (int i = 0; i < players.Count; i++)
        {
            movementDir = dir;
            // Reads the type from currentStage.players while writing to players. Move passes
            // currentStage.players, so both refer to the same list.
            if(currentStage.players[i].type == Player.Type.Inverted)
            {
                switch(movementDir)
                {
                    case VSDefine.RIGHT:
                        movementDir = VSDefine.LEFT;
                        break;
                    case VSDefine.LEFT:
                        movementDir = VSDefine.RIGHT;
                        break;
                    case VSDefine.UP:
                        movementDir = VSDefine.DOWN;
                        break;
                    case VSDefine.DOWN:
                        movementDir = VSDefine.UP;
                        break;
                }
            }

            // The temp indices save each player's position at the start of the input.
            players[i].indexHorizontalTemp = players[i].indexHorizontal;
            players[i].indexVerticalTemp = players[i].indexVertical;

            players[i].nextMove = movementDir;
            players[i].qtyMoves = 0;
            players[i].moving = false;
            players[i].tryingMove = true;
            currentStage.stageFloorsInfo[players[i].indexVertical, players[i].indexHorizontal].SetPlayerInFloor(players[i]);
        }
        checkMove = true;
    }

    void Update ()
    {
        if(!checkMove)
        {
            return;
        }

        // Each frame, players that are trying to move but not animating take their next step. In
        // this class, nextMove changes only here or through an arrow tile. When no player is
        // trying to move, firstMove is reset and stepping stops.
        if(HavePlayersTryingMove(currentStage.players))
        {
            for (int i = 0; i < currentStage.players.Count; i++)
            {
                if (currentStage.players[i].tryingMove && !currentStage.players[i].moving)
                {
                    TryMove(currentStage.players[i], currentStage.players[i].nextMove, false);
                }
            }
        } else
        {
            firstMove = true;
            checkMove = false;
        }
    }

    /// <summary>
    /// Does nothing in test mode, and in workshop mode only tells the workshop the stage can be
    /// saved. Otherwise it counts the play, caches a Chartboost interstitial on the very first
    /// play, and stops play. It then updates Top10 or Random progress, shows the level-complete
    /// screen and unlocks the next stage.
    /// </summary>
    private void LevelComplete()
    {
        if (!testMode)
        {
            if(!workshopMode)
            {
                SaveManager.Instance.qtyPlays++;

                if(SaveManager.Instance.qtyPlays == 1)
                {
                    ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
                }

                Playing = false;

                if (currentStageType == StageType.Top10)
                {
                    ScreenManager.Instance.screenWorkshop.currentButtonTop10.SetCompleted();
                }

                if(currentStageType == StageType.Random)
                {
                    SaveManager.Instance.qtyRandomCompleted++;

                    // The random-levels skin unlocks once qtyRandomCompleted reaches
                    // qtyRandomCompletedNeeded, and only if it is not already unlocked.
                    if (!StageManager.Instance.playerSkins[StoreManager.skinRandomLevels].unlocked)
                    {
                        if(SaveManager.Instance.qtyRandomCompleted >= StoreManager.qtyRandomCompletedNeeded)
                        {
                            StoreManager.Instance.UnlockAchievementSkin(StoreManager.skinRandomLevels, true);
                        }
                    }
                }

                ScreenManager.Instance.ShowUpon(ScreenManager.Instance.screenLevelComplete);
                ScreenManager.Instance.screenStageSelect.UnlockNextStage();
            } else
            {
                WorkshopManager.Instance.CanSaveStage();
            }
        }
    }
}
