/*
 * Turns on the renderer of the object named SplatPlane when this object collides, searching for it
 * at Awake and each frame until it is found.
 */
using UnityEngine;

[System.Serializable]
public class Signature : MonoBehaviour
{
	public Texture signature2;
	private GameObject splat;
	
	public virtual void Awake()
	{
		splat = GameObject.Find("SplatPlane");
	}
	
	public virtual void Update()
	{
		if (splat == null)
			splat = GameObject.Find("SplatPlane");
	}
	
	public virtual void OnCollisionEnter(Collision collision)
	{
		splat.renderer.enabled = true;
	}
	
	public virtual void Main()
	{
	}
}
