/*
 * Runs a two-player wood-shop phase in Unity: a shared deck of piece prefabs is shuffled at start,
 * CardPick deals clones into a player's pile, OnGUI shows the newly dealt cards and a scrollable
 * strip of the pile, and Update lets the player spin the selected piece or click the scene to drop
 * it through DropWood. All per-player state lives in the static PlayerState hashtable under keys
 * made of a name plus the player number, so Main must seed it before the other methods run, and
 * BeaversMain.playerTurn must be 1 or 2. In each pile, sort is the index of the selected piece;
 * every change of selection hides the old piece before showing the new one. Pieces tagged Combo
 * spread their renderers and rigidbodies over child objects, so those are toggled as a group.
 */
using System;
using UnityEngine;

[System.Serializable]
public class WoodShopOld : MonoBehaviour
{
    /// <summary>
    /// Drawn by OnGUI behind the shop area, which is the same region Update treats as the rotation
    /// pad.
    /// </summary>
    public Texture wstexture;
    public GUISkin customSkin;
    /// <summary>
    /// Placed once each at the front of the deck by Shuffle; the rest of the deck is filled from
    /// stickArray.
    /// </summary>
    public GameObject[] WoodPrefabs;
    public Material stickOutliner;
    public Texture largeIcons;
    public Texture smallIcons;
    public Texture cardBG;
    /// <summary>
    /// OnGUI closes the card view once Time.time reaches three seconds past this value.
    /// </summary>
    public static float cardTimer = 0;
    /// <summary>
    /// True while newly dealt cards are on screen; Update ignores drop clicks during that time.
    /// </summary>
    private bool cardView = false;
    /// <summary>
    /// Seed arrays for PlayerState; Main stores them under keys ending in 1 or 2, and the rest of
    /// the class reads and replaces the hashtable entries, not these fields.
    /// </summary>
    private string[] nameArray1 = new string[100];
    private string[] nameArray2 = new string[100];
    /// <summary>
    /// Atlas offsets: the large sheet is seen through a 188 by 174 window and the small one through
    /// 69 by 64, so an offset is minus the column and row times those sizes; for example (-376,
    /// -174) picks column 2, row 1, and its small pair is (-138, -64).
    /// </summary>
    private Vector2[] largeOffset1 = new Vector2[100];
    private Vector2[] largeOffset2 = new Vector2[100];
    private Vector2[] smallOffset1 = new Vector2[100];
    private Vector2[] smallOffset2 = new Vector2[100];
    private Vector2 scrollPosition = Vector2.zero;
    private int newCards = 0;
    private GameObject[] woodPile1 = new GameObject[0];
    private GameObject[] woodPile2 = new GameObject[0];
    private int sort1 = 0;
    private int sort2 = 0;
    private int comboplace1 = -1;
    private int comboplace2 = -1;
    private string piletext1 = "Empty";
    private string piletext2 = "Empty";
    /// <summary>
    /// Must fit the length deckArray has when Shuffle fills it, which starts at 50.
    /// </summary>
    public int deckSize = 50;
    /// <summary>
    /// Index of the next deck card CardPick deals; static, so shared by every instance.
    /// </summary>
    public static int deckcut = 0;
    public static int uniquecut = 0;
    /// <summary>
    /// Filler prefabs picked at random to pad the deck up to deckSize.
    /// </summary>
    public GameObject[] stickArray;
    private int scramble = 1;
    /// <summary>
    /// Seeds for the PlayerState inHand counts; CardPick relies on the stored count matching the
    /// pile length.
    /// </summary>
    public static int inHand1 = 0;
    public static int inHand2 = 0;

    /// <summary>
    /// Keys are "woodPile", "sort", "inHand", "nameArray", "smallOffset", "largeOffset", "piletext"
    /// and "comboplace" followed by 1 or 2, so appending playerTurn selects that player's entry.
    /// </summary>
    public static System.Collections.Hashtable PlayerState = new System.Collections.Hashtable();
    /// <summary>
    /// Shared deck built by Shuffle and dealt in order by CardPick.
    /// </summary>
    public static GameObject[] deckArray = new GameObject[50];
    /// <summary>
    /// Entry point for a player's shop visit: with the shop flag on it enables this object's
    /// camera, deals cards through CardPick and shows the selected piece, labelling the pile for
    /// orienting; with the flag off it only turns the camera off.
    /// </summary>
    public void WoodShop(int player)
    {
        if (BeaversMain.woodshop)
        {
            camera.enabled = true;
            Debug.Log(PlayerState[("sort" + player)] + " sort");
            CardPick(player);
            if (((GameObject[])PlayerState[("woodPile" + player)]).Length > 0)
            {
                PlayerState[("piletext" + player)] = "Orient Piece";
                // A GameObject converts to false when null or destroyed, so such a slot is skipped
                // rather than shown.
                if (((GameObject[])PlayerState[("woodPile" + player)])[(int)PlayerState[("sort" + player)]])
                {
                    // Combo pieces keep their renderers on child objects, so every child renderer
                    // is enabled; other pieces have one renderer on the root.
                    if (((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(int)PlayerState[("sort" + BeaversMain.playerTurn)]].tag == "Combo")
                    {
                        foreach (var renderer in ((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(int)PlayerState[("sort" + player)]].GetComponentsInChildren<Renderer>())
                        {
                            renderer.enabled = true;
                        }
                    }
                    else
                    {
                        ((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(int)PlayerState[("sort" + BeaversMain.playerTurn)]].renderer.enabled = true;
                    }
                }
            }
        }
        else camera.enabled = false;
    }

    /// <summary>
    /// Places the selected piece where a ray from the main camera through the mouse meets the
    /// scene, within 1000 units, and removes it from the pile; a missed raycast changes nothing.
    /// </summary>
    public void DropWood(int player)
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1000))
        {
            // Raised 4 units above the hit point, so the piece falls into place under physics once
            // its rigidbodies stop being kinematic.
            Vector3 pos = hit.point + new Vector3(0, 4, 0);
            ((GameObject[])PlayerState[("woodPile" + player)])[(int)PlayerState[("sort" + player)]].transform.position = pos;
            if (((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(int)PlayerState[("sort" + BeaversMain.playerTurn)]].tag == "Combo")
            {
                foreach (var rigidbody in ((GameObject[])PlayerState[("woodPile" + player)])[(int)PlayerState[("sort" + player)]].GetComponentsInChildren<Rigidbody>())
                {
                    rigidbody.isKinematic = false;
                }
            }
            else
            {
                ((GameObject[])PlayerState[("woodPile" + player)])[(int)PlayerState[("sort" + player)]].rigidbody.isKinematic = false;
            }
            // The same index is removed from the pile, small offsets and names so the three stay
            // aligned slot for slot; inHand drops by one to keep matching the pile length.
            var woodArray = new UnityScript.Lang.Array(PlayerState[("woodPile" + player)]);
            woodArray.RemoveAt((int)PlayerState[("sort" + player)]);
            var smallIconOffset = new UnityScript.Lang.Array(PlayerState[("smallOffset" + player)]);
            smallIconOffset.RemoveAt((int)PlayerState[("sort" + player)]);
            var pieceNames = new UnityScript.Lang.Array(PlayerState[("nameArray" + player)]);
            pieceNames.RemoveAt((int)PlayerState[("sort" + player)]);
            PlayerState[("inHand" + player)] = (int)PlayerState[("inHand" + player)] - 1;
            PlayerState[("woodPile" + player)] = woodArray.ToBuiltin(typeof(GameObject));
            PlayerState[("smallOffset" + player)] = smallIconOffset.ToBuiltin(typeof(Vector2));
            PlayerState[("nameArray" + player)] = pieceNames.ToBuiltin(typeof(string));
            if (((GameObject[])PlayerState[("woodPile" + player)]).Length > 0)
            {
                // Removing the last slot leaves sort past the end; for example a pile of 3 with
                // sort 2 shrinks to 2, so sort wraps to 0.
                if ((int)PlayerState[("sort" + player)] > (((GameObject[])PlayerState[("woodPile" + player)]).Length -1)) PlayerState[("sort" + player)] = 0;
                if (((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(int)PlayerState[("sort" + BeaversMain.playerTurn)]].tag == "Combo")
                {
                    foreach (var renderer in ((GameObject[])PlayerState[("woodPile" + player)])[(int)PlayerState[("sort" + player)]].GetComponentsInChildren<Renderer>())
                    {
                        renderer.enabled = true;
                    }
                }
                else
                {
                    ((GameObject[])PlayerState[("woodPile" + player)])[(int)PlayerState[("sort" + player)]].renderer.enabled = true;
                }
            }
            else PlayerState[("piletext" + player)] = "EMPTY";
        }
    }

    /// <summary>
    /// Switches the current player's selection to index: hides the piece at the current sort,
    /// stores index, then shows that piece. Index must lie inside the pile; the strip in OnGUI only
    /// passes indexes it drew.
    /// </summary>
    public void DisplayPiece(int index)
    {
        if (((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(int)PlayerState[("sort" + BeaversMain.playerTurn)]].tag == "Combo")
        {
            foreach (var renderer in ((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(int)PlayerState[("sort" + BeaversMain.playerTurn)]].GetComponentsInChildren<Renderer>())
            {
                renderer.enabled = false;
            }
        }
        else
        {
            ((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(int)PlayerState[("sort" + BeaversMain.playerTurn)]].renderer.enabled = false;
        }
        PlayerState[("sort" + BeaversMain.playerTurn)] = index;
        if (((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(int)PlayerState[("sort" + BeaversMain.playerTurn)]].tag == "Combo")
        {
            foreach (var renderer in ((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(int)PlayerState[("sort" + BeaversMain.playerTurn)]].GetComponentsInChildren<Renderer>())
            {
                renderer.enabled = true;
            }
        }
        else
        {
            ((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(int)PlayerState[("sort" + BeaversMain.playerTurn)]].renderer.enabled = true;
        }
    }
    /// <summary>
    /// Draws the shop each GUI pass while the shop flag is on: the card view for newly dealt
    /// pieces, the pile strip, labels, and the Next and End Turn buttons.
    /// </summary>
    public void OnGUI()
    {
        GUI.skin = customSkin;
        if (BeaversMain.woodshop)
        {
            if (newCards > 0)
            {
                cardView = true;
                for (var i = 0; i < newCards; i++)
                {
                    // The newest newCards pieces sit at the end of the pile, so slot Length -
                    // newCards + i is the i-th card just dealt; its clone name picks the display
                    // name and icon offsets, and a name matching none leaves those slots as they
                    // were.
                    if (((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i].name == "BeeHivePre(Clone)")
                    {
                        ((string[])PlayerState[("nameArray" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i] = "Bee Hive";
                        ((Vector2[])PlayerState[("largeOffset" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i] = new Vector2(-376, -174);
                        ((Vector2[])PlayerState[("smallOffset" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i] = new Vector2(-138, -64);
                    }
                    else if (((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i].name == "BigLogPre(Clone)")
                    {
                        ((string[])PlayerState[("nameArray" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i] = "Big Log";
                        ((Vector2[])PlayerState[("largeOffset" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i] = new Vector2(-752, 0);
                        ((Vector2[])PlayerState[("smallOffset" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i] = new Vector2(-276, 0);
                    }
                    else if (((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i].name == "NestnEggPre(Clone)")
                    {
                        ((string[])PlayerState[("nameArray" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i] = "Nest";
                        ((Vector2[])PlayerState[("largeOffset" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i] = new Vector2(-188, -174);
                        ((Vector2[])PlayerState[("smallOffset" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i] = new Vector2(-69, -64);
                    }
                    else if (((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i].name == "NestnEggPreBlack(Clone)")
                    {
                        ((string[])PlayerState[("nameArray" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i] = "Nest";
                        ((Vector2[])PlayerState[("largeOffset" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i] = new Vector2(0, -174);
                        ((Vector2[])PlayerState[("smallOffset" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i] = new Vector2(0, -64);
                    }
                    else if (((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i].name == "AntlerPre(Clone)")
                    {
                        ((string[])PlayerState[("nameArray" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i] = "Antlers";
                        ((Vector2[])PlayerState[("largeOffset" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i] = new Vector2(-564, 0);
                        ((Vector2[])PlayerState[("smallOffset" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i] = new Vector2(-207, 0);
                    }
                    else if (((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i].name == "CoolerBluePre(Clone)")
                    {
                        ((string[])PlayerState[("nameArray" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i] = "Cooler";
                        ((Vector2[])PlayerState[("largeOffset" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i] = new Vector2(-188, 0);
                        ((Vector2[])PlayerState[("smallOffset" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i] = new Vector2(-69, 0);
                    }
                    else if (((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i].name == "CoolerRedPre(Clone)")
                    {
                        ((string[])PlayerState[("nameArray" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i] = "Cooler";
                        ((Vector2[])PlayerState[("largeOffset" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i] = new Vector2(-376, 0);
                        ((Vector2[])PlayerState[("smallOffset" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i] = new Vector2(-138, 0);
                    }
                    else if (((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i].name == "BasicWoodPre(Clone)")
                    {
                        ((string[])PlayerState[("nameArray" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i] = "Sticks";
                        ((Vector2[])PlayerState[("largeOffset" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i] = new Vector2(0, 0);
                        ((Vector2[])PlayerState[("smallOffset" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i] = new Vector2(0, 0);
                    }
                    // Cards are 220 wide and centred as a row: with a screen width of 1000 and
                    // newCards 2 they start at 280 and 500, spanning 280 to 720.
                    GUI.BeginGroup(new Rect((Screen.width / 2) - (110 * newCards) + (i * 220), 25, 220, 256));
                        GUI.Box(new Rect(0, 0, 220, 256), ((string[])PlayerState[("nameArray" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i], "CardBG");
                    GUI.EndGroup();
                    // The icon window is 188 wide, so subtracting 94 + 110*(newCards-1) puts it 16
                    // pixels inside its card; with the same numbers the first starts at 296.
                    GUI.BeginGroup(new Rect((Screen.width / 2) - (94 + (110 * (newCards - 1))) + (i * 220), 40, 188, 174));
                        // The group clips the oversized sheet box, and the negative offset slides
                        // the wanted cell into the window.
                        GUI.Box(new Rect(((Vector2[])PlayerState[("largeOffset" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i].x, ((Vector2[])PlayerState[("largeOffset" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i].y, 1656, 1536), ((string[])PlayerState[("nameArray" + BeaversMain.playerTurn)])[(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - newCards) + i], "CardLI");
                    GUI.EndGroup();
                }
                // Checked on every GUI pass, so the card view closes on the first pass at least
                // three seconds after cardTimer.
                if (Time.time >= cardTimer + 3)
                {
                    newCards = 0;
                    cardView = false;   
                }
            }
            // Content width is 69 per piece, so the 350-wide view only needs to scroll once the
            // pile holds six or more pieces.
            scrollPosition = GUI.BeginScrollView(new Rect((Screen.width / 2) - 75, Screen.height - 110, 350, 85), scrollPosition, new Rect(0, 0, ((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length * 69, 65));
            for (var i = 0; i < ((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length; i++)
            {
                GUI.BeginGroup(new Rect(i * 69, 0, 69, 64));
                // Marks the selected slot behind its icon.
                if (i == (int)PlayerState[("sort" + BeaversMain.playerTurn)])
                    GUI.Box(new Rect(2, 0, 64, 64), "", "CardHilight");
                // Clicking a slot selects it through DisplayPiece, which hides the old piece
                // first.
                if (
                GUI.Button(new Rect(((Vector2[])PlayerState[("smallOffset" + BeaversMain.playerTurn)])[i].x, ((Vector2[])PlayerState[("smallOffset" + BeaversMain.playerTurn)])[i].y, 414, 384), ((string[])PlayerState[("nameArray" + BeaversMain.playerTurn)])[i], "CardSI")) DisplayPiece(i);
                GUI.EndGroup();
            }
            GUI.EndScrollView();
            // Shows the pile label set by WoodShop or DropWood, then the piece count and the shop
            // background.
            GUI.Box(new Rect(-15, Screen.height - 275, 442, 275), (string)PlayerState[("piletext" + BeaversMain.playerTurn)], "PineBed");
            GUI.Box(new Rect(-15, Screen.height - 90, 100, 20), ((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length + " Pieces");
            GUI.DrawTexture(new Rect(66, Screen.height - 265, 280, 275), wstexture, ScaleMode.ScaleToFit, true, 0F);//i shop background
            GUILayout.BeginArea(new Rect(360, Screen.height - 75, 40, 20));
            // The button is evaluated first, so it is drawn even for an empty pile, where a click
            // does nothing.
            if (GUILayout.Button("Next") && ((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length > 0)
            {
                if (((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(int)PlayerState[("sort" + BeaversMain.playerTurn)]].tag == "Combo")
                {
                    foreach (var renderer in ((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(int)PlayerState[("sort" + BeaversMain.playerTurn)]].GetComponentsInChildren<Renderer>())
                    {
                        renderer.enabled = false;
                    }
                }
                else 
                {
                    ((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(int)PlayerState[("sort" + BeaversMain.playerTurn)]].renderer.enabled = false;
                }
                // Selection cycles through the pile: with 3 pieces sort goes 0, 1, 2 and back to
                // 0.
                if ((int)PlayerState[("sort" + BeaversMain.playerTurn)] < (((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length - 1)) PlayerState[("sort" + BeaversMain.playerTurn)] = (int)PlayerState[("sort" + BeaversMain.playerTurn)] + 1;
                else PlayerState[("sort" + BeaversMain.playerTurn)] = 0;
                if (((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(int)PlayerState[("sort" + BeaversMain.playerTurn)]].tag == "Combo")
                {
                    foreach (var renderer in ((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(int)PlayerState[("sort" + BeaversMain.playerTurn)]].GetComponentsInChildren<Renderer>())
                    {
                        renderer.enabled = true;
                    }
                }
                else 
                {
                    ((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(int)PlayerState[("sort" + BeaversMain.playerTurn)]].renderer.enabled = true;
                }
            }
            GUILayout.EndArea();
            GUILayout.BeginArea(new Rect(Screen.width - 159, Screen.height - 128, 159, 134));
                // Ends the turn: hides the selected piece, hands the turn to the other player and
                // leaves the shop.
                if (GUILayout.Button("End Turn", "DoneButton"))
                {
                    // With no braces, the whole Combo if-else below is the body of this length
                    // check, so hiding is skipped for an empty pile.
                    if (((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length > 0)
                    if (((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(int)PlayerState[("sort" + BeaversMain.playerTurn)]].tag == "Combo")
                    {
                        foreach (var renderer in ((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(int)PlayerState[("sort" + BeaversMain.playerTurn)]].GetComponentsInChildren<Renderer>())
                        {
                            renderer.enabled = false;
                        }
                    }
                    else 
                    {
                        ((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(int)PlayerState[("sort" + BeaversMain.playerTurn)]].renderer.enabled = false;
                    }
                    // Only 1 and 2 are swapped; any other value is left as it is.
                    switch (BeaversMain.playerTurn)
                    {
                        case 1:
                            BeaversMain.playerTurn = 2;
                            break;
                        case 2:
                            BeaversMain.playerTurn = 1;
                        break;
                    }
                    // Clearing the shop flag stops OnGUI from drawing the shop and makes the next
                    // WoodShop call turn the camera off.
                    BeaversMain.woodshop = false;
                    BeaverControl.jobsDone = false;
                    BeaverControl.reQueue = true;
                }
                GUILayout.EndArea();
        }
    }

    /// <summary>
    /// Shuffles arr in place.
    /// </summary>
    public void RandomizeBuiltinArray(GameObject[] arr)
    {
        for (var i = arr.Length - 1; i > 0; i--)
        {
            // The int overload of Random.Range excludes its upper bound, so r runs 0..i and
            // arr[i] may stay where it is: a uniform Fisher-Yates shuffle.
            var r = UnityEngine.Random.Range(0, i + 1);
            var tmp = arr[i];
            arr[i] = arr[r];
            arr[r] = tmp;
        }
    }

    /// <summary>
    /// Builds the deck: each WoodPrefab once, then random stickArray picks up to deckSize, then a
    /// shuffle. The filling happens before the resize, so deckSize must fit the array's current
    /// length.
    /// </summary>
    public void Shuffle()
    {
        for (var i = 0; i < WoodPrefabs.Length; i++) deckArray[i] = WoodPrefabs[i];
        // The int overload of Random.Range excludes its upper bound, so any stick index from 0 to
        // Length - 1 can be picked.
        for (var i = WoodPrefabs.Length; i < deckSize; i++) deckArray[i] = stickArray[UnityEngine.Random.Range(0, stickArray.Length)];
        // Only the deckSize cards filled above are shuffled and logged.
        System.Array.Resize(ref deckArray, deckSize);
        RandomizeBuiltinArray(deckArray);
        // Logs each shuffled card with its position.
        for (var i = 0; i < deckArray.Length; i++) Debug.Log(deckArray[i].name + "  " + i);
    }

    /// <summary>
    /// Deals cards from the shared deck into the given player's pile, turning each new piece to
    /// face this camera and counting it in inHand.
    /// </summary>
    public void CardPick(int player)
    {
        // deckcut is static, so both players draw in turn from one shared deck; newCards counts
        // the cards dealt, which stop at deckSize.
        newCards = 0;
        if (deckcut < deckSize)
            {
            // Deals up to forrageTotal cards; for example deckcut 48, deckSize 50 and forrageTotal
            // 5 deals two and leaves deckcut at 50.
            for (var i = 0; i < BeaverControlOld.forrageTotal && deckcut < deckSize; i++)
            {
                var woodArray = new UnityScript.Lang.Array(PlayerState[("woodPile" + player)]);
                // Every new piece is spawned at the same fixed point.
                woodArray.Push((GameObject)Instantiate(deckArray[deckcut], new Vector3(53.8F, -7.3F, 38.9F), Quaternion.identity));
                PlayerState[("woodPile" + player)] = woodArray.ToBuiltin(typeof(GameObject));
                // LookRotation(-forward, up) points the piece's forward axis back at this camera,
                // so it faces the viewer.
                Quaternion clickRot = Quaternion.LookRotation(-camera.transform.forward, camera.transform.up);
                ((GameObject[])PlayerState[("woodPile" + player)])[(int)PlayerState[("inHand" + player)]].transform.rotation = clickRot;
                PlayerState[("inHand" + player)] = (int)PlayerState[("inHand" + player)] + 1;
                // Compares the deck prefab's own name, which lacks the "(Clone)" suffix that OnGUI
                // matches on.
                if (deckArray[deckcut].name == "BeeHivePre") BeaverGUI.hivecount1++;
                deckcut++;
                newCards++;
            }
        } else Debug.Log("Forest Empty");
        // The forage total is spent once per call, so any count left when the deck runs out is
        // dropped.
        BeaverControlOld.forrageTotal = 0;
    }
    /// <summary>
    /// deckArray is static, so each instance's Start reshuffles the shared deck.
    /// </summary>
    public void Start()
    {
        Shuffle();
    }

    /// <summary>
    /// Handles mouse input for the shop: dragging on the rotation pad spins the selected piece, and
    /// a click elsewhere drops it.
    /// </summary>
    public void Update()
    {
        // Input.mousePosition counts y from the bottom, so this rect is the lower-left area where
        // OnGUI draws the shop background.
        if (new Rect(66, 0, 280, 275).Contains(Input.mousePosition) && ((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length > 0)
        {
            // While the button is held, horizontal mouse motion turns the piece about world Y and
            // vertical motion about world X, 10 degrees per axis unit, pivoting on the piece's own
            // position.
            if (Input.GetMouseButton(0))
            {
                ((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(int)PlayerState[("sort" + BeaversMain.playerTurn)]].transform.RotateAround(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(int)PlayerState[("sort" + BeaversMain.playerTurn)]].transform.position, new Vector3(0, 1, 0), -Input.GetAxis("Mouse X") * 10);
                ((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(int)PlayerState[("sort" + BeaversMain.playerTurn)]].transform.RotateAround(((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)])[(int)PlayerState[("sort" + BeaversMain.playerTurn)]].transform.position, new Vector3(1, 0, 0), Input.GetAxis("Mouse Y") * 10);
            }
        }
        else if (!new Rect(66, 0, 280, 275).Contains(Input.mousePosition) && BeaversMain.woodshop && !cardView && ((GameObject[])PlayerState[("woodPile" + BeaversMain.playerTurn)]).Length > 0)
        {
            // The bottom 150 pixels hold the piece strip and the buttons, so clicks there never
            // drop a piece.
            if (!new Rect(0, 0, Screen.width, 150).Contains(Input.mousePosition))
            {
                if (Input.GetMouseButtonDown(0)) DropWood(BeaversMain.playerTurn);
            }
        }
        
    }

    /// <summary>
    /// Seeds PlayerState with every per-player entry; the other methods cast these entries
    /// directly, so this must run before any of them or their lookups find nothing.
    /// </summary>
    public void Main()
    {
        PlayerState["largeOffset1"] = largeOffset1;
        PlayerState["largeOffset2"] = largeOffset2;
        PlayerState["smallOffset1"] = smallOffset1;
        PlayerState["smallOffset2"] = smallOffset2;
        PlayerState["nameArray1"] = nameArray1;
        PlayerState["nameArray2"] = nameArray2;
        PlayerState["comboplace1"] = comboplace1;
        PlayerState["comboplace2"] = comboplace2;
        PlayerState["woodPile1"] = woodPile1;
        PlayerState["woodPile2"] = woodPile2;
        PlayerState["sort1"] = sort1;
        PlayerState["sort2"] = sort2;
        PlayerState["piletext1"] = piletext1;
        PlayerState["piletext2"] = piletext2;
        PlayerState["inHand1"] = inHand1;
        PlayerState["inHand2"] = inHand2;
    }
}
