/*
 * Runs the start of a turn as a coroutine. It builds a hidden aiming arrow and registers the
 * beaver arrays, prefabs and job lists in the shared hashtable h. On the opening round it plays
 * the coin-flip or who-goes-first intro. It then either spawns or resets the families while asking
 * for a family name, or, once they are named, opens the control panel and clears the job flags.
 * Hotseat play spawns both families locally and mirrors the opponent, while networked play spawns
 * only on the server and tells the other peers through RPCs. Beaver and SetBeaver work through the
 * arrays registered at the top, so that registration must come first.
 */
using UnityEngine;
using System.Collections;

public partial class BeaverControl : MonoBehaviour
{
    
    public IEnumerator BeginTurn (int player){
		if(BeaversMain.hotseat) buttonStyle = 0; else buttonStyle = 0;
		
		// The arrow starts at the current cannon and stays inactive here; it gets linedetail+1
		// vertices, enough for a line of linedetail segments drawn in world space.
		targetArrow = (LineRenderer)Instantiate(line, BeaversMain.currentCannon.transform.position,Quaternion.identity);
		targetArrow.gameObject.active = false; //hide
		targetArrow.GetComponent<Renderer>().material = attackArrow;
		targetArrow.SetColors(new Color(0f,0f,0f), arrowColor); //begin, end
		targetArrow.SetWidth(1,2); //beginwidth,endwidth
		targetArrow.SetVertexCount(linedetail+1); //detail
		targetArrow.useWorldSpace = true;
		
		BeaversMain.DropBeavers = false;
		BeaversMain.controlPanel = false;
		
		//ARAYS-----------------------------------------------------------
		h["beaverArray1"] = beaverArray1;
		// Beaver and SetBeaver build the key "beaverArray"+family, so both arrays must be stored
		// before any spawn below.
		h["beaverArray2"] = beaverArray2;
		
		//PLAYER 1 beavers
		h["beaver1_1"] = KingBeaver1; //add arrays
		// Prefabs are looked up later as "beaver"+family+"_"+slot, e.g. family 2 with loop index 0
		// reads "beaver2_1".
		h["beaver1_2"] = QueenBeaver1;
		h["beaver1_3"] = BabyBeaver1; 
		
		//PLAYER 2 beavers
		h["beaver2_1"] = KingBeaver2;
		h["beaver2_2"] = QueenBeaver2;
		h["beaver2_3"] = BabyBeaver2; 
		
		//player job lists 
		h["beaverJob1"] = beaverJob1;
		h["beaverJob2"] = beaverJob2;			
		
		//first round
		if(
			BeaversMain.turnCounter < 2 && BeaversMain.hotseat ||
			BeaversMain.turnCounter < 3 && !BeaversMain.hotseat
		)
		{
				//COIN FLIP
				if(BeaversMain.gameStarted == true && BeaversMain.score2 == 0 && BeaversMain.score1 == 0)
				{
					//goes first
						GetComponent<Texter>().StartCoroutine( GetComponent<Texter>().DanceText(null, 5, Texter.exclamation[0]) );									
						GetComponent<Texter>().StartCoroutine( GetComponent<Texter>().DanceText(null, 5, Texter.signature) );						
										
					//coin flip
						coinBeaver = (GameObject)Instantiate((Object)h["beaver"+Random.Range(1, 3)+"_"+Random.Range(1, 4)], new Vector3(21f, -4.5f, 35.35f), Quaternion.Euler(0, 0, 0)); //spawn beaver				
						// The flipping beaver is a random prefab: integer Random.Range excludes
						// its maximum, so the family is 1 or 2 and the slot 1 to 3, whichever
						// player goes first; its collider and vision zone are switched off so it
						// only plays the animation.
						coinBeaver.transform.Find("BeavColli").gameObject.active = false; //hide
						coinBeaver.transform.Find("VisionZone").gameObject.active = false; //hide
						
						coinAttach = (GameObject)Instantiate(coin, new Vector3(23f, -4.5f, 35.35f), Quaternion.Euler(0, 0, 0)); //spawn coin
						
						// Copying the beaver's scale, position and rotation before parenting sets
						// the coin exactly on the beaver, so the coin and flip animations line up.
						coinAttach.transform.localScale = coinBeaver.transform.localScale;
						coinAttach.transform.position = coinBeaver.transform.position;
						coinAttach.transform.parent = coinBeaver.transform;
						coinAttach.transform.rotation = coinBeaver.transform.rotation;							
					
						coinBeaver.GetComponent<Animation>().Play("coin");	
						coinAttach.GetComponent<Animation>().Play("flip");
					
					//wait
						if(BeaversMain.gameStarted){yield return new WaitForSeconds(7.0f);}
						// Each wait and the captions check gameStarted again, so if the game ends
						// during the 7 second flip the captions and the second wait are skipped,
						// yet the coin and beaver are still destroyed below.
						if(BeaversMain.gameStarted){		
								GetComponent<Texter>().Caption(new Vector3(10f, -2f, 35.35f), 
								"player   ^goes first", 
								new Vector3(0, -4, 0), goFirstColor, 2, "bounce");
						
								GetComponent<Texter>().Caption(new Vector3(2f, -1f, 42.75f),
								  "       "+player+"^          ",
								  new Vector3(0,1,-8), goFirstColor2,
								  2, "bounce");
						}
						if(BeaversMain.gameStarted){ yield return new WaitForSeconds(2f); }
						//end of going first
						
						//kill coin and coin beaver
						Destroy(coinAttach);
						Destroy(coinBeaver);
				}
				
				//GOES FIRST
				if( BeaversMain.gameStarted == true && (BeaversMain.score2 > 0 || BeaversMain.score1 > 0) )
				{
					// This intro block only runs in the first round, turnCounter below 2 in
					// hotseat or below 3 over the network; once either score is above zero the
					// coin flip is skipped and the family's stored shortFam text, such as
					// "HOSER's", is shown instead.
					GetComponent<Texter>().Caption(new Vector3(10f, -2f, 35.35f), "the         ^   go first", new Vector3(0, -4, 0), goFirstColor, 2, "bounce");
					GetComponent<Texter>().Caption(new Vector3(0f, -2f, 35.35f),
					   "      "+h["shortFam"+player]+"^          ",
					   new Vector3(0,-2,0), goFirstColor2,
					   2, "bounce");
					
					//wait
						if(BeaversMain.gameStarted){ yield return new WaitForSeconds(2f); }
				}
		}
				
		// Everything below needs gameStarted, so a game that ended during the intro waits stops
		// here without spawning or syncing.
		if(BeaversMain.gameStarted)
		{
				// A null surname means this family has not been named yet, so its beavers are
				// spawned or reset and a name is requested; otherwise the ordinary turn begins.
				if(h["surname" + player] == null)
				{					
						//Request FamilyName					
						if(player != BeaversMain.beaverAI)
						{								
								GetComponent<Texter>().ClearAll();
						
								GetComponent<Texter>().Caption(new Vector3(12.5f, -2.3f, 29f),
								 "give your", 
								 new Vector3(0, -4, 0), //offset
								 giveNameColor, //color
								 0, 
								 "still");
								GetComponent<Texter>().Caption(new Vector3(12.5f, -2.3f, 34.75f),
								 "beavers a", 
								 new Vector3(0, -4, 0), //offset
								 giveNameColor, //color
								 0, 
								 "still" );
								GetComponent<Texter>().Caption(new Vector3(12.5f, -2.3f, 41.25f),
								 "family name.", 
								 new Vector3(0, -4, 0), //offset
								 giveNameColor, //color
								 0, 
								 "still" );
						}
						
						if(BeaversMain.hotseat)
						{
								// For the AI the name comes from beaverAI and is written under the
								// current playerTurn: "Hoser" gives its characters as surname,
								// "HOSER's" as shortFam and "the^HOSER's" as familyName.
								if(player != BeaversMain.beaverAI) getName = true; 
								else
								{
										//AI Title
										if(BeaversMain.beaverAI == 1) h["familyName"+BeaversMain.playerTurn] = "Russky"; else h["familyName"+BeaversMain.playerTurn] = "Hoser";	
										h["surname"+BeaversMain.playerTurn] = ((string)h["familyName"+BeaversMain.playerTurn]).ToCharArray();
										h["shortFam"+BeaversMain.playerTurn] = ((string)h["familyName"+BeaversMain.playerTurn]).ToUpper() +"'s";
										h["familyName"+BeaversMain.playerTurn] = "the^" + ((string)h["familyName"+BeaversMain.playerTurn]).ToUpper()+"'s";	
								
										JobText(player);	
								}
									
								//SPAWN
								if(Beaver(player, 0) == null)
								{	
										//spawn 1
										for (int i = 0; i < 3; i++)
										{												
												// An empty slot 0 marks a first spawn; each player
												// beaver is placed in a row at x 20 with z = 33.6 +
												// i*1.75, i.e. 33.6, 35.35 and 37.1.
												SetBeaver(player, i, Instantiate((Object)h["beaver"+player+"_"+(i+1)], new Vector3(20f, -3.5f, 33.6f + i * 1.75f), Quaternion.Euler(0, 0, 0)));
												//start animations
												Beaver(player, i).GetComponent<Animation>().Play("blink");				
												Beaver(player, i).transform.Find("VisionZone").gameObject.active = false;
												
												//duplicate
												SetBeaver(Mathf.Abs(player-3), i, Instantiate((Object)h["beaver"+Mathf.Abs(player-3)+"_"+(i+1)], oppPositions[i + (Mathf.Abs(player-3)-1)*3], Quaternion.Euler(0, -90 + (player-1)*180, 0))); //spawn
												
												//All fall down
												if(i == 0) 
												{
														// Mathf.Abs(player-3) turns 1 into 2 and 2 into 1,
														// and oppPositions holds three entries per family,
														// so opponent family 2 uses entries 3 to 5 and
														// family 1 entries 0 to 2; the opponent's first
														// beaver lies knocked out, facing y 0 for player 1
														// and 39 for player 2.
														Beaver(Mathf.Abs(player-3), i).transform.Find("VisionZone").gameObject.active = false; //ghost
														Beaver(Mathf.Abs(player-3), i).GetComponent<Animation>().Play("outcold");					
														Beaver(Mathf.Abs(player-3), i).transform.rotation = Quaternion.Euler(0, (player-1) * 39, 0); //direction bea
												}
												
												else 
												{
														// The other two opponents stand guard with vision
														// on, facing y -90 + (player-1)*180, so -90 when
														// player 1 is up and 90 for player 2.
														Beaver(Mathf.Abs(player-3), i).transform.Find("VisionZone").gameObject.active = true; 
														Beaver(Mathf.Abs(player-3), i).GetComponent<Animation>().Play("defend");					
														Beaver(Mathf.Abs(player-3), i).transform.rotation = Quaternion.Euler(0,-90 + (player-1)*180,0);
												}
										}
										if(player == BeaversMain.beaverAI) 
										{
												// The AI picks jobs for all three slots, 0, 1 and 2,
												// right after spawning.
												BeaverAI.AIJobs(player, 0, 1, 2);	
												BeaversMain.DebugLog("AIjobs nameNull " + Time.time); //AI
										}
								}
								else
								{
									// Beavers from an earlier round are made kinematic and put
									// back in the same row and facing as a first spawn.
									for (int i=0; i < 3; i++)
									{
										//turn-off-physics(player 1/2)
										Beaver(player, i).GetComponent<Rigidbody>().isKinematic = true ;	
										
										//reset position
										Vector3 oldPosition = new Vector3(20f, -3.5f, 33.6f + i * 1.75f);
										Beaver(player, i).transform.position = oldPosition;
										
										//reset rotation
										Beaver(player, i).transform.rotation = Quaternion.Euler(0, 0, 0);
										
										//start animations
										Beaver(player, i).GetComponent<Animation>().Play("blink");
										
										//CHECK FOR MUD SCALE BEAVERS
										if(Beaver(player, i).GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh != beaverMesh) Beaver(player, i).GetComponent<Animation>().Play("mudIdle");
										
										else //reset mudscale
										{
											// Beavers whose mesh differs from beaverMesh keep a
											// mud idle; with the standard mesh the root's direct
											// children are scanned, and an acorn clone among them
											// makes the beaver play outcold while the acorn is
											// moved by (1, -2, 0.7).
											foreach (Transform trans in Beaver(player, i).transform.root) 
											{
												//fix beaver off-ground						
												if(trans.name == "KOAcornPre(Clone)")
												{	
													Beaver(player, i).GetComponent<Animation>().Play("outcold");	
													trans.position += new Vector3(1,-2,0.7f);									
												}
											}
										}
									}
									
									// As after a first spawn, the AI chooses jobs for slots 0 to
									// 2.
									if(player == BeaversMain.beaverAI) 
									{										
										BeaverAI.AIJobs(player, 0, 1, 2);
										BeaversMain.DebugLog("AIjobs nameNull " + Time.time); //AI
									}
								}
						}
						else
						{
								// The loop's body is only the server check, so other peers spawn
								// nothing here and just reach JobText(1); the server creates both
								// families on the same row with Network.Instantiate in group 1.
								for (int i=0; i < 3; i++)
								if(Network.isServer) //only server spawn
								{
									SetBeaver(1, i, Network.Instantiate(
										(Object)h["beaver1_"+(i+1)], 
										new Vector3(20f, -3.5f, 33.6f + i * 1.75f),
										Quaternion.Euler(0, 0, 0),
										1));
									Beaver(1, i).GetComponent<Animation>().Play("blink");	
									
									Beaver(1, i).transform.Find("VisionZone").gameObject.active = false;
									
									//DUPLICATE--
									SetBeaver(2, i, Network.Instantiate(
										(Object)h["beaver2_"+(i+1)], 
										new Vector3(20f, -3.5f, 33.6f + i * 1.75f),
										Quaternion.Euler(0, 0, 0),
										1));
									
									Beaver(2, i).GetComponent<Animation>().Play("blink");		
									
									Beaver(2, i).transform.Find("VisionZone").gameObject.active = false;
									
									ShowBeavers(2, i, false);
								
									// Each beaver's view ID, family and slot are sent to the other
									// peers through ClientBeaverArray, with the last argument
									// false for family 1 and true for family 2, matching the
									// ShowBeavers call that passes false for family 2.
									networkView.RPC("ClientBeaverArray", 
										RPCMode.Others, 
										Beaver(1, i).networkView.viewID, 
										1, i, false ); 
									networkView.RPC("ClientBeaverArray", 
										RPCMode.Others, 
										Beaver(2, i).networkView.viewID, 
										2, i, true ); 
									
									getName = true;
								}
								
								JobText(1);
						} //end spawn
				}
				
				else
				{
						// A named family starts its real turn: old text is cleared, the control
						// panel is shown and the job counter reset.
						GetComponent<Texter>().ClearAll();
						
						//Broadcast control panel
						BeaversMain.controlPanel = true;
						
						//Clear jobcounter
						BeaverControl.jobsDone = false;
						
						if(BeaversMain.hotseat)
						{
							JobText(BeaversMain.playerTurn);
							
							// In the opening hotseat round the opponent is lined up again in the
							// mirrored pose used at spawn, this time also enabling the colliders
							// of its two standing beavers.
							if(BeaversMain.turnCounter < 2) for (int i=0; i < 3; i++)
							{
									Beaver(Mathf.Abs(player-3), i).transform.position = oppPositions[i+(Mathf.Abs(player-3)-1)*3]; //line up
									
									//opponents mirror								
									if(i == 0) 
									{
											Beaver(Mathf.Abs(player-3), i).transform.Find("VisionZone").gameObject.active = false; //ghost
											Beaver(Mathf.Abs(player-3), i).GetComponent<Animation>().Play("outcold");					
											Beaver(Mathf.Abs(player-3), i).transform.rotation = Quaternion.Euler(0, (player-1) * 39, 0); //direction bea
									}
										
									else
									{
											Beaver(Mathf.Abs(player-3), i).transform.Find("VisionZone").gameObject.active = true; 
											Beaver(Mathf.Abs(player-3), i).GetComponent<Animation>().Play("defend");					
											Beaver(Mathf.Abs(player-3), i).transform.Find("BeavColli").gameObject.active = true; 
											Beaver(Mathf.Abs(player-3), i).transform.rotation = Quaternion.Euler(0, -90 + (player-1) * 180, 0); //direction bea
									}
							} //end	mirror
						}	//end new game hotseat
						
						//Beaver STOP
						if(BeaversMain.playerTurn == 1) BeaverControl.jobStop1 = false; else BeaverControl.jobStop2 = false;					
						// Over the network both families pick jobs every turn, each on its own side.
						if(!BeaversMain.hotseat) BeaverControl.jobStop1 = BeaverControl.jobStop2 = false;
				}
				
				//last death pressure!
				if(BeaversMain.hotseat) BeaversMain.pressure = true;
				
				//sync client			
				if(Network.isServer) networkView.RPC("UpdateClientVars", RPCMode.Others, BeaversMain.playerTurn, BeaversMain.turnCounter, BeaversMain.DropBeavers, getName, BeaversMain.gameStarted, BeaversMain.pressure, Time.time); //getNameText			
		}
	} 
	
	static GameObject Beaver(object family, int index)
	{
		// family is concatenated into the key, so 1 or 2 selects "beaverArray1" or "beaverArray2";
		// an empty slot casts to null, which is what the first-spawn check tests.
		return (GameObject)((IList)h["beaverArray"+family])[index];
	}
	
	/// <summary>
	/// The clone is stored as Instantiate returns it, and Beaver later casts it to GameObject, so
	/// only GameObject clones should be stored.
	/// </summary>
	static void SetBeaver(object family, int index, Object beaver)
	{
		((IList)h["beaverArray"+family])[index] = beaver;
	}
}
