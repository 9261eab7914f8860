using UnityEngine;
using System.Collections;
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class Grover : MonoBehaviour{
	public GameObject grove1;
	public GameObject grove2;
	public GameObject grove3;
	public GameObject grove4;
	public GameObject grove5;
	public GameObject drop1;
	public GameObject drop2;
	public GameObject drop3;
	public GameObject drop4;
	private Hashtable h = new Hashtable();
	
	public virtual void ClearGrove (int grove) {
		// The key is built as "grove" plus the number; Main must have filled the table first, or
		// the lookup is null.
		object groveObject = UnityRuntimeServices.GetProperty(h[RuntimeServices.op_Addition("grove",grove)], "gameObject");
		RuntimeServices.SetProperty(groveObject, "active", false);
		// Clearing grove n shows drop n and hides drop n-1, so only the newest drop is visible;
		// grove 5 has no drop of its own.
		if (grove < 5) UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(h[RuntimeServices.op_Addition("drop",grove)],"gameObject"),"SetActiveRecursively",new object[] {true},typeof(MonoBehaviour));
		if (grove > 1) UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(h[RuntimeServices.op_Addition("drop",(grove-1))],"gameObject"),"SetActiveRecursively",new object[] {false},typeof(MonoBehaviour));
	}
	
	public virtual void ReForrest () {
		// Reactivates groves 1 to 5 and hides all four drops.
		for (int i = 1; i < 6; ++i) {
			object groveObject = UnityRuntimeServices.GetProperty(h[RuntimeServices.op_Addition("grove",i)], "gameObject");
			RuntimeServices.SetProperty(groveObject, "active", true);
			if (i < 5) UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(h[RuntimeServices.op_Addition("drop",i)], "gameObject"),"SetActiveRecursively",new object[] {false}, typeof(MonoBehaviour));
		}
	}
	
    public virtual void Main () {
        h["grove1"] = grove1;
        h["grove2"] = grove2;
        h["grove3"] = grove3;
        h["grove4"] = grove4;
        h["grove5"] = grove5;
        h["drop1"] = drop1;
        h["drop2"] = drop2;
        h["drop3"] = drop3;
        h["drop4"] = drop4;
    }
}
