/*
 * Drives one player's job-assignment phase for three beavers, with per-beaver state held as lists
 * in the shared table h under keys built from a name plus the player number. On each call it hides
 * the opponent's beavers in networked play. While that player's jobStop flag is false, it also
 * clears status jobs left from the last round, freezes and lines up the beavers, and shows their
 * job icons. It then applies pending stung, mud and knocked-out markers, lets a mouse click cycle
 * a free beaver's job, and, when jobsDone is set, tallies the jobs into h and hands off to
 * AttackPositions. Hotseat play changes state locally, while networked play sends RPCs so every
 * peer applies the same change, and the private helpers at the end read and write the list entries
 * in h.
 */
using UnityEngine;
using System.Collections;
using System;

public partial class BeaverControl : MonoBehaviour {
	/// <summary>
	/// Takes player as 1 or 2, and each loop walks beaver indices 0 to 2. Tags from beaverJobList
	/// at indices 0 to 2 are the assignable jobs, and 3 to 5 are the status jobs set from
	/// stungBeavers, mudBeavers and outBeavers; each tag pairs with the jobMeshes icon at the same
	/// index.
	/// </summary>
	public virtual void BeaverJobs (int player) {
		
	
		
		// turn off beaver collider until required
		if(!BeaversMain.hotseat) {
			// Only beaver 0's collider is tested to tell whether the other player's beavers are
			// still shown; if it is on, all three of the opponent's beavers are hidden.
			if (player == 1 && HashGameObject("beaverArray2", 0).transform.Find("BeavColli").collider.enabled == true){
				for (var a=0; a<3; a++) {
					ShowBeavers(2, a, false);
				}
			}
			if (player == 2 && HashGameObject("beaverArray1", 0).transform.Find("BeavColli").collider.enabled == true){
				for (var a=0; a<3; a++) {
					ShowBeavers(1, a, false);
				}
			}
		}
		
		// This setup block ends by setting both jobStop flags, so later calls skip it until those
		// flags are cleared again.
		if (player == 1 && jobStop1 == false || player == 2 && jobStop2 == false) {
			if (jobsDone == false) {
				
				Camera.main.transform.position = new Vector3(29, -1.3F, 35.4F);
				Camera.main.transform.eulerAngles = new Vector3(15.5F, -90, 0);
				Camera.main.camera.fieldOfView = 45;
				
				// give name 
				Texter.guiCaption = true;
				Texter texter = (Texter) this.gameObject.GetComponent(typeof(Texter));
				// The caption is shifted along z by half of the surname length plus two, using
				// integer division: a length of 5 gives (5 + 2) / 2 = 3, so the caption sits at z
				// 37.1 with an offset of -3.
				texter.Caption(new Vector3(50,-6.7F,40.1F - (HashLength("surname"+player) + 2) / 2 ),(string) h["familyName"+player],new Vector3(0,0,-(HashLength("surname"+player) + 2) / 2),nameColor,0, "still");
			}
			
		// beaver job and freeze
			if (BeaversMain.turnCounter >= 1.5F || BeaversMain.score1 > 0 || BeaversMain.score2 > 0) { // skip if new round
				for (var a=0; a<3; a++) {
					// Status jobs are cleared back to forage here. A mud beaver gets the normal
					// mesh and skin back, a stung beaver loses its Swarm object, and a knocked-out
					// beaver either loses its acorn or has its counter zeroed; assignable jobs
					// from last turn keep their tag.
					if (HashGameObject("beaverJob"+player, a).tag == beaverJobList[3] || HashGameObject("beaverJob"+player, a).tag == beaverJobList[4] || HashGameObject("beaverJob"+player, a).tag == beaverJobList[5]) { // only if they are not left open
						if(BeaversMain.hotseat) {
							if (HashGameObject("beaverJob"+player, a).tag == beaverJobList[4]) {
								((SkinnedMeshRenderer) HashGameObject("beaverArray"+player, a).GetComponentInChildren(typeof(SkinnedMeshRenderer))).sharedMesh = beaverMesh;
								((SkinnedMeshRenderer) HashGameObject("beaverArray"+player, a).GetComponentInChildren(typeof(SkinnedMeshRenderer))).material = beaverSkin;
							}
						
							if (HashGameObject("beaverJob"+player, a).tag == beaverJobList[3]) {
								Destroy(HashGameObject("beaverArray"+player, a).transform.root.Find("Swarm").gameObject);
							}
						
							if (HashGameObject("beaverJob"+player, a).tag == beaverJobList[5] && HashIntAt("outCount"+player, a) >0) {
								// An outCount of 1 removes the acorn; any higher count is reset to
								// 0 instead, which ends the cycle counted in the outBeavers pass
								// below.
								if (HashIntAt("outCount"+player, a)==1) {
									Destroy(HashGameObject("beaverArray"+player, a).transform.root.Find("KOAcornPre(Clone)").gameObject);
								} else {
									SetHashIntAt("outCount"+player, a, 0);
								}
							}
						} else {
							// Networked play does the same cleanup through RPCs and
							// Network.Destroy; the mesh is restored only when it differs from
							// beaverMesh.
							if (((SkinnedMeshRenderer) HashGameObject("beaverArray"+player, a).GetComponentInChildren(typeof(SkinnedMeshRenderer))).sharedMesh != beaverMesh) networkView.RPC("UnmudMesh", RPCMode.All, player, a);
							if (HashGameObject("beaverJob"+player, a).tag == beaverJobList[3]) Network.Destroy(HashGameObject("beaverArray"+player, a).transform.root.Find("Swarm").gameObject);
							if (HashGameObject("beaverJob"+player, a).tag == beaverJobList[5] && HashIntAt("outCount"+player, a) >0) {
								if (HashIntAt("outCount"+player, a)==1) {
									Network.Destroy(HashGameObject("beaverArray"+player, a).transform.root.Find("KOAcornPre(Clone)").gameObject);
								} else {
									networkView.RPC("SetHashVarIntArray", RPCMode.All, "outCount"+player, a, 0);
								}
							}
						}
						HashGameObject("beaverJob"+player, a).tag = beaverJobList[0]; // forrage
						((MeshFilter) HashGameObject("beaverJob"+player, a).GetComponent(typeof(MeshFilter))).mesh = jobMeshes[0];
					} // end if tag not left open
					
					// Kinematic rigidbodies are not moved by physics while jobs are chosen; the
					// server also freezes player 2's beavers whichever player this is.
					HashGameObject("beaverArray"+player, a).rigidbody.isKinematic = true; // freeze active beavers
					if(Network.isServer) HashGameObject("beaverArray2", a).rigidbody.isKinematic = true; // freeze downstage beavers
					// The blink animation is replayed, and sent to the other peers, only when it is
					// not playing. While it is already playing nothing is sent, so peers are not
					// flooded with an RPC every frame.
					if(!HashGameObject("beaverArray"+player, a).animation.IsPlaying("blink")) { // blink and update clients
						HashGameObject("beaverArray"+player, a).animation.Play("blink");
						if(!BeaversMain.hotseat) networkView.RPC("BeavAnimSet", RPCMode.Others, player, a, "blink");
					}
					
					if (mudBeavers.Length >0) {
						foreach(var mb in mudBeavers) if (mb == HashGameObject("beaverArray"+player, a)) HashGameObject("beaverArray"+player, a).animation.Play("mudIdle");
					}
					if (outBeavers.Length >0) {
						// outcold plays for an entry matching this beaver, or for every entry once
						// the beaver's outCount is above 0.
						foreach(var ob in outBeavers) if (ob == HashGameObject("beaverArray"+player, a) || HashIntAt("outCount"+player, a) > 0) {
							HashGameObject("beaverArray"+player, a).animation.Play("outcold");
							if(!BeaversMain.hotseat) networkView.RPC("BeavAnimSet", RPCMode.Others, player, a, "outcold");
						}
					}
					// Beavers are lined up 1.75 apart along z: index 0 at 33.6, 1 at 35.35 and 2
					// at 37.1.
					HashGameObject("beaverArray"+player, a).transform.position  = new Vector3(20,-3.5F,33.6F + a*1.75F);
					HashGameObject("beaverArray"+player, a).transform.rotation = Quaternion.Euler(0, 0, 0);
					
					HashGameObject("beaverJob"+player, a).gameObject.active = true;
					HashGameObject("beaverArray"+player, a).transform.Find("BeavColli").gameObject.active = true; // show colliders
				}
			}
			// Both flags are set, not only this player's, and outCheck arms the knocked-out pass
			// below for a single run.
			jobStop1 = true;
			jobStop2 = true;
			outCheck = true;
		}
		
		
		// Only colliders on layer 11 are hit; the mask 1 << 11 is 2048.
		var layerMask = 1 << 11; // click detection
		RaycastHit hit;
        var ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		
		for (var a=0; a<3; a++) {
			// Icons get their base colour on each call: forage shows badGather once
			// WoodCardDeck.deckcut passes 48. The hover code below may then override it.
			if (HashGameObject("beaverJob"+player, a).tag == beaverJobList[0] && WoodCardDeck.deckcut > 48) {
				HashGameObject("beaverJob"+player, a).renderer.material.color = badGather;
			} else {
				HashGameObject("beaverJob"+player, a).renderer.material.color = jobDefault;
			}
		}
			
		
		/// glitch mesh / animations 

		
		if (stungBeavers.Length >0) {
			for(var a=0; a<3; a++) {
				// A stung beaver takes status tag 3 and its icon, and then its entry leaves
				// stungBeavers. In hotseat play the array is rebuilt locally; in networked play
				// the UnstingMesh RPC is sent with the list index b.
				foreach (var sb in stungBeavers) if (sb == HashGameObject("beaverArray"+player, a)) {
					HashGameObject("beaverJob"+player, a).tag = beaverJobList[3]; // shot!
					((MeshFilter) HashGameObject("beaverJob"+player, a).GetComponent(typeof(MeshFilter))).mesh = jobMeshes[3];
					for (var b=0; b<stungBeavers.Length; b++) if (sb==stungBeavers[b]) {
						if (BeaversMain.hotseat) {
							var list1 = new UnityScript.Lang.Array(stungBeavers);
							list1.RemoveAt(b);
							stungBeavers = (GameObject[]) list1.ToBuiltin(typeof(GameObject));
						} else {
							networkView.RPC("UnstingMesh", RPCMode.All, player, a, b);
						}
					}
				}
			}
		}
		
		
		
		if (mudBeavers.Length >0) { 
			for(var a=0; a<3; a++) {
				// Mud beavers take tag 4 and are removed from mudBeavers locally in both modes; no
				// RPC is sent for this list.
				foreach (var mb in mudBeavers) if (mb == HashGameObject("beaverArray"+player, a)) {
					HashGameObject("beaverJob"+player, a).tag = beaverJobList[4]; // attacked!
					((MeshFilter) HashGameObject("beaverJob"+player, a).GetComponent(typeof(MeshFilter))).mesh = jobMeshes[4];
					
					for (var b=0; b<mudBeavers.Length; b++) if (mb == mudBeavers[b]) {
						var list2 = new UnityScript.Lang.Array(mudBeavers);
						list2.RemoveAt(b);
						BeaversMain.DebugLog("mudarray length " + list2.length);
						mudBeavers = (GameObject[]) list2.ToBuiltin(typeof(GameObject));
					}
				}
			}
		}
		
		
		
		
		// This pass runs once after each setup pass, because outCheck is cleared at its end.
		if (outBeavers.Length >0 && outCheck) { 
			for(var a=0; a<3; a++) {
				foreach (var ob in outBeavers) if (ob == HashGameObject("beaverArray"+player, a)) {
					if (HashGameObject("beaverJob"+player, a).tag != beaverJobList[5]) { // only if not already a out beaver
						// The acorn is moved only when the tag first becomes 5. In hotseat play it
						// is not moved while no score exists and turnCounter is at most 2.
						if (BeaversMain.score1 > 0 || BeaversMain.score2 > 0 || BeaversMain.turnCounter > 2 || !BeaversMain.hotseat) { // skip first turn but set it
							var acorn = HashGameObject("beaverArray"+player, a).transform.root.Find("KOAcornPre(Clone)").transform;
							acorn.position = acorn.position + new Vector3(1, -2, 0.7F);
						}
						HashGameObject("beaverJob"+player, a).tag = beaverJobList[5]; // knocked out!
					}
				
					((MeshFilter) HashGameObject("beaverJob"+player, a).GetComponent(typeof(MeshFilter))).mesh = jobMeshes[5]; // change meshes to ball icon

					// outCount sets how long a beaver stays out. At 0 the entry stays in
					// outBeavers and the count becomes 1; on a later pass, a count above 0 removes
					// the entry and the count rises again. The setup block then destroys the acorn
					// at count 1 and resets higher counts to 0.
					for (var b=0; b<outBeavers.Length; b++) if (ob == outBeavers[b] && HashIntAt("outCount"+player, a) > 0) { 
						if (BeaversMain.hotseat) { // now remove hat from beaver
							var list3 = new UnityScript.Lang.Array(outBeavers);
							list3.RemoveAt(b);
							BeaversMain.DebugLog("outarray length " + list3.length);
							outBeavers = (GameObject[]) list3.ToBuiltin(typeof(GameObject));
						} else {
							// Every peer removes the same entry, by its list index b.
							networkView.RPC("UnOutBeav", RPCMode.All, player, b);
						}
					}
					
					SetHashIntAt("outCount"+player, a, HashIntAt("outCount"+player, a) + 1);
					
				}
			}
			outCheck = false;
		}
		
		// select working beaver

		if (Physics.Raycast(ray, out hit, 100, layerMask)) {
			// beavRollover records that the cursor was over a beaver, so the colours are restored
			// once when it leaves.
			beavRollover = true;
		    for(var a=0; a<3; a++) {
		       if(hit.collider == HashGameObject("beaverArray"+player, a).transform.Find("BeavColli").collider) {
		       	// Only beavers with an assignable job react to clicks. A left click cycles forage,
		       	// shot, defend and back to forage, changing the tag and the icon together.
		       	if (HashGameObject("beaverJob"+player, a).tag != beaverJobList[3] && HashGameObject("beaverJob"+player, a).tag != beaverJobList[4] && HashGameObject("beaverJob"+player, a).tag != beaverJobList[5]) {
		        	HashGameObject("beaverJob"+player, a).renderer.material.color = jobHighlight;
		         	if(Input.GetMouseButtonDown(0)) {
			       		var beavJob = HashGameObject("beaverJob"+player, a).tag;
						if(beavJob == beaverJobList[0] ) { // forage = shot
							((MeshFilter) HashGameObject("beaverJob"+player, a).GetComponent(typeof(MeshFilter))).mesh = jobMeshes[1];
							HashGameObject("beaverJob"+player, a).tag = beaverJobList[1]; // shot
						} else if (beavJob == beaverJobList[1] ) { // shot = defend
							((MeshFilter) HashGameObject("beaverJob"+player, a).GetComponent(typeof(MeshFilter))).mesh = jobMeshes[2];
							HashGameObject("beaverJob"+player, a).tag = beaverJobList[2]; // defend
						} else if (beavJob == beaverJobList[2] ) { // defend = forage
							((MeshFilter) HashGameObject("beaverJob"+player, a).GetComponent(typeof(MeshFilter))).mesh = jobMeshes[0];
							HashGameObject("beaverJob"+player, a).tag = beaverJobList[0]; // forrage
						}
					}
				} else { // or make everything red
					// A status beaver under the cursor is tinted red instead, and a mud beaver
					// plays its wipe animation at 1.5 times speed.
					HashGameObject("beaverJob"+player, a).renderer.material.color = new Color(1,0.3F,0.3F,1);
					if(HashGameObject("beaverJob"+player, a).tag == beaverJobList[4]) { //  hit beaver
						HashGameObject("beaverArray"+player, a).animation.Play("wipe");
						HashGameObject("beaverArray"+player, a).animation["wipe"].speed = 1.5F;
					}
				}
		       } else if (WoodCardDeck.deckcut > 48 && HashGameObject("beaverJob"+player, a).tag == beaverJobList[0]) {
				HashGameObject("beaverJob"+player, a).renderer.material.color = badGather;
		       } else {
				HashGameObject("beaverJob"+player, a).renderer.material.color = jobDefault;
		       }
		    }
		} else {
			// Colours are restored once when the cursor leaves, and beavRollover is cleared.
			if(beavRollover) {
				for(var a=0; a<3; a++) {
					
					if ( WoodCardDeck.deckcut > 48 && HashGameObject("beaverJob"+player, a).tag == beaverJobList[0]) {
						HashGameObject("beaverJob"+player, a).renderer.material.color = badGather;
					} else {
						HashGameObject("beaverJob"+player, a).renderer.material.color = jobDefault;
					}
				}
				beavRollover = false;
			}
		}
		
		
		
		// freeze beavers and show report
		
		 
		if (jobsDone) {
			for(var a=0; a<3; a++) {
				// Totals in h are added to rather than reset, so they build up on each pass
				// through here; a shot job also raises BeaversMain.shotCount.
				if (HashGameObject("beaverJob"+player, a).tag == beaverJobList[0]) h["forrageTotal"+player] = HashInt("forrageTotal"+player) + 1;
				if (HashGameObject("beaverJob"+player, a).tag == beaverJobList[1]) { h["shotTotal"+player] = HashInt("shotTotal"+player) + 1; BeaversMain.shotCount = BeaversMain.shotCount + 1;}
				if (HashGameObject("beaverJob"+player, a).tag == beaverJobList[2]) h["defendTotal"+player] = HashInt("defendTotal"+player) + 1;
				HashGameObject("beaverJob"+player, a).gameObject.active = false; // hide icon
				
				if (!BeaversMain.hotseat) {
					networkView.RPC("SetHashVarTag", RPCMode.Others, "beaverJob"+player, a, HashGameObject("beaverJob"+player, a).tag);
					BeaversMain.DebugLog("player " + player + " job " + a + " " + HashGameObject("beaverJob"+player, a).tag);
				}
				
			}
			if (BeaversMain.hotseat) {
				AttackPositions(BeaversMain.playerTurn);
				// jobCount packs the three totals as a Vector3 of forage, shot and defend counts.
				h["jobCount"+player] = new Vector3(HashInt("forrageTotal"+player), HashInt("shotTotal"+player), HashInt("defendTotal"+player));
			} else {
				// The server runs AttackPositions for player 1 and sends the other peers a new
				// deckcut equal to the current one plus this player's forage total; a client runs
				// AttackPositions for player 2.
				if(Network.isServer) {
					AttackPositions(1);
					networkView.RPC("SetDeckcut", RPCMode.Others, HashInt("forrageTotal"+player) + WoodCardDeck.deckcut);
				} else {
					AttackPositions(2);
				}
				h["jobCount"+player] = new Vector3(HashInt("forrageTotal"+player), HashInt("shotTotal"+player), HashInt("defendTotal"+player));
				networkView.RPC("SetHashVarV3", RPCMode.All, "jobCount"+player, h["jobCount"+player]);
				
				// unfreeze all beavers next turn
				if(BeaversMain.turnCounter < 3) for (var a=0; a<3; a++) networkView.RPC("ShowBeavers", RPCMode.Others, player, a, true);
			}
			firstRnd = true;
		} // end jobs done
		
				
		// player 1 jobs done switch
		if (player == 1) { 
			jobStop1 = true; 
		} else { 
			jobStop2 = true; 
		}
	} // end beaverJobs

	private GameObject HashGameObject (string key, int index) {
		// Each value in h under key is a list whose entries are either a GameObject or a
		// Component; for a Component its GameObject is returned, and any other entry type throws
		// an invalid cast.
		object item = ((IList) h[key])[index];
		if (item is GameObject) return (GameObject) item;
		return ((Component) item).gameObject;
	}

	private int HashInt (string key) {
		// Convert.ToInt32 accepts any boxed numeric value and returns 0 for null.
		return Convert.ToInt32(h[key]);
	}

	private int HashIntAt (string key, int index) {
		// Same conversion as HashInt, applied to one entry of the list stored under key.
		return Convert.ToInt32(((IList) h[key])[index]);
	}

	/// <summary>
	/// Writes into the stored list in place, so later reads of h[key] see the new value.
	/// </summary>
	private void SetHashIntAt (string key, int index, int value) {
		((IList) h[key])[index] = value;
	}

	private int HashLength (string key) {
		// A string gives its character count and a collection its element count; a null value
		// throws.
		object value = h[key];
		string text = value as string;
		if (text != null) return text.Length;
		return ((ICollection) value).Count;
	}
}
