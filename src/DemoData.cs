/*
 * Holds a named record of six bomb shots, each given as a target position, a time and a type
 * number in matching numbered fields, marked Serializable.
 */
using System;
using UnityEngine;

[Serializable]
public class DemoData
{
    public string name;
    public Vector3 bombTarget1;
    public Vector3 bombTarget2;
    public Vector3 bombTarget3;
    public Vector3 bombTarget4;
    public Vector3 bombTarget5;
    public Vector3 bombTarget6;
    public float bombTime1;
    public float bombTime2;
    public float bombTime3;
    public float bombTime4;
    public float bombTime5;
    public float bombTime6;
    public int bombType1;
    public int bombType2;
    public int bombType3;
    public int bombType4;
    public int bombType5;
    public int bombType6;
}
