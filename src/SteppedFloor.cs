using UnityEngine;
using DG.Tweening;

/// <summary>
/// The mark under a floor tile. GameManager shows it under the player as a step starts and hides
/// it under the tile the player ends on, so it stays on the tiles left behind.
/// </summary>
public class SteppedFloor : MonoBehaviour
{
	public Transform cachedTransform;
	// The stepped mark; shown while stepped.
	public UISprite sprite;
	public bool stepped;

	private Vector3 startPosition;

	void Awake()
	{
		cachedTransform = transform;
	}

	/// <summary>
	/// A pooled copy may still be bumping from the last stage, so its tweens stop first.
	/// </summary>
	public void Initialize(Vector2 localPosition)
	{
		DOTween.Kill(cachedTransform);
		cachedTransform.localPosition = localPosition;
		startPosition = cachedTransform.localPosition;
		Disable();
	}

	public void Enable()
	{
		stepped = true;
		sprite.enabled = true;
	}

	public void Disable()
	{
		stepped = false;
		sprite.enabled = false;
	}

	/// <summary>
	/// The mark pops up to full size (value) along GameManager's steppedFloorCurve as the tile is
	/// left in direction.
	/// </summary>
	public void Animate(int value, string direction)
	{
		Transform mark = sprite.cachedTransform;
		DOTween.Kill(mark);
		mark.localScale = new Vector3(0.5f, 0.5f, 0.5f) * value;
		mark.DOScale(Vector3.one * value, GameManager.animationTime).SetEase(GameManager.Instance.steppedFloorCurve);
	}

	public void CollisionAnimationHorizontal(Player player, UIWidget.Pivot pivot)
	{
		Player.Bump(cachedTransform, startPosition, pivot);
	}

	public void CollisionAnimationVertical(Player player, UIWidget.Pivot pivot)
	{
		Player.Bump(cachedTransform, startPosition, pivot);
	}
}
