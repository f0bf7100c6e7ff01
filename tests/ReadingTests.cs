/*
 * Runs reading sessions from boot onward: the loader hands over to main, swipes move between
 * frames and their checkpoints, an animation event jumps to another frame, and a runTest option
 * walks the comic by itself. The build list string sets the frame order, so the same frames are
 * reused in different sequences. Each test asserts log fragments in order, and some also check the
 * scene after the run.
 */
using UnityEngine;
using Xunit;

// Boot, reading a comic, the test run.
public class ReadingTests {
  [Fact]
  public void BootShowsProgressLoadsMainThenRemovesTheLoader() {
    // Showing the loader at 1.3 s catches its progress sprite before the loader is destroyed.
    string output = Session.Run("loader main frame1", "wait 1.3\nshow Loader\nwait 2");
    Session.InOrder(output, "Loaded level 0 loader", "Loading level main: 0.3", "Loaded level 1 main",
      "Black-Open(playing)", "Progress | UISprite  fill=1", "Destroyed Loader");
    Assert.Null(GameObject.Find("Loader"));
    Assert.NotNull(GameObject.Find("Main Camera"));
  }

  [Fact]
  public void SwipesMoveBetweenFramesAndCheckpoints() {
    // Several left swipes go into frame2 because it stops at checkpoints. Each swipe advances it
    // to the next one before frame3 is reached.
    string output = Session.Run("main frame1 frame2 frame3",
      "wait 0.5\nswipe left\nwait 2\nswipe left\nwait 2\nswipe left\nwait 1\nswipe left\nwait 1\nswipe left\nwait 2.5\n" +
      "swipe right\nwait 2\nswipe right\nwait 1\nswipe right\nwait 1\nswipe right\nwait 2");
    // In frame2@a =>b, the playhead moves between checkpoint times. Backward, the same checkpoints
    // are passed in reverse.
    Session.InOrder(output,
      "Load frame [1] ,isPreload: False", "onInProgresIndicator",
      "OnSwipe: Left", "Load frame [2] ,isPreload: True",
      "onNavigationIndicator prev:False, next:True",
      "OnSwipe: Left", "Load frame [2] ,isPreload: False", "Transition: frame1 -> frame2", "UnloadFrame frame1",
      "frame2@0.02 =>1", "onNavigationIndicator prev:True, next:True",
      "OnSwipe: Left", "Transition: frame2 -> frame2", "frame2@1 =>1.25", "onNavigationIndicator prev:True, next:True",
      "OnSwipe: Left", "Transition: frame2 -> frame2", "onNavigationIndicator prev:True, next:True",
      "OnSwipe: Left", "Transition: frame2 -> frame3", "onNavigationIndicator prev:True, next:False",
      // Backward, frame2 plays on from its last checkpoint and unlocks; right swipes step back through it.
      "OnSwipe: Right", "Transition: frame3 -> frame2", "onNavigationIndicator prev:True, next:True",
      "OnSwipe: Right", "frame2@1.5 =>1.25", "Transition: frame2 -> frame2",
      "OnSwipe: Right", "frame2@1.25 =>1", "Transition: frame2 -> frame2",
      "OnSwipe: Right", "Load frame [1] ,isPreload: False", "Transition: frame2 -> frame1");
    // The first swipe came while frame1 played: it was refused.
    Assert.DoesNotContain("Load frame [2] ,isPreload: False", output.Substring(0, output.IndexOf("onNavigationIndicator")));

    // frame3's last checkpoint is its clip's end: entered backward there, it unlocks at once.
    output = Session.Run("main frame1 frame3 frame2", "wait 2\nswipe left\nwait 2\nswipe left\nwait 1.5\nswipe right\nwait 1\nswipe right\nwait 1");
    // Here frame3 comes before frame2, so the right swipes run from frame2 back through frame3 to
    // frame1.
    Session.InOrder(output, "Transition: frame2 -> frame3", "frame3@2.5 =>1.5", "onNavigationIndicator", "OnSwipe: Right", "Transition: frame3 -> frame1");
  }

  [Fact]
  public void AnAnimationEventJumpsToTheFrameItNames() {
    // The third left swipe reaches jump, whose animation event loads frame1 without any further
    // swipe.
    string output = Session.Run("main frame1 frame2 jump", "wait 2\nswipe left\nwait 1.2\nswipe left\nwait 0.5\nswipe left\nwait 3\nswipe left\nwait 2");
    Session.InOrder(output, "Transition: frame2 -> jump", "Load frame [1] ,isPreload: False", "Transition: jump -> frame1");
  }

  [Fact]
  public void TestRunWalksEveryFrameForwardAndBack() {
    // The runTest option asks for two iterations, and the 30 s wait leaves room for both passes.
    string output = Session.Run("main frame1 frame2 frame3", "wait 30",
      new System.Collections.Generic.Dictionary<string, string> { { "runTest", "2" } });
    // The last frame loads before the first one again, then the run reports its final iteration.
    Session.InOrder(output, "Load frame [3] ,isPreload: False", "Load frame [1] ,isPreload: False", "Test DONE afert iteration 2");
  }
}
