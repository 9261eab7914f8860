/*
 * Runs the game's on-screen menu and chat layer on one component. OnGUI draws the local, hotseat
 * and network controls every frame, and Escape toggles a full-screen settings window drawn by
 * DoSetWindow. Both paths start hosting, connecting or disconnecting and call ResetGame to bring
 * shared static game state back to the title scene. Chat text typed in OnGUI goes out through the
 * SendChat RPC, which builds a bubble, wraps its text with FormatString and fades it away. Chat
 * slots, chat counters and butterfly spawn points live in the static Hashtable h, which Main fills
 * and the other methods read.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

/// <summary>
/// Unity component that owns the menus, chat bubbles and title-scene butterflies, and resets the
/// game state spread over the other static classes.
/// </summary>
[Serializable]
public class ConnectionGUI : MonoBehaviour {
	/// <summary>
	/// When true, OnGUI prints a column of game-state values in the top-right corner every frame.
	/// </summary>
	public bool debugList = true;
	/// <summary>
	/// Controls whether the "1Player" button, which leads to the family choice, is drawn.
	/// </summary>
	public bool singlePlayerButton = true;
	/// <summary>
	/// Set by a "1Player" button and cleared by choosing a family or by ResetGame; while true,
	/// OnGUI draws the two family buttons.
	/// </summary>
	private bool chooseFamily = false;
	public GUISkin customSkin;
	/// <summary>
	/// Passed to GUI.HorizontalSlider as its slider style (index 0) and thumb style (index 1), so
	/// it needs at least two entries.
	/// </summary>
	public GUIStyle[] volumeSlider;
	public string remoteIP = "127.0.0.1";
	public int remotePort = 25000;
	public int listenPort = 25000;
	/// <summary>
	/// Target for NAT punchthrough joins; JOIN only logs a warning while it is null or empty.
	/// </summary>
	public string remoteGUID = string.Empty;
	public bool useNAT;
	public string yourIP = string.Empty;
	public string yourPort = string.Empty;
	public string commandLine = string.Empty;
	/// <summary>
	/// Slider value from 0 to 16; AudioListener.volume is this times 0.0625, so 16 gives full
	/// volume.
	/// </summary>
	private float masterVolume = 16;
	private bool isTalking;
	/// <summary>
	/// Bubble textures indexed by chat slot; SendChat uses slots 0 to 2.
	/// </summary>
	public Texture[] bubble;
	public GameObject bubblePlane;
	private int charCount;
	private int lines = 1;
	/// <summary>
	/// Chat slots for player 1; Main puts this array into h, and SendChat writes into it through h.
	/// </summary>
	private GameObject[] chatArray1 = new GameObject[5];
	/// <summary>
	/// Chat slots for player 2, shared through h in the same way as chatArray1.
	/// </summary>
	private GameObject[] chatArray2 = new GameObject[5];
	private int chatCount1;
	private int chatCount2;
	/// <summary>
	/// True until the first non-empty text after the chat field opens has been cleared; reset after
	/// each sent message.
	/// </summary>
	private bool initialText = true;
	/// <summary>
	/// Local bubble offsets indexed by chat slot; SendChat reads them for both players.
	/// </summary>
	public Vector3[] position1;
	public Vector3[] position2;
	/// <summary>
	/// Three deadlines, one, two and three seconds ahead, that step the "Waiting for player" dots;
	/// a zero in slot 0 means they must be set again.
	/// </summary>
	private float[] timeStep = new float[3];
	/// <summary>
	/// Widest a chat text mesh may get, in world units, before FormatString starts a new line.
	/// </summary>
	public float lineLength = 3.5f;
	private string[] words;
	private ArrayList wordsList;
	public string result = string.Empty;
	public Bounds textSize;
	/// <summary>
	/// Line count kept by FormatString; the 12-character split of a long first word only runs while
	/// this is below 3.
	/// </summary>
	private int numberOfLines = 1;
	/// <summary>
	/// Static, so any script can open or close the settings window; Update flips it on Escape.
	/// </summary>
	public static bool setWindow;
	private bool setShadows = true;
	private bool setClouds = true;
	/// <summary>
	/// Last applied shadow choice; DoSetWindow compares against it so quality changes only when the
	/// toggle changes.
	/// </summary>
	private bool setShadTemp = true;
	/// <summary>
	/// Last applied cloud choice, compared in the same way as setShadTemp.
	/// </summary>
	private bool setCloudTemp = true;
	/// <summary>
	/// Last volume applied. It starts at 0 and masterVolume starts at 16, so the first drawn
	/// settings window applies the volume.
	/// </summary>
	private float masterVolTemp;
	private Rect windowRect;
	public Texture bark;
	public GameObject[] butterflies;
	/// <summary>
	/// Butterflies spawned by ButterflyHatch, kept so KillFlies can destroy them.
	/// </summary>
	private GameObject[] bfSwarm = new GameObject[5];
	/// <summary>
	/// Shuffled copy of the five spawn points read from h.
	/// </summary>
	private Vector3[] bfPosArray = new Vector3[5];
	private string songTitle = "\"When The Levee Breaks\"";
	public bool musicInfo = true;
	public Texture notes;
	public GUIStyle[] musicStyles;
	public string musicURL = "http://www.ironhorsebluegrass.com";
	/// <summary>
	/// Music credit lines; Main adds a "song by" prefix to each, and OnGUI shows band[bandIndex].
	/// </summary>
	public string[] band;
	public static int bandIndex;
	
	/// <summary>
	/// Static store shared by all instances: chat counters and arrays under "chatCount1/2" and
	/// "chatArray1/2", and butterfly points under "bfPos0" to "bfPos4".
	/// </summary>
	public static Hashtable h = new Hashtable();
	
	/// <summary>
	/// Opens a window that keeps input to itself. Control IDs taken just before and just after
	/// windowFunction bracket the window's own controls, and any hot control outside that range is
	/// cleared. The callable always receives the constant 1, not the window id. Each frame the
	/// window is also focused and brought to the front.
	/// </summary>
	public static Rect ModalWindow(Rect rect, string title, ICallable windowFunction)
	{
		return GUI.Window(GUIUtility.GetControlID(FocusType.Passive), rect, new GUI.WindowFunction(delegate(int id)
		{
			GUI.depth = 0;
			int controlID = GUIUtility.GetControlID(FocusType.Native);
			// A hot control with a lower ID than the first one taken here belongs to something
			// drawn before the window, so it is released.
			if ((GUIUtility.hotControl < controlID))
			{
				setHotControl(0);
			}
			windowFunction.Call(new object[] {1});
			int lastControlID = GUIUtility.GetControlID(FocusType.Native);
			// After drawing, a hot control still before the window, or after its last control, is
			// set to -1; the -1 check covers the case where no ID was issued.
			if (((GUIUtility.hotControl < controlID) || ((GUIUtility.hotControl > lastControlID) && (lastControlID != -1))))
			{
				setHotControl(-1);
			}
			GUI.FocusWindow(id);
			GUI.BringWindowToFront(id);
		}), title);
	}
	
	/// <summary>
	/// Changes GUIUtility.hotControl only while the mouse, converted to screen coordinates, lies
	/// inside the screen rectangle; otherwise the call does nothing.
	/// </summary>
	public static void setHotControl(int id)
	{
		if (new Rect(0, 0, Screen.width, Screen.height).Contains(GUIUtility.GUIToScreenPoint(Event.current.mousePosition)))
		{
			GUIUtility.hotControl = id;
		}
	}
	
	/// <summary>
	/// RPC that puts every shared static flag, score and counter back to its start value, clears
	/// the playfield, and rebuilds the title scene with its camera, butterflies and captions.
	/// Disconnect, Quit, a player leaving and the hotseat restart branches all call it.
	/// </summary>
	[RPC]
	virtual public void ResetGame()
	{
		chooseFamily = false;
		BeaversMain.beaverAI = 0;
		BeaverAI.playerAI = 0;
		BeaversMain.coinResult = 0;
		SoundMachine.songstart = true;
		BeaversMain.hotseat = false;
		BeaversMain.controlPanel = true;
		BeaverControl.attackRound = false;
		BeaverControl.defenceRound = false;
		BeaverControl.jobsDone = true;
		BeaverControl.getName = false;
		BeaverControl.h["surname1"] = null;
		BeaverControl.h["surname2"] = null;
		BeaverControl.h["familyName1"] = "player 1";
		BeaverControl.h["familyName2"] = "player 2";
		BeaversMain.pressure = false;
		BeaversMain.woodshop = false;
		BeaversMain.turnCounter = 1;
		WoodCardDeck.reshuffle = true;
		WoodCardDeck.deckcut = 0;
		{
			// Runs for players 1 and 2 only; op_Addition joins name and number, so the keys are
			// "shotTotal1", "shotTotal2" and so on.
			for (int i=1; i < 3; i++)
			{
				BeaverControl.h[RuntimeServices.op_Addition("shotTotal", (object)i)] = 0;
				BeaverControl.h[RuntimeServices.op_Addition("forrageTotal", (object)i)] = 0;
				BeaverControl.h[RuntimeServices.op_Addition("defendTotal", (object)i)] = 0;
			}
		}
		BeaversMain.gameStarted = false;
		BeaversMain.score2 = 0;
		BeaversMain.score1 = 0;
		BeaversMain.airforce1 = 0;
		BeaversMain.airforce2 = 0;
		BeaversMain.event2 = false;
		BeaversMain.event1 = false;
		BeaverControl.h["phaseReady1"] = 0;
		BeaverControl.h["phaseReady2"] = 0;
		BeaverControl.playerHold = 0;
		Pressure.youlose = false;
		(GameObject.Find("LogCam").GetComponent(typeof(Grover)) as Grover).ReForrest();
		GameObject.Find("LogCam").audio.volume = 0;
		(gameObject.GetComponent(typeof(Texter)) as Texter).ClearAll();
		(gameObject.GetComponent(typeof(Texter)) as Texter).ClearGUIText();
		(gameObject.GetComponent(typeof(BeaverGUI)) as BeaverGUI).ResetBombTypes(1);
		(gameObject.GetComponent(typeof(BeaverGUI)) as BeaverGUI).ResetBombTypes(2);
		Camera.main.transform.parent = null;
		UnityEngine.Object.Destroy(GameObject.Find("DanceFloorPre(Clone)"));
		// Every GameObject in the scene is checked once, so the cost grows with scene size.
		GameObject[] allObjects = UnityEngine.Object.FindObjectsOfType(typeof(GameObject)) as GameObject[];
		for (int i = 0; (i < allObjects.Length); i++)
		{
			// Removes physics objects tagged LogCam, Beaver, Untagged or Hawk, plus anything
			// tagged Combo or on layer 17. Objects with a NetworkView go through Network.Destroy
			// so the removal is replicated.
			if (((allObjects[i].transform.rigidbody && ((allObjects[i].tag == "LogCam") || (allObjects[i].tag == "Beaver") || (allObjects[i].tag == "Untagged") || (allObjects[i].tag == "Hawk"))) || ((allObjects[i].tag == "Combo") || (allObjects[i].layer == 17))))
			{
				if (allObjects[i].networkView)
				{
					Network.Destroy(allObjects[i]);
				}
				else
				{
					UnityEngine.Object.Destroy(allObjects[i]);
				}
			}
			// Splash and flow effect clones and NonTarget objects are local, so they are destroyed
			// without networking.
			if (((((((allObjects[i].name == "SplashPre(Clone)") || (allObjects[i].name == "SplashLargePre(Clone)")) || (allObjects[i].name == "FlowPre(Clone)")) || (allObjects[i].name == "FlowLargePre(Clone)")) || (allObjects[i].tag == "NonTarget"))))
			{
				UnityEngine.Object.Destroy(allObjects[i]);
			}
		}
		// Checks slots 0 to 2 of each player's job list, deactivates each listed beaver and retags
		// it "Gather". The ToBool and null tests skip a missing list or empty slot.
		for (int i = 0; (i < 3); i++)
		{
			if ((RuntimeServices.ToBool(BeaverControl.h["beaverJob1"]) && !(RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(BeaverControl.h["beaverJob1"], string.Empty, new object[] {i}), null))))
			{
				RuntimeServices.SetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(BeaverControl.h["beaverJob1"], string.Empty, new object[] {i}), "gameObject"), "active", false);
				RuntimeServices.SetProperty(RuntimeServices.GetSlice(BeaverControl.h["beaverJob1"], string.Empty, new object[] {i}), "tag", "Gather");
			}
			if ((RuntimeServices.ToBool(BeaverControl.h["beaverJob2"]) && !(RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(BeaverControl.h["beaverJob2"], string.Empty, new object[] {i}), null))))
			{
				RuntimeServices.SetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(BeaverControl.h["beaverJob2"], string.Empty, new object[] {i}), "gameObject"), "active", false);
				RuntimeServices.SetProperty(RuntimeServices.GetSlice(BeaverControl.h["beaverJob2"], string.Empty, new object[] {i}), "tag", "Gather");
			}
		}
		// Emptied after the job beavers above have been deactivated and retagged.
		BeaverControl.outBeavers = new GameObject[0];
		// Fixed title-scene camera: position, angle and a 45-degree field of view. The parent was
		// cleared earlier so these apply in world space.
		Camera.main.transform.position = new Vector3(29, -1.3F, 35.4F);
		Camera.main.transform.eulerAngles = new Vector3(15.5F, -90, 0);
		Camera.main.camera.fieldOfView = 45;
		// Respawns all five butterflies. KillFlies is not called first, so any left from before
		// stay.
		ButterflyHatch(5);
		(gameObject.GetComponent(typeof(Texter)) as Texter).StartCoroutine((gameObject.GetComponent(typeof(Texter)) as Texter).MySignature(new Vector3(-6F, -0.2F, 31.75F), 0));
		(gameObject.GetComponent(typeof(Texter)) as Texter).Caption(new Vector3(20.5F, -2.3F, 35.35F), "dam beavers", new Vector3(0, 0, 0), new Color(1, 0.588F, 0.313F, 1), 0, "bounce");
	}
	
	/// <summary>
	/// Spawns num butterflies at shuffled fixed points. num may not exceed 5, the size of bfSwarm
	/// and bfPosArray. With num 5, slot 2 gets prefab butterflies[1] and the other four get
	/// butterflies[0].
	/// </summary>
	virtual public void ButterflyHatch(int num)
	{
		for (int i = 0; (i < 5); i++)
		{
			// Reads the points Main stored under "bfPos0" to "bfPos4"; the cast needs Main to have
			// run first.
			bfPosArray[i] = (Vector3)h[RuntimeServices.op_Addition("bfPos", (object)i)];
		}
		// Random.Range with int bounds excludes the maximum, so j runs from 0 to i-1 and the point
		// at i always swaps with an earlier one.
		for (int i = 4; (i > 0); i--)
		{
			int j = UnityEngine.Random.Range(0, i);
			Vector3 tmpPos = bfPosArray[i];
			bfPosArray[i] = bfPosArray[j];
			bfPosArray[j] = tmpPos;
		}
		for (int i = 0; (i < num); i++)
		{
			if ((i == 2))
			{
				bfSwarm[i] = (GameObject)(GameObject.Instantiate(butterflies[1], bfPosArray[i], Quaternion.identity));
			}
			else
			{
				bfSwarm[i] = (GameObject)(GameObject.Instantiate(butterflies[0], bfPosArray[i], Quaternion.identity));
			}
		}
	}
	
	/// <summary>
	/// Destroys every NonTarget-tagged object, then every entry of bfSwarm, including any already
	/// caught by the tag pass.
	/// </summary>
	virtual public void KillFlies()
	{
		GameObject[] allObjects = UnityEngine.Object.FindObjectsOfType(typeof(GameObject)) as GameObject[];
		for (int i = 0; (i < allObjects.Length); i++)
		{
			if ((allObjects[i].tag == "NonTarget"))
			{
				UnityEngine.Object.Destroy(allObjects[i]);
			}
		}
		{
			for (int i=0; i < bfSwarm.Length; i++)
			{
				UnityEngine.Object.Destroy(bfSwarm[i]);
			}
		}
	}
	
	/// <summary>
	/// Draws the Escape settings window. A bark strip fills the bottom 160 pixels. Below it are
	/// connection controls, which differ when disconnected and connected, plus shadow, cloud and
	/// volume settings. Settings apply only when a control's value differs from its remembered
	/// copy.
	/// </summary>
	virtual public void DoSetWindow(int windowID)
	{
		GUI.BeginGroup(new Rect(0, Screen.height - 160, Screen.width, 160));
		// Tiles the bark texture left to right. With a 1024-pixel screen and a 256-pixel texture,
		// tiles start at 0, 256, 512 and 768.
		for (int i = 0; (i < Screen.width); i+=bark.width)
		{
			GUI.DrawTexture(new Rect((float)(i), 0, (float)(bark.width), (float)(bark.height)), bark);
		}
		GUI.EndGroup();
		if ((Network.peerType == NetworkPeerType.Disconnected))
		{
			GUI.BeginGroup(new Rect(5, Screen.height - 145, 200, 200));
			GUI.Label(new Rect(40, 25, 150, 35), "Local Game", (GUIStyle)"WaitLabel2");
			GUI.Label(new Rect(40, 25, 150, 35), "Local Game", (GUIStyle)"WaitLabel");
			// In hotseat mode the only local choice is Quit, which resets the game and closes the
			// window.
			if ((BeaversMain.hotseat))
			{
				if (GUI.Button(new Rect(40, 60, 120, 78), "Quit", (GUIStyle)"Hotseat"))
				{
					BeaversMain.DebugLog("Player Restart");
					BeaversMain.playersReady = false;
					ResetGame();
					setWindow = false;
				}
			}
			else
			{
				if (GUI.Button(new Rect(98, 60, 98, 78), "Hotseat", (GUIStyle)"JoinButton"))
				{
					if ((BeaversMain.hotseat))
					{
						BeaversMain.DebugLog("Player Restart");
						BeaversMain.playersReady = false;
						ResetGame();
						setWindow = false;
					}
					else
					{
						BeaversMain.hotseat = true;
						setWindow = false;
						BeaversMain.playersReady = true;
					}
				}
				// Short-circuit: the 1Player button is only drawn when singlePlayerButton is set.
				if ((singlePlayerButton && GUI.Button(new Rect(0, 60, 98, 78), "1Player ", (GUIStyle)"HostButton")))
				{
					chooseFamily = true;
					BeaversMain.hotseat = true;
					BeaversMain.controlPanel = false;
					setWindow = false;
					(gameObject.GetComponent(typeof(Texter)) as Texter).Caption(new Vector3(14, -10, 35.35F), "choose a family", new Vector3(0, 0, 0), new Color(1, 0.588F, 0.313F, 1), 0, "still");
				}
			}
			GUI.EndGroup();
			GUI.BeginGroup(new Rect(165, Screen.height - 145, 445, 200));
			GUI.Label(new Rect(45, 25, 406, 35), "Network Game", (GUIStyle)"WaitLabel2");
			GUI.Label(new Rect(45, 25, 406, 35), "Network Game", (GUIStyle)"WaitLabel");
			useNAT = GUI.Toggle(new Rect(220, 20, 45, 35), useNAT, "NAT punchthrough");
			// Join by GUID when NAT punchthrough is on, otherwise by the typed IP and port.
			if (GUI.Button(new Rect(118, 60, 83, 78), "JOIN", (GUIStyle)"JoinButton"))
			{
				if (useNAT)
				{
					if (string.IsNullOrEmpty(remoteGUID))
					{
						Debug.LogWarning("Invalid GUID given, must be a valid one as reported by Network.player.guid or returned in a HostData struture from the master server");
					}
					else
					{
						Network.Connect(remoteGUID);
					}
				}
				else
				{
					Network.Connect(remoteIP, remotePort);
				}
			}
			if (GUI.Button(new Rect(35, 60, 83, 78), "HOST", (GUIStyle)"HostButton"))
			{
				// Hosts for up to 32 connections on listenPort. Every scene object then gets
				// OnNetworkLoadedLevel; DontRequireReceiver lets objects without that handler be
				// skipped.
				Network.InitializeServer(32, listenPort, useNAT);
				int i = 0;
				{
					GameObject[] sceneObjects = UnityEngine.Object.FindObjectsOfType(typeof(GameObject)) as GameObject[];
					for (int count = sceneObjects.Length; (i < count); i++)
					{
						sceneObjects[i].SendMessage("OnNetworkLoadedLevel", SendMessageOptions.DontRequireReceiver);
					}
				}
			}
			if (useNAT)
			{
				GUI.Label(new Rect(172, 60, 210, 78), "GUID", (GUIStyle)"NetLabel");
				remoteGUID = GUI.TextField(new Rect(172, 60, 294, 78), remoteGUID, (GUIStyle)"NetField");
			}
			else
			{
				GUI.Label(new Rect(172, 60, 210, 78), "IP Address", (GUIStyle)"NetLabel");
				remoteIP = GUI.TextField(new Rect(172, 60, 210, 78), remoteIP, (GUIStyle)"NetField");
				GUI.Label(new Rect(336, 60, 130, 78), "Port", (GUIStyle)"NetLabel");
				// The port box is edited as text and parsed back to an int every frame.
				remotePort = UnityBuiltins.parseInt(GUI.TextField(new Rect(336, 60, 130, 78), (System.Convert.ToString(remotePort)), (GUIStyle)"NetField"));
			}
			GUI.EndGroup();
		}
		else
		{
			GUI.BeginGroup(new Rect(10, Screen.height - 145, 620, 200));
			// Connected with no peers yet, so this is the host waiting for a join.
			if ((Network.connections.Length == 0))
			{
				// A zero first deadline starts a new cycle. At Time.time 10 the deadlines become
				// 11, 12 and 13.
				if ((timeStep[0] == 0))
				{
					for (int i = 0; (i < 3); i++)
					{
						timeStep[i] = (Time.time + (1 * (i + 1)));
					}
				}
				// Before the first deadline one dot shows, up to the second two, up to the third
				// three. After the third, slot 0 is zeroed so the next frame starts over.
				if (!(Time.time >= timeStep[0]))
				{
					GUI.Label(new Rect(270, 25, 450, 35), "Waiting for player to join.", (GUIStyle)"WaitLabel2");
					GUI.Label(new Rect(270, 25, 450, 35), "Waiting for player to join.", (GUIStyle)"WaitLabel");
				}
				if ((!(Time.time <= timeStep[0]) && !(Time.time >= timeStep[1])))
				{
					GUI.Label(new Rect(270, 25, 450, 35), "Waiting for player to join..", (GUIStyle)"WaitLabel2");
					GUI.Label(new Rect(270, 25, 450, 35), "Waiting for player to join..", (GUIStyle)"WaitLabel");
				}
				if ((!(Time.time <= timeStep[1]) && !(Time.time >= timeStep[2])))
				{
					GUI.Label(new Rect(270, 25, 450, 35), "Waiting for player to join...", (GUIStyle)"WaitLabel2");
					GUI.Label(new Rect(270, 25, 450, 35), "Waiting for player to join...", (GUIStyle)"WaitLabel");
				}
				if (!(Time.time <= timeStep[2]))
				{
					timeStep[0] = 0;
				}
			}
			else
			{
				GUI.Label(new Rect(320, 25, 466, 35), "Network Game", (GUIStyle)"WaitLabel2");
				GUI.Label(new Rect(320, 25, 466, 35), "Network Game", (GUIStyle)"WaitLabel");
			}
			string ip = Network.player.ipAddress;
			string port = (System.Convert.ToString(Network.player.port));
			if (useNAT)
			{
				GUI.Label(new Rect(369, 60, 210, 78), "GUID", (GUIStyle)"NetLabel");
				GUI.Label(new Rect(369, 60, 260, 78), Network.player.guid, (GUIStyle)"NetField");
			}
			GUI.Label(new Rect(133, 60, 210, 78), "IP Address", (GUIStyle)"NetLabel");
			GUI.Label(new Rect(133, 60, 210, 78), ip, (GUIStyle)"NetField");
			GUI.Label(new Rect(291, 60, 130, 78), "Port", (GUIStyle)"NetLabel");
			GUI.Label(new Rect(291, 60, 130, 78), port, (GUIStyle)"NetField");
			if (GUI.Button(new Rect(10, 60, 150, 78), "Disconnect", (GUIStyle)"Hotseat"))
			{
				// Disconnects, then closes the window and resets, so the next frame shows the
				// disconnected menu.
				Network.Disconnect(200);
				setWindow = false;
				ResetGame();
			}
			GUI.EndGroup();
		}
		GUI.BeginGroup(new Rect(618, Screen.height - 145, 150, 200));
		GUI.Label(new Rect(32, 25, 100, 35), "Quality", (GUIStyle)"WaitLabel2");
		GUI.Label(new Rect(32, 25, 100, 35), "Quality", (GUIStyle)"WaitLabel");
		setShadows = GUI.Toggle(new Rect(0, 58, 45, 45), setShadows, "Shadows");
		setClouds = GUI.Toggle(new Rect(0, 98, 45, 45), setClouds, "Clouds");
		GUI.EndGroup();
		GUI.BeginGroup(new Rect(750, Screen.height - 145, 200, 160));
		GUI.Label(new Rect(60, 25, 150, 35), "Volume", (GUIStyle)"WaitLabel2");
		GUI.Label(new Rect(60, 25, 150, 35), "Volume", (GUIStyle)"WaitLabel");
		// Rounded to whole steps: 8 gives AudioListener.volume 0.5, 16 gives 1.0.
		masterVolume = Mathf.Round(GUI.HorizontalSlider(new Rect(0, 70, 197, 35), masterVolume, 0, 16, volumeSlider[0], volumeSlider[1]));
		if ((masterVolume != masterVolTemp))
		{
			(gameObject.GetComponent(typeof(BeaverGUI)) as BeaverGUI).WoodSound(1);
			AudioListener.volume = (0.0625F * masterVolume);
			masterVolTemp = masterVolume;
		}
		GUI.EndGroup();
		// Shadows on selects the Good quality level and off selects Fastest.
		if ((setShadows != setShadTemp))
		{
			if (setShadows)
			{
				QualitySettings.currentLevel = QualityLevel.Good;
			}
			else
			{
				QualitySettings.currentLevel = QualityLevel.Fastest;
			}
			setShadTemp = setShadows;
		}
		if ((setClouds != setCloudTemp))
		{
			if (setClouds)
			{
				(gameObject.GetComponent(typeof(CloudCarousel)) as CloudCarousel).enabled = true;
			}
			else
			{
				{
					// Disabling clouds destroys the first cloudCount entries of both static cloud
					// arrays before the carousel is turned off.
					for (int i = 0; (i < (gameObject.GetComponent(typeof(CloudCarousel)) as CloudCarousel).cloudCount); i++)
					{
						UnityEngine.Object.Destroy(CloudCarousel.cloudArrayA[i]);
						UnityEngine.Object.Destroy(CloudCarousel.cloudArrayB[i]);
					}
				}
				(gameObject.GetComponent(typeof(CloudCarousel)) as CloudCarousel).enabled = false;
			}
			setCloudTemp = setClouds;
		}
		// Called with no rectangle, so the whole window can be dragged.
		GUI.DragWindow();
	}
	
	/// <summary>
	/// Word-wraps text into a TextMesh by measurement. Words are added one at a time, and the
	/// renderer's bounds width is checked after each. When the width passes lineLength, the newest
	/// word moves to a new line. The result is left in both the mesh and the result field.
	/// </summary>
	virtual public void FormatString(string text, TextMesh myTextMesh)
	{
		numberOfLines = 1;
		// Splits on single spaces only, so repeated spaces give empty words.
		words = text.Split(new char[] {' '});
		result = string.Empty;
		for (int i = 0; (i < words.Length); i++)
		{
			string word = words[i].Trim();
			if ((i == 0))
			{
				result = words[0];
				myTextMesh.text = result;
			}
			if ((i > 0))
			{
				result = (result + (" " + word));
				myTextMesh.text = result;
			}
			// The bounds cover the whole mesh, so once wrapped the width is that of its widest
			// line.
			textSize = myTextMesh.renderer.bounds;
			BeaversMain.DebugLog((("Maxz " + textSize.max.z) + ("-Minz " + textSize.min.z)));
			BeaversMain.DebugLog((("Sizex " + textSize.size.x) + (" Sizey " + textSize.size.y) + (" Sizez " + textSize.size.z)));
			if ((textSize.size.x > lineLength))
			{
				// Zero means the overflowing text is the first word alone. While fewer than three
				// lines exist, it is cut after 12 characters instead.
				if (((result.Length - word.Length) == 0) && (numberOfLines < 3))
				{
					word = result.Substring(12, (result.Length - 12));
					result = result.Substring(0, 12);
					result = (result + ("\n" + word));
					numberOfLines++;
					myTextMesh.text = result;
				}
				else
				{
					// Cuts the newest word from the end, keeping the space before it: "hello
					// there" becomes "hello \nthere".
					result = result.Substring(0, (result.Length - word.Length));
					result = (result + ("\n" + word));
					numberOfLines++;
					myTextMesh.text = result;
				}
			}
		}
	}
	
	virtual public void OnConnectedToServer()
	{
	}
	
	/// <summary>
	/// RPC that shows a chat message in the sender's next slot. Only players 1 and 2 are accepted,
	/// and null text is ignored. Slots cycle 0, 1, 2, 0, so a fourth message reuses slot 0 and its
	/// texture. The per-player count and array come from h, so Main must have filled h first.
	/// </summary>
	[RPC]
	virtual public IEnumerator SendChat(string chatString, int player)
	{
		if (((player != 1) && (player != 2)) || (chatString == null))
		{
			yield break;
		}
		int index = (int)h["chatCount" + player];
		GameObject[] chatArray = (GameObject[])h["chatArray" + player];
		float alpha = 1;
		chatArray[index] = (GameObject)(UnityEngine.Object.Instantiate(bubblePlane, transform.position, Quaternion.identity));
		GameObject chatBubble = chatArray[index];
		// The bubble prefab needs a child named "BubbleTextPre" holding a TextMesh.
		GameObject bubbleText = chatArray[index].transform.Find("BubbleTextPre").gameObject;
		(bubbleText.GetComponent(typeof(TextMesh)) as TextMesh).text = chatString;
		FormatString(chatString, bubbleText.GetComponent(typeof(TextMesh)) as TextMesh);
		chatArray[index].transform.parent = transform;
		chatArray[index].transform.localPosition = position1[index];
		// Player 1's bubble is mirrored to the positive-x side. Its x scale goes to -0.5, and the
		// text's x scale to -1 so the text still reads left to right.
		if ((player == 1))
		{
			Vector3 bubblePosition = chatArray[index].transform.localPosition;
			bubblePosition.x = Mathf.Abs(bubblePosition.x);
			chatArray[index].transform.localPosition = bubblePosition;
			Vector3 bubbleScale = chatArray[index].transform.localScale;
			bubbleScale.x = -0.5F;
			chatArray[index].transform.localScale = bubbleScale;
			Vector3 textScale = bubbleText.transform.localScale;
			textScale.x = -1;
			bubbleText.transform.localScale = textScale;
		}
		// Faces the bubble toward this object, then tips it 90 degrees about x.
		chatArray[index].transform.LookAt(transform);
		chatArray[index].renderer.material.SetTexture("_MainTex", bubble[index]);
		chatArray[index].transform.rotation = chatArray[index].transform.rotation * Quaternion.Euler(90, 0, 0);
		if ((index == 2))
		{
			h["chatCount" + player] = 0;
		}
		else
		{
			h["chatCount" + player] = index + 1;
		}
		// The bubble stays fully visible for 4 seconds. Alpha then drops by deltaTime, so the fade
		// takes about one second. It fades this message's own bubble, even once a newer message
		// takes its slot, and stops early if the bubble was destroyed.
		yield return new WaitForSeconds(4);
		while ((alpha > 0) && (chatBubble != null))
		{
			Color bubbleColor = chatBubble.renderer.material.color;
			bubbleColor.a = alpha;
			chatBubble.renderer.material.color = bubbleColor;
			Color textColor = bubbleText.renderer.material.color;
			textColor.a = alpha;
			bubbleText.renderer.material.color = textColor;
			alpha -= Time.deltaTime;
			yield return null;
		}
		UnityEngine.Object.Destroy(chatBubble);
	}
	
	/// <summary>
	/// Redraws the interface every frame. It draws the settings window if open, the title-screen
	/// menu when not in hotseat, the waiting notice, and chat input and sending. It also detects a
	/// joined or departed peer and draws the family choice and debug list.
	/// </summary>
	virtual public void OnGUI()
	{
		GUI.skin = customSkin;
		windowRect = new Rect(0, 0, Screen.width, Screen.height);
		if (setWindow)
		{
			// Window id 0 with DoSetWindow as its contents; the rectangle is rebuilt each frame.
			windowRect = GUI.Window(0, windowRect, new GUI.WindowFunction(DoSetWindow), string.Empty);
		}
		if (!(BeaversMain.hotseat))
		{
			if ((Network.peerType == NetworkPeerType.Disconnected))
			{
				GUI.BeginGroup(new Rect(10, Screen.height - 145, 235, 200));
				GUI.Label(new Rect(65, 25, 150, 35), "Local Game", (GUIStyle)"WaitLabel2");
				GUI.Label(new Rect(65, 25, 150, 35), "Local Game", (GUIStyle)"WaitLabel");
				if (GUI.Button(new Rect(115, 60, 120, 78), "Hotseat", (GUIStyle)"Hotseat"))
				{
					if ((BeaversMain.hotseat))
					{
						BeaversMain.DebugLog("Player Restart");
						BeaversMain.playersReady = false;
						ResetGame();
					}
					else
					{
						BeaversMain.hotseat = true;
						BeaversMain.DebugLog("Lets Play");
						BeaversMain.playersReady = true;
					}
				}
				// Picks single player: opens the family choice and hides the control panel.
				if ((singlePlayerButton && GUI.Button(new Rect(5, 60, 120, 78), "1Player ", (GUIStyle)"Hotseat")))
				{
					chooseFamily = true;
					BeaversMain.hotseat = true;
					BeaversMain.controlPanel = false;
					(gameObject.GetComponent(typeof(Texter)) as Texter).Caption(new Vector3(14, -10, 35.35F), "choose a family", new Vector3(0, 0, 0), new Color(1, 0.588F, 0.313F, 1), 0, "still");
				}
				GUI.EndGroup();
				GUI.BeginGroup(new Rect(Screen.width / 2 - 233, Screen.height - 145, 445, 200));
				GUI.Label(new Rect(20, 25, 406, 35), "Network Game", (GUIStyle)"WaitLabel2");
				GUI.Label(new Rect(20, 25, 406, 35), "Network Game", (GUIStyle)"WaitLabel");
				useNAT = GUI.Toggle(new Rect(200, 20, 45, 35), useNAT, "NAT punchthrough");
				if (GUI.Button(new Rect(98, 60, 98, 78), "JOIN", (GUIStyle)"JoinButton"))
				{
					if (useNAT)
					{
						if (string.IsNullOrEmpty(remoteGUID))
						{
							Debug.LogWarning("Invalid GUID given, must be a valid one as reported by Network.player.guid or returned in a HostData struture from the master server");
						}
						else
						{
							Network.Connect(remoteGUID);
						}
					}
					else
					{
						Network.Connect(remoteIP, remotePort);
					}
				}
				// Same hosting path as the settings window: start the server, then notify every
				// scene object.
				if (GUI.Button(new Rect(0, 60, 98, 78), "HOST", (GUIStyle)"HostButton"))
				{
					Network.InitializeServer(32, listenPort, useNAT);
					int j = 0;
					{
						GameObject[] sceneObjects = UnityEngine.Object.FindObjectsOfType(typeof(GameObject)) as GameObject[];
						for (int count = sceneObjects.Length; (j < count); j++)
						{
							sceneObjects[j].SendMessage("OnNetworkLoadedLevel", SendMessageOptions.DontRequireReceiver);
						}
					}
				}
				if (useNAT)
				{
					GUI.Label(new Rect(172, 60, 210, 78), "GUID", (GUIStyle)"NetLabel");
					remoteGUID = GUI.TextField(new Rect(172, 60, 294, 78), remoteGUID, (GUIStyle)"NetField");
				}
				else
				{
					GUI.Label(new Rect(172, 60, 210, 78), "IP Address", (GUIStyle)"NetLabel");
					remoteIP = GUI.TextField(new Rect(172, 60, 210, 78), remoteIP, (GUIStyle)"NetField");
					GUI.Label(new Rect(336, 60, 130, 78), "Port", (GUIStyle)"NetLabel");
					remotePort = UnityBuiltins.parseInt(GUI.TextField(new Rect(336, 60, 130, 78), (System.Convert.ToString(remotePort)), (GUIStyle)"NetField"));
				}
				useNAT = GUI.Toggle(new Rect(460, 70, 120, 78), useNAT, "NAT Punchthrough");
				GUI.EndGroup();
				// The credit text comes from band after Main's prefixing, and bandIndex must be a
				// valid index.
				if (musicInfo)
				{
					GUI.BeginGroup(new Rect(Screen.width - 300, Screen.height - 145, 300, 200));
					GUI.Label(new Rect(10, 57, 90, 90), notes);
					GUI.Label(new Rect(80, 60, 245, 45), band[bandIndex], musicStyles[0]);
					GUI.EndGroup();
				}
			}
			else
			{
				GUI.BeginGroup(new Rect(Screen.width / 2 - 233, Screen.height - 145, 666, 200));
				if ((Network.connections.Length == 0))
				{
					if ((timeStep[0] == 0))
					{
						for (int j = 0; (j < 3); j++)
						{
							timeStep[j] = (Time.time + (1 * (j + 1)));
						}
					}
					if (!(Time.time >= timeStep[0]))
					{
						GUI.Label(new Rect(110, 25, 450, 35), "Waiting for player to join.", (GUIStyle)"WaitLabel2");
						GUI.Label(new Rect(110, 25, 450, 35), "Waiting for player to join.", (GUIStyle)"WaitLabel");
					}
					if ((!(Time.time <= timeStep[0]) && !(Time.time >= timeStep[1])))
					{
						GUI.Label(new Rect(110, 25, 450, 35), "Waiting for player to join..", (GUIStyle)"WaitLabel2");
						GUI.Label(new Rect(110, 25, 450, 35), "Waiting for player to join..", (GUIStyle)"WaitLabel");
					}
					if ((!(Time.time <= timeStep[1]) && !(Time.time >= timeStep[2])))
					{
						GUI.Label(new Rect(110, 25, 450, 35), "Waiting for player to join...", (GUIStyle)"WaitLabel2");
						GUI.Label(new Rect(110, 25, 450, 35), "Waiting for player to join...", (GUIStyle)"WaitLabel");
					}
					if (!(Time.time <= timeStep[2]))
					{
						timeStep[0] = 0;
					}
					string ip = Network.player.ipAddress;
					string port = (System.Convert.ToString(Network.player.port));
					if (useNAT)
					{
						GUI.Label(new Rect(425, 60, 270, 78), "GUID", (GUIStyle)"NetLabel");
						GUI.Label(new Rect(425, 60, 270, 78), Network.player.guid, (GUIStyle)"NetField");
					}
					GUI.Label(new Rect(172, 60, 210, 78), "IP Address", (GUIStyle)"NetLabel");
					GUI.Label(new Rect(172, 60, 210, 78), ip, (GUIStyle)"NetField");
					GUI.Label(new Rect(336, 60, 130, 78), "Port", (GUIStyle)"NetLabel");
					GUI.Label(new Rect(336, 60, 130, 78), port, (GUIStyle)"NetField");
					if (GUI.Button(new Rect(40, 60, 150, 78), "Disconnect", (GUIStyle)"Hotseat"))
					{
						Network.Disconnect(200);
						setWindow = false;
						ResetGame();
					}
				}
				GUI.EndGroup();
			}
		}
		// Each side waits for the other: the server shows player 2's family name once it is known,
		// and the client shows player 1's.
		if ((BeaverControl.playerHold == 1))
		{
			GUI.BeginGroup(new Rect(Screen.width / 2 - 225, Screen.height / 2 - 200, 450, 50));
			if ((Network.isServer))
			{
				if (RuntimeServices.ToBool(BeaverControl.h["surnameString2"]))
				{
					GUI.Label(new Rect(0, 0, 450, 40), "Waiting For The " + BeaverControl.h["surnameString2"] + "'s");
				}
				else
				{
					GUI.Label(new Rect(0, 0, 450, 40), "Waiting For Player2");
				}
			}
			else
			{
				if (RuntimeServices.ToBool(BeaverControl.h["surnameString1"]))
				{
					GUI.Label(new Rect(0, 0, 450, 40), "Waiting For The " + BeaverControl.h["surnameString1"] + "'s");
				}
				else
				{
					GUI.Label(new Rect(0, 0, 450, 40), "Waiting For Player1");
				}
			}
			GUI.EndGroup();
		}
		// The first frame with a peer marks the game ready for both host and client.
		if (((Network.connections.Length > 0) && !(BeaversMain.playersReady)))
		{
			BeaversMain.DebugLog("Lets Play");
			BeaversMain.playersReady = true;
		}
		if ((Network.connections.Length > 0))
		{
			// Each Return key event opens or closes the chat field; closing it with text typed
			// sends the message below.
			if (Event.current.Equals(Event.KeyboardEvent("return")))
			{
				isTalking = !isTalking;
			}
			if (isTalking)
			{
				GUI.SetNextControlName("ChatField");
				if (!(Network.isServer))
				{
					// Client chat field on the left, server's on the right, each capped at 30
					// characters. The overflow of custom style 29 is shifted to match the side.
					commandLine = GUI.TextField(new Rect(58, 25, 120, 120), commandLine, 30, (GUIStyle)"ChatBubble");
					GUI.skin.customStyles[29].overflow.left = 68;
					GUI.skin.customStyles[29].overflow.right = 68;
				}
				else
				{
					commandLine = GUI.TextField(new Rect(Screen.width - 178, 25, 120, 120), commandLine, 30, (GUIStyle)"ChatBubble");
					GUI.skin.customStyles[29].overflow.left = -188;
					GUI.skin.customStyles[29].overflow.right = -188;
				}
				// The first text that appears after the field opens is thrown away, and
				// initialText stays false until a message is sent.
				if ((initialText && (commandLine.Length > 0)))
				{
					commandLine = string.Empty;
					BeaversMain.DebugLog((("comline " + commandLine) + (" " + (commandLine.Length))));
					initialText = false;
				}
				charCount = commandLine.Length;
				GUI.FocusControl("ChatField");
			}
			// Sends once the field has closed with text in it. RPCMode.All includes the sender, so
			// both screens show the bubble; the server speaks as player 1, the client as player 2.
			if (((commandLine != string.Empty) && !(isTalking)))
			{
				if (Network.isServer)
				{
					networkView.RPC("SendChat", RPCMode.All, commandLine, 1);
				}
				else
				{
					networkView.RPC("SendChat", RPCMode.All, commandLine, 2);
				}
				commandLine = string.Empty;
				initialText = true;
			}
		}
		// A networked game that was ready but has lost every peer is closed and reset. A host
		// still waiting is not ready, so this leaves it alone.
		if (((Network.connections.Length == 0) && BeaversMain.playersReady && !(BeaversMain.hotseat)))
		{
			BeaversMain.DebugLog("Player Exited");
			BeaversMain.playersReady = false;
			Network.Disconnect(200);
			ResetGame();
		}
		if ((chooseFamily))
		{
			GUI.BeginGroup(new Rect(Screen.width / 2 - 287, 215, 574, 233));
			// The left family button sets beaverAI to 2 and the right one to 1, then the choice
			// closes and caption 1 is cleared.
			if (GUI.Button(new Rect(0, 0, 287, 233), string.Empty, (GUIStyle)"Family1"))
			{
				BeaversMain.playersReady = true;
				BeaversMain.beaverAI = 2;
				chooseFamily = false;
				(gameObject.GetComponent(typeof(Texter)) as Texter).ClearText(1);
			}
			if (GUI.Button(new Rect(287, 0, 287, 233), string.Empty, (GUIStyle)"Family2"))
			{
				BeaversMain.playersReady = true;
				BeaversMain.beaverAI = 1;
				chooseFamily = false;
				(gameObject.GetComponent(typeof(Texter)) as Texter).ClearText(1);
			}
			GUI.EndGroup();
		}
		if ((debugList))
		{
			GUI.Label(new Rect((Screen.width - 250), 0, 250, 440), "outbeavers=" + BeaverControl.outBeavers.Length + "\nphaseReady1=" + BeaverControl.h["phaseReady1"] + "\nphaseReady2=" + BeaverControl.h["phaseReady2"] + "\nmudbeavers=" + BeaverControl.mudBeavers.Length + "\ndefTargetX=" + BeaverAI.defenderTargetX + "\nturnCount=" + BeaversMain.turnCounter + "\nshotTotal1=" + BeaverControl.h["shotTotal1"] + "\ngameStarted=" + BeaversMain.gameStarted + "\nplayerTurn=" + BeaversMain.playerTurn + "\nAI=" + BeaversMain.beaverAI);
		}
	}
		
	
	/// <summary>
	/// Escape toggles the settings window drawn by OnGUI.
	/// </summary>
	virtual public void Update()
	{
		if ((Input.GetKeyDown(KeyCode.Escape)))
		{
			setWindow = !setWindow;
		}
	}
	
	/// <summary>
	/// Fills h with the chat counters and arrays and the five butterfly spawn points, and adds a
	/// prefix to the credit lines. SendChat and ButterflyHatch read these entries, so this must run
	/// before either. The arrays are stored by reference, but the counters are boxed copies, so h
	/// keeps its own counts from here on.
	/// </summary>
	virtual public void Main()
	{
		h["chatCount1"] = chatCount1;
		h["chatCount2"] = chatCount2;
		h["chatArray1"] = chatArray1;
		h["chatArray2"] = chatArray2;
		h["bfPos0"] = new Vector3(-11.86F, -4, 22.05F);
		h["bfPos1"] = new Vector3(-3.05F, -6.95F, 30.02F);
		h["bfPos2"] = new Vector3(-1.26F, -3.02F, 35.8F);
		h["bfPos3"] = new Vector3(-2.69F, -0.91F, 39.49F);
		h["bfPos4"] = new Vector3(-8.96F, -5.14F, 41.94F);
		for (int i = 0; (i < band.Length); i++)
		{
			// Names over 11 characters go on their own line under "song by". Each call adds
			// another prefix.
			if ((band[i].Length > 11))
			{
				band[i] = RuntimeServices.op_Addition("song by\n  ", band[i]);
			}
			else
			{
				band[i] = RuntimeServices.op_Addition("song by ", band[i]);
			}
		}
	}
}
