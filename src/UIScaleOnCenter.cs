/*
 * Scales up and lifts grid children as they near the centre of a parent scroll view, and
 * deactivates those too far away. Start requires a UIScrollView above this object and a UIGrid on
 * it; without either it warns and removes itself. It records only the children present at that
 * moment. Each frame, Update turns every child's x distance from the view centre into a closeness
 * of at most 1, shows or hides the child against modifierVal, and enlarges the visible ones from a
 * base scale of 1.25. A Pop sound marks a new child reaching scale 2 once canPlaySound is set.
 */
using UnityEngine;

public class UIScaleOnCenter : MonoBehaviour
{
	public float scaleIncreaseBy = 1;
	public int childsInvolved = 2;

	private float maxOffset;

	// Starting scale.
	private Vector3 startingScale;

	// The layout of the items
	private Transform[] items;

	private GameObject[] itemsGO;

	private bool scrollViewIsHorizontal;

	private UIScrollView mDrag;

	public float modifierVal = 1f;

	private bool changed = false;
	private int centeredIndex = 0;
	public bool canPlaySound = false;

	void Start()
	{
		if (mDrag == null)
		{
			mDrag = NGUITools.FindInParents<UIScrollView>(gameObject);

			if (mDrag == null)
			{
				Debug.LogWarning(GetType() + " requires " + typeof(UIScrollView) + " on a parent object in order to work", this);
				Destroy(this);
				return;
			}
		}

		UIGrid grid = GetComponent<UIGrid>();

		if (grid == null)
		{
			Debug.LogWarning(GetType() + " requires " + typeof(UIGrid) + " object in order to work", this);
			Destroy(this);
			return;
		}

		// Get the maximum offset base on the width of each child and the scroll direction.
		if (grid.arrangement == UIGrid.Arrangement.Horizontal)
		{
			// maxOffset is the distance at which closeness falls to zero: a cellWidth of 200 with
			// childsInvolved 2 gives 400.
			maxOffset = grid.cellWidth * childsInvolved;
			scrollViewIsHorizontal = true;
		}
		else
		{
			scrollViewIsHorizontal = false;
			maxOffset = grid.cellHeight * childsInvolved;
		}



		Transform myTransform = transform;
		int childs = myTransform.childCount;
		items = new Transform[childs];
		itemsGO = new GameObject[childs];



		// Set the starting scale.
		startingScale = new Vector3(1.25f, 1.25f, 1.25f);

		for (int i = 0; i < childs; ++i)
		{
			Transform t = myTransform.GetChild(i);
			items[i] = t;
			itemsGO[i] = t.gameObject;
		}
	}

	void Update()
	{
		if (mDrag.panel == null)
		{
			return;
		}

		Transform panelTrans = mDrag.panel.cachedTransform;
		Vector3 panelLocalPos = panelTrans.localPosition;

		for (int i = 0; i < items.Length; i++)
		{
			// With maxOffset 400, a child whose x plus the panel's x is 100 gets scale 1 - 100 /
			// 400 = 0.75. At 400 or more, scale is zero or below.
			float distance = Mathf.Abs(panelLocalPos.x + items[i].localPosition.x);
			float scale = 1 - (distance / maxOffset);

			// scale never exceeds 1, so modifierVal must be below 1 for any child to stay active;
			// 0.5 keeps children within half of maxOffset.
			if (scale > modifierVal)
			{
				if (itemsGO[i].activeSelf == false)
				{
					itemsGO[i].SetActive(true);
				}
			}
			else if (itemsGO[i].activeSelf)
			{
				itemsGO[i].SetActive(false);
			}

			if (itemsGO[i].activeSelf)
			{
				if (scale > 0)
				{
					// Visible children grow from 1.25: with scaleIncreaseBy 1, a scale of 0.75
					// gives 2.0 and lifts the child by 22.5 on y.
					float finalScale = startingScale.x + (scaleIncreaseBy * scale);
					items[i].localScale = new Vector3(finalScale, finalScale, finalScale);
					items[i].SetLocalPositionY(30f * scale);

					// After a Pop, changed is false, so the next child at scale 2 or more only
					// re-arms it. Pop plays when a child other than centeredIndex reaches that
					// size while armed, and that child becomes centeredIndex.
					if (canPlaySound && finalScale >= 2)
					{
						if (centeredIndex != i && changed)
						{
							SoundManager.PlaySFX("Pop");
							changed = false;
							centeredIndex = i;
						}
						else
							changed = true;
					}
				}
				else
				{
					items[i].localScale = startingScale;
					items[i].SetLocalPositionY(0);
				}
			}

		}
	}

	/// <summary>
	/// Reached by name: ScreenCustomize.Show invokes it 0.7 s after opening, so the centring done while
	/// opening plays no sound.
	/// </summary>
	private void EnablePlaySound()
	{
		canPlaySound = true;
	}
}
