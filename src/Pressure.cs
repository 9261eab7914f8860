/*
 * Detects gaps in each player's dam and animates water leaking through them, and ends the round
 * when a player's dam leaks on every row. While BeaversMain.pressure is set, Update starts a
 * WaterPressure coroutine for player 1 and then for player 2 each frame. Each coroutine raycasts
 * across five rows, spawning leak and splash effects into per-player slot arrays on open rows and
 * fading and destroying them on blocked rows. The slot arrays and row origins are reached by name
 * through the static hashtable h, which Start must fill before the first Update. When all five
 * leak slots of a player are live, a hotseat or server game blasts nearby rigidbodies, slows time,
 * waits for the game to stop, then resets dams, counters and scores and starts the other player's
 * celebration, locally or through the NetLose and NetCelebrate RPCs.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Fetches BeaversMain, EndGameEvent and ConnectionGUI from its own GameObject with GetComponent
/// and casts the result, so those components must sit beside it; in network play it also sends RPCs
/// through its networkView.
/// </summary>
[Serializable]
public class Pressure : MonoBehaviour
{
    /// <summary>
    /// Prefab spawned on an open row; its animation must have pour, idle and out clips, and it
    /// needs an AudioSource for SoundFade.
    /// </summary>
    public GameObject leakEmitter;

    /// <summary>
    /// Prefab used instead of leakEmitter on rows 1 to 3 when a neighbouring row already leaks.
    /// </summary>
    public GameObject leakEmitterLarge;

    /// <summary>
    /// Prefab placed below a small leak; its animation needs mudhit, spray and sprayend clips.
    /// </summary>
    public GameObject splash;

    public GameObject splashLarge;

    /// <summary>
    /// One slot per row, five rows per player; a slot holding a live object means that row of
    /// player 1 is leaking.
    /// </summary>
    private GameObject[] _currentLeak1;

    private GameObject[] _currentLeak2;

    private GameObject[] _currentSplash1;

    private GameObject[] _currentSplash2;

    /// <summary>
    /// The four slot arrays must be five long, because WaterPressure indexes rows 0 to 4.
    /// </summary>
    public Pressure()
    {
        this._currentLeak1 = new GameObject[5];
        this._currentLeak2 = new GameObject[5];
        this._currentSplash1 = new GameObject[5];
        this._currentSplash2 = new GameObject[5];
        // Starts at -1 so the first WaterPressure call sets it to 1; the existing comment in
        // WaterPressure traces how it then alternates.
        this.dir = -1;
    }

    /// <summary>
    /// Name-keyed table shared by every instance. It holds the slot arrays and row origins so
    /// WaterPressure can build keys such as "_currentLeak2" from the player number.
    /// </summary>
    public static Hashtable h = new Hashtable();

    /// <summary>
    /// Stores the arrays themselves, not copies, so writes made through h are seen in the instance
    /// fields. Until this has run, the lookups in WaterPressure find no entries.
    /// </summary>
    public virtual void Start()
    {
        Pressure.h["_currentLeak1"] = this._currentLeak1;
        Pressure.h["_currentLeak2"] = this._currentLeak2;
        Pressure.h["_currentSplash1"] = this._currentSplash1;
        Pressure.h["_currentSplash2"] = this._currentSplash2;
        Pressure.h["_origPoss1"] = BeaversMain._origPoss1;
        Pressure.h["_origPoss2"] = BeaversMain._origPoss2;
    }

    /// <summary>
    /// Set once a loss is detected, either directly in hotseat or by NetLose on every peer; it
    /// stops the lose branch from running again while set.
    /// </summary>
    public static bool youlose;

    private Collider[] _colliders;

    /// <summary>
    /// Row 0 of the dam is element rowindex of a player's _origPoss array, and rows 1 to 4 follow
    /// it.
    /// </summary>
    public static int rowindex = 35;

    private int dir;

    /// <summary>
    /// Ramps the leak's volume down to zero (inOut -1) or up from zero to its volume at call time
    /// (any other value). The ramp always takes half a second: for a starting volume of 0.8, t is
    /// 1.6 per second, so 0.8 / 1.6 = 0.5 s.
    /// </summary>
    public virtual IEnumerator SoundFade(int inOut, GameObject leak)
    {
        float volume = leak.audio.volume;
        float t = (volume / 0.5f);
        if (inOut == -1) {
            // Testing leak itself ends the loop once the object has been destroyed, which
            // WaterPressure does one second after starting a fade-out.
            while (leak && leak.audio.volume > 0) {
                leak.audio.volume = (leak.audio.volume - (t * Time.deltaTime));
                yield return null;
            }
        }
        else
        {
            // The fade-in silences the clip before starting it so it does not start at full
            // volume.
            leak.audio.volume = 0;
            leak.audio.Play();
            while (leak && leak.audio.volume < volume) {
                leak.audio.volume = (leak.audio.volume + (t * Time.deltaTime));
                yield return null;
            }
        }
    }

    /// <summary>
    /// Removes leftover round objects: every layer 10 object without a camera tagged Combo or
    /// LogCam, plus any object named HawkPre(Clone).
    /// </summary>
    public virtual void CleanTrash()
    {
        GameObject[] objects = (GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
        int index = 0;
        for (; (index < objects.Length); index++) {
            if (((objects[index].layer == 10) && !objects[index].gameObject.camera && ((objects[index].tag == "Combo") || (objects[index].tag == "LogCam"))) || (objects[index].name == "HawkPre(Clone)")) {
                // Hotseat objects are local and use a plain Destroy; networked games use
                // Network.Destroy so the removal reaches the other peers.
                if (BeaversMain.hotseat) {
                    UnityEngine.Object.Destroy(objects[index]);
                }
                else
                {
                    Network.Destroy(objects[index]);
                }
            }
        }
    }

    /// <summary>
    /// Callable over the network; resets both players' dams through BeaversMain.ResetDam.
    /// </summary>
    [RPC]
    public virtual void SetDams()
    {
        ((BeaversMain)(this.gameObject.GetComponent(typeof(BeaversMain))))
          .ResetDam(1);
        ((BeaversMain)(this.gameObject.GetComponent(typeof(BeaversMain))))
          .ResetDam(2);
    }

    [RPC]
    public virtual void NetLose(bool lose)
    {
        Pressure.youlose = lose;
    }

    /// <summary>
    /// Receives the losing player. The other player gains the point and plays the celebration, so
    /// player 1 losing raises score2 and celebrates beaverArray2.
    /// </summary>
    [RPC]
    public virtual void NetCelebrate(int player)
    {
        // Takes each player's three beavers off their jobs before the round state is cleared.
        int index = 0;
        for (; (index < 3); index++) {
            Pressure.SetInactive("beaverJob1", index);
            Pressure.SetInactive("beaverJob2", index);
        }
        BeaverControl.attackRound = false;
        BeaverControl.defenceRound = false;
        BeaverControl.jobsDone = true;
        BeaversMain.controlPanel = false;
        BeaversMain.woodshop = false;
        BeaversMain.turnCounter = 1;
        // Only the server cleans up and resets the dams, because CleanTrash uses Network.Destroy
        // and would otherwise run once per peer.
        if (Network.isServer) {
            this.CleanTrash();
            ((BeaversMain)(this.gameObject.GetComponent(typeof(BeaversMain))))
              .ResetDam(1);
            ((BeaversMain)(this.gameObject.GetComponent(typeof(BeaversMain))))
              .ResetDam(2);
        }
        WoodCardDeck.reshuffle = true;
        WoodCardDeck.deckcut = 0;
        // Clears the per-player shot, forage and defence totals for players 1 and 2.
        int playerIndex = 1;
        for (; (playerIndex < 3); playerIndex++) {
            BeaverControl.h["shotTotal" + playerIndex] = 0;
            BeaverControl.h["forrageTotal" + playerIndex] = 0;
            BeaverControl.h["defendTotal" + playerIndex] = 0;
        }
        if ((player == 1)) {
            BeaversMain.score2++;
            ((EndGameEvent)(this.gameObject.GetComponent(typeof(EndGameEvent))))
              .StartCoroutine_Auto(((EndGameEvent)(this.gameObject.GetComponent(typeof(EndGameEvent))))
                .Celebrate(2, BeaverControl.beaverArray2));
        }
        else
        {
            BeaversMain.score1++;
            ((EndGameEvent)(this.gameObject.GetComponent(typeof(EndGameEvent))))
              .StartCoroutine_Auto(((EndGameEvent)(this.gameObject.GetComponent(typeof(EndGameEvent))))
                .Celebrate(1, BeaverControl.beaverArray1));
        }
    }

    /// <summary>
    /// Runs synchronously up to the lose branch, so it finishes within the frame unless that player
    /// has lost. Only the lose branch yields.
    /// </summary>
    public virtual IEnumerator WaterPressure(int player)
    {
        // The direction flips per call so that player 1 and player 2 probe their dams from
        // opposite sides; calling player 1 then player 2 each frame gives player 1 a dir of -1 and
        // player 2 a dir of 1 after the first frame, since player 2 always sets it to 1 and
        // player 1 then finds it at 1.
        if ((player == 1) && (this.dir == 1))
            this.dir = -1;
        else
            this.dir = 1;
        string leakKey = "_currentLeak" + player;
        string splashKey = "_currentSplash" + player;
        // For each of the five rows, the first raycast decides whether to spawn a leak and the
        // second whether to remove one. Both use the same ray, so only one branch acts per row.
        int pressurecounter = 0;
        for (; (pressurecounter < 5); pressurecounter++) {
            // The ray starts 2 units before the row on the side set by dir and travels 4 units
            // through it. Hitting nothing means the dam has a gap on that row.
            if (!Physics.Raycast(Pressure.RowPosition(player, pressurecounter, new Vector3(0, -0.5f, -2 * this.dir)), new Vector3(0, 0, this.dir), 4)) {
                Debug.DrawLine(Pressure.RowPosition(player, pressurecounter, new Vector3(0, -0.5f, -2 * this.dir)), Pressure.RowPosition(player, pressurecounter, new Vector3(0, -0.5f, 2 * this.dir)));
                // Spawns only into an empty slot, so an open row keeps its existing leak instead
                // of creating a new one each frame.
                if (!RuntimeServices.ToBool(Pressure.Slot(Pressure.h[leakKey], pressurecounter))) {
                    // Only the inner rows 1 to 3 can grow a large leak, and only when the row
                    // above or below already leaks.
                    if ((pressurecounter > 0) && (pressurecounter < 4)) {
                        if (RuntimeServices.ToBool(Pressure.Slot(Pressure.h[leakKey], pressurecounter + 1)) || RuntimeServices.ToBool(Pressure.Slot(Pressure.h[leakKey], pressurecounter - 1)))
                        {
                            // The yaw is 180 * player - 8, which is 172 degrees for player 1 and
                            // 352 for player 2, so the two players' leaks face opposite ways.
                            Pressure.SetSlot(Pressure.h[leakKey], pressurecounter, (GameObject)UnityEngine.Object.Instantiate(this.leakEmitterLarge, Pressure.RowPosition(player, pressurecounter, new Vector3(0, -1, 3 * this.dir)), Quaternion.Euler(0, 180 * player - 8, 0)));
                            Pressure.SetSlot(Pressure.h[splashKey], pressurecounter, (GameObject)UnityEngine.Object.Instantiate(this.splashLarge, Pressure.RowPosition(player, pressurecounter, new Vector3(0.5f, -4.75f, 6.5f * this.dir)), Quaternion.Euler(0, 180 * player - 8, 0)));
                            // Stretches the large leak to an x scale of 7. SetScaleX writes the
                            // changed Vector3 back through the transform.
                            Pressure.SetScaleX(Pressure.h[leakKey], pressurecounter, 7);
                            Pressure.PlayAnimation(Pressure.Slot(Pressure.h[leakKey], pressurecounter), "Play", "pour");
                            // Queued with CompleteOthers, so idle loops only after pour has
                            // finished.
                            Pressure.PlayAnimation(Pressure.Slot(Pressure.h[leakKey], pressurecounter), "PlayQueued", "idle", QueueMode.CompleteOthers);
                            Pressure.PlayAnimation(Pressure.Slot(Pressure.h[splashKey], pressurecounter), "Play", "mudhit");
                            Pressure.PlayAnimation(Pressure.Slot(Pressure.h[splashKey], pressurecounter), "PlayQueued", "spray", QueueMode.CompleteOthers);
                            this.StartCoroutine_Auto(this.SoundFade(1, Pressure.AsGameObject(Pressure.Slot(Pressure.h[leakKey], pressurecounter))));
                        }
                        else
                        {
                            Pressure.SetSlot(Pressure.h[leakKey], pressurecounter, (GameObject)UnityEngine.Object.Instantiate(this.leakEmitter, Pressure.RowPosition(player, pressurecounter, new Vector3(0, -1, 3 * this.dir)), Quaternion.Euler(0, 180 * player - 8, 0)));
                            Pressure.SetSlot(Pressure.h[splashKey], pressurecounter, (GameObject)UnityEngine.Object.Instantiate(this.splash, Pressure.RowPosition(player, pressurecounter, new Vector3(0, -4.75f, 7 * this.dir)), Quaternion.Euler(0, 180 * player - 8, 0)));
                            Pressure.PlayAnimation(Pressure.Slot(Pressure.h[splashKey], pressurecounter), "Play", "mudhit");
                            Pressure.PlayAnimation(Pressure.Slot(Pressure.h[splashKey], pressurecounter), "PlayQueued", "spray", QueueMode.CompleteOthers);
                            Pressure.PlayAnimation(Pressure.Slot(Pressure.h[leakKey], pressurecounter), "Play", "pour");
                            Pressure.PlayAnimation(Pressure.Slot(Pressure.h[leakKey], pressurecounter), "PlayQueued", "idle", QueueMode.CompleteOthers);
                            this.StartCoroutine_Auto(this.SoundFade(1, Pressure.AsGameObject(Pressure.Slot(Pressure.h[leakKey], pressurecounter))));
                        }
                    }
                    else
                    {
                        // Rows 0 and 4 take this branch and always get the small leak.
                        Pressure.SetSlot(Pressure.h[leakKey], pressurecounter, (GameObject)UnityEngine.Object.Instantiate(this.leakEmitter, Pressure.RowPosition(player, pressurecounter, new Vector3(0, -1, 3 * this.dir)), Quaternion.Euler(0, 180 * player - 8, 0)));
                        Pressure.SetSlot(Pressure.h[splashKey], pressurecounter, (GameObject)UnityEngine.Object.Instantiate(this.splash, Pressure.RowPosition(player, pressurecounter, new Vector3(0, -4.75f, 7 * this.dir)), Quaternion.Euler(0, 180 * player - 8, 0)));
                        Pressure.PlayAnimation(Pressure.Slot(Pressure.h[splashKey], pressurecounter), "Play", "mudhit");
                        Pressure.PlayAnimation(Pressure.Slot(Pressure.h[splashKey], pressurecounter), "PlayQueued", "spray", QueueMode.CompleteOthers);
                        Pressure.PlayAnimation(Pressure.Slot(Pressure.h[leakKey], pressurecounter), "Play", "pour");
                        Pressure.PlayAnimation(Pressure.Slot(Pressure.h[leakKey], pressurecounter), "PlayQueued", "idle", QueueMode.CompleteOthers);
                        this.StartCoroutine_Auto(this.SoundFade(1, Pressure.AsGameObject(Pressure.Slot(Pressure.h[leakKey], pressurecounter))));
                    }
                }
            }
            // When the row is blocked again the leak plays its out animation once and fades its
            // sound, and both objects are destroyed after one second so the fade and sprayend can
            // play first.
            if (Physics.Raycast(Pressure.RowPosition(player, pressurecounter, new Vector3(0, -0.5f, -2 * this.dir)), new Vector3(0, 0, this.dir), 4)) {
                // Skips a leak that is already playing out, so the out clip and the fade-out start
                // once, not on every frame the row stays blocked.
                if (RuntimeServices.ToBool(Pressure.Slot(Pressure.h[leakKey], pressurecounter)) && !Pressure.AsGameObject(Pressure.Slot(Pressure.h[leakKey], pressurecounter)).animation.IsPlaying("out")) {
                    Pressure.PlayAnimation(Pressure.Slot(Pressure.h[leakKey], pressurecounter), "Play", "out");
                    this.StartCoroutine_Auto(this.SoundFade(-1, Pressure.AsGameObject(Pressure.Slot(Pressure.h[leakKey], pressurecounter))));
                    Pressure.PlayAnimation(Pressure.Slot(Pressure.h[splashKey], pressurecounter), "PlayQueued", "sprayend", QueueMode.CompleteOthers);
                }
                // Runs each frame while the row is blocked. A destroyed object stays in its slot
                // but tests false, so the row can spawn a new leak if it opens again.
                UnityEngine.Object.Destroy(Pressure.AsObject(Pressure.Slot(Pressure.h[leakKey], pressurecounter)), 1);
                UnityEngine.Object.Destroy(Pressure.AsObject(Pressure.Slot(Pressure.h[splashKey], pressurecounter)), 1);
            }
        }
        // A loss needs a live leak on every row of that player. Only a hotseat game or the server
        // acts on it, and youlose stops it from firing again.
        if (!Pressure.youlose
            && RuntimeServices.ToBool(Pressure.Slot(Pressure.h[leakKey], 0))
            && RuntimeServices.ToBool(Pressure.Slot(Pressure.h[leakKey], 1))
            && RuntimeServices.ToBool(Pressure.Slot(Pressure.h[leakKey], 2))
            && RuntimeServices.ToBool(Pressure.Slot(Pressure.h[leakKey], 3))
            && RuntimeServices.ToBool(Pressure.Slot(Pressure.h[leakKey], 4))
            && (BeaversMain.hotseat || Network.isServer)) {
            BeaversMain.DebugLog("YOU LOSE " + player + "  " + Pressure.Slot(Pressure.h[leakKey], 0));
            int radius = 20;
            int explosionForce = 2000;
            // Blast centre is row 0's leak position moved 2 units down and 10 units along -dir.
            Vector3 center = (Vector3)RuntimeServices.InvokeBinaryOperator("op_Addition", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(Pressure.Slot(Pressure.h[leakKey], 0), "transform"), "position"), new Vector3(0, -2, -10 * this.dir));
            // Collects every collider within 20 units of the centre for the explosion.
            this._colliders = Physics.OverlapSphere(center, radius);
            int colliderIndex = 0;
            Collider[] colliders = this._colliders;
            int colliderCount = colliders.Length;
            for (; (colliderIndex < colliderCount); colliderIndex++) {
                if (!colliders[colliderIndex]) {
                    continue;
                }
                if (colliders[colliderIndex].rigidbody) {
                    // Sets each rigidbody to the same drag and mass so all of them fly the same
                    // way under the 2000 force, with an upward modifier of 3.
                    colliders[colliderIndex].rigidbody.drag = 0.5f;
                    colliders[colliderIndex].rigidbody.mass = 1;
                    colliders[colliderIndex].rigidbody.AddExplosionForce(explosionForce, center, radius, 3);
                }
            }
            // Hotseat sets the loss locally. A networked server sends NetLose to all peers so each
            // one sets youlose itself.
            if (BeaversMain.hotseat) {
                Pressure.youlose = true;
                BeaverControl.attackRound = false;
                BeaverControl.defenceRound = false;
                BeaverControl.jobsDone = true;
                BeaversMain.woodshop = false;
                int beaver = 0;
                for (; (beaver < 3); beaver++) {
                    // Beavers still active on a job are deactivated and moved to a fixed spot for
                    // their team.
                    if (Pressure.IsActive("beaverJob1", beaver)) {
                        Pressure.SetInactive("beaverJob1", beaver);
                        Pressure.PlaceAt("beaverArray1", beaver, new Vector3(-0.281f, -7.028f, 50.19f));
                    }
                    if (Pressure.IsActive("beaverJob2", beaver)) {
                        Pressure.SetInactive("beaverJob2", beaver);
                        Pressure.PlaceAt("beaverArray2", beaver, new Vector3(-0.281f, -7.028f, 18.4f));
                    }
                }
            }
            else
            {
                this.networkView.RPC("NetLose", RPCMode.All, new object[] { true });
            }
            // Moves the main camera to an overview pose only when it is at the exact x position
            // checked here for the losing player.
            if (((Camera.main.transform.position.x == 14.8f) && (player == 1)) || ((Camera.main.transform.position.x == 8.768896f) && (player == 2))) {
                Camera.main.transform.position = new Vector3(17, 16, 35.32f);
                Camera.main.transform.eulerAngles = new Vector3(60, -90, 0);
                Camera.main.camera.fieldOfView = 45;
            }
            // Half-speed slow motion for the collapse. WaitForSeconds counts scaled time, so each
            // 4-second poll lasts about 8 real seconds until gameStarted turns false.
            Time.timeScale = 0.5f;
            while (BeaversMain.gameStarted) {
                yield return new WaitForSeconds(4);
            }
            Time.timeScale = 1;
            // In hotseat, repeats NetCelebrate's reset locally and also calls
            // ConnectionGUI.KillFlies. Unlike NetCelebrate, it does not clear the beaver jobs,
            // controlPanel or woodshop here.
            if (BeaversMain.hotseat) {
                BeaversMain.turnCounter = 1;
                WoodCardDeck.reshuffle = true;
                WoodCardDeck.deckcut = 0;
                this.CleanTrash();
                ((ConnectionGUI)(this.gameObject.GetComponent(typeof(ConnectionGUI))))
                  .KillFlies();
                ((BeaversMain)(this.gameObject.GetComponent(typeof(BeaversMain))))
                  .ResetDam(1);
                ((BeaversMain)(this.gameObject.GetComponent(typeof(BeaversMain))))
                  .ResetDam(2);
                int playerIndex = 1;
                for (; (playerIndex < 3); playerIndex++) {
                    BeaverControl.h["shotTotal" + playerIndex] = 0;
                    BeaverControl.h["forrageTotal" + playerIndex] = 0;
                    BeaverControl.h["defendTotal" + playerIndex] = 0;
                }
                if ((player == 1)) {
                    BeaversMain.score2++;
                    ((EndGameEvent)(this.gameObject.GetComponent(typeof(EndGameEvent))))
                      .StartCoroutine_Auto(((EndGameEvent)(this.gameObject.GetComponent(typeof(EndGameEvent))))
                        .Celebrate(2, BeaverControl.beaverArray2));
                }
                else
                {
                    BeaversMain.score1++;
                    ((EndGameEvent)(this.gameObject.GetComponent(typeof(EndGameEvent))))
                      .StartCoroutine_Auto(((EndGameEvent)(this.gameObject.GetComponent(typeof(EndGameEvent))))
                        .Celebrate(1, BeaverControl.beaverArray1));
                }
            }
            else if (Network.isServer) {
                // The server broadcasts NetCelebrate so every peer resets and celebrates. Clients
                // reach neither branch.
                this.networkView.RPC("NetCelebrate", RPCMode.All, new object[] { player });
            }
        }
    }

    /// <summary>
    /// Starts player 1 before player 2 every frame; the dir rule in WaterPressure depends on that
    /// order.
    /// </summary>
    public virtual void Update()
    {
        if (BeaversMain.pressure) {
            this.StartCoroutine_Auto(this.WaterPressure(1));
            this.StartCoroutine_Auto(this.WaterPressure(2));
        }
    }

    /// <summary>
    /// Reads element index of an array held as object, through the runtime's dynamic indexing.
    /// </summary>
    private static object Slot(object list, int index)
    {
        return RuntimeServices.GetSlice(list, string.Empty, new object[] { index });
    }

    /// <summary>
    /// Writes element index of an array held as object, through the runtime's dynamic indexing.
    /// </summary>
    private static void SetSlot(object list, int index, object value)
    {
        RuntimeServices.SetSlice(list, string.Empty, new object[] { index, value });
    }

    /// <summary>
    /// Takes element rowindex + counter of the player's _origPoss array and adds offset; for
    /// example, row 2 with rowindex 35 reads element 37.
    /// </summary>
    private static Vector3 RowPosition(int player, int counter, Vector3 offset)
    {
        return (Vector3)RuntimeServices.InvokeBinaryOperator("op_Addition", Pressure.Slot(Pressure.h["_origPoss" + player], Pressure.rowindex + counter), offset);
    }

    /// <summary>
    /// Looks up the item's animation property and invokes the named method with args dynamically,
    /// so "Play" and "PlayQueued" take the clip name and optional QueueMode.
    /// </summary>
    private static void PlayAnimation(object item, string method, params object[] args)
    {
        UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(item, "animation"), method, args, typeof(MonoBehaviour));
    }

    /// <summary>
    /// Returns the item as is when it is already a GameObject, and otherwise converts it with the
    /// runtime's coercion.
    /// </summary>
    private static GameObject AsGameObject(object item)
    {
        if (!(item is GameObject)) item = RuntimeServices.Coerce(item, typeof(GameObject));
        return (GameObject)item;
    }

    private static UnityEngine.Object AsObject(object item)
    {
        if (!(item is UnityEngine.Object)) item = RuntimeServices.Coerce(item, typeof(UnityEngine.Object));
        return (UnityEngine.Object)item;
    }

    /// <summary>
    /// localScale is a Vector3 value, so changing x alters only a copy. The propagation list writes
    /// that copy back to the transform, then to the item, then to the slot.
    /// </summary>
    private static void SetScaleX(object list, int index, int value)
    {
        object item = Pressure.Slot(list, index);
        object itemTransform = UnityRuntimeServices.GetProperty(item, "transform");
        object scale = UnityRuntimeServices.GetProperty(itemTransform, "localScale");
        RuntimeServices.SetProperty(scale, "x", value);
        UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[] {
            new UnityRuntimeServices.MemberValueTypeChange(itemTransform, "localScale", scale),
            new UnityRuntimeServices.MemberValueTypeChange(item, "transform", itemTransform),
            new UnityRuntimeServices.SliceValueTypeChange(list, index, item) });
    }

    /// <summary>
    /// Reads the active flag of the GameObject behind element index of the BeaverControl.h entry
    /// named by key.
    /// </summary>
    private static bool IsActive(string key, int index)
    {
        return RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(Pressure.Slot(BeaverControl.h[key], index), "gameObject"), "active"));
    }

    /// <summary>
    /// Clears the active flag on that GameObject, then propagates the change back through the item
    /// into its array slot.
    /// </summary>
    private static void SetInactive(string key, int index)
    {
        object item = Pressure.Slot(BeaverControl.h[key], index);
        object itemObject = UnityRuntimeServices.GetProperty(item, "gameObject");
        RuntimeServices.SetProperty(itemObject, "active", false);
        UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[] {
            new UnityRuntimeServices.MemberValueTypeChange(item, "gameObject", itemObject),
            new UnityRuntimeServices.SliceValueTypeChange(BeaverControl.h[key], index, item) });
    }

    /// <summary>
    /// Moves the element's transform to position and propagates the change back through the item
    /// into its array slot.
    /// </summary>
    private static void PlaceAt(string key, int index, Vector3 position)
    {
        object item = Pressure.Slot(BeaverControl.h[key], index);
        object itemTransform = UnityRuntimeServices.GetProperty(item, "transform");
        RuntimeServices.SetProperty(itemTransform, "position", position);
        UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[] {
            new UnityRuntimeServices.MemberValueTypeChange(item, "transform", itemTransform),
            new UnityRuntimeServices.SliceValueTypeChange(BeaverControl.h[key], index, item) });
    }
}
