/*
 * Runs scripted sessions through frames that hold mini-games and checks the printed log with
 * Session.InOrder, Assert.Contains or Assert.DoesNotContain. Each script starts with Enter, which
 * carries the session from frame1 into the mini-game frame, then feeds that game's input. Some
 * scripts go back to frame1 and add Enter again to check that the game starts over. The Theory
 * reuses one script shape for four scene variants and checks one expected fragment for each.
 */
using Xunit;

// Frames that wait for a swipe, a scroll or a drawn sign.
public class MiniGameTests {
  /// <summary>
  /// Waits for frame1 to finish, swipes left into the next frame, then waits for the transition to
  /// settle.
  /// </summary>
  const string Enter = "wait 2\nswipe left\nwait 1\n";

  [Fact]
  public void SwipeHorizontalWaitsThenResumesOrGoesBack() {
    // The up swipe is logged, yet the animation is still playing half a second later. The right
    // swipe returns to frame1, the second Enter comes back in, and only the left swipe there
    // finishes the animation.
    string output = Session.Run("main frame1 swipe frame3", Enter +
      "swipe up\nwait 0.5\nshow swipe\nswipe right\nwait 1\n" + Enter + "swipe left\nwait 1\nshow swipe");
    Session.InOrder(output, "On swipeHorizontal", "OnSwipeHorizontal@InteractionSwipe:Up",
      "swipe-anim(playing)@0.5x0", "OnSwipeHorizontal@InteractionSwipe:Right", "Transition: swipe -> frame1",
      "On swipeHorizontal", "OnSwipeHorizontal@InteractionSwipe:Left", "onNavigationIndicator prev:True, next:True",
      "swipe-anim@0x1");
    // The swipes the game took did not also move the comic forward.
    Assert.DoesNotContain("Load frame [3] ,isPreload: False", output);
  }

  /// <summary>
  /// Each row gives a scene name, the input sent once inside that scene, and one fragment its log
  /// must contain.
  /// </summary>
  [Theory]
  [InlineData("swipeDirectional", "swipe right\nwait 0.5\nswipe down", "swipeDirectional-anim@0x1")]
  [InlineData("swipeForwardJump", "swipe left", "Transition: swipeForwardJump -> frame3")]
  [InlineData("swipeForwardJumpTap", "tap 1 1", "Transition: swipeForwardJumpTap -> frame1")]
  [InlineData("swipeBackTapForward", "tap 1 1", "swipeBackTapForward-anim@0x1")]
  public void SwipeVariantsGoWhereTheirNamesSay(string scene, string input, string expected) {
    // The scene goes between frame1 and frame2 frame3, so the first left swipe enters it. The
    // closing show prints its state for the anim fragments.
    string output = Session.Run("main frame1 " + scene + " frame2 frame3", Enter + input + "\nwait 2\nshow " + scene);
    // Only presence is checked, not order, so each row needs just one fragment.
    Assert.Contains(expected, output);
  }

  [Fact]
  public void ScrollScrubsBothObjectsUntilBothFinish() {
    // The large negative drag starts the scroll, the small drags scrub it part way, and the wheel
    // and last drag finish it.
    string output = Session.Run("main frame1 scroll frame3", Enter +
      "drag 0 -20\nwait 1\nshow scroll\ndrag 0 0.5\nwait 1\ndrag 0 1\nwait 0.1\nshow scroll\n" +
      "wheel -0.1\nwait 1\nshow scroll\ndrag 0 -0.5\nwait 3\nshow scroll");
    // Both objects bind to the swipe and report finishInteraction separately, and both end at the
    // same state.
    Session.InOrder(output, "On Bind to swipe(1)", "On Bind to swipe(2)",
      "scroll-anim(playing)@0.77x0", "scroll-art-anim(playing)@0.77x0",
      "scroll-anim@0x", "scroll-anim(playing)@0.34x0",
      "On finishInteraction(1)", "On finishInteraction(2)", "scroll-anim@0x1", "scroll-art-anim@0x1");

    // Scrubbed back to the start, the frame is left mid-interaction: drags elsewhere and on re-entry still work.
    output = Session.Run("main frame1 scroll frame3", Enter +
      "drag 0 -20\nwait 1\ndrag 0 1\nwait 0.5\nswipe left\nwait 2\ndrag 0 -20\nswipe right\nwait 3\ndrag 0 -20\nwait 0.5\nshow scroll");
    // The second run drags before and after leaving for frame3 and coming back. Any logged
    // exception fails it.
    Assert.DoesNotContain("Exception", output);
    // Re-entry must still scrub, which the 0.75 fragment after the return transition shows.
    Session.InOrder(output, "Transition: scroll -> frame3", "Transition: frame3 -> scroll", "scroll-anim(playing)@0.75");
  }

  [Fact]
  public void SignShowsErrorOnLiftAndOkOnMatchAndRightSwipeGoesBack() {
    // The first try lifts the finger after a short stroke, so the error appears. A right swipe
    // leaves, Enter returns, and the sign circle command matches.
    string output = Session.Run("main frame1 sign frame3", Enter +
      "finger down 100 100\nfinger move 120 140\nshow SignTrail\nfinger up 120 140\nwait 0.06\nshow SignError\n" +
      "wait 0.06\nshow SignError\nswipe right\nwait 1\n" + Enter +
      "finger down 100 100\nshow SignError\nfinger up 100 100\nsign circle\nwait 0.2\nshow sign\nwait 0.5");
    // Fragments are matched in order, so the error animation must come after the first lift and
    // SignOk after the match.
    Session.InOrder(output, "On drawSign", "SignTrail @(", ",10) | TimedTrailRenderer\n",
      "FrameObject off", "Error-anim(playing)@0.04x1 | FrameObject\n", "Transition: sign -> frame1",
      "On drawSign", "FrameObject off", "On sign math", "SignOk | Renderer | Animation SignOk-anim(playing)@0.2x1 | FrameObject\n",
      "Transition: sign -> frame3");
    // Only the log after the last match is searched, because the failed first try printed
    // SignError earlier.
    Assert.DoesNotContain("SignError", output.Substring(output.LastIndexOf("On sign math")));
  }
}
