using System.Linq;
using UnityEngine;
using Xunit;

// The network game through the network stand-in: one side at a time, what goes to the other
// peer read from Network.sent, what comes from it delivered by calling the RPC it would run.
public class NetworkTests
{
    // The coin toss waits 9 s of game time; frames of 0.25 s keep that short.
    static void Wait(float seconds) { EngineHost.Run(seconds, 0.25f); }

    static bool Sent(string text) { return Network.sent.Any(s => s.Contains(text)); }

    static void ClickObject(string path)
    {
        var p = Camera.main.WorldToScreenPoint(GameObject.Find(path).transform.position);
        Game.ClickAt(p.x, Screen.height - p.y);
    }

    static void SaveName(string field, string name)
    {
        Game.Click("TextField", field);
        GUIHost.Type(name);
        Game.Frames(1);
        Game.Click("Button", "");
    }

    [Fact]
    public void HostWaitsThenServerPlaysNamesAndJobs()
    {
        Game.Start();
        Game.Click("Button", "HOST");
        Assert.True(Network.isServer);
        Assert.NotNull(Game.Control("Label", "Waiting for player to join."));
        Assert.NotNull(Game.Control("Label", "127.0.0.1"));
        Assert.NotNull(Game.Control("Label", "25000"));
        Assert.NotNull(Game.Control("Button", "Disconnect"));
        Assert.False(BeaversMain.gameStarted);

        Network.PeerJoins();
        Game.Frames(3);
        Assert.True(Game.Logged("Lets Play"));
        Assert.True(BeaversMain.gameStarted);
        int first = BeaversMain.playerTurn;
        Assert.True(Sent("UpdateClientVars(" + first + ", 1, True, False, True"));
        Assert.True(Sent("ClientRandomize("));

        Wait(9.5f);
        Assert.True(Sent("Instantiate KingBeaver2 group 1"));
        Assert.True(Sent("ClientBeaverArray(" + GameObject.Find("BabyBeaver2(Clone)").networkView.viewID + ", 2, 2, True) to Others"));
        SaveName("player 1", "Ash");
        Assert.True(Sent("SetNames(1, Ash) to All"));
        Assert.Equal("the^ASH's", BeaverControl.h["familyName1"]);

        ClickObject("KingBeaver1(Clone)/BeavColli");
        Game.Click("Button", "Done");
        Game.Frames(2);
        Assert.True(Sent("SetHashVarTag(beaverJob1, 0, Attack) to Others"));
        Assert.True(Sent("SetHashVarInt(phaseReady1, 1) to All"));
        Assert.Equal(1, BeaverControl.h["phaseReady1"]);
        Assert.Equal(1, BeaverControl.playerHold);
        Assert.NotNull(Game.Control("Label", "Waiting For Player2"));
        Assert.Empty(EngineHost.errors);
        Assert.False(Game.Logged("error:"));
    }

    [Fact]
    public void JoinRefusesEmptyGuidThenClientPlaysNamesAndJobs()
    {
        Game.Start();
        Game.Click("Toggle", "NAT punchthrough=False");
        Game.Click("Button", "JOIN");
        Assert.True(Game.Logged("Invalid GUID given"));
        Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
        Game.Click("Toggle", "NAT punchthrough=True");
        Game.Click("Button", "JOIN");
        Assert.True(Network.isClient);
        Assert.Equal("127.0.0.1:25000", Network.connectedTo);
        Assert.True(Game.Logged("Lets Play"));

        // The server's start, its six beavers and the end of its BeginTurn.
        var cam = GameObject.Find("Main Camera");
        var control = cam.GetComponent<BeaverControl>();
        var main = cam.GetComponent<BeaversMain>();
        main.UpdateClientVars(1, 1, true, false, true, false, 0);
        Game.Frames(1);
        var prefabs = new[] { control.KingBeaver1, control.KingBeaver2, control.QueenBeaver1, control.QueenBeaver2, control.BabyBeaver1, control.BabyBeaver2 };
        for (int i = 0; i < 6; i++)
        {
            var beaver = (GameObject)Network.Instantiate(prefabs[i], new Vector3(20, -3.5f, 33.6f + i / 2 * 1.75f), Quaternion.identity, 1);
            control.ClientBeaverArray(beaver.networkView.viewID, i % 2 + 1, i / 2, i % 2 == 1);
        }
        main.UpdateClientVars(1, 1, false, true, true, false, 9);
        Network.sent.Clear();
        Wait(9.5f);

        SaveName("player 2", "Otter");
        Assert.True(Sent("SetNames(2, Otter) to All"));
        Assert.Equal("Otter", BeaverControl.h["surnameString2"]);
        ClickObject("QueenBeaver2(Clone)/BeavColli");
        Game.Click("Button", "Done");
        Game.Frames(2);
        Assert.True(Sent("SetHashVarTag(beaverJob2, 1, Attack) to Others"));
        Assert.True(Sent("SetHashVarV3(jobCount2, (2.0, 1.0, 0.0)) to All"));
        Assert.True(Sent("SetHashVarInt(phaseReady2, 1) to All"));
        Assert.Equal(1, BeaverControl.h["shotTotal2"]);
        Assert.NotNull(Game.Control("Label", "Waiting For Player1"));
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void ChatOnReturnSendsAndWrapsBubble()
    {
        Game.Start();
        Game.Click("Button", "HOST");
        Network.PeerJoins();
        Game.Frames(1);
        EngineHost.Key(KeyCode.Return);
        Game.Frames(1);
        Assert.NotNull(GUIHost.Find("TextField", "ChatBubble"));
        // The first text after the field opens is dropped once.
        GUIHost.Type("x");
        Game.Frames(1);
        GUIHost.Type("Supercalifragilistic");
        Game.Frames(1);
        EngineHost.Key(KeyCode.Return);
        Game.Frames(1);
        Assert.True(Sent("SendChat(Supercalifragilistic, 1) to All"));
        var bubble = GameObject.Find("Main Camera/ChatBubblePre(Clone)");
        Assert.Equal("Supercalifra\ngilistic", bubble.transform.Find("BubbleTextPre").GetComponent<TextMesh>().text);

        EngineHost.Key(KeyCode.Return);
        Game.Frames(1);
        GUIHost.Type("y");
        Game.Frames(1);
        GUIHost.Type("hello beaver friends");
        Game.Frames(1);
        EngineHost.Key(KeyCode.Return);
        Game.Frames(1);
        var second = ((GameObject[])ConnectionGUI.h["chatArray1"])[1];
        Assert.Equal("hello beaver \nfriends", second.transform.Find("BubbleTextPre").GetComponent<TextMesh>().text);

        Wait(5.5f);
        Assert.Null(GameObject.Find("Main Camera/ChatBubblePre(Clone)"));
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void OtherSideLeavingResetsGame()
    {
        Game.Start();
        Game.Click("Button", "HOST");
        Network.PeerJoins();
        Wait(9.5f);
        Assert.NotNull(GameObject.Find("KingBeaver2(Clone)"));
        Network.PeerLeaves();
        Game.Frames(2);
        Assert.True(Game.Logged("Player Exited"));
        Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
        Assert.False(BeaversMain.playersReady);
        Assert.False(BeaversMain.gameStarted);
        Assert.False(BeaverControl.getName);
        Assert.Null(GameObject.Find("KingBeaver2(Clone)"));
        Assert.NotNull(Game.Control("Button", "HOST"));

        // A client whose server goes away, and a host who stops waiting.
        Game.Click("Button", "JOIN");
        Network.PeerLeaves();
        Game.Frames(1);
        Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
        Assert.False(BeaversMain.playersReady);
        Game.Click("Button", "HOST");
        Game.Click("Button", "Disconnect");
        Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
        Assert.NotNull(Game.Control("Button", "HOST"));
        Assert.Empty(EngineHost.errors);
    }
}
