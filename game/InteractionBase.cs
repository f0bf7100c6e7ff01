/*
 * Wraps the shared camera manager's playback controls (pause, resume, single steps, jumps and
 * delayed steps) for the interaction components that derive from this class. The frame buffer and
 * camera manager references come from their singletons in Start, so none of these helpers can be
 * used before then. Every pause, resume, step and jump helper does nothing while the camera
 * manager is not enabled.
 */
using System.Collections;
using UnityEngine;

public abstract class InteractionBase : MonoBehaviour
{ 
    protected FrameBuffer frameBuffer;
    protected CameraManager cameraManager;

    protected void Pause()
    {
        if (!cameraManager.Enabled)
        {
            return;
        }
        cameraManager.Pause(true);
    }

    protected void Contiune()
    {
        Contiune(false, true);
    }

    protected void Contiune(bool reverse)
    {
        Contiune(reverse, true);
    }

    /// <summary>
    /// With reverse set this steps one frame back rather than unpausing, so Contiune(true) behaves
    /// like PreviousFrame().
    /// </summary>
    protected void Contiune(bool reverse, bool unbine)
    {
        if (!cameraManager.Enabled)
        {
            return;
        }
        if (reverse)
        {
            cameraManager.PreviousFrame(true);
        }
        else
        {
            cameraManager.Pause(false);
        }
    }



    protected void NextFrame()
    {
        if (!cameraManager.Enabled)
        {
            return;
        }
        cameraManager.NextFrame(true);
    }

    protected void PreviousFrame()
    {
        if (!cameraManager.Enabled)
        {
            return;
        }
        cameraManager.PreviousFrame(true);
    }


    protected void GoToFrame(int goToFrame)
    {
        if (!cameraManager.Enabled)
        {
            return;
        }
        cameraManager.GoToFrame(goToFrame);
    }

    /// <summary>
    /// The enabled check runs when the delay ends, not now, and the step is lost if this object is
    /// deactivated or destroyed before then.
    /// </summary>
    protected void NextFrame(float delay)
    {
        StartCoroutine(WaitAndNextFrame(delay));
    }

    protected void PreviousFrame(float delay)
    {
        StartCoroutine(WaitAndPreviousFrame(delay));
    }

    private IEnumerator WaitAndNextFrame(float delay)
    {
        yield return new WaitForSeconds(delay);
        NextFrame();
    }

    private IEnumerator WaitAndPreviousFrame(float delay)
    {
        yield return new WaitForSeconds(delay);
        PreviousFrame();
    }

    void Start()
    {
        frameBuffer = FrameBuffer.Get;
        cameraManager = CameraManager.Get;
    }
    public void unLockFrame()
    {
        cameraManager.LockCurrentFrame = false;
    }

}
