/*
 * When a Sticky or Concussion object hits the bag, CashBlow spawns the particle emitter at the
 * bag, locally in hotseat mode or on every peer by RPC; after three seconds it zeroes the
 * particles' vertical force and removes their WorldParticleCollider.
 */
using UnityEngine;
using System.Collections;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class CooperBag : MonoBehaviour{
	public GameObject emitter;
	
	[RPC]
    public virtual IEnumerator CashBlow () {
		GameObject cashPop = (GameObject)(Instantiate(emitter,transform.position,Quaternion.identity));
		cashPop.particleEmitter.emit = true;
		yield return new WaitForSeconds(3);
		ParticleAnimator animator = cashPop.GetComponent(typeof(ParticleAnimator)) as ParticleAnimator;
		Vector3 force = animator.force;
		force.y = 0;
		animator.force = force;
		Destroy (cashPop.GetComponent("WorldParticleCollider"));
    }
	
    public virtual void OnCollisionEnter (Collision other) {
		if (other.gameObject.tag == "Sticky"||other.gameObject.tag == "Concussion"){
			if(BeaversMain.hotseat) StartCoroutine(CashBlow());
			else networkView.RPC("CashBlow", RPCMode.All);
		}
	}
    public virtual void Main () {
    }
}
