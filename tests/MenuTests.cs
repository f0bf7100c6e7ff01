/*
 * Checks the drop-down menu by splitting a session's output at each show and testing which panels
 * each piece lists. This covers content, the player and a phone-sized screen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The drop-down menu while reading.
public class MenuTests {
  [Fact]
  public void TapsToggleTheMenuSwipesCollapseItAndUiHitsLeaveIt() {
    string output = Session.Run("main frame1",
      "wait 0.5\ntap 10 10\nwait 0.5\nshow Menu\ntap 512 384\nwait 0.5\nshow Menu\nswipe left\nwait 0.5\nshow Menu\ntap 10 10\nwait 0.5\nshow Menu\n" +
      "tap 10 10\nwait 0.5\nshow Menu\nclick HubButton\nwait 2\ntap 10 10\nwait 0.5\ntap 10 10\nwait 0.5\nshow Menu");
    // Six shows give seven pieces; piece i holds the output after the i-th show, up to the next
    // one.
    string[] shows = output.Split("> show Menu");
    Assert.Equal(7, shows.Length);
    Assert.Contains("Menu | UIDropDownPanel", shows[1]);
    Assert.Contains("ChapterPanel", shows[1]);
    Assert.Contains("NavigationProgress", shows[1]);
    Assert.DoesNotContain("Title", shows[1]);
    Assert.Contains("Menu | UIDropDownPanel", shows[2]);
    Assert.DoesNotContain("Menu | UIDropDownPanel", shows[3]);
    Assert.DoesNotContain("Menu | UIDropDownPanel", shows[4]);
    Assert.Contains("Menu | UIDropDownPanel", shows[5]);
    // In the hub, with the content gone, the menu shows the hub's state.
    Assert.Contains("Title", shows[6]);
    Assert.DoesNotContain("ChapterPanel", shows[6]);
  }

  [Fact]
  public void InThePlayerTheMenuShowsThePlayerState() {
    // Splitting on "> show" also splits at "> show Menu", so shows[1] follows the menu show and
    // shows[2] the final show.
    string[] shows = Session.Run("main player", "wait 0.5\ntap 10 10\nwait 0.5\nshow Menu\nclick HubButton\nwait 1\nshow",
      new Dictionary<string, string> { { "playlist", Path.Combine(AppContext.BaseDirectory, "data", "playlist.json") } }).Split("> show");
    Assert.Contains("Title", shows[1]);
    Assert.DoesNotContain("ChapterPanel", shows[1]);
    Assert.DoesNotContain("NavigationProgress", shows[1]);
    // The hub takes the player with the content.
    Assert.DoesNotContain("Player |", shows[2]);
    Assert.DoesNotContain("PlaylistController |", shows[2]);
  }

  [Fact]
  public void APhoneMovesTheChapterPanelAndTheUiHeightFollowsTheScreen() {
    Session.Run("main frame1", "set screen 800 480 160\nwait 0.5");
    Assert.Equal(480, GameObject.Find("UI Root").GetComponent<UIRoot>().manualHeight);
    // On an 800 by 480 screen the UI height is 480 and the chapter panel moves to x = -50.
    Assert.Equal(-50f, GameObject.Find("UI Root").transform.Find("Menu/ChapterPanel").localPosition.x);
  }
}
