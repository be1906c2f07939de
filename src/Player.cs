using UnityEngine;
using DG.Tweening;

/// <summary>
/// A piece on the board. GameManager.TryMove moves it one tile a step; when the step's slide ends
/// the player is free for the next step of the same turn, until a collision (or an arrow with no
/// way out) stops it trying.
/// </summary>
public class Player : MonoBehaviour
{
	public enum Type
	{
		Normal,
		Inverted
	}

	public Type type;
	public int id;

	public int indexVertical;
	public int indexHorizontal;
	public int indexVerticalTemp;
	public int indexHorizontalTemp;

	public bool moving;
	public bool tryingMove;
	public string nextMove = string.Empty;
	public string movingDirection = string.Empty;
	public int qtyMoves;

	public Transform cachedTransform;
	// Holds the skin and, on the inverted player, the "Sprites Question Mark" child.
	public Transform panel;
	public Collider collider;
	public PlayerSkin playerSkin;

	public float particleSize;

	// How far the panel bumps toward a wall.
	private const float bumpDistance = 12f;

	void Awake()
	{
		cachedTransform = transform;
	}

	/// <summary>
	/// type is 0 for a normal player and 1 for an inverted one; id counts from 1 per stage load.
	/// </summary>
	public void Initialize(int type, int indexVertical, int indexHorizontal, int playerId)
	{
		this.type = type == 1 ? Type.Inverted : Type.Normal;
		this.indexVertical = indexVertical;
		this.indexHorizontal = indexHorizontal;
		id = playerId;
		ResetState();
	}

	public string CurrentStageFloorString()
	{
		return GameManager.Instance.currentStage.stageFloorsInfo[indexVertical, indexHorizontal].value;
	}

	public bool IsOnBarrier()
	{
		string value = CurrentStageFloorString();
		return value == VSDefine.BARRIER_HORIZONTAL || value == VSDefine.BARRIER_VERTICAL;
	}

	public void MoveHorizontal(float targetX, UIWidget.Pivot pivot, PortalMove portalMove, DirectionalArrowMove arrowMove, string direction)
	{
		cachedTransform.DOLocalMoveX(targetX, GameManager.animationTime).SetEase(GameManager.Instance.movementCurve).OnComplete(() => EndMove(portalMove));
	}

	public void MoveVertical(float targetY, UIWidget.Pivot pivot, PortalMove portalMove, DirectionalArrowMove arrowMove, string direction)
	{
		cachedTransform.DOLocalMoveY(targetY, GameManager.animationTime).SetEase(GameManager.Instance.movementCurve).OnComplete(() => EndMove(portalMove));
	}

	/// <summary>
	/// Through a portal the player comes out at the other one. GameManager.Update tries the next
	/// tile once moving is false; an arrow that leaves no way out has emptied nextMove.
	/// </summary>
	private void EndMove(PortalMove portalMove)
	{
		if (portalMove != null && portalMove.hasPortal)
		{
			cachedTransform.localPosition = portalMove.targetPortal.cachedTransform.localPosition;
		}

		qtyMoves++;
		moving = false;
		if (nextMove == string.Empty)
		{
			tryingMove = false;
		}
	}

	/// <summary>
	/// The player hit something: it stops for this turn and bumps toward the pivot's side.
	/// </summary>
	public void CollisionAnimation(UIWidget.Pivot pivot)
	{
		moving = false;
		tryingMove = false;
		Bump(panel, Vector3.zero, pivot);
	}

	/// <summary>
	/// Moves t a little toward the pivot's side and back to rest.
	/// </summary>
	public static void Bump(Transform t, Vector3 rest, UIWidget.Pivot pivot)
	{
		Vector3 offset = Vector3.zero;
		switch (pivot)
		{
			case UIWidget.Pivot.Left:
				offset.x = -bumpDistance;
				break;
			case UIWidget.Pivot.Right:
				offset.x = bumpDistance;
				break;
			case UIWidget.Pivot.Top:
				offset.y = bumpDistance;
				break;
			case UIWidget.Pivot.Bottom:
				offset.y = -bumpDistance;
				break;
		}

		t.DOLocalMove(rest + offset, 0.05f).OnComplete(() => t.DOLocalMove(rest, 0.05f));
	}

	/// <summary>
	/// Stops every tween of the player before it goes back to the pool.
	/// </summary>
	public void KillPlayer()
	{
		DOTween.Kill(cachedTransform);
		DOTween.Kill(panel);
		panel.localPosition = Vector3.zero;
		ResetState();
	}

	/// <summary>
	/// The particles follow the board's scale.
	/// </summary>
	public void SetParticleSize(float size)
	{
		particleSize = StageManager.Instance.particleStartSize * size;
	}

	private void ResetState()
	{
		moving = false;
		tryingMove = false;
		nextMove = string.Empty;
		movingDirection = string.Empty;
		qtyMoves = 0;
	}
}
