/*
 * Plays background clips from songs. While jobs are not done or an AI player is set, Update starts
 * playback once and fades the volume up from zero to the level captured at Start. Setting the
 * static songstart switches to the next clip at full volume.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SoundForest : MonoBehaviour
{
	public AudioClip[] songs;
	private bool fade;
	private float volume;
	public static bool stop = true;
	public static bool songstart;
	private int index;
	
	public virtual IEnumerator SoundFade( int inOut )
	{
		// Changes the volume by a tenth of the target level per second, so a full fade takes about
		// ten seconds. Clearing fade ends the loop and snaps to the target level.
		float speed = volume/10;
		if ( inOut == -1 )
		{
			while ( audio.volume > 0 )
			{
				if ( fade == false )
				{
					Debug.Log( "Fade Stopped" );
					audio.volume = volume;
					break;
				}
				audio.volume -= speed * Time.deltaTime;
				yield return null;
			}
		}
		else
		{
			while ( audio.volume < volume )
			{
				if ( fade == false )
				{
					Debug.Log( "Fade Stopped" );
					audio.volume = volume;
					break;
				}
				audio.volume += speed * Time.deltaTime;
				yield return null;
			}
			stop = false;
		}
	}
	
	public virtual void Start()
	{
		volume = audio.volume;
		audio.volume = 0;
		audio.clip = songs[index];
	}
	
	public virtual void Update()
	{
		if (!BeaverControl.jobsDone || BeaverAI.playerAI != 0)
		{
			if (fade == false)
			{
			fade = true;
			audio.Play();
			StartCoroutine(SoundFade(1));
			}
		}
		if (audio.volume <= 0 && stop == false)
		{
			audio.Stop();
			Debug.Log ( "Song Stopped" );
			stop = true;
			fade = false;	
		}
		if (audio.volume >= volume && stop == true)
			stop = false;
			
		if (songstart == true)
		{
			index++;
			// The index wraps after 2, so songs needs at least three clips.
			if (index > 2)
				index = 0;
			// Clearing fade stops any running SoundFade, which then sets the volume to the full
			// level.
			fade = false;
			stop = false;
			audio.clip = songs[index];
			audio.volume = volume;
			audio.Play();
			songstart = false;
		}
	}
	
	public virtual void Main()
	{
	}
}
