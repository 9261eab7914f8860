/*
 * Handles a thrown bomb's collisions and the RPC handlers that repeat its effects on other peers.
 * OnCollisionEnter branches on the mode flags BeaversMain.hotseat and BeaverControl.attackRound.
 * In hotseat play it creates and destroys objects locally and records affected beavers in
 * BeaverControl's static arrays. In attack rounds it uses Network.Instantiate, Network.Destroy and
 * RPCs instead. Two sticky bombs merge by growing, and layer 11 targets are pushed, blasted or
 * knocked out depending on bomb scale and the per-step distance FixedUpdate tracks. Other
 * contacts, except layer 17 and a Concussion bomb hitting a tire, explode the bomb and decrement
 * BeaverControl.liveBombs.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class BallSpin : MonoBehaviour {
    public float speed = 5;
    public GameObject explosionPrefab;
    public float spinX = 1.5f;
    public float spinY = -0.5f;
    public float spinZ = -0.5f;
    public bool velocityOrient;
    public float birthtime;
    public bool targeted;
    public bool signature;
    /// <summary>
    /// Set when this bomb is counted out of liveBombs and destroyed. Destroy only takes effect at
    /// the end of the frame, so further contacts in that frame would otherwise explode and
    /// decrement again.
    /// </summary>
    private bool forceOut;
    /// <summary>
    /// Index 0 plays for a big bomb and index 1 for a mega bomb, both locally and through NetSize.
    /// </summary>
    public AudioClip[] shoutOuts;
    /// <summary>
    /// Distance moved during the last physics step, written by FixedUpdate and compared against 0.4
    /// in OnCollisionEnter to decide a knockout.
    /// </summary>
    public float speedout;
    private Vector3 lastPosition = Vector3.zero;

    public virtual void DebugLog(object text) {
        if (Debug.isDebugBuild) Debug.Log(text);
    }

    /// <summary>
    /// Remote side of the hive hit: moves this object's Swarm child onto the beaver with the given
    /// view ID and fits it to that beaver.
    /// </summary>
    [RPC]
    public virtual void SetHiveBeav(NetworkViewID viewID) {
        var beaver = NetworkView.Find(viewID).gameObject;
        ((Texter)GameObject.Find("Main Camera").GetComponent(typeof(Texter)))
            .Caption(beaver.transform.position, "BEES", new Vector3(0, 3, 0), new Color(1f, 0.98f, 0.69f, 1f), 1f, "bounce");
        transform.Find("Swarm").transform.parent = beaver.transform;
        // Find now resolves on the beaver because the swarm was just reparented to it; the swarm
        // takes the beaver's world position and rotation and a fixed 0.23 scale.
        beaver.transform.Find("Swarm").transform.position = beaver.transform.position;
        beaver.transform.Find("Swarm").transform.rotation = beaver.transform.rotation;
        beaver.transform.Find("Swarm").transform.localScale = new Vector3(0.23f, 0.23f, 0.23f);
    }

    /// <summary>
    /// Remote side of a blast: marks the beaver's DefenceZone as blasted and landing and appends
    /// the beaver to BeaverControl.mudBeavers.
    /// </summary>
    [RPC]
    public virtual void SetMudBeav(NetworkViewID viewID) {
        DebugLog("Beaver id = " + viewID);
        var beaver = NetworkView.Find(viewID).gameObject;
        ((DefenceZone)beaver.GetComponentInChildren(typeof(DefenceZone))).blasted = true;
        ((DefenceZone)beaver.GetComponentInChildren(typeof(DefenceZone))).landing = true;
        // The static array is wrapped so one element can be pushed, then ToBuiltin builds a new
        // GameObject[] that replaces the old one.
        var mudList = new UnityScript.Lang.Array(BeaverControl.mudBeavers);
        mudList.Push(beaver);
        BeaverControl.mudBeavers = (GameObject[])mudList.ToBuiltin(typeof(GameObject));
    }

    /// <summary>
    /// Lets a peer decrement its own liveBombs count when a bomb leaves play elsewhere.
    /// </summary>
    [RPC]
    public virtual void NetLiveBombs() {
        BeaverControl.liveBombs--;
    }

    /// <summary>
    /// Explosion volume and scale follow the bomb's scale, so a bomb grown once to x = 1.75
    /// multiplies the explosion's volume by 1.75.
    /// </summary>
    [RPC]
    public virtual void NetBlast(Vector3 pos, Quaternion rot) {
        var theExplosion = (GameObject)Object.Instantiate(explosionPrefab, pos, rot);
        theExplosion.audio.volume *= gameObject.transform.localScale.x;
        theExplosion.transform.localScale = gameObject.transform.localScale;
    }

    /// <summary>
    /// Repeats the merge growth on a peer: same 1.75 scale step, caption reset, and the shout clip
    /// chosen by index.
    /// </summary>
    [RPC]
    public virtual void NetSize(string text, int sound) {
        gameObject.transform.localScale *= 1.75f;
        ((Texter)GameObject.Find("Main Camera").GetComponent(typeof(Texter))).ClearAll();
        ((Texter)GameObject.Find("Main Camera").GetComponent(typeof(Texter)))
            .Caption(gameObject.transform.position, text, new Vector3(0, 1, 0), new Color(0.62f, 1f, 0.56f, 1f), 1f, "bounce");
        audio.clip = shoutOuts[sound];
        audio.Play();
    }

    public virtual void OnCollisionEnter(Collision collision) {
        // Only the spawned hive prefab clone striking a Beaver-tagged object releases the swarm.
        if ((gameObject.name == "BeeHivePre(Clone)") && (collision.gameObject.tag == "Beaver")) {
            if (BeaversMain.hotseat) {
                ((Texter)GameObject.Find("Main Camera").GetComponent(typeof(Texter)))
                    .Caption(gameObject.transform.position + new Vector3(0, 3, 0), "BEES", new Vector3(0, 3, 0), new Color(1f, 0.98f, 0.69f, 1f), 1f, "bounce");
                transform.Find("Swarm").transform.parent = collision.transform;
                collision.transform.Find("Swarm").transform.position = collision.transform.position;
                collision.transform.Find("Swarm").transform.rotation = collision.transform.rotation;
                collision.transform.Find("Swarm").transform.localScale = new Vector3(0.23f, 0.23f, 0.23f);
                var stungList = new UnityScript.Lang.Array(BeaverControl.stungBeavers);
                stungList.Push(collision.gameObject);
                BeaverControl.stungBeavers = (GameObject[])stungList.ToBuiltin(typeof(GameObject));
            } else if (BeaverControl.attackRound) {
                // In network play the swarm is moved locally, and the beaver's BeaverColli
                // receives the swarm's view ID.
                var beezWrap = transform.Find("Swarm").gameObject;
                beezWrap.transform.parent = collision.transform;
                beezWrap.transform.position = collision.transform.position;
                beezWrap.transform.rotation = collision.transform.rotation;
                beezWrap.transform.localScale = new Vector3(0.23f, 0.23f, 0.23f);
                ((BeaverColli)collision.gameObject.GetComponent(typeof(BeaverColli))).NetBeez(beezWrap.networkView.viewID);
            }
        }
        // Merging needs both objects tagged Sticky and happens only in an attack round or on the
        // AI player's turn.
        if (collision.gameObject.tag == "Sticky" && gameObject.tag == "Sticky" && (BeaverControl.attackRound || BeaversMain.playerTurn == BeaverAI.playerAI)) {
            // This bomb grows before the sizes are compared, so with two bombs at scale 1 this one
            // reaches 1.75 and beats the other's 1.
            gameObject.transform.localScale *= 1.75f;
            var ownSize = gameObject.transform.localScale.x;
            var otherSize = collision.gameObject.transform.localScale.x;
            if (ownSize > otherSize) {
                DebugLog("destroying size");
                if (BeaversMain.hotseat) {
                    Object.Destroy(collision.gameObject);
                    BeaverControl.liveBombs--;
                } else if (BeaverControl.attackRound) {
                    Network.Destroy(collision.gameObject);
                    BeaverControl.liveBombs--;
                }
                print("bomb size x " + ownSize);
                // Above 1.75 means this bomb has grown before: 1 becomes 1.75, then 3.0625, which
                // is the first mega bomb.
                if (ownSize > 1.75f) {
                    // Peers get the same growth, caption and sound through NetSize; hotseat has no
                    // peers to tell.
                    if (!BeaversMain.hotseat) gameObject.networkView.RPC("NetSize", RPCMode.Others, "mega^bomb", 1);
                    ((Texter)GameObject.Find("Main Camera").GetComponent(typeof(Texter))).ClearAll();
                    ((Texter)GameObject.Find("Main Camera").GetComponent(typeof(Texter)))
                        .Caption(gameObject.transform.position, "mega^bomb", new Vector3(0, 1, 0), new Color(0.62f, 1f, 0.56f, 1f), 1f, "bounce");
                    audio.clip = shoutOuts[1];
                    audio.Play();
                } else {
                    if (!BeaversMain.hotseat) gameObject.networkView.RPC("NetSize", RPCMode.Others, "big^bomb", 0);
                    ((Texter)GameObject.Find("Main Camera").GetComponent(typeof(Texter)))
                        .Caption(gameObject.transform.position, "big^bomb", new Vector3(0, 1, 0), new Color(0.62f, 1f, 0.56f, 1f), 1f, "bounce");
                    audio.clip = shoutOuts[0];
                    audio.Play();
                }
            } else if ((birthtime < ((BallSpin)collision.gameObject.GetComponent(typeof(BallSpin))).birthtime) && (otherSize < ownSize)) {
                Object.Destroy(collision.gameObject);
                ((Texter)GameObject.Find("Main Camera").GetComponent(typeof(Texter)))
                    .Caption(gameObject.transform.position, "big^bombtest", new Vector3(0, 1, 0), new Color(0.62f, 1f, 0.56f, 1f), 1f, "bounce");
            }
            // Returning skips the explosion step below, so a merged sticky bomb stays in play.
            return;
        } else if ((collision.gameObject.layer == 11) && (collision.transform.Find("VisionZone").gameObject.active) && ((DefenceZone)collision.gameObject.GetComponentInChildren(typeof(DefenceZone))).inRange) {
            // Bombs at scale x of 1 or less, and any Hawk target, freeze the target's rotation.
            // Non-hawks are also pushed along their right axis at speed 2, and the x and z
            // components of their rotation quaternion are cleared.
            if ((gameObject.transform.localScale.x <= 1) || collision.gameObject.tag == "Hawk") {
                collision.rigidbody.freezeRotation = true;
                if (collision.gameObject.tag != "Hawk") {
                    collision.rigidbody.velocity = collision.transform.right * 2;
                    var zeroedX = collision.transform.rotation;
                    zeroedX.x = 0;
                    collision.transform.rotation = zeroedX;
                    var zeroedZ = collision.transform.rotation;
                    zeroedZ.z = 0;
                    collision.transform.rotation = zeroedZ;
                }
            }
            collision.rigidbody.drag = 0.3f;
            // Grown bombs throw a non-hawk target back at half the bomb's velocity, reversed. In
            // hotseat the target is also marked blasted and added to mudBeavers.
            if ((gameObject.transform.localScale.x > 1) && (collision.gameObject.tag != "Hawk")) {
                print("blasted!!");
                collision.rigidbody.velocity = -gameObject.rigidbody.velocity / 2;
                if (BeaversMain.hotseat) {
                    ((DefenceZone)collision.gameObject.GetComponentInChildren(typeof(DefenceZone))).blasted = true;
                    var mudList = new UnityScript.Lang.Array(BeaverControl.mudBeavers);
                    mudList.Push(collision.gameObject);
                    BeaverControl.mudBeavers = (GameObject[])mudList.ToBuiltin(typeof(GameObject));
                }
            }
            // Moving more than 0.4 units in the last physics step counts as a hard hit. The target
            // turns non-kinematic and is launched at a quarter of the bomb's velocity plus 3 units
            // upward (12 / 4).
            if (speedout > 0.4f) {
                print("whack!!!!" + Mathf.Abs(gameObject.rigidbody.velocity.magnitude));
                ((Texter)GameObject.Find("Main Camera").GetComponent(typeof(Texter)))
                    .Caption(gameObject.transform.position, "BONK", new Vector3(0, 3, 0), new Color(1f, 0.921f, 0.568f, 1f), 1f, "bounce");
                collision.rigidbody.isKinematic = false;
                collision.rigidbody.velocity = (gameObject.rigidbody.velocity + new Vector3(0, 12, 0)) / 4;
                // Hotseat also records the knocked-out beaver in outBeavers; in network play only
                // koed is set.
                if (BeaversMain.hotseat) {
                    ((DefenceZone)collision.gameObject.GetComponentInChildren(typeof(DefenceZone))).koed = true;
                    var outList = new UnityScript.Lang.Array(BeaverControl.outBeavers);
                    outList.Push(collision.gameObject);
                    BeaverControl.outBeavers = (GameObject[])outList.ToBuiltin(typeof(GameObject));
                } else ((DefenceZone)collision.gameObject.GetComponentInChildren(typeof(DefenceZone))).koed = true;
            }
            ((DefenceZone)collision.gameObject.GetComponentInChildren(typeof(DefenceZone))).landing = true;
        }
        // A Concussion bomb hitting a tire only plays the tire's sound and survives. Contacts on
        // layer 17 do nothing here. Anything else explodes the bomb.
        if ((collision.gameObject.name == "TirePre(Clone)") && (gameObject.tag == "Concussion")) collision.gameObject.audio.Play(); else if (collision.gameObject.layer != 17) {
            var contact = collision.contacts[0];
            // The explosion's up axis follows the first contact's surface normal, but it spawns at
            // the bomb's own position.
            var rot = Quaternion.FromToRotation(Vector3.up, contact.normal);
            var pos = gameObject.transform.position;
            // Signature bombs explode and are destroyed locally even in network play; forceOut
            // keeps a second contact from exploding again.
            if ((BeaversMain.hotseat || signature) && !forceOut) {
                var theExplosion = (GameObject)Object.Instantiate(explosionPrefab, pos, rot);
                theExplosion.audio.volume *= gameObject.transform.localScale.x;
                theExplosion.transform.localScale = gameObject.transform.localScale;
            } else if (BeaverControl.attackRound && !forceOut) {
                // Network.Instantiate in group 3 creates the explosion on every peer.
                var theExplosion = (GameObject)Network.Instantiate(explosionPrefab, pos, rot, 3);
                theExplosion.audio.volume *= gameObject.transform.localScale.x;
                theExplosion.transform.localScale = gameObject.transform.localScale;
            }
            // Removal uses the same split as the explosion: local Destroy for hotseat or signature
            // bombs, Network.Destroy in attack rounds.
            if (BeaversMain.hotseat || signature) {
                if (!forceOut) {
                    forceOut = true;
                    BeaverControl.liveBombs--;
                    DebugLog("hotseat liveBomb minus " + Time.time + " " + networkView.enabled + " " + gameObject.name);
                    Object.Destroy(gameObject);
                }
            } else if (BeaverControl.attackRound && !forceOut) {
                forceOut = true;
                BeaverControl.liveBombs--;
                DebugLog("network liveBomb minus " + Time.time + " " + networkView.enabled + " " + gameObject.name);
                Network.Destroy(gameObject);
            }
            // A parent object, if there is one, is removed too, using the same hotseat and network
            // split.
            if (gameObject.transform.parent) {
                if (BeaversMain.hotseat) Object.Destroy(gameObject.transform.parent.gameObject);
                else if (BeaverControl.attackRound) Network.Destroy(gameObject.transform.parent.gameObject);
            }
        }
    }

    /// <summary>
    /// Distance is measured per physics step rather than per frame, so the 0.4 threshold does not
    /// depend on frame rate. With a 0.02 s fixed timestep it equals 20 units per second.
    /// </summary>
    public virtual void FixedUpdate() {
        speedout = (transform.position - lastPosition).magnitude;
        lastPosition = transform.position;
    }
}
