/*
 * Turns swipes and WASD keys into GameManager.Move calls. GameManager switches this component's
 * enabled flag. The swipe handler is attached in OnEnable and removed in OnDisable, and Update is
 * skipped while the component is disabled, so both kinds of input only count while it is enabled.
 * Only one swipe counts per press: a mouse button-down sets canSwipe and the first swipe clears
 * it.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    private static InputManager instance;

    private float xMinSwipePercent = 0.35f;
    private float yMinSwipePercent = 0.15f;
    private float yMaxSwipePercent = 0.88f;

    private float xMinSwipe;
    private float yMinSwipe;
    private float yMaxSwipe;

    private bool canSwipe = true;
    
    public static InputManager Instance
    {
        get
        {
            if(instance == null)
            {
                instance = GameObject.FindObjectOfType<InputManager>();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;

        xMinSwipe = xMinSwipePercent * Screen.width;
        yMinSwipe = yMinSwipePercent * Screen.height;
        yMaxSwipe = yMaxSwipePercent * Screen.height;
    }

    void OnEnable()
    {
        IT_Gesture.onSwipeEndE += OnSwipe;
    }

    void OnDisable()
    {
        IT_Gesture.onSwipeEndE -= OnSwipe;
    }

    private void OnSwipe(SwipeInfo sw)
    {
        // Ignores swipes that start with y under 15% of the screen height and x under 35% of the
        // width, or with y above 88% of the height.
        if ((sw.startPoint.y < yMinSwipe && sw.startPoint.x < xMinSwipe) || sw.startPoint.y > yMaxSwipe)
            return;

        if (canSwipe)
        {
            if (Vector3.Distance(sw.startPoint, sw.endPoint) >= 10)
            {
                GameManager.Instance.Move(Direction(sw.angle));
            }
            canSwipe = false;
        }
    }

    /// <summary>
    /// Angle in degrees, with 0 meaning right and 90 meaning up. The 20° gaps between sectors give
    /// an empty direction, which Move ignores; an angle of 40 moves nothing.
    /// </summary>
    string Direction(float angle)
    {
        string dir = string.Empty;

        if (angle > 55 && angle < 125)
        {
            dir = VSDefine.UP;
        }
        else if (angle > 145 && angle < 215)
        {
            dir = VSDefine.LEFT;
        }
        else if (angle > 235 && angle < 305)
        {
            dir = VSDefine.DOWN;
        }
        else if (angle > 325 || angle < 35)
        {
            dir = VSDefine.RIGHT;
        }
        return dir;
    }

    void Update()
    {
        if(Input.GetKeyDown("a"))
        {
            GameManager.Instance.Move(VSDefine.LEFT);
        }

        if (Input.GetKeyDown("s"))
        {
            GameManager.Instance.Move(VSDefine.DOWN);
        }

        if (Input.GetKeyDown("d"))
        {
            GameManager.Instance.Move(VSDefine.RIGHT);
        }

        if (Input.GetKeyDown("w"))
        {
            GameManager.Instance.Move(VSDefine.UP);
        }

        if (Input.GetMouseButtonDown(0))
        {
            canSwipe = true;
        }
    }
}
