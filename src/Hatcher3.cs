/*
 * Runs the hawk. Start picks a target airspace (z 42 for player 1's side, 27 for player 2's) and
 * counts hawks in BeaversMain.airforce1/airforce2. It then plays "hatch", flies there, re-enables
 * its collider, clears the side's event flag, sets defendAgainst and re-enables the control panel.
 * Update toggles the VisionZone in attack rounds, destroys the hawk out of range and dives at
 * sushiPos when set. OnCollisionEnter carries off a cat, or just flies away.
 */
using System.Collections;
using UnityEngine;

public class Hatcher3 : MonoBehaviour
{
	/// <summary>
	/// Only x survives Start; it is used by the first hawk on a side.
	/// </summary>
	public Vector3 airspace = new Vector3(-1.3f, -5.75f,35);
	private bool posture = false;
	public int defendAgainst = 0;
	public int eggOwner = 0;
	/// <summary>
	/// Shared by all hawks; the zero vector means no target, and the first hawk that dives resets
	/// it.
	/// </summary>
	public static Vector3 sushiPos;

	[RPC] public void VisionZone (bool vision){
		transform.Find("VisionZone").gameObject.active = vision;
	}
	/// <summary>
	/// Sent with RPCMode.All, so every peer counts the hawk: z 42 for player 1, anything else for
	/// player 2.
	/// </summary>
	[RPC] public void AirSpace (Vector3 place){
	 airspace = place;
	   if(place.z == 42)
	   {
	   	BeaversMain.airforce1 = BeaversMain.airforce1 + 1;
	   }
	   else
	   {
	   	BeaversMain.airforce2 = BeaversMain.airforce2 + 1;
	   }
	}

	// hawk move to airspace
	public IEnumerator MoveObject ( Transform thisTransform, Vector3 startPos, Vector3 endPos, float time) {
	    // The coroutine runs in steps of rate per second; e.g. time 2 advances i by 0.5 per
	    // second. Vector3.Lerp clamps i, so an overshoot still ends at endPos.
	    float i = 0.0f;
	    float rate = 1.0f/time;
	    while (i < 1.0f) {
	        i += Time.deltaTime * rate;
	        thisTransform.position = Vector3.Lerp(startPos, endPos, i);
	        yield return null;
	    }
	}

	public IEnumerator Start () {

	if(BeaversMain.hotseat){
		if(BeaversMain.playerTurn == 1){ 
			// The first hawk of a side keeps its x from Hatcher2; later ones go to x 3.3.
			if (BeaversMain.airforce1 > 0)
			{
				airspace = new Vector3(3.3f, -5.8f, 42);
			}
	     		else
	     		{
	     			airspace = new Vector3(airspace.x, -5.8f, 42);
	     		}
	     
	     BeaversMain.airforce1 = BeaversMain.airforce1 + 1;    
		}else {
			 if (BeaversMain.airforce2 > 0) 
			 {
				airspace = new Vector3 (3.3f, -5.8f, 27);
			 }
			 else 
			 {
			 	airspace = new Vector3(airspace.x, -5.8f, 27);
			 }
			 
			 BeaversMain.airforce2 = BeaversMain.airforce2 + 1;
		}
		
	} else if(Network.isServer){
	Debug.Log("bird faceing "+transform.eulerAngles);

	 // The server picks the side from the facing Hatcher2 gave; the airforce counters rise in the
	 // AirSpace RPC.
	 if(transform.rotation == Quaternion.Euler(0,180,0))
	 { // player1
	 	if(BeaversMain.airforce1 > 0)
	 	{
	 	networkView.RPC("AirSpace", RPCMode.All, (new Vector3(3.3f, -5.8f, 42)));
	   Debug.Log("AF1 "+BeaversMain.airforce1);
	   } else 
	   {
	   networkView.RPC("AirSpace", RPCMode.All, (new Vector3(airspace.x, -5.8f, 42)));
	   Debug.Log("AF1zero "+BeaversMain.airforce1);
	   }
	    
	 }else
	 { //player2
	 	if(BeaversMain.airforce2 > 0){
	 	 networkView.RPC("AirSpace", RPCMode.All, (new Vector3(3.3f, -5.8f, 27)));
	   Debug.Log("AF2 "+BeaversMain.airforce2);
	   } else 
	   {
	   networkView.RPC("AirSpace", RPCMode.All, ( new Vector3(airspace.x, -5.8f, 27) ) );
	   Debug.Log("AF2zero "+BeaversMain.airforce2);
	   }
	   
	   
	 }
	 

	} 
			
			print("turn "+BeaversMain.playerTurn+" air "+BeaversMain.airforce1+"  "+BeaversMain.airforce2+" "+airspace);

		animation.Play("hatch");
		particleEmitter.emit = true;
		
		// The loop waits one second only while the game is started; otherwise it is skipped.
		while(BeaversMain.gameStarted){
		yield return new WaitForSeconds(1);
		break;
		}
		particleEmitter.emit = false;
	// move to airspace
		StartCoroutine(MoveObject (transform, transform.position, airspace, 1.0f));
		animation.PlayQueued("fly");
		animation["fly"].speed = 2;
	while(BeaversMain.gameStarted){
		yield return new WaitForSeconds(1.5f);
		break;
		}
		    transform.Find("HawkColli").gameObject.active = true;
		     // The side is again taken from the facing; defendAgainst holds the opposing player.
		     if(transform.rotation == Quaternion.Euler(0,180,0))
		     {	  
		        BeaversMain.event1 = false;
		        defendAgainst = 2;
		     }  else { 
		       BeaversMain.event2 = false;
		       defendAgainst = 1;
		     }
			BeaversMain.controlPanel = true;
	}

	public void Update () {

	    // Clearing posture after an attack round lets the next round set the VisionZone again.
	    if(!BeaverControl.attackRound && posture) posture = false;


	     if(BeaversMain.hotseat) {
	 // hawk attacks    
	    if(BeaverControl.attackRound || BeaversMain.playerTurn == BeaversMain.beaverAI){ 
	      if(posture == false){	  
		      if(defendAgainst == BeaversMain.playerTurn){	  
		        transform.Find("VisionZone").gameObject.active = true;
		        posture = true;
		      }  else {
		        transform.Find("VisionZone").gameObject.active = false;
		        posture = true;
		      }
	      }     
	        
	    }
	    
	          if(transform.position.y >= 11.5f) Destroy(gameObject); 
	    // Destroy funciton,too high !
	           
	      
	      
	      } else {
	      	if(BeaverControl.attackRound && posture == false){	  
		      // On this machine the zone goes off when the local player (server is 1) isn't the
		      // defended-against one.
		      if((defendAgainst == 2 && Network.isServer) || (defendAgainst == 1 && !Network.isServer)){	  
		        networkView.RPC("VisionZone", RPCMode.All, false);
		        posture = true;
		      }  else {
		        networkView.RPC("VisionZone", RPCMode.All, true);
		        posture = true;
		      }
	      } 
	      
	      
	          // Out-of-range hawks are removed on all peers.
	          if(transform.position.y >= 11.5f || transform.position.y <= -30) 
	            Network.Destroy(gameObject); 
	    // Destroy funciton,too high or too low !

	      }
	       // A hawk dives only once at its airspace height and with no hatch event pending, at
	       // speed 30 toward sushiPos.
	       if(sushiPos != new Vector3(0,0,0))
	          if(transform.position.y >= airspace.y && !BeaversMain.event1 && !BeaversMain.event2){
	          print("sushiPos "+sushiPos);
	          gameObject.particleEmitter.emit = true;
	          gameObject.transform.rotation = Quaternion.LookRotation(sushiPos - gameObject.transform.position);
	          gameObject.rigidbody.isKinematic = false;
	          gameObject.rigidbody.velocity = gameObject.transform.forward * 30;
	          sushiPos = new Vector3(0,0,0);
	          }  
	}

	public void OnCollisionEnter (Collision target) {

	// The cat is parented and carried to (4,12,35) over 2 s; y 12 ≥ 11.5 makes Update destroy the
	// hawk with the cat.
	if(target.gameObject.name == "CatPre(Clone)") {
			target.gameObject.animation.Play("clawed");
			target.rigidbody.isKinematic = true;
			gameObject.rigidbody.isKinematic = true;
			target.transform.parent = transform;
			gameObject.animation.Play("fly");
			audio.Play();
			StartCoroutine(MoveObject (transform, transform.position, new Vector3(4, 12, 35), 2));
			gameObject.particleEmitter.emit = false;
			} else {
			// Any other hit makes the hawk retreat to the same point alone.
			gameObject.rigidbody.isKinematic = true;
			gameObject.animation.Play("fly");
			audio.Play();
			StartCoroutine(MoveObject (transform, transform.position, new Vector3(4, 12, 35), 2));
			gameObject.particleEmitter.emit = false;
			}

	 }
}
