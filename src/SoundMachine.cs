/*
 * Plays songs[index] on the attached AudioSource and fades it out while BeaverControl.jobsDone is
 * false or BeaverAI.playerAI is nonzero, then stops it once silent. Setting the static songstart
 * moves index to the next clip, wrapping to 0 past the last one together with
 * ConnectionGUI.bandIndex, and restarts playback at the volume saved in Start.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SoundMachine : MonoBehaviour {

	public AudioClip[] songs;

	private bool fade;
	static public	bool stop;
	private float volume;
	static public  bool songstart;
	static public  int index;

	public virtual IEnumerator SoundFade (){

		// step is a tenth of the starting volume per second, so a full fade takes about ten
		// seconds.
		float step = (audio.volume/10);
		while (audio.volume > 0) {
			if (!fade){
				print ("Fade Stopped") ;
				audio.volume = volume;
				break;
			}
			else{
				audio.volume = audio.volume - step*Time.deltaTime;
				yield return null;
			}
		}

	}


	public virtual void Start (){
		volume = audio.volume;
		audio.clip = songs[index];
		audio.Play();
	}



	public virtual void Update (){
		if(!BeaverControl.jobsDone || BeaverAI.playerAI != 0)
			if(!fade){
				fade = true;
				StartCoroutine(SoundFade ());
			}
		if (audio.volume <= 0 && stop == false){
			audio.Stop();
			print("Song Stopped");
			stop = true;
		}
		if(songstart){
			index++;
			ConnectionGUI.bandIndex++;
			if(index>songs.Length-1){
				index = 0;
				ConnectionGUI.bandIndex = 0;
			}
			fade = false;
			stop = false;
			audio.clip = songs[index];
			audio.volume = volume;
			audio.Play();
			songstart = false;
		}
	}
}
