/*
 * Draws the attacking player's bomb picker: while an attack round runs and no shot is in flight,
 * OnGUI shows one cup and one mud button per shot, and each click cycles that shot's bomb type.
 * State is shared through the static Hashtable h under the bombsN and hivecountN keys. Main fills
 * h, so it must run before OnGUI or ResetBombTypes read it.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class BeaverGUI : MonoBehaviour
{
    public GUISkin customSkin;
    public Texture iconTexture;
    public GameObject iconMesh;
    public Texture bark;
    public static int hivecount1;
    public static int hivecount2;
    private int shotTemp;
    private int player;
    public AudioClip[] woodClicks;
    public AudioSource audioSourceGUI;

    public static int[] bomb1 = new int[3];
    public static int[] bomb2 = new int[3];

    public static int bombTypes = 1;

    /// <summary>
    /// Holds the bomb arrays by reference, so edits made through h change bomb1 and bomb2; the hive
    /// counts are stored as boxed copies of the static ints.
    /// </summary>
    public static Hashtable h = new Hashtable();

    public virtual void ResetBombTypes(int player)
    {
        for (int i = 0; i < ((int[])h[$"bombs{player}"]).Length; i++)
        {
            ((int[])h[$"bombs{player}"])[i] = 0;
        }
    }

    public virtual void WoodSound(int type)
    {
        if (type == 0) audioSourceGUI.clip = woodClicks[UnityEngine.Random.Range(0, woodClicks.Length)];
        if (type == 1) audioSourceGUI.clip = woodClicks[0];
        if (type == 2) audioSourceGUI.clip = woodClicks[1];
        // Random.Range with float bounds gives a pitch between 0.9 and 1.11.
        audioSourceGUI.pitch = 1 + UnityEngine.Random.Range(-0.1f, 0.11f);
        audioSourceGUI.Play();
    }

    public virtual void OnGUI()
    {
        GUI.skin = customSkin;
        if (BeaverControl.attackRound && !BeaversMain.shotBoo)
        {
            // The player is picked once per round: the hotseat turn, otherwise 1 on the server and
            // 2 on a client. It is cleared to 0 when the attack round ends.
            if (BeaversMain.hotseat && player == 0) player = BeaversMain.playerTurn;
            else if (player == 0)
            {
                if (Network.isServer) player = 1;
                else player = 2;
            }
            if (shotTemp == 0) shotTemp = (int)BeaverControl.h[$"shotTotal{player}"];
            // Slots are 110 wide and centred: with shotTemp 3 and a screen width of 800 they start
            // at 235, 345 and 455.
            for (int i = 0; i < shotTemp; i++)
                GUI.Box(new Rect(Screen.width / 2 - 55 * shotTemp + 110 * i, Screen.height - 108, 110, 108), string.Empty,
                        "BombCupLarge");
            for (int i = 0; (i < (int)BeaverControl.h[$"shotTotal{player}"]); i++)
            {
                GUI.BeginGroup(new Rect(Screen.width / 2 - 55 * shotTemp + 110 * i, Screen.height - 108, 88, 88));
                // Shifting the 264-wide button left by 88 per type lets the 88-wide group show a
                // different third of it for each type.
                if (GUI.Button(new Rect(-88 * ((int[])h[$"bombs{player}"])[i], 0f, 264, 88), "", "MudButton"))
                {
                    WoodSound(1);
                    if ((int)h[$"hivecount{player}"] > 0) bombTypes = 2;
                    else bombTypes = 1;
                    // With one hive, clicks go 0, 1, then 2 (hive count drops to 0), then back to
                    // 0 with the hive refunded.
                    if (((int[])h[$"bombs{player}"])[i] < bombTypes)
                    {
                        ((int[])h[$"bombs{player}"])[i] += 1;
                        if (((int[])h[$"bombs{player}"])[i] == 2)
                        {
                            h[$"hivecount{player}"] = (int)h[$"hivecount{player}"] - 1;
                        }
                    }
                    else
                    {
                        if (((int[])h[$"bombs{player}"])[i] == 2)
                        {
                            h[$"hivecount{player}"] = (int)h[$"hivecount{player}"] + 1;
                        }
                        ((int[])h[$"bombs{player}"])[i] = 0;
                    }
                }
                GUI.EndGroup();
            }
        }
        else if (shotTemp > 0) shotTemp = 0;
        if (!BeaverControl.attackRound && player != 0) player = 0;
    }

    public virtual void Main()
    {
        for (int i = 0; i < bomb1.Length; i++)
        {
            bomb1[i] = 0;
            bomb2[i] = 0;
        }
        h["hivecount1"] = hivecount1;
        h["hivecount2"] = hivecount2;
        h["bombs1"] = bomb1;
        h["bombs2"] = bomb2;
    }
}
