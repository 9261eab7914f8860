//Defence script. Manages the intercept vector for attack beavers and sets
//them animating when a bomb enters the trigger zone. When the bomb lands,
//the beaver is set to the appropriate animation.

using UnityEngine;
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class DefenceZone : MonoBehaviour{
	public Mesh mudMesh;
	public Mesh cleanMesh;
	public Material mudSkin;
	public bool inRange;
	public Vector3 bombPos = new Vector3 (0,0,0);
	public bool landing;
	private GameObject ghosts;
	public GameObject ghostBombs;
	public bool blasted;
	public bool koed;
	private GameObject beaver;
	private Collider bomb;

        [RPC]
        public virtual void Parent (NetworkViewID childID, NetworkViewID parentID) {
            NetworkView.Find (childID).transform.parent = NetworkView.Find (parentID).transform;
        }

        [RPC]
        public virtual void SetGhostBeav (NetworkViewID viewID) {
            GameObject beaver = NetworkView.Find(viewID).gameObject;
            UnityScript.Lang.Array arr = new UnityScript.Lang.Array(BeaverControl.outBeavers);
            arr.Push(beaver.gameObject);
            BeaverControl.outBeavers = ((GameObject[])(arr.ToBuiltin(typeof(GameObject))));
        }

        [RPC]
        public virtual void SetKoed (bool netKO) {
            koed = netKO;
        }

        public virtual void OnTriggerEnter (Collider other) {
		if (other.tag=="Sticky"||other.tag=="Concussion"){
		// The targeted flag on BallSpin makes sure one bomb draws only one defender.
		if (gameObject.active==true&&inRange==false&&!((BallSpin)other.gameObject.GetComponentInChildren(typeof(BallSpin))).targeted){
			((BallSpin)other.gameObject.GetComponentInChildren(typeof(BallSpin))).targeted = true;

			bomb = other;		
			inRange = true;

			// The parent beaver is set in Main, which must run before any bomb arrives.
			beaver.rigidbody.isKinematic = false;
			
			float projectileSpeed = 30;
			Vector3 shooterPosition = beaver.transform.position;
			Vector3 targetPosition = other.transform.position;
			Vector3 shooterVelocity;
			Vector3 targetVelocity;
			Vector3 interceptPoint;
			
			if (beaver.rigidbody){
				shooterVelocity = beaver.rigidbody.velocity;
			}
			else shooterVelocity = new Vector3(0,0,0);
			
			if (other.rigidbody){
				targetVelocity = other.rigidbody.velocity;
			}
			else targetVelocity = new Vector3(0,0,0);

	
			interceptPoint = FirstOrderIntercept(shooterPosition, shooterVelocity, projectileSpeed, targetPosition, targetVelocity);			
			beaver.animation.Play("lunge");
			// Children on layer 17 are detached from the root so the lunge does not drag them
			// along; a copy of the child list is walked, as each detach shifts the live one.
			foreach (Transform beav in new UnityScript.Lang.Array(beaver.transform.root)){
				if (beav.gameObject.layer==17){
				beav.parent = null;
				}
			}

			if(beaver.tag == "Hawk"){
				beaver.particleEmitter.emit=true;
				beaver.transform.rotation = Quaternion.LookRotation(interceptPoint - beaver.transform.position);
				beaver.rigidbody.velocity = beaver.transform.forward*30;
			}
			else {
				// Non-hawk models face along their local right axis, hence the -90 degree yaw and
				// the push along right.
				beaver.transform.rotation = Quaternion.LookRotation(interceptPoint - beaver.transform.position) * Quaternion.Euler(0,-90,0);	
				beaver.rigidbody.velocity = beaver.transform.right*30;
			}
			}
		}
	}
	
	public virtual Vector3 FirstOrderIntercept (Vector3 shooterPosition, Vector3 shooterVelocity, float shotSpeed, Vector3 targetPosition, Vector3 targetVelocity) {
		Vector3 targetRelativeVelocity = targetVelocity - shooterVelocity;
		float t = FirstOrderInterceptTime(shotSpeed, (targetPosition - shooterPosition), targetRelativeVelocity);
		// Returns where the target will be after time t; t is 0 when nothing can intercept, which
		// aims at the current position.
		return targetPosition + t * (targetRelativeVelocity);
	}

	public virtual float FirstOrderInterceptTime (float shotSpeed, Vector3 targetRelativePosition, Vector3 targetRelativeVelocity) {
		float velocitySquared = targetRelativeVelocity.sqrMagnitude;
		if(velocitySquared < 0.001f)
		return 0;
		
		// a is zero when the target's relative speed equals the shot speed; that case is linear
		// and is handled below.
		float a = velocitySquared - shotSpeed * shotSpeed;
		
		//handle similar velocities
		if (Mathf.Abs(a) < 0.001f) {
			float t = -targetRelativePosition.sqrMagnitude/
				(  2f * Vector3.Dot(targetRelativeVelocity, targetRelativePosition));
			// A negative time means the target is already moving away, so aim at where it is now.
			return Mathf.Max(t, 0f); //don't shoot back in time
		}

		float b = 2f * Vector3.Dot(targetRelativeVelocity, targetRelativePosition);
		float c = targetRelativePosition.sqrMagnitude;
		// Solves |P + V t| = s t as a quadratic; for example P=(10,0,0), V=0 and s=30 gives t =
		// 1/3.
		float determinant = b*b - 4f*a*c;
		
		if (determinant > 0f) { //determinant > 0; two intercept paths (most common)
			float t1 = (-b + Mathf.Sqrt(determinant)) / (2f * a),
					t2 = (-b - Mathf.Sqrt(determinant)) / (2f * a);
			if (t1 > 0f) {
				if (t2 > 0f)
					return Mathf.Min(t1, t2); //both are positive
				else
					return t1; //only t1 is positive
			} else
				return Mathf.Max(t2, 0f); //don't shoot back in time
		} else if (determinant < 0f) //determinant < 0; no intercept path
			return 0;
		else //determinant = 0; one intercept path, pretty much never happens
			return Mathf.Max(-b / (2f * a), 0f); //don't shoot back in time
	}

        public virtual void Update () {
       
		// The landing flag is set by other code or by the check below once the bomb is gone; the
		// zone then turns itself off.
		if (landing){
                    if (beaver.tag != "Hawk"){
			if(blasted){
				beaver.animation.Play("blasted");
				((SkinnedMeshRenderer)beaver.GetComponentInChildren(typeof(SkinnedMeshRenderer))).sharedMesh = mudMesh; 
				((SkinnedMeshRenderer)beaver.GetComponentInChildren(typeof(SkinnedMeshRenderer))).material = mudSkin;
				blasted = false;
			}
			else if (koed){
				beaver.animation.Play("stun");
				// Ghost bombs appear only in hotseat, and only there is koed cleared.
				if(BeaversMain.hotseat){
					ghosts = (GameObject)(Instantiate(ghostBombs,beaver.transform.position + new Vector3(0,2,0),Quaternion.Euler(-25,0,0)));
					ghosts.transform.parent = beaver.transform;
                                        koed = false;
   				}
			}
			else { 
				beaver.animation.Play("blink");
				}		
			}
			inRange=false;
			landing = false;
			gameObject.active = false;
		}
	
		//sanity check
		if(bomb == null&& inRange == true){
			inRange = false;
			landing = true;
		}
	}
	
	public virtual void Main () {
		beaver = transform.parent.gameObject;
	}
}
