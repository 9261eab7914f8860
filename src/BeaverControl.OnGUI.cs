/*
 * Runs the turn-phase screens each GUI pass, driven by shared static flags and values held in h
 * under keys built from a base name plus a player number. A name-entry box shows while getName is
 * set, and saving it opens the jobs panel. That panel's Done button starts a defence round, an
 * attack round or a ready signal. Each Done clears its own flag and sets the next, ending in the
 * woodshop. Hotseat play acts on BeaversMain.playerTurn; networked play uses player 1 on the
 * server and 2 on the client and reports progress by RPC. Defend eases the first beaver toward a
 * bomb position.
 */
#pragma warning disable 219
#pragma warning disable 168
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public partial class BeaverControl : MonoBehaviour {

	/// <summary>
	/// Unity can call this several times per frame for layout, input and repaint events, and
	/// GUI.Button reports true only on the pass that handles the click, so every state change below
	/// happens once per click rather than once per frame.
	/// </summary>
	public virtual void OnGUI() {
		GUI.skin = customSkin;
		if (BeaverControl.getName == true) {
			// The group is placed from the bottom of the screen: on a 1024x768 screen its corner
			// is (376, 468). Controls inside use coordinates relative to this corner.
			GUI.BeginGroup(new Rect(Screen.width / 2 - 136, Screen.height - 300, 300, 300), string.Empty, (GUIStyle)"IntroStump");
			if (BeaversMain.hotseat == true) {
				// The key is the base name joined to the turn number, so player 2 edits
				// h["familyName2"]. The field allows at most 10 characters and is written back
				// every pass so the typed text persists.
				h[RuntimeServices.op_Addition("familyName", BeaversMain.playerTurn)] = GUI.TextField(new Rect(62, 100, 120, 30), (string)h[RuntimeServices.op_Addition("familyName", BeaversMain.playerTurn)], 10);
				if (GUI.Button(new Rect(181, 100, 42, 30), string.Empty, (GUIStyle)"SaveBtn")) {
					((Texter)gameObject.GetComponent("Texter")).ClearAll();
					// surname and shortFam are taken from the raw typed name, so they must be set
					// before the next step rewrites familyName.
					h[RuntimeServices.op_Addition("surname", BeaversMain.playerTurn)] = RuntimeServices.Invoke(h[RuntimeServices.op_Addition("familyName", BeaversMain.playerTurn)], "ToCharArray", new object[]{});
					// For a typed name "oak" this stores "OAK's".
					h[RuntimeServices.op_Addition("shortFam", BeaversMain.playerTurn)] = RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.Invoke(h[RuntimeServices.op_Addition("familyName", BeaversMain.playerTurn)], "ToUpper", new object[]{}), "'s");
					// The same input becomes "the^OAK's", replacing the typed text in place.
					h[RuntimeServices.op_Addition("familyName", BeaversMain.playerTurn)] = RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", "the^", RuntimeServices.Invoke(h[RuntimeServices.op_Addition("familyName", BeaversMain.playerTurn)], "ToUpper", new object[]{})), "'s");
					BeaverControl.getName = false;
					BeaversMain.controlPanel = true;
					BeaverControl.jobsDone = false;
					// Only the hotseat path calls JobText here; the networked path goes straight
					// on after the RPC.
					JobText(BeaversMain.playerTurn);
					if (BeaversMain.playerTurn == 1)
						BeaverControl.jobStop1 = false;
					else
						BeaverControl.jobStop2 = false;
				}
			}
			else {
				// The server edits player 1's name and a client edits player 2's, matching the
				// numbers sent in the RPC below.
				if (Network.isServer) {
					h["familyName1"] = GUI.TextField(new Rect(62, 100, 120, 30), (string)h["familyName1"], 10);
				}
				else {
					h["familyName2"] = GUI.TextField(new Rect(62, 100, 120, 30), (string)h["familyName2"], 10);
				}
				if (GUI.Button(new Rect(181, 100, 42, 30), string.Empty, (GUIStyle)"SaveBtn")) {
					((Texter)gameObject.GetComponent("Texter")).ClearAll();
					// RPCMode.All also runs SetNames on the sender, so every copy, including this
					// one, gets the name under the same player number.
					if (Network.isServer)
						networkView.RPC("SetNames", RPCMode.All, new object[]{1, h["familyName1"]});
					else
						networkView.RPC("SetNames", RPCMode.All, new object[]{2, h["familyName2"]});
					BeaverControl.getName = false;
					BeaversMain.controlPanel = true;
					BeaverControl.jobsDone = false;
					if (Network.isServer)
						BeaverControl.jobStop1 = false;
					else
						BeaverControl.jobStop2 = false;
				}
			}
			GUI.EndGroup();
		}
		// The jobs panel stays up until its Done is pressed, after which jobsDone keeps it hidden.
		if (BeaverControl.jobsDone == false && BeaversMain.controlPanel == true) {
			// The area is 159 pixels wide and sits against the right edge, 128 pixels up from the
			// bottom.
			GUILayout.BeginArea(new Rect(Screen.width - 159, Screen.height - 128, 159, 134));
			// Input.mousePosition counts y from the bottom of the screen, so this rect at y 0
			// covers the same bottom-right corner as the GUI area above.
			if (new Rect(Screen.width - 159, 0, 159, 134).Contains(Input.mousePosition) == true && Input.GetMouseButtonDown(0) == true)
				((BeaverGUI)gameObject.GetComponent("BeaverGUI")).WoodSound(1);
			if (GUILayout.Button("Done", buttonName[buttonStyle])) {
				BeaverControl.jobsDone = true;
				((Texter)gameObject.GetComponent("Texter")).ClearGUIText();
				// Each branch marks shotBoxArray slots 0 to shotTotal-1 as true. With shotTotal 3
				// that is slots 0, 1 and 2. The values in h are untyped, so the comparison goes
				// through the runtime operator.
				int i = 0;
				if (BeaversMain.hotseat == true) {
					for (i = 0; RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", i, h[RuntimeServices.op_Addition("shotTotal", BeaversMain.playerTurn)])); i++) {
						BeaversMain.shotBoxArray[i] = true;
					}
					BeaverJobs(BeaversMain.playerTurn);
				}
				else if (Network.isServer) {
					for (i = 0; RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", i, h["shotTotal1"])); i++) {
						BeaversMain.shotBoxArray[i] = true;
					}
					BeaverJobs(1);
				}
				else {
					for (i = 0; RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", i, h["shotTotal2"])); i++) {
						BeaversMain.shotBoxArray[i] = true;
					}
					BeaverJobs(2);
				}
				// The opponent is the other player: turn 1 gives 2, and any other turn gives 1.
				int opponent = 1;
				if (BeaversMain.playerTurn == 1)
					opponent = 2;
				// Each side has three beavers, indexed 0 to 2 in beaverArray and beaverJob.
				for (i = 0; i < 3; i++) {
					if (BeaversMain.hotseat == false) {
						// In networked play this hides the VisionZone child of each of the current
						// player's beavers. PropagateValueTypeChanges then writes the changed
						// gameObject back through the chain of untyped lookups.
						object zone = UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(h[RuntimeServices.op_Addition("beaverArray", BeaversMain.playerTurn)], string.Empty, new object[]{i}), "transform"), "Find", new object[]{"VisionZone"}, typeof(MonoBehaviour));
						object zoneObject = UnityRuntimeServices.GetProperty(zone, "gameObject");
						RuntimeServices.SetProperty(zoneObject, "active", false);
						UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[]{new UnityRuntimeServices.MemberValueTypeChange(zone, "gameObject", zoneObject)});
						// The opponent's beaverJob entry must exist before it is indexed. The zone
						// is switched on through BeavVis2Server for every client instead of
						// locally.
						if (RuntimeServices.ToBool(h[RuntimeServices.op_Addition("beaverJob", opponent)])) {
							if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(h[RuntimeServices.op_Addition("beaverJob", opponent)], string.Empty, new object[]{i}), "tag"), BeaverControl.beaverJobList[2])) {
								BeaversMain.DebugLog(RuntimeServices.op_Addition("Active Vision zone on ", opponent));
								networkView.RPC("BeavVis2Server", RPCMode.All, new object[]{opponent, i, true});
							}
						}
					}
					else {
						// In hotseat play both sides share one screen, so the current player's
						// zones are hidden and the opponent's matching zones are shown directly,
						// with no RPC.
						object ownZone = UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(h[RuntimeServices.op_Addition("beaverArray", BeaversMain.playerTurn)], string.Empty, new object[]{i}), "transform"), "Find", new object[]{"VisionZone"}, typeof(MonoBehaviour));
						object ownZoneObject = UnityRuntimeServices.GetProperty(ownZone, "gameObject");
						RuntimeServices.SetProperty(ownZoneObject, "active", false);
						UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[]{new UnityRuntimeServices.MemberValueTypeChange(ownZone, "gameObject", ownZoneObject)});
						if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(h[RuntimeServices.op_Addition("beaverJob", opponent)], string.Empty, new object[]{i}), "tag"), BeaverControl.beaverJobList[2])) {
							object opponentZone = UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(h[RuntimeServices.op_Addition("beaverArray", opponent)], string.Empty, new object[]{i}), "transform"), "Find", new object[]{"VisionZone"}, typeof(MonoBehaviour));
							object opponentZoneObject = UnityRuntimeServices.GetProperty(opponentZone, "gameObject");
							RuntimeServices.SetProperty(opponentZoneObject, "active", true);
							UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[]{new UnityRuntimeServices.MemberValueTypeChange(opponentZone, "gameObject", opponentZoneObject)});
						}
					}
				}
				// The defender count is read through netPlayer, not playerTurn. Any defenders send
				// the game into a defence round first.
				if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", h[RuntimeServices.op_Addition("defendTotal", netPlayer)], 0))) {
					// The caption's depth is 48 - (turn - 1) * 27, so turn 1 gives 48 and turn 2
					// gives 21, the same values the server and client branches use.
					if (BeaversMain.hotseat == true) {
						if (BeaversMain.playerTurn == 1) {
							UnityEngine.Camera.main.transform.position = new Vector3(0, -2, 25);
							UnityEngine.Camera.main.transform.eulerAngles = new Vector3(25, 0, 0);
							UnityEngine.Camera.main.camera.fieldOfView = 45;
						}
						else {
							UnityEngine.Camera.main.transform.position = new Vector3(0, -2, 45);
							UnityEngine.Camera.main.transform.eulerAngles = new Vector3(25, 180, 0);
							UnityEngine.Camera.main.camera.fieldOfView = 45;
						}
						((Texter)gameObject.GetComponent("Texter")).Caption(new Vector3(6, -5, (48 - ((BeaversMain.playerTurn - 1) * 27))), "place^defenders", new Vector3(0, 0, 0), defendColor, 2, "still");
					}
					else if (Network.isServer) {
						UnityEngine.Camera.main.transform.position = new Vector3(0, -2, 25);
						UnityEngine.Camera.main.transform.eulerAngles = new Vector3(25, 0, 0);
						UnityEngine.Camera.main.camera.fieldOfView = 45;
						((Texter)gameObject.GetComponent("Texter")).Caption(new Vector3(6, -5, 48), "place^defenders", new Vector3(0, 0, 0), defendColor, 2, "still");
					}
					else {
						UnityEngine.Camera.main.transform.position = new Vector3(0, -2, 45);
						UnityEngine.Camera.main.transform.eulerAngles = new Vector3(25, 180, 0);
						UnityEngine.Camera.main.camera.fieldOfView = 45;
						((Texter)gameObject.GetComponent("Texter")).Caption(new Vector3(6, -5, 21), "place^defenders", new Vector3(0, 0, 0), defendColor, 2, "still");
					}
					// Setting defenceRound here makes the defence panel below draw in this same
					// pass, because it is checked later in the method.
					BeaverControl.defenceRound = true;
					dp = 0;
				}
				else if (BeaversMain.hotseat == true) {
					netPlayer = BeaversMain.playerTurn;
					if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", h[RuntimeServices.op_Addition("shotTotal", BeaversMain.playerTurn)], 0))) {
						if (BeaversMain.playerTurn == 1) {
							UnityEngine.Camera.main.transform.position = new Vector3(14.8F, 3.9F, 56);
							UnityEngine.Camera.main.transform.eulerAngles = new Vector3(28, -150, 0);
							UnityEngine.Camera.main.camera.fieldOfView = 45;
						}
						else {
							UnityEngine.Camera.main.transform.position = new Vector3(8.768896F, 4, 10);
							UnityEngine.Camera.main.transform.eulerAngles = new Vector3(25, -18, 0);
							UnityEngine.Camera.main.camera.fieldOfView = 45;
						}
						BeaverControl.defenceRound = false;
						BeaverControl.attackRound = true;
					}
					else {
						BeaverControl.defenceRound = false;
						BeaverControl.attackRound = true;
						// With no shots, autoPress lets the attack panel's Done fire on its own on
						// the next pass.
						h[RuntimeServices.op_Addition("autoPress", BeaversMain.playerTurn)] = true;
					}
				}
				else {
					// Networked play with no defenders does not start the attack round here. It
					// only sends phaseReady set to 1 for this side to every peer.
					if (Network.isServer) {
						networkView.RPC("SetHashVarInt", RPCMode.All, new object[]{"phaseReady1", 1});
						UnityEngine.Camera.main.transform.position = new Vector3(14.8F, 3.9F, 56);
						UnityEngine.Camera.main.transform.eulerAngles = new Vector3(28, -150, 0);
						UnityEngine.Camera.main.camera.fieldOfView = 45;
						if (RuntimeServices.EqualityOperator(h["shotTotal1"], 0))
							h["autoPress1"] = true;
					}
					else {
						networkView.RPC("SetHashVarInt", RPCMode.All, new object[]{"phaseReady2", 1});
						UnityEngine.Camera.main.transform.position = new Vector3(8.768896F, 4, 10);
						UnityEngine.Camera.main.transform.eulerAngles = new Vector3(25, -18, 0);
						UnityEngine.Camera.main.camera.fieldOfView = 45;
						if (RuntimeServices.EqualityOperator(h["shotTotal2"], 0))
							h["autoPress2"] = true;
					}
					BeaverControl.defenceRound = false;
				}
			}
			GUILayout.EndArea();
		}
		// The defence panel is the second step. Its Done ends the defence round and moves on to
		// attacking or to a ready signal.
		if (BeaverControl.defenceRound == true) {
			GUILayout.BeginArea(new Rect(Screen.width - 159, Screen.height - 128, 159, 134));
			if (new Rect(Screen.width - 159, 0, 159, 134).Contains(Input.mousePosition) == true && Input.GetMouseButtonDown(0) == true)
				((BeaverGUI)gameObject.GetComponent("BeaverGUI")).WoodSound(1);
			if (GUILayout.Button("Done", buttonName[buttonStyle])) {
				if (BeaversMain.hotseat == true) {
					// netPlayer must match the turn before attackRound is set, since the aiming
					// and end-of-attack checks read shotTotal through it.
					netPlayer = BeaversMain.playerTurn;
					if (BeaversMain.playerTurn == 1) {
						UnityEngine.Camera.main.transform.position = new Vector3(14.8F, 3.9F, 56);
						UnityEngine.Camera.main.transform.eulerAngles = new Vector3(28, -150, 0);
						UnityEngine.Camera.main.camera.fieldOfView = 45;
					}
					else {
						UnityEngine.Camera.main.transform.position = new Vector3(8.768896F, 4, 10);
						UnityEngine.Camera.main.transform.eulerAngles = new Vector3(25, -24, 0);
						UnityEngine.Camera.main.camera.fieldOfView = 45;
					}
					BeaverControl.attackRound = true;
					if (RuntimeServices.EqualityOperator(h[RuntimeServices.op_Addition("shotTotal", BeaversMain.playerTurn)], 0))
						h[RuntimeServices.op_Addition("autoPress", BeaversMain.playerTurn)] = true;
					// Each matching beaver overwrites defenderTargetX, so the highest index wins.
					// If beavers 0 and 2 both match, beaver 2's x is kept.
					for (int i = 0; i < 3; i++) {
						if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(h[RuntimeServices.op_Addition("beaverJob", netPlayer)], string.Empty, new object[]{i}), "tag"), BeaverControl.beaverJobList[2]))
							BeaverAI.defenderTargetX = RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(h[RuntimeServices.op_Addition("beaverArray", netPlayer)], string.Empty, new object[]{i}), "transform"), "position"), "x"));
					}
				}
				else if (Network.isServer) {
					UnityEngine.Camera.main.transform.position = new Vector3(14.8F, 3.9F, 56);
					UnityEngine.Camera.main.transform.eulerAngles = new Vector3(28, -150, 0);
					UnityEngine.Camera.main.camera.fieldOfView = 45;
					networkView.RPC("SetHashVarInt", RPCMode.All, new object[]{"phaseReady1", 1});
					if (RuntimeServices.EqualityOperator(h["shotTotal1"], 0))
						h["autoPress1"] = true;
				}
				else {
					UnityEngine.Camera.main.transform.position = new Vector3(8.768896F, 4, 10);
					UnityEngine.Camera.main.transform.eulerAngles = new Vector3(25, -24, 0);
					UnityEngine.Camera.main.camera.fieldOfView = 45;
					networkView.RPC("SetHashVarInt", RPCMode.All, new object[]{"phaseReady2", 1});
					if (RuntimeServices.EqualityOperator(h["shotTotal2"], 0))
						h["autoPress2"] = true;
				}
				// Clearing the flag hides this panel from the next pass on.
				BeaverControl.defenceRound = false;
			}
			GUILayout.EndArea();
		}
		// Aiming runs only while shots remain, no shot is in flight according to shotBoo, and the
		// mouse is above the bottom 140 pixels (y is counted from the bottom). Each pass then
		// sends the reticle position to AttackShotPath.
		if (BeaverControl.attackRound == true && RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", h[RuntimeServices.op_Addition("shotTotal", netPlayer)], 0)) && BeaversMain.shotBoo == false && new Rect(0, 0, Screen.width, 140).Contains(Input.mousePosition) == false) {
			if (BeaverControl.targetArrow.gameObject.active == false)
				BeaverControl.targetArrow.gameObject.active = true;
			AttackShotPath(BeaversMain.playerTurn, Reticle.reticle.transform.position);
		}
		else if (BeaverControl.targetArrow && BeaverControl.targetArrow.gameObject.active == true)
			BeaverControl.targetArrow.gameObject.active = false;
		// The end-of-attack panel appears once shots are used up, no bombs are live and the game
		// is not lost.
		if (BeaverControl.attackRound == true && RuntimeServices.EqualityOperator(h[RuntimeServices.op_Addition("shotTotal", netPlayer)], 0) && BeaverControl.liveBombs == 0 && Pressure.youlose == false) {
			BeaverControl.targetArrow.gameObject.active = false;
			GUILayout.BeginArea(new Rect(Screen.width - 159, Screen.height - 128, 159, 134));
			// The shot counters and launch flag are reset on every pass while this panel is up.
			BeaversMain.shotCount = 0;
			Shooter.timeLaunch = false;
			BeaversMain.shootTurn = 0;
			if (new Rect(Screen.width - 159, 0, 159, 134).Contains(Input.mousePosition) == true && Input.GetMouseButtonDown(0) == true)
				((BeaverGUI)gameObject.GetComponent("BeaverGUI")).WoodSound(1);
			// autoPress makes this branch run on the first pass where the panel draws, with no
			// click needed.
			if (GUILayout.Button("Done", "DoneButton") || RuntimeServices.ToBool(h[RuntimeServices.op_Addition("autoPress", netPlayer)])) {
				if (BeaversMain.hotseat == true) {
					if (BeaversMain.playerTurn == 1) {
						UnityEngine.Camera.main.transform.position = new Vector3(0, -2, 29);
						UnityEngine.Camera.main.transform.eulerAngles = new Vector3(25, 0, 0);
						UnityEngine.Camera.main.camera.fieldOfView = 45;
					}
					else {
						UnityEngine.Camera.main.transform.position = new Vector3(0, -2, 44);
						UnityEngine.Camera.main.transform.eulerAngles = new Vector3(25, 180, 0);
						UnityEngine.Camera.main.camera.fieldOfView = 45;
					}
					// In hotseat play the turn ends in the woodshop. The card timer is stamped
					// before WoodShop is called on the LogCam object.
					BeaversMain.woodshop = true;
					BeaverControl.attackRound = false;
					h[RuntimeServices.op_Addition("defendTotal", BeaversMain.playerTurn)] = 0;
					WoodCardDeck.cardTimer = Time.time;
					((WoodCardDeck)GameObject.Find("LogCam").GetComponent("WoodCardDeck")).WoodShop(BeaversMain.playerTurn);
				}
				else {
					// Networked play reports phaseReady as 2 for its own side and resets only its
					// own defender count.
					if (Network.isServer) {
						networkView.RPC("SetHashVarInt", RPCMode.All, new object[]{"phaseReady1", 2});
						h["defendTotal1"] = 0;
					}
					else {
						networkView.RPC("SetHashVarInt", RPCMode.All, new object[]{"phaseReady2", 2});
						h["defendTotal2"] = 0;
					}
					BeaverControl.attackRound = false;
				}
				// Clearing autoPress stops the Done branch from firing again on later passes.
				h[RuntimeServices.op_Addition("autoPress", netPlayer)] = false;
			}
			GUILayout.EndArea();
		}
	}
	/// <summary>
	/// When the DefenceZone on the first beaver's VisionZone reports inRange, each call moves that
	/// beaver a fraction Time.deltaTime * 2 of the way toward the zone's bombPos. At 60 frames per
	/// second that is about 3.3% of the remaining distance, so the beaver slows as it gets closer.
	/// Only beaver 0 is ever moved. The new position is written back through the transform, and the
	/// element is stored back into beaverArray slot 0.
	/// </summary>
	public virtual void Defend(int player) {
		if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(RuntimeServices.Invoke(RuntimeServices.Invoke(RuntimeServices.GetSlice(h[RuntimeServices.op_Addition("beaverArray", player)], string.Empty, new object[]{0}), "Find", new object[]{"VisionZone"}), "GetComponent", new object[]{typeof(DefenceZone)}), "inRange"), true)) {
			Vector3 position = Vector3.Lerp((Vector3)UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(h[RuntimeServices.op_Addition("beaverArray", player)], string.Empty, new object[]{0}), "transform"), "position"), (Vector3)UnityRuntimeServices.GetProperty(RuntimeServices.Invoke(RuntimeServices.Invoke(RuntimeServices.GetSlice(h[RuntimeServices.op_Addition("beaverArray", player)], string.Empty, new object[]{0}), "Find", new object[]{"VisionZone"}), "GetComponent", new object[]{typeof(DefenceZone)}), "bombPos"), Time.deltaTime * 2);
			object beaver = RuntimeServices.GetSlice(h[RuntimeServices.op_Addition("beaverArray", player)], string.Empty, new object[]{0});
			object beaverTransform = UnityRuntimeServices.GetProperty(beaver, "transform");
			RuntimeServices.SetProperty(beaverTransform, "position", position);
			UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[]{new UnityRuntimeServices.MemberValueTypeChange(beaver, "transform", beaverTransform), new UnityRuntimeServices.SliceValueTypeChange(h[RuntimeServices.op_Addition("beaverArray", player)], 0, beaver)});
		}
	}
}
