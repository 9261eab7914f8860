/*
 * A fish that is stocked into one of two ponds, then moves onto the first open leak in that pond
 * and plays a plugging animation. In hotseat play, state changes locally. Otherwise it goes
 * through the AnimSet RPC on all clients. Update also winds down the flip animation of an
 * unstocked fish whose lifetime has run out, and feeds its position to Hatcher3 while it is in a
 * middle z band.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Catfish : MonoBehaviour {
    public string statename="defaulto";
    public float speed=0.5f;
    public string clipname = "idle";
    public bool stocked =false;
    int offset = 1;
    public int playerPond;
    bool plugged = false;
    public float fishLife;
    public float birthTime;
    bool dead=false;
    [RPC]
    public void AnimSet(string anim) {
        if(anim=="plug"){
         animation.Play("plug");
         animation.PlayQueued("idle");
         plugged = true;
         }
        if(anim=="idle"){
            animation.Play("idle");
        stocked = true;
        if (transform.position.z > 42) playerPond = 1;
        if (transform.position.z < 28) playerPond = 2;
    }
    }
    public void Start () {
        
        animation.Play(clipname);
        animation[statename].speed = speed;
    }
    public void StockFish(int player)
    {//this.rigidbody.useGravity = false;fish starts out perfect yay
        GameObject.Find("Main Camera").GetComponent<Texter>().Caption(gameObject.transform.position, "plunk", new Vector3(0.0f, 0f, 0), new Color(0.44f, 0.46f, 0.96f, 1.0f), 1.5f, "plunk");
        
        // In hotseat the caller supplies the pond; over the network AnimSet derives it from
        // position.
        if (BeaversMain.hotseat)
        {
            stocked = true;
            playerPond = player; print("playerPond" + playerPond); animation.Play("idle");
        }
        else
        networkView.RPC("AnimSet", RPCMode.All, "idle");
    }
    public void Update () {
        
        // Each frame scans leak slots 0 to 4 until one is plugged, after which the scan stops.
        if (stocked && !plugged && !dead) {
            for (int i = 0; i < 5; i++)
            {
                // Pressure.h holds five leak slots per pond (a leak or null); slot i maps to saved position 35+i in
                // that pond's list.
                if ((GameObject)((IList)Pressure.h["_currentLeak" + playerPond])[i])
                {
                   
                    // Pond 1 fish face -90 degrees and pond 2 fish face +90.
                    if (playerPond == 2) offset = -1;
                     transform.rotation = Quaternion.Euler(0, offset * -90, 0);
                    transform.position = (Vector3)((IList)Pressure.h["_origPoss" + playerPond])[35+i]+ new Vector3(0,0,0)  ;
                    if (BeaversMain.hotseat)
                    {
                        animation.Play("plug");
                        animation.PlayQueued("idle");
                        plugged = true;
                    }
                    else networkView.RPC("AnimSet", RPCMode.All, "plug");  
                    // Only the first non-null slot is taken.
                    break;
                }
               
            }
        }
        // A birthTime of zero means the lifetime clock never started.
        if (birthTime!= 0 && Time.time - birthTime > fishLife)
        {
            if (!stocked)
            {
                if (!dead)
                {
                    if (BeaversMain.hotseat)
                    {
                        // Flip speed falls by 0.5 per second, so from a speed of 1 the fish stops
                        // after 2 seconds.
                        animation["flip"].speed = animation["flip"].speed - 0.5f * Time.deltaTime;
                        if (animation["flip"].speed <= 0)
                        {
                            dead = true;
                            animation.Stop();
                        }
                    }
                    else
                    {
                        animation["flip"].speed = animation["flip"].speed - 0.5f * Time.deltaTime;
                        if (animation["flip"].speed <= 0)
                        {
                            dead = true;
                            animation.Stop();
                        }
                    }
                }
            }
        }
        // Z strictly between 31 and 39 on a non-kinematic fish: while airforce1 is positive, each
        // frame publishes the position and uses up one count, so a count of 3 lasts 3 frames.
        if (gameObject.transform.position.z > 31)
        {
            if (gameObject.transform.position.z < 39)
            {
                if (!gameObject.rigidbody.isKinematic)
                {
                  
                    if (BeaversMain.airforce1 > 0)
                    {
                        Hatcher3.sushiPos = gameObject.transform.position;
                        BeaversMain.airforce1--;
                    }
                }
            }
        }

        
        // Uses the same band with airforce2, so one frame can consume from both counters.
        if (gameObject.transform.position.z > 31)
        {
            if (gameObject.transform.position.z < 39)
            {
                if (!gameObject.rigidbody.isKinematic)
                {
                    if (BeaversMain.airforce2 > 0)
                    {
                        Hatcher3.sushiPos = gameObject.transform.position;
                        BeaversMain.airforce2--;
                    }
                }
            }
        }


    }
    
}
