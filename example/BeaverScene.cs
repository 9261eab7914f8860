// The scene the scripts expect, built by code as the engine's scene file would hold it: the objects
// they find, the scripts where they look for them, the inspector fields they read; missing art is a
// blank placeholder named after what it stands for. The layout follows the scripts: the job line-up
// at x 20 (BeaverControl), dam 1 at z 43.65 and dam 2 at z 27.35 with their tops at y -8.2 (BeaverAI's
// defender logs, Shooter's default targets), ponds beyond them (Catfish), cannons at the attack slots.
using System.Linq;
using UnityEngine;

public static class BeaverScene
{
    public static GameObject MainCamera;

    public static void Build()
    {
        // Project settings: butterflies (layer 17) fly through each other.
        Physics.IgnoreLayerCollision(17, 17);
        var skin = new GUISkin { name = "BeaverSkin" };
        // ConnectionGUI takes customStyles[29] to be "ChatBubble".
        skin.customStyles = ("BarkPiece BombCupLarge CardBG CardBGShot CardHilight CardLI CardSI DeleteBtn DoneButton EndTurn " +
            "Family1 Family2 HostButton Hotseat IntroStump JoinButton LaunchBtn LoadBtn MudButton NamePlate NetField " +
            "NetLabel PineBed PlayBtn SaveBtn SaveStump WaitLabel WaitLabel2 MusicLabel ChatBubble").Split(' ').Select(Style).ToArray();
        var captionTexture = new RenderTexture { name = "CaptionTexture", width = 512, height = 256 };
        var stripTexture = new RenderTexture { name = "WeatherStrip", width = 280, height = 275 };
        var snaps = Clips("Snap", 3);

        Shape(Go("Ground", V(0, -20.4f, 35), V(200, 2, 200))).AddComponent<BoxCollider>();

        // BeaversMain's dams, probed by Pressure at pieces 35..39 (the top row) 0.5 below centre by a
        // 4-unit ray along z: 8 touching rows of 5 pieces, one deep, 1.4 high, piece i = row * 5 + column.
        var dam1 = Dam("Dam1", 43.65f, snaps);
        var dam2 = Dam("Dam2", 27.35f, snaps);

        // BeaversMain's cannons, at the launch height the aiming assumes (-6.990827); player 2's is
        // 2.5 nearer the river than its attack slot, or dam 1 would be beyond the 15-unit launch.
        var cannonA = Cannon("CannonA", V(-0.281f, -6.990827f, 50.19f), 0, 1);
        var cannonB = Cannon("CannonB", V(-0.281f, -6.990827f, 20.91f), 180, 2);

        // Signature shows this splat when Texter's signature bomb hits the name plate at (-6, -0.2, 31.75).
        var splatPlane = Shape(Go("SplatPlane", V(-5.9f, -0.2f, 31.75f), One));
        splatPlane.transform.eulerAngles = V(90, 90, 0);
        splatPlane.renderer.enabled = false;

        // BeaversMain.bombs by cup type (0 mud, 1 acorn, 2 hive; BallSpin) and their splat (SplatSounds).
        var splat = new GameObject("SplatPre");
        splat.AddComponent<ParticleEmitter>();
        splat.AddComponent<ParticleAnimator>().autodestruct = true;
        Sound(splat, "Splat1", 0.4f).playOnAwake = true;
        splat.AddComponent<SplatSounds>().splats = Clips("Splat", 3);
        Prefab(splat);
        var shouts = Clips("Shout", 2);
        var mudBomb = Prefab(Bomb("MudBallPre", "Sticky", splat, shouts));
        var acornBomb = Prefab(Bomb("AcornPre", "Concussion", splat, shouts));
        var hive = Bomb("BeeHivePre", "Concussion", splat, shouts);
        var swarm = Go("Swarm", Vector3.zero, One, hive);
        swarm.AddComponent<ParticleEmitter>();
        swarm.AddComponent<NetworkView>();
        Prefab(hive);

        // DefenceZone and BeaverColli: the acorn over a knocked-out beaver.
        var koAcorn = Thing("KOAcornPre", "spin");
        koAcorn.AddComponent<NetworkView>();
        Prefab(koAcorn);

        // BeaverControl's beavers: collisions report the root (tag Beaver, layer 11, body, BeaverColli,
        // "VisionZone"); job clicks hit "BeavColli", the layer-11 box.
        var beaverMesh = new Mesh { name = "Beaver" };
        var beaverSkin = Mat("BeaverSkin");
        var mudMesh = new Mesh { name = "BeaverMud" };
        var mudSkin = Mat("BeaverMudSkin");
        GameObject Beaver(string name, float size)
        {
            var beaver = Mark(Go(name, Vector3.zero, One * size), "Beaver", 11);
            Body(beaver, true);
            Anim(beaver, "blink", "coin", "defend", "outcold", "mudIdle", "wipe", "lunge", "blasted", "stun",
                "StepUp", "ChewLeft_copy", "ChewRight");
            // The server moves the beavers (the client sends it its defenders' places); the client shows them.
            beaver.AddComponent<NetworkView>().observed = beaver.rigidbody;
            beaver.AddComponent<BeaverColli>().ghostBombs = koAcorn;
            var body = Go("BeaverMesh", Vector3.zero, One, beaver).AddComponent<SkinnedMeshRenderer>();
            body.sharedMesh = beaverMesh;
            body.sharedMaterial = beaverSkin;
            Mark(Go("BeavColli", V(0, 0.6f, 0), V(0.8f, 1.2f, 0.8f), beaver), "Beaver", 11).AddComponent<BoxCollider>();
            var zone = Zone(beaver, 8);
            zone.mudMesh = mudMesh;
            zone.cleanMesh = beaverMesh;
            zone.mudSkin = mudSkin;
            zone.ghostBombs = koAcorn;
            return Prefab(beaver);
        }

        // Hatcher's egg hatches into the shell (Hatcher2), the shell into the hawk (Hatcher3).
        var hawk = Mark(Thing("HawkPre", "hatch", "fly", "lunge"), "Hawk", 11);
        Body(hawk, true);
        hawk.AddComponent<ParticleEmitter>().emit = false;
        Sound(hawk, "HawkCry");
        hawk.AddComponent<NetworkView>();
        hawk.AddComponent<Hatcher3>();
        Mark(Go("HawkColli", V(0, 0.5f, 0), V(1.2f, 0.8f, 1.2f), hawk), "Hawk", 11).AddComponent<BoxCollider>();
        Zone(hawk, 10);
        Prefab(hawk);
        var shell = Thing("EggShellPre", "burst2");
        shell.AddComponent<NetworkView>();
        var crack = shell.AddComponent<Hatcher2>();
        crack.hatchling = hawk;
        crack.crackSound = Clips("Crack", 2);
        Prefab(shell);
        // An egg has a body for Hatcher but no collider, so it rides its nest down.
        GameObject Egg(string name, Vector3 position, GameObject nest)
        {
            var egg = Shape(Go(name, position, V(0.5f, 0.6f, 0.5f), nest));
            Body(egg, true);
            Sound(egg, "EggBump");
            var hatcher = egg.AddComponent<Hatcher>();
            hatcher.hatchling = shell;
            hatcher.hatchColor = new Color(0.6f, 0.8f, 1);
            hatcher.airspace = new[] { -1.3f, 3.3f };
            return egg;
        }
        // Hatcher finds "BlueEggPre" by name: a forest nest egg at rest, tagged so ResetGame's sweep leaves it.
        Egg("BlueEggPre", V(-20, -18.8f, 35), null).tag = "Egg";

        // WoodCardDeck's cards: layer 10, LogCam (one piece) or Combo (children drop together), hidden
        // and held until shown and dropped; the hive card is the hive bomb, counted but never placed.
        GameObject Stick(string name)
        {
            var stick = Card(name);
            Sound(stick, "Snap1");
            stick.AddComponent<StickSounds>().snaps = snaps;
            return Prefab(stick);
        }
        GameObject Nest(string name, string eggName)
        {
            var nest = Card(name, "Combo");
            Egg(eggName, V(0, 0.6f, 0), nest).renderer.enabled = false;
            return Prefab(nest);
        }
        var dagger = Card("DaggerPre");
        // The launch clips call CinderTouch.FrameTrigger as the arm comes over.
        foreach (var launch in Anim(dagger, "hold", "launch_copy", "launch2_copy").Skip(1))
            launch.AddEvent(new AnimationEvent { functionName = "FrameTrigger", time = 0.7f });
        // The arm's cup (DagCol3) and the anchor pad (DagCol4) stand above the card's box, so what
        // lands on them touches them first.
        Go("DagCol3", V(-0.3f, 0.8f, 0), V(0.4f, 0.3f, 1), dagger).AddComponent<BoxCollider>();
        Go("DagCol4", V(0.3f, 0.8f, 0), V(0.4f, 0.3f, 1), dagger).AddComponent<BoxCollider>();
        dagger.AddComponent<CinderTouch>();
        var cat = Card("CatPre");
        Anim(cat, "idle", "flip", "plug", "clawed");
        var catfish = cat.AddComponent<Catfish>();
        catfish.statename = "idle";
        catfish.fishLife = 10;
        Go("CatColA", Vector3.zero, One, cat).AddComponent<BoxCollider>();
        var tire = Card("TirePre");
        Sound(tire, "Tire");
        var cash = new GameObject("CashPre");
        cash.AddComponent<ParticleEmitter>().emit = false;
        cash.AddComponent<ParticleAnimator>().force = V(0, 2, 0);
        var knapsack = Card("KnapsackPre");
        knapsack.AddComponent<CooperBag>().emitter = Prefab(cash);

        // RiverScript's ponds beyond the dams, triggers on the Water layer (4): a click on the water
        // seen over a dam drops a fish 4 above it, into the pond.
        var plunk = Thing("KerplunkPre", "lakedrop");
        Sound(plunk, "Kerplunk");
        Prefab(plunk);
        foreach (var z in new[] { 52.15f, 18.85f })
        {
            var pond = Mark(Go(z > 35 ? "Pond1" : "Pond2", V(0.8f, -15.7f, z), V(30, 7.4f, 15.7f)), "Untagged", 4);
            pond.AddComponent<BoxCollider>().isTrigger = true;
            pond.AddComponent<RiverScript>().kerplunker = plunk;
        }
        // Scenery: the river's flowing water (AnimationSpeed) and the sky dome seen from inside (ReverseNormals).
        var water = Thing("River", "flow");
        water.transform.position = V(0.8f, -15, 35.5f);
        water.transform.localScale = V(30, 0.1f, 16);
        water.animation.clip.wrapMode = WrapMode.Loop;
        var flow = water.AddComponent<AnimationSpeed>();
        flow.statename = flow.clipname = "flow";
        Shape(Go("SkyDome", V(0, 0, 35), One * 300)).AddComponent<ReverseNormals>().reverseNormals = true;

        // "LogCam" (WoodCardDeck, Grover, SoundForest; Texter's GUI captions): the card camera, facing
        // the drawn cards at (54.8, -7.3, 38.9) and the names captioned at x 40..50.
        var logCam = Go("LogCam", V(61, -7.3f, 38.9f), One);
        logCam.transform.eulerAngles = V(0, -90, 0);
        var logCamera = logCam.AddComponent<Camera>();
        logCamera.enabled = false;
        logCamera.fieldOfView = 40;
        logCamera.targetTexture = stripTexture;
        Sound(logCam, "ForestSong1", 0.8f);
        logCam.AddComponent<NetworkView>();
        var deck = logCam.AddComponent<WoodCardDeck>();
        deck.wstexture = stripTexture;
        deck.customSkin = skin;
        deck.WoodPrefabs = new[] { Prefab(Card("BigLogPre")), Nest("NestnEggPre", "BlueEggPre"), Nest("NestnEggPreBlack", "BlueEggPre2"),
            Prefab(Card("AntlerPre")), Prefab(Card("CoolerBluePre")), Prefab(Card("CoolerRedPre")), Prefab(dagger),
            Prefab(Card("AnchorPre")), Prefab(Card("SawPre")), Prefab(cat), Prefab(tire), Prefab(knapsack), hive, hive, hive };
        deck.stickArray = new[] { Stick("BasicWoodPre"), Stick("BasicWoodPreMud"), Stick("BasicWoodPrePine"), Stick("BasicWoodPreShroom") };
        deck.cinderBlocks = Prefab(Card("CinderBlockPre"));
        deck.stickOutliner = Mat("StickOutliner");
        deck.largeIcons = Tex("LargeIcons", 1656, 1536);
        deck.smallIcons = Tex("SmallIcons", 414, 384);
        deck.cardBG = Tex("CardBG", 220, 256);
        // Grover: the forest's groves where the gatherers work, cleared as the deck is cut, and the log drops.
        var groves = Enumerable.Range(1, 5).Select(i => Shape(Go("Grove" + i, V(-22, -17.4f, 20 + 6 * i), V(6, 4, 5)))).ToArray();
        var drops = Enumerable.Range(1, 4).Select(i => Shape(Go("Drop" + i, V(-16, -19, 20 + 6 * i), V(3, 0.8f, 3)))).ToArray();
        foreach (var drop in drops) drop.active = false;
        var grover = logCam.AddComponent<Grover>();
        grover.grove1 = groves[0];
        grover.grove2 = groves[1];
        grover.grove3 = groves[2];
        grover.grove4 = groves[3];
        grover.grove5 = groves[4];
        grover.drop1 = drops[0];
        grover.drop2 = drops[1];
        grover.drop3 = drops[2];
        grover.drop4 = drops[3];
        logCam.AddComponent<SoundForest>().songs = Clips("ForestSong", 3);

        // "Main Camera" at the title view ConnectionGUI.ResetGame returns to, the job line-up; its first
        // AudioSource plays the music, the second BeaverGUI's clicks.
        var cam = MainCamera = Mark(Go("Main Camera", V(29, -1.3f, 35.4f), One), "MainCamera", 0);
        cam.transform.eulerAngles = V(15.5f, -90, 0);
        cam.AddComponent<Camera>().fieldOfView = 45;
        Sound(cam, "Song1", 0.7f);
        var guiSound = cam.AddComponent<AudioSource>();
        guiSound.playOnAwake = false;
        cam.AddComponent<NetworkView>();

        var main = cam.AddComponent<BeaversMain>();
        main.cannonA = cannonA;
        main.cannonB = cannonB;
        main.bombs = new[] { mudBomb, acornBomb, hive };
        main.dam1 = dam1;
        main.dam2 = dam2;

        // BeaverControl: the beavers, the job titles (tagged with the job, Gather first), the coin, the arrow.
        var control = cam.AddComponent<BeaverControl>();
        control.KingBeaver1 = Beaver("KingBeaver1", 1);
        control.QueenBeaver1 = Beaver("QueenBeaver1", 0.9f);
        control.BabyBeaver1 = Beaver("BabyBeaver1", 0.7f);
        control.KingBeaver2 = Beaver("KingBeaver2", 1);
        control.QueenBeaver2 = Beaver("QueenBeaver2", 0.9f);
        control.BabyBeaver2 = Beaver("BabyBeaver2", 0.7f);
        control.beaverMesh = beaverMesh;
        control.beaverSkin = beaverSkin;
        control.jobMeshes = new[] { "Gather", "Attack", "Defend", "Bees", "Mud", "Out" }.Select(n => new Mesh { name = n + "Icon" }).ToArray();
        var jobTitle = Mark(Thing("JobTitlePre"), "Gather", 0);
        jobTitle.GetComponent<MeshFilter>().mesh = control.jobMeshes[0];
        control.jobTitles = Prefab(jobTitle);
        control.coin = Prefab(Thing("CoinPre", "flip"));
        var arrow = new GameObject("AttackArrowPre").AddComponent<LineRenderer>();
        Prefab(arrow.gameObject);
        control.line = arrow;
        control.attackArrow = Mat("AttackArrow");
        control.arrowColor = new Color(1, 0.3f, 0.2f);
        control.customSkin = skin;
        control.nameColor = new Color(1, 0.8f, 0.4f);
        control.giveNameColor = new Color(0.9f, 0.9f, 0.7f);
        control.goFirstColor = new Color(1, 0.588f, 0.313f);
        control.goFirstColor2 = new Color(0.62f, 1, 0.56f);
        control.defendColor = new Color(0.5f, 0.7f, 1);
        // Opponents on their dam at BeaverAI's defender logs on a family's first turn: 0..2 family 1, 3..5 family 2.
        control.oppPositions = new[] { V(3.26f, -8.2f, 43.65f), V(0.7f, -8.2f, 43.65f), V(-2.02f, -8.2f, 43.65f),
            V(3.26f, -8.2f, 27.35f), V(0.7f, -8.2f, 27.35f), V(-2.02f, -8.2f, 27.35f) };

        // Texter: the caption with its move clips and "TextMeshBounce/Spotlight", letters by character,
        // the name plate (Signature) with its cannon and bomb.
        var caption = new GameObject("TextPre");
        var moves = Anim(caption, "still", "bounce", "plunk", "hatch");
        var bounce = Go("TextMeshBounce", Vector3.zero, One, caption);
        bounce.AddComponent<TextMesh>();
        bounce.AddComponent<MeshRenderer>();
        Go("Spotlight", V(0, 3, -2), One, bounce).AddComponent<Light>();
        var plate = Thing("NamePlatePre");
        plate.AddComponent<BoxCollider>().size = V(4, 4, 4);
        plate.AddComponent<Signature>().signature2 = Tex("Signature2", 256, 128);
        var texter = cam.AddComponent<Texter>();
        texter.texter = Prefab(caption);
        texter.moveStyle = new TextMove { still = moves[0], bounce = moves[1], plunk = moves[2], hatch = moves[3] };
        texter.letter = Prefab(Thing("LetterPre"));
        texter.alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789!?'.,-".Select(c => new Mesh { name = c.ToString() }).ToArray();
        texter.namePlate = Prefab(plate);
        texter.sigCannon = Prefab(Thing("SigCannonPre"));
        texter.bomb = mudBomb;
        texter.signatureColor = new Color(0.35f, 0.2f, 0.1f);
        texter.wstexture = captionTexture;
        texter.wstexture2 = stripTexture;
        texter.logCam = logCamera;

        var gui = cam.AddComponent<BeaverGUI>();
        gui.customSkin = skin;
        gui.iconTexture = Tex("BombIcons", 264, 88);
        gui.bark = Tex("Bark", 128, 160);
        gui.woodClicks = Clips("WoodClick", 3);
        gui.audioSourceGUI = guiSound;

        // Shooter: slider styles (0 bar, 1..3 active thumbs, 4..6 idle thumbs, 7..9 shot zones), a line per shot.
        var shooter = cam.AddComponent<Shooter>();
        shooter.customSkin = skin;
        shooter.hsliderstyles = new[] { "SliderBar", "ThumbOn1", "ThumbOn2", "ThumbOn3", "ThumbOff1", "ThumbOff2", "ThumbOff3",
            "ShotZone1", "ShotZone2", "ShotZone3" }.Select(Style).ToArray();
        shooter.togglestyle = Style("BombToggle");
        shooter.ColorList = new[] { new Color(1, 0.3f, 0.2f), new Color(1, 0.9f, 0.2f), new Color(0.3f, 0.6f, 1) };
        var shotLine = new GameObject("ShotLinePre").AddComponent<LineRenderer>();
        Prefab(shotLine.gameObject);
        shooter.Line = shotLine;
        shooter.LineMat = Mat("ShotLine");
        shooter.SpotColor = Mat("Spot");
        shooter.spotter = new Mesh { name = "Spotter" };
        shooter.outOfRangeRet = new Mesh { name = "OutOfRange" };
        shooter.cannon = cannonA;
        shooter.linedetail = 10;
        shooter.countDownSeconds = 5;

        cam.AddComponent<BeaverXML>().customSkin = skin;

        // ConnectionGUI: menus (no debug list), chat bubbles in three slots a side, butterflies, music credit.
        var connection = cam.AddComponent<ConnectionGUI>();
        connection.customSkin = skin;
        connection.debugList = false;
        connection.volumeSlider = new[] { Style("VolumeSlider"), Style("VolumeThumb") };
        connection.bark = gui.bark;
        connection.notes = Tex("Notes", 90, 90);
        connection.musicStyles = new[] { skin.customStyles[28] };
        connection.band = new[] { "Band 1", "Band 2", "Band 3" };
        connection.bubble = Enumerable.Range(1, 3).Select(i => (Texture)Tex("Bubble" + i, 256, 128)).ToArray();
        connection.position1 = new[] { V(-3.2f, 1.6f, 7), V(-3.2f, 0.5f, 7), V(-3.2f, -0.6f, 7) };
        connection.position2 = new[] { V(3.2f, 1.6f, 7), V(3.2f, 0.5f, 7), V(3.2f, -0.6f, 7) };
        var chat = Thing("ChatBubblePre");
        var chatText = Go("BubbleTextPre", V(0, 0.1f, 0), One, chat);
        chatText.AddComponent<TextMesh>().characterSize = 2.5f;
        chatText.AddComponent<MeshRenderer>();
        connection.bubblePlane = Prefab(chat);
        connection.butterflies = new[] { Butterfly("BFlyBluePre"), Butterfly("BFlyYellowPre") };

        // EndGameEvent: the winner's stage at stageLocation (the other family's 83.5 along z), whose
        // TreeTrigger fells its trees and runs its chippers.
        // The stage's clip fells each tree into its chipper, which blows chips for two seconds.
        var stage = Thing("DanceFloorPre", "TreeShow");
        var show = stage.animation.clip;
        show.length = 5;
        for (int i = 0; i < 2; i++)
        {
            show.AddEvent(new AnimationEvent { functionName = "TreeFall", time = 1 + i * 0.5f, intParameter = i });
            show.AddEvent(new AnimationEvent { functionName = "ChipBlastOn", time = 2 + i * 0.5f, intParameter = i });
            show.AddEvent(new AnimationEvent { functionName = "ChipBlastOff", time = 4 + i * 0.5f, intParameter = i });
        }
        stage.AddComponent<TreeTrigger>();
        var chipper = Thing("ChipperPre");
        chipper.AddComponent<ParticleEmitter>().emit = false;
        var endGame = cam.AddComponent<EndGameEvent>();
        endGame.DanceFloor = Prefab(stage);
        var tree = Thing("TreePre", "LeftTree", "RightTree");
        tree.animation.playAutomatically = false;
        endGame.Tree = Prefab(tree);
        endGame.woodChipper = Prefab(chipper);
        endGame.stageLocation = V(20, -7, -6.25f);
        endGame.victorySong = Clip("VictorySong");
        endGame.scoreColor = new Color(1, 1, 0.6f);
        endGame.customSkin = skin;

        // Pressure: the leak over a broken row and the splash below it, small and large.
        var pressure = cam.AddComponent<Pressure>();
        pressure.leakEmitter = Emitter("FlowPre", "pour", "idle", "out");
        pressure.leakEmitterLarge = Emitter("FlowLargePre", "pour", "idle", "out");
        pressure.splash = Emitter("SplashPre", "mudhit", "spray", "sprayend");
        pressure.splashLarge = Emitter("SplashLargePre", "mudhit", "spray", "sprayend");

        cam.AddComponent<SoundMachine>().songs = Clips("Song", 3);

        // CloudCarousel: a ring piece whose "CloudMainPre" (CloudMachine) holds a puff (CloudPiece) on joints 2..10.
        var cloud = new GameObject("CloudPre");
        var cloudMain = Go("CloudMainPre", V(-40, 8, 0), One, cloud);
        // Its looping clip fades each puff in and out in turn (CloudMachine.FadeCloud, joints 2..10).
        var triggers = Anim(cloudMain, "CloudTriggers")[0];
        triggers.wrapMode = WrapMode.Loop;
        triggers.length = 9;
        for (int j = 2; j <= 10; j++) triggers.AddEvent(new AnimationEvent { functionName = "FadeCloud", time = j - 2, intParameter = j });
        var machine = cloudMain.AddComponent<CloudMachine>();
        machine.puffs = Enumerable.Range(1, 3).Select(i => new Mesh { name = "Puff" + i }).ToArray();
        machine.cloudColor = new Color(1, 1, 1, 0);
        machine.emissColor = new Color(0.3f, 0.3f, 0.35f);
        for (int j = 2; j <= 10; j++)
            Shape(Go("CloudPuffPre", Vector3.zero, One, Go("joint" + j, V(3 * (j - 6), j % 3 - 1, 0), One, cloudMain))).AddComponent<CloudPiece>();
        var carousel = cam.AddComponent<CloudCarousel>();
        carousel.cloud = Prefab(cloud);
        carousel.cloudCount = 10;

        cam.AddComponent<BeaverAI>();

        // Development leftovers, placed plainly: the old forest deck (ForestCards) shuffling its
        // cards at start, the dam test cube whose position DamRebuild shows in a box, and the mesh
        // list overlay (Debugger), switched off as in play.
        new GameObject("ForestCards").AddComponent<ForestCards>().uniqueArray = deck.WoodPrefabs;
        var damTest = Go("Damtest", V(0, -40, -60), One);
        Shape(Go("Cube1", Vector3.zero, One, damTest));
        damTest.AddComponent<DamRebuild>();
        new GameObject("Debugger").AddComponent<Debugger>().enabled = false;

        // Reticle: the aiming marker, with no collider for its own ray to stop on.
        var reticle = cam.AddComponent<Reticle>();
        reticle.reticlePrefab = Prefab(Thing("ReticlePre"));
        reticle.mat1 = Mat("Reticle1");
        reticle.mat2 = Mat("Reticle2");
        reticle.mat3 = Mat("Reticle3");
        reticle.mat4 = Mat("Reticle4");
    }

    static readonly Vector3 One = Vector3.one;

    static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }
    static Material Mat(string name) { return new Material { name = name }; }
    static Texture2D Tex(string name, int width, int height) { return new Texture2D(width, height) { name = name }; }
    static GUIStyle Style(string name) { return new GUIStyle { name = name }; }
    static AudioClip Clip(string name) { return new AudioClip { name = name }; }
    static AudioClip[] Clips(string name, int count) { return Enumerable.Range(1, count).Select(i => Clip(name + i)).ToArray(); }
    static GameObject Prefab(GameObject go) { return EngineHost.MakePrefab(go); }
    static GameObject Mark(GameObject go, string tag, int layer) { go.tag = tag; go.layer = layer; return go; }

    static GameObject Go(string name, Vector3 position, Vector3 scale, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent) go.transform.parent = parent.transform;
        go.transform.localPosition = position;
        go.transform.localScale = scale;
        return go;
    }

    static GameObject Shape(GameObject go)
    {
        go.AddComponent<MeshFilter>().mesh = new Mesh { name = go.name };
        go.AddComponent<MeshRenderer>().sharedMaterial = Mat(go.name);
        return go;
    }

    // A visible object, animated with the given clips if any.
    static GameObject Thing(string name, params string[] clips)
    {
        var go = Shape(new GameObject(name));
        if (clips.Length > 0) Anim(go, clips);
        return go;
    }

    static AnimationClip[] Anim(GameObject go, params string[] names)
    {
        var animation = go.AddComponent<Animation>();
        var clips = names.Select(n => new AnimationClip { name = n }).ToArray();
        foreach (var clip in clips) animation.AddClip(clip, clip.name);
        animation.clip = clips[0];
        return clips;
    }

    static AudioSource Sound(GameObject go, string clip, float volume = 1)
    {
        var source = go.AddComponent<AudioSource>();
        source.clip = Clip(clip);
        source.volume = volume;
        source.playOnAwake = false;
        return source;
    }

    static Rigidbody Body(GameObject go, bool kinematic)
    {
        var body = go.AddComponent<Rigidbody>();
        body.isKinematic = kinematic;
        return body;
    }

    // A "VisionZone" trigger with its DefenceZone, on layer 2 so no ray stops on it.
    static DefenceZone Zone(GameObject owner, float size)
    {
        var zone = Mark(Go("VisionZone", V(0, 1, 0), One * size, owner), "Untagged", 2);
        zone.AddComponent<BoxCollider>().isTrigger = true;
        return zone.AddComponent<DefenceZone>();
    }

    // Tagged Dam, so ResetGame's sweep of untagged bodies leaves the pieces.
    static GameObject Dam(string name, float z, AudioClip[] snaps)
    {
        var dam = new GameObject(name);
        for (int i = 0; i < 40; i++)
        {
            var piece = Mark(Shape(Go("Piece" + i, V(-2.2f + 1.5f * (i % 5), -18.7f + 1.4f * (i / 5), z), V(1.5f, 1.4f, 1), dam)), "Dam", 0);
            Body(piece, false);
            piece.AddComponent<BoxCollider>();
            Sound(piece, "Snap1");
            piece.AddComponent<StickSounds>().snaps = snaps;
        }
        return dam;
    }

    static GameObject Cannon(string name, Vector3 position, float yaw, int owner)
    {
        var cannon = Shape(Go(name, position, One));
        cannon.transform.eulerAngles = V(0, yaw, 0);
        cannon.AddComponent<OwnerVar>().playerOwner = owner;
        return cannon;
    }

    static GameObject Bomb(string name, string tag, GameObject splat, AudioClip[] shouts)
    {
        var bomb = Mark(Thing(name), tag, 0);
        Body(bomb, false);
        bomb.AddComponent<BoxCollider>().size = V(0.5f, 0.5f, 0.5f);
        // A bomb fired by one side flies on the other too, and hits the dam there.
        bomb.AddComponent<NetworkView>().observed = bomb.rigidbody;
        Sound(bomb, "Shout1");
        var spin = bomb.AddComponent<BallSpin>();
        spin.explosionPrefab = splat;
        spin.shoutOuts = shouts;
        return bomb;
    }

    // A card's piece, narrow enough to drop into a gap of a dam's top row and plug it.
    static GameObject Card(string name, string tag = "LogCam")
    {
        var card = Mark(Thing(name), tag, 10);
        card.renderer.enabled = false;
        Body(card, true);
        card.AddComponent<BoxCollider>().size = V(1, 1.3f, 1);
        // Each side drops its own pieces; the other side shows them.
        card.AddComponent<NetworkView>().observed = card.rigidbody;
        return card;
    }

    // BugFlyer's butterfly: layer 17, tagged NonTarget, too light to knock a dam piece loose.
    static GameObject Butterfly(string name)
    {
        var fly = Mark(Thing(name, "BFFly", "BFLand"), "NonTarget", 17);
        fly.transform.localScale = One * 0.3f;
        // 0.01: even at its fastest flutter (about 17) it gives what it lands on less than the 0.2
        // that makes it take off again.
        Body(fly, false).mass = 0.01f;
        fly.AddComponent<BoxCollider>();
        fly.AddComponent<BugFlyer>();
        return Prefab(fly);
    }

    static GameObject Emitter(string name, params string[] clips)
    {
        var emitter = new GameObject(name);
        emitter.AddComponent<ParticleEmitter>();
        Anim(emitter, clips);
        Sound(emitter, name + "Sound", 0.8f);
        return Prefab(emitter);
    }
}
