/*
 * A serializable list of checkpoint times for a named frame, with lookups relative to a time and
 * an optional buffer.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class FrameCheckpoints {
  public string frameName;
  public List<Checkpoint> checkpoints;

  /// <summary>
  /// Returns the first checkpoint in list order whose time is strictly after curr+buffor, or null
  /// when there is none.
  /// </summary>
  public Checkpoint getNext(float curr,float buffor=0){
    float time = curr + buffor;
    return checkpoints.Find(delegate(Checkpoint item) {
      return item.time > time;
    });
  }

  public Checkpoint getPrev(float curr,float buffor=0){
    float time = curr - buffor;
    return checkpoints.FindLast(delegate(Checkpoint item) {
      return item.time < time;
    });
  }

  /// <summary>
  /// Like getPrev, but the buffer is added, so a checkpoint just ahead within buffor counts as
  /// current.
  /// </summary>
  public Checkpoint getCurrent(float curr,float buffor=0){
    float time = curr + buffor;
    return checkpoints.FindLast(delegate(Checkpoint item) {
      return item.time < time;
    });
  }
}
