/*
 * Lets a drag gesture, or the mouse wheel while an interaction is active, scrub this object's
 * legacy animation at a speed set by each input and then decayed every frame. The two static slots
 * are shared by every instance. The first beginInteraction call fills the first slot; the second
 * fills the second, pauses camera playback and enables both frame objects; later calls are
 * ignored. finishInteraction empties the slots in the same order and resumes playback when it
 * clears the second.
 */
using UnityEngine;

public class InteractionScroll : InteractionBase
{
    private float lastFinger;
    private static FrameObject first = null;
    private static FrameObject second = null;
    private float interactionAnimationSpeed;
    private float interactionAnimationSpeedBase = 1;
    private float interactionAnimationSpeedMin = 1f;
    private float interactionAnimationSpeedMax = 15f;
    private float interactionAnimationSpeedFactor = 0.5f;
    private float interactionAnimationMouseWheelSpeedFactor = 0.005f;
    private float divisionFactor = 1.1f;
    /// <summary>
    /// -1 means no interaction is active, and Update polls the wheel only when it is something
    /// else.
    /// </summary>
    private float interactionId = -1;


    void Update()
    {

        if (interactionId != -1)
        {
            CheckScrollWheel();
        }

        if (interactionAnimationSpeed != 0f)
        {
            // Dividing by 1.1 each frame takes a speed of 15 below 0.01 after 77 frames, at which
            // point it is snapped to zero.
            interactionAnimationSpeed /= divisionFactor;

            if (Mathf.Abs(interactionAnimationSpeed) < 0.01)
            {
                interactionAnimationSpeed = 0.0f;
            }

            animation[animation.clip.name].speed = interactionAnimationSpeed;
        }
    }

    private void enableInteractionAnimation()
    {
        first.Enabled = true;
        second.Enabled = true;
        first.pauseAnimation = true;
        second.pauseAnimation = true;
    }

    private void beginInteraction(float id)
    {
        Debug.Log("On beginInteraction(" + id + ")");
        if (interactionId != id)
        {
            interactionId = id;
        }
        else
        {
            return;
        }

        if (first == null)
        {
            first = GetComponent<FrameObject>();
        }
        else if (second == null)
        {
            second = GetComponent<FrameObject>();
            Pause();
            enableInteractionAnimation();
        }
        else
        {
            Debug.Log("Already beginInteraction(" + id + ")");
            return;
        }

        Debug.Log("On Bind to swipe(" + id + ")");
        // The drag handler is added only when there is an animation with a clip, since OnDrag
        // reads that clip's state.
        if (animation && animation.clip)
        {
            cameraManager.MainCamera.onDrag += OnDrag;
        }
    }

    public void finishInteraction(float id)
    {
        Debug.Log("On finishInteraction(" + id + ")");
        interactionAnimationSpeed = 0;

        cameraManager.MainCamera.onDrag -= OnDrag;

        interactionId = -1;

        if (first != null)
        {
            first = null;
        }
        else if (second != null)
        {
            second = null;
            Contiune();
        }
    }

    void OnDisable()
    {
        // The main camera outlives the frame, so its handler goes with the interaction.
        if (cameraManager && cameraManager.MainCamera)
        {
            cameraManager.MainCamera.onDrag -= OnDrag;
        }
    }

    void OnDrag(DragGesture gesture)
    {
        float delta = gesture.DeltaMove.y;

        float absDelta = Mathf.Abs(delta);
        float sign = -delta / absDelta;

        // Smaller moves give faster playback. Here t is 0.5 / |delta| and Lerp clamps it to 0..1,
        // so a delta of 5 gives t 0.1 and a speed of 1 + 0.1 × 14 = 2.4, while any |delta| up to
        // 0.5 gives the maximum of 15. A positive delta yields a negative speed.
        interactionAnimationSpeed = sign * Mathf.Lerp(
            interactionAnimationSpeedMin,
            interactionAnimationSpeedMax,
            interactionAnimationSpeedBase / absDelta * interactionAnimationSpeedFactor);

        // A zero delta makes sign 0/0, which is NaN and turns the whole product into NaN, so that
        // case is treated as no movement.
        if (float.IsNaN(interactionAnimationSpeed))
        {
            interactionAnimationSpeed = 0;
        }

        // At the clip's start a negative speed is dropped so the clip cannot run backwards past
        // frame 0; a positive speed starts playback.
        if (animation[animation.clip.name].time == 0f)
        {
            if (interactionAnimationSpeed < 0)
            {
                interactionAnimationSpeed = 0;
            }
            else
            {
                animation.Play();

            }
        }
    }
    private void CheckScrollWheel()
    {
        float wheel = Input.GetAxis("Mouse ScrollWheel");
        if (wheel == 0f)
        {
            return;
        }
        float absDelta = Mathf.Abs(wheel);
        float sign = -wheel / absDelta;

        // Same mapping as OnDrag but with a factor of 0.005: a wheel value of 0.1 gives t 0.05 and
        // a speed of 1 + 0.05 × 14 = 1.7.
        interactionAnimationSpeed = sign * Mathf.Lerp(
            interactionAnimationSpeedMin,
            interactionAnimationSpeedMax,
            interactionAnimationSpeedBase / absDelta * interactionAnimationMouseWheelSpeedFactor);

        if (float.IsNaN(interactionAnimationSpeed))
        {
            interactionAnimationSpeed = 0;
        }

        if (animation[animation.clip.name].time == 0f)
        {
            if (interactionAnimationSpeed < 0)
            {
                interactionAnimationSpeed = 0;
            }
            else
            {
                animation.Play();
            }
        }
    }
}
