using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class AITests
{
    static GameObject[] Beavers(int player) { return (GameObject[])BeaverControl.h["beaverArray" + player]; }
    static string Jobs(int player) { return string.Join(",", ((GameObject[])BeaverControl.h["beaverJob" + player]).Take(3).Select(j => j.tag)); }
    static BeaverAI AI() { return (BeaverAI)Camera.main.GetComponent(typeof(BeaverAI)); }
    static Vector3 Shot(int player, int i) { return ((Vector3[])Shooter.h["shotArray" + player])[i]; }

    // 1Player, the person takes family 1; the first seed whose coin gives the computer (family 2)
    // the first turn.
    static void AgainstComputerFirst()
    {
        for (int seed = 1; seed < 20; seed++)
        {
            Game.Start(seed);
            Game.Click("Button", "1Player ");
            Game.Frames(2);
            var family1 = GUIHost.Find("Button", "Family1");
            Game.ClickAt(family1.rect.x + 10, family1.rect.y + 10);
            Assert.Equal(2, BeaversMain.beaverAI);
            if (BeaversMain.playerTurn == 2) return;
        }
        Assert.Fail("no seed gave the computer the first turn");
    }

    static void RunUntil(Func<bool> done, int maxFrames)
    {
        for (int n = 0; n < maxFrames && !done(); n++) Game.Frames(1);
        Assert.True(done(), "not reached by frame " + maxFrames + " (t=" + Time.time + ")");
    }

    [Fact]
    public void ComputerPlaysItsTurnAloneAndHandsItBack()
    {
        AgainstComputerFirst();
        RunUntil(() => BeaversMain.playerTurn == 1, 900);

        // Its jobs for a first turn, its defender on the first log of its dam, its two shots fired.
        Assert.Equal("Attack,Attack,Defend", Jobs(2));
        var defender = Beavers(2)[2];
        Assert.True(defender.rigidbody.isKinematic);
        Assert.Equal(3.26f, defender.transform.position.x, 2);
        Assert.Equal(27.35f, defender.transform.position.z, 2);
        Assert.True(Game.Logged("AI shoot") && Game.Logged("AI gather"));
        Assert.Equal(0, Convert.ToInt32(BeaverControl.h["shotTotal2"]));
        Assert.Equal(0, BeaverControl.liveBombs);

        // The person's turn follows.
        Assert.True(BeaverControl.reQueue && BeaversMain.controlPanel);
        Assert.Equal(1, WoodCardDeck.playerShop);
        Assert.Empty(EngineHost.errors);
        Game.Frames(1);
        Assert.Equal(1.5f, BeaversMain.turnCounter);
        Assert.Same(((BeaversMain)Camera.main.GetComponent(typeof(BeaversMain))).cannonA, BeaversMain.currentCannon);
    }

    [Fact]
    public void LineupTablePicksJobsFromTheRivalsCounts()
    {
        AgainstComputerFirst();
        RunUntil(() => Game.Logged("AIjobs nameNull"), 600);

        // Its own first turn counts the rival as (0, 1, 2).
        Assert.Equal("Attack,Attack,Defend", Jobs(2));
        Assert.Equal(0, BeaverAI.attackAI);
        BeaversMain.turnCounter = 2;
        BeaverAI.AIJobs(2, 0, 1, 2);
        Assert.Equal("Attack,Attack,Defend", Jobs(2));

        // Two gatherers and a defender: all attack on the defender while its own dam leaks in two
        // rows at most. A short lineup is padded with gatherers, so one defender alone counts so.
        BeaverAI.AIJobs(2, 2, 0, 1);
        Assert.Equal("Attack,Attack,Attack", Jobs(2));
        Assert.Equal(3, BeaverAI.attackAI);
        BeaverAI.AIJobs(2, 0, 0, 1);
        Assert.Equal(new Vector3(2, 0, 1), BeaverAI.opponentJobs);
        Assert.Equal("Attack,Attack,Attack", Jobs(2));
        var leaks = (GameObject[])Pressure.h["_currentLeak2"];
        for (int i = 0; i < 3; i++) leaks[i] = new GameObject("leak");
        BeaverAI.AIJobs(2, 2, 0, 1);
        Assert.Equal(3, BeaverAI.leakTotal);
        Assert.Equal("Gather,Attack,Gather", Jobs(2));
        Assert.Equal(0, BeaverAI.attackAI);
        BeaverAI.AIJobs(2, 0, 1, 2);
        Assert.Equal("Attack,Attack,Gather", Jobs(2));

        // Three gatherers: all attack, on one of the first three target rows.
        BeaverAI.AIJobs(2, 3, 0, 0);
        Assert.Equal("Attack,Attack,Attack", Jobs(2));
        Assert.InRange(BeaverAI.attackAI, 0, 2);

        // Any other lineup: gather, attack, defend, on row 1. A muddied beaver sits the turn out.
        BeaverControl.mudBeavers = new[] { Beavers(2)[0] };
        BeaverAI.AIJobs(2, 1, 1, 1);
        Assert.Equal("Mud,Attack,Defend", Jobs(2));
        Assert.Equal(1, BeaverAI.attackAI);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void DefenderSweepAndReaimAtSealedRows()
    {
        Game.Start();
        BeaversMain.currentCannon = ((BeaversMain)Camera.main.GetComponent(typeof(BeaversMain))).cannonB;

        // Against exactly one defender, row 0 walks x across the dam: 0 -> 3 -> -1 -> 3, and the
        // next volley carries on from there.
        BeaverAI.opponentJobs = new Vector3(2, 0, 1);
        AI().AIShoot(2, 0);
        Assert.Equal(new[] { 3f, -1f, 3f }, Enumerable.Range(0, 3).Select(i => Shot(2, i).x));
        Assert.Equal(39.6f, Shot(2, 0).z, 3);
        AI().AIShoot(2, 0);
        Assert.Equal(new[] { -1f, 3f, -1f }, Enumerable.Range(0, 3).Select(i => Shot(2, i).x));

        // Row 3 aims every shot at the defender's x; with two defenders row 0 keeps its targets.
        BeaverAI.defenderTargetX = 1.5f;
        AI().AIShoot(2, 3);
        Assert.True(Enumerable.Range(0, 3).All(i => Shot(2, i).x == 1.5f));
        BeaverAI.opponentJobs = new Vector3(0, 1, 2);
        AI().AIShoot(2, 0);
        Assert.Equal(new[] { 0.221f, 0.832f, 0.703f }, Enumerable.Range(0, 3).Select(i => Shot(2, i).x));

        // Row 1 against no defender re-aims at the rival's sealed rows, leaving a leaking row alone.
        BeaverAI.opponentJobs = new Vector3(3, 0, 0);
        ((GameObject[])Pressure.h["_currentLeak1"])[1] = new GameObject("leak");
        AI().AIShoot(2, 1);
        Assert.Equal(BeaversMain._origPoss1[35].x, Shot(2, 0).x);
        Assert.Equal(0.7f, Shot(2, 1).x);
        Assert.Equal(BeaversMain._origPoss1[37].x, Shot(2, 2).x);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void ComputerVolleyFiresItsTypesInShotOrder()
    {
        AgainstComputerFirst();
        RunUntil(() => Game.Logged("AIjobs nameNull"), 600);

        // Three attackers against three gatherers, on row 2 of player 2: an acorn at 0.5 s, then
        // mud at 0.75 s and at 2 s.
        BeaverControl.h["shotTotal2"] = 0;
        BeaversMain.shotCount = 0;
        BeaverAI.AIJobs(2, 3, 0, 0);
        BeaverAI.attackAI = 2;
        Game.Frames(30);
        Assert.True(Game.Logged("AI shoot"));
        Assert.Equal(1, BeaversMain.shootTurn);
        Assert.NotNull(GameObject.Find("AcornPre(Clone)"));
        Assert.Null(GameObject.Find("MudBallPre(Clone)"));
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void HandBackPassesTurnAndShopUnlessTheRoundIsLost()
    {
        Game.Start();
        BeaversMain.hotseat = true;
        BeaversMain.playerTurn = 2;
        BeaverControl.jobsDone = true;
        BeaversMain.controlPanel = false;

        // A first turn keeps jobsDone, as the person's first turn opens with the name.
        AI().StartCoroutine(AI().AIGather(2));
        Assert.Equal(1, BeaversMain.playerTurn);
        Assert.Equal(1, WoodCardDeck.playerShop);
        Assert.True(BeaverControl.reQueue && BeaversMain.controlPanel && BeaverControl.jobsDone);
        Assert.False(BeaverControl.jobStop1);

        // Later turns reopen the jobs; the computer as player 1 hands over to 2.
        BeaversMain.turnCounter = 2;
        BeaverAI.defenderTargetX = 3;
        AI().StartCoroutine(AI().AIGather(1));
        Assert.Equal(2, BeaversMain.playerTurn);
        Assert.Equal(2, WoodCardDeck.playerShop);
        Assert.False(BeaverControl.jobsDone);
        Assert.Equal(0, BeaverAI.defenderTargetX);

        // A broken dam keeps the turn.
        Pressure.youlose = true;
        BeaverControl.reQueue = false;
        AI().StartCoroutine(AI().AIGather(2));
        Assert.Equal(2, BeaversMain.playerTurn);
        Assert.False(BeaverControl.reQueue);
        Assert.Empty(EngineHost.errors);
    }
}
