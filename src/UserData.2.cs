/*
 * Serializable record of one named shot: a name plus six numbered slots, each holding a target
 * position, a time and an integer type.
 */
using System;
using UnityEngine;

[Serializable]
public class userData {
	public string name;
	public Vector3 bombTarget1;
	public float bombTime1;
	public int bombType1;

	public Vector3 bombTarget2;
	public float bombTime2;
	public int bombType2;

	public Vector3 bombTarget3;
	public float bombTime3;
	public int bombType3;

	public Vector3 bombTarget4;
	public float bombTime4;
	public int bombType4;

	public Vector3 bombTarget5;
	public float bombTime5;
	public int bombType5;

	public Vector3 bombTarget6;
	public float bombTime6;
	public int bombType6;
}
