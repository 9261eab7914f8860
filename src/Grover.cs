/*
 * Toggles five grove objects and four drop objects looked up by name; Main must fill byName first,
 * since both methods read it.
 */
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
	private Hashtable byName = new Hashtable();
	
	/// <summary>
	/// Hides grove N, shows drop N when N is below 5, and hides drop N-1 when N is above 1; e.g.
	/// clearing grove 3 hides grove3, shows drop3 and hides drop2.
	/// </summary>
	public virtual void ClearGrove (int grove) {
		// Adding the number to the prefix forms the key, e.g. 3 gives "grove3".
		object groveObject = UnityRuntimeServices.GetProperty(byName[RuntimeServices.op_Addition("grove",grove)], "gameObject");
		RuntimeServices.SetProperty(groveObject, "active", false);
		if (grove < 5) UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(byName[RuntimeServices.op_Addition("drop",grove)],"gameObject"),"SetActiveRecursively",new object[] {true},typeof(MonoBehaviour));
		if (grove > 1) UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(byName[RuntimeServices.op_Addition("drop",(grove-1))],"gameObject"),"SetActiveRecursively",new object[] {false},typeof(MonoBehaviour));
	}
	
	/// <summary>
	/// Reactivates groves 1 to 5 and hides drops 1 to 4, undoing any ClearGrove calls.
	/// </summary>
	public virtual void ReForrest () {
		for (int i = 1; i < 6; ++i) {
			object groveObject = UnityRuntimeServices.GetProperty(byName[RuntimeServices.op_Addition("grove",i)], "gameObject");
			RuntimeServices.SetProperty(groveObject, "active", true);
			if (i < 5) UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(byName[RuntimeServices.op_Addition("drop",i)], "gameObject"),"SetActiveRecursively",new object[] {false}, typeof(MonoBehaviour));
		}
	}
	
    public virtual void Main () {
        byName["grove1"] = grove1;
        byName["grove2"] = grove2;
        byName["grove3"] = grove3;
        byName["grove4"] = grove4;
        byName["grove5"] = grove5;
        byName["drop1"] = drop1;
        byName["drop2"] = drop2;
        byName["drop3"] = drop3;
        byName["drop4"] = drop4;
    }
}
