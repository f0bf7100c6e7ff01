/*
 * Plays the frame games end to end. Each test starts a Session with a space-separated build list
 * and a script of input commands, one per line. The tests then check the printed output with
 * Session.InOrder, which needs the parts in order but allows other text between them, and with
 * exact counts. Commands echo back as "> " lines, so the assertions can pin events between two
 * inputs.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The frame games, each started by its frame's animation event.
public class GameTests {
  // The swimmer swims on with the mouse's sideways travel: n swings of 1000 px.
  static string Swings(int n) {
    // Each swing spends 0.2 s in waits, so Swings(6) swims for 1.2 s.
    return string.Concat(Enumerable.Repeat("mouse 1000 0\nwait 0.1\nmouse 0 0\nwait 0.1\n", n));
  }

  // The aim and the knee stand in the middle of the view.
  const string Screen = "mouse 512 384\n";

  /// <summary>
  /// Escaping makes parts like "hit !!!!" or "knee @(66.5" match literally; matches never overlap.
  /// </summary>
  static int Count(string output, string part) { return Regex.Matches(output, Regex.Escape(part)).Count; }

  [Fact]
  public void ShootingHitsUnderTheAimReloadsAndWinsOrTimesOut() {
    // The aim is moved 200 px right of the centre for one shot, which misses ("mist"). A tap
    // fires, and an accelerometer shake reloads, as the order below shows.
    string win = Session.Run("main frame1 shoot frame3",
      Screen + "wait 2\nswipe left\nwait 1.5\n" +
      "button 0\nwait 0.2\nbutton 0\nwait 0.2\nbutton 1\n" +
      "mouse 712 384\nwait 0.5\nbutton 0\nwait 0.2\nbutton 1\nmouse 512 384\nwait 0.5\n" +
      "tap 9 9\nwait 0.2\nbutton 0\nwait 0.2\naccel 0 3 0\nwait 0.1\naccel 0 0 0\nwait 0.5\nbutton 0\nwait 0.7\n" +
      "button 0\nwait 0.2\nbutton 0\nwait 2.3");
    Session.InOrder(win, "On beginShootInteraction", "PlayOneShot: reload",
      "PlayOneShot: shot", "hit !!!!", "PlayOneShot: hit", "> button 0", "PlayOneShot: empty", "PlayOneShot: reload",
      "PlayOneShot: shot", "mist", "PlayOneShot: reload",
      "> tap", "PlayOneShot: shot", "hit !!!!", "> button 0", "PlayOneShot: empty",
      "Shake event processing", "PlayOneShot: reload", "> button 0", "PlayOneShot: empty",
      "> button 0", "hit !!!!", "PlayOneShot: win", "Load frame [3] ,isPreload: False", "Transition: shoot -> frame3");
    // Exactly three hits, with none lost and none extra.
    Assert.Equal(3, Count(win, "hit !!!!"));
    Assert.DoesNotContain("PlayOneShot: fail", win);
    // A shot after the win counts for nothing.
    Assert.Equal(1, Count(win, "PlayOneShot: win"));

    // A second shot while the target still shakes: the target settles where it stood.
    string fail = Session.Run("main frame1 shoot frame3", "wait 2\nswipe left\nwait 1.5\nbutton 0\nbutton 1\nwait 0.04\nbutton 0\nwait 0.5");
    // Find reads the scene that Run leaves running, so the target is checked before the session
    // continues.
    Assert.Equal(new Vector3(0, 0, 10), GameObject.Find("Target").transform.position);
    // Continue keeps the same session; the round times out into GameOver and goes back to frame1.
    fail += Session.Continue("wait 8.5\nshow GameOver\nwait 4.5");
    Session.InOrder(fail, "On beginShootInteraction", "PlayOneShot: fail", "GameOver | UISpringPanel",
      "Transition: shoot -> frame1");
  }

  [Fact]
  public void KneeShotWinsOnTheKneeAndRestartsOnATapAfterAFail() {
    // The first tap at the corner, away from the knee, shoots and fails, and the next tap
    // restarts. button 0 then fires at the centre and wins; the input after the win must change
    // nothing.
    string output = Session.Run("main frame1 knee frame3",
      Screen + "wait 2\nswipe left\nwait 1\nshow knee\ntap 9 9\nwait 2\ntap 9 9\nwait 0.5\n" +
      "button 0\nwait 2.5\nshow knee\nbutton 0\ntap 9 9\nwait 0.5\nshow knee");
    Session.InOrder(output, "beginKneeShotInteraction", "cursor: crosshair", "> tap", "PlayOneShot: shot",
      "Fail @ KneeShotInteraction", "> tap", "PlayOneShot: failTap", "Restart", "beginKneeShotInteraction",
      "> button 0", "Win @ KneeShotInteraction", "PlayOneShot: shot", "PlayOneShot: hit1", "PlayOneShot: hit2",
      "Corutine Stopped", "knee @(66.5");
    // Only the output from the win onward is checked.
    string afterWin = output.Substring(output.IndexOf("Win @"));
    Assert.DoesNotContain("cursor:", afterWin);
    Assert.Equal(1, Count(afterWin, "PlayOneShot: shot"));
    // Both "show knee" commands after the win print the knee at the same place.
    Assert.Equal(2, Count(afterWin, "knee @(66.5"));
  }

  [Fact]
  public void SwimReachingTheHerdWinsTimeOutFailsAndVitalSignsCapture() {
    // capture (VitalSigns): a thin herd at 4, a deep one from 10 to 16; then swim: the herd at 5.
    string output = Session.Run("main frame1 capture swim frame3",
      "mouse 0 0\nwait 2\nswipe left\nwait 0.5\n" + Swings(2) + "wait 2.3\nshow CapturePanel\n" + Swings(2) +
      "wait 2.5\nshow capture-camera\nwait 3\nshow GameOver\n" + Swings(3) + "wait 3\nshow capture-camera\n" +
      "swipe left\nwait 1\n" + Swings(3) + "wait 4");
    // The capture herd is entered and left without a capture, and the game over comes first. The
    // swim frame is then reached and won by swinging into its herd.
    Session.InOrder(output, "Suspicious OnTriggerEnter", "CapturePanel | UISpringPanel", "CaptureBar | UISlider 0.",
      "Suspicious OnTriggerLeave", "> show capture-camera", "> show GameOver", "GameOver | UISpringPanel",
      "Suspicious OnTriggerEnter", "> show capture-camera",
      "> swipe left", "On beginSwimInteraction", "Suspicious OnTriggerEnter", "Win @ SwimInteraction",
      "Transition: swim-camera -> frame3");
    int shown = output.IndexOf("> show capture-camera");
    // What the first "show capture-camera" printed, up to the next wait, has no capture panel.
    Assert.DoesNotContain("CapturePanel", output.Substring(shown, output.IndexOf("> wait", shown) - shown));
    // Game over ends the capture: the herd reached after it captures nothing.
    Assert.DoesNotContain("Capture succesfull", output);
    Assert.DoesNotContain("RestartPanel | UISpringPanel", output);

    // A capture before the game over: the restart panel opens winDelay (2 s) after it.
    string capture = Session.Run("main frame1 capture swim frame3", "mouse 0 0\nwait 2\nswipe left\nwait 0.5\n" + Swings(6) +
      "wait 3\nshow capture-camera\nwait 2\nshow capture-camera\nwait 3\nshow GameOver");
    Session.InOrder(capture, "Capture succesfull", "> show capture-camera", "> wait 2", "RestartPanel | UISpringPanel");
    // The restart panel is absent before the two-second wait.
    Assert.DoesNotContain("RestartPanel", capture.Substring(0, capture.IndexOf("> wait 2")));
    // After a capture, the game over panel never opens.
    Assert.DoesNotContain("GameOver |", capture);

    // Here swim comes after frame3, so it needs two swipes; with no swinging it times out.
    string fail = Session.Run("main frame1 frame3 swim",
      "mouse 0 0\nwait 2\nswipe left\nwait 2\nswipe left\nwait 8.5\nshow GameOver\nwait 5");
    Session.InOrder(fail, "On beginSwimInteraction", "Fail @ SwimInteraction", "GameOver | UISpringPanel",
      "Transition: swim-camera -> frame3");
    // The timeout fails only once.
    Assert.Equal(1, Count(fail, "Fail @"));
    // The failed swim moves on to frame3, never back to frame1.
    Assert.DoesNotContain("Transition: frame3 -> frame1", fail);
  }
}
