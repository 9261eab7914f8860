/*
 * A flying bug that moves in random bursts until it touches something, then perches on that object
 * and plays a landing animation. Update starts the burst coroutine whenever flap is set, and the
 * coroutine clears flap at once, so only one burst runs until its wait ends. A hit from layer 13
 * while perched destroys the bug. A perched bug whose parent's rigidbody moves faster than 0.2
 * takes off again.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BugFlyer : MonoBehaviour {
    bool flap = true;
    Vector3 birthScale;
    Vector3 tempScale;
 public void Start () {
        // Kept so takeoff can restore the size the bug had before being parented.
        birthScale = transform.localScale;
        gameObject.animation.Play("BFFly"); 
        // Each bug plays its flight animation at 0.7 to 1.3 times normal speed, so wing beats
        // differ between bugs.
        this.animation["BFFly"].speed = Random.Range(0.7f, 1.3f);
    }
 public IEnumerator BFly()
    {
        flap = false;
        if (!gameObject.rigidbody.isKinematic)
        {
            // Sideways components fall in -10..10 and the upward one in 2..10 after doubling, so
            // every burst rises.
            gameObject.rigidbody.velocity = new Vector3(Random.Range(-5f, 5f), Random.Range(1f, 5f), Random.Range(-5f, 5f)) * 2;
            transform.rotation = Quaternion.LookRotation(rigidbody.velocity);
        }
        // The next burst can start only after this 0.2 to 1.2 second wait.
        yield return new WaitForSeconds(Random.Range(0.2f, 1.2f));
        flap = true;
    }
 public void OnCollisionEnter(Collision collision)
    {
        // A swat counts only once the bug has perched and gone kinematic.
        if (gameObject.rigidbody.isKinematic && collision.gameObject.layer == 13) //swatted
        {
            Destroy(gameObject);
        }
        else if (transform.parent == null)
        {
            flap = false;
            if (!gameObject.rigidbody.isKinematic) gameObject.rigidbody.velocity = new Vector3(0,0,0);

            // Dividing by the target's scale cancels it once the bug is parented, keeping its
            // world size. For example, a bug of scale 1 on a target of scale 2 gets a local scale
            // of 0.5. Abs keeps a negative target scale from mirroring the bug.
            tempScale =new Vector3(Mathf.Abs(transform.localScale.x / collision.transform.localScale.x), Mathf.Abs(transform.localScale.y / collision.transform.localScale.y), Mathf.Abs(transform.localScale.z / collision.transform.localScale.z));
            gameObject.rigidbody.isKinematic = true;
            transform.parent = collision.transform;
            transform.localScale = tempScale;
            gameObject.animation.Play("BFLand");
            // Layer 0 while perched; takeoff restores layer 17.
            gameObject.layer = 0;
        }
    }
 public void Update () {
       if(flap)  StartCoroutine("BFly");
        if (gameObject.rigidbody.isKinematic && transform.parent.gameObject.rigidbody)
        {
            if ( Mathf.Abs(transform.parent.gameObject.rigidbody.velocity.magnitude) > 0.2f)
            {
                transform.parent = null;
                transform.localScale = birthScale;
                gameObject.layer = 17;
                gameObject.rigidbody.isKinematic = false;
                // Takeoff launches straight up at 10 units per second.
                gameObject.rigidbody.velocity = Vector3.up * 10;
                gameObject.animation.Play("BFFly");
                flap = true;
            }
           
        }
    }
    
 public void OnGUI()
    {
    }
}
