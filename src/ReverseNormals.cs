/*
 * When reverseNormals is set, Start negates every vertex normal of this object's mesh once, which
 * inverts its lighting.
 */
using System;
using UnityEngine;

[Serializable]
public class ReverseNormals : MonoBehaviour
{
	public bool reverseNormals;

	public virtual void Start()
	{
		if (reverseNormals)
		{
			UnityEngine.Mesh mesh = ((UnityEngine.MeshFilter)GetComponent(typeof(UnityEngine.MeshFilter))).mesh;
			UnityEngine.Vector3[] normals = mesh.normals;
			{
				for (int i = 0; i < normals.Length; i++)
				{
					normals[i] = -normals[i];
					mesh.normals = normals;
				}
			}
		}
	}
}
