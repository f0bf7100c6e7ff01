/*
 * Moves the reader between frames (levels) and between checkpoints inside a frame. A move sets
 * isRevilingFrame and asks FrameBuffer to load the target frame. FrameBuffer.onLoadComplete then
 * looks up the FrameCamera registered for that index and has the MainCamera bind it.
 * onBindComplete activates the bound camera, plays its container from the start or from the last
 * checkpoint, and unloads the other frames. Update watches the frame camera's clip time and pauses
 * at the next checkpoint. Setting LockCurrentFrame raises either the in-progress indicator or the
 * navigation arrows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves the reader between frames (levels) and between the checkpoints inside a frame: a move loads
/// the frame, binds its camera to the main camera, plays its container and drops the frame left.
/// </summary>
public class CameraManager : MonoBehaviour
{
    private static CameraManager instance;

    /// <summary>
    /// Raised when LockCurrentFrame is set to true.
    /// </summary>
    public static event Action onInProgresIndicator;
    /// <summary>
    /// Arguments are whether the back arrow and whether the forward arrow should show.
    /// </summary>
    public static event Action<bool, bool> onNavigationIndicator;

    private MainCamera mainCamera;
    /// <summary>
    /// FrameCameras keyed by their container's frame index; a later registration for the same index
    /// replaces the earlier one.
    /// </summary>
    private Dictionary<int, FrameCamera> cameras = new Dictionary<int, FrameCamera>();
    private FrameCamera frameCamera;
    private FrameContainer container;
    private bool isForward;
    private bool locked;
    /// <summary>
    /// True while paused at a checkpoint inside the current frame.
    /// </summary>
    private bool stopped;
    /// <summary>
    /// Set by play; the first Update with clip time above 0 clears it and looks up the next
    /// checkpoint.
    /// </summary>
    private bool findStop;
    /// <summary>
    /// -1 means no pending stop.
    /// </summary>
    private float stopAt = -1;

    public static CameraManager Get
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject();
                instance = go.AddComponent<CameraManager>();
                go.name = "CameraManager";
                // Main.Get.Register receives the new object.
                Main.Get.Register(go);
            }
            return instance;
        }
    }

    public int CurrentFrameIndex { get; private set; }
    public bool isRevilingFrame { get; private set; }

    public MainCamera MainCamera
    {
        get { return mainCamera; }
    }

    public bool hasMainCamera
    {
        get { return mainCamera != null; }
    }

    public bool Enabled
    {
        get { return this != null && enabled && mainCamera != null; }
    }

    private int FirstFrame
    {
        // One past the initially loaded level; with level 1 loaded first, frame 2 is the first
        // frame.
        get { return LevelManager.Get.getInitLoadedLevel() + 1; }
    }

    private int LastFrame
    {
        get { return FrameBuffer.Get.LevelCount - 1; }
    }

    /// <summary>
    /// Locking raises the in-progress indicator; unlocking raises the navigation arrows.
    /// </summary>
    public bool LockCurrentFrame
    {
        get { return locked; }
        set
        {
            locked = value;
            if (locked)
            {
                if (onInProgresIndicator != null) onInProgresIndicator();
            }
            else if (onNavigationIndicator != null && frameCamera)
            {
                // Back is possible off the first frame or with a checkpoint behind; forward is
                // possible before the last frame or while stopped inside one.
                bool prev = CurrentFrameIndex > FirstFrame || mainCamera.getCheckpoint(container.FrameName, false) != null;
                onNavigationIndicator(prev, CurrentFrameIndex < LastFrame || stopped);
            }
        }
    }

    void Awake()
    {
        if (instance == null) instance = this;
        DontDestroyOnLoad(this);
        CurrentFrameIndex = LevelManager.Get.getInitLoadedLevel();
        FrameBuffer.onLoadComplete += onLoadComplete;
    }

    void OnDestroy()
    {
        FrameBuffer.onLoadComplete -= onLoadComplete;
        if (mainCamera) mainCamera.onBindComplete -= onBindComplete;
        if (container != null) container.onPlayFrameComplete -= onPlayFrameComplete;
    }

    public void Register(MainCamera camera)
    {
        // Unhooks the previous main camera so only one raises onBindComplete here.
        if (mainCamera) mainCamera.onBindComplete -= onBindComplete;
        mainCamera = camera;
        mainCamera.onBindComplete += onBindComplete;
    }

    public void Register(FrameCamera camera)
    {
        cameras[camera.conteiner.FrameIndex] = camera;
    }

    /// <summary>
    /// A swipe (not forced) first plays on to the next checkpoint of a frame stopped inside; forced
    /// moves go straight to the next frame, past a locked one.
    /// </summary>
    public bool NextFrame(bool force = false)
    {
        if (!Enabled || isRevilingFrame || (locked && !force)) return false;
        // Resumes from the paused time (play is called without a reset), so Update finds the
        // following checkpoint.
        if (!force && stopped)
        {
            mainCamera.makeCheckpointTransition(true);
            play(false, 0);
            return true;
        }
        // move always returns true, so the result is false only at the last frame.
        return CurrentFrameIndex < LastFrame && move(CurrentFrameIndex + 1, true);
    }

    public bool PreviousFrame(bool force = false)
    {
        if (!Enabled || isRevilingFrame || (locked && !force)) return false;
        if (!force && frameCamera)
        {
            // A checkpoint behind makes this step back within the frame instead of leaving it.
            Checkpoint c = mainCamera.getCheckpoint(container.FrameName, false);
            if (c != null)
            {
                mainCamera.makeCheckpointTransition(false);
                stop(c.time);
                return true;
            }
        }
        return CurrentFrameIndex > FirstFrame && move(CurrentFrameIndex - 1, false);
    }

    public void GoToFrame(int frameIndex)
    {
        if (Enabled && !isRevilingFrame)
        {
            // Clamps the target; with frames 2..5, a request for 9 goes to 5. A request for the
            // current index counts as forward.
            move(Math.Max(FirstFrame, Math.Min(frameIndex, LastFrame)), frameIndex >= CurrentFrameIndex);
        }
    }

    public void Pause(bool isPause)
    {
        if (container != null) container.pause(isPause);
    }

    public void preloadNext()
    {
        if (!isRevilingFrame && CurrentFrameIndex < LastFrame)
        {
            FrameBuffer.Get.Load(CurrentFrameIndex + 1, true);
        }
    }

    private bool move(int frameIndex, bool forward)
    {
        // Any preload pending from the frame being left is dropped.
        CancelInvoke("preloadNext");
        isRevilingFrame = true;
        findStop = false;
        stopAt = -1;
        isForward = forward;
        CurrentFrameIndex = frameIndex;
        // The false argument marks a real load rather than a preload.
        FrameBuffer.Get.Load(frameIndex, false);
        return true;
    }

    private void onLoadComplete(int frameIndex)
    {
        // Loads finished while no move is pending, such as preloads, are ignored.
        if (!isRevilingFrame) return;
        FrameCamera camera;
        if (!cameras.TryGetValue(frameIndex, out camera) || !camera)
        {
            Debug.LogError("No FrameCamera in frame " + frameIndex);
            // Clears the move flag so navigation is not blocked after a failed lookup.
            isRevilingFrame = false;
            return;
        }
        mainCamera.BindCamera(camera, isForward);
    }

    /// <summary>
    /// Forward the frame plays from its start, backward from its last checkpoint.
    /// </summary>
    private void onBindComplete()
    {
        // Unhooks the old container first, so completions from the frame being left no longer
        // unlock.
        if (container != null) container.onPlayFrameComplete -= onPlayFrameComplete;
        frameCamera = mainCamera.getBindedCamera();
        frameCamera.Activate();
        container = frameCamera.conteiner;
        container.onPlayFrameComplete += onPlayFrameComplete;

        Checkpoint last = isForward ? null : mainCamera.getLastCheckpoint(container.FrameName);
        play(true, last != null ? last.time : 0);

        // Unload runs only after the new frame is bound and playing.
        FrameBuffer.Get.Unload();
        isRevilingFrame = false;
        // From a checkpoint at or past the clip's end nothing plays, so no completion would come.
        if (last != null && last.time >= frameCamera.getAnimationLength()) onPlayFrameComplete();
        if (frameCamera.isPreloadNext) Invoke("preloadNext", frameCamera.preloadNextTime);
    }

    private void play(bool fromTime, float time)
    {
        if (fromTime) container.resetAnimation(time);
        container.Enabled = true;
        stopped = false;
        findStop = true;
        stopAt = -1;
        // Locking raises the in-progress indicator for the duration of the play.
        LockCurrentFrame = true;
    }

    private void stop(float time)
    {
        stopAt = -1;
        // Pauses the container and rewinds the camera's clip to the same time, so Update reads the
        // stop time.
        container.pause(true, time);
        frameCamera.resetAnimation(time);
        stopped = true;
        LockCurrentFrame = false;
    }

    private void onPlayFrameComplete()
    {
        // Completions arriving mid-move are ignored.
        if (isRevilingFrame) return;
        findStop = false;
        stopAt = -1;
        // A frame flagged disableUnlockOnPlayFrameComplete stays locked after its clip ends.
        if (!frameCamera.disableUnlockOnPlayFrameComplete) LockCurrentFrame = false;
    }

    /// <summary>
    /// The camera's clip times the frame: once it runs, the next checkpoint ahead is where it stops.
    /// </summary>
    void Update()
    {
        if (isRevilingFrame || !frameCamera) return;
        float time = frameCamera.getAnimationTime();
        // For frame2 played from 0, once its time passes 0 the next checkpoint ahead, 1 s, becomes
        // stopAt, and at time ≥ 1 the frame stops there.
        if (findStop && time > 0)
        {
            findStop = false;
            Checkpoint c = mainCamera.getCheckpoint(container.FrameName, true);
            if (c != null) stopAt = c.time;
        }
        if (stopAt >= 0 && time >= stopAt) stop(stopAt);
    }
}
