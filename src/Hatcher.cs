/*
 * Hatches a placed egg. The first frame its rigidbody is non-kinematic, Update records a birth
 * turn and an owner-side facing, and checks whether the "BlueEggPre" egg of the same owner was
 * already placed. When BeaversMain.turnCounter reaches that turn, it raises the owner's event flag
 * and, on the owner's machine, points the main camera at the egg and starts EggBump. EggBump
 * bounces the egg, shows a caption, spawns the hatchling locally or over the network with the
 * owner and one airspace value, and removes the egg.
 */
using System.Collections;
using UnityEngine;

public class Hatcher : MonoBehaviour
{
	public GameObject hatchling;
	/// <summary>
	/// Compared for exact equality with BeaversMain.turnCounter: hotseat sets it half a turn ahead,
	/// networked play a whole turn ahead.
	/// </summary>
	private float birthTurn;
	private Quaternion faceing;
	public bool placed = false;
	private bool warm = false;
	/// <summary>
	/// -1 by default and switched to 1 for player 2, which flips both the camera's z offset and the
	/// caption x offsets to the other side.
	/// </summary>
	private int zmod = -1;
	public int eggOwner = 0;
	public Color hatchColor;
	/// <summary>
	/// Indexed by eggNum (0 or 1) in EggBump, so it needs two entries whenever a second same-owner
	/// egg can be placed.
	/// </summary>
	public float[] airspace;
	private int eggNum = 0;
	/// <summary>
	/// While true, it blocks the warmup check, and only the networked birth trigger clears it.
	/// </summary>
	private bool secondEgg = false;

	public void Start () {
	if(BeaversMain.hotseat)
	 {
	   if (BeaversMain.playerTurn == 2)
	   {
		faceing = Quaternion.identity;
	   }
	   else
	   {
	     faceing = Quaternion.Euler (0,180,0); 
	   }
	     
	   // An owner set beforehand is kept; only the default 0 is replaced by the player on turn.
	   if(eggOwner == 0)
	   {
		eggOwner = BeaversMain.playerTurn;
	   }
	 }
	}

	public void Update () {

	// Setting placed at the end makes this block run once, on the first frame the egg is no longer
	// kinematic.
	if (!gameObject.rigidbody.isKinematic && !placed) {
		if (BeaversMain.hotseat) {
			// Update the turn
			birthTurn = (BeaversMain.turnCounter + 0.5f); 
		} else {   
			// Update the turn
			birthTurn = (BeaversMain.turnCounter + 1); 
			//set egg face
			if (eggOwner == 1) {    
				faceing = Quaternion.Euler (0,180,0);
				if (BeaversMain.event1) secondEgg = true;
			} else {  
				faceing = Quaternion.identity;
				if (BeaversMain.event2) secondEgg = true;
			}
		}

		// Example: BlueEggPre owned by 1 and already placed, and this egg owned by 1, gives eggNum
		// 1 and so airspace[1]. When this egg is BlueEggPre itself, placed is still false here, so
		// it never counts itself.
		if(((Hatcher)GameObject.Find("BlueEggPre").GetComponent("Hatcher")).eggOwner == eggOwner && ((Hatcher)GameObject.Find("BlueEggPre").GetComponent("Hatcher")).placed){
			eggNum = 1;
			Debug.Log(" second nest placed");
		}

		placed = true;
		print("owner egg "+eggOwner);
	}

	if (BeaversMain.hotseat) {
		// At the birth turn, on the opponent's move, the flag of the player not on turn is raised.
		// birthTurn then moves half a turn on, so the warmup waits for that later value.
		if ((BeaversMain.turnCounter == birthTurn) && (BeaversMain.playerTurn != eggOwner)) {
			if (BeaversMain.playerTurn == 1) BeaversMain.event2 = true;
			else BeaversMain.event1 = true;
			birthTurn = birthTurn + 0.5f;
			Debug.Log("EGGbirthcount "+birthTurn);
		}
	} else {

		// birth trigger   
		if ((BeaversMain.turnCounter == birthTurn) && ((Network.isServer && System.Convert.ToDouble(BeaverControl.h["phaseReady"+1]) > 0) || (!Network.isServer && System.Convert.ToDouble(BeaverControl.h["phaseReady"+2]) > 0))){
		   
			// Reached only when this machine's phaseReady entry is positive (entry 1 on the
			// server, entry 2 on a client); it raises the owner's flag.
			if(eggOwner == 1) BeaversMain.event1 = true;
			else if(eggOwner == 2) BeaversMain.event2 = true;
		   
			// Moving birthTurn a whole turn on defers the warmup to the next turn; clearing
			// secondEgg lets it run then.
			birthTurn = birthTurn + 1;
			if(secondEgg) secondEgg = false;
			Debug.Log("EGGbirthcount "+birthTurn);
		} 

	}

	// warmup sequence if egg owner

	if ((BeaversMain.turnCounter == birthTurn) && warm == false && secondEgg == false) {      
		// warm makes the camera move and EggBump start once.
		if (BeaversMain.event1 || BeaversMain.event2) {

			Debug.Log("EGGcrack "+birthTurn);
			if (BeaversMain.hotseat) {
				if(BeaversMain.playerTurn == 2) zmod = 1;
				// Example: player 2 sets zmod to 1, so the camera sits 9 up and 20 along +z from
				// the egg.
				Camera.main.transform.position = transform.position + new Vector3(0,9,(zmod * 20));
				Camera.main.transform.LookAt(transform);
				Camera.main.camera.fieldOfView = 30;
				StartCoroutine(EggBump());

			} else if ((Network.isServer && eggOwner == 1) || (!Network.isServer && eggOwner == 2)) {
				if(eggOwner == 2) zmod = 1;
				Camera.main.transform.position = transform.position + new Vector3(0,9,(zmod * 20));
				Camera.main.transform.LookAt(transform);
				Camera.main.camera.fieldOfView = 30;
				StartCoroutine(EggBump());
			}
			warm = true;  
		}
	}
	}

	public IEnumerator EggBump() {
		// The control panel stays off until Hatcher3.Start turns it back on.
		BeaversMain.controlPanel = false;
		audio.Play();
		yield return new WaitForSeconds(1);
		gameObject.rigidbody.velocity = Vector3.up * 2;
		Texter texter = (Texter)GameObject.Find("Main Camera").GetComponent(typeof(Texter));
		texter.Caption(gameObject.transform.position+ new Vector3(2.3f*zmod,3,0), "it's",new Vector3(0,3,0), hatchColor, 1, "hatch");
		texter.Caption(gameObject.transform.position+ new Vector3(-1*zmod,3,0), "hatching",new Vector3(0,3,0), hatchColor, 1, "hatch");

		yield return new WaitForSeconds(1);
		gameObject.rigidbody.velocity = Vector3.up * 5;
		yield return new WaitForSeconds(2);
	    
		if (BeaversMain.hotseat) {
		    GameObject egg = (GameObject)Instantiate(hatchling, transform.position, faceing);
		    egg.GetComponent<Hatcher2>().eggOwner = eggOwner;
		    egg.GetComponent<Hatcher2>().airspace = airspace[eggNum];
		    Destroy(gameObject);
		 } else {
		 	// Network group 2 and Network.Destroy make the spawn and removal happen on all peers.
		 	GameObject eggN = (GameObject)Network.Instantiate(hatchling, transform.position, faceing, 2);
		    eggN.GetComponent<Hatcher2>().eggOwner = eggOwner;
		    eggN.GetComponent<Hatcher2>().airspace = airspace[eggNum];
		    Network.Destroy(gameObject);
		 }
	}
}
