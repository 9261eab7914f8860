/*
 * Networked game controller that keeps shared game state in a static string-keyed Hashtable and
 * exposes RPC entry points that let a peer write into it. Most RPCs name a per-player list by
 * joining a prefix and the player number, such as "beaverArray2". Small helpers then read a slot
 * from that list and set a property on one of its components through late-bound runtime calls.
 * Each setter pushes the changed values back to their owners and list slots. AttackShotPath
 * separately draws a predicted cannon arc into the static targetArrow line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public partial class BeaverControl : MonoBehaviour
{
    public GameObject jobTitles;

    public string RoyalName = "BUCKMANOV";

    public string HickName = "HOSER";

    /// <summary>
    /// Shared state store used by every RPC below. Keys are built by joining a prefix and a player
    /// number, so "beaverArray1" and "beaverArray2" are separate entries. Lists held here must
    /// already exist before any slot helper indexes into them.
    /// </summary>
    public static Hashtable h = new Hashtable();

    private Vector3 jobCount1 = new Vector3(0, 0, 0);

    private Vector3 jobCount2 = new Vector3(0, 0, 0);

    public static int playerHold;

    private int phaseReady1;

    private int phaseReady2;

    public Color nameColor;

    public Color giveNameColor;

    public Color goFirstColor;

    public Color goFirstColor2;

    public Color jobDefault = new Color(0.82f, 0.76f, 0.63f, 1);

    public Color jobHighlight = new Color(0.66f, 1, 0.5f, 1);

    public Color badGather = new Color(0.82f, 0.76f, 0.63f, 1);

    public Color defendColor;

    public GameObject KingBeaver1;

    public GameObject QueenBeaver1;

    public GameObject BabyBeaver1;

    public GameObject KingBeaver2;

    public GameObject QueenBeaver2;

    public GameObject BabyBeaver2;

    public GameObject coin;

    public Mesh beaverMesh;

    public Material beaverSkin;

    public Material attackArrow;

    public LineRenderer line;

    /// <summary>
    /// Number of segments in the drawn arc. AttackShotPath writes linedetail + 1 points into a
    /// 50-entry buffer, so it must stay below 50.
    /// </summary>
    public int linedetail = 4;

    public static LineRenderer targetArrow;

    public Color arrowColor;

    public Mesh[] jobMeshes;

    public static bool jobStop1 = true;

    public static bool jobStop2 = true;

    public static GameObject[] beaverArray1 = new GameObject[5];

    public static GameObject[] beaverArray2 = new GameObject[5];

    public static string[] beaverJobList = new string[6];

    public static GameObject[] beaverJob1 = new GameObject[5];

    public static GameObject[] beaverJob2 = new GameObject[5];

    public static int shotTotal1;

    public static int shotTotal2;

    public static int liveBombs;

    public static int defendTotal1;

    public static int defendTotal2;

    public static int forrageTotal1;

    public static int forrageTotal2;

    public static bool jobsDone = true;

    public static GameObject[] stungBeavers = new GameObject[0];

    public static GameObject[] mudBeavers = new GameObject[0];

    public static GameObject[] outBeavers = new GameObject[0];

    public static bool outCheck = true;

    public static bool attackRound;

    public static bool defenceRound;

    public static bool reQueue;

    private int dp;

    private bool firstRnd = true;

    public GUISkin customSkin;

    private int[] outCount1 = new int[5];

    private int[] outCount2 = new int[5];

    private GameObject coinBeaver;

    private GameObject coinAttach;

    private bool beavRollover;

    private bool autoPress1;

    private bool autoPress2;

    private float tick;

    public static bool getName;

    private string[] buttonName = new string[]
        {
            "DoneButton",
            "EndTurn"
        };

    private int buttonStyle;

    private int netPlayer;

    public Vector3[] oppPositions;

    [RPC]
    public virtual void SetNames(int player, string famname)
    {
        // For famname "Smith" and player 1 this stores "Smith" under surnameString1, "SMITH's"
        // under shortFam1, the character array under surname1 and "the^SMITH's" under familyName1.
        h["surnameString" + player] = famname;
        h["shortFam" + player] = famname.ToUpper() + "'s";
        h["surname" + player] = famname.ToCharArray();
        h["familyName" + player] = "the^" + famname.ToUpper() + "'s";
    }

    [RPC]
    public virtual void SetDeckcut(int i)
    {
        WoodCardDeck.deckcut = i;
    }

    [RPC]
    public virtual void SetHashVarInt(string varName, int i)
    {
        h[varName] = i;
    }

    [RPC]
    public virtual void SetHashVarFloat(string varName, float f)
    {
        h[varName] = f;
    }

    [RPC]
    public virtual void SetHashVarBoo(string varName, bool b)
    {
        h[varName] = b;
    }

    [RPC]
    public virtual void SetHashVarString(string varName, string s)
    {
        h[varName] = s;
    }

    [RPC]
    public virtual void SetHashVarV3(string varName, Vector3 v)
    {
        h[varName] = v;
    }

    [RPC]
    public virtual void SetHashVarTag(string varName, int index, string t)
    {
        // Sets the tag on the object held at that index of the named list, not on the list itself.
        RuntimeServices.SetProperty(GetSlot(varName, index), "tag", t);
    }

    [RPC]
    public virtual void SetHashVarIntArray(string varName, int index, int i)
    {
        // An empty member name in SetSlice indexes the stored object directly, so this is
        // list[index] = i on whatever h[varName] holds.
        RuntimeServices.SetSlice(h[varName], string.Empty, new object[] { index, i });
    }

    [RPC]
    public virtual void ClientBeaverArray(NetworkViewID viewID, int player, int index, bool visible)
    {
        // Resolves the network view ID to its GameObject and stores it in the sender's beaver list
        // before the visibility, collider and gravity settings below read that slot back.
        RuntimeServices.SetSlice(h["beaverArray" + player], string.Empty, new object[] { index, NetworkView.Find(viewID).gameObject });
        SetRenderersEnabled(GetSlot("beaverArray" + player, index), visible);
        SetMember(FindChild(GetSlot("beaverArray" + player, index), "BeavColli"), "collider", "enabled", visible);
        SetSlotMember("beaverArray" + player, index, "rigidbody", "useGravity", false);
        // Only the player-2 registration raises getName.
        if (player == 2)
        {
            getName = true;
        }
    }

    [RPC]
    public virtual void ShowBeavers(int player, int index, bool visible)
    {
        SetRenderersEnabled(GetSlot("beaverArray" + player, index), visible);
        SetMember(FindChild(GetSlot("beaverArray" + player, index), "BeavColli"), "collider", "enabled", visible);
    }

    [RPC]
    public virtual void BeavPos2Server(Vector3 pos, int index)
    {
        SetSlotMember("beaverArray2", index, "transform", "position", pos);
    }

    [RPC]
    public virtual void BeavRot2Server(Quaternion rot, int index)
    {
        SetSlotMember("beaverArray2", index, "transform", "rotation", rot);
    }

    [RPC]
    public virtual void BeavDef2Server(int player, int index)
    {
        SetSlotMember("beaverArray" + player, index, "rigidbody", "isKinematic", false);
        // Turns the collider child on and the vision child off, the reverse of the states
        // BeavVis2Server and BeavColli2Server can set.
        SetMember(FindChild(GetSlot("beaverArray" + player, index), "BeavColli"), "gameObject", "active", true);
        SetMember(FindChild(GetSlot("beaverArray" + player, index), "VisionZone"), "gameObject", "active", false);
    }

    [RPC]
    public virtual void BeavVis2Server(int player, int index, bool vis)
    {
        SetMember(FindChild(GetSlot("beaverArray" + player, index), "VisionZone"), "gameObject", "active", vis);
    }

    [RPC]
    public virtual void BeavColli2Server(int player, int index, bool colli)
    {
        SetMember(FindChild(GetSlot("beaverArray" + player, index), "BeavColli"), "gameObject", "active", colli);
    }

    [RPC]
    public virtual void BeavAnimSet(int player, int index, string anim)
    {
        object animationComponent = UnityRuntimeServices.GetProperty(GetSlot("beaverArray" + player, index), "animation");
        // Plays the named clip on the beaver's animation component through a late-bound call.
        UnityRuntimeServices.Invoke(animationComponent, "Play", new object[] { anim }, typeof(MonoBehaviour));
    }

    public virtual void AttackShotPath(int player, Vector3 reticlePos)
    {
        Vector3 cannonPos = BeaversMain.currentCannon.transform.position;
        // Horizontal distance from cannon to reticle, with both heights set to zero so only x and
        // z count.
        float flatDistance = Vector3.Distance(new Vector3(cannonPos.x, 0, cannonPos.z), new Vector3(reticlePos.x, 0, reticlePos.z));
        float launchSpeed = 15;
        float gravity = 9.8f;
        // Target height measured against a fixed offset. When reticlePos.y equals -6.990827 the
        // height difference is zero.
        float heightDiff = 6.990827f + reticlePos.y;
        Vector3 aimPos = Reticle.reticle.transform.position;
        aimPos.y = cannonPos.y;
        // Projectile launch angle for speed v=15 and gravity g=9.8: atan((v² + sqrt(v⁴ − g(g·x² +
        // 2·y·v²))) / (g·x)). Taking + before the root picks the steeper of the two solutions.
        // With x=10 and y=0 the root is sqrt(50625 − 9604) ≈ 202.5, giving atan(427.5 / 98) ≈ 77°.
        float launchAngle = Mathf.Atan2(launchSpeed * launchSpeed + Mathf.Sqrt(launchSpeed * launchSpeed * launchSpeed * launchSpeed - gravity * (gravity * flatDistance * flatDistance + 2 * heightDiff * launchSpeed * launchSpeed)), gravity * flatDistance);
        // A negative value under the root yields NaN, meaning the target is out of range at this
        // speed, so the arrow is hidden instead of drawn.
        if (!float.IsNaN(launchAngle))
        {
            float speedX = launchSpeed * Mathf.Cos(launchAngle);
            float speedY = launchSpeed * Mathf.Sin(launchAngle);
            float[] heights = new float[50];
            float time = 0;
            // Splits the total horizontal flight time, distance divided by horizontal speed, into
            // linedetail equal steps.
            float timeStep = flatDistance / speedX / linedetail;
            int point = 0;
            while (point <= linedetail)
            {
                // Vertical position at each time step under constant gravity, shifted down by the
                // same offset added to the target height above.
                heights[point] = -6.990827f + (speedY * time - gravity * time * time / 2);
                // x and z move linearly from cannon to reticle while y follows the parabola, so
                // point 0 sits at the cannon and point linedetail at the reticle.
                targetArrow.SetPosition(point, new Vector3((reticlePos.x - cannonPos.x) / linedetail * point + cannonPos.x, heights[point], (reticlePos.z - cannonPos.z) / linedetail * point + cannonPos.z));
                time = time + timeStep;
                point = point + 1;
            }
        }
        else
        {
            targetArrow.gameObject.active = false;
        }
    }

    public virtual void JobText(int player)
    {
        int opPlayer = 1;
        if (player == 1)
        {
            opPlayer = 2;
        }
        // Handles job slots 0 to 2 for both players. It creates any missing title, hides the
        // opponent's, and hides the player's own unless hotseat play shows both on one screen.
        for (int num = 0; num < 3; num++)
        {
            EnsureJobTitle(player, num);
            EnsureJobTitle(opPlayer, num);
            SetSlotMember("beaverJob" + opPlayer, num, "gameObject", "active", false);
            if (!BeaversMain.hotseat)
            {
                SetSlotMember("beaverJob" + player, num, "gameObject", "active", false);
            }
        }
    }

    private void EnsureJobTitle(int owner, int num)
    {
        string listName = "beaverJob" + owner;
        // Skips creation when the slot already holds an object, so repeated calls do not stack
        // duplicate titles.
        if (!RuntimeServices.EqualityOperator(GetSlot(listName, num), null))
        {
            return;
        }
        // Titles are stacked 1.75 units apart along z, so slot 2 lands at z = 37.1.
        GameObject title = (GameObject)UnityEngine.Object.Instantiate(jobTitles, new Vector3(21, -1.5f, 33.6f + num * 1.75f), Quaternion.Euler(-15, 90, 0));
        RuntimeServices.SetSlice(h[listName], string.Empty, new object[] { num, title });
        // Reads the title back from the list so that the color change below is made on, and
        // written back through, the stored slot.
        object stored = GetSlot(listName, num);
        object titleRenderer = UnityRuntimeServices.GetProperty(stored, "renderer");
        object titleMaterial = UnityRuntimeServices.GetProperty(titleRenderer, "material");
        RuntimeServices.SetProperty(titleMaterial, "color", jobDefault);
        // Pushes the changed material up to the renderer, the renderer up to the title, and the
        // title back into its list slot.
        UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[]
        {
            new UnityRuntimeServices.MemberValueTypeChange(titleRenderer, "material", titleMaterial),
            new UnityRuntimeServices.MemberValueTypeChange(stored, "renderer", titleRenderer),
            new UnityRuntimeServices.SliceValueTypeChange(h[listName], num, stored)
        });
    }

    private static object GetSlot(string listName, int index)
    {
        // Reads list[index] from the hashtable entry. If the key is absent, the lookup has no list
        // to index.
        return RuntimeServices.GetSlice(h[listName], string.Empty, new object[] { index });
    }

    private static object FindChild(object owner, string childName)
    {
        object ownerTransform = UnityRuntimeServices.GetProperty(owner, "transform");
        // Looks up a direct child by name under the owner's transform, such as "BeavColli" or
        // "VisionZone".
        return UnityRuntimeServices.Invoke(ownerTransform, "Find", new object[] { childName }, typeof(MonoBehaviour));
    }

    private static void SetRenderersEnabled(object owner, bool visible)
    {
        object renderers = UnityRuntimeServices.Invoke(owner, "GetComponentsInChildren", new object[] { typeof(Renderer) }, typeof(MonoBehaviour));
        IEnumerator rendererEnum = UnityRuntimeServices.GetEnumerator(renderers);
        while (rendererEnum.MoveNext())
        {
            object current = rendererEnum.Current;
            // Entries that are not already Renderer instances are converted before the cast so the
            // loop can toggle each one.
            if (!(current is Renderer))
            {
                current = RuntimeServices.Coerce(current, typeof(Renderer));
            }
            Renderer r = (Renderer)current;
            r.enabled = visible;
            // Writes the modified renderer back through the enumerator.
            UnityRuntimeServices.Update(rendererEnum, r);
        }
    }

    private static void SetMember(object owner, string member, string property, object value)
    {
        object memberValue = UnityRuntimeServices.GetProperty(owner, member);
        RuntimeServices.SetProperty(memberValue, property, value);
        // Writes the changed component value back onto its owner. Without this, a change made to a
        // boxed copy would not reach the object.
        UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[]
        {
            new UnityRuntimeServices.MemberValueTypeChange(owner, member, memberValue)
        });
    }

    private static void SetSlotMember(string listName, int index, string member, string property, object value)
    {
        object slot = GetSlot(listName, index);
        object memberValue = UnityRuntimeServices.GetProperty(slot, member);
        RuntimeServices.SetProperty(memberValue, property, value);
        // Propagates in two steps, component to slot object and slot object back into the
        // hashtable list, mirroring the write-back in EnsureJobTitle.
        UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[]
        {
            new UnityRuntimeServices.MemberValueTypeChange(slot, member, memberValue),
            new UnityRuntimeServices.SliceValueTypeChange(h[listName], index, slot)
        });
    }
}
