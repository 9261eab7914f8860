using UnityEngine;
using System.Collections;
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class ForestCards : MonoBehaviour{
	public int deckSize = 50;
	public static int deckcut;
	public static int uniquecut;
	public static GameObject[] deckArray = new GameObject[100];
	public GameObject[] uniqueArray;
	public static GameObject[] stickArray = new GameObject[5];
	private int scramble = 1;
	private Hashtable hands = new Hashtable();
	public static int inHand;
	
	public static void RandomizeBuiltinArray (object[] arr) {
		// Fisher-Yates: Range(0,i+1) excludes i+1, so each element may also stay where it is.
		for (int i = arr.Length - 1; i > 0; i--) {
			int r = UnityEngine.Random.Range(0, i + 1);
			object tmp = arr[i];
			arr[i] = arr[r];
			arr[r] = tmp;
		}
	}
	
	public virtual void Shuffle () {
		int i = 0;
		while (i < uniqueArray.Length) {
			deckArray[i] = uniqueArray[i];
			i++;
		}
		i = uniqueArray.Length;
		// The remaining slots up to deckSize are filled with random picks from the five stick
		// cards; deckSize must stay at or below 100.
		while (i < deckSize) {
			deckArray[i] = stickArray[UnityEngine.Random.Range(0,5)];
			i++;
		}		
		// Only the deckSize slots filled above are shuffled.
		System.Array.Resize(ref deckArray, deckSize);
		RandomizeBuiltinArray (deckArray);
	}
	
	public virtual void CardPick (int player) {
			// deckcut stops at deckSize, however large the forage total.
			if (deckcut< deckSize){
				for (int j = 0; RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan",j,UnityRuntimeServices.GetProperty(typeof(BeaverControlOld), "forrageTotal"))) && deckcut < deckSize; ++j) {//gets users number of cards
				++ForestCards.inHand;
				++ForestCards.deckcut;
				}
			}
			else Debug.Log("Forest Empty");
		}
	
	public virtual void Start () {
		Shuffle ();//shuffle
	}
	
    public virtual void Main () {
        hands["hand1"] = new GameObject[5];
        hands["hand2"] = new GameObject[5];
    }
}
