/*
 * Detects device shakes by subtracting a slowly tracking low-pass average of the accelerometer
 * from each reading. A large enough difference counts as a shake, but at most one shake is acted
 * on per frequency-limit window. A shake is announced by SendMessage to a target object and by the
 * OnShake event.
 */
using UnityEngine;

public class ShakeRecognizer : MonoBehaviour
{
	private const string DefaultEventMessageName="OnShake";
    public string EventMessageName;
    public GameObject EventMessageTarget;
    public float accelerometerUpdateInterval = 1.0f / 60.0f;
    public float lowPassKernelWidthInSeconds = 1.0f;
    public float shakeDetectionThreshold = 2.0f;
    public float shakeDetectionFrequncyLimit = 1f;
    private float lowPassFilterFactor;
    private Vector3 lowPassValue = Vector3.zero;
    private float lastShakeDetectedTime = 0;
    private Vector3 acceleration;
    private Vector3 deltaAcceleration;
    public bool UseSendMessage = true;
    public delegate void VoidDelagate();

    public event VoidDelagate OnShake;


    // Use this for initialization
    void Start()
    {
        // With updates every 1/60 s and a 1 s kernel, each step moves the average 1/60 of the way
        // toward the new reading.
        lowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds;

        // The threshold is squared so it can be compared with sqrMagnitude; the default of 2
        // becomes 4, which matches a deviation of length 2.
        shakeDetectionThreshold *= shakeDetectionThreshold;
        // Seeding the average with the current reading keeps the first frames from counting as a
        // shake.
        lowPassValue = Input.acceleration;

        // With no target or message name set, the message goes to this object as OnShake.
        if (!EventMessageTarget)
            EventMessageTarget = gameObject;
        
        if(string.IsNullOrEmpty(EventMessageName))
            EventMessageName = DefaultEventMessageName;
        
    }

    void FixedUpdate()
    {
        acceleration = Input.acceleration;
        lowPassValue = Vector3.Lerp(lowPassValue, acceleration, lowPassFilterFactor);
        deltaAcceleration = acceleration - lowPassValue;

        if (deltaAcceleration.sqrMagnitude >= shakeDetectionThreshold)
        {
            Debug.Log("Shake event detected at time " + Time.time);
           
            // With the default 1 s limit, a shake within one second of the last processed shake is
            // logged but not acted on.
            if (lastShakeDetectedTime + shakeDetectionFrequncyLimit > Time.time)
                return;

            lastShakeDetectedTime = Time.time;
            Debug.Log("Shake event processing at time " + lastShakeDetectedTime);

            if (UseSendMessage && EventMessageTarget && !string.IsNullOrEmpty(EventMessageName))
                EventMessageTarget.SendMessage(EventMessageName, SendMessageOptions.DontRequireReceiver);

            if (OnShake != null)
                OnShake();
        }
    }
}
