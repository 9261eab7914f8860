/*
 * Plays a random snap clip on collision with Sticky- or Concussion-tagged objects or the BeeHive.
 */
using UnityEngine;

[System.Serializable]
public class StickSounds : MonoBehaviour {

	public AudioClip[] snaps;
	private float volume;
	private int index;

	public virtual void Start (){
	    volume = audio.volume;
	}

	public virtual void OnCollisionEnter (Collision collision){
        if(collision.gameObject.tag == "Sticky" || collision.gameObject.tag == "Concussion" || collision.gameObject.name == "BeeHive")
		{
			// Integer Random.Range excludes 3, so only the first three clips play.
			audio.clip = snaps[Random.Range(0,3)];
			audio.Play();
		}
	}


	public virtual void Update () {
	

	}
	


}
