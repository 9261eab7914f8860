/*
 * Shows captions as 3D objects. SpawnText creates the texter prefab in a slot of the static
 * exclamation array (slot 1 for "choose a family", otherwise 0), fills its TextMeshes and builds
 * letter meshes with Spawn3DText. The caption is parented to this object, or, when guiCaption is
 * set, to logCam, which renders into wstexture for OnGUI to draw. Caption pairs this with
 * DanceText, which animates the caption and later fades and destroys it. MySignature fades in a
 * name plate, aims a cannon with a ballistic angle, fires a bomb from it and later fades the plate
 * and SplatPlane out. RGB2HSV and HSV2RGB convert colours with hue in degrees and saturation and
 * value in percent.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

[System.Serializable]
public partial class Texter : MonoBehaviour {
	
	public GameObject texter;
	public Color signatureColor;
	public GameObject namePlate;
	public GameObject sigCannon;
	public GameObject bouncer;
	public static Vector3 textPosition = new Vector3(0,0,0);
	/// <summary>
	/// A fade lasts about this many seconds: DanceText and the signature fade-out lower alpha by
	/// deltaTime divided by it.
	/// </summary>
	public static float screenFade = 1;
	/// <summary>
	/// Fifteen caption slots. ArrayPush shifts the entries up by one before each spawn, so older
	/// captions move toward the end and the last entry falls off the array.
	/// </summary>
	public static GameObject[] exclamation = new GameObject[15];
	public static GameObject signature;
	public GameObject bomb;
	/// <summary>
	/// Starting z of each letter, indexed by character position modulo 200; only written here.
	/// </summary>
	private float[] zStart = new float[200];
	/// <summary>
	/// Set by SpawnText: 1 on player 1's turn, otherwise -1.
	/// </summary>
	private int zoomDir = 1;
	public GameObject letter;
	private GameObject letter3D;
	public Mesh[] alphabet;
	/// <summary>
	/// capsOff.x also serves as the line step for ^, so the default moves each new line one unit
	/// down.
	/// </summary>
	public Vector3 capsOff = new Vector3(-1,0,0);
	public Vector3 smallsOff = new Vector3(-0.5f,0,0);
	
	/// <summary>
	/// When true, captions go to logCam's render texture, which OnGUI draws; ClearGUIText resets
	/// it.
	/// </summary>
	public static bool guiCaption;
	public Texture wstexture;
	public Texture wstexture2;
	public Camera logCam;
	private GameObject cannon;
	public TextMove moveStyle;

	public virtual void Awake (){
	}
	
	public virtual void Update () {
	}
		

		
	/// <summary>
	/// Returns hue in degrees (0-360) and saturation and value in percent; HSV is a value copy that
	/// only serves as the result. For example, pure red (1,0,0) gives max 1 and delta 1, and del_B
	/// = del_G = (1/6 + 0.5)/1, so the hue is 0 and the result is (0,100,100).
	/// </summary>
	public virtual Vector3 RGB2HSV (Color objColor, Vector3 HSV ) {
	      float var_R = objColor.r;
	      float var_G = objColor.g;
	      float var_B = objColor.b;
	      float var_Min = Mathf.Min(var_R, var_G, var_B);    //Min. value of RGB
	      float var_Max = Mathf.Max(var_R, var_G, var_B);   //Max. value of RGB
	      float del_Max = var_Max - var_Min;             //Delta RGB value
	
	      HSV.z = var_Max;
	
	      // Equal channels have no hue, so hue and saturation are zero and only the value is kept;
	      // this also avoids dividing by a zero delta.
	      if ( del_Max == 0 ) {                     //This is a gray, no chroma...
	          HSV.x = 0;
	            HSV.y = 0;
	      } else {
	                            //Chromatic data...
	           HSV.y = del_Max / var_Max;
	
	           // Each del is the channel's gap to the maximum, scaled to sixths of a turn and
	           // offset by one half; the difference of two of them gives the hue offset within the
	           // maximum channel's sector.
	           float del_R = ( ( ( var_Max - var_R ) / 6.0f ) + ( del_Max / 2.0f ) ) / del_Max;
	           float del_G = ( ( ( var_Max - var_G ) / 6.0f ) + ( del_Max / 2.0f ) ) / del_Max;
	           float del_B = ( ( ( var_Max - var_B ) / 6.0f ) + ( del_Max / 2.0f ) ) / del_Max;
	
	           if      ( var_R == var_Max ) HSV.x = del_B - del_G;
	           else if ( var_G == var_Max ) HSV.x = ( 1.0f /3.0f) + del_R - del_B;
	           else if ( var_B == var_Max ) HSV.x = ( 2.0f/3.0f ) + del_G - del_R;
	
	            // Wraps the hue into 0-1; when red is largest and blue exceeds green, the
	            // difference comes out negative.
	            if ( HSV.x < 0 ){
	                HSV.x += 1;
	            }
	            if ( HSV.x > 1 ){
	                HSV.x -= 1;
	            }
	      }
	
		// Scales to degrees and percentages, the units HSV2RGB expects.
		HSV.x = HSV.x * 360;
		HSV.y = HSV.y * 100;
		HSV.z = HSV.z * 100;
	
		return HSV;
	}
	
	
	
	/// <summary>
	/// Inverse of RGB2HSV: writes r, g and b into the copy of objColor and returns it with its
	/// alpha unchanged.
	/// </summary>
	public virtual Color HSV2RGB (Color objColor, Vector3 HSV ) {
	
		HSV.x = HSV.x / 360;
		HSV.y = HSV.y / 100;
		HSV.z = HSV.z / 100;
	
	      // Zero or negative saturation is grey, so every channel takes the value.
	      if ( HSV.y <= 0 ) {
	         objColor.r = HSV.z;
	         objColor.g = HSV.z;
	         objColor.b = HSV.z;
	      }
	      else {
	
		      // The integer part of h picks one of six colour sectors. A hue of exactly 360 wraps
		      // to 0, red.
		      float h = HSV.x * 6.0f;
		      if ( h == 6 ) h = 0;
	          float i = Mathf.Floor( h );
			  // v is the lowest channel; w falls and j rises across a sector. For example, hue 90,
			  // saturation 100 and value 100 give h = 1.5, i = 1, v = 0, w = 0.5 and j = 0.5, so
			  // sector 1 yields (0.5, 1, 0).
			  float v = HSV.z * ( 1 - HSV.y );
			  float w = HSV.z * ( 1 - HSV.y * ( h - i ) );
	          float j = HSV.z * ( 1 - HSV.y * ( 1 - ( h - i )));
	
	        float var_r;
			float var_g;
			float var_b;
			
	         // Each sector puts the value in its dominant channel; i = 5, or more for hues above
	         // 360, falls to the last branch.
	         if      ( i == 0 ) { var_r = HSV.z; var_g = j; var_b = v; }
	         else if ( i == 1 ) { var_r = w; var_g = HSV.z; var_b = v; }
	         else if ( i == 2 ) { var_r = v; var_g = HSV.z; var_b = j; }
	         else if ( i == 3 ) { var_r = v; var_g = w; var_b = HSV.z; }
	         else if ( i == 4 ) { var_r = j; var_g = v; var_b = HSV.z; }
	         else               { var_r = HSV.z; var_g = v; var_b = w; }
	
	        objColor.r = var_r;
	        objColor.g = var_g;
	        objColor.b = var_b;
	    }
		return objColor;
	}
	

	
	
	/// <summary>
	/// Fades the plate in over about a second and then fires the signature bomb. When pause is
	/// positive, it waits, fades both the plate and SplatPlane out and destroys the plate; with
	/// pause zero or less the plate stays. The cannon is destroyed at the end in both cases.
	/// </summary>
	public virtual IEnumerator MySignature(Vector3 location, float pause){

		cannon = (GameObject)Instantiate(sigCannon, new Vector3(2,-4.990827f,41), Quaternion.Euler(0,0,0));
		signature = (GameObject)Instantiate(namePlate, location, Quaternion.Euler(90,90,0));
		// Found once up front because the fade-out tints it along with the plate.
		GameObject splat = GameObject.Find("SplatPlane");

		
		signature.renderer.material.color = signatureColor;
		float alf = 0.0f;

		
		
		// The plate starts fully transparent before the fade-in loop.
		Color signatureTint = signature.renderer.material.color;
		signatureTint.a = alf;
		signature.renderer.material.color = signatureTint;

	
		// The loop also ends if the static plate is destroyed meanwhile, for example by ClearAll.
		while(alf < 1 && signature){
			signatureTint = signature.renderer.material.color;
			signatureTint.a = alf;
			signature.renderer.material.color = signatureTint;
			alf += Time.deltaTime;
			yield return null;
		}
	// ClearAll also takes the cannon, which leaves nothing to fire.
	if(!cannon) yield break;
	
	bool outOfRange = false;
	Vector3 target = location + (new Vector3(0,-2,-1.9f));		
	float distance = Vector3.Distance(new Vector3(cannon.transform.position.x,0,cannon.transform.position.z), new Vector3(target.x, 0, target.z));
	float v = 15;
	float g = 9.8f;
	
	float y = 6.990827f + target.y;
	Vector3 target_pos0 = target;
		target_pos0.y = cannon.transform.position.y;
	cannon.transform.LookAt(target_pos0);
	
	// The higher of the two launch angles that cover horizontal distance d at speed v under
	// gravity g, computed as atan((v² + sqrt(v⁴ - g(g d² + 2 y v²))) / (g d)). Beyond reach the
	// root's argument is negative, Sqrt returns NaN and so does the angle.
	float reqAngle = Mathf.Atan2((v*v) + Mathf.Sqrt((v*v*v*v) - g * (g*distance*distance + 2*y*v*v)), g*distance);	
	
	
	if(!float.IsNaN(reqAngle)){
		outOfRange = false;
		
		// LookAt faced the cannon toward the target; adding 180 to the yaw turns its back to it
		// and the x angle tilts it, so -forward points up and toward the target, the direction the
		// ball is launched in.
		cannon.transform.eulerAngles = new Vector3(reqAngle*Mathf.Rad2Deg, cannon.transform.eulerAngles.y + 180, 0);	
		
	}
	
	else{
		
		print("out of range");
		outOfRange = true;
	}
		
	// Each ball counts toward BeaverControl.liveBombs, has its networkView switched off and is
	// marked in BallSpin as a signature shot born now.
	GameObject ball = (GameObject)Instantiate(bomb, cannon.transform.position, Quaternion.identity);
	BeaverControl.liveBombs +=1;
	ball.networkView.enabled = false;
	((BallSpin)ball.GetComponent(typeof(BallSpin))).signature = true;
	ball.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);

	((BallSpin)ball.GetComponent(typeof(BallSpin))).birthtime = Time.time;

	ball.transform.eulerAngles = new Vector3(Random.Range(-180, 180), Random.Range(-180, 180), Random.Range(-180, 180));
	// Speed 15 matches v in the angle formula.
	ball.rigidbody.velocity = -cannon.transform.forward*15;
	
	
		if(pause > 0){
			// The fade-in already took about a second, so waiting pause - 1 keeps the plate up for
			// roughly pause seconds.
			yield return new WaitForSeconds(pause - 1);
		
			// alf starts near 1 after the fade-in and drops by 1/screenFade per second.
			while(alf > 0 && signature){
				signatureTint = signature.renderer.material.color;
				signatureTint.a = alf;
				signature.renderer.material.color = signatureTint;
				Color splatTint = splat.renderer.material.color;
				splatTint.a = alf;
				splat.renderer.material.color = splatTint;
				alf -= Time.deltaTime/screenFade;
				yield return null;
			}
			Destroy(signature);
		}
	
	Destroy(cannon);
	
	}

	/// <summary>
	/// Starts DanceText on the slot SpawnText filled, 1 for "choose a family" and 0 otherwise, so
	/// this test must match SpawnText's.
	/// </summary>
	public virtual void Caption (Vector3 location, string text, Vector3 offset, Color color, float pause, string move){


		SpawnText(location, text, offset, color);
		int slot = 0;
		if(text == "choose a family")
			slot = 1;
		
		StartCoroutine(DanceText(move, pause, exclamation[slot]));
	}
	
	
	public virtual void SpawnText (Vector3 pos, string text, Vector3 offset, Color color){
	
		int slot = 0;
		if(text == "choose a family")
			slot = 1;
		
		// Shifts every caption up one slot before writing into this one. A previous slot-0 caption
		// moves to slot 1, where a "choose a family" caption then replaces it in the array.
		exclamation = ArrayPush(exclamation);
		
		Vector3 origin = Vector3.zero;
		// For GUI captions the offset instead becomes the point, relative to logCam, that the
		// caption faces, and the caption spawns at pos itself.
		if(guiCaption)
		{
			origin = offset;
			offset = new Vector3(0,0,0);
		}

		exclamation[slot] = (GameObject)Instantiate(texter, pos + offset, Quaternion.Euler(0,0,0));
		
		if(text == "choose a family")
			((exclamation[slot].transform.Find("TextMeshBounce/Spotlight")).GetComponent(typeof(Light)) as Light).cullingMask = 1 << 18;
		
	
		
		Spawn3DText(pos, text, new Vector3(0,0,0), exclamation[slot], color);
		
		foreach(TextMesh text3D in exclamation[slot].GetComponentsInChildren(typeof(TextMesh)))
			text3D.text = text;
			
		
		if(guiCaption)
		{
			exclamation[slot].transform.parent = logCam.transform;
			// logCam now renders into wstexture, which OnGUI draws; ClearGUIText switches it back
			// to wstexture2.
			logCam.camera.targetTexture = (RenderTexture)wstexture;
			logCam.camera.enabled = true;
			exclamation[slot].transform.LookAt(logCam.transform.position + origin);	
		}
		else{			
			exclamation[slot].transform.parent = transform;
			exclamation[slot].transform.LookAt(transform);	
		}
		
		if(BeaversMain.playerTurn == 1)
			zoomDir = 1;
		else
			zoomDir = -1;
	}
	
	
	/// <summary>
	/// Plays move on the caption's Animation if one is given. When pause is positive, it waits,
	/// fades every renderer of words out at 1/screenFade per second and destroys it; with pause
	/// zero or less the caption stays until cleared.
	/// </summary>
	public virtual IEnumerator DanceText (string move, float pause, GameObject words){
		
		Component[] children = null;
			
		
		if(move != null)
			((words.GetComponentInChildren(typeof(Animation))) as Animation).animation.Play(move);
		
		if(pause > 0){
			yield return new WaitForSeconds(pause);
			
			// If words was destroyed during the wait, children stays null, but the fade loop then
			// does not run because words tests false.
			if(words)
				children = words.GetComponentsInChildren(typeof(Renderer));
			float alf = 1.0f;
			while(alf > 0 && words){
				// Renderers are gathered once, after the wait, so renderers added later are not
				// faded.
				for(int i =0; i< children.Length; i++)
				{
					Renderer child = (Renderer)children[i];
					Color tint = child.material.color;
					tint.a = alf;
					child.material.color = tint;
				}
				alf -= Time.deltaTime/screenFade;
				yield return null;
			}
			Destroy(words);
		}
	}
	
	
	/// <summary>
	/// Destroys the caption in that slot and leaves the array entry in place.
	/// </summary>
	public virtual void ClearText (int index){
		Destroy(exclamation[index]);
		
	}
	
	public virtual void ClearAll (){

		for(int i=0; i<exclamation.Length; i++)
			Destroy(exclamation[i]);
		if(signature != null)
			Destroy(signature);
		if(cannon != null)
			Destroy(cannon);
	}

	/// <summary>
	/// Switches logCam off, points it back at wstexture2, destroys every caption and ends GUI mode,
	/// so OnGUI stops drawing.
	/// </summary>
	public virtual void ClearGUIText (){
		
		logCam.camera.enabled = false;
		logCam.camera.targetTexture = (RenderTexture)wstexture2;
		for(int i=0; i<exclamation.Length; i++)
			Destroy(exclamation[i]);
		guiCaption = false;
		
	}
	
	/// <summary>
	/// Single letters A-Z use capsOff spacing; everything else, including digits and spaces, uses
	/// smallsOff.
	/// </summary>
	private Regex caps = new Regex("[A-Z]");
	
	/// <summary>
	/// Lays the text out as letter objects under parent, each letter's mesh taken from alphabet by
	/// name. Capitals advance by capsOff and small letters by smallsOff; ^ starts a new line.
	/// </summary>
	public virtual void Spawn3DText (Vector3 pos, string text, Vector3 offset, GameObject parent, Color color){
		Vector3 cursor = offset;
		for(int i=0; i<text.Length; i++){
			string c = text.Substring(i, 1);
			if(c == "^"){
				// Returns the cursor to the starting x and z and moves it by capsOff.x in y.
				cursor = new Vector3(offset.x, cursor.y + capsOff.x, offset.z);
				continue;
			}
			Vector3 step = caps.IsMatch(c) ? capsOff : smallsOff;
			// Characters with no mesh of that exact name, such as spaces, draw nothing but still
			// advance the cursor.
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
			cursor += step;
		}
	}
	
	
	/// <summary>
	/// Shifts entries one place toward the end in place, dropping the last one and leaving slot 0
	/// unchanged, then returns the same array; for example, [a,b,c] becomes [a,a,b].
	/// </summary>
	public virtual GameObject[] ArrayPush (GameObject[] array){
		for(int i=array.Length - 1; i>0; i--)
			array[i] = array[i - 1];
		
		return array;
	}
		
	/// <summary>
	/// Draws the 512x256 caption texture centred at the bottom of the screen.
	/// </summary>
	public virtual void OnGUI (){
		if(guiCaption == true)
			GUI.DrawTexture(new Rect((Screen.width/2) - 256,Screen.height - 256,512,256),wstexture, ScaleMode.ScaleAndCrop, true);
	}
	
	
	



}
