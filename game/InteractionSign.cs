/*
 * Runs a draw-a-sign step. drawSign pauses playback and listens for a back swipe, finger events
 * move and toggle a trail, and a recognised point-cloud gesture reveals the ok frame object,
 * destroys the error one and advances a frame after contineDelay seconds. Lifting a finger
 * schedules the error display 0.1 s later, so a gesture recognised within that window cancels it.
 */
using UnityEngine;
public class InteractionSign : InteractionBase
{

    public float contineDelay = 0.6f;
    public FrameObject ok;
    public FrameObject error;
    public GameObject trailPrefab;

    TimedTrailRenderer trailRenderer;
    protected void Awake()
    {

        trailRenderer = trailPrefab.GetComponent<TimedTrailRenderer>();

        //default hide
        if (ok)
            ok.resetAnimation(0, false);
        if (error)
            error.resetAnimation(0, false);
    }

    private void OnSwipeBack(SwipeGesture gesture)
    {
        // Any swipe with a rightward component counts, and the handler removes itself, so it fires
        // at most once per drawSign.
        if ((gesture.Direction & (FingerGestures.SwipeDirection.Right | FingerGestures.SwipeDirection.UpperRightDiagonal | FingerGestures.SwipeDirection.LowerRightDiagonal)) != 0)
        {
            cameraManager.MainCamera.onSwipe -= OnSwipeBack;
            // Invoke and CancelInvoke find the method by this string, so renaming showError breaks
            // both.
            CancelInvoke("showError");
            Contiune(true);
        }
    }


    private void beginInteraction()
    {
        Debug.LogWarning("beginInteraction - depricated, use drawSign");
        drawSign();
    }
    public void drawSign()
    {
        Debug.Log("On drawSign");
        cameraManager.MainCamera.onSwipe += OnSwipeBack;
        Pause();

        if (ok)
            ok.resetAnimation(0, false);

        if (error)
            error.resetAnimation(0, false);
    }

    private void OnCustomGesture(PointCloudGesture gesture)
    {
        Debug.Log("On sign math");
        cameraManager.MainCamera.onSwipe -= OnSwipeBack;
        CancelInvoke("showError");

        if (ok)
            ok.Enabled = true;

        if (error)
            Destroy(error.gameObject);

        NextFrame(contineDelay);
    }

    private void OnFingerUp(FingerUpEvent e)
    {

        Invoke("showError", 0.1f);
        trailRenderer.enabled = false;
    }

    private void OnFingerDown(FingerDownEvent e)
    {
        hideError();
        trailRenderer.enabled = true;

    }
    private void OnFingerMove(FingerMotionEvent e)
    {

        // Places the trail under the finger, 10 world units in front of the camera on this object.
        trailPrefab.transform.position =
            gameObject.camera.ScreenToWorldPoint(new Vector3(e.Position.x, e.Position.y, 10));
    }
    private void showError()
    {
        if (error)
            error.Enabled = true;
    }

    private void hideError()
    {
        if (error)
        {
            error.Enabled = false;
            error.resetAnimation(0, false);
        }
    }
}
