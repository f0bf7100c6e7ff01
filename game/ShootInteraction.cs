/*
 * Runs a shooting round. Beginning a round reloads the clip, hooks a camera swipe handler and
 * schedules Fail after failTime seconds. Each left click goes through OnTapToShoot, where the ammo
 * component decides whether a shot fires. A fired shot shakes the targets and, if the aim is on
 * target, counts a hit; reaching HitsToWin hits wins. Both Win and Fail end the round through
 * Unbind, then move to the next or previous frame after a delay.
 */
using UnityEngine;

public class ShootInteraction : InteractionBase
{
    public ShakeObject shakeTarget;
    public ShakeObject selfShakeTarget;
    public UISpringPanel gameOverPanel;

    public Object onHitEfect;
    public Object onWinEfect;

    public Transform hitEfectSpown;
    public Transform winEfectSpown;

    public Aim aim;
    public Amo amo;

    public AudioClip hitClip;
    public AudioClip winClip;
    public AudioClip failClip;
    public GameObject trailPrefab;

    private TimedTrailRenderer trailRenderer;

    public float failDelay = 4f;
    public float winDelay = 2f;
    public int HitsToWin = 3;
    public float failTime = 60f;

    private int hits;
    private bool roundOver;

    private MainCamera mainCamera;

  

    void Awake()
    {
        // This replaces the inspector value with the ShakeObject on this object, or null if there
        // is none, which the shot code checks.
        selfShakeTarget = GetComponent<ShakeObject>();
        // trailPrefab must be assigned, because its trail renderer is read here.
        trailRenderer = trailPrefab.GetComponent<TimedTrailRenderer>(); 
    }

	// Update is called once per frame
	void Update ()
	{
        

	    if (Input.GetMouseButtonDown(0))
	        ShootOnMousePress();

        if (Input.GetMouseButtonDown(1))
           amo.reload();

        if (Input.GetKeyDown(KeyCode.R))
            amo.reloadAmoClip(false);

    }

    private void ShootOnMousePress()
    {
        // A mouse click is treated as a tap without gesture data, which OnTapToShoot never reads.
        OnTapToShoot(null);
    }

    private void Bind()
    {
        mainCamera = CameraManager.Get.MainCamera;

        if (mainCamera)
        {
            mainCamera.onSwipe += OnSwipeSkip;
        }
    }

    void beginShootInteraction()
    {
        Debug.Log("On beginShootInteraction");
        amo.reloadAmoClip(true);
        roundOver = false;
        Bind() ;
        // This is the only pending Invoke, so the CancelInvoke in Unbind stops it.
        Invoke("Fail", failTime);
    }

    private void Unbind()
    {
        // Cancels the pending Fail, so winning stops the timeout; later shots are ignored.
        CancelInvoke();
        roundOver = true;

        //Checking camera becouse execution by signal
        if (mainCamera)
        {
            mainCamera.onSwipe -= OnSwipeSkip;
        }
    }

    private void OnTapToShoot(TapGesture gesture)
    {
        if (roundOver)
            return;
        // isWin(true) only checks whether the next hit would win, without counting it. With
        // HitsToWin 3 and hits 2, an on-target shot passes true to amo.OnShoot.
        if (amo.OnShoot(aim.isHit() && isWin(true)))
        {
            shakeTarget.Shake();
            if (selfShakeTarget)
                selfShakeTarget.Shake();

            Debug.Log("Bam !!!!");
          
            if(aim.isHit())
            {
                Hit();         
            }
            else
            {
                Debug.Log("mist");
            }
        }
    }

    private bool isWin(bool checkOnly)
    {
        // checkOnly gives hits + 1 and leaves hits unchanged; otherwise hits is incremented. With
        // HitsToWin 3, the third counted hit returns true.
        int hitCount;
        if (checkOnly)
           hitCount = hits + 1;
          else
           hitCount = ++hits;

        return HitsToWin <= hitCount;
    }

    private void OnSwipeSkip(SwipeGesture gesture)
    {
        Debug.Log("OnSwipeSkip@ShootInteraction");
    }

    private void OnCustomGesture(PointCloudGesture gesture)
    {
        Debug.Log("On reloading");
        amo.reload();
    }

    private void Hit()
    {
        Debug.Log("hit !!!!");
        audio.PlayOneShot(hitClip);
        renderEffect(onHitEfect, hitEfectSpown);

        // This call counts the hit, so it runs only for shots that struck the target.
        if (isWin(false))
        {
            Win();
        }
    }

    private void Win()
    {
        Unbind();
        audio.PlayOneShot(winClip);
        renderEffect(onWinEfect, winEfectSpown);
        NextFrame(winDelay);
    }

    void Fail()
    {
        Unbind();
        audio.PlayOneShot(failClip);
        gameOverPanel.expand();
        PreviousFrame(failDelay);
    }

    void renderEffect(Object effectPrefab, Transform spown)
    {
        if (effectPrefab == null)
            return;

        GameObject go = Instantiate(effectPrefab) as GameObject;

        Transform tr = go.transform;
        // The effect sits on the spawn point with an identity local transform and takes the spawn
        // point's layer.
        tr.parent = spown;
        tr.localPosition = Vector3.zero;
        tr.localScale = Vector3.one;
        tr.localRotation = Quaternion.identity;

        go.layer = spown.gameObject.layer;
    }

    void OnFingerUp(FingerUpEvent e)
    {
        trailRenderer.enabled = false; 
    }

    void OnFingerDown(FingerDownEvent e)
    {
        trailRenderer.enabled = true;
    }

    void OnFingerMove(FingerMotionEvent e)
    {
        // Puts the trail under the finger, 1.99 units in front of this object's camera.
        trailPrefab.transform.position = camera.ScreenToWorldPoint(new Vector3(e.Position.x, e.Position.y, 1.99f));
    }

    // Drawing debug info
    public void OnGUI()
    {
        GUILayout.Label(string.Empty);
        GUILayout.Label("HIT #: " + hits);
    }
}
