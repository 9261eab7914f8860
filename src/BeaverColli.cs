/*
 * Keeps a beaver's physics and status in step across networked peers through RPCs. During a
 * defence round, or while BeaverAI.dropAI is set, collisions freeze the beaver's rigidbody, and
 * hitting a large Sticky object broadcasts SetMudBeav. Each Set*Beav RPC appends a beaver to one
 * of BeaverControl's static arrays, so every peer that receives it updates its own copy. A
 * DefenceZone KO is sent on to the server, which spawns a ghost object and broadcasts the result.
 * With BeaversMain.hotseat set, collision and KO handling send no RPCs.
 */
using UnityEngine;

[System.Serializable]
public class BeaverColli : MonoBehaviour {
	
	[RPC]
	public void SetKinematic(bool isKin){
		transform.rigidbody.isKinematic = isKin;
	}
	
	[RPC]
	public void SetMudBeav(NetworkViewID viewID){
		// The vision zone is switched on for any beaver, but the DefenceZone flags and the mud
		// array change only if the beaver has a DefenceZone child.
		GameObject beaver = NetworkView.Find(viewID).gameObject;
		beaver.transform.Find("VisionZone").gameObject.active = true;
		
		// Check defend
		if(beaver.gameObject.GetComponentInChildren(typeof(DefenceZone))){
			(beaver.gameObject.GetComponentInChildren(typeof(DefenceZone)) as DefenceZone).blasted = true;
			(beaver.gameObject.GetComponentInChildren(typeof(DefenceZone)) as DefenceZone).landing = true;
			
			// Appending rebuilds the array: it is copied into a UnityScript Array, pushed onto,
			// then converted back to GameObject[]. There is no duplicate check, so a repeated RPC
			// adds the beaver twice.
			UnityScript.Lang.Array temp = new UnityScript.Lang.Array(BeaverControl.mudBeavers);
			temp.Push(beaver.gameObject);
			BeaverControl.mudBeavers = temp.ToBuiltin(typeof(GameObject)) as GameObject[];
		}
	}
	
	private GameObject mainCam;
	
	[RPC]
	public void SetHiveBeav(NetworkViewID viewID, NetworkViewID hiveID){
		(GameObject.Find("Main Camera").GetComponent(typeof(Texter)) as Texter).Caption(gameObject.transform.position, "BEES", new Vector3(0,3,0), new Color(1, 0.98f, 0.69f, 1), 1f, "bounce");
		
		GameObject beaver = NetworkView.Find(viewID).gameObject;	
		
		UnityScript.Lang.Array temp = new UnityScript.Lang.Array(BeaverControl.stungBeavers);
		temp.Push(beaver.gameObject);
		BeaverControl.stungBeavers = temp.ToBuiltin(typeof(GameObject)) as GameObject[];
		
		GameObject swarm = NetworkView.Find(hiveID).gameObject;
		// Parenting the swarm to the beaver makes the swarm move with it.
		swarm.transform.parent = beaver.transform;
		
	}
	
	public GameObject ghostBombs;
	
	public void NetBeez(NetworkViewID swarm){ 
		// Sending to All runs SetHiveBeav on every peer, this one included, with this beaver's own
		// view ID.
		networkView.RPC("SetHiveBeav", RPCMode.All, gameObject.networkView.viewID, swarm);
	}
	
	[RPC]
	public void SetGhostBeav(NetworkViewID viewID){
		GameObject beaver = NetworkView.Find(viewID).gameObject;
		beaver.animation.Play("stun");
		UnityScript.Lang.Array temp = new UnityScript.Lang.Array(BeaverControl.outBeavers);
		temp.Push(beaver.gameObject);
		BeaverControl.outBeavers = temp.ToBuiltin(typeof(GameObject)) as GameObject[];
	}
	
	[RPC]
	public void SetKoed(bool netKO){
		(gameObject.GetComponentInChildren(typeof(DefenceZone)) as DefenceZone).koed = netKO;
	}
	
	// Generic Child-to-Parent binding
	[RPC]
	public void Parent(NetworkViewID childID, NetworkViewID parentID){
		NetworkView.Find(childID).transform.parent = NetworkView.Find(parentID).transform;
	}	
	
	// Beaver Specific Function
	public void OnCollisionEnter(Collision collision){
		// Contact with anything other than the four butterfly objects (prefab or clone names)
		// freezes the body locally, and also on every peer unless hotseat is set.
		if(BeaverControl.defenceRound || BeaverAI.dropAI)
			if(collision.gameObject.name != "BFlyBluePre" && collision.gameObject.name != "BFlyYellowPre" 
				&& collision.gameObject.name != "BFlyBluePre(Clone)" && collision.gameObject.name != "BFlyYellowPre(Clone)"){
					transform.rigidbody.isKinematic = true;
					if(!BeaversMain.hotseat)
						networkView.RPC("SetKinematic", RPCMode.All, true);
				}
		
		if(!BeaversMain.hotseat){
			if(collision.gameObject.tag == "Sticky"){
				// Only Sticky objects with an x scale of 1.75 or more cover the beaver in mud; one
				// scaled 1.5 is ignored.
				if(!(collision.gameObject.transform.localScale.x < 1.75f))	
					networkView.RPC("SetMudBeav", RPCMode.All, gameObject.networkView.viewID);
			}
		}
	}
	
	public void Update () {  
		// A KO is handled once: the flag is cleared at the end, so later frames skip this block
		// until it is set again; a client forwards it to the server instead of spawning the ghost
		// itself.
		if(GetComponentInChildren(typeof(DefenceZone)) && (GetComponentInChildren(typeof(DefenceZone)) as DefenceZone).koed && !(BeaversMain.hotseat)){
			if(Network.isServer){
				// The ghost spawns 2 units above the beaver, tilted -25 degrees about X, in
				// network group 4. It is then parented to the beaver, and the beaver is marked out
				// on all peers.
				GameObject ghost = (GameObject)Network.Instantiate(ghostBombs, transform.position + new Vector3(0, 2, 0), Quaternion.Euler(-25, 0, 0), 4);
				networkView.RPC("Parent", RPCMode.All, ghost.networkView.viewID, gameObject.networkView.viewID);
				networkView.RPC("SetGhostBeav", RPCMode.All, gameObject.networkView.viewID);
			}
			else networkView.RPC("SetKoed", RPCMode.Server, true);
			(GetComponentInChildren(typeof(DefenceZone)) as DefenceZone).koed = false;
		}
	}
	
	public void Main(){
		mainCam = GameObject.Find("Main Camera");
	}
}
