/*
 * A serializable group of four animation clips, held by Texter as moveStyle.
 */
using UnityEngine;


[System.Serializable]
public class TextMove{

	public AnimationClip still;
	public AnimationClip bounce;
	public AnimationClip plunk;
	public AnimationClip hatch;

}
