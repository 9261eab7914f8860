/*
 * Manages nine cloud puffs under joints 2 to 10. Awake plays the trigger animation at the set
 * speed, finds the puffs and styles them. FadeCloud fades one puff's alpha up and back down. Awake
 * must run before either method, since both read childArray.
 */
using UnityEngine;
using System.Collections;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class CloudMachine : MonoBehaviour {
    Transform[] childArray = new Transform[9];
    public GameObject cloud;
    public float screenFade = 4;
    public float speed = 0.25f;
    public Mesh[] puffs;
    public Color cloudColor;
    public Color emissColor;
	
    public virtual void Awake () {
        transform.animation.Play("CloudTriggers");
		animation["CloudTriggers"].speed = speed;
        for (int i = 0; i<9 ; i++) {
			childArray[i]=transform.Find (("joint" + (i+2)) + "/CloudPuffPre");
			}
		CloudSpawn (cloudColor);
    }

    public virtual void CloudSpawn (Color color) {
        for (int i = 0; i<9 ; i++) {
			Color faded = childArray[i].renderer.material.color;
			faded.a = 0;
			childArray[i].renderer.material.color = faded;
			childArray[i].localScale= new Vector3(UnityEngine.Random.Range(0.75f, 1.25f),UnityEngine.Random.Range(0.75f, 1.25f),UnityEngine.Random.Range(0.75f, 1.25f));
			(childArray[i].GetComponent(typeof(MeshFilter)) as MeshFilter).mesh = puffs[UnityEngine.Random.Range(0,puffs.Length)];
			childArray[i].Rotate(UnityEngine.Random.Range(0,360),UnityEngine.Random.Range(0,360),UnityEngine.Random.Range(0,360));
			// The final colour is the given colour with each RGB channel moved by up to 0.025; the
			// added alpha is 0, so alpha comes from the given colour.
			childArray[i].renderer.material.color = color + new Color(UnityEngine.Random.Range(-0.025f, 0.025f), UnityEngine.Random.Range(-0.025f, 0.025f), UnityEngine.Random.Range(-0.025f, 0.025f), 0);
			childArray[i].renderer.material.SetColor("_Emission", emissColor);
			}
		
    }

    public virtual IEnumerator FadeCloud (int joint) {
		float alf;
		alf = 0;
		// joint is the joint number, 2 to 10, mapped to index joint-2.
		Color fadeColor = childArray[joint-2].renderer.material.color;
		fadeColor.a = alf;
		childArray[joint-2].renderer.material.color = fadeColor;
		while (alf < 1) {
			fadeColor = childArray[joint-2].renderer.material.color;
			fadeColor.a = alf;
			childArray[joint-2].renderer.material.color = fadeColor;
			// Dividing by 1/speed multiplies by speed, so fading in takes 1/speed seconds, e.g. 4
			// seconds at 0.25.
			alf+=Time.deltaTime/(1/speed);
			yield return null;
		}
		while (alf > 0) {
			fadeColor = childArray[joint-2].renderer.material.color;
			fadeColor.a = alf;
			childArray[joint-2].renderer.material.color = fadeColor;
			// Fading out takes screenFade/speed seconds, e.g. 4/0.25 = 16 seconds with the
			// defaults.
			alf-=Time.deltaTime/(screenFade/speed);
			yield return null;
		}
    }
    public virtual void Main () {
    }
}
