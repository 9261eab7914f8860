using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sits on "Main Camera". Holds the game-wide state the other scripts read and write, and drives
/// what nothing else drives: the start of a game or round, the step from one turn to the next,
/// opening the aim on a click, firing each launched shot at its slider time, and the end of a
/// round when a dam breaks.
/// </summary>
[System.Serializable]
public class BeaversMain : MonoBehaviour
{
	// Modes and phases.
	public static bool hotseat;
	public static bool playersReady;
	public static bool gameStarted;
	// Starts true, as ConnectionGUI.ResetGame leaves it.
	public static bool controlPanel = true;
	public static bool woodshop;
	// Makes BeaverControl.Update start BeginTurn(playerTurn), which clears it again.
	public static bool DropBeavers;
	public static bool pressure;
	// Opens Shooter's sliders and Launch button and BeaverXML's volley panel.
	public static bool shotBoo;
	public static bool event1;
	public static bool event2;
	public static bool outOfRange;

	// Starts at 1, not 0: BeaverXML.Start reads the shot file of playerTurn before any game,
	// and there is no file for a player 0.
	public static int playerTurn = 1;
	// The computer's family in a one-player game, 0 when nobody plays for the computer.
	public static int beaverAI;
	public static int score1;
	public static int score2;
	public static int airforce1;
	public static int airforce2;
	// Shots of the current volley, counted by BeaverControl.BeaverJobs.
	public static int shotCount;
	// Shots of the current volley already fired.
	public static int shootTurn;
	public static int coinResult;

	// A hotseat turn steps 0.5 and a network round steps 1 (see Hatcher), so 1 is the first turn.
	public static float turnCounter = 1;
	// A network client's turnCounter already stands at its next turn, from the server.
	private static bool serverAhead;

	public static GameObject currentCannon;
	// Sized like Shooter's per-shot arrays.
	public static bool[] shotBoxArray = new bool[10];
	// Shot flags "shot1" to "shot3": true once that shot of the volley has been fired.
	public static Hashtable h = new Hashtable();

	// Start positions of the pieces of dam 1 and dam 2, filled in Awake before Pressure.Start
	// copies the references. Pressure, Catfish and BeaverAI read rows 35 to 39.
	public static Vector3[] _origPoss1 = new Vector3[0];
	public static Vector3[] _origPoss2 = new Vector3[0];

	// Player 1's cannon and player 2's cannon.
	public GameObject cannonA;
	public GameObject cannonB;
	// Bomb prefabs by cup type 0, 1 and 2 (BeaverGUI.h["bombs"+player]); type 2 is the hive,
	// which BallSpin knows by the name "BeeHivePre". Each needs a BallSpin and a Rigidbody.
	public GameObject[] bombs;
	// Player 1's dam and player 2's dam; their children, in order, are the pieces.
	public GameObject dam1;
	public GameObject dam2;

	private Transform[] pieces1 = new Transform[0];
	private Transform[] pieces2 = new Transform[0];
	private Quaternion[] origRots1 = new Quaternion[0];
	private Quaternion[] origRots2 = new Quaternion[0];
	// Time.time when a broken dam was first seen, -1 while no dam is broken.
	private float loseTime = -1;

	//debug menu actions
	public static void DebugLog(object text)
	{
		// Logs only in development builds.
		if(Debug.isDebugBuild)
			Debug.Log(text);
	}

	/// <summary>
	/// Picks 1 or 2 at random and keeps it in coinResult.
	/// </summary>
	public virtual int CoinToss()
	{
		coinResult = UnityEngine.Random.Range(1, 3);
		return coinResult;
	}

	/// <summary>
	/// Puts every piece of the player's dam back where Awake found it, at rest. Destroyed pieces
	/// are skipped.
	/// </summary>
	public virtual void ResetDam(int player)
	{
		Transform[] pieces = (player == 1) ? pieces1 : pieces2;
		Vector3[] poss = (player == 1) ? _origPoss1 : _origPoss2;
		Quaternion[] rots = (player == 1) ? origRots1 : origRots2;
		for (int i = 0; i < pieces.Length; i++)
		{
			if (pieces[i])
			{
				pieces[i].position = poss[i];
				pieces[i].rotation = rots[i];
				if (pieces[i].rigidbody)
				{
					pieces[i].rigidbody.velocity = Vector3.zero;
					pieces[i].rigidbody.angularVelocity = Vector3.zero;
					pieces[i].rigidbody.Sleep();
				}
			}
		}
	}

	/// <summary>
	/// Sent by the server at the end of BeaverControl.BeginTurn, so the client takes the server's
	/// turn and phase flags. time is the server's Time.time and is only logged.
	/// </summary>
	[RPC]
	public virtual void UpdateClientVars(int playerTurn, float turnCounter, bool dropBeavers, bool getName, bool gameStarted, bool pressure, float time)
	{
		BeaversMain.playerTurn = playerTurn;
		// The server ended its wood shop first, or starts a round: the client's next turn change
		// (a replay's reQueue included) takes this count as it is.
		serverAhead = turnCounter > BeaversMain.turnCounter || !BeaversMain.gameStarted;
		BeaversMain.turnCounter = turnCounter;
		BeaversMain.DropBeavers = dropBeavers;
		BeaverControl.getName = getName;
		BeaversMain.gameStarted = gameStarted;
		BeaversMain.pressure = pressure;
		// The client never runs the start below, so its cannon follows playerTurn here.
		currentCannon = (playerTurn == 1) ? cannonA : cannonB;
		DebugLog("client vars from server time " + time);
	}

	public virtual void Awake()
	{
		_origPoss1 = StoreDam(dam1, _origPoss1, out pieces1, out origRots1);
		_origPoss2 = StoreDam(dam2, _origPoss2, out pieces2, out origRots2);
		for (int i = 1; i < 4; i++)
			h["shot" + i] = false;
	}

	/// <summary>
	/// The game opens on the reset state (signature, "dam beavers", music, butterflies), which only
	/// ConnectionGUI.ResetGame makes.
	/// </summary>
	public virtual void Start()
	{
		((ConnectionGUI)GetComponent(typeof(ConnectionGUI))).ResetGame();
		// Opening on the reset state is no change of song: the first song plays first.
		SoundMachine.songstart = false;
	}

	/// <summary>
	/// Records the dam's pieces with their positions and rotations. The positions go into poss
	/// itself when it has the right length, so a reference already handed out stays valid.
	/// </summary>
	private Vector3[] StoreDam(GameObject dam, Vector3[] poss, out Transform[] pieces, out Quaternion[] rots)
	{
		List<Transform> found = new List<Transform>();
		if (dam)
		{
			foreach (Transform piece in dam.transform)
				found.Add(piece);
		}
		pieces = found.ToArray();
		rots = new Quaternion[pieces.Length];
		if (poss == null || poss.Length != pieces.Length)
			poss = new Vector3[pieces.Length];
		for (int i = 0; i < pieces.Length; i++)
		{
			poss[i] = pieces[i].position;
			rots[i] = pieces[i].rotation;
		}
		return poss;
	}

	/// <summary>
	/// The player who aims and fires on this machine: the one whose turn it is in hotseat (and
	/// the computer's turn in a one-player game); over the network the server is 1, the client 2.
	/// </summary>
	private int LocalPlayer()
	{
		if (hotseat)
			return playerTurn;
		return Network.isServer ? 1 : 2;
	}

	private GameObject TurnCannon()
	{
		return (playerTurn == 1) ? cannonA : cannonB;
	}

	public virtual void Update()
	{
		// Only the hotseat game and the network server start games and rounds, and never while a
		// broken dam's round is still being played out (youlose stays up until the replay button).
		bool mayStart = !gameStarted && !Pressure.youlose && (hotseat || Network.isServer);

		// START: a fresh game (no score yet) starts once the players are ready; the coin says who
		// goes first.
		if (mayStart && playersReady && score1 == 0 && score2 == 0)
		{
			playerTurn = CoinToss();
			StartRound();
		}
		// NEXT ROUND: after a broken dam the replay button raises reQueue (hotseat directly, the
		// network through both sides' phase -1); it has already tossed for playerTurn.
		else if (mayStart && BeaverControl.reQueue)
		{
			// The celebration faded the forest song out; the new round moves on to the next song.
			SoundForest.songstart = true;
			StartRound();
		}

		// NEXT TURN: whoever ended the turn (the wood shop's End Turn, BeaverAI's AIGather, the
		// network phase reset) has already passed playerTurn on, so it is not flipped here.
		if (BeaverControl.reQueue && gameStarted && !Pressure.youlose)
		{
			BeaverControl.reQueue = false;
			// Each copy steps turnCounter at its own turn change; a network client keeps the count
			// that UpdateClientVars brought ahead of its own (serverAhead).
			if (hotseat)
				turnCounter += 0.5f;
			else if (Network.isServer || !serverAhead)
				turnCounter += 1;
			serverAhead = false;
			currentCannon = TurnCannon();
			DropBeavers = true;
		}

		int player = LocalPlayer();

		// AIMING: a click in the 3D view above the bottom 140-pixel GUI strip opens the aim, while
		// shots are left, no volley is being fired and no bomb is in the air.
		if (BeaverControl.attackRound && !shotBoo && !Shooter.timeLaunch && BeaverControl.liveBombs == 0
			&& Convert.ToInt32(BeaverControl.h["shotTotal" + player]) > 0
			&& Input.GetMouseButtonDown(0)
			&& new Rect(0, 0, Screen.width, 140).Contains(Input.mousePosition) == false)
		{
			// A new volley: none of its shots has been fired yet.
			for (int i = 1; i < 4; i++)
				h["shot" + i] = false;
			shotBoo = true;
		}

		// FIRING: after Shooter.BombLaunch each shot goes once the launch clock reaches its
		// slider time. There are three sliders, so at most three shots.
		if (Shooter.timeLaunch)
		{
			int shots = (shotCount < 3) ? shotCount : 3;
			for (int i = 1; i <= shots; i++)
			{
				if (Shooter.roundedRestSeconds >= ShotTime(i) && !Convert.ToBoolean(h["shot" + i]))
				{
					h["shot" + i] = true;
					Fire(player, i, shots);
				}
			}
			if (shootTurn >= shots)
				Shooter.timeLaunch = false;
		}

		// BROKEN DAM: Pressure plays the break in slow motion and waits, 4 seconds at a time, for
		// gameStarted to drop before it resets the dams and starts the celebration. The round is
		// ended within the first wait (3.5 seconds of game time: this sees youlose a frame after
		// Pressure sets it, so a full 4 would miss that check and cost a second wait).
		if (!Pressure.youlose || !gameStarted)
			loseTime = -1;
		else if (loseTime < 0)
			loseTime = Time.time;
		else if (Time.time - loseTime >= 3.5f)
		{
			gameStarted = false;
			// Shots still waiting belong to the round that ended.
			Shooter.timeLaunch = false;
			shootTurn = 0;
			shotCount = 0;
			loseTime = -1;
		}
	}

	/// <summary>
	/// Starts a game or a round with playerTurn going first. turnCounter is already 1 here
	/// (ResetGame, Pressure and NetCelebrate set it); a pending reQueue is taken by the start.
	/// </summary>
	private void StartRound()
	{
		gameStarted = true;
		BeaverControl.reQueue = false;
		currentCannon = TurnCannon();
		DropBeavers = true;
		// The network client runs its own BeginTurn alongside the server's (coin toss, the tables
		// ClientBeaverArray fills, job titles); it learns of the start through UpdateClientVars.
		if (Network.isServer)
			networkView.RPC("UpdateClientVars", RPCMode.Others, playerTurn, turnCounter, DropBeavers, BeaverControl.getName, gameStarted, pressure, Time.time);
		DebugLog("game on, player " + playerTurn + " first");
	}

	/// <summary>
	/// Shot i goes at slider time hSlider1, hSlider2 or hSlider3.
	/// </summary>
	private float ShotTime(int i)
	{
		if (i == 1) return Shooter.hSlider1;
		if (i == 2) return Shooter.hSlider2;
		return Shooter.hSlider3;
	}

	/// <summary>
	/// Fires shot i of a volley of shots: the cannon is aimed at the shot's stored target, and a
	/// bomb of the chosen type leaves it at the speed ShotPath aims for.
	/// </summary>
	private void Fire(int player, int i, int shots)
	{
		Vector3 target = ((Vector3[])Shooter.h["shotArray" + player])[i - 1];
		((Shooter)GetComponent(typeof(Shooter))).ShotPath(player, target);

		// Cup types are stored in reverse order (see BeaverXML.SavedType): shot i uses entry
		// shots - i. BeaverAI.AIShoot writes the computer's types in shot order, entry i - 1.
		int cup = (player == BeaverAI.playerAI) ? i - 1 : shots - i;
		int type = ((int[])BeaverGUI.h["bombs" + player])[cup];
		// A hive card was taken from stock when its cup was switched to the hive: the cup goes back.
		if (type == 2)
			((int[])BeaverGUI.h["bombs" + player])[cup] = 0;
		GameObject bomb;
		if (hotseat)
			bomb = (GameObject)Instantiate(bombs[type], currentCannon.transform.position, Quaternion.identity);
		else
			bomb = (GameObject)Network.Instantiate(bombs[type], currentCannon.transform.position, Quaternion.identity, 2);
		((BallSpin)bomb.GetComponent(typeof(BallSpin))).birthtime = Time.time;
		bomb.rigidbody.velocity = -currentCannon.transform.forward * 15;

		BeaverControl.liveBombs += 1;
		BeaverControl.h["shotTotal" + player] = Convert.ToInt32(BeaverControl.h["shotTotal" + player]) - 1;
		shootTurn++;
	}
}
