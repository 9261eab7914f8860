/*
 * Gives a cloud piece a random spin, through its rigidbody if it has one, else by rotating it each
 * frame.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class CloudPiece : MonoBehaviour{
	public float spinspeed = 1;
	public float screenFade = 1;
	float mod1 = 1;
	float mod2 = 1;
	float mod3 = 1;
	int negmod = -1;
	
	public virtual void Awake () {
		// Integer Range(-1,1) yields -1 or 0, so the sign turns positive half the time; all three
		// axes share it.
		if(UnityEngine.Random.Range(-1,1)==0) negmod = 1;
		// Integer Range(1,4) yields 1 to 3, so each factor lies between 0.85 and 3.45 in size.
		mod1 = UnityEngine.Random.Range(0.85f,1.15f)*negmod*UnityEngine.Random.Range(1,4);
		mod2 = UnityEngine.Random.Range(0.85f,1.15f)*negmod*UnityEngine.Random.Range(1,4);
		mod3 = UnityEngine.Random.Range(0.85f,1.15f)*negmod*UnityEngine.Random.Range(1,4);
		if (rigidbody){
			spinspeed /= 40;
			rigidbody.angularVelocity = new Vector3(spinspeed*mod1,spinspeed*mod2,spinspeed*mod3);
		}
	}
	
	public virtual void Update () {
		if (!rigidbody) transform.Rotate(spinspeed*Time.deltaTime*mod1,spinspeed*Time.deltaTime*mod2,spinspeed*Time.deltaTime*mod3);
	}
    public virtual void Main () {
    }
}
