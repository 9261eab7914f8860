/*
 * Picks a random splat clip on Awake and lowers the pitch once the object is scaled above 1 in x;
 * for example, scale 3 gives pitch 1/((3-1)/2+1) = 0.5.
 */
using UnityEngine;
 
 
[System.Serializable]
public class SplatSounds : MonoBehaviour {
	public AudioClip[] splats;
	
	public virtual void Awake (){
		audio.clip = splats[Random.Range(0, splats.Length)];
	}
	
	public virtual void Update (){

		if(transform.localScale.x > 1 && audio.pitch == 1)
			audio.pitch = 1/((transform.localScale.x - 1)/2 + 1);

	}

}
