/*
 * Keeps an integer player-owner value on a GameObject.
 */
using UnityEngine;

public class OwnerVar : MonoBehaviour
{
	public int playerOwner;
}
