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
			EndGameEvent.TreeArray[tree].animation.Play("LeftTree");
			EndGameEvent.TreeArray[tree].animation["LeftTree"].speed = treeSpeed;
		}
		else{
			EndGameEvent.TreeArray[tree].animation.Play("RightTree");
			EndGameEvent.TreeArray[tree].animation["RightTree"].speed = treeSpeed;
		}
	}
	
	/// <summary>
	/// chipper is an index into EndGameEvent.ChipArray. Emission continues until ChipBlastOff is called with
	/// the same index.
	/// </summary>
	public virtual void ChipBlastOn (int chipper){
		EndGameEvent.ChipArray[chipper].particleEmitter.emit = true;		
	}
	
	
	public virtual void ChipBlastOff (int chipper){
		EndGameEvent.ChipArray[chipper].particleEmitter.emit = false;		
	}
}
