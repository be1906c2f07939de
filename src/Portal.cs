using UnityEngine;

/// <summary>
/// One of a stage's two linked portals; a player entering one comes out of the other.
/// </summary>
public class Portal : MonoBehaviour
{
	public int indexVertical;
	public int indexHorizontal;
	public Portal otherPortal;
	public Transform cachedTransform;

	void Awake()
	{
		cachedTransform = transform;
	}

	/// <summary>
	/// StageManager links the pair once both are placed.
	/// </summary>
	public void Initialize(int indexVertical, int indexHorizontal)
	{
		this.indexVertical = indexVertical;
		this.indexHorizontal = indexHorizontal;
		otherPortal = null;
	}
}
