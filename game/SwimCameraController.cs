/*
 * Moves the camera forward along local z and rocks it in yaw and roll using the sine and cosine of
 * the distance travelled. Awake sets the per-frame delegate to the mouse-driven mode. In that
 * mode, elapsed time and horizontal cursor movement push a target distance forward, and the actual
 * distance eases toward it. Finger motion also adds to the target.
 */
using UnityEngine;
using System.Collections.Generic;

public class SwimCameraController : MonoBehaviour
{
    public List<MonoBehaviour> effectsToDisableOnMobile;
    public List<MonoBehaviour> effectsToEnableOnMobile;
    public Vector3 amplitude = new Vector3(0, 1, 5);
    public Vector3 frequency = new Vector3(0, 0.5f, 1);
    public float swimingSpeed = 1;
    Vector3 rotation;
    Vector3 originPosition;
    float cursorSensivity = 0.001f;
    float swipeSensivity = 0.001f;
    float timeFactor = 0.1f;
    float distanceWent;
    float destinationPos;
    float oldMousePosition;
    float fingerDownPosition;
    float cursorJourney;

    SwimingMove swimingMove;
    void Awake()
    {
        // The camera starts rolled 45 degrees, while Reset sets the rotation to zero.
        rotation = new Vector3(0, 0, 45);
        transform.localEulerAngles = rotation;
        originPosition = transform.localPosition;
        swimingMove = MouseDrivenOscilation;
    }

    /// <summary>
    /// Puts the camera back at the start of its swim.
    /// </summary>
    public void Reset()
    {
        distanceWent = 0;
        destinationPos = 0;
        rotation = new Vector3(0, 0, 0);
        transform.localEulerAngles = rotation;
        transform.localPosition = originPosition;
    }
    void Update()
    {
        swimingMove();
    }

    void OnFingerMove(FingerMotionEvent e)
    {
        Oscilate(e.Position.x);
    }

    void Oscilate(float fingerPosition)
    {
        // This shares the last-x field with the mouse mode, so each delta is measured from
        // whichever input moved last.
        destinationPos += Mathf.Abs(fingerPosition - oldMousePosition) * swipeSensivity;
        oldMousePosition = fingerPosition;
    }
    delegate void SwimingMove();
    void MouseDrivenOscilation()
    {
        float mousePosition = Input.mousePosition.x;
        cursorJourney = Mathf.Abs(mousePosition - oldMousePosition);
        // The target grows by 0.1 per second plus 0.001 per pixel of cursor travel, so a 100-pixel
        // move adds 0.1.
        destinationPos += Time.deltaTime * timeFactor + cursorJourney * cursorSensivity;
        // At speed 1 and 60 fps, about 1/60 of the gap to the target closes each frame, so the
        // distance trails the target smoothly.
        distanceWent = Mathf.Lerp(distanceWent, destinationPos, Time.deltaTime * swimingSpeed);
        // With the default amplitudes, roll swings ±5 degrees and yaw ±1 degree, and pitch is held
        // at 0.
        rotation.z = amplitude.z * Mathf.Sin(frequency.z * distanceWent);
        rotation.y = amplitude.y * Mathf.Cos(frequency.y * distanceWent);
        rotation.x = 0;
        transform.localEulerAngles = rotation;
        // Position is set outright, so x and y stay at 0 and z equals the distance travelled,
        // whatever the origin kept for Reset.
        transform.localPosition = new Vector3(0f, 0f, distanceWent);
        oldMousePosition = mousePosition;
    }

    void SwipeDrivenOscilation()
    {
        destinationPos += Time.deltaTime * timeFactor;
        distanceWent = Mathf.Lerp(distanceWent, destinationPos, Time.deltaTime * swimingSpeed);
        rotation.z = amplitude.z * Mathf.Sin(frequency.z * distanceWent);
        rotation.y = amplitude.y * Mathf.Cos(frequency.y * distanceWent);
        rotation.x = 0;
        transform.localEulerAngles = rotation;
        transform.localPosition = new Vector3(0f, 0f, distanceWent);
    }
}
