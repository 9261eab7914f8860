/*
 * Stages an end-of-match celebration and the reset into a new round. Celebrate runs as a
 * coroutine. It builds a dance floor, attaches trees, chippers, three beavers and the main camera
 * to it, and writes names and scores as captions. After a wait it shows the winner text and sets
 * the static victory flag. OnGUI draws a play button while that flag is set; pressing it detaches
 * the winner's beavers, resets shared static state in other components, destroys the floor and
 * puts the camera back. SetPhase is the RPC that writes a player's phase into the shared
 * BeaverControl.h table.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EndGameEvent : MonoBehaviour {
	public GameObject Tree;
	public GameObject DanceFloor;
	
	public Vector3 stageLocation;
	public Vector3 floorAngle;
	/// <summary>
	/// Static and fixed at two slots, so each Celebrate call overwrites the previous entries; slot
	/// i ends up at local z -5+10i on the stage.
	/// </summary>
	static public GameObject[] TreeArray = new GameObject[2];
	static public GameObject[] ChipArray = new GameObject[2];
	public GameObject woodChipper;
	public float speed = 1;
	public AudioClip victorySong;
	/// <summary>
	/// Cached in Start so Celebrate can put the audio source back to its starting volume before
	/// playing the victory song.
	/// </summary>
	private float volume;
	public Color scoreColor;
	private string score1;
	private string score2;
	private Color nameColor;
	/// <summary>
	/// Never assigned here; Celebrate works on the BevArray it is passed instead.
	/// </summary>
	private GameObject[] DancerArray = new GameObject[3];
	private GameObject Stage;
	static public bool victory;
	public GUISkin customSkin;
	/// <summary>
	/// Player number passed to Celebrate; OnGUI uses it to pick which beaver array to detach from
	/// the stage.
	/// </summary>
	private int winner;
	/// <summary>
	/// Keys are "nameWidth1" and "nameWidth2", holding boxed ints; Celebrate resets both to 4
	/// before measuring surnames, and the readers cast back with (int).
	/// </summary>
	private System.Collections.Hashtable nameWidths = new System.Collections.Hashtable();
	
	[RPC]
	public void SetPhase (int player, int phase)
	{
		// The key is built by concatenation, so player 1 writes "phaseReady1"; OnGUI sends -1 for
		// the local player's slot.
		BeaverControl.h["phaseReady" + player] = phase;
	}
		
	public void Start () 
	{
		volume = audio.volume;
		nameColor = (gameObject.GetComponent(typeof(BeaverControl)) as BeaverControl).nameColor;
	}
	
	public System.Collections.IEnumerator Celebrate (int player, GameObject[] BevArray)
	{
		BeaverAI.dropAI = false;
		audio.clip = victorySong;
		audio.volume = volume;
		audio.Play();
		(gameObject.GetComponent(typeof(BeaverControl)) as BeaverControl).UnstingUnmud(player);
		(GameObject.Find("LogCam").GetComponent(typeof(SoundForest)) as SoundForest).StartCoroutine((GameObject.Find("LogCam").GetComponent(typeof(SoundForest)) as SoundForest).SoundFade(-1));
		
		// Player 2's floor sits 83.5 units further along z than stageLocation; both branches leave
		// floorAngle at zero, so the floor is never tilted.
		var location = stageLocation;
		winner = player;
		if (player == 2)
		{
			location = (stageLocation + new Vector3(0, 0, 83.5f));
			floorAngle = new Vector3(0, 0, 0);
		}
		else
		{
			floorAngle = new Vector3(0, 0, 0);
		}
		
		Stage = (GameObject)Instantiate(DanceFloor, location, Quaternion.Euler(0, 0, 0));
		
		// BevArray needs at least three entries. Only the first two passes also create a tree and
		// a chipper. Chipper i sits at local z -3+6i, rotated -50 or +50 on y. Tree i sits at z
		// -5+10i, turned -45 or +45.
		for (var i = 0; i < 3; i++)
		{
			if (i < 2)
			{	
				TreeArray[i] = (GameObject)Instantiate(Tree, Stage.transform.position, Stage.transform.rotation);
				TreeArray[i].transform.parent = Stage.transform;
				ChipArray[i] = (GameObject)Instantiate(woodChipper, (Stage.transform.position + new Vector3(0.5f, 0.1f, 0)), Stage.transform.rotation);
				ChipArray[i].transform.parent = Stage.transform;
				var chipPosition = ChipArray[i].transform.localPosition;
				chipPosition.z = -3+(i*6);
				ChipArray[i].transform.localPosition = chipPosition;
				ChipArray[i].transform.rotation = Quaternion.Euler(0, -50+(i*100),-38);
				var treePosition = TreeArray[i].transform.localPosition;
				treePosition.z = -5+(i*10);
				TreeArray[i].transform.localPosition = treePosition;
				TreeArray[i].transform.rotation = Stage.transform.rotation*Quaternion.Euler(0, -45+(i*90), 0);
			}
				
			BevArray[i].transform.position = Stage.transform.position;
			BevArray[i].transform.parent = Stage.transform;	
			// Beavers 1 and 2 reuse the tree slots (z -5 and +5, turned -45 and +45), so each
			// stands at a tree; beaver 0 instead stands 4 units out on local x.
			if (i > 0)
			{
				var beaverPosition = BevArray[i].transform.localPosition;
				beaverPosition.z = -5+((i-1)*10);
				BevArray[i].transform.localPosition = beaverPosition;
				BevArray[i].transform.rotation = Stage.transform.rotation*Quaternion.Euler(0, -45+((i-1)*90), 0);
			}
			else
			{
				var beaverPosition = BevArray[i].transform.localPosition;
				beaverPosition.x = 4;
				BevArray[i].transform.localPosition = beaverPosition;
				BevArray[i].transform.rotation = Stage.transform.rotation;
			}
		}
			
		Camera.main.transform.position = Stage.transform.position;
		Camera.main.transform.rotation = Quaternion.Euler(-4,-90,0);
		Camera.main.camera.fieldOfView = 60;
		// The camera is parented after being placed, so the local offset (12, 0.5, 0) puts it 12
		// units along the stage's x, looking back at the group.
		Camera.main.transform.parent = Stage.transform;
		Camera.main.transform.localPosition = new Vector3(12, 0.5f, 0);
		// Children keep their local poses, so rotating the stage now turns the whole arrangement
		// with it.
		Stage.transform.rotation = Quaternion.Euler(floorAngle);
		// A negative z scale mirrors the second tree; beaver 2 is mirrored the same way below, and
		// OnGUI flips it back after detaching it.
		TreeArray[1].transform.localScale = new Vector3(0.7f, 0.7f, -0.7f);
		BevArray[0].animation.Play("StepUp");
		BevArray[0].animation["StepUp"].speed = speed;
		BevArray[1].animation.Play("ChewLeft_copy");
		BevArray[1].animation["ChewLeft_copy"].speed = speed;
		var scale = BevArray[2].transform.localScale;
		scale.z = BevArray[2].transform.localScale.z*-1;
		BevArray[2].transform.localScale = scale;
		BevArray[2].animation.Play("ChewRight");
		BevArray[2].animation["ChewRight"].speed = speed;
		BeaversMain.controlPanel = true;
		score1 = "   " + BeaversMain.score1;
		score2 = "   " + BeaversMain.score2;
		Texter.guiCaption = true;
		// Default half-width used for any player whose surname is empty or missing.
		nameWidths["nameWidth1"] = 4;
		nameWidths["nameWidth2"] = 4;
		
		for (var i = 1; i < 3; i++)
		{
			char[] surname = BeaverControl.h["surname" + i] as char[];
			if (surname != null && surname.Length > 0)
			{
				// Integer division halves length plus two: a 6-letter surname gives (6+2)/2 = 4,
				// and 7 letters also gives 4. The caption's z then shifts left by that amount;
				// player 2 with width 4 lands at 35.1+11-4 = 42.1.
				nameWidths["nameWidth"+i] = (surname.Length+2)/2;
				(gameObject.GetComponent(typeof(Texter)) as Texter).Caption((new Vector3(40, -7.5f, (35.1f+((i-1)*11))-(int)nameWidths["nameWidth"+i])), (string)BeaverControl.h["familyName"+i], new Vector3(0,0,-(int)nameWidths["nameWidth"+i]),  nameColor, 0, "still");
			}
			else
			{
				(gameObject.GetComponent(typeof(Texter)) as Texter).Caption((new Vector3(40, -7.5f, (35.1f+((i-1)*11))-(int)nameWidths["nameWidth"+i])), ("the^" + ((string)BeaverControl.h["familyName"+i]).ToUpper() + "'s"), new Vector3(0,0,-(int)nameWidths["nameWidth"+i]),  nameColor, 0, "still");				
			}
		}
		
					
		(gameObject.GetComponent(typeof(Texter)) as Texter).Caption(new Vector3(43, -10.5f, 36), score1, new Vector3(0,0,-(int)nameWidths["nameWidth1"]), scoreColor, 0, "still");
		(gameObject.GetComponent(typeof(Texter)) as Texter).Caption(new Vector3(43, -10.5f, 47), score2, new Vector3(0,0,-(int)nameWidths["nameWidth2"]), scoreColor, 0, "still");
		
		// The loop always breaks after one pass, so it waits 12 seconds only when a game is
		// running and otherwise goes straight on.
		while (BeaversMain.gameStarted)
		{
			yield return new WaitForSeconds(12);
			break;
		}
		
		// guiCaption is switched off while the two winner captions are added and back on
		// afterwards.
		Texter.guiCaption = false;
		(gameObject.GetComponent(typeof(Texter)) as Texter).Caption(Stage.transform.position + new Vector3(0, 9, -3), (string)BeaverControl.h["familyName"+player], new Vector3(0,4, 0),  new Color(1,0.588f,0.313f,1), 0, "still");
		(gameObject.GetComponent(typeof(Texter)) as Texter).Caption((Stage.transform.position+new Vector3(-3, 6, -1)), "WIN", new Vector3(0,4, 0), new Color(1,0.588f,0.313f,1), 0, "still");
		Texter.guiCaption = true;
		
		while (BeaversMain.gameStarted)
		{
			yield return new WaitForSeconds(2);
			break;
		}
		
		// Set only after the final wait; until then OnGUI draws no play button.
		victory = true;	
	}
	
	public void CleanTrash ()
	{	var Trash = (GameObject[]) UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
		for (var i = 0; i < Trash.Length; i++)
		{
			if (Trash[i].layer == 10 && !Trash[i].camera)
			{
				if (Trash[i].tag == "Combo" || Trash[i].tag == "LogCam")
				{
					if (BeaversMain.hotseat)
					{
						Destroy(Trash[i]);
					}
					else
					{
						Network.Destroy(Trash[i]);
					}
				}
			}
		}	
	}
	
	public void OnGUI ()
	{
		GUI.skin = customSkin;
		if (victory)
		{
			// Anchors a 159-wide area to the bottom-right corner of the screen for the play
			// button.
			GUILayout.BeginArea(new Rect(Screen.width-159, Screen.height-128, 159, 134));
			
			if (GUILayout.Button("", "PlayBtn"))
			{
				(gameObject.GetComponent(typeof(SoundMachine)) as SoundMachine).StartCoroutine((gameObject.GetComponent(typeof(SoundMachine)) as SoundMachine).SoundFade());
				// Declared outside the loop so the later blink loops can reuse it.
				int i;
				for (i = 0; i < 3; i++)
				{
					// In hotseat any winner other than 1 takes the second array; in networked play
					// only winners 1 and 2 are handled.
					if (BeaversMain.hotseat)
					{	
						if (winner == 1)
						{
							BeaverControl.beaverArray1[i].transform.parent = null;
							
							// Only index 2 was mirrored in Celebrate, so only it has its z scale
							// negated again here.
							if (i == 2)
							{
								var scale = BeaverControl.beaverArray1[i].transform.localScale;
								scale.z = BeaverControl.beaverArray1[i].transform.localScale.z*-1;
								BeaverControl.beaverArray1[i].transform.localScale = scale;
							}
						}
						
						else
						{
							BeaverControl.beaverArray2[i].transform.parent = null;
							
							if (i == 2)
							{
								var scale = BeaverControl.beaverArray2[i].transform.localScale;
								scale.z = BeaverControl.beaverArray2[i].transform.localScale.z*-1;
								BeaverControl.beaverArray2[i].transform.localScale = scale;
							}
						}
					}
					else if (winner == 1)
					{
							BeaverControl.beaverArray1[i].transform.parent = null;
							
							if (i == 2)
							{
								var scale = BeaverControl.beaverArray1[i].transform.localScale;
								scale.z = BeaverControl.beaverArray1[i].transform.localScale.z*-1;
								BeaverControl.beaverArray1[i].transform.localScale = scale;
							}
						}
					else if (winner == 2)
						{
							BeaverControl.beaverArray2[i].transform.parent = null;
							
							if (i == 2)
							{
								var scale = BeaverControl.beaverArray2[i].transform.localScale;
								scale.z = BeaverControl.beaverArray2[i].transform.localScale.z*-1;
								BeaverControl.beaverArray2[i].transform.localScale = scale;
							}
						}
				}
				
				// Each side sends its own phase as -1 to all peers, then makes the other player's
				// beavers blink. The server handles player 1 and a networked client handles player
				// 2; hotseat only resets player 2's jobs.
				if (Network.isServer)
				{
					networkView.RPC("SetPhase", RPCMode.All, 1, -1);
					(gameObject.GetComponent(typeof(BeaverControl)) as BeaverControl).ResetJobs(1);
					for (i = 0; i < 3; i++)
						BeaverControl.beaverArray2[i].animation.Play("blink");
				}
				else if (!BeaversMain.hotseat)
				{
					networkView.RPC("SetPhase", RPCMode.All, 2, -1);
					for (i = 0; i < 3; i++)
						BeaverControl.beaverArray1[i].animation.Play("blink");
					(gameObject.GetComponent(typeof(BeaverControl)) as BeaverControl).ResetJobs(2);
				}
				else
				{
					(gameObject.GetComponent(typeof(BeaverControl)) as BeaverControl).ResetJobs(2);
				}
				
				BeaversMain.woodshop = false;
				if (BeaversMain.hotseat)
				{
					BeaverControl.reQueue = true;
				}
				BeaverControl.playerHold = 0;
				(gameObject.GetComponent(typeof(BeaverControl)) as BeaverControl).UnstingUnmud(1);
				(gameObject.GetComponent(typeof(BeaverControl)) as BeaverControl).UnstingUnmud(2);
				(gameObject.GetComponent(typeof(BeaverGUI)) as BeaverGUI).ResetBombTypes(1);
				(gameObject.GetComponent(typeof(BeaverGUI)) as BeaverGUI).ResetBombTypes(2);
				// The next turn goes to whichever player CoinToss returns.
				BeaversMain.playerTurn = (gameObject.GetComponent(typeof(BeaversMain)) as BeaversMain).CoinToss();
				victory = false;
				Pressure.youlose = false;
				BeaverControl.attackRound = false;
				BeaversMain.airforce1 = 0;
				BeaversMain.airforce2 = 0;
				BeaversMain.event2 = false;
				BeaversMain.event1 = false;
				(GameObject.Find("LogCam").GetComponent(typeof(Grover)) as Grover).ReForrest();
				(gameObject.GetComponent(typeof(Texter)) as Texter).ClearAll();
				(gameObject.GetComponent(typeof(Texter)) as Texter).ClearGUIText();
				// The camera is detached before Destroy(Stage) so it is not destroyed with the
				// floor. The beavers were detached above for the same reason; the trees and
				// chippers are removed with it.
				Camera.main.transform.parent = null;
				Destroy(Stage);
				(gameObject.GetComponent(typeof(ConnectionGUI)) as ConnectionGUI).ButterflyHatch(Random.Range(1, 6));
				// Puts the camera back to the fixed gameplay view with a 45-degree field of view,
				// replacing the 60 set by Celebrate.
				Camera.main.transform.position = new Vector3(29, -1.3f, 35.4f);
				Camera.main.transform.eulerAngles = new Vector3(15.5f, -90, 0);
				Camera.main.camera.fieldOfView = 45;
			}
			
			GUILayout.EndArea();
		}
	}
}
