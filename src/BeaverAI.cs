/*
 * Runs a computer-controlled player's turn. AIJobs counts the player's open leaks, gives each of
 * three beavers a job tag from jobsArrayAI based on the counts passed in, places defenders and
 * stores an attack row in attackAI. Update then polls static flags. Once dropAI is set and all
 * three beavers' rigidbodies are kinematic, it calls AIShoot, which copies the chosen row of that
 * player's target, time and bomb-type tables into Shooter and BeaverGUI state and launches. Once
 * no shots and no live bombs remain, it starts the AIGather coroutine, which drops wood on leaks
 * and hands the turn to the other player. Main must fill aiTables before AIShoot runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityScript.Lang;

/// <summary>
/// AIJobs is static and works only through static fields, so Update on the instance sees its
/// results through dropAI, playerAI and attackAI.
/// </summary>
[System.Serializable]
public class BeaverAI : MonoBehaviour {
	/// <summary>
	/// Maps keys such as "targetsAI_2" to the tables below, so AIShoot picks a table by joining a
	/// table name with the player number; it stays empty until Main runs.
	/// </summary>
	Hashtable aiTables = new Hashtable();
	/// <summary>
	/// Holds the three counts passed to AIJobs as (fTotal, sTotal, dTotal) after padding; AIShoot
	/// reads z to test for exactly 1 or 0 defenders.
	/// </summary>
	public static Vector3 opponentJobs = new Vector3(0, 0, 0);
	/// <summary>
	/// Each row gives the job tags for beavers 0, 1 and 2 in order; AIJobs copies one row's entry
	/// at each beaver's index onto that beaver's tag.
	/// </summary>
	public static string[][] jobsArrayAI = new string[][] {
	new string[] { "Attack", "Attack", "Defend" },
	new string[] { "Attack", "Attack", "Gather" },
	new string[] { "Gather", "Attack", "Gather" },
	new string[] { "Attack", "Attack", "Attack" },
	new string[] { "Gather", "Attack", "Defend" },
	new string[] { "Gather", "Gather", "Defend" },
	new string[] { "Gather", "Gather", "Gather" },
	new string[] { "Attack", "Defend", "Defend" },
	new string[] { "Gather", "Defend", "Defend" },
	new string[] { "Defend", "Defend", "Defend" }
	};
	/// <summary>
	/// Set by AIJobs and cleared by Update when it fires AIShoot, so each AIJobs call leads to one
	/// volley.
	/// </summary>
	public static bool dropAI = false;
	/// <summary>
	/// Set once the volley is fired; Update clears it when it starts AIGather, so gathering starts
	/// once per volley.
	/// </summary>
	public static bool gathering = false;
	/// <summary>
	/// The AI's player number, 1 or 2; while it is 0, Update does nothing.
	/// </summary>
	public static int playerAI = 0;
	/// <summary>
	/// Row index from 0 to 3 into the targets, times and types tables, chosen by AIJobs and passed
	/// to AIShoot.
	/// </summary>
	public static int attackAI = 0;
	/// <summary>
	/// Player 1's shot targets, with one row per attack index and one point per shot; player 2's
	/// rows below differ mostly in z.
	/// </summary>
	Vector3[][] targetsAI_1 = new Vector3[][] {
		new Vector3[] { new Vector3(0.221f, -13.043f, 30.336f), new Vector3(0.832f, -10.453f, 28.614f), new Vector3(0.703f, -9.159f, 26.629f)},
		new Vector3[] { new Vector3(3.26f, -10.5f, 28), new Vector3(0.7f, -10.5f, 28), new Vector3(-2, -10.5f, 28)},
		new Vector3[] { new Vector3(2.5f, -13.043f, 30.336f), new Vector3(2.5f, -10.453f, 28.614f), new Vector3(-1.5f, -10.5f, 28)},
		new Vector3[] { new Vector3(1.869f, -12.268f, 28.971f), new Vector3(1.869f, -12.268f, 28.971f), new Vector3(2.173f, -10.308f, 25.057f)}
	};
	/// <summary>
	/// Number of the player's five leak flags that are set, from 0 to 5, recounted on each AIJobs
	/// call.
	/// </summary>
	public static int leakTotal = 0;
	/// <summary>
	/// The x used for attack rows 0 and 3; it carries over between AIShoot calls, and AIGather
	/// resets it to 0.
	/// </summary>
	public static float defenderTargetX = 0;
	/// <summary>
	/// For each attack row and shot, the value AIShoot writes into Shooter's hSlider entry for that
	/// shot.
	/// </summary>
	int[][] timesAI_1 = new int[][] {
		new int[] {0, 1, 2},
		new int[] {4, 5, 6},
		new int[] {0, 1, 6},
		new int[] {0, 1, 3}
	};
	/// <summary>
	/// For each attack row and shot, the bomb type AIShoot writes into the player's BeaverGUI bombs
	/// array.
	/// </summary>
	int[][] typesAI_1 = new int[][] {
		new int[] {0, 0, 0},
		new int[] {0, 1, 0},
		new int[] {1, 0, 0},
		new int[] {1, 1, 1}
	};
	Vector3[][] targetsAI_2 = new Vector3[][] {
		new Vector3[] { new Vector3(0.221f, -13.043f, 39.6f), new Vector3(0.832f, -10.453f, 41.6f), new Vector3(0.703f, -9.159f, 43)},
		new Vector3[] { new Vector3(3.26f, -10.5f, 41.5f), new Vector3(0.7f, -10.5f, 41.5f), new Vector3(-2, -10.5f, 41.5f)},
		new Vector3[] { new Vector3(2.5f, -13.043f, 39.2f), new Vector3(2.5f, -10.453f, 40.9f), new Vector3(-1, -10.5f, 41.5f)},
		new Vector3[] { new Vector3(-2.235f, -11.621f, 42.593f), new Vector3(-3.099f, -13.043f, 42.903f), new Vector3(-2.894f, -10.971f, 45.288f)}
	};
	int[][] timesAI_2 = new int[][] {
		new int[] {0, 1, 2},
		new int[] {6, 0, 7},
		new int[] {0, 1, 6},
		new int[] {0, 1, 3}
	};
	int[][] typesAI_2 = new int[][] {
		new int[] {0, 0, 0},
		new int[] {1, 0, 1},
		new int[] {1, 0, 0},
		new int[] {1, 1, 1}
	};
	/// <summary>
	/// Only beavers whose tag is not Mud, Out or Bees are changed; each of the others gets the tag
	/// at its own index in the chosen row.
	/// </summary>
	public static void AIJobs (int  player, int  fTotal, int  sTotal, int  dTotal) {
		playerAI = player;
		leakTotal = 0;
		int opponent = 0;
		// Leak flags are read as runtime slices of Pressure.h["_currentLeak" + player], at indices
		// 0 to 4.
		for (int i = 0; i < 5; i++) {
			if (RuntimeServices.ToBool(RuntimeServices.GetSlice(Pressure.h[("_currentLeak" + player)], string.Empty, new object[] {
				i}))) {
				leakTotal++;
			}
		}
		// opponent is the other player's number, used below to show the rival's defender vision
		// zones.
		if (player == 1) {
			BeaverControl.jobStop1 = false;
			opponent = 2;
			Camera.main.transform.position = new Vector3( 8.768896f, 4, 10);
			Camera.main.transform.eulerAngles = new Vector3( 25, -18, 0);
			Camera.main.camera.fieldOfView = 45;
		} else {
			BeaverControl.jobStop2 = false;
			opponent = 1;
			Camera.main.transform.position = new Vector3( 14.8f, 3.9f, 56);
			Camera.main.transform.eulerAngles = new Vector3( 28, -150, 0);
			Camera.main.camera.fieldOfView = 45;
		}
		// Pads the total up to 3 through fTotal. For example, (1, 0, 1) sums to 2, so fTotal
		// becomes 2 and the vector is (2, 0, 1).
		if (fTotal + sTotal + dTotal < 3) {
			fTotal += 3 - (fTotal + sTotal + dTotal);
		}
		opponentJobs = new Vector3(fTotal, sTotal, dTotal);
		for (int i = 0; i < 3; i++) {
			if (((GameObject)RuntimeServices.GetSlice(BeaverControl.h[("beaverJob" + player)], string.Empty, new object[] {
				i})).tag != "Mud" && ((GameObject)RuntimeServices.GetSlice(BeaverControl.h[("beaverJob" + player)], string.Empty, new object[] {
				i})).tag != "Out" && ((GameObject)RuntimeServices.GetSlice(BeaverControl.h[("beaverJob" + player)], string.Empty, new object[] {
				i})).tag != "Bees") {
				// Each test compares the whole vector exactly: (0, 1, 2) and (2, 0, 1) split on
				// leakTotal, (3, 0, 0) gives all Attack, and anything else, such as (1, 1, 1),
				// takes row 4 with attackAI 1. For example, (2, 0, 1) with 3 leaks takes row 2,
				// Gather/Attack/Gather, with attackAI 0.
				if (opponentJobs == new Vector3(0, 1, 2)) {
							if (leakTotal <= 2) {
								((GameObject)RuntimeServices.GetSlice(BeaverControl.h[("beaverJob" + player)], string.Empty, new object[] {
									i})).tag = jobsArrayAI[0][i];
								attackAI = 0;
						} else {
								((GameObject)RuntimeServices.GetSlice(BeaverControl.h[("beaverJob" + player)], string.Empty, new object[] {
									i})).tag = jobsArrayAI[1][i];
								attackAI = 0;
						}
				} else if (opponentJobs == new Vector3(2, 0, 1)) {
							if (leakTotal <= 2) {
								((GameObject)RuntimeServices.GetSlice(BeaverControl.h[("beaverJob" + player)], string.Empty, new object[] {
									i})).tag = jobsArrayAI[3][i];
								attackAI = 3;
						} else {
								((GameObject)RuntimeServices.GetSlice(BeaverControl.h[("beaverJob" + player)], string.Empty, new object[] {
									i})).tag = jobsArrayAI[2][i];
								attackAI = 0;
						}
				} else if (opponentJobs == new Vector3(3, 0, 0)) {
							((GameObject)RuntimeServices.GetSlice(BeaverControl.h[("beaverJob" + player)], string.Empty, new object[] {
								i})).tag = jobsArrayAI[3][i];
							// Integer Random.Range excludes its upper bound, so attackAI here is
							// 0, 1 or 2, never 3.
							attackAI = UnityEngine.Random.Range(0, 3);
				} else {
							((GameObject)RuntimeServices.GetSlice(BeaverControl.h[("beaverJob" + player)], string.Empty, new object[] {
								i})).tag = jobsArrayAI[4][i];
							attackAI = 1;
				}
			}
		}
		BeaverControl.jobsDone = true;
		BeaversMain.controlPanel = false;
		((Texter)Camera.main.GetComponent(typeof(Texter))).ClearGUIText();
		((BeaverControl)Camera.main.GetComponent(typeof(BeaverControl))).BeaverJobs(player);
		// logBrace counts the defenders placed so far, so the first, second and third Defend
		// beavers go to x 3.26, 0.7 and -2.02 on the player's own z row.
		int logBrace = 0;
		Vector3 logPanel = new Vector3(0, 0, 0);
		// Set before the defenders below are made non-kinematic, so Update's shot waits until all
		// three rigidbodies are kinematic again.
		dropAI = true;
		for (int i = 0; i < 3; i++) {
			if (((GameObject)RuntimeServices.GetSlice(BeaverControl.h[("beaverJob" + player)], string.Empty, new object[] {
				i})).tag == ("Defend")) {
				switch(logBrace) {
						case 0:
							if (player == 1) {
								logPanel = new Vector3(3.26f, -8.2f, 43.65f);
						} else {
								logPanel = new Vector3(3.26f, -8.2f, 27.35f);
						}
						break;
						case 1:
							if (player == 1) {
								logPanel = new Vector3(0.7f, -8.2f, 43.65f);
						} else {
								logPanel = new Vector3(0.7f, -8.2f, 27.35f);
						}
						break;
						case 2:
							if (player == 1) {
								logPanel = new Vector3(-2.02f, -8.2f, 43.65f);
						} else {
								logPanel = new Vector3(-2.02f, -8.2f, 27.35f);
						}
						break;
				}
				// Each defender is set 2 units above its panel and turned to yaw 90 for player 1
				// or -90 for player 2, from 90 - (player - 1) * 180; clearing isKinematic hands it
				// to physics.
				logBrace++;
				((Animation)((GameObject)RuntimeServices.GetSlice(BeaverControl.h[("beaverArray" + player)], string.Empty, new object[] {
					i})).GetComponent("Animation")).Play("defend");
				((GameObject)RuntimeServices.GetSlice(BeaverControl.h[("beaverArray" + player)], string.Empty, new object[] {
					i})).transform.position = logPanel + new Vector3(0, 2, 0);
				((GameObject)RuntimeServices.GetSlice(BeaverControl.h[("beaverArray" + player)], string.Empty, new object[] {
					i})).transform.rotation = Quaternion.Euler(0, 90 - (player - 1) * 180, 0);
				((GameObject)RuntimeServices.GetSlice(BeaverControl.h[("beaverArray" + player)], string.Empty, new object[] {
					i})).rigidbody.isKinematic = false;
				((GameObject)RuntimeServices.GetSlice(BeaverControl.h[("beaverArray" + player)], string.Empty, new object[] {
					i})).transform.Find("BeavColli").gameObject.active = true;
			}
			((GameObject)RuntimeServices.GetSlice(BeaverControl.h[("beaverArray" + BeaversMain.playerTurn)], string.Empty, new object[] {
				i})).transform.Find("VisionZone").gameObject.active = false;
			// The vision zones of the current turn player's beavers are switched off just above,
			// so after the loop only the rival's defender zones stay on.
			if (((GameObject)RuntimeServices.GetSlice(BeaverControl.h[("beaverJob" + opponent)], string.Empty, new object[] {
				i})).tag == ("Defend")) {
				((GameObject)RuntimeServices.GetSlice(BeaverControl.h[("beaverArray" + opponent)], string.Empty, new object[] {
					i})).transform.Find("VisionZone").gameObject.active = true;
			}
		}
	}
	/// <summary>
	/// Builds three shots for the player from row attack of that player's tables, adjusts their x
	/// for some rows, writes timing and bomb types, draws each path with ShotPath, and after the
	/// loop calls BombLaunch once.
	/// </summary>
	public virtual void AIShoot (int  player, int  attack) {
		// Clears BeaversMain flags shot1 to shot3 before the new volley.
		for (int i = 1; i < 4; i++) {
			BeaversMain.h[("shot" + i)] = false;
		}
		Shooter.clickTime = Time.time;
		Shooter.roundedRestSeconds = 0;
		for (int i = 0; i < 3; i++) {
			RuntimeServices.SetSlice(Shooter.h[("shotArray" + player)], string.Empty, new object[] {
				i,
				((Vector3[][])aiTables[("targetsAI_" + player)])[attack][i]});
			// Row 3 keeps the table's y and z but takes x from defenderTargetX as the last call
			// left it.
			if (attack == 3) {
				RuntimeServices.SetSlice(Shooter.h[("shotArray" + player)], string.Empty, new object[] {
					i,
					new Vector3(defenderTargetX, ((Vector3)RuntimeServices.GetSlice(Shooter.h[("shotArray" + player)], string.Empty, new object[] {
						i})).y, ((Vector3)RuntimeServices.GetSlice(Shooter.h[("shotArray" + player)], string.Empty, new object[] {
						i})).z)});
			}
			// Each shot moves defenderTargetX 4 units across, clamped to -2 through 3. Starting
			// from 0, the three shots use x = 3, -1, 3: 0+4 clamps to 3, 3-4 gives -1, and -1+4
			// gives 3.
			if (attack == 0 && opponentJobs.z == 1) {
				if (defenderTargetX >= 0.5f) {
					if (defenderTargetX - 4 >= -2) {
						defenderTargetX -= 4;
				} else {
						defenderTargetX = -2;
				}
			} else {
					if (defenderTargetX + 4 <= 3) {
						defenderTargetX += 4;
				} else {
						defenderTargetX = 3;
				}
				}
				RuntimeServices.SetSlice(Shooter.h[("shotArray" + player)], string.Empty, new object[] {
					i,
					new Vector3(defenderTargetX, ((Vector3)RuntimeServices.GetSlice(Shooter.h[("shotArray" + player)], string.Empty, new object[] {
						i})).y, ((Vector3)RuntimeServices.GetSlice(Shooter.h[("shotArray" + player)], string.Empty, new object[] {
						i})).z)});
			}
			// With no defenders, Mathf.Abs(player - 3) turns 1 into 2 and 2 into 1, and each rival
			// spot without a leak gives its _origPoss x at Pressure.rowindex + j. Later passes
			// refill the entries after i from the table, so shot i ends with spot i's x whenever
			// that spot is not leaking.
			if (attack == 1 && opponentJobs.z == 0) {
				for (int j = 0; j < 5; j++) {
					if (!RuntimeServices.ToBool(RuntimeServices.GetSlice(Pressure.h[("_currentLeak" + Mathf.Abs(player - 3))], string.Empty, new object[] {
						j}))) {
						RuntimeServices.SetSlice(Shooter.h[("shotArray" + player)], string.Empty, new object[] {
							j,
							new Vector3(((Vector3)RuntimeServices.GetSlice(Pressure.h[("_origPoss" + Mathf.Abs(player - 3))], string.Empty, new object[] {
								Pressure.rowindex + j})).x, ((Vector3)RuntimeServices.GetSlice(Shooter.h[("shotArray" + player)], string.Empty, new object[] {
								j})).y, ((Vector3)RuntimeServices.GetSlice(Shooter.h[("shotArray" + player)], string.Empty, new object[] {
								j})).z)});
					}
				}
			}
			// Shot i's hSlider and bomb type come from the same attack row; the time is stored as
			// a float.
			Shooter.h[("hSlider" + i)] = (float)((int[][])aiTables[("timesAI_" + player)])[attack][i];
			RuntimeServices.SetSlice(BeaverGUI.h[("bombs" + player)], string.Empty, new object[] {
				i,
				((int[][])aiTables[("typesAI_" + player)])[attack][i]});
			((Shooter)Camera.main.GetComponent(typeof(Shooter))).ShotPath(player, (Vector3)RuntimeServices.GetSlice(Shooter.h[("shotArray" + player)], string.Empty, new object[] {
				i}));
		}
		((Shooter)Camera.main.GetComponent(typeof(Shooter))).BombLaunch(player);
	}
	/// <summary>
	/// Coroutine started by Update after a volley. It sets up the LogCam object's WoodCardDeck for
	/// this player and waits a second. It then drops wood on leaking spots while wood remains and,
	/// unless the game is lost, resets turn state and passes the turn.
	/// </summary>
	public virtual IEnumerator AIGather (int  player) {
		// Resetting here makes the next attack-0 sweep start again from x 0.
		defenderTargetX = 0;
		WoodCardDeck script;
		script = (WoodCardDeck)GameObject.Find("LogCam").GetComponent(typeof(WoodCardDeck));
		BeaverControl.h[("defendTotal" + player)] = 0;
		RuntimeServices.SetProperty(script, ("playerShop"), player);
		script.CardPick(player);
		RuntimeServices.SetProperty(script, ("newCards"), 0);
		RuntimeServices.SetProperty(script, ("newHives"), 0);
		RuntimeServices.SetProperty(script, ("cardView"), false);
			// The while with a break works as an if: it waits one second only while the game is
			// running and skips the wait otherwise.
			while (BeaversMain.gameStarted) {
		yield return new WaitForSeconds(1);
		break;
		}
		// Repeats while the player's woodPile length is above 0, any of the five leak flags is set
		// and the game is running; each pass walks all five spots.
		while (Convert.ToInt32(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(script, "PlayerStateTable", new object[] {
			("woodPile" + player)}), ("length"))) > 0 && (RuntimeServices.ToBool(RuntimeServices.GetSlice(Pressure.h[("_currentLeak" + player)], string.Empty, new object[] {
		0})) || RuntimeServices.ToBool(RuntimeServices.GetSlice(Pressure.h[("_currentLeak" + player)], string.Empty, new object[] {
		1})) || RuntimeServices.ToBool(RuntimeServices.GetSlice(Pressure.h[("_currentLeak" + player)], string.Empty, new object[] {
		2})) || RuntimeServices.ToBool(RuntimeServices.GetSlice(Pressure.h[("_currentLeak" + player)], string.Empty, new object[] {
		3})) || RuntimeServices.ToBool(RuntimeServices.GetSlice(Pressure.h[("_currentLeak" + player)], string.Empty, new object[] {
		4}))) && BeaversMain.gameStarted) {
			for (int i = 0; i < 5; i++) {
				if (RuntimeServices.ToBool(RuntimeServices.GetSlice(Pressure.h[("_currentLeak" + player)], string.Empty, new object[] {
					i})) && Convert.ToInt32(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(script, "PlayerStateTable", new object[] {
					("woodPile" + player)}), ("length"))) > 0) {
					UnityEngine.Debug.Log("AI wood drop");
					// The drop point is 4 units above the spot's _origPoss entry at
					// Pressure.rowindex + i.
					RuntimeServices.SetProperty(script, ("dropPoint"), ((Vector3)RuntimeServices.GetSlice(Pressure.h[("_origPoss" + player)], string.Empty, new object[] {
						Pressure.rowindex + i})) + new Vector3(0, 4, 0));
					script.DisplayPiece(0);
					script.DropWood(player);
					// The same if-style wait gives two seconds between drops while the game runs.
					while (BeaversMain.gameStarted) {
					yield return new WaitForSeconds(2);
					break;
					}
				}
			}
		}
		// On a loss, none of the turn hand-over below runs.
		if (!Pressure.youlose) {
			// jobsDone is cleared only once BeaversMain.turnCounter is above 1.5.
			if (BeaversMain.turnCounter > 1.5f) {
				BeaverControl.jobsDone = false;
			}
			BeaverControl.reQueue = true;
			// Clears the other player's jobStop flag, where AIJobs cleared this player's own.
			if (player == 2) {
				BeaverControl.jobStop1 = false;
			} else {
				BeaverControl.jobStop2 = false;
			}
			Camera.main.transform.position = new Vector3( 29, -1.3f, 35.4f);
			Camera.main.transform.eulerAngles = new Vector3( 15.5f, -90, 0);
			Camera.main.camera.fieldOfView = 45;
			BeaversMain.controlPanel = true;
			BeaversMain.shotCount = 0;
			Shooter.timeLaunch = false;
			BeaversMain.shootTurn = 0;
			// Only players 1 and 2 are handled; any other value leaves playerTurn and playerShop
			// unchanged.
			switch(player) {
					case 1:
						BeaversMain.playerTurn = 2;
						RuntimeServices.SetProperty(script, ("playerShop"), 2);
					break;
					case 2:
						BeaversMain.playerTurn = 1;
						RuntimeServices.SetProperty(script, ("playerShop"), 1);
					break;
			}
		}
	}
	/// <summary>
	/// The shoot step needs dropAI and the gather step needs gathering, which the shoot step sets,
	/// so after each AIJobs call the shot comes first and the gather follows.
	/// </summary>
	public virtual void Update () {
		if (playerAI != 0) {
			// All three beavers must have kinematic rigidbodies, so the volley waits while any of
			// them is still under physics.
			if (((GameObject)RuntimeServices.GetSlice(BeaverControl.h[("beaverArray" + playerAI)], string.Empty, new object[] {
				0})).rigidbody.isKinematic && ((GameObject)RuntimeServices.GetSlice(BeaverControl.h[("beaverArray" + playerAI)], string.Empty, new object[] {
				1})).rigidbody.isKinematic && ((GameObject)RuntimeServices.GetSlice(BeaverControl.h[("beaverArray" + playerAI)], string.Empty, new object[] {
				2})).rigidbody.isKinematic && dropAI) {
				dropAI = false;
				UnityEngine.Debug.Log("AI shoot " + Time.time);
				this.AIShoot(playerAI, attackAI);
				gathering = true;
			}
			// Gathering starts only once the volley is spent: the player's shotTotal equals 0,
			// BeaverControl.liveBombs is 0 and the game is not lost.
			if (RuntimeServices.EqualityOperator(BeaverControl.h[("shotTotal" + playerAI)], 0) && BeaverControl.liveBombs == 0 && !Pressure.youlose && gathering) {
				UnityEngine.Debug.Log("AI gather " + Time.time);
				StartCoroutine_Auto(this.AIGather(playerAI));
				gathering = false;
			}
		}
	}
	public virtual void Main () {
		// Fills aiTables so AIShoot can pick a player's table by name ("targetsAI_" + player). AIShoot
		// casts these entries, so it needs them filled before it runs.
		aiTables["targetsAI_1"] = targetsAI_1;
		aiTables["timesAI_1"] = timesAI_1;
		aiTables["typesAI_1"] = typesAI_1;
		aiTables["targetsAI_2"] = targetsAI_2;
		aiTables["timesAI_2"] = timesAI_2;
		aiTables["typesAI_2"] = typesAI_2;
	}
}
