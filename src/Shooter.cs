/*
 * Lets the current player aim up to three shots and then launch them. Dragging the mouse outside
 * the bottom 130-pixel strip computes a ballistic arc from the cannon to the reticle and draws it
 * with a LineRenderer. Releasing the mouse stores the reticle position in the selected shot's
 * slot. Shared state lives in the static Hashtable h under the keys "hSlider"+i,
 * "shotArray"+player and "sliderArray"+player; Main fills these, and the other methods cast the
 * entries, so Main must run first. While BeaversMain.shotBoo is set, Update and OnGUI run aiming;
 * when it is clear, OnGUI saves the sliders, hides the arcs and moves the camera.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;

[System.Serializable]
public class Shooter : MonoBehaviour
{
	public GUISkin customSkin;
	private string debugText = String.Empty;
	public Mesh spotter;
	public Mesh outOfRangeRet;
	private bool outOfRange;
	private bool warning;
	public Material SpotColor;
	public Material LineMat;
	private int UIflag1;
	public static int shotcount;
	private float[] sliderArray1 = new float[10];
	private float[] sliderArray2 = new float[10];
	public Color[] ColorList;
	public static Vector3[] shotArray1 = new Vector3[10];
	public static Vector3[] shotArray2 = new Vector3[10];
	public GUIStyle[] hsliderstyles;
	public GUIStyle togglestyle;
	public static float hSlider1;
	public static float hSlider2 = 1;
	public static float hSlider3 = 2;
	private int ColorCount;
	public GameObject cannon;
	public LineRenderer Line;
	private LineRenderer[] LineArray = new LineRenderer[10];
	public float linedetail;
	public int countDownSeconds;
	public static float clickTime;
	private object startTime;
	public static float restSeconds;
	public static float roundedRestSeconds;
	private float displaySeconds;
	public static bool timeLaunch;
	public static int shooterTurn;
	private int slideTemp;
	public static Hashtable h = new Hashtable();
	public static bool[] zoneActive = new bool[3];
	
	public virtual void ShotPath(int player, Vector3 reticlePos)
	{
		Vector3 cannonPos = BeaversMain.currentCannon.transform.position;
		float dist = Vector3.Distance(new Vector3(cannonPos.x, 0, cannonPos.z), new Vector3(reticlePos.x, 0, reticlePos.z));
		float velocity = 15f;
		float gravity = 9.8f;
		float height = 6.990827f + reticlePos.y;
		Vector3 lookToReticle = reticlePos;
		lookToReticle.y = cannonPos.y;
		BeaversMain.currentCannon.transform.LookAt(lookToReticle);
		// Solves for the launch angle at which speed v reaches horizontal distance d at height
		// difference h: tan = (v² + sqrt(v⁴ − g(g·d² + 2·h·v²))) / (g·d). The plus sign picks the
		// steeper of the two arcs. With h=0 and d=10: sqrt(50625 − 9604) ≈ 202.5, giving
		// atan2(427.5, 98) ≈ 77°. At d=25 the root goes negative and the result is NaN, which
		// marks the target out of range.
		float shootAngle = Mathf.Atan2( velocity * velocity + Mathf.Sqrt( velocity * velocity * velocity * velocity - gravity * ( gravity * dist * dist + 2 * height * velocity * velocity)), gravity * dist);
		debugText = dist.ToString() + "  " + shootAngle.ToString() + "  " + outOfRange.ToString();
			if (!float.IsNaN(shootAngle))
			{
				outOfRange = false;
				// Pitches the cannon to the solved angle and adds 180 to the yaw that LookAt
				// produced.
				BeaversMain.currentCannon.transform.eulerAngles = new Vector3(shootAngle * Mathf.Rad2Deg, BeaversMain.currentCannon.transform.eulerAngles.y + 180, 0);
				float vx = velocity * Mathf.Cos(shootAngle);
				float vy = velocity * Mathf.Sin(shootAngle);
				float[] yPos = new float[50];
				float time = 0;
				// dist/vx is the total flight time to the target, split into linedetail equal
				// steps, so vertex i lies at time i·timedetail on the parabola.
				float timedetail = dist/vx/linedetail;
				// Writes linedetail+1 vertices, matching SetVertexCount in SetPaths; yPos has 50
				// slots, so linedetail must be at most 49.
				for(int i = 0; i <= linedetail; i++)
				{
					yPos[i] = -6.990827f + (vy * time - gravity * time * time / 2);
					// shotcount picks which shot's line receives the arc; x and z move linearly
					// from the cannon to the reticle.
					if (LineArray[shotcount])
					LineArray[shotcount].SetPosition(i, new Vector3((reticlePos.x - cannonPos.x)/linedetail
						* i + cannonPos.x, yPos[i], (reticlePos.z - cannonPos.z)/linedetail
						* i + cannonPos.z));
					time += timedetail;
				}
				
			}
			else
			{
				outOfRange = true;
			}
	}
	
	/// <summary>
	/// Copies the reticle into every shot slot whose zoneActive flag is set; Update and OnGUI keep
	/// just one flag true, so only the selected shot moves.
	/// </summary>
	public virtual void LockShot(Vector3 reticlePos, int player)
	{
		for(int i = 0; i < Convert.ToInt32(BeaverControl.h["shotTotal" + player]); i++)
		{
			if(zoneActive[i]) 
			{
				((Vector3[])h["shotArray" + player])[i] = reticlePos;
				BeaversMain.DebugLog("shot " + i + " pos " + ((Vector3[])h["shotArray" + player])[i]);
			}
		}
	}
	
	/// <summary>
	/// Prepares one line per shot: it shows an existing line again and restores its slider from the
	/// player's saved array, or it clones the Line template.
	/// </summary>
	public virtual void SetPaths(int player)
	{
		for(int i = 0; i < Convert.ToInt32(BeaverControl.h["shotTotal" + player]); i++)
		{
			if (LineArray[i])
			{
				LineArray[i].gameObject.active = true;
				h["hSlider" + i] = ((float[])h["sliderArray" + player])[i];
			}
			else
			{
				LineArray[i] = (LineRenderer)Instantiate(Line, BeaversMain.currentCannon.transform.position, Quaternion.identity);
				LineArray[i].material = LineMat;
				LineArray[i].SetColors(ColorList[i], ColorList[i]);
				LineArray[i].SetWidth(1,2);
				LineArray[i].SetVertexCount((int)(linedetail+1));
				LineArray[i].useWorldSpace = true;
			}
			// A zero vector counts as unset and gets a default spread. With 3 shots for player 1,
			// x = 0.9 − 2.5 + 2.5i = −1.6, 0.9 and 3.4; z is 27.5 for player 1 and 43.8 for player
			// 2.
			if (((Vector3[])h["shotArray" + player])[i] == new Vector3 (0,0,0))
				((Vector3[])h["shotArray" + player])[i] = new Vector3(.9f - 1.25f * (Convert.ToInt32(BeaverControl.h["shotTotal" + player]) - 1) + i * 2.5f, -9, 27.5f + ((player-1) * 16.3f));
			// ShotPath reads shotcount to choose the line, so it is set before each call and reset
			// to 0 afterwards.
			shotcount = i;
			ShotPath(player, ((Vector3[])h["shotArray" + player])[i]);
		}
		shotcount = 0;
	}
	
	/// <summary>
	/// Saves the sliders for the player and maps slider values 0–16 to 0.5–4.5 in the statics (a
	/// value of 8 gives 2.5).
	/// </summary>
	public virtual void BombLaunch(int player)
	{
		for (int i = Convert.ToInt32(BeaverControl.h["shotTotal" + player]); i > 0; i--)
		{
			((float[])h["sliderArray" + player])[i-1] = (float)h["hSlider" + (i-1)];
		}
		// Stamps the launch time; OnGUI measures restSeconds from this point.
		clickTime = Time.time;
		hSlider1 = ((float)h["hSlider0"] * .25f) +.5f;
		hSlider2 = ((float)h["hSlider1"] * .25f) +.5f;
		hSlider3 = ((float)h["hSlider2"] * .25f) +.5f;

		timeLaunch = true;
		for (int i = Convert.ToInt32(BeaverControl.h["shotTotal" + player]); i > 0; i--)
		{
			if (LineArray[i-1])
			LineArray[i-1].gameObject.active = false;
		}
		// Clearing shotBoo ends aiming, so on the next OnGUI the save-and-camera branch runs.
		BeaversMain.shotBoo = false;
	}
	
	/// <summary>
	/// Returns slideTemp, the value the slider held before this frame, if any other shot already
	/// sits on the requested step, so no two shots share a step. Example: shot 0 at 4 and shot 1
	/// dragged to 4 means shot 1 stays where it was.
	/// </summary>
	public virtual float AvoidOthers(float slider, int i)
	{
		bool stepTaken = false;
		for (int j = 0; j < Convert.ToInt32(BeaverControl.h["shotTotal" + shooterTurn]); j++)
		{
			if ((j != i) & ((float)h["hSlider" + j] == slider))
				stepTaken = true;
		}
		return (stepTaken == false) ? slider : slideTemp;
	}
	
	public virtual void Update()
	{
		if(BeaversMain.shotBoo)
		{
			// A turn value of 0 means no shooter is chosen yet: hotseat uses playerTurn, otherwise
			// the server is player 1 and the client player 2.
			if (shooterTurn == 0)
			{
				if (BeaversMain.hotseat)
					shooterTurn = BeaversMain.playerTurn;
				else
				{
					if(Network.isServer)
						shooterTurn = 1;
					else
						shooterTurn = 2;
				}
			}
			// The paths are rebuilt when the player's last line is missing or hidden, which is the
			// state after a launch or after OnGUI's else branch.
			if (LineArray[Convert.ToInt32(BeaverControl.h["shotTotal" + shooterTurn]) - 1] == null)
				SetPaths(shooterTurn);
			else if (LineArray[Convert.ToInt32(BeaverControl.h["shotTotal" + shooterTurn]) - 1].gameObject.active == false)
				SetPaths(shooterTurn);
			// UIflag1 == 0 marks the first aiming frame: shot 0 becomes selected and the camera
			// moves overhead.
			if (UIflag1 == 0)
			{
				zoneActive[0] = true;
				for (int i = 1; i < Convert.ToInt32(BeaverControl.h["shotTotal" + shooterTurn]); i++)
					zoneActive[i] = false;
				Camera.main.transform.position = new Vector3 (17, 16, 35.320f);
				Camera.main.transform.eulerAngles = new Vector3(60, -90, 0);
				Camera.main.camera.fieldOfView = 45;
				UIflag1++;
			}
			// Input.mousePosition counts y from the bottom, so this excludes the bottom strip that
			// holds the sliders and buttons.
			if(!new Rect(0,0,Screen.width,130).Contains(Input.mousePosition) && (Input.GetMouseButton(0)))
			{
				ShotPath(shooterTurn, Reticle.reticle.transform.position);
			}
			if(!new Rect(0,0,Screen.width,130).Contains(Input.mousePosition) && (Input.GetMouseButtonUp(0)))
			{
				
				if(!outOfRange)
				{
					BeaversMain.DebugLog("click");
					LockShot(Reticle.reticle.transform.position, shooterTurn);
				}
			}
		}
	}
	
	public virtual void OnGUI()
	{
		GUI.skin = customSkin;
		int i;
		if(BeaversMain.shotBoo)
		{
			// The warning flag shows the caption once when the target goes out of range and clears
			// it once when it comes back in range.
			if(outOfRange && warning == false)
			{
				((Texter) GetComponent(typeof(Texter))).Caption(new Vector3(10, -1, 34.35f), "out of range", new Vector3(0,0,0), new Color(.85f, .85f, .85f, 1f), 1, "still");
				warning = true;
			}
			if(outOfRange == false && warning)
			{
				((Texter) GetComponent(typeof(Texter))).ClearAll();
				warning = false;
			}
			for (i = 0; i < Convert.ToInt32(BeaverControl.h["shotTotal" + shooterTurn]); i++)
			{
				IList bombs = (IList)BeaverGUI.h["bombs" + shooterTurn];
				// The row index and the style index shift by 3−shotTotal, so fewer shots sit lower
				// and use the later styles (3 shots use styles 7–9, 1 shot uses 9).
				GUI.BeginGroup(new Rect(Screen.width / 2 - 140, (Screen.height-(40 + 38 * (3-Convert.ToInt32(BeaverControl.h["shotTotal" + shooterTurn]))))
					-38*i,35,35), "", hsliderstyles[7+i + 3-Convert.ToInt32(BeaverControl.h["shotTotal" + shooterTurn])]);
				
				// Offsetting the 90-wide button by −30 per bomb type shifts the toggle art inside
				// the 35-wide group.
				if(GUI.Button(new Rect((-30) * Convert.ToInt32(bombs[i]),0,90,30),"", togglestyle))
				{
					((BeaverGUI) GetComponent(typeof(BeaverGUI))).WoodSound(1);
					// The type cycles 0→1→0, or 0→1→2→0 while hives remain. Entering type 2 spends
					// a hive and leaving it refunds one.
					if (Convert.ToInt32(BeaverGUI.h["hivecount" + shooterTurn]) > 0)
						BeaverGUI.bombTypes = 2;
					else
						BeaverGUI.bombTypes = 1;
					if (Convert.ToInt32(bombs[i]) < BeaverGUI.bombTypes)
					{
						bombs[i] = Convert.ToInt32(bombs[i]) + 1;
						if (Convert.ToInt32(bombs[i]) == 2)
						BeaverGUI.h["hivecount" + shooterTurn] = Convert.ToInt32(BeaverGUI.h["hivecount" + shooterTurn]) - 1;
					}
					else
					{
						if (Convert.ToInt32(bombs[i]) == 2)
						BeaverGUI.h["hivecount" + shooterTurn] = Convert.ToInt32(BeaverGUI.h["hivecount" + shooterTurn]) + 1;
						bombs[i] = 0;
					
					}
				}
				GUI.EndGroup();
				// An unselected shot gets a free-moving slider; clicking its zone makes it the
				// only active shot and points shotcount at it.
				if (!zoneActive[i])
				{	
					h["hSlider" + i] = GUI.HorizontalSlider (new Rect (Screen.width / 2 - 99, Screen.height - 114+38 * i, 197, 35),
					(float)h["hSlider" + i], 0.0f, 16.0f, hsliderstyles[0] , hsliderstyles[i+4]);
					if(new Rect(Screen.width / 2 - 140, 80-35*i, 240, 35).Contains(Input.mousePosition) && (Input.GetMouseButtonDown(0)))
					{
						zoneActive[i] = true;
						shotcount = i;
						
						for (int j = i+1; j < Convert.ToInt32(BeaverControl.h["shotTotal" + shooterTurn]); j++)
						{
							zoneActive[j] = false;
						}
						for (int j = i-1; j > -1; j--)
						{
							zoneActive[j] = false;
						}
					}
				}
				else
				{
					// A selected shot's slider snaps to whole steps and goes through AvoidOthers,
					// which falls back to slideTemp. The wood sound plays only when the value
					// changed.
					slideTemp = Convert.ToInt32(h["hSlider" + i]);
					h["hSlider" + i] = AvoidOthers(Mathf.Round(GUI.HorizontalSlider (new Rect (Screen.width / 2 - 99, Screen.height - 114+38 * i, 197, 35),
					(float)h["hSlider" + i], 0.0f, 16.0f, hsliderstyles[0] , hsliderstyles[i+1])), i);
					if ((float)h["hSlider" + i] != slideTemp)
						((BeaverGUI) GetComponent(typeof(BeaverGUI))).WoodSound(1);
				}
			}
			if (new Rect(Screen.width - 159,0,159,134).Contains(Input.mousePosition) && (Input.GetMouseButtonDown(0)))
				((BeaverGUI) GameObject.Find("Main Camera").GetComponent(typeof(BeaverGUI))).WoodSound(1);
			
			if (GUI.Button (new Rect (Screen.width - 159, Screen.height - 128, 159, 134), String.Empty, "LaunchBtn"))
			{
				BombLaunch(shooterTurn);
				UIflag1 = 0;
			}
		}
		else
		{
		
			// Runs once after aiming ends: it saves the sliders, hides the arcs and sets a camera
			// view for each shooter.
			if (UIflag1 != 0)
			{
				for (i = 0; i < Convert.ToInt32(BeaverControl.h["shotTotal" + shooterTurn]); i++)
				{
					((float[])h["sliderArray" + shooterTurn])[i] = (float)h["hSlider" + i];
					if (LineArray[i])
					LineArray[i].gameObject.active = false;
				}
				if (shooterTurn == 1)
				{
					Camera.main.transform.position = new Vector3 (14.8f, 3.9f, 56);
					Camera.main.transform.eulerAngles = new Vector3(28, -150, 0);
					Camera.main.camera.fieldOfView = 45;
				}
				else
				{
				Camera.main.transform.position = new Vector3 (8.768896f, 4, 10);
				Camera.main.transform.eulerAngles = new Vector3(25, -24, 0);
				Camera.main.camera.fieldOfView = 45;
				}
				
				UIflag1 = 0;
			}
			// Resetting to 0 makes Update choose the shooter again in the next aiming phase.
			if (shooterTurn != 0)
				shooterTurn = 0;
		}	
		restSeconds = Time.time - clickTime;
		// Rounds to hundredths and wraps at a minute, so 75.456 becomes 75.46 and then 15.46.
		roundedRestSeconds = Mathf.Round(restSeconds * 100) / 100;
		displaySeconds = roundedRestSeconds % 60;
	}
	
	/// <summary>
	/// Seeds shot sliders 0–2 from the statics (defaults 0, 1 and 2) and copies them into both
	/// players' saved arrays. The arrays are stored in h by reference, so later writes through h
	/// change these fields.
	/// </summary>
	public virtual void Main()
	{
		h["hSlider0"] = hSlider1;
		h["hSlider1"] = hSlider2;
		h["hSlider2"] = hSlider3;
		h["shotArray1"] = shotArray1;
		h["shotArray2"] = shotArray2;
		h["sliderArray1"] = sliderArray1;
		h["sliderArray2"] = sliderArray2;
		for (int i = 0; i < 3; i++)
		{
			((float[])h["sliderArray1"])[i] = (float)h["hSlider" + i];
			((float[])h["sliderArray2"])[i] = (float)h["hSlider" + i];
		}
	}
}
