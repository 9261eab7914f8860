/*
 * Runs the per-frame turn and phase logic of a two-player beaver game, in either hotseat mode on
 * one machine or networked mode, where the server plays side 1 and the client plays side 2. Each
 * side's progress is kept in the shared table h under the keys phaseReady1 and phaseReady2, with
 * values -1, 0, 1 or 2. Update compares these values, and uses playerHold and attackRound so that
 * each one-time step fires only once. Those steps show or hide beavers over RPC, pick a cannon, or
 * open the wood shop. Main fills the job-name list and seeds h, and it must run before Update
 * reads those keys.
 */
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
public partial class BeaverControl : MonoBehaviour
{
    /// <summary>
    /// Each frame this starts the turn while beavers are dropping and syncs the local player
    /// number. It then advances the networked phase state, lets the local side assign jobs, and
    /// places defences while a defence round is active.
    /// </summary>
    public virtual  void Update()
    {
        // DropBeavers stays set until a shop opens and clears it, so a new BeginTurn coroutine
        // starts on every frame until then.
        if (BeaversMain.DropBeavers)
        {
            StartCoroutine(BeginTurn(BeaversMain.playerTurn));
        }
        // In hotseat mode one machine controls whichever player's turn it is, so netPlayer simply
        // follows playerTurn.
        if (BeaversMain.hotseat)
        {
            if (netPlayer != BeaversMain.playerTurn)
            {
                netPlayer = BeaversMain.playerTurn;
            }
        }
        else
        {
            // Both sides at -1 means both have finished, so the turn passes to the other player
            // (for example 1 becomes 2). playerHold, the phase values and the job-stop flags are
            // reset so that the gated steps below can run again.
            if (RuntimeServices.EqualityOperator(h["phaseReady1"], -1) && RuntimeServices.EqualityOperator(h["phaseReady2"], -1))
            {
                if (BeaversMain.playerTurn == 1)
                {
                    BeaversMain.playerTurn = 2;
                }
                else
                {
                    BeaversMain.playerTurn = 1;
                }
                playerHold = 0;
                h["phaseReady1"] = 0;
                h["phaseReady2"] = 0;
                reQueue = true;
                jobStop1 = false;
                jobStop2 = false;
            }
            // In networked mode the server is always player 1 and the client is always player 2.
            if (Network.isServer)
            {
                if (netPlayer != 1)
                {
                    netPlayer = 1;
                }
                // Once player 1 is at -1 while player 2 is not, playerHold rises from 0 to 1,
                // which blocks the one-time reveal below.
                if (RuntimeServices.EqualityOperator(h["phaseReady1"], -1) && RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", h["phaseReady2"], -1)))
                {
                    if (playerHold == 0)
                    {
                        playerHold = 1;
                    }
                }
                // When player 1 is ready (1) and player 2 is still at 0, player 2's three beavers
                // are shown once; setting playerHold to 1 stops this from repeating.
                if (RuntimeServices.EqualityOperator(h["phaseReady1"], 1) && RuntimeServices.EqualityOperator(h["phaseReady2"], 0) && playerHold == 0)
                {
                    playerHold = 1;
                    for (int e = 0; e < 3; e = e + 1)
                    {
                        ShowBeavers(2, e, true);
                    }
                }
                // When both sides are at 1, this fires once, because playerHold <= 1 fails after
                // it is set to 2. It turns on pressure and, on player 1's turn, starts the attack
                // round.
                if (RuntimeServices.EqualityOperator(h["phaseReady1"], 1) && RuntimeServices.EqualityOperator(h["phaseReady2"], 1) && playerHold <= 1)
                {
                    playerHold = 2;
                    BeaversMain.pressure = true;
                    if (BeaversMain.playerTurn == 1)
                    {
                        for (int e = 0; e < 3; e = e + 1)
                        {
                            // This hides the attacker's beaver e on every peer, and then either
                            // reveals or hides the opponent's beaver with the same index.
                            networkView.RPC("BeavVis2Server", RPCMode.All, 1, e, false);
                            // This reads the tag of element e of beaverJob2 and compares it with
                            // beaverJobList[2], which Main sets to "Defend". Only defending
                            // beavers of player 2 become visible and collidable.
                            if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(h["beaverJob2"], string.Empty, new object[]{e}), "tag"), beaverJobList[2]))
                            {
                                networkView.RPC("BeavVis2Server", RPCMode.All, 2, e, true);
                                networkView.RPC("BeavColli2Server", RPCMode.All, 2, e, true);
                            }
                            // This test is the negation of the one above, so each beaver goes
                            // through exactly one of the two branches.
                            if (!RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(h["beaverJob2"], string.Empty, new object[]{e}), "tag"), beaverJobList[2]))
                            {
                                networkView.RPC("BeavVis2Server", RPCMode.All, 2, e, false);
                            }
                        }
                        attackRound = true;
                    }
                    for (int e = 0; e < 3; e = e + 1)
                    {
                        ShowBeavers(2, e, true);
                    }
                }
                // The attackRound guard lets this run once. It is also skipped if the both-at-1
                // step has already set attackRound on player 1's turn.
                if (RuntimeServices.EqualityOperator(h["phaseReady1"], 1) && RuntimeServices.EqualityOperator(h["phaseReady2"], 2))
                {
                    if (!attackRound)
                    {
                        attackRound = true;
                        for (int e = 0; e < 3; e = e + 1)
                        {
                            networkView.RPC("BeavVis2Server", RPCMode.All, 1, e, false);
                            if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(h["beaverJob2"], string.Empty, new object[]{e}), "tag"), beaverJobList[2]))
                            {
                                networkView.RPC("BeavVis2Server", RPCMode.All, 2, e, true);
                                networkView.RPC("BeavColli2Server", RPCMode.All, 2, e, true);
                            }
                            if (!RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(h["beaverJob2"], string.Empty, new object[]{e}), "tag"), beaverJobList[2]))
                            {
                                networkView.RPC("BeavVis2Server", RPCMode.All, 2, e, false);
                            }
                        }
                        // cannonA is read from the BeaversMain component on this same GameObject.
                        BeaversMain.currentCannon = ((BeaversMain) gameObject.GetComponent(typeof(BeaversMain))).cannonA;
                    }
                }
                if (RuntimeServices.EqualityOperator(h["phaseReady1"], 2))
                {
                    // Player 1's shop opens when player 1 is at 2 and player 2 is at any value
                    // other than 1 or -1, such as 0 or 2.
                    if (!RuntimeServices.EqualityOperator(h["phaseReady2"], 1) && !RuntimeServices.EqualityOperator(h["phaseReady2"], -1))
                    {
                        playerHold = 0;
                        // This is a fixed camera pose for side 1's shop. Side 2 uses z = 44 and a
                        // yaw of 180 to face the other way.
                        Camera.main.transform.position = new Vector3(0, -2, 29);
                        Camera.main.transform.eulerAngles = new Vector3(25, 0, 0);
                        Camera.main.camera.fieldOfView = 45;
                        BeaversMain.DropBeavers = false;
                        BeaversMain.woodshop = true;
                        attackRound = false;
                        // Player 1's defend total is cleared so that the next round counts from
                        // zero.
                        h["defendTotal1"] = 0;
                        // The card timer is stamped with the current time just before the shop
                        // opens.
                        WoodCardDeck.cardTimer = Time.time;
                        ((WoodCardDeck) GameObject.Find("LogCam").GetComponent(typeof(WoodCardDeck))).WoodShop(1);
                        // phaseReady1 is set back to 0 on all peers, so this block stops matching
                        // once that value lands in h.
                        networkView.RPC("SetHashVarInt", RPCMode.All, "phaseReady1", 0);
                        BeaversMain.DebugLog(RuntimeServices.InvokeBinaryOperator("op_Addition", "phase 1 = ", h["phaseReady1"]));
                    }
                }
            }
            else
            {
                // The client mirrors the server's logic with the sides swapped, working on player
                // 1's beavers and beaverJob1.
                if (netPlayer != 2)
                {
                    netPlayer = 2;
                }
                // Once player 2 is at -1 while player 1 is not, playerHold rises from 0 to 1,
                // which blocks the reveal below.
                if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", h["phaseReady1"], -1)) && RuntimeServices.EqualityOperator(h["phaseReady2"], -1))
                {
                    if (playerHold == 0)
                    {
                        playerHold = 1;
                    }
                }
                // When player 2 is ready (1) and player 1 is still at 0, player 1's beavers are
                // shown once, and playerHold 1 stops a repeat.
                if (RuntimeServices.EqualityOperator(h["phaseReady1"], 0) && RuntimeServices.EqualityOperator(h["phaseReady2"], 1) && playerHold == 0)
                {
                    playerHold = 1;
                    for (int e = 0; e < 3; e = e + 1)
                    {
                        ShowBeavers(1, e, true);
                    }
                }
                // This fires once when both sides are at 1, and on player 2's turn it starts the
                // attack round against player 1's defenders.
                if (RuntimeServices.EqualityOperator(h["phaseReady1"], 1) && RuntimeServices.EqualityOperator(h["phaseReady2"], 1) && playerHold <= 1)
                {
                    playerHold = 2;
                    BeaversMain.pressure = true;
                    if (BeaversMain.playerTurn == 2)
                    {
                        for (int e = 0; e < 3; e = e + 1)
                        {
                            networkView.RPC("BeavVis2Server", RPCMode.All, 2, e, false);
                            if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(h["beaverJob1"], string.Empty, new object[]{e}), "tag"), beaverJobList[2]))
                            {
                                networkView.RPC("BeavVis2Server", RPCMode.All, 1, e, true);
                                networkView.RPC("BeavColli2Server", RPCMode.All, 1, e, true);
                            }
                            if (!RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(h["beaverJob1"], string.Empty, new object[]{e}), "tag"), beaverJobList[2]))
                            {
                                networkView.RPC("BeavVis2Server", RPCMode.All, 1, e, false);
                            }
                        }
                        attackRound = true;
                    }
                    for (int e = 0; e < 3; e = e + 1)
                    {
                        ShowBeavers(1, e, true);
                    }
                }
                // This runs once per attack round, when player 1 is at 2 and player 2 is at 1. It
                // sets cannonB, where the server path sets cannonA.
                if (RuntimeServices.EqualityOperator(h["phaseReady1"], 2) && RuntimeServices.EqualityOperator(h["phaseReady2"], 1))
                {
                    if (!attackRound)
                    {
                        attackRound = true;
                        for (int e = 0; e < 3; e = e + 1)
                        {
                            networkView.RPC("BeavVis2Server", RPCMode.All, 2, e, false);
                            // This logs the tag of beaver e together with the time, before the tag
                            // is checked.
                            BeaversMain.DebugLog(RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", "!!!!!!!!", UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(h["beaverJob1"], string.Empty, new object[]{e}), "tag")), "!!!!"), Time.time));
                            // Beavers whose tag matches beaverJobList[2] ("Defend") are shown and
                            // given collision, and all others are hidden with a "novis" log entry.
                            if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(h["beaverJob1"], string.Empty, new object[]{e}), "tag"), beaverJobList[2]))
                            {
                                networkView.RPC("BeavVis2Server", RPCMode.All, 1, e, true);
                                networkView.RPC("BeavColli2Server", RPCMode.All, 1, e, true);
                            }
                            else
                            {
                                BeaversMain.DebugLog(RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", "!!!!!!!!", UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(h["beaverJob1"], string.Empty, new object[]{e}), "tag")), "!!!!novis"), Time.time));
                                networkView.RPC("BeavVis2Server", RPCMode.All, 1, e, false);
                            }
                        }
                        BeaversMain.currentCannon = ((BeaversMain) gameObject.GetComponent(typeof(BeaversMain))).cannonB;
                    }
                }
                // phaseReady1 is neither 1 nor -1 and phaseReady2 is 2: player 2's shop opens.
                if (!RuntimeServices.EqualityOperator(h["phaseReady1"], 1) && !RuntimeServices.EqualityOperator(h["phaseReady1"], -1) && RuntimeServices.EqualityOperator(h["phaseReady2"], 2))
                {
                    // Unlike the two steps above, this shop step has no hold flag. It stops
                    // repeating only once the RPC below resets phaseReady2 to 0.
                    playerHold = 0;
                    Camera.main.transform.position = new Vector3(0, -2, 44);
                    Camera.main.transform.eulerAngles = new Vector3(25, 180, 0);
                    Camera.main.camera.fieldOfView = 45;
                    BeaversMain.DropBeavers = false;
                    BeaversMain.woodshop = true;
                    attackRound = false;
                    // Player 2's defend total is cleared for the coming round.
                    h["defendTotal2"] = 0;
                    WoodCardDeck.cardTimer = Time.time;
                    ((WoodCardDeck) GameObject.Find("LogCam").GetComponent(typeof(WoodCardDeck))).WoodShop(2);
                    networkView.RPC("SetHashVarInt", RPCMode.All, "phaseReady2", 0);
                    BeaversMain.DebugLog(RuntimeServices.InvokeBinaryOperator("op_Addition", "phase 2 = ", h["phaseReady2"]));
                }
            }
        }
        // In AI turns jobsDone is set to true, so AIJobs runs only once. Human turns call
        // BeaverJobs on every frame while the other conditions hold.
        if (!jobsDone)
        {
            if (BeaversMain.hotseat)
            {
                // Job assignment needs the control panel open and no event running for the current
                // player.
                if (BeaversMain.playerTurn == 2 && !BeaversMain.event2 && BeaversMain.controlPanel)
                {
                    // beaverAI holds the number of the side that the AI plays, so a match means
                    // the computer picks jobs for this turn.
                    if (BeaversMain.playerTurn == BeaversMain.beaverAI)
                    {
                        BeaversMain.controlPanel = false;
                        jobsDone = true;
                        // The x, y and z components of jobCount1 are unboxed to ints and passed as
                        // the three job counts.
                        BeaverAI.AIJobs(2, RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(h["jobCount1"], "x")), RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(h["jobCount1"], "y")), RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(h["jobCount1"], "z")));
                        BeaversMain.DebugLog(RuntimeServices.op_Addition("AIjobs jobsDone ", Time.time));
                    }
                    else
                    {
                        BeaverJobs(2);
                    }
                }
                if (BeaversMain.playerTurn == 1 && !BeaversMain.event1 && BeaversMain.controlPanel)
                {
                    if (BeaversMain.playerTurn == BeaversMain.beaverAI)
                    {
                        BeaversMain.controlPanel = false;
                        jobsDone = true;
                        // The same AI step for side 1 takes its three counts from jobCount2.
                        BeaverAI.AIJobs(1, RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(h["jobCount2"], "x")), RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(h["jobCount2"], "y")), RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(h["jobCount2"], "z")));
                        BeaversMain.DebugLog(RuntimeServices.op_Addition("AIjobs jobsDone ", Time.time));
                    }
                    else
                    {
                        BeaverJobs(1);
                    }
                }
            }
            else
            {
                // On the network each machine assigns jobs only for its own side, and only after
                // the game has started.
                if (!Network.isServer && !BeaversMain.event2 && BeaversMain.controlPanel && BeaversMain.gameStarted)
                {
                    BeaverJobs(2);
                }
                if (Network.isServer && !BeaversMain.event1 && BeaversMain.controlPanel)
                {
                    if (BeaversMain.gameStarted)
                    {
                        BeaverJobs(1);
                    }
                }
            }
        }
        // While a defence round is on, placement goes to the current player in hotseat mode, and
        // otherwise to the local machine's side.
        if (defenceRound)
        {
            if (BeaversMain.hotseat)
            {
                DefencePlace(BeaversMain.playerTurn);
            }
            else
            {
                if (Network.isServer)
                {
                    DefencePlace(1);
                }
                else
                {
                    DefencePlace(2);
                }
            }
        }
    }

    /// <summary>
    /// This sets up the job-name table and seeds h with the starting values, which Update later
    /// reads and compares.
    /// </summary>
    public virtual  void Main()
    {
        // The order of these names matters, because Update compares beaver tags with index 2
        // ("Defend").
        beaverJobList[0] = "Gather";
        beaverJobList[1] = "Attack";
        beaverJobList[2] = "Defend";
        beaverJobList[3] = "Bees";
        beaverJobList[4] = "Mud";
        beaverJobList[5] = "Out";
        // h acts as a keyed store for both sides, and the suffix 1 or 2 on each key selects the
        // player.
        h["familyName1"] = RoyalName;
        h["familyName2"] = HickName;
        h["jobCount1"] = jobCount1;
        h["jobCount2"] = jobCount2;
        h["phaseReady1"] = phaseReady1;
        h["phaseReady2"] = phaseReady2;
        h["outCount1"] = outCount1;
        h["outCount2"] = outCount2;
        h["shotTotal1"] = shotTotal1;
        h["shotTotal2"] = shotTotal2;
        h["forrageTotal1"] = forrageTotal1;
        h["forrageTotal2"] = forrageTotal2;
        h["autoPress1"] = autoPress1;
        h["autoPress2"] = autoPress2;
        h["defendTotal1"] = defendTotal1;
        h["defendTotal2"] = defendTotal2;
        // This sets elements 0 to 4 of the outCount1 and outCount2 collections to 0; it works like
        // writing h["outCount1"][i] = 0.
        for (int i = 0; i < 5; i = i + 1)
        {
            RuntimeServices.SetSlice(h["outCount1"], string.Empty, new object[]{i, 0});
            RuntimeServices.SetSlice(h["outCount2"], string.Empty, new object[]{i, 0});
        }
    }
}
