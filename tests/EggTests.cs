/*
 * Exercises the egg-to-hawk chain and catfish behaviour in hotseat games by stepping the engine
 * and reading the game's statics, log lines and scene objects. Each test builds a fresh scene
 * through Game.Start and sets the player and turn directly with Hotseat instead of going through
 * the menus. Hatch instantiates the egg's hatchling stage, sets its owner and slot, waits, and
 * returns the one new Hatcher3 object. Destroyed objects are checked with Assert.False, through
 * Unity's object-to-bool conversion.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// Eggs, hawks and catfish in a hotseat game, on the example's scene with the turn state set directly.
public class EggTests
{
    /// <summary>
    /// Looked up on each access rather than kept, since every test builds a new scene through
    /// Game.Start.
    /// </summary>
    static WoodCardDeck Deck { get { return GameObject.Find("LogCam").GetComponent<WoodCardDeck>(); } }
    /// <summary>
    /// The hatchling prefab of the scene's BlueEggPre Hatcher; Hatch and the network test
    /// instantiate it as the shell stage.
    /// </summary>
    static GameObject Shell { get { return GameObject.Find("BlueEggPre").GetComponent<Hatcher>().hatchling; } }

    // The title's signature shot is over after 3.5 seconds, so no hawk meets its bomb.
    static void Start()
    {
        Game.Start();
        Run(3.5f);
    }

    /// <summary>
    /// Writes the turn state straight into BeaversMain; the tests step turnCounter by halves (1,
    /// 1.5, 2) as the families alternate.
    /// </summary>
    static void Hotseat(int player, float turn)
    {
        BeaversMain.hotseat = true;
        BeaversMain.playerTurn = player;
        BeaversMain.turnCounter = turn;
    }

    // Longer waits in 0.1-second frames; physics still steps every 0.02 seconds.
    static void Run(float seconds)
    {
        // The float sum can land a hair either side of the target, so the wait may be one frame
        // more or less than seconds / 0.1.
        for (float t = 0; t < seconds; t += 0.1f) EngineHost.Step(0.1f);
    }

    // The burst stage of a player's egg, as Hatcher hands it on.
    static GameObject Hatch(int owner, float slot)
    {
        var shell = (GameObject)Object.Instantiate(Shell, new Vector3(0, -7, 35), Quaternion.identity);
        shell.GetComponent<Hatcher2>().eggOwner = owner;
        shell.GetComponent<Hatcher2>().airspace = slot;
        // A snapshot of the Hatcher3 objects already present, so that Except leaves only the one
        // this shell makes; Single fails the test if there are none or several.
        var before = GameObject.FindObjectsOfType(typeof(Hatcher3));
        Run(1.2f);
        return GameObject.FindObjectsOfType(typeof(Hatcher3)).Except(before).Cast<Hatcher3>().Single().gameObject;
    }

    static GameObject Fish(Vector3 at)
    {
        var fish = (GameObject)Object.Instantiate(Deck.WoodPrefabs[9], at, Quaternion.identity);
        // Released from kinematic so that gravity and any velocity the test sets move it.
        fish.rigidbody.isKinematic = false;
        return fish;
    }

    [Fact]
    public void DroppedNestEggHatchesOnItsOwnersTurnIntoAHawkInItsSlot()
    {
        Game.Start();
        Hotseat(2, 1);
        var nest = (GameObject)Object.Instantiate(Deck.WoodPrefabs[1], new Vector3(0.8f, -4, 27.35f), Quaternion.identity);
        var egg = nest.transform.Find("BlueEggPre").gameObject;
        Game.Frames(1);
        // After one frame the nest's rigidbodies are released so it drops; the "owner egg 2" log
        // shows the egg took the player whose turn it was.
        foreach (Rigidbody r in nest.GetComponentsInChildren(typeof(Rigidbody))) r.isKinematic = false;
        Game.Frames(2);
        Assert.True(Game.Logged("owner egg 2"));

        Hotseat(1, 1.5f);
        // On the other family's turn the egg only sets event2 and does not crack.
        Game.Frames(1);
        Assert.True(BeaversMain.event2);
        Assert.False(Game.Logged("EGGcrack"));

        Hotseat(2, 2);
        Game.Frames(1);
        // On its owner's next turn it cracks, and the camera moves to the egg's position offset by
        // (0, 9, 20).
        Assert.True(Game.Logged("EGGcrack 2"));
        Assert.Equal(egg.transform.position + new Vector3(0, 9, 20), Camera.main.transform.position);
        Run(1.1f);
        var captions = GameObject.FindObjectsOfType(typeof(TextMesh)).Cast<TextMesh>().Select(t => t.text).ToList();
        Assert.Contains("it's", captions);
        Assert.Contains("hatching", captions);
        Run(3.5f);
        Assert.False(egg);

        Run(3.5f);
        var hawk = (Hatcher3)GameObject.FindObjectOfType(typeof(Hatcher3));
        // The hawk sits in the slot given by airspace; defendAgainst names the other family,
        // airforce2 counts the hawk and event2 is cleared.
        Assert.Equal(new Vector3(-1.3f, -5.8f, 27), hawk.transform.position);
        Assert.Equal(1, BeaversMain.airforce2);
        Assert.Equal(1, hawk.defendAgainst);
        Assert.False(BeaversMain.event2);
        Assert.True(hawk.transform.Find("HawkColli").gameObject.active);
        Assert.True(BeaversMain.controlPanel);
        Assert.True(EngineHost.errors.Count == 0, string.Join("\n", EngineHost.errors));
    }

    [Fact]
    public void HawksTakeTheirFamilysSideAndASecondHawkTheSecondSlot()
    {
        Start();
        Hotseat(1, 2.5f);
        var first = Hatch(1, -1.3f);
        // Both get the same slot; the second moves on to x 3.3, and its defendAgainst is the other
        // family, 2.
        var second = Hatch(1, -1.3f);
        Run(1.5f);
        Assert.Equal(new Vector3(-1.3f, -5.8f, 42), first.transform.position);
        Assert.Equal(new Vector3(3.3f, -5.8f, 42), second.transform.position);
        Assert.Equal(2, BeaversMain.airforce1);
        Assert.Equal(2, second.GetComponent<Hatcher3>().defendAgainst);

        // The hawk watches only in the other family's attack round.
        BeaverControl.attackRound = true;
        Game.Frames(1);
        // During player 1's own attack round its hawk's VisionZone stays off; in player 2's attack
        // round it turns on.
        Assert.False(first.transform.Find("VisionZone").gameObject.active);
        BeaverControl.attackRound = false;
        Game.Frames(1);
        Hotseat(2, 3);
        BeaverControl.attackRound = true;
        Game.Frames(1);
        Assert.True(first.transform.Find("VisionZone").gameObject.active);
    }

    // Over the network the burst stage makes one hawk, however many frames its burst spans: here
    // short frames, then one long one past the burst's end.
    [Fact]
    public void NetworkEggBurstsIntoOneHawk()
    {
        Start();
        BeaversMain.hotseat = false;
        Network.peerType = NetworkPeerType.Server;
        Network.connections = new NetworkPlayer[1];
        var shell = (GameObject)Object.Instantiate(Shell, new Vector3(0, -7, 35), Quaternion.identity);
        shell.GetComponent<Hatcher2>().eggOwner = 2;
        // Five 0.02-second frames, then one 1-second frame past the burst's end; each network
        // message must appear exactly once.
        for (int i = 0; i < 5; i++) EngineHost.Step(0.02f);
        EngineHost.Step(1);
        Assert.Equal(1, Network.sent.Count(s => s.StartsWith("Instantiate " + Shell.GetComponent<Hatcher2>().hatchling.name)));
        Assert.Equal(1, Network.sent.Count(s => s.StartsWith("Destroy EggShellPre")));
    }

    [Fact]
    public void HawkDivesAtACatfishInTheRiverAndCarriesItOff()
    {
        Start();
        Hotseat(2, 2);
        var hawk = Hatch(2, -1.3f);
        Run(1.5f);
        Assert.Equal(1, BeaversMain.airforce2);

        // Thrown up from y -15.4 at 5 units per second; within two frames the hawk logs the fish's
        // position, leaves its slot (airforce2 back to 0) and turns dynamic.
        var fish = Fish(new Vector3(0.8f, -15.4f, 35));
        fish.rigidbody.velocity = Vector3.up * 5;
        Game.Frames(2);
        Assert.True(Game.Logged("sushiPos (0.8, -15."));
        Assert.Equal(0, BeaversMain.airforce2);
        Assert.False(hawk.rigidbody.isKinematic);
        Game.Frames(40);
        Assert.Equal(hawk.transform, fish.transform.parent);
        Assert.Equal("clawed", fish.animation.playing);
        Run(2.5f);
        Assert.False(hawk);
        Assert.False(fish);
        Assert.True(EngineHost.errors.Count == 0, string.Join("\n", EngineHost.errors));
    }

    [Fact]
    public void CatfishDroppedInThePondIsStockedAndPlugsTheLeakingRow()
    {
        Game.Start();
        Hotseat(2, 1);
        BeaversMain.pressure = true;
        var gap = GameObject.Find("Dam2").transform.Find("Piece37");
        gap.position += new Vector3(0, 0, -30);
        Game.Frames(3);
        // Read once; the later check relies on the game updating this same array.
        var leaks = (GameObject[])Pressure.h["_currentLeak2"];
        Assert.True(leaks[2]);

        var fish = Fish(new Vector3(0.8f, -11.5f, 14));
        Game.Frames(25);
        Assert.True(Game.Logged("playerPond2"));
        Assert.True(fish.GetComponent<Catfish>().stocked);
        // Dropped into pond 2, the fish is stocked, snapped to piece 37's starting z and plays
        // "plug".
        Assert.Equal(BeaversMain._origPoss2[37].z, fish.transform.position.z);
        Assert.Equal("plug", fish.animation.playing);
        Game.Frames(60);
        Assert.False(leaks[2]);
    }

    [Fact]
    public void CatfishThatNeverReachesWaterDiesButAStockedOneLives()
    {
        Game.Start();
        Hotseat(1, 1);
        var dry = Fish(new Vector3(-10, -18, 70));
        var wet = Fish(new Vector3(0.8f, -11.5f, 56));
        Game.Frames(25);
        foreach (var fish in new[] { dry, wet })
        {
            // A slowed flip would still be playing ten frames on, and birthTime is set 11 seconds
            // back; only the dry fish has its animation stopped.
            fish.animation.Play("flip");
            fish.animation["flip"].speed = 0.05f;
            fish.GetComponent<Catfish>().birthTime = Time.time - 11;
        }
        Game.Frames(10);
        Assert.Null(dry.animation.playing);
        Assert.Equal(1, wet.GetComponent<Catfish>().playerPond);
        Assert.Equal("flip", wet.animation.playing);
    }
}
