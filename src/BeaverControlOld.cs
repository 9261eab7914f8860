/*
 * Runs one player's side of a turn-based two-team beaver game. It spawns three beavers per team
 * and lets players name their family. Clicking a beaver cycles its job, defenders are then placed
 * with the reticle, and a ballistic arrow previews attack shots. State lives in static fields and
 * the static Hashtable h, keyed by strings such as "beaverArray1" or "phaseReady2"; the RPC
 * setters write the same keys on every peer. Update starts SpawnBeavers, calls BeaverJobs each
 * frame until jobs are done, then DefencePlace; OnGUI's Done buttons advance the phase flags.
 * Online, Update compares both players' phaseReady values to move each peer to the wood shop. Main
 * must seed h before Update casts its entries, and hotseat mode makes direct calls where network
 * mode sends RPCs through networkView.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Outside hotseat mode the server plays team 1 and the client team 2; every per-beaver loop here
/// walks slots 0 to 2 only, although the slot arrays hold five entries.
/// </summary>
[System.Serializable]
public class BeaverControlOld : MonoBehaviour
{
    /// <summary>
    /// Prefab cloned once per beaver by JobText; each clone's tag holds that beaver's job name and
    /// its MeshFilter mesh shows the matching word.
    /// </summary>
    public GameObject jobTitles;
    /// <summary>
    /// Default family names; Main copies them into h["familyName1"] and h["familyName2"], where the
    /// naming panel in OnGUI edits them.
    /// </summary>
    public string RoyalName = "BUCKMANOV";
    public string HickName = "HOSER";
    /// <summary>
    /// Main stores boxed copies of these vectors in h, and BeaverJobs later replaces the h entries
    /// with (forage, shot, defend) totals, so these fields themselves keep their zero values.
    /// </summary>
    private Vector3 jobCount1 = new Vector3 ( 0, 0, 0 );
    private Vector3 jobCount2 = new Vector3 ( 0, 0, 0 );
    
    /// <summary>
    /// Step counter for Update's network handshake: 0 while waiting, 1 once one side has reported
    /// ready, 2 once both have; it returns to 0 on a turn swap or on entering the wood shop, and it
    /// keeps each reveal from repeating every frame.
    /// </summary>
    public static int playerHold;
    /// <summary>
    /// Only seeds for h; as boxed ints in the table, the live values are h["phaseReady1"] and
    /// h["phaseReady2"]. OnGUI writes 1 when a player finishes jobs or defence and 2 when the
    /// attack ends, and Update treats -1 on both sides as the signal to swap turns.
    /// </summary>
    private int phaseReady1;
    private int phaseReady2;

    public Color nameColor;
    public Color giveNameColor;
    public Color goFirstColor;
    public Color goFirstColor2;
    /// <summary>
    /// Default tint of job title materials; rollover switches to jobHighlight, and beavers locked
    /// by a status job are tinted red instead.
    /// </summary>
    public Color jobDefault = new Color(0.82f, 0.76f, 0.63f, 1.0f);
    public Color jobHighlight = new Color(0.66f, 1, 0.5f, 1);
    public Color defendColor;

    /// <summary>
    /// SpawnBeavers registers these six prefabs in h under "beaver1_1" through "beaver2_3", so a
    /// team and slot can pick its prefab by building the key string.
    /// </summary>
    public GameObject KingBeaver1;
    public GameObject QueenBeaver1;
    public GameObject BabyBeaver1;


    public GameObject KingBeaver2;
    public GameObject QueenBeaver2;
    public GameObject BabyBeaver2;
    /// <summary>
    /// Coin prefab that is parented to a randomly chosen beaver for the opening coin-flip
    /// animation, then destroyed with it.
    /// </summary>
    public GameObject coin;

    /// <summary>
    /// Normal skinned mesh and material, put back on a beaver when its mud status is cleared.
    /// </summary>
    public Mesh beaverMesh;
    public Material beaverSkin;
    public Material attackArrow;
    public LineRenderer line;
    /// <summary>
    /// Number of segments in the aiming arc; the arrow gets linedetail + 1 vertices, and
    /// AttackShotPath's fixed 50-entry height buffer keeps the usable value below 50.
    /// </summary>
    public int linedetail = 4;
    /// <summary>
    /// Static aiming arc created by SpawnBeavers and shown or hidden by OnGUI during the attack
    /// round.
    /// </summary>
    public static LineRenderer targetArrow;
    public Color arrowColor;

    /// <summary>
    /// A false value tells the next BeaverJobs call for that team to run its one-time setup
    /// (camera, name caption, status cleanup, lineup); BeaverJobs sets both back to true
    /// afterwards.
    /// </summary>
    public static bool jobStop1 = true;
    public static bool jobStop2 = true;
    /// <summary>
    /// Static, so every instance of this component shares the same beaver slots; SpawnBeavers
    /// registers them in h and the RPC handlers fill them by index.
    /// </summary>
    public static GameObject[] beaverArray1 = new GameObject[5];
    public static GameObject[] beaverArray2 = new GameObject[5];
    /// <summary>
    /// Filled by Main: indices 0 to 2 are the player-chosen jobs Gather, Attack, Defend, and 3 to 5
    /// are the status jobs Bees, Mud, Out that lock a beaver. The names are assigned as GameObject
    /// tags, so each must exist as a tag in the project.
    /// </summary>
    public static string[] beaverJobList = new string[6];
    /// <summary>
    /// Job title objects, one per beaver at the same index as the beaver in beaverArray1 or
    /// beaverArray2.
    /// </summary>
    public static GameObject[] beaverJob1 = new GameObject[5];
    public static GameObject[] beaverJob2 = new GameObject[5];
    /// <summary>
    /// Indexed like beaverJobList, so it needs six meshes, one per job word.
    /// </summary>
    public Mesh[] jobMeshes;
    /// <summary>
    /// Totals are added up in BeaverJobs when jobs are submitted and read by OnGUI to choose the
    /// next phase; within this class only defendTotal is ever set back to zero.
    /// </summary>
    public static int shotTotal;
    /// <summary>
    /// OnGUI waits for this to reach zero, together with shotTotal, before offering the attack
    /// round's Done button.
    /// </summary>
    public static int liveBombs;
    public static int defendTotal;
    public static int forrageTotal;
    public static bool attackRound;
    public static bool defenceRound;
    /// <summary>
    /// Set true when Update swaps turns in network play.
    /// </summary>
    public static bool reQueue;
    /// <summary>
    /// Defender cursor 0 to 2 that DefencePlace steps through one slot per frame or per click.
    /// </summary>
    private int dp = 0;
    /// <summary>
    /// While true, DefencePlace keeps the current defender stuck to the reticle; it turns false
    /// after slot 2 wraps, and BeaverJobs sets it true again when jobs are submitted.
    /// </summary>
    private bool firstRnd = true;
    public GUISkin customSkin; 
    /// <summary>
    /// Per-beaver knockout counters for each team, shared by reference through h["outCount1"] and
    /// h["outCount2"], so RPC writes into h change these arrays too.
    /// </summary>
    private int[] outCount1 = new int[5];
    private int[] outCount2 = new int[5];
    /// <summary>
    /// Lets the knockout bookkeeping in BeaverJobs run only once after each job setup instead of
    /// every frame.
    /// </summary>
    private bool outCheck = true;
    /// <summary>
    /// Shared string-keyed state for both teams; readers cast the stored value, so an entry of the
    /// wrong type would throw, which is why the RPC setters check the existing type first.
    /// </summary>
    public static System.Collections.Hashtable h = new System.Collections.Hashtable();
    public static bool jobsDone = true;
    private GameObject coinBeaver;
    private GameObject coinAttach;
    /// <summary>
    /// Remembers that the mouse was over a beaver, so job colours are reset only once when it moves
    /// off.
    /// </summary>
    private bool beavRollover = false;
    /// <summary>
    /// When set, OnGUI treats the attack round's Done button as pressed without a click; it is used
    /// when there are no shots to take.
    /// </summary>
    private bool autoPress = false;
    /// <summary>
    /// Timer field advanced in 0.1 steps by SpawnBeavers' waits and reset to zero after each one.
    /// </summary>
    private float tick = 0;
    /// <summary>
    /// Lists of beavers hit by a status effect; removals go through RemoveAt, which builds a new
    /// array each time.
    /// </summary>
    public static GameObject[] stungBeavers = new GameObject[0];
    public static GameObject[] mudBeavers = new GameObject[0];
    public static GameObject[] outBeavers = new GameObject[0];
    /// <summary>
    /// Shows the family-name entry panel in OnGUI while true.
    /// </summary>
    public static bool getName;

    /// <summary>
    /// Returns the registered slot array for a team, or null before SpawnBeavers has stored it or
    /// for any player number other than 1 or 2.
    /// </summary>
    private static GameObject[] BeaverArray(int player)
    {
        return (GameObject[])h["beaverArray" + player];
    }
    private static GameObject[] BeaverJob(int player)
    {
        return (GameObject[])h["beaverJob" + player];
    }
    /// <summary>
    /// Returns the knockout counters stored by Main for the given team.
    /// </summary>
    private static int[] OutCount(int player)
    {
        return (int[])h["outCount" + player];
    }
    /// <summary>
    /// Builds a new array one element shorter without touching the input; an index outside the
    /// array throws, which is why the RPC callers check bounds first.
    /// </summary>
    private static GameObject[] RemoveAt(GameObject[] array, int index)
    {
        List<GameObject> list = new List<GameObject>(array);
        list.RemoveAt(index);
        return list.ToArray();
    }
    /// <summary>
    /// True only for team 1 or 2 with a registered slot array and an index inside it; for example
    /// team 2, index 4 passes even though only slots 0 to 2 are ever filled.
    /// </summary>
    private static bool ValidSlot(int player, int index)
    {
        if (player != 1 && player != 2) return false;
        GameObject[] array = BeaverArray(player);
        return array != null && index >= 0 && index < array.Length;
    }
    /// <summary>
    /// Adds a non-null check on the slot, so RPCs that arrive before a beaver is bound, or with a
    /// stray index, are dropped instead of throwing.
    /// </summary>
    private static bool ValidBeaver(int player, int index)
    {
        return ValidSlot(player, index) && BeaverArray(player)[index] != null;
    }
    /// <summary>
    /// Allows a write only when the key holds nothing yet or already holds the given type, so a
    /// remote call cannot change an entry's type; for example, SetHashVarFloat on "phaseReady1",
    /// which holds an int, is ignored. A null name is refused because Hashtable rejects null keys.
    /// </summary>
    private static bool Assignable(string varName, Type type)
    {
        if (varName == null) return false;
        object current = h[varName];
        return current == null || type.IsInstanceOfType(current);
    }
    
    /// <summary>
    /// Stores the raw family name, its characters (whose count centres the name caption in
    /// BeaverJobs) and the display form "the^" + upper-case name + "'s", the same format as the
    /// hotseat save in OnGUI.
    /// </summary>
    [RPC]
    public virtual void SetNames(int player, string famname)
    {
        h["surnameString" + player] = famname;
        h["surname" + player] = famname.ToCharArray();
        h["familyName" + player] = "the^" + famname.ToUpper() + "'s";
    }
    /// <summary>
    /// The server sends its forage total added to its own deckcut, so the client's deck value
    /// matches the server's.
    /// </summary>
    [RPC]
    public virtual void SetDeckcut(int i)
    {
        WoodCardDeck.deckcut = i;
    }
    /// <summary>
    /// Remote int write into h, used mainly for the phaseReady handshake values.
    /// </summary>
    [RPC]
    public virtual void SetHashVarInt(string varName, int i)
    {
        if (!Assignable(varName, typeof(int))) return;
        h[varName] = i;
    }
    /// <summary>
    /// Remote float write into h, kept to entries that are empty or already floats.
    /// </summary>
    [RPC]
    public virtual void SetHashVarFloat(string varName, float f)
    {
        if (!Assignable(varName, typeof(float))) return;
        h[varName] = f;
    }
    /// <summary>
    /// Remote bool write into h, kept to entries that are empty or already bools.
    /// </summary>
    [RPC]
    public virtual void SetHashVarBoo(string varName, bool b)
    {
        if (!Assignable(varName, typeof(bool))) return;
        h[varName] = b;
    }
    /// <summary>
    /// Remote string write into h, kept to entries that are empty or already strings.
    /// </summary>
    [RPC]
    public virtual void SetHashVarString(string varName, string s)
    {
        if (!Assignable(varName, typeof(string))) return;
        h[varName] = s;
    }
    /// <summary>
    /// Remote Vector3 write; BeaverJobs uses it to share each team's jobCount totals.
    /// </summary>
    [RPC]
    public virtual void SetHashVarV3(string varName, Vector3 v)
    {
        if (!Assignable(varName, typeof(Vector3))) return;
        h[varName] = v;
    }
    /// <summary>
    /// Sets the tag of one element of a GameObject array in h; BeaverJobs uses it to copy each job
    /// title's tag to the other peer. It is ignored unless the entry is a GameObject array with a
    /// non-null element at the index.
    /// </summary>
    [RPC]
    public virtual void SetHashVarTag(string varName, int index, string t)
    {
        GameObject[] array = varName == null ? null : h[varName] as GameObject[];
        if (array == null || index < 0 || index >= array.Length || array[index] == null) return;
        array[index].tag = t;
    }
    /// <summary>
    /// Writes one element of an int array in h in place, which also changes the field that array
    /// came from, such as outCount1.
    /// </summary>
    [RPC]
    public virtual void SetHashVarIntArray(string varName, int index, int i)
    {
        int[] array = varName == null ? null : h[varName] as int[];
        if (array == null || index < 0 || index >= array.Length) return;
        array[index] = i;
    }
    /// <summary>
    /// Binds a beaver that the server created with Network.Instantiate into this peer's slot by its
    /// view id, sets its renderers and collider to the requested visibility and turns gravity off.
    /// The server sends team 1 hidden and team 2 visible, and binding a team 2 beaver opens the
    /// naming panel on the client.
    /// </summary>
    [RPC]
    public virtual void ClientBeaverArray(NetworkViewID viewID, int player, int index, bool visible)
    {
        if (!ValidSlot(player, index)) return;
        NetworkView view = NetworkView.Find(viewID);
        if (view == null) return;
        BeaverArray(player)[index] = view.gameObject;
        foreach (Renderer r in BeaverArray(player)[index].GetComponentsInChildren(typeof(Renderer)))
        {
            r.enabled = visible;
        }
        // Expects each beaver to carry a child named "BeavColli" with a collider; the same child
        // is looked up throughout this class.
        BeaverArray(player)[index].transform.Find("BeavColli").collider.enabled = visible;
        BeaverArray(player)[index].rigidbody.useGravity = false;
        if (player == 2) getName = true;
    }
    /// <summary>
    /// Turns every renderer and the BeavColli collider of one beaver on or off, which hides the
    /// opposing team during job selection.
    /// </summary>
    [RPC]
    public virtual void ShowBeavers(int player, int index, bool visible)
    {
        if (!ValidBeaver(player, index)) return;
        foreach (Renderer r in BeaverArray(player)[index].GetComponentsInChildren(typeof(Renderer)))
        {
            r.enabled = visible;
        }
        BeaverArray(player)[index].transform.Find("BeavColli").collider.enabled = visible;
    }
    /// <summary>
    /// Position updates from the client; only team 2 slots are written, because the client plays
    /// team 2.
    /// </summary>
    [RPC]
    public virtual void BeavPos2Server(Vector3 pos, int index)
    {
        if (!ValidBeaver(2, index)) return;
        BeaverArray(2)[index].transform.position = pos;
    }
    /// <summary>
    /// Rotation counterpart of BeavPos2Server, again for team 2 only.
    /// </summary>
    [RPC]
    public virtual void BeavRot2Server(Quaternion rot, int index)
    {
        if (!ValidBeaver(2, index)) return;
        BeaverArray(2)[index].transform.rotation = rot;
    }
    /// <summary>
    /// Releases a placed defender to physics with its collider child active and its vision zone
    /// off, the network version of DefencePlace's hotseat branch.
    /// </summary>
    [RPC]
    public virtual void BeavDef2Server(int player, int index)
    {
        if (!ValidBeaver(player, index)) return;
        BeaverArray(player)[index].rigidbody.isKinematic = false;
        BeaverArray(player)[index].transform.Find("BeavColli").gameObject.active = true;
        BeaverArray(player)[index].transform.Find("VisionZone").gameObject.active = false;
    }
    /// <summary>
    /// Toggles a beaver's "VisionZone" child, whose DefenceZone component Defend reads.
    /// </summary>
    [RPC]
    public virtual void BeavVis2Server(int player, int index, bool vis)
    {
        if (!ValidBeaver(player, index)) return;
        BeaverArray(player)[index].transform.Find("VisionZone").gameObject.active = vis;
    }
    [RPC]
    public virtual void BeavColli2Server(int player, int index, bool colli)
    {
        if (!ValidBeaver(player, index)) return;
        BeaverArray(player)[index].transform.Find("BeavColli").gameObject.active = colli;
    }
    /// <summary>
    /// Plays a named animation clip on one beaver on every peer that receives the call.
    /// </summary>
    [RPC]
    public virtual void BeavAnimSet(int player, int index, string anim)
    {
        if (!ValidBeaver(player, index)) return;
        BeaverArray(player)[index].animation.Play(anim);
    }
    /// <summary>
    /// Finds the launch angle that carries a shot at fixed speed 15 under gravity 9.8 from the
    /// current cannon to the reticle, then samples that arc into the targetArrow vertices; the
    /// steep, higher-angle solution is used.
    /// </summary>
    public virtual void AttackShotPath(int player, Vector3 reticlePos)
    {
        Vector3 cannonPos = BeaversMain.currentCannon.transform.position;
        // Only horizontal distance counts here; height enters separately through target_height.
        float dist = Vector3.Distance(new Vector3(cannonPos.x, 0, cannonPos.z), new Vector3(reticlePos.x, 0, reticlePos.z));
        float velocity = 15;
        float gravity = 9.8f;
        float target_height = 0;
        // This offset is added to the target height here and subtracted from every sampled height
        // below, so the two uses must stay equal.
        target_height = 6.990827f + reticlePos.y;

        // Uses tan(alpha) = (v² + sqrt(v⁴ - g(g·d² + 2·h·v²))) / (g·d). With d = 10 and h = 0: v⁴
        // = 50625, g²·d² = 9604, sqrt(41021) ≈ 202.5, giving 427.5 / 98 ≈ 4.36 and alpha ≈ 77°. If
        // the root's argument is negative the target is out of reach: Sqrt gives NaN and the arrow
        // is hidden; with h = 0 that happens past v²/g ≈ 23 units.
        float alpha = Mathf.Atan2(velocity * velocity + Mathf.Sqrt(velocity * velocity * velocity * velocity - gravity * (gravity * dist * dist + 2 * target_height * velocity * velocity)), gravity * dist);
        if (!float.IsNaN(alpha))
        {
            float vz = velocity * Mathf.Cos(alpha);
            float vy = velocity * Mathf.Sin(alpha);
            float[] heightStorage = new float[50];
            float time = 0;
            // Horizontal speed is constant, so dist / vz is the whole flight time; splitting it
            // into linedetail equal steps keeps each vertex's time in step with its evenly spaced
            // x and z.
            float timeStep = dist / vz / linedetail;

            for (int i = 0; i <= linedetail; i++)
            {
                // Height follows vy·t - g·t²/2 starting from the fixed offset rather than the
                // cannon's own y, while x and z move from the cannon toward the reticle by
                // 1/linedetail of the gap per vertex.
                heightStorage[i] = -6.990827f + (vy * time - gravity * time * time / 2);
                targetArrow.SetPosition(i, new Vector3((reticlePos.x - cannonPos.x) / linedetail * i + cannonPos.x, heightStorage[i], (reticlePos.z - cannonPos.z) / linedetail * i + cannonPos.z));
                time += timeStep;

            }
        }
        else
        {
            // An unreachable target hides the arrow; OnGUI turns it on again before the next call.
            targetArrow.gameObject.active = false;
        }   
    }
    /// <summary>
    /// Coroutine that starts a turn. It builds the aiming arrow and registers the slot arrays and
    /// prefabs in h, shows the coin toss and "goes first" captions in early turns, and then either
    /// spawns beavers for naming (first match, both scores 0) or opens the job panel. Update starts
    /// it while DropBeavers is true, and the code before the first yield runs at once, so clearing
    /// DropBeavers below stops a second copy from starting the next frame.
    /// </summary>
    public virtual IEnumerator SpawnBeavers(int player)
    {
        targetArrow = (LineRenderer)Instantiate(line, BeaversMain.currentCannon.transform.position, Quaternion.identity);
        targetArrow.gameObject.active = false;
        targetArrow.material = attackArrow;
        targetArrow.SetColors(Color.black, arrowColor);
        targetArrow.SetWidth(1, 2);
        // One more vertex than segments, matching the 0 to linedetail loop in AttackShotPath.
        targetArrow.SetVertexCount(linedetail + 1);
        targetArrow.useWorldSpace = true;
        
        BeaversMain.DropBeavers = false;
        BeaversMain.controlPanel = false;
        h["beaverArray1"] = beaverArray1;
        h["beaverArray2"] = beaverArray2;
        h["beaver1_1"] = KingBeaver1;
        h["beaver1_2"] = QueenBeaver1;
        h["beaver1_3"] = BabyBeaver1;
        h["beaver2_1"] = KingBeaver2;
        h["beaver2_2"] = QueenBeaver2;
        h["beaver2_3"] = BabyBeaver2;
        h["beaverJob1"] = beaverJob1;
        h["beaverJob2"] = beaverJob2;
        
        
        // The opening sequence runs only in early turns: turnCounter below 2 in hotseat, below 3
        // online.
        if ((BeaversMain.turnCounter < 2 && BeaversMain.hotseat) || (BeaversMain.turnCounter < 3 && BeaversMain.hotseat == false))
        {
            // The coin toss appears only at the very start of a match, with the game running and
            // no score on either side.
            if (BeaversMain.gameStarted == true && BeaversMain.score2 == 0 && BeaversMain.score1 == 0)
            {
                GetComponent<Texter>().StartCoroutine( GetComponent<Texter>().DanceText(null, 5, Texter.exclamation[0]));
                GetComponent<Texter>().StartCoroutine(GetComponent<Texter>().DanceText(null, 5, Texter.signature));
                // Random.Range with int bounds excludes the maximum, so team 1 to 2 and slot 1 to
                // 3 pick one of the six keys, for example "beaver2_3".
                coinBeaver = (GameObject)Instantiate((UnityEngine.Object)h["beaver" + UnityEngine.Random.Range(1, 3) + "_" + UnityEngine.Random.Range(1, 4)], new Vector3(21, -4.5f, 35.35f), Quaternion.Euler(0, 0, 0));
                coinBeaver.transform.Find("BeavColli").gameObject.active = false;
                coinBeaver.transform.Find("VisionZone").gameObject.active = false;
                coinAttach = (GameObject)Instantiate(coin, new Vector3(23, -4.5f, 35.35f), Quaternion.Euler(0, 0, 0));
                // The coin takes the beaver's scale, position and rotation and becomes its child,
                // so it follows the beaver's coin animation.
                coinAttach.transform.localScale = coinBeaver.transform.localScale; coinAttach.transform.position = coinBeaver.transform.position;
                coinAttach.transform.parent = coinBeaver.transform;
                coinAttach.transform.rotation = coinBeaver.transform.rotation;
                coinBeaver.animation.Play("coin");
                coinAttach.animation.Play("flip");
 
                // About six seconds in 0.1 second steps; if gameStarted turns false the yield is
                // skipped and the loop finishes within the frame.
                while(tick < 6.0f)
                {
                    if (BeaversMain.gameStarted)
                    yield return new WaitForSeconds(0.1f);
                    tick += 0.1f;
                }
                // tick is a field, so it must go back to zero before the next wait loop reuses it.
                tick = 0;
                if (BeaversMain.gameStarted == true)
                {
                    GetComponent<Texter>().Caption(new Vector3(10, -2, 35.35f), "player" + "   ^" + "goes first", new Vector3(0, -4, 0), goFirstColor, 2, "bounce");
                    GetComponent<Texter>().Caption(new Vector3(2, -1, 42.75f), "       " + player + "^          ", new Vector3(0, 1, -8), goFirstColor2, 2, "bounce");
                    while (tick < 2.0f)
                    {
                        if (BeaversMain.gameStarted)
                            yield return new WaitForSeconds(0.1f);
                        tick += 0.1f;
                    }
                    tick = 0;
                }
                Destroy(coinAttach);
                Destroy(coinBeaver);
            }
            // In later matches, where either score is above zero, only the "goes first" captions
            // show, for a fixed two seconds.
            if (BeaversMain.gameStarted == true)
            {
              if(BeaversMain.score2 > 0 || BeaversMain.score1 > 0)
                {
                    GetComponent<Texter>().Caption(new Vector3(10, -2, 35.35f), "player" + "   ^" + "goes first", new Vector3(0, -4, 0), goFirstColor, 2, "bounce");
                    GetComponent<Texter>().Caption(new Vector3(2, -1, 42.75f), "       " + player + "^          ", new Vector3(0, 1, -8), goFirstColor2, 2, "bounce");
                    yield return new WaitForSeconds(2.0f);
                }
              
            }
        }

        if (BeaversMain.gameStarted == true)
        {

            // First match: show the naming prompt and spawn beavers to name.
            if (BeaversMain.score2 == 0 && BeaversMain.score1 == 0)
            {
                GetComponent<Texter>().ClearAll();
                GetComponent<Texter>().Caption(new Vector3(12.5f, -2.3f, 29), "give your", new Vector3(0, -4, 0), giveNameColor, 0, "still");
                GetComponent<Texter>().Caption(new Vector3(12.5f, -2.3f, 34.75f), "beavers a", new Vector3(0, -4, 0), giveNameColor, 0, "still");
                GetComponent<Texter>().Caption(new Vector3(12.5f, -2.3f, 41.25f), "family name.", new Vector3(0, -4, 0), giveNameColor, 0, "still");
                
                // Hotseat spawns only the current player's team, locally, in a row at z = 33.6,
                // 35.35 and 37.1 (33.6 + i·1.75).
                if (BeaversMain.hotseat)
                {
                    getName = true;
                    for (int i = 0; i < 3; i++)
                    {
                        BeaverArray(player)[i] = (GameObject)Instantiate((UnityEngine.Object)h["beaver" + player + "_" + (i + 1)], new Vector3(20, -3.5f, 33.6f + i * 1.75f), Quaternion.Euler(0, 0, 0));
                        BeaverArray(player)[i].animation.Play("blink");
                        BeaverArray(player)[i].transform.Find("VisionZone").gameObject.active = false;
                    }

                }
                else
                {

                    for (int i = 0; i < 3; i++)
                    {
                        // Online only the server spawns, creating both teams in network group 1;
                        // it hides team 2 on its own screen and tells clients to hide team 1 and
                        // show team 2, so each side sees only its own beavers.
                        if (Network.isServer)
                        {
                            BeaverArray(1)[i] = (GameObject)Network.Instantiate((UnityEngine.Object)h["beaver1_" + (i + 1)], new Vector3(20, -3.5f, 33.6f + i * 1.75f), Quaternion.Euler(0, 0, 0), 1);
                            BeaverArray(1)[i].animation.Play("blink"); BeaverArray(1)[i].transform.Find("VisionZone").gameObject.active = false;
                            BeaverArray(2)[i] = (GameObject)Network.Instantiate((UnityEngine.Object)h["beaver2_" + (i + 1)], new Vector3(20, -3.5f, 33.6f + i * 1.75f), Quaternion.Euler(0, 0, 0), 1);
                            BeaverArray(2)[i].animation.Play("blink"); BeaverArray(2)[i].transform.Find("VisionZone").gameObject.active = false;
                            ShowBeavers(2, i, false);
                            networkView.RPC("ClientBeaverArray", RPCMode.Others, BeaverArray(1)[i].networkView.viewID, 1, i, false);
                            networkView.RPC("ClientBeaverArray", RPCMode.Others, BeaverArray(2)[i].networkView.viewID, 2, i, true);
                            getName = true;
                        }
                        

                    }
                    // Runs on every peer, so each one creates both teams' job title objects.
                    JobText(1);
                }
            }
            else
            {
                // Later matches skip naming: the panel opens, jobsDone false makes Update call
                // BeaverJobs, and clearing the current team's jobStop triggers its setup.
                GetComponent<Texter>().ClearAll();
                
                BeaversMain.controlPanel = true;
                
                jobsDone = false;
                if (BeaversMain.hotseat) JobText(BeaversMain.playerTurn);
                if (BeaversMain.playerTurn == 1) jobStop1 = false; else jobStop2 = false;                    
            }
            if (BeaversMain.hotseat) BeaversMain.pressure = true;
            // The server pushes turn order, counters and flags to the clients, stamped with its
            // Time.time.
            if (Network.isServer) networkView.RPC("UpdateClientVars", RPCMode.Others, BeaversMain.playerTurn, BeaversMain.turnCounter, BeaversMain.DropBeavers, getName, BeaversMain.gameStarted, 
                BeaversMain.pressure, Time.time);
        }
    }
    /// <summary>
    /// Creates any missing job title objects for both teams, each 2 units above its beaver's lineup
    /// spot, then hides the opponent's titles; online it also hides the player's own titles until
    /// BeaverJobs shows them during setup.
    /// </summary>
    public virtual void JobText(int player)
    {
        int opponent = 1;
        if (player == 1) opponent = 2;
        for (int i = 0; i < 3; i++)
        {
            
            if (BeaverJob(player)[i] == null)
            {
                BeaverJob(player)[i] = (GameObject)Instantiate(jobTitles, new Vector3(21, -1.5f, 33.6f + i * 1.75f), Quaternion.Euler(-15, 90, 0));
                BeaverJob(player)[i].renderer.material.color = jobDefault;
            }
            if (BeaverJob(opponent)[i] == null)
            {
                BeaverJob(opponent)[i] = (GameObject)Instantiate(jobTitles, new Vector3(21, -1.5f, 33.6f + i * 1.75f), Quaternion.Euler(-15, 90, 0));
                BeaverJob(opponent)[i].renderer.material.color = jobDefault;
            }
            BeaverJob(opponent)[i].gameObject.active = false;
            if (!BeaversMain.hotseat) BeaverJob(player)[i].gameObject.active = false;
        }
    }
    /// <summary>
    /// Puts all three of a team's job tags back to Gather and removes status effects: Mud restores
    /// the normal mesh, Bees destroys the "Swarm" object and Out destroys the knockout acorn, both
    /// found under the beaver's root. Online the changes go through RPC or Network.Destroy so every
    /// peer sees them.
    /// </summary>
    public virtual void ResetJobs(int player)
    {
        for (int i = 0; i < 3; i++)
        {
            if (!BeaversMain.hotseat)
            {
                if (BeaverJob(player)[i].tag == beaverJobList[4]) networkView.RPC("UnmudMesh", RPCMode.All, player, i);
                if (BeaverJob(player)[i].tag == beaverJobList[3]) Network.Destroy(BeaverArray(player)[i].transform.root.Find("Swarm").gameObject);
                if (BeaverJob(player)[i].tag == beaverJobList[5]) Network.Destroy(BeaverArray(player)[i].transform.root.Find("KOAcornPre(Clone)").gameObject);
            }
            else
            {
                if (BeaverJob(player)[i].tag == beaverJobList[4]) UnmudMesh(player, i);
                if (BeaverJob(player)[i].tag == beaverJobList[3]) Destroy(BeaverArray(player)[i].transform.root.Find("Swarm").gameObject);
                if (BeaverJob(player)[i].tag == beaverJobList[5]) Destroy(BeaverArray(player)[i].transform.root.Find("KOAcornPre(Clone)").gameObject);                
            }
           
                BeaverJob(player)[i].GetComponent<MeshFilter>().mesh = jobMeshes[0];
                BeaverJob(player)[i].tag = beaverJobList[0];
        }
        // Empties the knockout list for both teams, since the list is static and shared.
        outBeavers = new GameObject[0];
    }
    /// <summary>
    /// Per-frame job phase for one team. Online it first hides the opposing team, then runs the
    /// one-time setup while jobStop is false. Each frame it moves beavers from the stung, mud and
    /// out lists into status jobs and lets a click cycle an unlocked beaver's job. Once jobsDone is
    /// set it counts the jobs, hides the titles, moves beavers to their attack or gather spots and
    /// syncs the result.
    /// </summary>
    public virtual void BeaverJobs(int player)
    {
        if (!BeaversMain.hotseat)
        {
            // Slot 0's collider state serves as the sign that the opposing team is still shown.
            if (player == 1 && BeaverArray(2)[0].transform.Find("BeavColli").collider.enabled == true)
                for (int i = 0; i < 3; i++) ShowBeavers(2, i, false);
            if (player == 2 && BeaverArray(1)[0].transform.Find("BeavColli").collider.enabled == true)
                for (int i = 0; i < 3; i++) ShowBeavers(1, i, false);
        }

        if ((player == 1 && jobStop1 == false) || (player == 2 && jobStop2 == false))
        {
            
            Camera.main.transform.position = new Vector3(29, -1.3f, 35.4f);
            Camera.main.transform.eulerAngles = new Vector3(15.5f, -90, 0);
            Camera.main.camera.fieldOfView = 45;
            
            Texter.guiCaption = true;
            // Centres the name caption from the surname length using integer division: "HOSER" has
            // 5 letters, (5 + 2) / 2 = 3, so the caption sits at z 37.1. h["surname" + player]
            // must already be set by SetNames or the hotseat save.
            GetComponent<Texter>().Caption(new Vector3(50, -6.7f, 40.1f - ((((char[])h["surname" + player]).Length + 2) / 2)), (string)h["familyName" + player], new Vector3(0, 0, -((((char[])h["surname" + player]).Length + 2) / 2)), nameColor, 0, "still");
            // Previous status jobs are cleared only once turnCounter reaches 1.5 or either side
            // has scored.
            if(BeaversMain.turnCounter >= 1.5f  || BeaversMain.score1 > 0 || BeaversMain.score2 > 0)
            for (int i = 0; i < 3; i++)
            {
                // Clears last turn's status. Mud restores the skin and Bees destroys the swarm.
                // For Out, a counter of 1 destroys the acorn and a higher counter resets to 0,
                // removing the beaver from outBeavers online. Every status tag then falls back to
                // Gather.
                if ((BeaverJob(player)[i].tag == beaverJobList[3] || BeaverJob(player)[i].tag == beaverJobList[4] || BeaverJob(player)[i].tag == beaverJobList[5]))
                { 
                    if (BeaversMain.hotseat)
                    {
                        if (BeaverJob(player)[i].tag == beaverJobList[4])
                        {
                            BeaverArray(player)[i].GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh = beaverMesh;
                            BeaverArray(player)[i].GetComponentInChildren<SkinnedMeshRenderer>().material = beaverSkin;
                        }
                        if (BeaverJob(player)[i].tag == beaverJobList[3]) Destroy(BeaverArray(player)[i].transform.root.Find("Swarm").gameObject);
                        if (BeaverJob(player)[i].tag == beaverJobList[5] && OutCount(player)[i] > 0)
                        {
                            if (OutCount(player)[i] == 1) Destroy(BeaverArray(player)[i].transform.root.Find("KOAcornPre(Clone)").gameObject);
                            else OutCount(player)[i] = 0;
                        }
                        
                    }
                    else
                    {
                        if (BeaverJob(player)[i].tag == beaverJobList[4]) networkView.RPC("UnmudMesh", RPCMode.All, player, i);
                        if (BeaverJob(player)[i].tag == beaverJobList[3]) Network.Destroy(BeaverArray(player)[i].transform.root.Find("Swarm").gameObject);
                        if (BeaverJob(player)[i].tag == beaverJobList[5] && OutCount(player)[i] > 0)
                        {
                            if (OutCount(player)[i] == 1)
                            {
                                Network.Destroy(BeaverArray(player)[i].transform.root.Find("KOAcornPre(Clone)").gameObject);
                            }
                            else
                            {
                                networkView.RPC("SetHashVarIntArray", RPCMode.All, "outCount" + player, i, 0);
                                // IndexOf gives -1 when the beaver is not in the list, and
                                // UnOutBeav ignores that index.
                                networkView.RPC("UnOutBeav", RPCMode.All, player, System.Array.IndexOf(outBeavers, BeaverArray(player)[i]));
                            }
                        }
                    }
                    
                    BeaverJob(player)[i].tag = beaverJobList[0];
                    BeaverJob(player)[i].GetComponent<MeshFilter>().mesh = jobMeshes[0];
                }  

                // Kinematic so the lineup stays still; the server also freezes team 2 here.
                BeaverArray(player)[i].rigidbody.isKinematic = true;
                if (Network.isServer)
                {
                    BeaverArray(2)[i].rigidbody.isKinematic = true;
                }
                // Animation.Play returns false when the clip could not start; only then is it
                // retried and, online, mirrored to the other peer.
                if (!BeaverArray(player)[i].animation.Play("blink"))
                {
                    BeaverArray(player)[i].animation.Play("blink");
                    if (!BeaversMain.hotseat) networkView.RPC("BeavAnimSet", RPCMode.Others, player, i, "blink");
                }
                    


                // Muddied beavers show a mud idle pose instead of blinking.
                if (mudBeavers.Length > 0) foreach (GameObject g in mudBeavers)
                    {
                        if (g == BeaverArray(player)[i]) BeaverArray(player)[i].animation.Play("mudIdle");
                    }
                // Plays "outcold" when the slot's beaver is in the list, and also for every list
                // entry while the slot's counter is above zero.
                if (outBeavers.Length > 0) foreach (GameObject g in outBeavers)
                    {
                        if (g == BeaverArray(player)[i] || OutCount(player)[i] > 0)
                        {
                            BeaverArray(player)[i].animation.Play("outcold");
                            if (!BeaversMain.hotseat) networkView.RPC("BeavAnimSet", RPCMode.Others, player, i, "outcold");
                        }
                    }                



                // Returns each beaver to its row spot from SpawnBeavers and shows its job title
                // and collider for clicking.
                BeaverArray(player)[i].transform.position = new Vector3(20, -3.5f, 33.6f + i * 1.75f);
                BeaverArray(player)[i].transform.rotation = Quaternion.Euler(0, 0, 0);
                BeaverJob(player)[i].gameObject.active = true;
                BeaverArray(player)[i].transform.Find("BeavColli").gameObject.active = true;
                
            }
            // Both flags are set, so the setup block does not run again until something clears
            // them.
            jobStop1 = true; jobStop2 = true;
            outCheck = true;
        }
        // Only colliders on layer 11 are hit by the mouse ray, within 100 units.
        int layerMask = 1 << 11;
        RaycastHit hit = new RaycastHit();
        Ray ray;

        ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        // Stung beavers get the Bees job. Hotseat removes them from the list directly, online
        // through UnstingMesh on every peer; RemoveAt builds a new array, so the foreach keeps
        // walking the old one.
        if (stungBeavers.Length > 0)
            for (int i = 0; i < 3; i++)
                foreach (GameObject s in stungBeavers)
                {
                    if (s == BeaverArray(player)[i])
                    {
                        BeaverJob(player)[i].tag = beaverJobList[3];
                        BeaverJob(player)[i].GetComponent<MeshFilter>().mesh = jobMeshes[3];

                        for (int k = 0; k < stungBeavers.Length; k++)
                            if (s == stungBeavers[k])
                            {
                                if (BeaversMain.hotseat)
                                {
                                    stungBeavers = RemoveAt(stungBeavers, k);
                                }
                                 else networkView.RPC("UnstingMesh", RPCMode.All, player, i , k);
                            }
                    }
                }

        // Muddied beavers get the Mud job and leave the list locally in both modes.
        if (mudBeavers.Length > 0)
            for (int i = 0; i < 3; i++)
                foreach (GameObject s in mudBeavers)
                {
                    if (s == BeaverArray(player)[i])
                    {
                        BeaverJob(player)[i].tag = beaverJobList[4];
                        BeaverJob(player)[i].GetComponent<MeshFilter>().mesh = jobMeshes[4];

                        for (int k = 0; k < mudBeavers.Length; k++)
                            if (s == mudBeavers[k])
                            {
                                mudBeavers = RemoveAt(mudBeavers, k);
                                print("mudarray length " + mudBeavers.Length);
                            }
                    }
                }
        // Runs once per setup. A beaver's first pass gives it the Out job and moves its acorn by
        // (1, -2, 0.7); its counter then rises by one per matching entry. The beaver leaves the
        // list only when its counter was already above zero, which means on a later pass.
        if (outBeavers.Length > 0 && outCheck)
        {
            for (int i = 0; i < 3; i++)
                foreach (GameObject s in outBeavers)
                {
                    if (s == BeaverArray(player)[i])
                    {
                        if (BeaverJob(player)[i].tag != beaverJobList[5])
                        {
                            Vector3 knockOut = BeaverArray(player)[i].transform.root.Find("KOAcornPre(Clone)").transform.position + new Vector3(1, -2, 0.7f);
                            BeaverArray(player)[i].transform.root.Find("KOAcornPre(Clone)").transform.position = knockOut;
                            BeaverJob(player)[i].tag = beaverJobList[5];
                        }
                         BeaverJob(player)[i].GetComponent<MeshFilter>().mesh = jobMeshes[5];

                        for (int k = 0; k < outBeavers.Length; k++)
                            if (s == outBeavers[k] && OutCount(player)[i] > 0)
                            {
                                if (BeaversMain.hotseat)
                                {
                                    outBeavers = RemoveAt(outBeavers, k);
                                    print("outarray length " + outBeavers.Length);
                                }
                                 
                                else networkView.RPC("UnOutBeav", RPCMode.All, player, k);
                            }
                        OutCount(player)[i] += 1;
                    }
                }
            outCheck = false;
        }
        

        if (Physics.Raycast(ray, out hit, 100, layerMask))
        {
            beavRollover = true;
            // A beaver with Bees, Mud or Out is locked: it is tinted red, and a muddy one plays
            // "wipe" at 1.5 speed.
            for (int i = 0; i < 3; i++) if (hit.collider == BeaverArray(player)[i].transform.Find("BeavColli").collider)
                {
                    if (BeaverJob(player)[i].tag != beaverJobList[3] && BeaverJob(player)[i].tag != beaverJobList[4]
                        && BeaverJob(player)[i].tag != beaverJobList[5])
                    {
                        BeaverJob(player)[i].renderer.material.color = jobHighlight;
                        if (Input.GetMouseButtonDown(0))
                        {
                            string t = BeaverJob(player)[i].tag;
                            // Each press moves one step in the loop Gather → Attack → Defend →
                            // Gather with meshes 1, 2 and 0, since GetMouseButtonDown is true only
                            // on the frame of the press.
                            if (t == beaverJobList[0])
                            {
                                BeaverJob(player)[i].GetComponent<MeshFilter>().mesh = jobMeshes[1];
                                BeaverJob(player)[i].tag = beaverJobList[1];
                            }
                            else if (t == beaverJobList[1])
                            {
                                BeaverJob(player)[i].GetComponent<MeshFilter>().mesh = jobMeshes[2];
                                BeaverJob(player)[i].tag = beaverJobList[2];
                            }
                            else if (t == beaverJobList[2])
                            {
                                BeaverJob(player)[i].GetComponent<MeshFilter>().mesh = jobMeshes[0];
                                BeaverJob(player)[i].tag = beaverJobList[0];
                            }
                        }
                    }
                    else
                    {
                        BeaverJob(player)[i].renderer.material.color = new Color(1, 0.3f, 0.3f, 1);
                        if (BeaverJob(player)[i].tag == beaverJobList[4])
                        {
                            BeaverArray(player)[i].animation.Play("wipe");
                            BeaverArray(player)[i].animation["wipe"].speed = 1.5f;
                        }
                    }
                }
                else
                {
                    // Titles of beavers not under the mouse go back to the default colour.
                    BeaverJob(player)[i].renderer.material.color = jobDefault;
                }
        }
        else if (beavRollover == true)
        {
            for (int i = 0; i < 3; i++)
            {
                BeaverJob(player)[i].renderer.material.color = jobDefault;
            }
            beavRollover = false;
        }
        // OnGUI's Done sets jobsDone and then calls this method directly, so the tally runs once.
        // Status jobs count toward nothing: tags Gather, Attack, Attack add 1 to forrageTotal and
        // 2 to both shotTotal and shotCount.
        if (jobsDone == true)
        {
            for (int i = 0; i < 3; i++)
            {
                if (BeaverJob(player)[i].tag == beaverJobList[0]) forrageTotal++;
                if (BeaverJob(player)[i].tag == beaverJobList[1]) { shotTotal++; BeaversMain.shotCount++; }
                if (BeaverJob(player)[i].tag == beaverJobList[2]) defendTotal++;
                BeaverJob(player)[i].gameObject.active = false;
                if (!BeaversMain.hotseat)
                {
                    // Sends each final job tag so the other peer's copy of this team's titles
                    // matches.
                    networkView.RPC("SetHashVarTag", RPCMode.Others, "beaverJob" + player, i, BeaverJob(player)[i].tag);
                    Debug.Log("player " + player + " job " + i + " " + BeaverJob(player)[i].tag);
                }
                
            }
            if (BeaversMain.hotseat) AttackPositions(BeaversMain.playerTurn);
            else
            {
                // Online each peer places its own team, the server team 1 and the client team 2;
                // the server also advances the client's deckcut by its forage total.
                if (Network.isServer)
                {
                    AttackPositions(1);
                    networkView.RPC("SetDeckcut", RPCMode.Others, (forrageTotal + WoodCardDeck.deckcut));
                }
                else
                    AttackPositions(2);
                // Stores the (forage, shot, defend) totals under this team's jobCount key and
                // sends them to every peer.
                h["jobCount" + player] = new Vector3(forrageTotal, shotTotal, defendTotal);
                networkView.RPC("SetHashVarV3", RPCMode.All, "jobCount" + player, h["jobCount" + player]);
                // In early turns the player's team is revealed to the other peer after jobs are
                // submitted.
                if (BeaversMain.turnCounter < 3) for (int i = 0; i < 3; i++) networkView.RPC("ShowBeavers", RPCMode.Others, player, i, true);
            }
            // Makes DefencePlace start with the first defender following the reticle.
            firstRnd = true;
        }
        if (player == 1) jobStop1 = true;
        else jobStop2 = true;
    }
    /// <summary>
    /// Called every frame in the defence round. It looks at slot dp: a non-defender is skipped by
    /// moving the cursor on, while a defender follows the reticle 2 units above it while firstRnd
    /// is true and is placed on a click. After slot 2 the cursor wraps to 0 and firstRnd goes
    /// false, so with no defenders that happens within three frames.
    /// </summary>
    public virtual void DefencePlace(int player)
    {

        if (BeaverJob(player)[dp].tag == beaverJobList[2])
        {
            if (BeaversMain.hotseat == true) BeaverArray(player)[dp].animation.Play("defend");
            else
            {
                networkView.RPC("BeavAnimSet", RPCMode.All, player, dp, "defend");
                // Online the defender's collider is turned off on every peer while it is still
                // kinematic.
                if(BeaverArray(player)[dp].rigidbody.isKinematic == true) networkView.RPC("BeavColli2Server", RPCMode.All, player, dp, false);
            }

            if (firstRnd == true)
            {
                BeaverArray(player)[dp].transform.Find("BeavColli").gameObject.active = false;
                Vector3 defPos = Reticle.reticle.transform.position + new Vector3(0, 2, 0);
                BeaverArray(player)[dp].transform.position = defPos;
                if (!Network.isServer && !BeaversMain.hotseat) networkView.RPC("BeavPos2Server", RPCMode.Others, BeaverArray(player)[dp].transform.position, dp);
            }

            
            // Mouse coordinates start at the bottom left, so clicks in the bottom 100 pixels,
            // where the Done button area sits, do not place a defender.
            if (!(new Rect(0, 0, Screen.width, 100)).Contains(Input.mousePosition) && Input.GetMouseButtonDown(0))
            {
                Debug.Log(BeaverArray(player)[dp].name + " place " + dp);
                Vector3 defPos = Reticle.reticle.transform.position + new Vector3(0, 2, 0);
                BeaverArray(player)[dp].transform.position = defPos;
                // Faces 90° for team 1 and 90 - 180 = -90° for team 2.
                BeaverArray(player)[dp].transform.rotation = Quaternion.Euler(0, (90 - 180 * (player - 1)), 0);
                if (BeaversMain.hotseat == true)
                {
                    BeaverArray(player)[dp].rigidbody.isKinematic = false;
                    BeaverArray(player)[dp].transform.Find("BeavColli").gameObject.active = true;
                    BeaverArray(player)[dp].transform.Find("VisionZone").gameObject.active = false;
                }
                else
                {
                    if (!Network.isServer) networkView.RPC("BeavPos2Server", RPCMode.Others, BeaverArray(player)[dp].transform.position, dp);
                    networkView.RPC("BeavDef2Server", RPCMode.All, player, dp);
                }
                if (dp < 2) dp += 1;
                else
                {
                    dp = 0;
                    firstRnd = false;
                }
            }
        }
        else
        {
            // Non-defender slots use the same wrap rule as placed ones.
            if (dp < 2) dp += 1;
            else
            {
                dp = 0;
                firstRnd = false;
            }
        }
        
    }
    /// <summary>
    /// Moves each beaver to a fixed spot on its team's side. Attackers and status-job beavers fill
    /// the attack slots in slot order, gatherers fill the gather slots, and defenders are left
    /// where they were placed. Team 1 faces 90° and team 2 faces -90°.
    /// </summary>
    public virtual void AttackPositions(int player)
    {
        int attackSlot = 0;
        int gatherSlot = 0;
        for (int i = 0; i < 3; i++)
        {
            BeaverArray(player)[i].rigidbody.isKinematic = true;
            if (player == 1)
            {
                BeaverArray(player)[i].transform.rotation = Quaternion.Euler(0, 90, 0);
            }
            else
            {
                BeaverArray(player)[i].transform.rotation = Quaternion.Euler(0, -90, 0);
            }
            // Status-job beavers are placed on the attack slots along with attackers; attackSlot
            // counts the slots used, so at most three cases can come up.
            if ((BeaverJob(player)[i].tag == beaverJobList[1] || BeaverJob(player)[i].tag == beaverJobList[3]
                      || BeaverJob(player)[i].tag == beaverJobList[4] || BeaverJob(player)[i].tag == beaverJobList[5]))
            {
                if (player == 1)
                {
                    switch (attackSlot)
                    {
                        case 0:
                            // Only the first attack slot has its collider turned off, locally in
                            // hotseat and on every peer online.
                            BeaverArray(player)[i].transform.position = new Vector3(-0.281f, -7.028f, 50.19f);
                            if (BeaversMain.hotseat)
                            {
                                BeaverArray(player)[i].transform.Find("BeavColli").gameObject.active = false;
                            }
                            else networkView.RPC("BeavColli2Server", RPCMode.All, player, i, false);
                            break;
                        case 1:
                            BeaverArray(player)[i].transform.position = new Vector3(3.335f, -9.048f, 50.238f);
                            break;
                        case 2:
                            BeaverArray(player)[i].transform.position = new Vector3(0.2675f, -4.38f, 51.412f);
                            break;
                    }
                }
                else
                {
                    switch (attackSlot)
                    {
                        case 0:
                            BeaverArray(player)[i].transform.position = new Vector3(-0.281f, -7.028f, 18.4f);
                            if (BeaversMain.hotseat == true)
                            {
                                BeaverArray(player)[i].transform.Find("BeavColli").gameObject.active = false;
                                
                            }
                            else networkView.RPC("BeavColli2Server", RPCMode.All, player, i, false);
                            break;
                        case 1:
                            BeaverArray(player)[i].transform.position = new Vector3(3.335f, -9.048f, 18.4f);
                            break;
                        case 2:
                            BeaverArray(player)[i].transform.position = new Vector3(0.2675f, -4.38f, 17.2f);
                            break;
                    }
                }                
                attackSlot += 1; 
            }

            // Gatherers take up to three gather spots in the order they appear.
            if (BeaverJob(player)[i].tag == beaverJobList[0])
            {
                if (player == 1)
                {
                    switch (gatherSlot)
                    {
                        case 0:
                            BeaverArray(player)[i].transform.position = new Vector3(-10.033f, -7.015f, 46.73f);
                            break;
                        case 1:
                            BeaverArray(player)[i].transform.position = new Vector3(-16.654f, -6.935f, 41.01f);
                            break;
                        case 2:
                            BeaverArray(player)[i].transform.position = new Vector3(-18.263f, -7.218f, 37.528f);
                            break;
                    }
                }
                else
                {
                    switch (gatherSlot)
                    {
                        case 0:
                            BeaverArray(player)[i].transform.position = new Vector3(-12f, -7.015f, 23.8f);
                            break;
                        case 1:
                            BeaverArray(player)[i].transform.position = new Vector3(-15.85f, -8.33f, 27.03f);
                            break;
                        case 2:
                            BeaverArray(player)[i].transform.position = new Vector3(-10f, -12.98f, 31.21f);
                            break;
                    }
                }
                gatherSlot += 1;
            }
            // Online the client reports each of its beavers' position and rotation to the server,
            // whose BeavPos2Server writes only team 2 slots.
            if (Network.isServer == false && BeaversMain.hotseat == false)
            {
                networkView.RPC("BeavPos2Server", RPCMode.Others, BeaverArray(player)[i].transform.position, i);
                networkView.RPC("BeavRot2Server", RPCMode.Others, BeaverArray(player)[i].transform.rotation, i);
            }
           
        }
        
    }
    /// <summary>
    /// Restores a beaver's normal mesh and skin on every peer after mud.
    /// </summary>
    [RPC]
    public virtual void UnmudMesh( int player, int index)
    {
        if (!ValidBeaver(player, index)) return;
        BeaverArray(player)[index].GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh = beaverMesh;
        BeaverArray(player)[index].GetComponentInChildren<SkinnedMeshRenderer>().material = beaverSkin;
    }
    /// <summary>
    /// Removes one entry from stungBeavers by position in the list; only arrayIndex is used, and
    /// out-of-range values are ignored.
    /// </summary>
    [RPC]
    public virtual void UnstingMesh(int player, int index, int arrayIndex)
    {
        if (arrayIndex < 0 || arrayIndex >= stungBeavers.Length) return;
        stungBeavers = RemoveAt(stungBeavers, arrayIndex);
       
    }
    /// <summary>
    /// Removes one entry from outBeavers by position; the -1 sent when the beaver is not in the
    /// list is ignored.
    /// </summary>
    [RPC]
    public virtual void UnOutBeav(int player, int index)
    {
        if (index < 0 || index >= outBeavers.Length) return;
        outBeavers = RemoveAt(outBeavers, index);
        
    }
    /// <summary>
    /// Local reset of a team's status visuals (mud skin, swarm, acorn). It also empties all three
    /// status lists and zeroes all five knockout counters of both teams, not just this team's.
    /// </summary>
    public virtual void UnstingUnmud(int player)
    {
        for (int i = 0; i < 3; i++)
        {
            if (BeaverJob(player)[i].tag == beaverJobList[4])
            {
                BeaverArray(player)[i].GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh = beaverMesh;
                BeaverArray(player)[i].GetComponentInChildren<SkinnedMeshRenderer>().material = beaverSkin;
            }
            if (BeaverJob(player)[i].tag == beaverJobList[3]) Destroy(BeaverArray(player)[i].transform.root.Find("Swarm").gameObject);
            if (BeaverJob(player)[i].tag == beaverJobList[5]) Destroy(BeaverArray(player)[i].transform.root.Find("KOAcornPre(Clone)").gameObject);
        }
        stungBeavers = new GameObject[0];
        mudBeavers = new GameObject[0];
        outBeavers = new GameObject[0];
        for (int i = 0; i < 5; i++) { OutCount(1)[i] = 0; OutCount(2)[i] = 0; } 
        
    }
    public virtual void OnMouseOver()
    {

    }
    /// <summary>
    /// Draws the turn's panels in order: family-name entry, job Done, defence Done and the attack
    /// round's final Done. It also shows the aiming arrow, and each Done press sets the flags that
    /// Update and BeaverJobs act on next.
    /// </summary>
    public virtual void OnGUI()
    {
        GUI.skin = customSkin;

        if (getName == true)
        {
            // Panel 300 pixels wide, placed 136 pixels left of screen centre and 300 pixels above
            // the bottom.
            GUI.BeginGroup(new Rect(Screen.width / 2 - 73 - 63, Screen.height - 300, 300, 300), "", "IntroStump");
            if (BeaversMain.hotseat == true)
            {
                // Hotseat edits the current player's name in place, up to 10 characters;
                // h["familyName"] must hold a string.
                h["familyName" + BeaversMain.playerTurn] = GUI.TextField(new Rect(62, 100, 120, 30), (string)h["familyName" + BeaversMain.playerTurn], 10);
                if (GUI.Button(new Rect(62 + 119, 100, 42, 30), "", "SaveBtn"))
                {
                    GetComponent<Texter>().ClearAll();
                    // Save turns the typed text into the surname characters and the "the^NAME's"
                    // display form, then opens the job phase for the current player.
                    h["surname" + BeaversMain.playerTurn] = ((string)h["familyName" + BeaversMain.playerTurn]).ToCharArray();
                    h["familyName" + BeaversMain.playerTurn] = "the^" + ((string)h["familyName" + BeaversMain.playerTurn]).ToUpper() + "'s";
                    getName = false;
                    BeaversMain.controlPanel = true;
                    jobsDone = false;
                    JobText(BeaversMain.playerTurn);
                    if (BeaversMain.playerTurn == 1) jobStop1 = false; else jobStop2 = false;
                }
            }
            else
            {
                // Online each peer edits only its own team's name: the server team 1 and the
                // client team 2.
                if (Network.isServer)
                    h["familyName1"] = GUI.TextField(new Rect(62, 100, 120, 30), (string)h["familyName1"],10);
                else h["familyName2"] = GUI.TextField(new Rect(62, 100, 120, 30), (string)h["familyName2"],10);

                if (GUI.Button(new Rect(62 + 119, 100, 42, 30), "", "SaveBtn"))
                {
                    GetComponent<Texter>().ClearAll();
                    // SetNames goes to all peers, the sender included, so both keep the same three
                    // name entries.
                    if (Network.isServer) networkView.RPC("SetNames", RPCMode.All, 1, h["familyName1"]); else networkView.RPC("SetNames", RPCMode.All, 2, h["familyName2"]);
                    getName = false;
                    BeaversMain.controlPanel = true;
                    jobsDone = false;
                    if (Network.isServer) jobStop1 = false; else jobStop2 = false;
                }
            }
            GUI.EndGroup();
            
        }
        if (!jobsDone && BeaversMain.controlPanel == true)
        {
            GUILayout.BeginArea(new Rect(Screen.width - 159, Screen.height - 128, 159, 134));

            // Clicks in the bottom-right area, where the button group sits, play the wood sound.
            if (new Rect(Screen.width - 159, 0, 159, 134).Contains(Input.mousePosition) && Input.GetMouseButtonDown(0)) GetComponent<BeaverGUI>().WoodSound(1);
            // jobsDone must be set before BeaverJobs is called, or the tally branch would not run
            // this frame.
            if (GUILayout.Button("Done", "DoneButton"))
            {
                jobsDone = true;
                GetComponent<Texter>().ClearGUIText();

                // Marks one shot box per attacker; shotBoxArray must hold at least shotTotal
                // entries.
                for (int i = 0; i < shotTotal; i++) BeaversMain.shotBoxArray[i] = true;

                if (BeaversMain.hotseat)  BeaverJobs(BeaversMain.playerTurn);
                else if (Network.isServer) BeaverJobs(1); else BeaverJobs(2);
                int opponent = 1;
                if (BeaversMain.playerTurn == 1) opponent = 2;
                // Turns off the current team's vision zones and turns on the opposing team's zones
                // only for beavers whose job is Defend.
                for (int i = 0; i < 3; i++)
                {
                    BeaverArray(BeaversMain.playerTurn)[i].transform.Find("VisionZone").gameObject.active = false;

                    if (h["beaverJob" + opponent] != null && BeaverJob(opponent)[i].tag == beaverJobList[2])
                    {
                        if (BeaversMain.hotseat == true) BeaverArray(opponent)[i].transform.Find("VisionZone").gameObject.active = true;
                        else
                        {
                            Debug.Log("Active Vision zone on " + opponent);
                            networkView.RPC("BeavVis2Server", RPCMode.All, opponent, i, true);
                        }
                    }


                }
                // When there are defenders, the camera looks at the player's own side and the
                // defence round starts at slot 0. The caption's z is 48 - (turn - 1)·27, which
                // gives 48 for team 1 and 21 for team 2.
                if (defendTotal > 0)
                {
                    if (BeaversMain.hotseat == true)
                    {
                        if (BeaversMain.playerTurn == 1)
                        {
                            Camera.main.transform.position = new Vector3(0, -2, 25);
                            Camera.main.transform.eulerAngles = new Vector3(25, 0, 0);
                            Camera.main.camera.fieldOfView = 45;
                        }
                        else
                        {
                            Camera.main.transform.position = new Vector3(0, -2, 45);
                            Camera.main.transform.eulerAngles = new Vector3(25, 180, 0);
                            Camera.main.camera.fieldOfView = 45;
                        }
                        GetComponent<Texter>().Caption(new Vector3(6, -5, 48 - ((BeaversMain.playerTurn - 1) * 27)), "place^defenders",
                        new Vector3(0, 0, 0), defendColor, 2, "still");
                    }
                    else
                    {
                        if (Network.isServer)
                        {
                            Camera.main.transform.position = new Vector3(0, -2, 25);
                            Camera.main.transform.eulerAngles = new Vector3(25, 0, 0);
                            Camera.main.camera.fieldOfView = 45;
                            GetComponent<Texter>().Caption(new Vector3(6, -5, 48), "place^defenders",
                            new Vector3(0, 0, 0), defendColor, 2, "still");
                        }
                        else
                        {
                            Camera.main.transform.position = new Vector3(0, -2, 45);
                            Camera.main.transform.eulerAngles = new Vector3(25, 180, 0);
                            Camera.main.camera.fieldOfView = 45;
                            GetComponent<Texter>().Caption(new Vector3(6, -5, 21), "place^defenders",
                            new Vector3(0, 0, 0), defendColor, 2, "still");
                        }
                    }
                    defenceRound = true;
                    dp = 0;
                }
                else if(BeaversMain.hotseat == true)
                {
                    // Hotseat with no defenders goes straight to attack; with no shots, autoPress
                    // ends the attack round on the next OnGUI pass.
                    if (shotTotal > 0)
                    {
                        if (BeaversMain.playerTurn == 1 )
                        {
                            Camera.main.transform.position = new Vector3(14.80f, 3.9f, 56);
                            Camera.main.transform.eulerAngles = new Vector3(28, -150, 0);
                            Camera.main.camera.fieldOfView = 45;
                        }
                        else
                        {
                            Camera.main.transform.position = new Vector3(8.768896f, 4, 10);
                            Camera.main.transform.eulerAngles = new Vector3(25, -18, 0);
                            Camera.main.camera.fieldOfView = 45;
                        }
                        defenceRound = false;
                        attackRound = true;
                    }
                    else
                    {
                        defenceRound = false;
                        attackRound = true;
                        autoPress = true;
                    }
                }
                else
                {
                    // Online, reporting phaseReady = 1 to every peer lets Update start the attack
                    // once both sides have reported.
                    if (Network.isServer)
                    {
                        networkView.RPC("SetHashVarInt", RPCMode.All, "phaseReady1", 1);
                        Camera.main.transform.position = new Vector3(14.80f, 3.9f, 56);
                        Camera.main.transform.eulerAngles = new Vector3(28, -150, 0);
                        Camera.main.camera.fieldOfView = 45;
                    }
                    else
                    {
                        networkView.RPC("SetHashVarInt", RPCMode.All, "phaseReady2", 1);
                        Camera.main.transform.position = new Vector3(8.768896f, 4, 10);
                        Camera.main.transform.eulerAngles = new Vector3(25, -18, 0);
                        Camera.main.camera.fieldOfView = 45;
                    }
                    defenceRound = false;
                    if (shotTotal == 0) autoPress = true;
                }
            }
            GUILayout.EndArea();
        }
        // Finishing defence starts the attack round in hotseat; online it reports phaseReady = 1
        // for Update's handshake.
        if (defenceRound == true)
        {
            GUILayout.BeginArea(new Rect(Screen.width - 159, Screen.height - 128, 159, 134));

            if (new Rect(Screen.width - 159, 0, 159, 134).Contains(Input.mousePosition) && Input.GetMouseButtonDown(0)) GetComponent<BeaverGUI>().WoodSound(1);
            if (GUILayout.Button("Done", "DoneButton"))
            {
                if (BeaversMain.hotseat == true)
                {
                    if (BeaversMain.playerTurn == 1)
                    {
                        Camera.main.transform.position = new Vector3(14.80f, 3.9f, 56);
                        Camera.main.transform.eulerAngles = new Vector3(28, -150, 0);
                        Camera.main.camera.fieldOfView = 45;
                    }
                    else
                    {
                        Camera.main.transform.position = new Vector3(8.768896f, 4, 10);
                        Camera.main.transform.eulerAngles = new Vector3(25, -24, 0);
                        Camera.main.camera.fieldOfView = 45;
                    }
                    attackRound = true;
                }
                else
                {
                   
                    if (Network.isServer)
                    {
                        Camera.main.transform.position = new Vector3(14.80f, 3.9f, 56);
                        Camera.main.transform.eulerAngles = new Vector3(28, -150, 0);
                        Camera.main.camera.fieldOfView = 45;
                        networkView.RPC("SetHashVarInt", RPCMode.All, "phaseReady1", 1);
                    }
                    else
                    {
                        Camera.main.transform.position = new Vector3(8.768896f, 4, 10);
                        Camera.main.transform.eulerAngles = new Vector3(25, -24, 0);
                        Camera.main.camera.fieldOfView = 45;
                        networkView.RPC("SetHashVarInt", RPCMode.All, "phaseReady2", 1);
                    }


                }
                
                
                defenceRound = false;
                if (shotTotal == 0) autoPress = true;

            }
            GUILayout.EndArea();


        }

        // The arrow shows only while attacking with shots left, when no shot is in flight and the
        // mouse is above the bottom 140 pixels.
        if (attackRound == true && shotTotal > 0 && !BeaversMain.shotBoo && new Rect(0, 0, Screen.width, 140).Contains(Input.mousePosition) != true)
        {
            if (targetArrow.gameObject.active == false) targetArrow.gameObject.active = true;
            AttackShotPath(BeaversMain.playerTurn, Reticle.reticle.transform.position);
        }
        else if ((targetArrow) && targetArrow.gameObject.active == true) targetArrow.gameObject.active = false;
        // The attack round can end only when no shots or live bombs remain and the game is not
        // lost; the shot counters are cleared on every pass while this panel is up.
        if (attackRound == true && shotTotal == 0 && liveBombs == 0 && Pressure.youlose == false)
        {
            targetArrow.gameObject.active = false;
            GUILayout.BeginArea(new Rect(Screen.width - 159, Screen.height - 128, 159, 134));
            BeaversMain.shotCount = 0; Shooter.timeLaunch = false;
            BeaversMain.shootTurn = 0;
            
            if (new Rect(Screen.width - 159, 0, 159, 134).Contains(Input.mousePosition) && Input.GetMouseButtonDown(0)) GetComponent<BeaverGUI>().WoodSound(1);
            // autoPress ends the round without a click when there was nothing to shoot.
            if (GUILayout.Button("Done", "DoneButton") || autoPress)
            {
                if (BeaversMain.hotseat)
                {
                    if (BeaversMain.playerTurn == 1)
                    {                        
                        Camera.main.transform.position = new Vector3(0, -2, 29);
                        Camera.main.transform.eulerAngles = new Vector3(25, 0, 0);
                        Camera.main.camera.fieldOfView = 45;
                    }
                    else
                    {
                        Camera.main.transform.position = new Vector3(0, -2, 44);
                        Camera.main.transform.eulerAngles = new Vector3(25, 180, 0);
                        Camera.main.camera.fieldOfView = 45;
                    }
                    // Hotseat goes straight to the wood shop for the current player; online,
                    // reporting phaseReady = 2 lets Update decide.
                    BeaversMain.woodshop = true;
                    attackRound = false;
                    defendTotal = 0;
                    WoodCardDeck.cardTimer = Time.time;
                    GameObject.Find("LogCam").GetComponent<WoodCardDeck>().WoodShop(BeaversMain.playerTurn);
                }
                else
                {
                    if (Network.isServer) networkView.RPC("SetHashVarInt", RPCMode.All, "phaseReady1", 2);
                    else networkView.RPC("SetHashVarInt", RPCMode.All, "phaseReady2", 2);
                    attackRound = false;
                    defendTotal = 0;
                }
                autoPress = false;
            }
            GUILayout.EndArea();
        }
    }
    /// <summary>
    /// Eases the team's slot 0 beaver toward the bomb position its DefenceZone reports while a bomb
    /// is in range. At 60 fps the Lerp factor is about 2/60 ≈ 0.033, so each frame covers about 3%
    /// of the remaining gap.
    /// </summary>
    public virtual void Defend(int player)
    {
        if (BeaverArray(player)[0].transform.Find("VisionZone").GetComponent<DefenceZone>().inRange == true)
        {
            Vector3 bomSpot = Vector3.Lerp(BeaverArray(player)[0].transform.position, BeaverArray(player)[0].transform.Find("VisionZone").GetComponent<DefenceZone>().bombPos,
                Time.deltaTime * 2);
            BeaverArray(player)[0].transform.position = bomSpot;


        }
    }
    
    /// <summary>
    /// Each frame it starts the spawn coroutine when requested and, online, advances the phase
    /// handshake. It then runs BeaverJobs while jobs are open and DefencePlace during the defence
    /// round.
    /// </summary>
    public virtual void Update()
    {
        if (BeaversMain.DropBeavers) StartCoroutine(SpawnBeavers(BeaversMain.playerTurn));
        if (!BeaversMain.hotseat)
        {

            // Both sides at -1 swaps the turn, zeroes both phase values and playerHold, and
            // reopens job setup for both teams. These casts need the int entries that Main seeds.
            if ((int)h["phaseReady1"] == -1 && (int)h["phaseReady2"] == -1)
            {
                if (BeaversMain.playerTurn == 1) BeaversMain.playerTurn = 2; else BeaversMain.playerTurn = 1;
                playerHold = 0;
                h["phaseReady1"] = 0;
                h["phaseReady2"] = 0;
                reQueue = true;
                jobStop1 = false;
                jobStop2 = false;
            }
            if (Network.isServer)
            {
                // When the client is at -1 and the server is not, the server just sets playerHold
                // to 1.
                if ((int)h["phaseReady1"] == -1 && (int)h["phaseReady2"] > -1 && playerHold == 0) playerHold = 1;

                // If the server finishes first, it reveals team 2 on its own screen once.
                if ((int)h["phaseReady1"] == 1 && (int)h["phaseReady2"] == 0 && playerHold == 0)
                {
                    playerHold = 1;
                    for (int i = 0; i < 3; i++) ShowBeavers(2, i, true);
                }
                // Both ready: pressure starts. On team 1's turn, team 1's vision zones go off,
                // team 2's defenders get vision and colliders, the other team 2 beavers lose
                // vision, and the attack round begins.
                if ((int)h["phaseReady1"] == 1 && (int)h["phaseReady2"] == 1 && playerHold <= 1)
                {
                    playerHold = 2;
                    BeaversMain.pressure = true;
                    if (BeaversMain.playerTurn == 1)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            networkView.RPC("BeavVis2Server", RPCMode.All, 1, i, false);
                            if (BeaverJob(2)[i].tag == beaverJobList[2])
                            {
                                networkView.RPC("BeavVis2Server", RPCMode.All, 2, i, true);
                                networkView.RPC("BeavColli2Server", RPCMode.All, 2, i, true);
                            }
                            if (BeaverJob(2)[i].tag != beaverJobList[2])
                            {
                                networkView.RPC("BeavVis2Server", RPCMode.All, 2, i, false);
                            }
                        }
                        attackRound = true;
                    }

                    for (int i = 0; i < 3; i++) ShowBeavers(2, i, true);
                }
                // The client has finished its attack (2) while the server waits at 1 and is not
                // attacking, so the server attacks next from cannonA with the same vision setup.
                if ((int)h["phaseReady1"] == 1 && (int)h["phaseReady2"] == 2 && !attackRound)
                {
                    attackRound = true;
                    for (int i = 0; i < 3; i++)
                        {
                            networkView.RPC("BeavVis2Server", RPCMode.All, 1, i, false);
                            if (BeaverJob(2)[i].tag == beaverJobList[2])
                            {
                                networkView.RPC("BeavVis2Server", RPCMode.All, 2, i, true);
                                networkView.RPC("BeavColli2Server", RPCMode.All, 2, i, true);
                            }
                            if (BeaverJob(2)[i].tag != beaverJobList[2])
                            {
                                networkView.RPC("BeavVis2Server", RPCMode.All, 2, i, false);
                            }
                            
                        }
                        BeaversMain.currentCannon = GetComponent<BeaversMain>().cannonA;
                }
                // Once the server's attack is over and the client is neither at 1 nor -1, the
                // server enters the wood shop for team 1 and resets its own phase value to 0 on
                // all peers.
                if ((int)h["phaseReady1"] == 2 && (int)h["phaseReady2"] != 1 && (int)h["phaseReady2"] != -1)
                {
                    playerHold = 0;
                    Camera.main.transform.position = new Vector3(0, -2, 29);
                    Camera.main.transform.eulerAngles = new Vector3(25, 0, 0);
                    Camera.main.camera.fieldOfView = 45;
                    BeaversMain.DropBeavers = false;
                    BeaversMain.woodshop = true;
                    attackRound = false;
                    defendTotal = 0;
                    WoodCardDeck.cardTimer = Time.time;
                    GameObject.Find("LogCam").GetComponent<WoodCardDeck>().WoodShop(1);
                    networkView.RPC("SetHashVarInt", RPCMode.All, "phaseReady1", 0);



                    Debug.Log("phase 1 = " + h["phaseReady1"]);

                }
            }
            else
            {
                // Client-side mirror of the server block with the teams swapped; it attacks from
                // cannonB.
                if ((int)h["phaseReady1"] > -1 && (int)h["phaseReady2"] == -1 && playerHold == 0) playerHold = 1;

                if ((int)h["phaseReady1"] == 0 && (int)h["phaseReady2"] == 1 && playerHold == 0)
                {
                    playerHold = 1;
                    for (int i = 0; i < 3; i++) ShowBeavers(1, i, true);
                }
                if ((int)h["phaseReady1"] == 1 && (int)h["phaseReady2"] == 1 && playerHold <= 1)
                {
                    playerHold = 2;
                    BeaversMain.pressure = true;
                    if (BeaversMain.playerTurn == 2)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            networkView.RPC("BeavVis2Server", RPCMode.All, 2, i, false);
                            if (BeaverJob(1)[i].tag == beaverJobList[2])
                            {
                                networkView.RPC("BeavVis2Server", RPCMode.All, 1, i, true);
                                networkView.RPC("BeavColli2Server", RPCMode.All, 1, i, true);
                            }
                            if (BeaverJob(1)[i].tag != beaverJobList[2])
                            {
                                networkView.RPC("BeavVis2Server", RPCMode.All, 1, i, false);
                            }
                        }
                        attackRound = true;
                    }
                    for (int i = 0; i < 3; i++) ShowBeavers(1, i, true);
                }
                if ((int)h["phaseReady1"] == 2 && (int)h["phaseReady2"] == 1 && !attackRound)
                {
                    attackRound = true;
                    for (int i = 0; i < 3; i++)
                        {
                            networkView.RPC("BeavVis2Server", RPCMode.All, 2, i, false);
                            Debug.Log("!!!!!!!!" + BeaverJob(1)[i].tag + "!!!!" + Time.time);
                            if (BeaverJob(1)[i].tag == beaverJobList[2])
                            {
                                networkView.RPC("BeavVis2Server", RPCMode.All, 1, i, true);
                                networkView.RPC("BeavColli2Server", RPCMode.All, 1, i, true);
                            }
                            else
                            {
                                Debug.Log("!!!!!!!!" + BeaverJob(1)[i].tag + "!!!!novis" + Time.time);
                                networkView.RPC("BeavVis2Server", RPCMode.All, 1, i, false);
                            }
                        }
                        BeaversMain.currentCannon = GetComponent<BeaversMain>().cannonB;
                    
                    
                }
                // The client enters the wood shop for team 2 once its attack is over and the
                // server is neither at 1 nor -1.
                if ((int)h["phaseReady1"] != 1 && (int)h["phaseReady1"] != -1 && (int)h["phaseReady2"] == 2)
                {
                    playerHold = 0;
                    Camera.main.transform.position = new Vector3(0, -2, 44);
                    Camera.main.transform.eulerAngles = new Vector3(25, 180, 0);
                    Camera.main.camera.fieldOfView = 45;
                    BeaversMain.DropBeavers = false;
                    BeaversMain.woodshop = true;
                    attackRound = false;
                    defendTotal = 0;
                    WoodCardDeck.cardTimer = Time.time;
                    GameObject.Find("LogCam").GetComponent<WoodCardDeck>().WoodShop(2);
                    networkView.RPC("SetHashVarInt", RPCMode.All, "phaseReady2", 0);
                    Debug.Log("phase 2 = " + h["phaseReady2"]);

                }
            }
        }
        
        // Job selection runs every frame until Done. It is skipped while the team's event flag is
        // set or the panel is closed, and online each peer runs only its own team.
        if (!jobsDone)
        if (BeaversMain.hotseat)
        {
            if (BeaversMain.playerTurn == 2 && BeaversMain.event2 == false && BeaversMain.controlPanel == true) BeaverJobs(2);
            if (BeaversMain.playerTurn == 1 && BeaversMain.event1 == false && BeaversMain.controlPanel == true) BeaverJobs(1);
        }
        else
        {
            if (!Network.isServer && BeaversMain.event2 == false && BeaversMain.controlPanel == true && BeaversMain.gameStarted == true) BeaverJobs(2);
            if (Network.isServer && BeaversMain.event1 == false && BeaversMain.controlPanel == true && BeaversMain.gameStarted == true) BeaverJobs(1);
        }

        // Defender placement runs each frame of the defence round, for the current team in hotseat
        // and for the peer's own team online.
        if (defenceRound == true) if (BeaversMain.hotseat == true) DefencePlace(BeaversMain.playerTurn);
            else if (Network.isServer) DefencePlace(1); else DefencePlace(2);

        
    }
    /// <summary>
    /// Seeds the shared state: job names that double as tags, default family names, and boxed
    /// jobCount and phaseReady values. It also adds the knockout counter arrays and zeroes them,
    /// and must run before Update casts the phaseReady entries.
    /// </summary>
    public virtual void Main()
    {
        beaverJobList[0] = "Gather";
        beaverJobList[1] = "Attack";
        beaverJobList[2] = "Defend";
        beaverJobList[3] = "Bees";
        beaverJobList[4] = "Mud";
        beaverJobList[5] = "Out";

        h["familyName1"] = RoyalName;
        h["familyName2"] = HickName;
        h["jobCount1"] = jobCount1;
        h["jobCount2"] = jobCount2;
        h["phaseReady1"] = phaseReady1;
        h["phaseReady2"] = phaseReady2;
        h["outCount1"] = outCount1;
        h["outCount2"] = outCount2;
        for (int i = 0; i < 5; i++) { OutCount(1)[i] = 0; OutCount(2)[i] = 0; } 
    }

}
