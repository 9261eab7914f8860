/*
 * Drives a launcher that catches one body and then an anchor. The first contact on the DagCol3
 * collider captures the other body as the launchable. A later contact from an AnchorPre(Clone)
 * object on DagCol4 pins the anchor, plays a launch animation, and then in timed steps releases
 * the launchable and the anchor. FrameTrigger unfreezes this body and the anchor, drops the anchor
 * and boosts the launchable. The two collision steps are gated by launcherStick and oneTime.
 */
using UnityEngine;
using System.Collections;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class CinderTouch : MonoBehaviour{
	
	private bool oneTime = true;
	private GameObject launchable;
	private GameObject cinders;
	private bool launcherStick = true;
	/// <summary>
	/// Static, so every instance shares it; the first instance whose Update sees it true freezes
	/// its own body and clears it, so other instances miss that raise.
	/// </summary>
	public static bool dropHold;
	
	public virtual void Awake () {
		transform.animation.Play("hold");
		
	}

	
	public virtual void Update () {
		if (dropHold==true){
			transform.rigidbody.isKinematic=true;
			dropHold = false;
		}
	}
	
	public virtual void FrameTrigger () {
		transform.rigidbody.isKinematic = false;
		cinders.transform.rigidbody.isKinematic = false;
		cinders.transform.rigidbody.velocity = new Vector3 (0,-10,0);
		// Adding the velocity to itself doubles it, e.g. (0,4,2) becomes (0,8,4).
		if(launchable) launchable.transform.rigidbody.velocity = launchable.transform.rigidbody.velocity+launchable.transform.rigidbody.velocity;
		Debug.Log("Frame Triggered"+transform.rigidbody.collisionDetectionMode);
	}
	
    /// <summary>
    /// Returning IEnumerator makes Unity run this handler as a coroutine, so the waits below pause
    /// only this handler.
    /// </summary>
    public virtual IEnumerator OnCollisionEnter (Collision collision) {
		if(oneTime==true&&launcherStick==true){

			foreach (var contact in collision.contacts){
		
				if(contact.thisCollider.name == "DagCol3"){
					launchable = collision.gameObject;
					collision.transform.rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
					collision.transform.rigidbody.drag = 0;
					collision.transform.rigidbody.mass = 0.1f;
					collision.transform.rigidbody.isKinematic = true;
					transform.rigidbody.isKinematic = true;
					collision.transform.rigidbody.isKinematic = false;
					launcherStick=false;
				Debug.Log(collision.gameObject.name);
				
				}
			}
		}
		
		if(collision.gameObject.name == "AnchorPre(Clone)"){
			foreach (var contact in collision.contacts){
				// Without an earlier DagCol3 contact there is no launchable to release below.
				if(contact.thisCollider.name == "DagCol4"&&oneTime==true){
					Debug.Log(contact.thisCollider.name);
					cinders = collision.gameObject;
					collision.transform.parent = contact.thisCollider.transform;
					collision.gameObject.rigidbody.velocity = new Vector3 (0,0,0);
					collision.transform.rigidbody.isKinematic = true;
					transform.rigidbody.isKinematic = true;
					var contactPoint = contact.thisCollider.transform.InverseTransformPoint(contact.point);
					
					// The contact point in the collider's local space picks the animation: above
					// its local origin plays launch2_copy, at or below plays launch_copy.
					if(contactPoint.y>0){
						transform.animation.Play("launch2_copy");
					}
					else{
						transform.animation.Play("launch_copy");
					}
					
					yield return new WaitForSeconds(0.5f);
					if(launchable){
						launchable.transform.parent = null;
						launchable.transform.rigidbody.isKinematic = false;
					}
					oneTime = false;
					yield return new WaitForSeconds(0.5f);
					collision.transform.parent = null;
					collision.transform.rigidbody.isKinematic = false;
					yield return new WaitForSeconds(1);
					transform.rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
				}
			}
		}
    }
    public virtual void Main () {
    }
}
