/*
 * Arms a one-shot wait for a gesture on the main camera: each public method pauses the frame and
 * adds a handler to the camera's onSwipe event, and some also add one to onTap. When a gesture
 * matches, its handler removes itself and any paired handler, then calls Contiune or GoToFrame.
 * The fields hold the arming call's parameters until a handler reads them. Arming twice before a
 * gesture adds the same handler twice, and each trigger removes only one copy.
 */
using UnityEngine;

/// <summary>
/// Pauses the frame and waits for a swipe or tap; every handler unsubscribes itself once triggered
/// so it fires once.
/// </summary>
public class InteractionSwipe : InteractionBase
{
    /// <summary>
    /// Set only by swipeDirectional and read only by OnSwipeDirectional; a later swipeDirectional
    /// call overwrites the mask.
    /// </summary>
    private FingerGestures.SwipeDirection direction;
    /// <summary>
    /// Stored by swipeHorizontalWithJump for OnSwipeHorizontalWithJump; rearming overwrites it.
    /// </summary>
    private int goToFrameIndex;
    /// <summary>
    /// Read by both the jump swipe handler and OnTapWithJupm, so it fixes the swipe roles and the
    /// tap's Contiune argument together.
    /// </summary>
    private bool forwardJump;

    /// <summary>
    /// Private legacy entry point that falls back to the plain horizontal mode.
    /// </summary>
    private void beginInteraction()
    {
        Debug.LogWarning("beginInteraction - depricated, use swipeHorizontal or swipeDirectional");
        swipeHorizontal();
    }

    public void swipeHorizontal()
    {
        Debug.Log("On swipeHorizontal");
        cameraManager.MainCamera.onSwipe += OnSwipeHorizontal;
        Pause();
    }

    public void swipeVertical()
    {
        Debug.Log("On swipeVertical");
        cameraManager.MainCamera.onSwipe += OnSwipeVertical;
        Pause();
    }

    public void swipeDirectional(FingerGestures.SwipeDirection direction)
    {
        Debug.Log("On swipeDirectional(" + direction + ")");
        // A bitmask: any overlap with the swipe direction triggers.
        this.direction = direction;
        cameraManager.MainCamera.onSwipe += OnSwipeDirectional;
        Pause();
    }

    /// <summary>
    /// These four wrappers only choose the flags: Forward or Reversed sets forwardJump, and WithTab
    /// sets tapToContinue.
    /// </summary>
    public void swipeHorizontalForwardJump(int goToFrameIndex)
    {
        swipeHorizontalWithJump(goToFrameIndex, true, false);
    }

    public void swipeHorizontalReversedJump(int goToFrameIndex)
    {
        swipeHorizontalWithJump(goToFrameIndex, false, false);
    }

    public void swipeHorizontalForwardJumpWithTab(int goToFrameIndex)
    {
        swipeHorizontalWithJump(goToFrameIndex, true, true);
    }

    public void swipeHorizontalReversedJumpWithTab(int goToFrameIndex)
    {
        swipeHorizontalWithJump(goToFrameIndex, false, true);
    }

    /// <summary>
    /// A rightward swipe calls Contiune(true) and a tap calls Contiune(false); whichever fires
    /// first removes both handlers.
    /// </summary>
    public void swipeBackwardsHorizontalOnTapForward()
    {
        Debug.Log("On swipeBackwardsHorizontalOnTapForward()");
        cameraManager.MainCamera.onSwipe += OnSwipeHorizontalBackward;
        cameraManager.MainCamera.onTap += OnTapForward;
        Pause();
    }

    /// <summary>
    /// Left swipe with forwardJump jumps to the index, right steps back; without forwardJump the
    /// roles swap.
    /// </summary>
    public void swipeHorizontalWithJump(int goToFrameIndex, bool forwardJump, bool tapToContinue)
    {
        Debug.Log(string.Format("On swipeHorizontalWithJump(index:{0},forwardJump:{1},tapToContinue:{2})", goToFrameIndex, forwardJump, tapToContinue));
        this.goToFrameIndex = goToFrameIndex;
        this.forwardJump = forwardJump;
        cameraManager.MainCamera.onSwipe += OnSwipeHorizontalWithJump;
        if (tapToContinue)
        {
            cameraManager.MainCamera.onTap += OnTapWithJupm;
        }

        Pause();
    }

    private void OnSwipeHorizontal(SwipeGesture gesture)
    {

        Debug.Log("OnSwipeHorizontal@InteractionSwipe:" + gesture.Direction);
        FingerGestures.SwipeDirection left = FingerGestures.SwipeDirection.Left | FingerGestures.SwipeDirection.UpperLeftDiagonal | FingerGestures.SwipeDirection.LowerLeftDiagonal;
        FingerGestures.SwipeDirection right = FingerGestures.SwipeDirection.Right | FingerGestures.SwipeDirection.UpperRightDiagonal | FingerGestures.SwipeDirection.LowerRightDiagonal;

        FingerGestures.SwipeDirection horizontal = left | right;
        // A purely vertical swipe has no overlap with this mask, so the handler stays subscribed
        // and the frame stays paused.
        if ((gesture.Direction & horizontal) != 0)
        {
            cameraManager.MainCamera.onSwipe -= OnSwipeHorizontal;
            // A swipe matching both masks runs both branches.
            if ((gesture.Direction & left) != 0)
            {
                Contiune(false);
            }
            if ((gesture.Direction & right) != 0)
            {
                Contiune(true);
            }
        }
    }

    private void OnSwipeVertical(SwipeGesture gesture)
    {

        Debug.Log("OnSwipeVertical@InteractionSwipe:" + gesture.Direction);
        // Both lower diagonals count as down and both upper diagonals as up; for example,
        // LowerRightDiagonal calls Contiune(false).
        FingerGestures.SwipeDirection down = FingerGestures.SwipeDirection.Down | FingerGestures.SwipeDirection.LowerRightDiagonal | FingerGestures.SwipeDirection.LowerLeftDiagonal;
        FingerGestures.SwipeDirection up = FingerGestures.SwipeDirection.Up | FingerGestures.SwipeDirection.UpperLeftDiagonal | FingerGestures.SwipeDirection.UpperRightDiagonal;

        FingerGestures.SwipeDirection vertical = down | up;
        // A left or right swipe misses both masks and leaves this handler waiting.
        if ((gesture.Direction & vertical) != 0)
        {
            cameraManager.MainCamera.onSwipe -= OnSwipeVertical;
            if ((gesture.Direction & down) != 0)
            {
                Contiune(false);
            }

            if ((gesture.Direction & up) != 0)
            {
                Contiune(true);
            }
        }
    }


    private void OnSwipeHorizontalWithJump(SwipeGesture gesture)
    {
        Debug.Log("OnSwipeHorizontalWithJump@InteractionSwipe:" + gesture.Direction);
        FingerGestures.SwipeDirection left = FingerGestures.SwipeDirection.Left | FingerGestures.SwipeDirection.UpperLeftDiagonal | FingerGestures.SwipeDirection.LowerLeftDiagonal;
        FingerGestures.SwipeDirection right = FingerGestures.SwipeDirection.Right | FingerGestures.SwipeDirection.UpperRightDiagonal | FingerGestures.SwipeDirection.LowerRightDiagonal;

        FingerGestures.SwipeDirection horizontal = left | right;
        if ((gesture.Direction & horizontal) != 0)
        {
            cameraManager.MainCamera.onSwipe -= OnSwipeHorizontalWithJump;
            // This also runs when no tap handler was added; removing a delegate that is not in the
            // list leaves the event unchanged.
            cameraManager.MainCamera.onTap -= OnTapWithJupm;
            if ((gesture.Direction & left) != 0)
            {
                // Example with forwardJump true: Left calls GoToFrame(goToFrameIndex), Right calls
                // Contiune(true); with it false, Left gives Contiune(false) and Right jumps.
                if (forwardJump)
                {
                    GoToFrame(goToFrameIndex);
                }
                else
                {
                    Contiune(false);
                }
            }
            if ((gesture.Direction & right) != 0)
            {
                if (forwardJump)
                {
                    Contiune(true);
                }
                else
                {
                    GoToFrame(goToFrameIndex);
                }
            }
        }
    }

    private void OnSwipeDirectional(SwipeGesture gesture)
    {
        Debug.Log("OnSwipeDirectional@InteractionSwipe:" + gesture.Direction);
        // For example, a mask of Up | Down ignores a Left swipe, and the frame stays paused.
        if ((gesture.Direction & direction) != 0)
        {
            cameraManager.MainCamera.onSwipe -= OnSwipeDirectional;
            // Calls the parameterless Contiune, unlike the other handlers, which pass a direction.
            Contiune();
        }
    }

    private void OnTapWithJupm(TapGesture gesture)
    {
        Debug.Log("OnTap@InteractionSwipe");
        // The tap also removes the swipe handler, so a later swipe cannot jump after the tap has
        // continued.
        cameraManager.MainCamera.onSwipe -= OnSwipeHorizontalWithJump;
        cameraManager.MainCamera.onTap -= OnTapWithJupm;
        // A tap continues in the non-jump direction: forward when jump is reversed, back when jump
        // is forward.
        Contiune(forwardJump);
    }


    private void OnTapForward(TapGesture gesture)
    {
        Debug.Log("OnTapFarward@InteractionSwipe");
        cameraManager.MainCamera.onSwipe -= OnSwipeHorizontalBackward;
        cameraManager.MainCamera.onTap -= OnTapForward;
        // The backward swipe handler was removed above, so only this call moves on.
        Contiune(false);
    }

    private void OnSwipeHorizontalBackward(SwipeGesture gesture)
    {
        Debug.Log("OnSwipeHorizontalBackward@InteractionSwipe:" + gesture.Direction);
        // The rightward directions step back.
        FingerGestures.SwipeDirection right = FingerGestures.SwipeDirection.Right | FingerGestures.SwipeDirection.UpperRightDiagonal | FingerGestures.SwipeDirection.LowerRightDiagonal;

        // A left swipe is ignored here; both handlers stay armed.
        if ((gesture.Direction & right) != 0)
        {
            cameraManager.MainCamera.onSwipe -= OnSwipeHorizontalBackward;
            cameraManager.MainCamera.onTap -= OnTapForward;
            Contiune(true);
        }
    }
}
