/*
 * Moves one player's three beavers into fixed attack spots and clears their status effects.
 * AttackPositions walks the three slots of h["beaverArray" + player], makes each beaver kinematic,
 * turns it to face its side, and picks a preset position from the tag of the entry at the same
 * index in h["beaverJob" + player]. The placed position and rotation are then sent to peers when
 * running as a networked client. The RPC methods restore one beaver's mesh or drop one entry from
 * stungBeavers or outBeavers. UnstingUnmud resets all three beavers at once, empties the effect
 * arrays and zeroes the out counters.
 */
using UnityEngine;
using System.Collections;

public partial class BeaverControl : MonoBehaviour {

    public virtual void AttackPositions(int player) {
		bool setKine = true;
		int count = 0;
		int count2 = 0;
		// Index a pairs each beaver with its job entry, so both lists need at least three entries.
		for (var a = 0; a < 3; a++) {
            ((GameObject)((IList)h["beaverArray" + player])[a]).rigidbody.isKinematic = setKine;
			if (player == 1) {
				// Player 1 faces +90 degrees around Y; any other player number faces -90.
				Quaternion rotation = Quaternion.Euler(0, 90, 0);
                ((GameObject)((IList)h["beaverArray" + player])[a]).transform.rotation = rotation;
			} else {
				Quaternion rotation2 = Quaternion.Euler(0, -90, 0);
                ((GameObject)((IList)h["beaverArray" + player])[a]).transform.rotation = rotation2;
			}	
			// Tags 1, 3, 4 and 5 of beaverJobList share three spots, filled in slot order by
			// count. For example, if slots 0 and 2 match, slot 0 takes spot 0 and slot 2 takes
			// spot 1.
			if (((GameObject)((IList)h["beaverJob" + player])[a]).tag == beaverJobList[1] || ((GameObject)((IList)h["beaverJob" + player])[a]).tag == beaverJobList[3] 
				|| ((GameObject)((IList)h["beaverJob" + player])[a]).tag == beaverJobList[4] || ((GameObject)((IList)h["beaverJob" + player])[a]).tag == beaverJobList[5]) {
				if (player == 1) {
					if (count == 0) {
						Vector3 setPos = new Vector3(-0.281f, -7.028f, 50.19f);
                        ((GameObject)((IList)h["beaverArray" + player])[a]).transform.position = setPos;
                        
                        // Only the first beaver of this group gets its "BeavColli" child disabled.
                        // In hotseat this is done locally; otherwise the BeavColli2Server RPC with
                        // RPCMode.All disables it on every peer.
                        if (BeaversMain.hotseat) {
                            ((GameObject)((IList)h["beaverArray" + player])[a]).transform.Find("BeavColli").gameObject.active = false;
                        } else {
                            this.networkView.RPC("BeavColli2Server", RPCMode.All, player, a, false);
                        }
					}
					if (count == 1) {
						Vector3 setPos = new Vector3(3.335f, -9.048f, 50.238f);
                        ((GameObject)((IList)h["beaverArray" + player])[a]).transform.position = setPos;
					}
					if (count == 2) {
						Vector3 setPos = new Vector3(0.2675f, -4.38f, 51.412f);
                        ((GameObject)((IList)h["beaverArray" + player])[a]).transform.position = setPos;
					}
				} else { // player 2
					// Player 2 reuses player 1's x and y values but sits near z 18 instead of 50.
					if (count == 0) {
						Vector3 setPos = new Vector3(-0.281f, -7.028f, 18.4f);
                        ((GameObject)((IList)h["beaverArray" + player])[a]).transform.position = setPos;
						if (BeaversMain.hotseat) {
                            ((GameObject)((IList)h["beaverArray" + player])[a]).transform.Find("BeavColli").gameObject.active = false;
						} else {
                            this.networkView.RPC("BeavColli2Server", RPCMode.All, player, a, false);
						}
                    } 
					if (count == 1) {
						Vector3 setPos = new Vector3(3.335f, -9.048f, 18.4f);
                        ((GameObject)((IList)h["beaverArray" + player])[a]).transform.position = setPos;
					}
					if (count == 2) {
						Vector3 setPos = new Vector3(0.2675f, -4.38f, 17.2f);
                        ((GameObject)((IList)h["beaverArray" + player])[a]).transform.position = setPos;
					}
				}
				count++;
			}
			
			// Tag 0 has its own counter, count2, so its three spots fill independently of the
			// group above. A beaver matching neither group keeps its position but is still rotated
			// and made kinematic.
			if (((GameObject)((IList)h["beaverJob" + player])[a]).tag == beaverJobList[0]) {
				if (player == 1) {
					if (count2 == 0) {
						Vector3 setPos = new Vector3(-10.033f, -7.015f, 46.73f);
                        ((GameObject)((IList)h["beaverArray" + player])[a]).transform.position = setPos;
					}
					if (count2 == 1) {
						Vector3 setPos = new Vector3(-16.654f, -6.935f, 41.01f);
                        ((GameObject)((IList)h["beaverArray" + player])[a]).transform.position = setPos;
					}
					if (count2 == 2) {
						Vector3 setPos = new Vector3(-18.263f, -7.218f, 37.528f);
                        ((GameObject)((IList)h["beaverArray" + player])[a]).transform.position = setPos;
					}
				} else { // player 2
					if (count2 == 0) {
						Vector3 setPos = new Vector3(-12.0f, -7.015f, 23.8f);
                        ((GameObject)((IList)h["beaverArray" + player])[a]).transform.position = setPos;
					}
					if (count2 == 1) {
						Vector3 setPos = new Vector3(-15.85f, -8.33f, 27.03f);
                        ((GameObject)((IList)h["beaverArray" + player])[a]).transform.position = setPos;
					}
					if (count2 == 2) {
						Vector3 setPos = new Vector3(-10.0f, -12.98f, 31.21f);
                        ((GameObject)((IList)h["beaverArray" + player])[a]).transform.position = setPos;
					}
				}
				count2++;
			}
            // This runs after both placement checks, so peers receive the final position and
            // rotation keyed by slot a.
            if (!Network.isServer && !BeaversMain.hotseat) {
                this.networkView.RPC("BeavPos2Server", RPCMode.Others, ((GameObject)((IList)h["beaverArray" + player])[a]).transform.position, a);
                this.networkView.RPC("BeavRot2Server", RPCMode.Others, ((GameObject)((IList)h["beaverArray" + player])[a]).transform.rotation, a);
            }
		}
	}

    [RPC]
    public virtual void UnmudMesh(int player, int index) {
		((GameObject)((IList)h["beaverArray" + player])[index]).GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh = beaverMesh;
        ((GameObject)((IList)h["beaverArray" + player])[index]).GetComponentInChildren<SkinnedMeshRenderer>().material = beaverSkin;
	}

    [RPC]
    public virtual void UnstingMesh(int player, int index, int arrayIndex) {
        // Round-tripping through UnityScript's Array builds a new GameObject[] without the element
        // at arrayIndex, which must be in range.
        var tempList = new UnityScript.Lang.Array(stungBeavers);
        tempList.RemoveAt(arrayIndex);
        stungBeavers = tempList.ToBuiltin(typeof(GameObject)) as GameObject[];
    }

    [RPC]
    public virtual void UnOutBeav(int player, int index) {
        // Here index selects the outBeavers entry to remove, not a beaver slot.
        var tempList = new UnityScript.Lang.Array(outBeavers);
        tempList.RemoveAt(index);
        outBeavers = tempList.ToBuiltin(typeof(GameObject)) as GameObject[];
    }

    public virtual void UnstingUnmud(int player) {
		for (var a = 0; a < 3; a++) {
			// Only beavers whose shared mesh differs from beaverMesh get their mesh and skin
			// restored.
			if (((GameObject)((IList)h["beaverArray" + player])[a]).GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh != beaverMesh) {
				((GameObject)((IList)h["beaverArray" + player])[a]).GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh = beaverMesh; 
                ((GameObject)((IList)h["beaverArray" + player])[a]).GetComponentInChildren<SkinnedMeshRenderer>().material = beaverSkin;
			}
			
			// Children of the root transform are scanned, not just the beaver's own children, and
			// swarm and acorn effect objects found there are destroyed.
			foreach (Transform child in ((GameObject)((IList)h["beaverArray" + player])[a]).transform.root) {
				
				if (child.name == "Swarm") {
					Destroy(child.gameObject);
				}
				if (child.name == "KOAcornPre(Clone)") {
					Destroy(child.gameObject);
				}
			}
		}
        // These become empty arrays rather than null, so later length checks and loops still work.
        stungBeavers = new GameObject[0];
		mudBeavers = new GameObject[0];
		outBeavers = new GameObject[0];
		
		// Both counters are reset together and must hold at least five entries.
		for (var a = 0; a < 5; a++) {
            ((IList)h["outCount1"])[a] = 0;
            ((IList)h["outCount2"])[a] = 0;
		}
	}
	
	public virtual void OnMouseOver() {}

}
