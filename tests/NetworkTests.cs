using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// The network game through the network stand-in's transport: this process hosts, a second copy of
// the example joins it on a free port, fed its input lines as the game goes on.
public class NetworkTests
{
    static bool Sent(string text) { return Network.sent.Any(s => s.Contains(text)); }

    static bool Got(string text) { return Network.received.Any(s => s.Contains(text)); }

    // Steps frames until the other copy has done its part, giving it a minute at most.
    static void Until(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalMinutes < 1) { EngineHost.Step(); Thread.Sleep(10); }
        Assert.True(done());
    }

    static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    static string At(GUIHost.Control c) { return "point " + c.center.x + " " + c.center.y; }

    static Process Example()
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
        start.Environment["BEAVERS_DATA"] = Path.Combine(Path.GetTempPath(), "beavers-client-" + Guid.NewGuid());
        return Process.Start(start);
    }

    [Fact]
    public void JoinWithNatRefusesEmptyGuid()
    {
        Game.Start();
        Game.Click("Toggle", "NAT punchthrough=False");
        Game.Click("Button", "JOIN");
        Assert.True(Game.Logged("Invalid GUID given"));
        Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
    }

    // A joining copy's own part: a knock-out goes to the server alone, a reset passes over an acorn
    // already gone, and its deck holds the server's cards whatever its own random numbers.
    [Fact]
    public void JoiningSideSendsKnockOutToServerResetsWithoutAcornAndFillsTheServersDeck()
    {
        Game.Start();
        Game.Click("Button", "Hotseat");
        EngineHost.Run(9.5f, 0.25f);
        Game.Click("Button", "");
        int p = BeaversMain.playerTurn;
        var beaver = ((GameObject[])BeaverControl.h["beaverArray" + p])[0];
        BeaversMain.hotseat = false;
        Network.peerType = NetworkPeerType.Client;
        var job = ((GameObject[])BeaverControl.h["beaverJob" + p])[0];
        job.tag = BeaverControl.beaverJobList[5];
        BeaverScene.MainCamera.GetComponent<BeaverControl>().ResetJobs(p);
        Assert.Equal(BeaverControl.beaverJobList[0], job.tag);

        beaver.transform.Find("VisionZone").gameObject.active = true;
        beaver.GetComponentInChildren<DefenceZone>().koed = true;
        Game.Frames(1);
        Assert.Equal(new[] { "SetKoed(True) to Server" }, Network.sent.Where(s => s.StartsWith("SetKoed")));

        var deck = GameObject.Find("LogCam").GetComponent<WoodCardDeck>();
        UnityEngine.Random.seed = 1;
        deck.Shuffle();
        var filled = WoodCardDeck.deckArray.ToArray();
        UnityEngine.Random.seed = 2;
        deck.Shuffle();
        Assert.Equal(filled, WoodCardDeck.deckArray);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void TwoCopiesConnectNameChooseJobsChatAndLeave()
    {
        Game.Start();
        int port = FreePort();
        GameObject.Find("Main Camera").GetComponent<ConnectionGUI>().listenPort = port;
        string portField = At(Game.Control("TextField", "25000")), join = At(Game.Control("Button", "JOIN"));
        Game.Click("Button", "HOST");
        Assert.True(Network.isServer);
        Assert.NotNull(Game.Control("Label", "Waiting for player to join."));

        var client = Example();
        var seen = new System.Text.StringBuilder();
        client.OutputDataReceived += (sender, e) => { lock (seen) seen.AppendLine(e.Data); };
        client.BeginOutputReadLine();
        Func<string, bool> printed = text => { lock (seen) return seen.ToString().Contains(text); };
        client.StandardInput.WriteLine(portField + "\nclick\ntype " + port + "\n" + join + "\nclick\nwait 60 ClientBeaverArray(ViewID 1000006");
        client.StandardInput.Flush();
        Until(() => Network.connections.Length > 0);
        Assert.True(Game.Logged("Lets Play"));
        Until(() => printed("log: client vars from server"));
        Assert.True(Sent("UpdateClientVars(" + BeaversMain.playerTurn + ", 1, True, False, True"));

        // The coin toss, then six beavers instantiated on both sides, and both name prompts.
        EngineHost.Run(9.5f, 0.25f);
        Assert.True(Sent("ClientBeaverArray(" + GameObject.Find("BabyBeaver2(Clone)").networkView.viewID + ", 2, 2, True) to Others"));
        string name = At(GUIHost.Find("TextField", "textfield")), save = At(GUIHost.Find("Button", "SaveBtn"));
        client.StandardInput.WriteLine("seconds 10\n" + name + "\nclick\ntype Otter\n" + save + "\nclick\npoint QueenBeaver2(Clone)/BeavColli\nclick\nclick\n"
            + "point 944 707\nclick\npoint 512 368\nframes 2\nclick\nframes 20\npoint 944 707\nclick\nframes 2\nkey Return\ntype x\ntype hi beavers\nkey Return\nwait 60 phaseReady1");
        client.StandardInput.Flush();

        // What the client did arrives here: its name, its jobs, its chat.
        Until(() => Got("SendChat(hi beavers, 2)"));
        Assert.Equal("Otter", BeaverControl.h["surnameString2"]);
        Assert.True(Got("SetHashVarTag(beaverJob2, 1, Defend)"));
        Assert.Equal(1, BeaverControl.h["phaseReady2"]);
        Assert.Equal("hi beavers", GameObject.Find("Main Camera/ChatBubblePre(Clone)").transform.Find("BubbleTextPre").GetComponent<TextMesh>().text);

        // The server names its family and places its queen as a defender; the client takes all in
        // and shows her where the server has her.
        Game.Click("TextField", "player 1");
        GUIHost.Type("Ash");
        Game.Frames(1);
        Game.Click("Button", "");
        var queen = GameObject.Find("QueenBeaver1(Clone)");
        var colli = Camera.main.WorldToScreenPoint(queen.transform.Find("BeavColli").position);
        Game.ClickAt(colli.x, Screen.height - colli.y);
        Game.ClickAt(colli.x, Screen.height - colli.y);
        Game.Click("Button", "Done");
        Game.ClickAt(512, 368);
        Game.Frames(20);
        Game.Click("Button", "Done");
        Assert.True(Sent("SetHashVarInt(phaseReady1, 1) to All"));
        client.StandardInput.WriteLine("frames 2\nwait 1 nothing\nshow QueenBeaver1(Clone)\nwait 60 phaseReady1, 0\n"
            + "seconds 4\npoint 484 680\nclick\npoint 512 300\nclick\nseconds 3\npoint 944 707\nclick\nseconds 12\nshow JobTitlePre(Clone)\nwait 1 nothing\nshow QueenBeaver2(Clone)");
        client.StandardInput.Flush();
        Until(() => printed("QueenBeaver1(Clone) layer 11 at " + queen.transform.position));
        Assert.True(printed("got: SetNames(1, Ash) from player 0"));
        Assert.True(printed("got: SetHashVarTag(beaverJob1, 1, Defend) from player 0"));

        // The server's acorn hits the client's defender, set on the river bed as the client places
        // her and in sight as in the server's attack: she lunges up at it and the small bomb's hit
        // keeps only her turn about y. The acorn is the server's alone, so only the server's hit
        // runs. Once she lies still the server sends no more of her state, so the client's line-up
        // in the next turn holds.
        var queen2 = GameObject.Find("QueenBeaver2(Clone)");
        BeaverScene.MainCamera.GetComponent<BeaverControl>().BeavPos2Server(new Vector3(0, -19.4f, 35.5f), 1);
        BeaverScene.MainCamera.networkView.RPC("BeavVis2Server", RPCMode.All, 2, 1, true);
        var acorn = (GameObject)UnityEngine.Object.Instantiate(BeaverScene.MainCamera.GetComponent<BeaversMain>().bombs[1], queen2.transform.position + new Vector3(0, 2, 0), Quaternion.identity);
        acorn.rigidbody.velocity = new Vector3(0, -10, 0);
        EngineHost.Run(2);
        Assert.True(queen2.rigidbody.freezeRotation);

        // Neither side attacks, so both go to the wood shop, drop a piece and end the turn, the
        // client first and past its own coin toss before the server ends. In the next turn both
        // sides set up their jobs again, and the client shows the server's piece where the server
        // has it.
        Until(() => Got("SetHashVarInt(phaseReady2, 2)"));
        EngineHost.Run(4);
        var piece = ((GameObject[])WoodCardDeck.PlayerStateTable["woodPile1"])[(int)WoodCardDeck.PlayerStateTable["sort1"]];
        Game.ClickAt(484, 680);
        Game.ClickAt(512, 300);
        EngineHost.Run(3);
        Until(() => printed("JobTitlePre(Clone) layer 0"));
        Until(() => printed("QueenBeaver2(Clone) layer 11 at"));
        Assert.True(printed("QueenBeaver2(Clone) layer 11 at (20.0, -3.5, 35.3)"), seen.ToString());
        Game.Click("Button", "End Turn");
        EngineHost.Run(12, 0.25f);
        Assert.NotNull(GameObject.Find("JobTitlePre(Clone)"));
        client.StandardInput.WriteLine("wait 60 UpdateClientVars\nshow " + piece.name);
        client.StandardInput.Flush();
        Until(() => printed(piece.name + " layer 10 at " + piece.transform.position));

        // The client leaves: the server resets.
        client.StandardInput.Close();
        Until(() => Network.connections.Length == 0);
        Game.Frames(2);
        Assert.True(Game.Logged("Player Exited"));
        Assert.False(BeaversMain.gameStarted);
        Assert.Null(GameObject.Find("KingBeaver2(Clone)"));
        Assert.NotNull(Game.Control("Button", "HOST"));
        Assert.Empty(EngineHost.errors);
        client.WaitForExit();
        Assert.False(printed("exception"), seen.ToString());
    }
}
