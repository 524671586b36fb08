/*
 * Turns horizontal touch swipes into help page changes: a left swipe goes to the next page, a
 * right swipe to the previous one. Each touch's start position is recorded. On release, or while
 * moving if detectSwipeOnlyAfterRelease is false, the movement is checked against SWIPE_THRESHOLD.
 */
using UnityEngine;

public class SwipeHandler : MonoBehaviour
{
    private Vector2 fingerDown;
    private Vector2 fingerUp;
    [SerializeField]
    private HelpScreenHandler_v2 helpScreenHandler;
    private bool detectSwipeOnlyAfterRelease = true;

    public float SWIPE_THRESHOLD = 20f;

    void Update()
    {
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                fingerUp = touch.position;
                fingerDown = touch.position;
            }

            //Detects Swipe while finger is still moving
            if (touch.phase == TouchPhase.Moved)
            {
                if (!detectSwipeOnlyAfterRelease)
                {
                    fingerDown = touch.position;
                    checkSwipe();
                }
            }

            //Detects swipe after finger is released
            if (touch.phase == TouchPhase.Ended)
            {
                fingerDown = touch.position;
                checkSwipe();
            }
        }
    }

    void checkSwipe()
    {
        //Check if Horizontal swipe
        if (horizontalValMove() > SWIPE_THRESHOLD && horizontalValMove() > verticalMove())
        {
            if (fingerDown.x - fingerUp.x > 0)//Right swipe
            {
                OnSwipeRight();
            }
            else if (fingerDown.x - fingerUp.x < 0)//Left swipe
            {
                OnSwipeLeft();
            }
            // The start point moves to the current point, so a continued move isn't counted again.
            fingerUp = fingerDown;
        }
    }

    float verticalMove()
    {
        return Mathf.Abs(fingerDown.y - fingerUp.y);
    }

    float horizontalValMove()
    {
        return Mathf.Abs(fingerDown.x - fingerUp.x);
    }

    void OnSwipeLeft()
    {
        helpScreenHandler.DisplayNextPage();
    }

    void OnSwipeRight()
    {
        helpScreenHandler.DisplayPreviousPage();
    }
}
