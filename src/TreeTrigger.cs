using UnityEngine;

[System.Serializable]
public class TreeTrigger : MonoBehaviour {
	
	public float treeSpeed = 1;
	
	
	/// <summary>
	/// Tree 0 falls with the LeftTree animation. Every other index falls with RightTree, played at
	/// treeSpeed.
	/// </summary>
	public virtual void TreeFall (int tree){
		if(tree == 0){
			aa.TreeArray[tree].animation.Play("LeftTree");
			aa.TreeArray[tree].animation["LeftTree"].speed = treeSpeed;
		}
		else{
			aa.TreeArray[tree].animation.Play("RightTree");
			aa.TreeArray[tree].animation["RightTree"].speed = treeSpeed;
		}
	}
	
	/// <summary>
	/// chipper is an index into aa.ChipArray. Emission continues until ChipBlastOff is called with
	/// the same index.
	/// </summary>
	public virtual void ChipBlastOn (int chipper){
		aa.ChipArray[chipper].particleEmitter.emit = true;		
	}
	
	
	public virtual void ChipBlastOff (int chipper){
		aa.ChipArray[chipper].particleEmitter.emit = false;		
	}
}
