/*
 * Keeps one shared reticle object on whatever surface the mouse points at. Start spawns it from
 * the prefab, and each Update casts a ray from the main camera through the cursor, then moves and
 * tilts the reticle to the hit point and surface normal.
 */
using System;
using UnityEngine;

[Serializable]
public class Reticle : MonoBehaviour
{
	public GameObject reticlePrefab;

	public Material mat1;

	public Material mat2;

	public Material mat3;

	public Material mat4;

	private bool outXon;

	public static GameObject reticle;

	private Ray ray;

	private RaycastHit hit;

	private UnityEngine.Vector3 targetNormal;

	public UnityEngine.LayerMask layerMask;

	public virtual void Start()
	{
		reticle = (GameObject)UnityEngine.Object.Instantiate(reticlePrefab, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
		targetNormal = reticle.transform.up;
		// Overwrites any mask set in the inspector, so this fixed value always filters the
		// raycast.
		layerMask = -131077;
	}

	public virtual void Update()
	{
		ray = UnityEngine.Camera.main.ScreenPointToRay(UnityEngine.Input.mousePosition);
		if (reticle != null)
		{
			// A miss, or a hit farther than 300 units, leaves the reticle where it was last frame.
			if (UnityEngine.Physics.Raycast(ray, out hit, 300, layerMask))
			{
				{
					if (hit.normal != targetNormal)
					{
						reticle.transform.rotation = UnityEngine.Quaternion.FromToRotation(UnityEngine.Vector3.up, hit.normal);
						targetNormal = hit.normal;
					}
				}
				{
					float hitX = hit.point.x;
					UnityEngine.Vector3 position = reticle.transform.position;
					position.x = hitX;
					reticle.transform.position = position;
				}
				{
					float hitZ = hit.point.z;
					UnityEngine.Vector3 position = reticle.transform.position;
					position.z = hitZ;
					reticle.transform.position = position;
				}
				{
					// Lifts the reticle slightly off the surface, so a hit at y 1.0 places it at
					// 1.07.
					float hitY = hit.point.y + 0.07f;
					UnityEngine.Vector3 position = reticle.transform.position;
					position.y = hitY;
					reticle.transform.position = position;
				}
			}
		}
		else
		{
			// If the shared reticle was destroyed, a new one is spawned at the origin, and
			// tracking resumes on the next frame.
			reticle = (GameObject)UnityEngine.Object.Instantiate(reticlePrefab, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
			UnityEngine.Debug.Log("Reticle GameObject is missing!");
		}
	}
}
