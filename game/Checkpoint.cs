/*
 * A stop time inside a frame's clip, read by CameraManager.
 */
using System;

[Serializable]
public class Checkpoint {
  public float time;
}
