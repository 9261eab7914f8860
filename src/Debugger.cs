/*
 * Collects every MeshFilter in the scene each frame and lists their names on screen under a title
 * giving the count.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class Debugger : MonoBehaviour{
	int meshCount;
	object meshes;
	public int cols;
	
	public virtual void Update () {
		meshes = ((MeshFilter[])(UnityEngine.Object.FindObjectsOfType(typeof(MeshFilter))));
		meshCount = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(meshes, "Length"));
	}
	
	public virtual void OnGUI () {
		GUI.BeginGroup (new Rect (0,0,300,400),RuntimeServices.op_Addition("mesh # ",meshCount));
		// Row i, from 1 below the group's title, lists mesh i - 1.
		for (int i = 1; RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan",i - 1,UnityRuntimeServices.GetProperty(meshes, "Length"))); ++i) {
			// Rows past 19 move to a second column 100 pixels right and 380 up, so row 20 sits at
			// y 20 beside row 1.
			if (i>19) cols = 1;
			else cols = 0;
			UnityRuntimeServices.Invoke(typeof(GUI), "Label", new object[] {new Rect((5 + cols*100), i*20-(cols*380), 100, 20), UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(this, "meshes", new object[] {i - 1}), "name")}, typeof(MonoBehaviour));
		}
		GUI.EndGroup();
	}
	
    public virtual void Main () {
    }
}
