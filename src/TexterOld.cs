/*
 * Keeps captions in a growing queue. SpawnText appends a new texter object and a matching alpha
 * entry, and Caption starts DanceText only for the first queued caption. DanceText then walks the
 * queue, playing, fading and removing each caption in turn. exclamation and alf must stay the same
 * length, because ClearText removes the same index from both. With a null move nothing is played
 * or removed, and BeaversMain.outOfRange is still cleared.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public partial class TexterOld : MonoBehaviour {
	
	public GameObject texter;
	public GameObject bouncer;
	public static Vector3 textPosition = new Vector3(0,0,0);
	public static float screenFade = 1;
	public static GameObject[] exclamation = new GameObject[0];
	private float[] alf = new float[0];
	private float[] zStart = new float[200];
	private int zoomDir = 1;
	public GameObject letter;
	private GameObject letter3D;
	public Mesh[] alphabet;

	public virtual void Awake (){
	}
	
	public virtual void Update () {
	}
	
	public virtual void Caption (Vector3 location, string text, Vector3 offset, Color color, float pause, string move){

		SpawnText(location, text, offset, color);
		// One DanceText at a time: a running one also takes the captions added after it started.
		if(exclamation.Length == 1) StartCoroutine(DanceText(move, pause));

	}
	
	
	public virtual void SpawnText (Vector3 pos, string text, Vector3 offset, Color color){
		// UnityScript arrays grow both builtin arrays by one; setting length pads with a default
		// entry, so the new alpha starts at 0 until DanceText sets it.
		UnityScript.Lang.Array grownTexts = new UnityScript.Lang.Array(exclamation);
		grownTexts.length = exclamation.Length + 1;
		exclamation = (GameObject[])grownTexts.ToBuiltin(typeof(GameObject));
		UnityScript.Lang.Array grownAlphas = new UnityScript.Lang.Array(alf);
		grownAlphas.length = alf.Length + 1;
		alf = (float[])grownAlphas.ToBuiltin(typeof(float));
		exclamation[exclamation.Length-1] = (GameObject)Instantiate(texter, pos + offset, Quaternion.Euler(0,0,0));
		
		Spawn3DText(pos, text, new Vector3(-0.5f,0,0), exclamation[exclamation.Length-1], color);
		
		
		foreach(TextMesh text3D in exclamation[exclamation.Length - 1].GetComponentsInChildren(typeof(TextMesh)))
			text3D.text = text;
			
		// Each renderer gets the colour shifted by up to 0.1 per channel with alpha unchanged, so
		// this overrides the single colour Spawn3DText gave the letters.
		foreach(Renderer renderer in exclamation[exclamation.Length - 1].GetComponentsInChildren(typeof(Renderer)))
			renderer.material.color = color + new Color(Random.Range(-0.1f,0.1f), Random.Range(-0.1f,0.1f), Random.Range(-0.1f,0.1f), 0);
			
		exclamation[exclamation.Length - 1].transform.parent = transform;	
		exclamation[exclamation.Length - 1].transform.LookAt(transform);	
		
		if(BeaversMain.playerTurn == 1)
			zoomDir = 1;
		else
			zoomDir = -1;
	}
	
	
	/// <summary>
	/// Plays and fades captions one at a time, in order. Each ClearText call removes the entry just
	/// faded, so the next caption takes its index.
	/// </summary>
	public virtual IEnumerator DanceText (string move, float pause){
	
		if(move != null)
			for(int i=0; i<exclamation.Length; i++){
				(exclamation[i].GetComponentInChildren(typeof(Animation)) as Animation).animation.Play(move);
				// Each caption shows for pause seconds after its animation starts, then fades over
				// about screenFade seconds.
				yield return new WaitForSeconds(pause);
				Component[] children = exclamation[i].GetComponentsInChildren(typeof(Renderer));
				// alf[i] is read again after every yield. Captions appended meanwhile extend both
				// arrays at the end, so index i still matches.
				alf[i] = 1; 
				while(alf[i] > 0){
					foreach(Renderer renderer in children)
					{
						Color tint = renderer.material.color;
						tint.a = alf[i];
						renderer.material.color = tint;
					}
					alf[i] -= Time.deltaTime/screenFade;
					yield return null;
				}
				// The post-decrement passes the current i to ClearText, and the loop's increment
				// brings it back to the same index.
				ClearText(i--);
			}
			// Runs once the queue is empty, or at once when move is null.
			BeaversMain.outOfRange = false;
				
	}
	
	
	/// <summary>
	/// Lays the text out as letter objects under parent, each letter's mesh taken from alphabet by
	/// name, one unit apart; ^ starts a new line.
	/// </summary>
	public virtual void Spawn3DText (Vector3 pos, string text, Vector3 offset, GameObject parent, Color color){
		Vector3 cursor = offset;
		for(int i=0; i<text.Length; i++){
			string c = text.Substring(i, 1);
			if(c == "^"){
				// New lines go one unit down and restart at the starting x and z.
				cursor = new Vector3(offset.x, cursor.y - 1, offset.z);
				continue;
			}
			Mesh shape = System.Array.Find(alphabet, m => m.name == c);
			if(shape != null){
				letter3D = (GameObject)Instantiate(letter, pos, Quaternion.identity);
				((MeshFilter)letter3D.GetComponent(typeof(MeshFilter))).mesh = shape;
				letter3D.renderer.material.color = color;
				letter3D.transform.parent = parent.transform;
				letter3D.transform.localPosition = cursor;
				// The index wraps every 200 characters.
				zStart[i % zStart.Length] = cursor.z;
			}
			cursor += new Vector3(-1, 0, 0);
		}
	}
	
	/// <summary>
	/// Destroys caption i and removes index i from both exclamation and alf, shifting later entries
	/// down; i must lie within both arrays.
	/// </summary>
	public virtual void ClearText (int i){
		Destroy(exclamation[i]);
		UnityScript.Lang.Array remainingTexts = new UnityScript.Lang.Array(exclamation);
		remainingTexts.RemoveAt(i);
		exclamation = (GameObject[])remainingTexts.ToBuiltin(typeof(GameObject));
		
		print(alf.Length);
		UnityScript.Lang.Array remainingAlphas = new UnityScript.Lang.Array(alf);
		remainingAlphas.RemoveAt(i);
		alf = (float[])remainingAlphas.ToBuiltin(typeof(float));

		
	}



}
