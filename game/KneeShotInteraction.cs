/*
 * Runs a knee-shot scene. Enabling the object replays its background, trigger and slow-motion
 * animations. Beginning the interaction hooks the camera's tap and swipe events and sets a
 * centered cursor. A knee hit, reported by a click on the trigger, plays the shot and hit sounds
 * and glides this object toward a fixed point, where input is unhooked. The isWin and isFail flags
 * gate taps: after a fail the next tap restarts the scene, and after a win taps are ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KneeShotInteraction : InteractionBase
{
    private bool isWin;
    private bool isFail;

    private bool isBind;

    public Texture2D cursorTexture;

    private float winDelay = 2f;
    private float failDelay = 2f;

    public Animation redBackground;
    public Animation deadScreen;
    public Animation trigger;
    public Animation triggerText;
    private Animation slowMotion;

    public AudioClip shotClip;
    public List<AudioClip> hitClips;
    public AudioClip failTapClip;

    private MainCamera mainCamera;

    private CursorMode cursorMode;
    private Vector3 destination = new Vector3(67, 0, -21);
    private float speed = 3f;
    void OnEnable()
    {

        // Restart uses the slow-motion Animation, so it has to be fetched before Restart runs.
        slowMotion = GetComponent<Animation>();
        Restart();
    }

    void OnDisable()
    {
        Debug.Log("On Disable " );
        // Restarting rewinds the animations, and Unbind removes the camera handlers and resets the
        // cursor.
        Restart();
        Unbind();
    }

    void beginKneeShotInteraction()
    {
        Debug.Log("beginKneeShotInteraction @ KneeShotInteraction");
        // The isBind guard stops the handlers from being added a second time when the interaction
        // begins again.
        if (!isBind)
        {
            Bind();
        }
    }

    void failKneeShotInteraction()
    {
        Debug.Log("Fail @ KneeShotInteraction");
        isFail = true;
    }

    public void OnKneeHit()
    {
        // Only the first hit counts, and no hit counts after a fail.
        if (isFail || isWin)
        {
            return;
        }

        slowMotion.Stop();
        redBackground.Stop();
        deadScreen.Stop();
        isWin = true;
        Win();
    }

    private void Bind()
    {
        mainCamera = CameraManager.Get.MainCamera;
        isBind = true;

        if (mainCamera)
        {
            mainCamera.onTap += OnTapToShoot;
            mainCamera.onSwipe += OnSwipe;
        }

        // The hotspot is the texture center, so a 64×64 cursor clicks at (32, 32).
        Cursor.SetCursor(cursorTexture, new Vector2(cursorTexture.width / 2, cursorTexture.height / 2),
            cursorMode);
    }

    private void Unbind()
    {
        isBind = false;
        Cursor.SetCursor(null, Vector2.zero, cursorMode);
        if (mainCamera)
        {
            mainCamera.onTap -= OnTapToShoot;
            mainCamera.onSwipe -= OnSwipe;
        }
    }

    private void Win()
    {

        Debug.Log("Win @ KneeShotInteraction");
        isWin = true;
        audio.PlayOneShot(shotClip);
        // Every hit clip plays at the same moment, layered over the shot sound.
        foreach (var clip in hitClips)
        {
            audio.PlayOneShot(clip);
        }

        Cursor.SetCursor(null, Vector2.zero, cursorMode);

        StartCoroutine("MoveCamera");
    }

    IEnumerator MoveCamera()
    {
        while (true)
        {
            // At 60 fps, speed 3 moves the object 3/60, or 5%, of the remaining gap each frame, so
            // it slows as it nears the destination.
            transform.position = Vector3.Lerp(transform.position, destination, speed * Time.deltaTime);
            // Lerp only approaches the target, so the move ends once x is within 0.5 of the
            // destination's x.
            if (transform.position.x >= destination.x - 0.5f)
            {
                Debug.Log(" Corutine Stopped ");
                 Unbind();        
                 StopCoroutine("MoveCamera");
            }
            yield return null;
        }
    }

    private void OnTapToShoot(TapGesture gesture)
    {
        Debug.Log("OnTapToShoot @ KneeShotInteraction");
        // After a fail, a tap plays the fail sound and restarts the scene instead of shooting.
        if (isFail)
        {
            audio.PlayOneShot(failTapClip);
            Restart();
            return;
        }

        if (isWin)
        {
            return;
        }

        audio.PlayOneShot(shotClip);

    }

    private void OnSwipe(SwipeGesture gesture)
    {
        Debug.Log("On SwipeSwip @ KneeShotInteraction" + gesture.Direction);
    }

    private void Restart()
    {
        Debug.Log("Restart");
        isWin = false;
        isFail = false;
        slowMotion.Stop();
        deadScreen.Play();
        redBackground.Play();
        trigger.Play();
        triggerText.Play();
        slowMotion.Play();
    }
}
