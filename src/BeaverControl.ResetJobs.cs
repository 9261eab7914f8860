/*
 * Resets the three job slots of one player's beavers: it restores the base mesh where it differs,
 * removes the "Swarm" or acorn object tied to two job tags, then sets each job back to the first
 * job mesh and tag.
 */
using UnityEngine;

public partial class BeaverControl : MonoBehaviour {

		public void ResetJobs (int player) {
		for (int i = 0; i < 3; i++) {
			// Networked games send UnmudMesh as an RPC to every peer and use Network.Destroy so
			// removal reaches all clients, while hotseat calls and destroys locally.
			if (!BeaversMain.hotseat) {
				if (((GameObject[])h ["beaverArray" + player]) [i].GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh != beaverMesh) networkView.RPC ("UnmudMesh", RPCMode.All, player, i);
				if (((GameObject[])h ["beaverJob" + player]) [i].tag == beaverJobList[3]) Network.Destroy (((GameObject[])h ["beaverArray" + player]) [i].transform.root.Find ("Swarm").gameObject);
				if (((GameObject[])h ["beaverJob" + player]) [i].tag == beaverJobList[5] && ((GameObject[])h ["beaverArray" + player]) [i].transform.root.Find ("KOAcornPre(Clone)") != null) Network.Destroy (((GameObject[])h ["beaverArray" + player]) [i].transform.root.Find ("KOAcornPre(Clone)").gameObject);
			} else {
				if (((GameObject[])h ["beaverArray" + player]) [i].GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh != beaverMesh) UnmudMesh(player, i);
				if (((GameObject[])h ["beaverJob" + player]) [i].tag == beaverJobList[3]) Destroy (((GameObject[])h ["beaverArray" + player]) [i].transform.root.Find ("Swarm").gameObject);
				// Both paths check that the acorn still exists before destroying it.
				if (((GameObject[])h ["beaverJob" + player]) [i].tag == beaverJobList[5] && ((GameObject[])h ["beaverArray" + player]) [i].transform.root.Find ("KOAcornPre(Clone)") != null) Destroy (((GameObject[])h ["beaverArray" + player]) [i].transform.root.Find ("KOAcornPre(Clone)").gameObject);
			}
			((GameObject[])h ["beaverJob" + player]) [i].GetComponent<MeshFilter>().mesh = jobMeshes[0];
			((GameObject[])h ["beaverJob" + player]) [i].tag = beaverJobList [0];
		}
		// All three slots are reset before outBeavers becomes an empty array.
		outBeavers = new GameObject[0];
	}
}
