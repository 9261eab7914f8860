/*
 * Shows the world position of Damtest/Cube1 in a box at the screen's top-left corner.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class DamRebuild : MonoBehaviour{

	public virtual void OnGUI () {
		GUI.Box(new Rect (0,0,100,50),("Position" + GameObject.Find("Damtest/Cube1").transform.position));
	}
	
    public virtual void Main () {
    }
}
