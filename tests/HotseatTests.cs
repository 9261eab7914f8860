/*
 * Plays a hotseat game through its on-screen flow: the Hotseat button, coin toss, family naming,
 * job picking by clicking beavers, defence placement, volley loading and launch, the wood shop and
 * End Turn. Input goes in through EngineHost pointer, mouse and axis calls and Game.ClickAt, whose
 * y is measured from the top and flipped for EngineHost.Pointer. Results are read from the game's
 * static tables, keyed by a name plus the player number. Since the coin decides which family
 * starts, each test takes the player from StartHotseat and derives the other as 3 - p. Most tests
 * end by requiring EngineHost.errors to be empty.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class HotseatTests
{
    // The coin toss and "goes first" captions wait 9 seconds of game time; long frames get there
    // in fewer steps (physics still steps at 0.02).
    static void WaitCoinToss() { EngineHost.Run(9.5f, 0.25f); }

    /// <summary>
    /// The first control drawn on the last GUI pass with this style, or null; ClickStyle lists the
    /// styles on screen when it is missing.
    /// </summary>
    static GUIHost.Control Styled(string style) { return GUIHost.Controls.FirstOrDefault(c => c.style == style); }

    static void ClickStyle(string style)
    {
        var c = Styled(style);
        Assert.True(c != null, style + " not on screen: " + string.Join(", ", GUIHost.Controls.Select(x => x.style + " " + x.text)));
        // Clicks the control's centre, which is already measured from the top, as ClickAt expects.
        Game.ClickAt(c.center.x, c.center.y);
    }

    // Screen point of a scene position, y from the top.
    static Vector2 OnScreen(Vector3 position)
    {
        // WorldToScreenPoint measures y from the bottom; flipping it matches ClickAt's top origin.
        var p = Camera.main.WorldToScreenPoint(position);
        return new Vector2(p.x, Screen.height - p.y);
    }

    static void ClickOn(Vector3 position) { var p = OnScreen(position); Game.ClickAt(p.x, p.y); }

    /// <summary>
    /// EngineHost.Pointer takes y from the bottom, so the flip is undone here, then one step lets
    /// the game see the move.
    /// </summary>
    static void PointAt(Vector3 position) { var p = OnScreen(position); EngineHost.Pointer(p.x, Screen.height - p.y); EngineHost.Step(); }

    /// <summary>
    /// The static table h holds per-family arrays under a name followed by the player number, for
    /// example "beaverArray2".
    /// </summary>
    static GameObject Beaver(int player, int i) { return ((GameObject[])BeaverControl.h["beaverArray" + player])[i]; }

    /// <summary>
    /// A job is read from the tag of the beaver's job-title object: Gather, Attack, Defend, Bees or
    /// Mud.
    /// </summary>
    static string Job(int player, int i) { return ((GameObject[])BeaverControl.h["beaverJob" + player])[i].tag; }

    /// <summary>
    /// Convert.ToInt32 accepts the boxed number whatever numeric type it is stored as.
    /// </summary>
    static int Total(string name, int player) { return Convert.ToInt32(BeaverControl.h[name + player]); }

    /// <summary>
    /// Clicks the screen point of the beaver's BeavColli child.
    /// </summary>
    static void ClickBeaver(int player, int i) { ClickOn(Beaver(player, i).transform.Find("BeavColli").position); }

    static int StartHotseat()
    {
        Game.Start();
        Game.Click("Button", "Hotseat");
        WaitCoinToss();
        // The family the coin made first; the tests play as this player.
        return BeaversMain.playerTurn;
    }

    static void NameFamily(string name)
    {
        // Clicking focuses the field; one step lets it take the typed text before SaveBtn is
        // clicked.
        ClickStyle("textfield");
        GUIHost.Type(name);
        EngineHost.Step();
        ClickStyle("SaveBtn");
    }

    // Clicks each of the player's beavers the given number of times (jobs cycle Gather, Attack,
    // Defend), then Done.
    static void PickJobs(int player, params int[] clicks)
    {
        // clicks[i] is the click count for beaver i: 0 keeps Gather, 1 gives Attack, 2 gives
        // Defend, so (0, 1, 2) yields Gather, Attack, Defend.
        for (int i = 0; i < 3; i++)
            for (int k = 0; k < clicks[i]; k++) ClickBeaver(player, i);
        Game.Click("Button", "Done");
    }

    [Fact]
    public void HotseatStartsWithCoinTossAndNamePrompt()
    {
        Game.Start();
        Assert.NotNull(Game.Control("Button", "HOST"));
        Game.Click("Button", "Hotseat");
        Assert.True(BeaversMain.gameStarted);
        // The turn is set as soon as Hotseat is clicked; the captions and the name prompt appear
        // only after the wait.
        Assert.True(BeaversMain.playerTurn == 1 || BeaversMain.playerTurn == 2);
        WaitCoinToss();
        Assert.True(Game.Logged("goes first") || Game.Logged("first"));
        var field = GUIHost.Find("TextField", "textfield");
        // The name field starts filled with "player " and the number of the family on turn.
        Assert.Equal("player " + BeaversMain.playerTurn, field.text);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void SaveNamesTheFamilyAndShowsItsJobTitles()
    {
        int p = StartHotseat();
        NameFamily("Oak");
        Assert.False(BeaverControl.getName);
        // The name is stored as a char array; the derived forms are upper-cased, so "Oak" gives
        // "OAK's" and "the^OAK's".
        Assert.Equal("Oak", new string((char[])BeaverControl.h["surname" + p]));
        Assert.Equal("OAK's", BeaverControl.h["shortFam" + p]);
        Assert.Equal("the^OAK's", BeaverControl.h["familyName" + p]);
        Assert.NotNull(Game.Control("Button", "Done"));
        for (int i = 0; i < 3; i++)
        {
            Assert.True(((GameObject[])BeaverControl.h["beaverJob" + p])[i].active);
            Assert.Equal("Gather", Job(p, i));
        }
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void ClicksCycleJobsLockedBeaversStayAndDoneTalliesAndPlaces()
    {
        int p = StartHotseat();
        NameFamily("Oak");
        // Gather -> Attack -> Defend -> Gather.
        ClickBeaver(p, 0);
        Assert.Equal("Attack", Job(p, 0));
        ClickBeaver(p, 0);
        Assert.Equal("Defend", Job(p, 0));
        ClickBeaver(p, 0);
        Assert.Equal("Gather", Job(p, 0));
        // A stung beaver is marked Bees and a click leaves it so.
        BeaverControl.stungBeavers = new[] { Beaver(p, 2) };
        Game.Frames(1);
        Assert.Equal("Bees", Job(p, 2));
        ClickBeaver(p, 2);
        Assert.Equal("Bees", Job(p, 2));
        ClickBeaver(p, 1);
        Game.Click("Button", "Done");
        // Beaver 0 gathers, beaver 1 attacks after one click and beaver 2 is stung, so the tallies
        // are 1 forage, 1 shot, 0 defend.
        Assert.Equal(1, Total("forrageTotal", p));
        Assert.Equal(1, Total("shotTotal", p));
        Assert.Equal(0, Total("defendTotal", p));
        Assert.Equal(1, BeaversMain.shotCount);
        // The attacker and the stung beaver go to the front slots, the gatherer to the forest.
        float front = p == 1 ? 50.19f : 18.4f;
        Assert.Equal(front, Beaver(p, 1).transform.position.z, 2);
        Assert.Equal(p == 1 ? -10.033f : -12.0f, Beaver(p, 0).transform.position.x, 2);
        Assert.True(BeaverControl.attackRound);
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void DefenderFollowsTheReticleIsPlacedOnClickAndDoneStartsTheAttack()
    {
        int p = StartHotseat();
        NameFamily("Oak");
        PickJobs(p, 0, 1, 2);
        Assert.True(BeaverControl.defenceRound);
        // The pointer moves with no click; two frames let the defender follow the reticle, held 2
        // units above it.
        EngineHost.Pointer(512, 400);
        Game.Frames(2);
        var aim = Reticle.reticle.transform.position;
        Assert.Equal(aim + new Vector3(0, 2, 0), Beaver(p, 2).transform.position);
        Game.ClickAt(512, 368);
        Assert.True(Game.Logged("BabyBeaver" + p + "(Clone) place 2"));
        // Once placed, the defender turns dynamic and no longer follows the pointer.
        Assert.False(Beaver(p, 2).rigidbody.isKinematic);
        var placed = Beaver(p, 2).transform.position;
        EngineHost.Pointer(300, 300);
        Game.Frames(2);
        Assert.Equal(placed.x, Beaver(p, 2).transform.position.x);
        // Done ends the defence round and opens the attack, whose panel shows the MudButton.
        Game.Click("Button", "Done");
        Assert.False(BeaverControl.defenceRound);
        Assert.True(BeaverControl.attackRound);
        Assert.NotNull(Styled("MudButton"));
        Assert.Empty(EngineHost.errors);
    }

    // A defender lunging at a bomb lets go of every layer-17 child of its root, side by side too.
    [Fact]
    public void LungingDefenderLetsGoOfItsLayer17Children()
    {
        int p = StartHotseat();
        var beaver = Beaver(p, 0);
        var zone = beaver.transform.Find("VisionZone");
        // The zone is switched on by hand, and the bomb is spawned at its centre with gravity off
        // so that it stays inside.
        zone.gameObject.active = true;
        var perched = new[] { new GameObject("Fly1"), new GameObject("Fly2") };
        foreach (var fly in perched) { fly.layer = 17; fly.transform.parent = beaver.transform; }
        var bomb = (GameObject)UnityEngine.Object.Instantiate(BeaverScene.MainCamera.GetComponent<BeaversMain>().bombs[0], zone.position, Quaternion.identity);
        bomb.rigidbody.useGravity = false;
        Game.Frames(2);
        Assert.Equal("lunge", beaver.animation.playing);
        Assert.All(perched, fly => Assert.Null(fly.transform.parent));
    }

    [Fact]
    public void LaunchedVolleyLeavesTheCannonAtSliderTimesAndLands()
    {
        int p = StartHotseat();
        NameFamily("Oak");
        PickJobs(p, 0, 1, 1);
        // Cup 1: mud -> acorn -> mud; with no hive the hive type is never offered.
        ClickStyle("MudButton");
        Assert.Equal(1, ((int[])BeaverGUI.h["bombs" + p])[0]);
        ClickStyle("MudButton");
        Assert.Equal(0, ((int[])BeaverGUI.h["bombs" + p])[0]);
        BeaverGUI.h["hivecount" + p] = 1;
        ClickStyle("MudButton");
        ClickStyle("MudButton");
        Assert.Equal(2, ((int[])BeaverGUI.h["bombs" + p])[0]);
        Assert.Equal(0, BeaverGUI.h["hivecount" + p]);
        ClickStyle("MudButton");
        Assert.Equal(0, ((int[])BeaverGUI.h["bombs" + p])[0]);
        Assert.Equal(1, BeaverGUI.h["hivecount" + p]);
        // Cup 1 takes the hive again (shot 2 of the two uses it).
        ClickStyle("MudButton");
        ClickStyle("MudButton");

        // A click in the view opens the aim; each shot is locked on the dam.
        Game.ClickAt(512, 300);
        Assert.True(BeaversMain.shotBoo);
        var dam = GameObject.Find("Dam" + (3 - p)).transform;
        var target = OnScreen(dam.Find("Piece37").position);
        Game.ClickAt(target.x, target.y);
        Assert.InRange(((Vector3[])Shooter.h["shotArray" + p])[0].z, dam.Find("Piece37").position.z - 1, dam.Find("Piece37").position.z + 1);
        // The second slider set to step 4: 4 * 0.25 + 0.5 = 1.5 s.
        var slider = GUIHost.Controls.Where(c => c.kind == "Slider").ToList();
        Assert.Equal(2, slider.Count);
        // Clicked at 4/16 of the second slider's width; the first slider is left at its 0.5-second
        // start.
        Game.ClickAt(slider[1].rect.x + slider[1].rect.width * 4 / 16, slider[1].center.y);
        ClickStyle("LaunchBtn");
        Assert.True(Shooter.timeLaunch);
        Assert.False(BeaversMain.shotBoo);
        Assert.Equal(0.5f, Shooter.hSlider1);
        Assert.Equal(1.5f, Shooter.hSlider2);
        float launched = Shooter.clickTime;
        var fired = new float[2];
        // Steps until both bombs are live or 2 seconds pass, storing each bomb's time since launch
        // under the live count it was fired at.
        while (Time.time < launched + 2 && BeaverControl.liveBombs < 2)
        {
            int before = BeaverControl.liveBombs;
            Game.Frames(1);
            if (BeaverControl.liveBombs > before) fired[before] = Time.time - launched;
        }
        // Each bomb may leave up to 0.06 seconds after its slider time.
        Assert.InRange(fired[0], 0.5f, 0.56f);
        Assert.InRange(fired[1], 1.5f, 1.56f);
        Assert.Equal(0, Total("shotTotal", p));
        Assert.False(Shooter.timeLaunch);
        // Two and a half seconds more in 0.1-second frames let both bombs land, bringing liveBombs
        // back to 0.
        EngineHost.Run(2.6f, 0.1f);
        Assert.Equal(0, BeaverControl.liveBombs);
        Assert.True(Game.Logged("hotseat liveBomb minus"));
        // The hive card is spent once fired: its cup is back to mud, the stock stays empty.
        Assert.True(Game.Logged("BeeHivePre(Clone)"));
        Assert.Equal(0, ((int[])BeaverGUI.h["bombs" + p])[0]);
        Assert.Equal(0, BeaverGUI.h["hivecount" + p]);
        Assert.NotNull(Game.Control("Button", "Done"));
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void OutOfRangeReleaseKeepsTheLockedTarget()
    {
        int p = StartHotseat();
        NameFamily("Oak");
        PickJobs(p, 0, 1, 0);
        Game.ClickAt(512, 300);
        var locked = ((Vector3[])Shooter.h["shotArray" + p])[0];
        // Held on the far corner of the aiming view, away from the cannon, then released.
        EngineHost.Pointer(p == 1 ? 2 : 1022, Screen.height - 2);
        EngineHost.MouseDown();
        Game.Frames(3);
        EngineHost.MouseUp();
        Game.Frames(1);
        // The locked target is unchanged, and the log holds exactly one "click" line over the
        // whole test.
        Assert.Equal(locked, ((Vector3[])Shooter.h["shotArray" + p])[0]);
        Assert.Equal(1, EngineHost.log.Count(l => l == "click"));
    }

    [Fact]
    public void StickyBombsMergeIntoBigThenMega()
    {
        int p = StartHotseat();
        NameFamily("Oak");
        PickJobs(p, 0, 1, 1);
        var main = BeaverScene.MainCamera.GetComponent<BeaversMain>();
        // Spawns a mud bomb with gravity off and a z speed, counted in liveBombs as a fired shot
        // would be.
        GameObject Bomb(Vector3 at, float speed)
        {
            var b = (GameObject)UnityEngine.Object.Instantiate(main.bombs[0], at, Quaternion.identity);
            b.rigidbody.useGravity = false;
            b.rigidbody.velocity = new Vector3(0, 0, speed);
            BeaverControl.liveBombs++;
            return b;
        }
        // The first two start 0.55 apart and close on each other, so within two frames they merge
        // into one bomb of scale 1.75.
        var first = Bomb(new Vector3(0, 10, 35), 0.1f);
        Bomb(new Vector3(0, 10, 35.55f), -2);
        Game.Frames(2);
        Assert.Equal(1.75f, first.transform.localScale.x, 3);
        Assert.Equal(1, BeaverControl.liveBombs);
        Bomb(new Vector3(0, 10, 35.8f), -2);
        Game.Frames(15);
        Assert.True(first.transform.localScale.x > 1.75f);
        Assert.Equal(1, BeaverControl.liveBombs);
        // 3.0625 is 1.75 × 1.75.
        Assert.True(Game.Logged("bomb size x 3.0625"));
    }

    // Near the deck's end the shop deals only the cards left before its last index.
    [Fact]
    public void ForageNearTheDecksEndDealsOnlyTheCardsLeft()
    {
        int p = StartHotseat();
        NameFamily("Oak");
        // The last three deck entries become the same stick card and the cut moves to 47, so only
        // entries 47 and 48 are dealt and the cut ends at 49.
        for (int i = 47; i < 50; i++) WoodCardDeck.deckArray[i] = GameObject.Find("LogCam").GetComponent<WoodCardDeck>().stickArray[0];
        WoodCardDeck.deckcut = 47;
        PickJobs(p, 0, 0, 0);
        Game.Frames(1);
        Assert.Equal(2, ((GameObject[])WoodCardDeck.PlayerStateTable["woodPile" + p]).Length);
        Assert.Equal(49, WoodCardDeck.deckcut);
        Assert.Equal(2, GUIHost.Controls.Count(c => c.style == "CardBG"));
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void AllGatherSkipsTheAttackAndEndTurnPassesToTheOtherFamily()
    {
        int p = StartHotseat();
        int o = 3 - p;
        NameFamily("Oak");
        PickJobs(p, 0, 0, 0);
        Game.Frames(1);
        // No shots: the attack Done panel presses itself and the wood shop opens with 3 cards.
        Assert.True(BeaversMain.woodshop);
        Assert.False(BeaverControl.attackRound);
        var pile = (GameObject[])WoodCardDeck.PlayerStateTable["woodPile" + p];
        Assert.Equal(3, pile.Length);
        Assert.Equal(3, WoodCardDeck.deckcut);
        Assert.Equal(0, Total("forrageTotal", p));
        Assert.Equal(3, GUIHost.Controls.Count(c => c.style == "CardBG"));
        EngineHost.Run(3.1f, 0.1f);
        Assert.Equal(0, GUIHost.Controls.Count(c => c.style == "CardBG"));
        // Pick the second piece, turn it over the weatherstrip, drop it in the field.
        var icons = GUIHost.Controls.Where(c => c.style == "CardSI").ToList();
        var names = icons.Select(c => c.text).ToArray();
        // Clicking 20 pixels right of the second icon's centre selects that piece (sort 1).
        Game.ClickAt(icons[1].center.x + 20, icons[1].center.y);
        Assert.Equal(1, WoodCardDeck.PlayerStateTable["sort" + p]);
        var piece = pile[1];
        var turned = piece.transform.rotation;
        EngineHost.Pointer(200, 100);
        EngineHost.MouseDown();
        // Holding the button with Mouse X at 3 for one step turns the selected piece; the axis is
        // reset afterwards.
        EngineHost.Axis("Mouse X", 3);
        EngineHost.Step();
        EngineHost.MouseUp();
        EngineHost.Axis("Mouse X", 0);
        EngineHost.Step();
        Assert.NotEqual(turned, piece.transform.rotation);
        // A click in the field drops the piece: it turns dynamic and leaves the pile.
        Game.ClickAt(512, 300);
        Assert.False(piece.rigidbody.isKinematic);
        Assert.Equal(2, ((GameObject[])WoodCardDeck.PlayerStateTable["woodPile" + p]).Length);
        // The first piece dropped too, the piece left keeps its own name.
        icons = GUIHost.Controls.Where(c => c.style == "CardSI").ToList();
        Game.ClickAt(icons[0].center.x + 20, icons[0].center.y);
        Game.ClickAt(512, 300);
        Assert.Equal(new[] { names[2] }, GUIHost.Controls.Where(c => c.style == "CardSI").Select(c => c.text));
        // End Turn: the other family's turn begins with its name prompt.
        Game.Click("Button", "End Turn");
        Assert.Equal(o, BeaversMain.playerTurn);
        Assert.False(BeaversMain.woodshop);
        Game.Frames(1);
        // One frame after End Turn the counter reaches 1.5 and the current cannon switches to the
        // other family's.
        Assert.Equal(1.5f, BeaversMain.turnCounter);
        Assert.Same(p == 1 ? BeaverScene.MainCamera.GetComponent<BeaversMain>().cannonB : BeaverScene.MainCamera.GetComponent<BeaversMain>().cannonA, BeaversMain.currentCannon);
        WaitCoinToss();
        // The other family's turn opens with the coin wait and its own name prompt, and its
        // beavers take clicks as before.
        Assert.Equal("player " + o, GUIHost.Find("TextField", "textfield").text);
        NameFamily("Elm");
        Assert.Equal("the^ELM's", BeaverControl.h["familyName" + o]);
        ClickBeaver(o, 0);
        Assert.Equal("Attack", Job(o, 0));
        Assert.Empty(EngineHost.errors);
    }
}
