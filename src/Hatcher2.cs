/*
 * Opens the hatched egg: it plays "burst2", waits for the clip's length, spawns the hatchling one
 * unit higher with its Hatcher3 airspace x set from this egg's value, disables its "HawkColli"
 * child, and destroys itself. In hotseat this runs from Start with a facing based on the player on
 * turn. In networked play Update runs NetEggHatch once, with a facing based on eggOwner, using
 * network spawn and destroy.
 */
using System.Collections;
using UnityEngine;

public class Hatcher2 : MonoBehaviour
{
	public GameObject hatchling;
	public AudioClip[] crackSound;
	private Quaternion faceing;
	private bool cracked = false;
	public int eggOwner;
	public float airspace;

	/// <summary>
	/// Outside hotseat this coroutine ends at once and leaves hatching to Update.
	/// </summary>
	public IEnumerator Start () {
	//play hatchsound
	 if(BeaversMain.hotseat){
	   if (BeaversMain.playerTurn == 2){
	     faceing = Quaternion.Euler(0,0,0);
	     }
	   else{
	     faceing =  Quaternion.Euler(0,180,0);
	     }
	// hatch"DronePre"
	     animation.Play("burst2");
	     yield return new WaitForSeconds(animation.clip.length);
	     
	     GameObject hawk = (GameObject)Instantiate(hatchling, transform.position + new Vector3(0,1,0), Quaternion.identity);
	          // Only x is passed; Hatcher3.Start replaces y and z.
	          hawk.GetComponent<Hatcher3>().airspace.x = airspace;
	          hawk.transform.rotation = faceing;
	     // The collider stays off until Hatcher3 reaches its airspace and turns it back on.
	     hawk.transform.Find("HawkColli").gameObject.active = false;
	     
	     Destroy(gameObject);
	     
	     }
	}

	/// <summary>
	/// Runs each frame while connected with an owner set; cracked lets it start NetEggHatch once.
	/// </summary>
	public void Update (){
		
		if(Network.connections.Length > 0 && eggOwner != 0 && !cracked){
			cracked = true;
			StartCoroutine(NetEggHatch());
		}
	}

	public IEnumerator NetEggHatch() {
	    if(eggOwner == 2)
	     faceing = Quaternion.Euler(0,0,0);
	     else
	     faceing =  Quaternion.Euler(0,180,0);
	// hatch"DronePre"
	     animation.Play("burst2");
	     yield return new WaitForSeconds(animation.clip.length);
	     
	     GameObject hawkN = (GameObject)Network.Instantiate(hatchling, transform.position + new Vector3(0,1,0), faceing, 2);
			  hawkN.GetComponent<Hatcher3>().airspace.x = airspace;
	          // The owner is handed on only in networked play.
	          hawkN.GetComponent<Hatcher3>().eggOwner = eggOwner;
	     hawkN.transform.Find("HawkColli").gameObject.active = false;
	     
	     Network.Destroy(gameObject);
	     }
}
