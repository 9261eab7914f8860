using UnityEngine;
using System.Collections;
using System;


//This Script handles the shuffling, piece placement, card picks, and storage of the path pieces.
[Serializable]
public class WoodCardDeck : MonoBehaviour
{
	/// <summary>
	/// When false, the deck stays in fill order.
	/// </summary>
	public bool shuffleSwitch=true;
	public Texture wstexture;
	public GUISkin customSkin;
	public GameObject[] WoodPrefabs;
	public GameObject cinderBlocks;
	public static Vector3 dropPoint;
	/// <summary>
	/// Per-player state keyed by name plus player number 1 or 2. Values are boxed, so ints must be
	/// cast back and the table rewritten after a change. Casting a missing key to int throws.
	/// </summary>
	public static Hashtable PlayerStateTable = new Hashtable();
	public static int playerShop=1;


	//debug menu actions
	void DebugLog(object text){
		// Logs only in development builds.
		if(Debug.isDebugBuild)
			Debug.Log(text);//debug info
	}
	public void WoodShop(int player)//used to determine your interation with inidivalal paths: player dependant
	{
		if(BeaversMain.woodshop)//if it is your woodshop, set the camera active
		{
			camera.enabled=true;
			DebugLog(PlayerStateTable[("sort"+player)]+" sort");//report which piece is currently being manipulated
			CardPick(player);//
			if(((GameObject[])PlayerStateTable[("woodPile"+player)]).Length>0)
			{
				PlayerStateTable[("piletext"+player)]="Orient Piece";//diplay action to take
				// A destroyed object also tests false here.
				if(((GameObject[])PlayerStateTable[("woodPile"+player)])[(int)PlayerStateTable[("sort"+player)]])
				{
					if(((GameObject[])PlayerStateTable[("woodPile"+player)])[(int)PlayerStateTable[("sort"+player)]].tag=="Combo")//if the combo path type 
					{
						foreach(Renderer rs in ((GameObject[])PlayerStateTable[("woodPile"+player)])[(int)PlayerStateTable[("sort"+player)]].GetComponentsInChildren(typeof(Renderer)))//display meshes in the group
						{
							rs.enabled=true;
						}
					}
					else//for if its a basic path
						((GameObject[])PlayerStateTable[("woodPile"+player)])[(int)PlayerStateTable[("sort"+player)]].renderer.enabled=true;//displaying the mesh
				}
			}
		}
		else
		{
			camera.enabled=false;//camera is off for boards of other players
		}
	}
	[RPC]
	public void ShowWoodDrop(NetworkViewID viewID,bool visible, bool combo)//server displays function and king pins the objesct
	{
		NetworkView n = NetworkView.Find(viewID);
		// For combo pieces the visible flag is ignored and every child mesh is shown.
		if(combo)//if its a combo board 
		{

			foreach(Rigidbody r in n.GetComponentsInChildren(typeof(Rigidbody)))//select all the physics objects
				r.isKinematic=false;//and turn physics on
			foreach(Renderer r in n.GetComponentsInChildren(typeof(Renderer)))//same for meshes
				r.enabled=true;
		}
		else//if there not part of a group(typical case)
		{
			n.renderer.enabled=visible;//displays locally
			n.rigidbody.isKinematic=false;//pin it
		}
	}

	[RPC]
	public void AnimSet(NetworkViewID viewID, string anim, float aspeed)
	{	//sets up animations that display at different soeeds for the client and server
		NetworkView n = NetworkView.Find(viewID);
		n.animation.Play(anim);//plays a specifi animation on a specific object
		n.animation[anim].speed=aspeed;
	}

	/// <summary>
	/// The time comes from the receiving machine's Time.time, not from the sender.
	/// </summary>
	[RPC]
	public void CatBirth(NetworkViewID viewID)//sets the first frame time of the catfish animation. Cetfish is no longer dependant on serverTime
	{	//And is now only dependant on the frist time it is instantiated on the client
		NetworkView n = NetworkView.Find(viewID);
		((Catfish)n.GetComponent(typeof(Catfish))).birthTime=Time.time;
	}
	[RPC]
	public void PhaseZero(int player)
	{	//allows passing player number to the server as a RPC
		BeaverControl.h[("phaseReady"+player)]=0;
	}

	[RPC]
	public void SetDeckcut(int i, int player)//allows the client to keep so their deckcut is proper
	{//it is checked per every beginTurn so its not every frame thats important
		// With no forage pending for the player, the received cut is taken at once. Otherwise it
		// is parked in waitSum and applied after this side's next CardPick.
		if(Convert.ToInt32(BeaverControl.h[("forrageTotal"+player)])==0)
			deckcut=i;
		else
			waitSum = i;//server RPC if the server has a partiular sum
	
	}


	//Instantiating Game Pieces
	public void DropWood(int player)
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);	//Ray Casting
		RaycastHit hit = new RaycastHit();
		// The AI drops without a ray hit and reuses the static dropPoint left from the last drop.
		if(Physics.Raycast(ray,out hit,1000.0f)||player==BeaverAI.playerAI)//if there are not casedt rays theres nothing to collide with :) !!
		{
			if(player!=BeaverAI.playerAI)//if its our turn an recognizable obkject is hit
			{
				if(hit.collider.name=="DagCol4")//hardcoded cold dag bonus if the player hits a dagger hard enough
				{
					DebugLog("frozen "+hit.collider.name);
					hit.rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;//increases collision detection mode
					CinderTouch.dropHold=true;//catch only true for snow animal behaivior
				}
				// The piece is released 4 units above the hit point.
				dropPoint=hit.point+new Vector3(0,4,0);//way off the ground hit!! for releasing the snow animals
			}
			if(player==2)
			{//adjusting for client rotation due to client camera culling the net global ajustment
				((GameObject[])PlayerStateTable[("woodPile"+player)])[(int)PlayerStateTable[("sort"+player)]].transform.eulerAngles-=new Vector3(0,90,0);//2-3 axis pointed opposite directions b/w server and client
			}
			else
			{
				((GameObject[])PlayerStateTable[("woodPile"+player)])[(int)PlayerStateTable[("sort"+player)]].transform.eulerAngles+=new Vector3(0,90,0);//two axis esentially 180 rotated
			}

			((GameObject[])PlayerStateTable[("woodPile"+player)])[(int)PlayerStateTable[("sort"+player)]].transform.position=dropPoint;//moves the piece to the drop point
			if(((GameObject[])PlayerStateTable[("woodPile"+playerShop)])[(int)PlayerStateTable[("sort"+playerShop)]].tag=="Combo")//if the player tries to put down a combo piece
			{
				foreach(Rigidbody r in ((GameObject[])PlayerStateTable[("woodPile"+player)])[(int)PlayerStateTable[("sort"+player)]].GetComponentsInChildren(typeof(Rigidbody)))
				{//for each physics piece in the gamepiece
					r.isKinematic=false;//lets the physics happen 
					if(!BeaversMain.hotseat)//if not in hotseat
						networkView.RPC("ShowWoodDrop",RPCMode.Others,((GameObject[])PlayerStateTable[("woodPile"+player)])[(int)PlayerStateTable[("sort"+player)]].networkView.viewID,true,true);//send desploay comand to client so they can see what the server hass happening
				}
			}
			else
			{
				((GameObject[])PlayerStateTable[("woodPile"+player)])[(int)PlayerStateTable[("sort"+player)]].rigidbody.isKinematic=false;//turns on the physics on the basic piece
				if(!BeaversMain.hotseat)
					networkView.RPC("ShowWoodDrop",RPCMode.Others,((GameObject[])PlayerStateTable[("woodPile"+player)])[(int)PlayerStateTable[("sort"+player)]].networkView.viewID,true,false);//sends commands to client for the basic pieces visibility
			}
			
			if(((GameObject[])PlayerStateTable[("woodPile"+playerShop)])[(int)PlayerStateTable[("sort"+playerShop)]].name=="AnchorPre(Clone)")//if the node you are placing is the anchor this impluse is applied
				((GameObject[])PlayerStateTable[("woodPile"+playerShop)])[(int)PlayerStateTable[("sort"+playerShop)]].gameObject.rigidbody.velocity= new Vector3(0,0,0)*5;//hardcoded
				
			if(((GameObject[])PlayerStateTable[("woodPile"+playerShop)])[(int)PlayerStateTable[("sort"+playerShop)]].name=="CatPre(Clone)")
			{	//if it is a catfish
				((GameObject[])PlayerStateTable[("woodPile"+playerShop)])[(int)PlayerStateTable[("sort"+playerShop)]].gameObject.rigidbody.velocity= new Vector3(0,1,0)*5;//hardcoded player jump force
				((GameObject[])PlayerStateTable[("woodPile"+playerShop)])[(int)PlayerStateTable[("sort"+playerShop)]].gameObject.animation.Play("flip");//animate flip animation
				((GameObject[])PlayerStateTable[("woodPile"+playerShop)])[(int)PlayerStateTable[("sort"+playerShop)]].gameObject.animation["flip"].speed=2;		//hardcoded setting

				((Catfish)((GameObject[])PlayerStateTable[("woodPile"+playerShop)])[(int)PlayerStateTable[("sort"+playerShop)]].gameObject.GetComponent(typeof(Catfish))).birthTime=Time.time;//first frame time of the catfish
				// Each remote copy takes birthTime from its own clock when CatBirth arrives.
				if(!BeaversMain.hotseat)
				{ //sends command to RPC CatBirth to send the time of fish connect
					networkView.RPC("CatBirth",RPCMode.Others,((GameObject[])PlayerStateTable[("woodPile"+playerShop)])[(int)PlayerStateTable[("sort"+playerShop)]].networkView.viewID);
					networkView.RPC("AnimSet",RPCMode.Others,((GameObject[])PlayerStateTable[("woodPile"+playerShop)])[(int)PlayerStateTable[("sort"+playerShop)]].networkView.viewID,"flip",2f);//plays animation on the client.
				}
			}
			
			// The piece, its name and its offsets are removed at the same index, so the pile and
			// the arrays OnGUI reads by that index stay aligned.
			woodArray = new UnityScript.Lang.Array(PlayerStateTable[("woodPile"+player)]);
			woodArray.RemoveAt((int)PlayerStateTable[("sort"+player)]);//subtracts placed piece from hand in client array
			UnityScript.Lang.Array smallOffsetArray= new UnityScript.Lang.Array(PlayerStateTable[("smallOffset"+player)]);
			smallOffsetArray.RemoveAt((int)PlayerStateTable[("sort"+player)]);//and gui placement array
			UnityScript.Lang.Array largeOffsetArray= new UnityScript.Lang.Array(PlayerStateTable[("largeOffset"+player)]);
			largeOffsetArray.RemoveAt((int)PlayerStateTable[("sort"+player)]);
			UnityScript.Lang.Array nameArray= new UnityScript.Lang.Array(PlayerStateTable[("nameArray"+player)]);
			nameArray.RemoveAt((int)PlayerStateTable[("sort"+player)]);
			PlayerStateTable[("inHand"+player)]=(int)PlayerStateTable[("inHand"+player)]-1;//subtracting the count of pieces from hand on clienyt rrecord
			
			PlayerStateTable[("woodPile"+player)]=woodArray.ToBuiltin(typeof(GameObject));
			PlayerStateTable[("smallOffset"+player)]=smallOffsetArray.ToBuiltin(typeof(Vector2));
			PlayerStateTable[("largeOffset"+player)]=largeOffsetArray.ToBuiltin(typeof(Vector2));
			PlayerStateTable[("nameArray"+player)]=nameArray.ToBuiltin(typeof(string));
			if(((GameObject[])PlayerStateTable[("woodPile"+player)]).Length>0&&player!=BeaversMain.beaverAI)//unless theres pieces left ell turn the pile aref back true
			{
				// The selection moves back to the first piece when the removed piece was the last
				// one.
				if((int)PlayerStateTable[("sort"+player)]>((GameObject[])PlayerStateTable[("woodPile"+player)]).Length-1)
					PlayerStateTable[("sort"+player)]=0;
				if(((GameObject[])PlayerStateTable[("woodPile"+playerShop)])[(int)PlayerStateTable[("sort"+playerShop)]].tag=="Combo")
				{
					foreach(Renderer r in ((GameObject[])PlayerStateTable[("woodPile"+player)])[(int)PlayerStateTable[("sort"+player)]].GetComponentsInChildren(typeof(Renderer)))
						r.enabled=true;
				}
				else
					((GameObject[])PlayerStateTable[("woodPile"+player)])[(int)PlayerStateTable[("sort"+player)]].renderer.enabled=true;
			}
			else//or itll say empty
				PlayerStateTable[("piletext"+player)]="Empty";

		}
	}

	/// <summary>
	/// The old piece must be hidden before sort changes, or it stays visible. The index must be
	/// within the pile.
	/// </summary>
	public void DisplayPiece(int index)//when in the downturned bottom right menu alters the drop piece
	{
		if(((GameObject[])PlayerStateTable[("woodPile"+playerShop)])[(int)PlayerStateTable[("sort"+playerShop)]].tag=="Combo")//if its a combo piece
		{
			foreach(Renderer r in ((GameObject[])PlayerStateTable[("woodPile"+playerShop)])[(int)PlayerStateTable[("sort"+playerShop)]].GetComponentsInChildren(typeof(Renderer)))//each mesh
				r.enabled=false;//turns off
		}
		else
		{
			((GameObject[])PlayerStateTable[("woodPile"+playerShop)])[(int)PlayerStateTable[("sort"+playerShop)]].renderer.enabled=false;
		}
		PlayerStateTable[("sort"+playerShop)]=index;
		if(((GameObject[])PlayerStateTable[("woodPile"+playerShop)])[(int)PlayerStateTable[("sort"+playerShop)]].tag=="Combo")
		{
			foreach(Renderer r in ((GameObject[])PlayerStateTable[("woodPile"+playerShop)])[(int)PlayerStateTable[("sort"+playerShop)]].GetComponentsInChildren(typeof(Renderer)))
				r.enabled=true;
	
		}
		else
		{
			((GameObject[])PlayerStateTable[("woodPile"+playerShop)])[(int)PlayerStateTable[("sort"+playerShop)]].renderer.enabled=true;
		}
	}




	//GUI!!!
	public void OnGUI()//after scene has drawn these positional guials are drawn
	{
	GUI.skin = customSkin;//adds to previous skins
		if(BeaversMain.woodshop==true)//if its your managment time
		{
			GameObject[] pile=(GameObject[])PlayerStateTable[("woodPile"+playerShop)];
			string[] names=(string[])PlayerStateTable[("nameArray"+playerShop)];
			Vector2[] large=(Vector2[])PlayerStateTable[("largeOffset"+playerShop)];
			Vector2[] small=(Vector2[])PlayerStateTable[("smallOffset"+playerShop)];
			if(newCards>0)//banner for the newly drawn cards
			{
				cardView=true;
				// Hives never enter the pile, and each cinder block adds a pile slot. Example: 3
				// cards drawn, one a hive and one a dagger, gives 3-1+1=3 new slots at the end of
				// the pile.
				int shown=newCards-newHives+multiCard;//cards at the end of the pile that are new
				for(int c=0;c<shown;c++)
				{//naming the new cards and their icon offsets
					int slot=pile.Length-shown+c;
					switch(pile[slot].name)
					{
						case "BigLogPre(Clone)":
							names[slot]="Big Log";
							large[slot]=new Vector2(-752,0);
							small[slot]=new Vector2(-276,0);
							break;
						case "NestnEggPre(Clone)":
							names[slot]="Nest";
							large[slot]=new Vector2(-188,-174);
							small[slot]=new Vector2(-69,-64);
							break;
						case "NestnEggPreBlack(Clone)":
							names[slot]="Nest";
							large[slot]=new Vector2(0,-174);
							small[slot]=new Vector2(0,-64);
							break;
						case "AntlerPre(Clone)":
							names[slot]="Antlers";
							large[slot]=new Vector2(-564,0);
							small[slot]=new Vector2(-207,0);
							break;
						case "CoolerBluePre(Clone)":
							names[slot]="Cooler";
							large[slot]=new Vector2(-188,0);
							small[slot]=new Vector2(-69,0);
							break;
						case "CoolerRedPre(Clone)":
							names[slot]="Cooler";
							large[slot]=new Vector2(-376,0);
							small[slot]=new Vector2(-138,0);
							break;
						case "BasicWoodPreMud(Clone)":
							names[slot]="Earth";
							large[slot]=new Vector2(-564,-348);
							small[slot]=new Vector2(-279,-128);
							break;
						case "BasicWoodPrePine(Clone)":
							names[slot]="Pinecones";
							large[slot]=new Vector2(-188,-348);
							small[slot]=new Vector2(-140,-128);
							break;
						case "BasicWoodPreShroom(Clone)":
							names[slot]="Earth";
							large[slot]=new Vector2(-376,-348);
							small[slot]=new Vector2(-210,-128);
							break;
						case "BasicWoodPre(Clone)":
							names[slot]="Sticks";
							large[slot]=new Vector2(0,0);
							small[slot]=new Vector2(0,0);
							break;
						case "DaggerPre(Clone)":
							names[slot]="Junk";
							large[slot]=new Vector2(-564,-174);
							small[slot]=new Vector2(-345,-64);
							break;
						case "AnchorPre(Clone)"://the anchor only has a small icon
							small[slot]=new Vector2(-207,-64);
							break;
						case "SawPre(Clone)":
							names[slot]="Blade";
							large[slot]=new Vector2(-752,-174);
							small[slot]=new Vector2(-276,-64);
							break;
						case "CatPre(Clone)":
							names[slot]="Catfish";
							large[slot]=new Vector2(-940,0);
							small[slot]=new Vector2(-345,0);
							break;
						case "TirePre(Clone)":
							names[slot]="Tire";
							large[slot]=new Vector2(-940,-174);
							small[slot]=new Vector2(0,-128);
							break;
						case "KnapsackPre(Clone)":
							names[slot]="Knapsack";
							large[slot]=new Vector2(0,-348);
							small[slot]=new Vector2(-69,-128);
							break;
					}
				}
				for(int c=0;c<newCards-newHives;c++)
				{//card banners
					int slot=pile.Length-shown+c;
					GUI.BeginGroup(new Rect(Screen.width/2-110*newCards+c*220,25,220,256));
					GUI.Box(new Rect(0,0,220,256),names[slot],"CardBG");
					GUI.EndGroup();
					// Equals the card's left edge plus 16, which centres the 188-wide icon in the
					// 220-wide card.
					GUI.BeginGroup(new Rect(Screen.width/2-(94+110*(newCards-1))+c*220,40,188,174));
					// The 1656x1536 icon sheet is shifted by a negative offset so the 188x174
					// group clips it to one cell. For example, -752,-174 is column 4, row 1.
					GUI.Box(new Rect(large[slot].x,large[slot].y,1656,1536),names[slot],"CardLI");
					GUI.EndGroup();
					// Lowering shown shifts the slot for later banners by one, skipping the cinder
					// block that follows a dagger. Example: with pile length 10 and shown 3
					// (dagger, cinder, log), c=0 gives slot 7, then shown becomes 2 and c=1 gives
					// slot 9.
					if(names[slot]=="Junk")//the cinder block shares the junk card
						shown--;
				}
				for(int c=0;c<newHives;c++)
				{//hive banners
					// Hives fill the banner slots from the right end. Hive c uses slot
					// newCards-1-c, whose left edge is Screen.width/2-110*newCards+220*slot.
					GUI.BeginGroup(new Rect(Screen.width/2+110*(newCards-2)-c*220,25,220,256));
					GUI.Box(new Rect(0,0,220,256),"Bee Hive","CardBGShot");
					GUI.EndGroup();
					GUI.BeginGroup(new Rect(Screen.width/2-(94-110*(newCards-1))-c*220,40,188,174));
					GUI.Box(new Rect(-376,-174,1656,1536),"Bee Hive","CardLI");
					GUI.EndGroup();
				}
				// cardTimer is static and set outside this method. While cardView is true, Update
				// does not drop pieces.
				if(Time.time>=cardTimer+3)//banners are shown for three seconds
				{
					newCards=0;
					newHives=0;
					cardView=false;
				}
			}
			// Each icon is 69 wide. The content stays at least the 350 view width, so scrolling
			// starts at 6 pieces (414).
			if(pile.Length*69>350)//hand display widens with the number of pieces
				scrollWidth=pile.Length*69;
			else
				scrollWidth=350;
			scrollPosition=GUI.BeginScrollView(new Rect(Screen.width/2-62,Screen.height-120,350,116),scrollPosition,new Rect(0,-15,scrollWidth,65),true,false);
			for(int c=0;c<pile.Length;c++)
			{//small icons of the pieces in hand
				GUI.BeginGroup(new Rect(c*69,0,69,64));
				if(c==(int)PlayerStateTable[("sort"+playerShop)])//highlight the selected piece
					GUI.Box(new Rect(2,0,64,64),"","CardHilight");
				// The 414x384 small sheet is clipped to one 69x64 cell by the group. For example,
				// -276,-128 is column 4, row 2.
				if(GUI.Button(new Rect(small[c].x,small[c].y,414,384),names[c],"CardSI"))
					DisplayPiece(c);
				GUI.EndGroup();
			}
			GUI.EndScrollView();
			GUI.Box(new Rect(-10,Screen.height-105,100,40),pile.Length+" Pieces");//the size of the pile
			GUI.Box(new Rect(-15,Screen.height-275,442,275),(string)PlayerStateTable[("piletext"+playerShop)],"PineBed");//board behind weatherstrip
			GUI.DrawTexture(new Rect(66,Screen.height-265,280,275),wstexture,ScaleMode.ScaleToFit);//weatherstrip
			
			GUILayout.BeginArea(new Rect(Screen.width-159,Screen.height-128,159,134));//bottom right area
			// Mouse y starts at the bottom and GUI y at the top, so this rect is the same
			// bottom-right corner as the area above.
			if(new Rect(Screen.width-159,0,159,134).Contains(Input.mousePosition)&&Input.GetMouseButtonDown(0))//sound when the end turn button is pressed
				((BeaverGUI)GameObject.Find("Main Camera").GetComponent(typeof(BeaverGUI))).WoodSound(1);
			if(GUILayout.Button("End Turn",buttonName[buttonStyle]))//end you turn button ifd pressed
				{
				// The else below binds to the inner if, so both the combo and basic branches run
				// only when the pile is non-empty.
				if(pile.Length>0)//if not empty
					if(pile[(int)PlayerStateTable[("sort"+playerShop)]].tag=="Combo")//hide the selected piece
				{
					foreach(Renderer r in pile[(int)PlayerStateTable[("sort"+playerShop)]].GetComponentsInChildren(typeof(Renderer)))
						r.enabled=false;
				}
				else
				{
					pile[(int)PlayerStateTable[("sort"+playerShop)]].renderer.enabled=false;
				}
					
				BeaversMain.woodshop=false;//end turn
				if(!BeaversMain.hotseat||BeaversMain.turnCounter>1.5f)
					BeaverControl.jobsDone=false;
				BeaverControl.reQueue=true;
				newCards=0;//clear card view
				newHives=0;
				cardView=false;
				multiCard=0;
				if(BeaversMain.turnCounter>1.5f)
				{
					// Networked server and hotseat player 2 clear jobStop1; all other cases clear
					// jobStop2.
					if((playerShop==1&&!BeaversMain.hotseat)||(playerShop==2&&BeaversMain.hotseat))
						BeaverControl.jobStop1=false;
					else
						BeaverControl.jobStop2=false;
				}
				else//if its the very first turn it resets the camera
				{
					Camera.main.transform.position= new Vector3(29,-1.3f, 35.4f);
					Camera.main.transform.eulerAngles = new Vector3 (15.5f,-90,0);
					Camera.main.camera.fieldOfView=45;
				}
				// Only hotseat swaps players here. Networked sides keep fixed numbers, as enforced
				// in Update.
				if(BeaversMain.hotseat)//works locally
				{
					switch(playerShop)
					{
						case 1:
						BeaversMain.playerTurn=2;
						playerShop=2;
						break;
						case 2:
						BeaversMain.playerTurn=1;
						playerShop=1;
						break;
					}
				}
				}
			GUILayout.EndArea();//ends the bottom right area
			}
	}



	//Starting or Shuffling a new game
	public void RandomizeBuiltinArray(GameObject[] arr)
	{
		// Fisher-Yates shuffle. Each index from the last down to 1 swaps with a random index from
		// 0 to itself, since Range's int maximum is exclusive. Each swap is sent in order, and the
		// other side replays it, so both orders match only if both decks held the same cards
		// before shuffling.
		for(int i = arr.Length-1; i > 0; i--) {//takes the largest int # initially on the the first random element(ignores the first element w 1

			int rnd = UnityEngine.Random.Range(0, i+1);//grabs a random int fom 0 to the last card int;

			GameObject temp = arr[i];//save thelast int card
			arr[i] = arr[rnd];//pushes the random type card onto the end spot
			arr[rnd] = temp;//saves last card into the random spot
			if(!BeaversMain.hotseat)//if networked
				networkView.RPC("ClientRandomize",RPCMode.Others,i,rnd);//sync them shuffles
		
		}
	}

	/// <summary>
	/// Replays one server swap. Swaps must arrive and be applied in the order sent, or the client's
	/// deck order drifts from the server's.
	/// </summary>
	[RPC]
	public void ClientRandomize(int index,int randomIndex)//repeats the swaps of the shuffle from the server
	{
	
		GameObject temp = deckArray[index];
		deckArray[index] = deckArray[randomIndex];
		deckArray[randomIndex] = temp;
	}



	//card and piece randomization
	public static GameObject[] deckArray=new GameObject[50];
	public int deckSize=50;
	/// <summary>
	/// Index of the next card to draw, shared by every instance.
	/// </summary>
	public static int deckcut=0;
	public static int uniquecut=0;
	public GameObject[] stickArray;//the form on the server
	
	
	public void Shuffle()//first call of randomize
	{
		// The fixed cards take the first WoodPrefabs.Length slots. deckArray has 50 slots, so
		// neither that length nor deckSize may exceed 50; the deck is then cut to deckSize.
		for(int j=0;j<WoodPrefabs.Length;j++)
			deckArray[j]=WoodPrefabs[j];//sets the first part of the deck to the cards that come shuffled
		// The sticks are taken in turn, so a networked client fills the same deck as the server
		// and the server's swaps order the same cards on both.
		for(int k=WoodPrefabs.Length;k<deckSize;k++)
		{//fills the rest of the deck with sticks
			deckArray[k]=stickArray[k%stickArray.Length];
		}
		System.Array.Resize(ref deckArray, deckSize);
		// Only the server or a hotseat game randomizes. A networked client keeps the fill order
		// until the server's ClientRandomize swaps arrive.
		if(Network.isServer||BeaversMain.hotseat)
		{
			
			if(shuffleSwitch)//!!turn off for testing
				RandomizeBuiltinArray(deckArray);//
			
			// Runs over all deckSize slots and reads each name, all filled by the loops above.
			for(int l=0;l<deckArray.Length;l++)
				DebugLog(deckArray[l].name+"  "+l);//verify
		}
	}

	public void Reshuffle()
	{
		for(int n=0;n<((GameObject[])PlayerStateTable[("woodPile1")]).Length;n++)
		{
			UnityEngine.Object.Destroy(((GameObject[])PlayerStateTable[("woodPile1")])[n]);//clear cards
		}
		
		
		for(int m=0;m<((GameObject[])PlayerStateTable[("woodPile2")]).Length;m++)
		{
			UnityEngine.Object.Destroy(((GameObject[])PlayerStateTable[("woodPile2")])[m]);
		}
		// These are the same array objects OnGUI writes into. The woodPile fields are empty
		// arrays, so both hands come back empty.
		PlayerStateTable[("smallOffset1")]=smallOffset1;//return name displays for cards
		PlayerStateTable[("smallOffset2")]=smallOffset2;
		PlayerStateTable[("largeOffset1")]=largeOffset1;//return large display offsets
		PlayerStateTable[("largeOffset2")]=largeOffset2;
		PlayerStateTable[("nameArray1")]=nameArray1;//hardcoded all name locations
		PlayerStateTable[("nameArray2")]=nameArray2;
		PlayerStateTable[("comboplace1")]=comboplace1;//intial combo placemnts false
		PlayerStateTable[("comboplace2")]=comboplace2;
		PlayerStateTable[("woodPile1")]=woodPile1;//reset card arrays
		PlayerStateTable[("woodPile2")]=woodPile2;//
		PlayerStateTable[("sort1")]=sort1;//reset selection algorithm
		PlayerStateTable[("sort2")]=sort2;
		PlayerStateTable[("piletext1")]=piletext1;//how to play
		PlayerStateTable[("piletext2")]=piletext2;
		PlayerStateTable[("inHand1")]=inHand1;//how many cards are in playr1s hand
		PlayerStateTable[("inHand2")]=inHand2;//p2
		BeaverGUI.h[("hivecount1")]=0;//reset hive counter p1
		BeaverGUI.h[("hivecount2")]=0;//p2
		if(Network.isServer||BeaversMain.hotseat)
			Shuffle();//re shuffle every new game
				// These resets run on every side, not only inside the shuffle condition above.
				newCards=0;//new cards drawn
				newHives=0;//new hives drawn
				cardView=false;//no banners
				multiCard=0;//reset hows many cads cinder adds
	}


	//Client operations
	//pushind sync fot variable length file size
	[RPC]
	public void ClientWoodPush(NetworkViewID viewID)//sync the server on the number of the pieces
	{
		woodArray.Push(NetworkView.Find(viewID).gameObject);//adds on this clients window
	}

	[RPC]
	public void ClientCinderPush(NetworkViewID viewID)//handles the cinderblock case
	{
		woodArray.Push(NetworkView.Find(viewID).gameObject);
		multiCard++;//sets boundary array for the card to bethe multi sucker as cinder card is a child of the primary
	}
	
	[RPC]
	public void ClientBeeHive()//sets up client hive banner
	{
		newHives++;
		// The counter is always player 2's, since the receiving client is player 2.
		BeaverGUI.h[("hivecount2")]=Convert.ToInt32(BeaverGUI.h[("hivecount2")])+1;
	}
	
	[RPC]
	public void ClientWoodArray(int player)//copies the pushed pieces into the players pile
	{
		// The rotated piece at index inHand must be the one just pushed.
		PlayerStateTable[("woodPile"+player)]=woodArray.ToBuiltin(typeof(GameObject));//copies the builtinarray
		
		//snap piece back to position
		Quaternion rotator=Quaternion.LookRotation(-camera.transform.forward, camera.transform.up);
		((GameObject[])PlayerStateTable[("woodPile"+player)])[(int)PlayerStateTable[("inHand"+player)]].transform.rotation=rotator;//rotation for clien which was not culled
		
	}



	[RPC]
	public void NetDeckCut()//client request for deckcutting :server increment
	{
		deckcut=deckcut+1;//alters deckcut the showing of the next card)
	}
	[RPC]
	public void ClientCardPick()//server request for deck cut
	{
		DebugLog("Client Card Pick "+Time.time);
		if(deckArray[deckcut].tag=="LogCam"||deckArray[deckcut].tag=="Combo")//if normal path logcam handles the camera in each card or combo path which holds system offsets
		{
		DebugLog("Client Card Pick "+deckArray[deckcut]);
			int offset;
			// deckArray holds prefabs, so names here carry no "(Clone)" suffix. The instances in
			// the pile do, which is why OnGUI matches "(Clone)" names.
			if(deckArray[deckcut].name=="SawPre"||deckArray[deckcut].name=="TirePre"||deckArray[deckcut].name=="KnapsackPre")//sets diferent starting positions for these cards
			{
				offset=2;
			}
			else
			{
				offset=0;
			}
			GameObject piece = (GameObject)Network.Instantiate(deckArray[deckcut],new Vector3(54.8f+offset,-7.3f, 38.9f),Quaternion.identity,4);
			networkView.RPC("ClientWoodPush",RPCMode.Others,piece.networkView.viewID);//client response
			if(deckArray[deckcut].name=="DaggerPre")//if dagger ( a multi stick) spit out a second cinder block along x a little more
			{
				piece = (GameObject)Network.Instantiate(cinderBlocks,new Vector3(56.8f,-7.3f, 38.9f),Quaternion.identity,4);
				networkView.RPC("ClientWoodPush",RPCMode.Others,piece.networkView.viewID);
				multiCard++;//records the cinder block that comes with the dagger
				cinder = 1;
			}
		}
		if(deckArray[deckcut].name=="BeeHivePre")//basic type yeah!
		{
			networkView.RPC("ClientBeeHive",RPCMode.Others);
		}
		deckcut++;
			
	}


	public void CardPick(int player){
		int input = 1;
		float offset=0;
		// ClearGrove(i) runs once deckcut passes 8*i, at 9, 17, 25, 33 and 41. It is called on
		// every pick, so lower groves are cleared again each time; deckcut 20 clears groves 1 and
		// 2.
		for(int i=1; i<6;i++)
			if(deckcut>8*i)//every 9 cards clear grove
				((Grover)gameObject.GetComponent(typeof(Grover))).ClearGrove(i);
		// This caps the banner count and the draws below at the cards left before the last deck
		// index. Example: deckSize 50, deckcut 46 and forage 5 gives 51>49, so newCards = 5-(51-49) = 3.
		if(deckcut+Convert.ToInt32(BeaverControl.h[("forrageTotal"+player)])>deckSize-1)
		newCards=Convert.ToInt32(BeaverControl.h[("forrageTotal"+player)])-(deckcut+Convert.ToInt32(BeaverControl.h[("forrageTotal"+player)])-(deckSize-1));//beginging work on the banner for new cards
		else
			newCards=Convert.ToInt32(BeaverControl.h[("forrageTotal"+player)]);
		int cinderFlag=0;//cinder flag
		if(deckcut<deckSize-1)//prvent industry fresh overkill
		{
			if(BeaversMain.hotseat)//no wires, do it locally
		
				for(int j=0;j<newCards;j++)//for all the cards needed to forrage
				{
					woodArray=new UnityScript.Lang.Array(PlayerStateTable[("woodPile"+player)]);//copy of the current pile
					if(deckArray[deckcut].tag=="LogCam"||deckArray[deckcut].tag=="Combo")//if its combo or log cam "a spinnable path placer"
					{
						
						// Saw, tire and knapsack spawn 2 units further along x.
						if(deckArray[deckcut].name=="SawPre"||deckArray[deckcut].name=="TirePre"||deckArray[deckcut].name=="KnapsackPre")//hardcoding for starting posisiton
						{
							offset=2;
						}
						else
						{
							offset=0;
						}
						woodArray.Push(Instantiate(deckArray[deckcut],new Vector3(54.8f+offset,-7.3f, 38.9f),Quaternion.identity));//intial cards
						if(deckArray[deckcut].name=="DaggerPre")//the dagger comes with a cinder block
						{
							// input is 1, so the cinder block spawns at x 56.8, beside the dagger,
							// matching ClientCardPick.
							woodArray.Push(Instantiate(cinderBlocks,new Vector3(54.8f+(input*2),-7.3f, 38.9f),Quaternion.identity));
							multiCard++;//as well as increasing the bounds for cards to be included on the same forrage
							cinderFlag=1;

						}
						
						PlayerStateTable[("woodPile"+player)]=woodArray.ToBuiltin(typeof(GameObject));
					
						
						//snap piece back to position
						var rotator=Quaternion.LookRotation(-camera.transform.forward, camera.transform.up);
						((GameObject[])PlayerStateTable[("woodPile"+player)])[(int)PlayerStateTable[("inHand"+player)]].transform.rotation=rotator;
						// The piece just pushed sits at index inHand, so inHand is read before
						// this increment. A dagger adds 2 because its cinder block takes a pile
						// slot too.
						PlayerStateTable[("inHand"+player)]=(int)PlayerStateTable[("inHand"+player)]+1+cinderFlag;//adjust inhand card counter
						cinderFlag=0;//reset cinder flag
					}
					if(deckArray[deckcut].name=="BeeHivePre")//general pile set up with the cards we need it to!
					{
						newHives++;//cound ingame hives
						BeaverGUI.h[("hivecount"+playerShop)]=Convert.ToInt32(BeaverGUI.h[("hivecount"+playerShop)])+1;//display them
					}
					if(deckArray[deckcut].name=="NestnEggPre")//the blue egg belongs to the player who drew it
					{
						((Hatcher)GameObject.Find("BlueEggPre").GetComponent(typeof(Hatcher))).eggOwner=player;
					}
					// deckcut never moves past deckSize-1.
					if(deckcut<deckSize-1)//if fewer logcams then carst drawn it cannt overwork
					deckcut++;
				}
			else//networked
				for(int k=0;k<newCards;k++)//same for networked play
				{	
					woodArray=new UnityScript.Lang.Array(PlayerStateTable[("woodPile"+player)]);//copy of the current pile
					if(deckArray[deckcut].tag=="LogCam"||deckArray[deckcut].tag=="Combo")
					{
						if(deckArray[deckcut].name=="SawPre"||deckArray[deckcut].name=="TirePre"||deckArray[deckcut].name=="KnapsackPre")
						{
							offset=2;
						}
						else
						{
							offset=0;
						}
						woodArray.Push(Network.Instantiate(deckArray[deckcut],new Vector3(54.8f+offset,-7.3f, 38.9f),Quaternion.identity,4));
						DebugLog("cut #"+deckcut+" card "+deckArray[deckcut]);
						if(deckArray[deckcut].name=="DaggerPre")
						{
							woodArray.Push(Network.Instantiate(cinderBlocks,new Vector3(54.8f+(input*2),-7.3f, 38.9f),Quaternion.identity,4));
							DebugLog("cut #"+deckcut+" card "+deckArray[deckcut]);
							multiCard++;
							cinderFlag=1;
							
						}
						
						 PlayerStateTable[("woodPile"+player)]=woodArray.ToBuiltin(typeof(GameObject));
					
					
					
					// The egg is found under the drawn instance here, whereas the hotseat branch
					// finds it by scene name.
					if(deckArray[deckcut].name=="NestnEggPre")//the blue egg belongs to the player who drew it
					{
						((Hatcher)((GameObject[])PlayerStateTable[("woodPile"+player)])[(int)PlayerStateTable[("inHand"+player)]].transform.Find("BlueEggPre").GetComponent(typeof(Hatcher))).eggOwner=player;
					}
					if(deckArray[deckcut].name=="NestnEggPreBlack")
					{
						((Hatcher)((GameObject[])PlayerStateTable[("woodPile"+player)])[(int)PlayerStateTable[("inHand"+player)]].transform.Find("BlueEggPre2").GetComponent(typeof(Hatcher))).eggOwner=player;
					}
					//snap piece back to position
					var rotator=Quaternion.LookRotation(-camera.transform.forward, camera.transform.up);
					((GameObject[])PlayerStateTable[("woodPile"+player)])[(int)PlayerStateTable[("inHand"+player)]].transform.rotation=rotator;
					PlayerStateTable[("inHand"+player)]=(int)PlayerStateTable[("inHand"+player)]+1+cinderFlag;
					cinderFlag=0;
				}
				
				if(deckArray[deckcut].name=="BeeHivePre")
				{
					newHives++;
					BeaverGUI.h[("hivecount"+playerShop)]=Convert.ToInt32(BeaverGUI.h[("hivecount"+playerShop)])+1;
				}
				if(deckcut<deckSize-1)
				deckcut++;
				}
		}
		else
			DebugLog("Forest Empty");
		// Zeroing the forage total means a repeated call draws nothing until it is refilled.
		BeaverControl.h[("forrageTotal"+player)]=0;//clears costs forrage for cards the ones for his turn h
		// Clients send their cut to the server. The server adopts a parked cut, then sets waitSum
		// back to -1, which means nothing pending.
		if(!BeaversMain.hotseat)
			if(!Network.isServer)//sets client decxut per the sever deckcut
					networkView.RPC("SetDeckcut",RPCMode.Others,deckcut,player);
			else
				if(waitSum!=-1)
				{//resets server card1 offset
					deckcut=waitSum;
					waitSum=-1;
				}
	}

	

	public void Start()
	{
	}
	public void Update()
	{
		// An empty first slot marks the deck as not yet built. Shuffle fills slot 0, so this
		// normally runs once per game.
		if(BeaversMain.gameStarted&&deckArray[0]==null)//synchrnonize for lag
		{
			Shuffle();
			if(BeaversMain.hotseat)
				buttonStyle=1;
			else
				buttonStyle=1;
		}
		if(BeaversMain.hotseat)
		{
			// In hotseat play playerShop follows playerTurn.
			if(playerShop!=BeaversMain.playerTurn)//faster host populates hotseat array
				playerShop=BeaversMain.playerTurn;
		}
		else//networked: the server is player 1, the client player 2
		{
			// In networked play the server is always player 1 and the client always player 2.
			if(Network.isServer&&playerShop!=1)
				playerShop=1;
			if(!Network.isServer&&playerShop!=2)
				playerShop=2;
		}
		if(reshuffle==true)
		{	//called fromends of games and game berginnings
			Reshuffle();
			reshuffle=false;//true falsie
		}
		// In mouse coordinates this is the weatherstrip at the bottom left. Holding the button
		// there yaws the piece by mouse X and rolls it by mouse Y, 10 degrees per axis unit.
		if(new Rect(66,0,280,275).Contains(Input.mousePosition)&&((GameObject[])PlayerStateTable[("woodPile"+playerShop)]).Length>0)//if mouse pinter is over the board
		{
			if(Input.GetMouseButton(0))//rotatation code if the player has held down mouse on the working grounds
			{	
				((GameObject[])PlayerStateTable[("woodPile"+playerShop)])[(int)PlayerStateTable[("sort"+playerShop)]].transform.RotateAround(((GameObject[])PlayerStateTable[("woodPile"+playerShop)])[(int)PlayerStateTable[("sort"+playerShop)]].transform.position,new Vector3(0,1,0),-Input.GetAxis("Mouse X")*10);
				((GameObject[])PlayerStateTable[("woodPile"+playerShop)])[(int)PlayerStateTable[("sort"+playerShop)]].transform.RotateAround(((GameObject[])PlayerStateTable[("woodPile"+playerShop)])[(int)PlayerStateTable[("sort"+playerShop)]].transform.position,new Vector3(0,0,1),Input.GetAxis("Mouse Y")*10);
			} 
		}
		else if(!new Rect(66,0,280,275).Contains(Input.mousePosition)&&BeaversMain.woodshop==true&&cardView==false&&((GameObject[])PlayerStateTable[("woodPile"+playerShop)]).Length>0)//if player clicks in the 3d airspace
		{
			// This bottom 150-pixel strip covers the hand scroll view, so clicks on icons do not
			// drop pieces.
			if(!new Rect(0,0,Screen.width,150).Contains(Input.mousePosition))//if the player is not over the hand display
			{
				if(Input.GetMouseButtonDown(0))//if they click left mouse button drop the current path
				{
					DropWood(playerShop);//
				}
				if(Input.GetAxis("Mouse ScrollWheel")>0)//scrolling moves the camera above the board
				{
					// Views are mirrored per player: player 1 sits at z 29 with yaw 0, player 2 at
					// z 44 with yaw 180.
					Camera.main.transform.position = new Vector3 (0,-2, 29+(playerShop-1)*15);//checks for right side toward the other client if going cthe other way
					Camera.main.transform.eulerAngles = new Vector3 (25,0+(playerShop-1)*180,0);	//note the axixs case=true direction
				}
				if(Input.GetAxis("Mouse ScrollWheel")<0)//and scroll back for the camera to flick back to the card and path draft view
				{
					// Player 1 sits at z 23 and player 2 at z 50.
					Camera.main.transform.position = new Vector3 (0,0, 23+(playerShop-1)*27);
					Camera.main.transform.eulerAngles = new Vector3 (27,0+(playerShop-1)*180,0);
				}
			}
		}	
	}
	/// <summary>
	/// Must run before anything reads these keys. The table holds the arrays by reference, so
	/// OnGUI's name and offset writes land in these same fields.
	/// </summary>
	public void Main()//makes the pose cards global good for calling on card pick
	{
	PlayerStateTable[("largeOffset1")]=largeOffset1;
	PlayerStateTable[("largeOffset2")]=largeOffset2;
	PlayerStateTable[("smallOffset1")]=smallOffset1;
	PlayerStateTable[("smallOffset2")]=smallOffset2;
	PlayerStateTable[("nameArray1")]=nameArray1;
	PlayerStateTable[("nameArray2")]=nameArray2;
	PlayerStateTable[("comboplace1")]=comboplace1;
	PlayerStateTable[("comboplace2")]=comboplace2;
	PlayerStateTable[("woodPile1")]=woodPile1;
	PlayerStateTable[("woodPile2")]=woodPile2;
	PlayerStateTable[("sort1")]=sort1;
	PlayerStateTable[("sort2")]=sort2;
	PlayerStateTable[("piletext1")]=piletext1;
	PlayerStateTable[("piletext2")]=piletext2;
	PlayerStateTable[("inHand1")]=inHand1;
	PlayerStateTable[("inHand2")]=inHand2;
	
	}

	private string[] nameArray1 = new string[100];
	private string[] nameArray2 = new string[100];
	private Vector2[] largeOffset1=new Vector2[100];
	private Vector2[] largeOffset2=new Vector2[100];
	private Vector2[] smallOffset1=new Vector2[100];
	private Vector2[] smallOffset2=new Vector2[100];
	
		

	private Vector2 scrollPosition = Vector2.zero;		
	private int scrollWidth=350;
	
	private int newCards=0;//new cards drawn this turn
	
	private GameObject[] woodPile1 = new GameObject[0];//arrays of the current card placements
	private GameObject[] woodPile2 = new GameObject[0];
	private int sort1=0;//defaultto first element for each player which they switch as they like
	private int sort2=0;
	private int comboplace1=-1;//board empty marker
	private int comboplace2=-1;
	private string piletext1 = "Empty";//tells the player whats up at times
	private string piletext2 = "Empty";

	/// <summary>
	/// Counts pile slots, cinder blocks included, so it doubles as the index of the next pushed
	/// piece.
	/// </summary>
	public static int inHand1=0;//requires a counter in case they go past the end of the array
	public static int inHand2=0;	
	

	public static bool reshuffle=false;//set to start a new game

	/// <summary>
	/// A value of -1 means no parked deck cut.
	/// </summary>
	private int waitSum=-1;

	private UnityScript.Lang.Array woodArray = new UnityScript.Lang.Array();
	private int cinder=1;
	private int scramble=1;
	private int multiCard=0;
	public Material stickOutliner;
	public Texture largeIcons;
	public Texture smallIcons;
	public Texture cardBG;
	private int newHives=0;
	public static float cardTimer=0;//reset flags
	private bool cardView=false;//from the start/
private string[] buttonName=new string[2];

	public WoodCardDeck ()
	{
		buttonName[0]="DoneButton";
		buttonName[1]="EndTurn";
	}

private int buttonStyle=1;

}
