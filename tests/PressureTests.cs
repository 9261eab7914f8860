/*
 * Tests the dam pressure check in hotseat games: a dam piece pushed 10 units along z out of its
 * row makes a leak, shown as FlowPre and SplashPre clones, and breaking the top row of dam 1 ends
 * the round. Count tallies scene objects by exact name, so each leak's clones can be counted. The
 * frame counts of 460 and 470 give each turn's opening and the end-of-round sequence time to
 * finish before the next click or check.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PressureTests
{
    static Transform Piece(int dam, int i) { return GameObject.Find("Dam" + dam + "/Piece" + i).transform; }

    static int Count(string name)
    {
        // FindObjectsOfType returns only active objects, so a deactivated clone is not counted.
        return Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().Count(g => g.name == name);
    }

    // Both families named, so both job lists are filled; pressure is on since the first turn began.
    static void NameBothFamilies()
    {
        Game.Start();
        Game.Click("Button", "Hotseat");
        Game.Frames(460);
        Game.Click("Button", "");
        Game.Click("Button", "Done");
        Game.Click("Button", "End Turn");
        Game.Frames(460);
        Game.Click("Button", "");
    }

    // The five top pieces of dam 1 knocked out of their rows, as the physics would move them.
    static void BreakDam1()
    {
        for (int i = 35; i < 40; i++) Piece(1, i).position += new Vector3(0, 0, 10);
        // 470 frames let the pressure check see the broken row and run the whole end of the round,
        // reset included.
        Game.Frames(470);
    }

    [Fact]
    public void OpenRowLeaksAndPluggedRowStops()
    {
        Game.Start();
        Game.Click("Button", "Hotseat");
        Game.Frames(460);
        Assert.True(BeaversMain.pressure);
        Assert.Equal(0, Count("FlowPre(Clone)"));

        var piece = Piece(2, 37);
        // One piece of dam 2 out of its row opens one leak: a single flow and a single splash
        // within 30 frames.
        piece.position += new Vector3(0, 0, 10);
        Game.Frames(30);
        Assert.Equal(1, Count("FlowPre(Clone)"));
        Assert.Equal(1, Count("SplashPre(Clone)"));

        // Pushed back, the row is whole again and both clones are gone within 60 frames.
        piece.position -= new Vector3(0, 0, 10);
        Game.Frames(60);
        Assert.Equal(0, Count("FlowPre(Clone)"));
        Assert.Equal(0, Count("SplashPre(Clone)"));

        // Plugged again while its sound still fades in.
        piece.position += new Vector3(0, 0, 10);
        Game.Frames(5);
        piece.position -= new Vector3(0, 0, 10);
        Game.Frames(60);
        Assert.Equal(0, Count("FlowPre(Clone)"));
        // A leak, opened and plugged, never counts as a loss.
        Assert.False(Pressure.youlose);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void BrokenDamScoresForTheOtherFamilyAndCelebrates()
    {
        NameBothFamilies();
        BreakDam1();
        Assert.True(Game.Logged("YOU LOSE 1"));
        Assert.True(Pressure.youlose);
        Assert.False(BeaversMain.gameStarted);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, BeaversMain.score1);
        // Dam 1's family loses, so the point goes to player 2 and player 1 stays at 0.
        Assert.Equal(1, BeaversMain.score2);
        Assert.True(EndGameEvent.victory);
        Assert.Equal(1, Count("DanceFloorPre(Clone)"));
        Assert.Equal(2, Count("TreePre(Clone)"));
        Assert.Equal(2, Count("ChipperPre(Clone)"));
        var captions = Object.FindObjectsOfType(typeof(TextMesh)).Cast<TextMesh>().Select(t => t.text).ToList();
        Assert.Contains("WIN", captions);
        Assert.Contains("the^PLAYER 2's", captions);
        Assert.Contains("   1", captions);
        // The winner's caption uses the lower-case "the^" form.
        Assert.DoesNotContain(captions, t => t.Contains("THE^"));
        // The round's reset: the broken dam stands again, at rest.
        Assert.Equal(BeaversMain._origPoss1[37], Piece(1, 37).position);
        // Piece 12 was never moved, yet it is checked too: the whole dam is put back from
        // _origPoss1.
        Assert.Equal(BeaversMain._origPoss1[12], Piece(1, 12).position);
        Assert.Equal(0, Count("FlowPre(Clone)"));
        // What is left is the single unlabelled button, the replay button the next test picks out
        // by its PlayBtn style.
        Assert.NotNull(Game.Control("Button", ""));
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void ReplayStartsTheNextRound()
    {
        NameBothFamilies();
        // The dam breaks while a volley of three is still in the air.
        BeaversMain.shotCount = 3;
        BeaversMain.shootTurn = 3;
        BreakDam1();
        Assert.Equal("PlayBtn", GUIHost.Controls.Single(c => c.kind == "Button").style);
        Game.Click("Button", "");
        Assert.False(EndGameEvent.victory);
        Assert.False(Pressure.youlose);
        Assert.True(BeaversMain.gameStarted);
        // Replay starts at turn 1 again but keeps the score: player 2's point from the broken dam
        // stays.
        Assert.Equal(1f, BeaversMain.turnCounter);
        Assert.Equal(0, Count("DanceFloorPre(Clone)"));
        Game.Frames(150);
        Assert.NotNull(Game.Control("Button", "Done"));
        Assert.Equal(1, BeaversMain.score2);
        Assert.False(Pressure.youlose);
        Assert.Equal(0, Count("FlowPre(Clone)"));
        // The forest music moves on to the next song.
        var forest = GameObject.Find("LogCam").audio;
        Assert.Equal("ForestSong2", forest.clip.name);
        Assert.True(forest.isPlaying);

        // The new round's attacker fires its volley.
        var king = Camera.main.WorldToScreenPoint(GameObject.Find("KingBeaver" + BeaversMain.playerTurn + "(Clone)/BeavColli").transform.position);
        Game.ClickAt(king.x, Screen.height - king.y);
        Game.Click("Button", "Done");
        Game.ClickAt(512, 300);
        var launch = GUIHost.Find("Button", "LaunchBtn");
        Game.ClickAt(launch.center.x, launch.center.y);
        Game.Frames(50);
        // One live bomb after the launch: the new round's attacker fires normally after the reset.
        Assert.Equal(1, BeaverControl.liveBombs);
        Assert.Empty(EngineHost.errors);
    }
}
