/*
 * Places up to three defending beavers for a player, one slot at a time, using the shared index dp
 * (0, 1, 2, then back to 0). A slot whose beaver's tag does not match beaverJobList[2] is skipped.
 * A matching beaver plays "defend" directly in hotseat mode, or through RPCs in networked play.
 * While firstRnd is set, the beaver tracks the reticle each call until a left click fixes it. When
 * dp wraps, firstRnd is cleared.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class BeaverControl : MonoBehaviour
{
	public virtual void DefencePlace(int player)
	{
		if (((GameObject)((IList)BeaverControl.h["beaverJob" + player])[dp]).tag == BeaverControl.beaverJobList[2])
		{
			if (BeaversMain.hotseat)
			{
				if (!((GameObject)((IList)BeaverControl.h["beaverArray" + player])[dp]).animation.IsPlaying("defend"))
				{
					((GameObject)((IList)BeaverControl.h["beaverArray" + player])[dp]).animation.Play("defend");
				}
			}
			else
			{
				// Networked play sends the animation to every peer through an RPC rather than
				// playing it locally.
				base.networkView.RPC("BeavAnimSet", RPCMode.All, new object[]
				{
					player,
					dp,
					"defend"
				});
				if (((GameObject)((IList)BeaverControl.h["beaverArray" + player])[dp]).rigidbody.isKinematic)
				{
					base.networkView.RPC("BeavColli2Server", RPCMode.All, new object[]
					{
						player,
						dp,
						false
					});
				}
			}
			// Collision is switched off so the beaver can follow the reticle freely until the
			// click places it.
			if (this.firstRnd)
			{
				((GameObject)((IList)BeaverControl.h["beaverArray" + player])[dp]).transform.Find("BeavColli").gameObject.active = false;
				Vector3 vector = Reticle.reticle.transform.position + new Vector3(0f, 2f, 0f);
				((GameObject)((IList)BeaverControl.h["beaverArray" + player])[dp]).transform.position = vector;
				// Non-server clients forward the hovering position on every call.
				if (!Network.isServer && !BeaversMain.hotseat)
				{
					base.networkView.RPC("BeavPos2Server", RPCMode.Others, new object[]
					{
						((GameObject)((IList)BeaverControl.h["beaverArray" + player])[dp]).transform.position,
						dp
					});
				}
			}
			// Input.mousePosition starts at the bottom-left, so clicks in the bottom 100-pixel
			// strip are ignored.
			if (!new Rect(0f, 0f, (float)Screen.width, 100f).Contains(Input.mousePosition))
			{
				if (Input.GetMouseButtonDown(0))
				{
					BeaversMain.DebugLog(((GameObject)((IList)BeaverControl.h["beaverArray" + player])[dp]).name + " place " + dp);
					Vector3 vector2 = Reticle.reticle.transform.position + new Vector3(0f, 2f, 0f);
					((GameObject)((IList)BeaverControl.h["beaverArray" + player])[dp]).transform.position = vector2;
					// The beaver faces by player: player 1 gives a yaw of 90, and player 2 gives
					// 90 - 180 = -90.
					Quaternion quaternion = Quaternion.Euler(0f, (float)(90 - 180 * (player - 1)), 0f);
					((GameObject)((IList)BeaverControl.h["beaverArray" + player])[dp]).transform.rotation = quaternion;
					if (BeaversMain.hotseat)
					{
						((GameObject)((IList)BeaverControl.h["beaverArray" + player])[dp]).rigidbody.isKinematic = false;
						((GameObject)((IList)BeaverControl.h["beaverArray" + player])[dp]).transform.Find("BeavColli").gameObject.active = true;
					}
					else
					{
						if (!Network.isServer)
						{
							base.networkView.RPC("BeavPos2Server", RPCMode.Others, new object[]
							{
								((GameObject)((IList)BeaverControl.h["beaverArray" + player])[dp]).transform.position,
								dp
							});
						}
						base.networkView.RPC("BeavDef2Server", RPCMode.All, new object[]
						{
							player,
							dp
						});
					}
					// Placing slot 2 wraps dp to 0 and ends the first round.
					if (dp < 2)
					{
						dp++;
					}
					else
					{
						dp = 0;
						this.firstRnd = false;
					}
				}
			}
		}
		else if (dp < 2)
		{
			dp++;
		}
		else
		{
			dp = 0;
			this.firstRnd = false;
		}
	}
}
