/*
 * Handles objects entering this trigger. An unstocked catfish collider gets stocked and a timed
 * splash effect, and NonTarget objects are launched upward.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class RiverScript : MonoBehaviour
{
	private GameObject plunk;

	public GameObject kerplunker;

	public System.Collections.IEnumerator OnTriggerEnter(UnityEngine.Collider collision)
	{
		print(collision.gameObject.name);
		if (collision.gameObject.name == "CatColA")
		{
			if (((Catfish)collision.transform.root.GetComponent(typeof(Catfish))).stocked == false)
			{
				// Colliders at z 42 or below pass 2 to StockFish, and those farther out pass 1.
				if (collision.transform.position.z <= 42)
				{
					((Catfish)collision.transform.root.GetComponent(typeof(Catfish))).StockFish(2);
				}
				else
				{
					((Catfish)collision.transform.root.GetComponent(typeof(Catfish))).StockFish(1);
				}
				// The splash spawns half a unit below the collider with a random yaw from 0 to 360
				// degrees.
				plunk = (GameObject)UnityEngine.Object.Instantiate(kerplunker, collision.transform.position + new UnityEngine.Vector3(0, -0.5f, 0), UnityEngine.Quaternion.Euler(0, UnityEngine.Random.Range(0, 361), 0));
				plunk.animation.Play("lakedrop");
				plunk.audio.Play();
				plunk.transform.localScale = new UnityEngine.Vector3(2, 2, 2);
				yield return new UnityEngine.WaitForSeconds(1.5f);
				UnityEngine.Object.Destroy(plunk);
			}
		}
		// This check is separate from the name test, so for a matching catfish it runs only after
		// the 1.5-second wait.
		if (collision.gameObject.tag == "NonTarget")
		{
			collision.gameObject.rigidbody.velocity = UnityEngine.Vector3.up * 10;
		}
	}
}
