/*
 * Spawns two rings of clouds at one point with random headings and keeps them turning, either
 * through a small rigidbody spin or, without a rigidbody, by rotating them each frame; the static
 * arrays hold the rings, and an empty first slot triggers spawning.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class CloudCarousel : MonoBehaviour{
	public static GameObject[] cloudArrayA = new GameObject[100];
	public static GameObject[] cloudArrayB = new GameObject[100];
	public GameObject cloud;
	public int cloudCount;
	
	public virtual void StartCarousel (int count) {
		// Fills count-1 slots, e.g. a count of 10 fills indices 0 to 8, so count may not exceed
		// 101.
		for (int i = 0; i < count-1; i++){
			cloudArrayA[i] = (GameObject)(Instantiate(cloud,new Vector3 (0,-1,33), Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0)));
			cloudArrayA[i].transform.Find("CloudMainPre").transform.Rotate(0,UnityEngine.Random.Range(0, -180),0);
			cloudArrayB[i] = (GameObject)(Instantiate(cloud,new Vector3 (0,-1,33), Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0)));
			cloudArrayB[i].transform.Find("CloudMainPre").transform.localPosition = new Vector3 (-55,5,0);
			cloudArrayB[i].transform.Find("CloudMainPre").transform.localScale = new Vector3 (1.5f,1.5f,1.5f);
			cloudArrayB[i].transform.Find("CloudMainPre").transform.Rotate(0,UnityEngine.Random.Range(0, -180),0);
			if (cloudArrayA[i].rigidbody){
				cloudArrayA[i].rigidbody.angularVelocity = new Vector3(0,0.02f,0);
				cloudArrayB[i].rigidbody.angularVelocity = new Vector3(0,0.02f,0);
			}
		}
	}
	
	
	public virtual void Update () {
        if (cloudArrayA[0] == null) StartCarousel(cloudCount);
		else if (!cloudArrayA[0].rigidbody){
			for (int i = 0; i < cloudCount-1; i++){
				cloudArrayA[i].transform.Rotate(0,Time.deltaTime/2.5f,0);
				// Ring B turns at half ring A's rate, in degrees per frame scaled by deltaTime.
				cloudArrayB[i].transform.Rotate(0,Time.deltaTime/5,0);
			}
		}
	}
    public virtual void Main () {
    }
}
