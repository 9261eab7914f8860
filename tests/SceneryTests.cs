/*
 * Tests scenery and wood-piece behaviours in a started game: the cloud carousel and its puffs, a
 * butterfly, the pointer's reticle, a launcher with its anchor and a cash bag taken from the deck
 * on LogCam, the groves and the forest deck. Most tests place objects by hand, often through Drop,
 * then step frames or half seconds and check parents, kinematic flags, layers, animations and
 * logged lines. Deck looks the WoodCardDeck up on each use rather than keeping it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneryTests
{
    static WoodCardDeck Deck { get { return GameObject.Find("LogCam").GetComponent<WoodCardDeck>(); } }

    // A plain box body falling slowly onto the given point from just above it.
    static GameObject Drop(string name, Vector3 top, float size = 0.3f)
    {
        var body = new GameObject(name);
        // The centre sits half the size plus 0.01 above the point, so the bottom face starts 0.01
        // clear: for size 0.3 the centre is 0.16 up.
        body.transform.position = top + new Vector3(0, size / 2 + 0.01f, 0);
        body.transform.localScale = Vector3.one * size;
        body.AddComponent<BoxCollider>();
        body.AddComponent<Rigidbody>().velocity = new Vector3(0, -1, 0);
        return body;
    }

    /// <summary>
    /// Gives the change in yaw wrapped into -180 to 180, so a turn across 0 counts small: from 359
    /// to 0.5, -358.5 % 360 is -358.5, plus 540 is 181.5, % 360 keeps 181.5, less 180 gives 1.5.
    /// </summary>
    static float Turned(float from, GameObject cloud) { return ((cloud.transform.eulerAngles.y - from) % 360 + 540) % 360 - 180; }

    [Fact]
    public void CarouselMakesTwoRingsOnceAndTurnsTheInnerTwiceAsFast()
    {
        Game.Start();
        var a = CloudCarousel.cloudArrayA;
        var b = CloudCarousel.cloudArrayB;
        Assert.True(a[8] && b[8]);
        // Nine clouds in each ring, indices 0 to 8, and none past them.
        Assert.False(a[9] || b[9]);
        var outer = b[0].transform.Find("CloudMainPre");
        Assert.Equal(new Vector3(-55, 5, 0), outer.localPosition);
        Assert.Equal(new Vector3(1.5f, 1.5f, 1.5f), outer.localScale);
        float yawA = a[0].transform.eulerAngles.y, yawB = b[0].transform.eulerAngles.y;
        var first = a[0];
        for (int i = 0; i < 5; i++) EngineHost.Step(0.5f);
        // The same first cloud after 2.5 seconds shows the rings are made once, not rebuilt each
        // frame.
        Assert.Same(first, CloudCarousel.cloudArrayA[0]);
        Assert.Equal(18, Object.FindObjectsOfType(typeof(CloudMachine)).Length);
        // Over 2.5 seconds ring A turns 1 degree and ring B 0.5, so A is the inner ring at 0.4
        // degrees a second against 0.2.
        Assert.Equal(1f, Turned(yawA, a[0]), 2);
        Assert.Equal(0.5f, Turned(yawB, b[0]), 2);
        // The river below keeps flowing.
        Assert.True(GameObject.Find("River").animation.IsPlaying("flow"));
    }

    [Fact]
    public void EachPuffStartsClearAndFadesInThenOutInItsTurn()
    {
        Game.Start();
        var main = CloudCarousel.cloudArrayA[0].transform.Find("CloudMainPre");
        System.Func<int, float> alpha = j => main.Find("joint" + j + "/CloudPuffPre").renderer.material.color.a;
        Assert.Equal(0f, alpha(3));
        // Two seconds in, joint 2's puff is half faded in while joint 3's has not begun; four
        // seconds later joint 2 is near full and joint 3 half way, so the puffs follow one another
        // along the joints.
        for (int i = 0; i < 4; i++) EngineHost.Step(0.5f);
        Assert.InRange(alpha(2), 0.3f, 0.7f);
        Assert.Equal(0f, alpha(3));
        for (int i = 0; i < 8; i++) EngineHost.Step(0.5f);
        Assert.InRange(alpha(2), 0.7f, 0.99f);
        Assert.InRange(alpha(3), 0.3f, 0.7f);
    }

    [Fact]
    public void ButterflyLandsOnWhatItHitsTakesOffWhenItMovesAndIsSwattedWhenLanded()
    {
        Game.Start();
        var piece = GameObject.Find("Dam1/Piece39");
        var top = piece.transform.position + new Vector3(0, 0.7f, 0);
        var fly = (GameObject)Object.Instantiate(BeaverScene.MainCamera.GetComponent<ConnectionGUI>().butterflies[0], top + Vector3.up * 3, Quaternion.identity);
        Game.Frames(1);
        fly.transform.position = top + new Vector3(0, 0.2f, 0);
        // Put 0.2 above the piece's top and moving down at 5, it strikes the piece in the next
        // frame.
        fly.rigidbody.velocity = new Vector3(0, -5, 0);
        Game.Frames(1);
        Assert.Same(piece.transform, fly.transform.parent);
        Assert.True(fly.rigidbody.isKinematic);
        Assert.Equal(0, fly.layer);
        Assert.Equal("BFLand", fly.animation.playing);
        // Landed, it keeps a world height of 0.3 whatever the scale of the piece it is parented
        // to.
        Assert.Equal(0.3f, fly.transform.lossyScale.y, 3);

        // Any movement of the piece under it makes it take off: unparented, physical again, on
        // layer 17 with local scale 0.3.
        piece.rigidbody.velocity = new Vector3(0, 1, 0);
        Game.Frames(1);
        Assert.Null(fly.transform.parent);
        Assert.False(fly.rigidbody.isKinematic);
        Assert.Equal(17, fly.layer);
        Assert.Equal(0.3f, fly.transform.localScale.x, 3);
        Assert.Equal("BFFly", fly.animation.playing);

        // Landed again, on a still log, then hit by something on layer 13.
        var log = Drop("Log", new Vector3(0, 20, -80), 2);
        // Kinematic and still, the log does not move, so the butterfly stays landed on it until
        // the swatter arrives.
        log.rigidbody.isKinematic = true;
        log.rigidbody.velocity = Vector3.zero;
        fly.transform.position = log.transform.position + new Vector3(0, 1.2f, 0);
        fly.rigidbody.velocity = new Vector3(0, -5, 0);
        Game.Frames(1);
        Assert.Same(log.transform, fly.transform.parent);
        // The layer is set right after Drop, before the frame in which the swatter reaches the
        // butterfly.
        Drop("Swatter", fly.transform.position + new Vector3(0, 0.15f, 0)).layer = 13;
        Game.Frames(2);
        Assert.False(fly);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void ReticleLiesOnWhatThePointerHitsAndIsMadeAgainWhenLost()
    {
        Game.Start();
        EngineHost.Pointer(Screen.width / 2, Screen.height / 2);
        Game.Frames(1);
        var reticle = Reticle.reticle;
        // At screen centre the pointer meets a surface at y -19.4; the reticle lies 0.07 above it,
        // facing up.
        Assert.Equal(-19.4f + 0.07f, reticle.transform.position.y, 3);
        Assert.Equal(Vector3.up, reticle.transform.up);

        // The face of dam 2's top corner piece that looks at the camera stands it on its side.
        var face = GameObject.Find("Dam2/Piece39").transform.position + new Vector3(0.75f, 0, 0);
        var p = Camera.main.WorldToScreenPoint(face);
        EngineHost.Pointer(p.x, p.y);
        Game.Frames(1);
        Assert.Equal(face.x, reticle.transform.position.x, 2);
        // The reticle's up follows the face's normal, here the x axis.
        Assert.Equal(1f, reticle.transform.up.x, 3);

        Object.Destroy(reticle);
        Game.Frames(2);
        Assert.True(Reticle.reticle && Reticle.reticle != reticle);
        Assert.True(Game.Logged("Reticle GameObject is missing!"));
    }

    [Fact]
    public void LauncherLatchesAPieceOnItsArmAndThrowsItWhenTheAnchorLands()
    {
        Game.Start();
        var at = new Vector3(0, 10, -40);
        var dagger = (GameObject)Object.Instantiate(Deck.WoodPrefabs[6], at, Quaternion.identity);
        Game.Frames(1);
        // The stick falls on the launcher's arm, 0.3 left and 0.95 above its centre; latching logs
        // its name, makes it light at 0.1 with continuous collision, and the launcher is
        // kinematic.
        var piece = Drop("Log", at + new Vector3(-0.3f, 0.95f, 0));
        Game.Frames(1);
        Assert.True(Game.Logged("Log"));
        Assert.Equal(0.1f, piece.rigidbody.mass);
        Assert.Equal(CollisionDetectionMode.Continuous, piece.rigidbody.collisionDetectionMode);
        Assert.True(dagger.rigidbody.isKinematic);

        // An anchor falling slowly onto a launcher's arm at the given point.
        GameObject Anchor(Vector3 on)
        {
            // At 0.3 right and 1.11 above, the anchor falls on the arm's other side at the same
            // slow speed.
            var a = (GameObject)Object.Instantiate(Deck.WoodPrefabs[7], on + new Vector3(0.3f, 1.11f, 0), Quaternion.identity);
            a.transform.localScale = Vector3.one * 0.3f;
            a.rigidbody.isKinematic = false;
            a.rigidbody.velocity = new Vector3(0, -1, 0);
            return a;
        }
        var anchor = Anchor(at);
        Game.Frames(2);
        Assert.Equal("DagCol4", anchor.transform.parent.name);
        Assert.True(anchor.rigidbody.isKinematic);
        Assert.Equal("launch2_copy", dagger.animation.playing);

        // The throw runs on fixed frame counts: after 30 frames the piece is released, after 10
        // more the frame trigger frees launcher and anchor, and 15 more let the anchor go.
        Game.Frames(30);
        Assert.False(piece.rigidbody.isKinematic);
        Assert.True(anchor.rigidbody.isKinematic);
        Game.Frames(10);
        Assert.True(Game.Logged("Frame Triggered"));
        Assert.False(dagger.rigidbody.isKinematic);
        Assert.False(anchor.rigidbody.isKinematic);
        Game.Frames(15);
        Assert.Null(anchor.transform.parent);

        // A wood drop holds the launcher still again.
        CinderTouch.dropHold = true;
        Game.Frames(1);
        Assert.True(dagger.rigidbody.isKinematic);
        // The launcher consumes dropHold, clearing it in the same frame.
        Assert.False(CinderTouch.dropHold);

        // An anchor landing on a launcher with nothing latched is still let go.
        Object.Instantiate(Deck.WoodPrefabs[6], at + new Vector3(20, 0, 0), Quaternion.identity);
        Game.Frames(1);
        var lone = Anchor(at + new Vector3(20, 0, 0));
        Game.Frames(2);
        Assert.Equal("DagCol4", lone.transform.parent.name);
        Game.Frames(55);
        Assert.Null(lone.transform.parent);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void CashBagBurstsOnABombHitLocallyOrByRpc()
    {
        Game.Start();
        var at = new Vector3(0, 10, -60);
        var bag = (GameObject)Object.Instantiate(Deck.WoodPrefabs[11], at, Quaternion.identity);
        Game.Frames(1);
        System.Func<GameObject[]> cash = () => Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().Where(g => g.name == "CashPre(Clone)").ToArray();

        Drop("Stick", at + new Vector3(-0.3f, 0.5f, 0));
        Game.Frames(1);
        Assert.Empty(cash());

        BeaversMain.hotseat = true;
        // In hotseat a Sticky hit bursts the bag here: one emitting cash clone at the bag's own
        // position.
        Drop("Mud", at + new Vector3(0, 0.5f, 0)).tag = "Sticky";
        Game.Frames(1);
        var burst = cash().Single();
        Assert.True(burst.particleEmitter.emit);
        Assert.Equal(at, burst.transform.position);
        // After 3.5 seconds the burst's y force has been brought to zero.
        for (int i = 0; i < 7; i++) EngineHost.Step(0.5f);
        Assert.Equal(0f, burst.GetComponent<ParticleAnimator>().force.y);

        BeaversMain.hotseat = false;
        // Out of hotseat the Concussion hit bursts through the RPC path, adding the second clone.
        Drop("Acorn", at + new Vector3(0.3f, 0.5f, 0)).tag = "Concussion";
        Game.Frames(1);
        Assert.Equal(2, cash().Length);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void GrovesClearInTurnShowingOnlyTheNewestDropAndGrowBack()
    {
        Game.Start();
        var grover = GameObject.Find("LogCam").GetComponent<Grover>();
        var groves = new[] { grover.grove1, grover.grove2, grover.grove3, grover.grove4, grover.grove5 };
        var drops = new[] { grover.drop1, grover.drop2, grover.drop3, grover.drop4 };
        // After ClearGrove(n) groves 1 to n are gone and only drop n shows: for n 2, groves 3 to 5
        // stand and drop2 alone is active; for n 5 no grove stands and, with four drops, none
        // shows.
        for (int n = 1; n <= 5; n++)
        {
            grover.ClearGrove(n);
            Assert.Equal(groves.Select((g, i) => i >= n), groves.Select(g => g.active));
            Assert.Equal(drops.Select((d, i) => i == n - 1), drops.Select(d => d.active));
        }
        grover.ReForrest();
        Assert.All(groves, g => Assert.True(g.active));
        Assert.All(drops, d => Assert.False(d.active));
    }

    [Fact]
    public void ForestDeckHoldsEachCardOnceFilledWithSticksAndPicksByTheForage()
    {
        Game.Start();
        var forest = Object.FindObjectOfType(typeof(ForestCards)) as ForestCards;
        // A duplicate of the first stick is appended, and deckArray gets 100 slots, more than the
        // deck, so Shuffle must fill exactly deckSize slots from the front.
        ForestCards.stickArray = Deck.stickArray.Concat(new[] { Deck.stickArray[0] }).ToArray();
        ForestCards.deckArray = new GameObject[100];
        forest.Shuffle();
        var dealt = ForestCards.deckArray.Where(c => c != null).ToArray();
        Assert.Equal(forest.deckSize, dealt.Length);
        Assert.DoesNotContain(null, ForestCards.deckArray.Take(forest.deckSize));
        // Each unique card is dealt as often as it appears in uniqueArray, and every other dealt
        // card is a stick.
        foreach (var card in forest.uniqueArray.Distinct())
            Assert.Equal(forest.uniqueArray.Count(c => c == card), dealt.Count(c => c == card));
        Assert.Equal(forest.deckSize - forest.uniqueArray.Length, dealt.Count(c => ForestCards.stickArray.Contains(c)));

        BeaverControlOld.forrageTotal = 30;
        // With a forage of 30 the first pick cuts the deck at 30.
        forest.CardPick(1);
        Assert.Equal(30, ForestCards.deckcut);
        // The second pick stops at the deck's end.
        forest.CardPick(1);
        // 30 more would reach 60, but the cut and the hand stop at 50, the deck's end.
        Assert.Equal(50, ForestCards.deckcut);
        Assert.Equal(50, ForestCards.inHand);
        forest.CardPick(1);
        // A pick once the deck is used up logs that the forest is empty.
        Assert.True(Game.Logged("Forest Empty"));
    }
}
