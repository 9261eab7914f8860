/*
 * Saves, lists, loads and deletes named bomb-shot presets for two players, each kept in its own
 * XML file under Application.dataPath. Awake sets the folder and a fresh UserData, and Start makes
 * sure a file exists, writing preset files if needed, before filling the name list. OnGUI draws
 * that list with load, save and delete buttons. Saving copies slot values from the static tables
 * of Shooter and BeaverGUI into myData, serializes it and appends its _iUser element to the
 * current shooter's file. Loading reads one _iUser back into those tables, and the name arrays in
 * shotLists are refreshed by ReadShotList after every write.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

[Serializable]
public class BeaverXML : MonoBehaviour {
	public string shotName = "";
	public GUISkin customSkin;
	private int viewSize = 96;
	private Rect _Save;
	private Rect _Load;
	private Rect _SaveMSG;
	private Rect _LoadMSG;
	private string _FileLocation;
	private string _FileName = "SaveData.xml";
	public GameObject _Player;
	public string _PlayerName = "Joe Schmoe";
	private UserData myData;
	private string _data;
	private Vector3 VPosition;
	private Vector2 scrollPosition = Vector2.zero;
	private string[] shotNames1 = new string[1];
	private string[] shotNames2 = new string[1];
	/// <summary>
	/// Holds both players' name arrays under "shotNames1" and "shotNames2"; CurrentShotNames picks
	/// one by Shooter.shooterTurn, so it only works after ReadShotList has run.
	/// </summary>
	private Hashtable shotLists = new Hashtable();
	/// <summary>
	/// Start replaces this with the full path under _FileLocation.
	/// </summary>
	private FileInfo shotFile = new FileInfo("/Player" + BeaversMain.playerTurn + "_Shots.xml");
	private XmlDocument doc = new XmlDocument { XmlResolver = null };
	/// <summary>
	/// Set once Update has reread the list and cleared when BeaverControl.jobsDone turns true, so
	/// the file is reread once each time jobsDone goes false again instead of every frame.
	/// </summary>
	private bool fillList;

	private string ShotFilePath(int player) {
		return _FileLocation + "/Player" + player + "_Shots.xml";
	}

	private string[] CurrentShotNames() {
		return (string[])shotLists["shotNames" + Shooter.shooterTurn];
	}

	/// <summary>
	/// Builds an XPath string literal for any text: single quotes when it has none, double quotes
	/// when it has single but no double quotes, otherwise a concat of pieces, e.g. a'b"c becomes
	/// concat('a',"'",'b"c'). Null is treated as empty.
	/// </summary>
	private static string XPathLiteral(string value) {
		if (value == null) value = "";
		if (value.IndexOf('\'') < 0) return "'" + value + "'";
		if (value.IndexOf('"') < 0) return "\"" + value + "\"";
		return "concat('" + value.Replace("'", "',\"'\",'") + "')";
	}

	public void Start() {
		shotFile = new FileInfo(ShotFilePath(BeaversMain.playerTurn));
		if (shotFile.Exists) {
			ReadShotList(doc, BeaversMain.playerTurn);
		} else {
			CreateXML();
			// A new FileInfo is made because FileInfo caches Exists, and Update tests
			// shotFile.Exists.
			shotFile = new FileInfo(ShotFilePath(BeaversMain.playerTurn));
			ReadShotList(doc, BeaversMain.playerTurn);
		}
	}

	public void Awake() {
		_Save = new Rect(10, Screen.height, 100, 20);
		_Load = new Rect(110, Screen.height + 40, 100, 20);
		_SaveMSG = new Rect(10, 120, 200, 40);
		_LoadMSG = new Rect(10, 140, 200, 40);
		_FileLocation = Application.dataPath;
		myData = new UserData();
	}

	/// <summary>
	/// Fills myData with the default shot "AcornAttack" and serializes it into _data: targets at x
	/// -1.6, 0.9 and 3.4 with times 0, 1, 2 and type 1, and the last three slots zeroed. The z
	/// grows 16.3 per player, so player 1 gets 27.5 and player 2 gets 43.8.
	/// </summary>
	public void ShotPresets(int player) {
		player = player - 1;
		myData._iUser.name = "AcornAttack";
		myData._iUser.bombTarget1 = new Vector3(-1.6f, -9f, 27.5f + player * 16.3f);
		myData._iUser.bombTime1 = 0;
		myData._iUser.bombType1 = 1;
		myData._iUser.bombTarget2 = new Vector3(0.9f, -9f, 27.5f + player * 16.3f);
		myData._iUser.bombTime2 = 1;
		myData._iUser.bombType2 = 1;
		myData._iUser.bombTarget3 = new Vector3(3.4f, -9f, 27.5f + player * 16.3f);
		myData._iUser.bombTime3 = 2;
		myData._iUser.bombType3 = 1;
		myData._iUser.bombTarget4 = new Vector3(0, 0, 0);
		myData._iUser.bombTime4 = 0;
		myData._iUser.bombType4 = 0;
		myData._iUser.bombTarget5 = new Vector3(0, 0, 0);
		myData._iUser.bombTime5 = 0;
		myData._iUser.bombType5 = 0;
		myData._iUser.bombTarget6 = new Vector3(0, 0, 0);
		myData._iUser.bombTime6 = 0;
		myData._iUser.bombType6 = 0;
		_data = SerializeObject(myData);
	}

	/// <summary>
	/// While BeaverControl.jobsDone is false the list is reread once if the file exists: in hotseat
	/// for playerTurn, otherwise the server reads player 1's file and a client reads player 2's.
	/// </summary>
	public void Update() {
		if (!BeaverControl.jobsDone) {
			if (shotFile.Exists && !fillList) {
				if (BeaversMain.hotseat) {
					ReadShotList(doc, BeaversMain.playerTurn);
					fillList = true;
				} else {
					if (Network.isServer) ReadShotList(doc, 1);
					else ReadShotList(doc, 2);
					fillList = true;
				}
			}
		} else {
			fillList = false;
		}
	}

	private int ShotTotal() {
		return Convert.ToInt32(BeaverControl.h["shotTotal" + Shooter.shooterTurn]);
	}

	private Vector3 SavedTarget(int index) {
		return (Vector3)((IList)Shooter.h["shotArray" + Shooter.shooterTurn])[index];
	}

	private float SavedTime(int index) {
		return Convert.ToSingle(Shooter.h["hSlider" + index]);
	}

	/// <summary>
	/// Bomb types are stored in reverse order: with three shots, slot 0 reads element 2 and slot 2
	/// reads element 0. LoadShot writes back with the same index, so a save followed by a load
	/// keeps each type in its slot.
	/// </summary>
	private int SavedType(int index) {
		return Convert.ToInt32(((IList)BeaverGUI.h["bombs" + Shooter.shooterTurn])[ShotTotal() - (index + 1)]);
	}

	public void OnGUI() {
		GUI.skin = customSkin;
		if (BeaversMain.shotBoo == true && Shooter.shooterTurn != 0) {
			// Each row is 28 pixels and the content is at least the 96-pixel view: three names
			// give 84, so 96; four give 112 plus 8, so 120.
			if (CurrentShotNames().Length * 28 < 96) viewSize = 96;
			else viewSize = CurrentShotNames().Length * 28 + 8;

			GUI.BeginGroup(new Rect(3, Screen.height - 207, 272, 207), "", "SaveStump");
			scrollPosition = GUI.BeginScrollView(new Rect(35, 77, 193, 96), scrollPosition, new Rect(5, 0, 165, viewSize), false, true);
			int i;
			for (i = 0; i < CurrentShotNames().Length; i++) {
				if (GUI.Button(new Rect(17, 5 + i * 28, 123, 28), CurrentShotNames()[i], "NamePlate")) {
					shotName = CurrentShotNames()[i];
				}
				if (GUI.Button(new Rect(149, 5 + i * 28, 26, 26), "", "DeleteBtn")) {
					DeleteShot(doc, CurrentShotNames()[i]);
					// Reread so the deleted row leaves the list.
					ReadShotList(doc, Shooter.shooterTurn);
				}
			}
			GUI.EndScrollView();

			GUI.Box(new Rect(29, 25, 214, 68), "", "BarkPiece");
			// Names are capped at 12 characters.
			shotName = GUI.TextField(new Rect(32, 172, 123, 30), shotName, 12);

			if (GUI.Button(new Rect(194, 172, 42, 30), "", "LoadBtn")) {
				GUI.Label(_LoadMSG, "Loading from: " + _FileLocation);
				// LoadXML puts the whole file text in _data and LoadShot copies the matching entry
				// into the shooter tables; the whole file is then deserialized into myData.
				LoadXML(Shooter.shooterTurn);
				LoadShot(shotName);
				if (_data.ToString() != "") {
					myData = (UserData)DeserializeObject(_data);
					BeaversMain.DebugLog(myData._iUser.name);
				}
			}

			if (GUI.Button(new Rect(155, 172, 42, 30), "", "SaveBtn")) {
				GUI.Label(_SaveMSG, "Saving to: " + _FileLocation);
				myData._iUser.name = shotName;
				// Only slots below ShotTotal() are copied and only six cases exist; other fields
				// of myData keep their previous values.
				for (i = 0; i < ShotTotal(); i++) {
					switch (i) {
						case 0:
							myData._iUser.bombTarget1 = SavedTarget(i);
							myData._iUser.bombTime1 = SavedTime(i);
							myData._iUser.bombType1 = SavedType(i);
							break;
						case 1:
							myData._iUser.bombTarget2 = SavedTarget(i);
							myData._iUser.bombTime2 = SavedTime(i);
							myData._iUser.bombType2 = SavedType(i);
							break;
						case 2:
							myData._iUser.bombTarget3 = SavedTarget(i);
							myData._iUser.bombTime3 = SavedTime(i);
							myData._iUser.bombType3 = SavedType(i);
							break;
						case 3:
							myData._iUser.bombTarget4 = SavedTarget(i);
							myData._iUser.bombTime4 = SavedTime(i);
							myData._iUser.bombType4 = SavedType(i);
							break;
						case 4:
							myData._iUser.bombTarget5 = SavedTarget(i);
							myData._iUser.bombTime5 = SavedTime(i);
							myData._iUser.bombType5 = SavedType(i);
							break;
						case 5:
							myData._iUser.bombTarget6 = SavedTarget(i);
							myData._iUser.bombTime6 = SavedTime(i);
							myData._iUser.bombType6 = SavedType(i);
							break;
					}
				}
				_data = SerializeObject(myData);
				// When the current shooter's file exists, CreateXML appends the new _iUser, so
				// saving an existing name adds a second entry; the list is then reread so the name
				// shows.
				CreateXML();
				BeaversMain.DebugLog(_data);
				ReadShotList(doc, Shooter.shooterTurn);
			}
			GUI.EndGroup();
		}
	}

	public string UTF8ByteArrayToString(byte[] characters) {
		UTF8Encoding encoding = new UTF8Encoding(true);
		return encoding.GetString(characters);
	}

	public byte[] StringToUTF8ByteArray(string pXmlString) {
		UTF8Encoding encoding = new UTF8Encoding(true);
		return encoding.GetBytes(pXmlString);
	}

	/// <summary>
	/// The serializer is built for UserData, so pObject must be one; XmlTextWriter with a null
	/// encoding writes UTF-8, which is why the bytes are decoded as UTF-8.
	/// </summary>
	public string SerializeObject(object pObject) {
		string xmlizedString = null;
		MemoryStream memoryStream = new MemoryStream();
		XmlSerializer xs = new XmlSerializer(typeof(UserData));
		XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, null);
		xs.Serialize(xmlTextWriter, pObject);
		memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
		xmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());
		return xmlizedString;
	}

	public object DeserializeObject(string pXmlizedString) {
		XmlSerializer xs = new XmlSerializer(typeof(UserData));
		MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
		XmlTextReader reader = new XmlTextReader(memoryStream);
		// With the resolver off, external DTDs or entities are not fetched.
		reader.XmlResolver = null;
		reader.WhitespaceHandling = WhitespaceHandling.Significant;
		reader.Normalization = true;
		return xs.Deserialize(reader);
	}

	/// <summary>
	/// If the current shooter's file is missing, both players' files are written with only their
	/// preset shot, leaving _data as player 2's preset. Otherwise the last child of the serialized
	/// root, the _iUser element, is appended to the file's root, so one UserData root holds many
	/// _iUser entries.
	/// </summary>
	public void CreateXML() {
		FileInfo file = new FileInfo(ShotFilePath(Shooter.shooterTurn));
		XmlDocument shotDoc = new XmlDocument { XmlResolver = null };
		XmlDocument newDoc = new XmlDocument { XmlResolver = null };
		if (!file.Exists) {
			ShotPresets(1);
			shotDoc.LoadXml(_data);
			shotDoc.Save(_FileLocation + "/Player1_Shots.xml");
			ShotPresets(2);
			shotDoc.LoadXml(_data);
			shotDoc.Save(_FileLocation + "/Player2_Shots.xml");
		} else {
			shotDoc.Load(ShotFilePath(Shooter.shooterTurn));
			XmlNode root = shotDoc.DocumentElement;
			newDoc.LoadXml(_data);
			// ImportNode is needed because a node owned by newDoc cannot be inserted into shotDoc
			// directly.
			XmlNode imported = shotDoc.ImportNode(newDoc.DocumentElement.LastChild, true);
			root.InsertAfter(imported, root.LastChild);
			shotDoc.Save(ShotFilePath(Shooter.shooterTurn));
		}
		BeaversMain.DebugLog("File written.");
	}

	/// <summary>
	/// Loads the player's file into the shared doc and collects every _iUser name, duplicates
	/// included, into that player's array; the other player's array is left as is and both are
	/// stored in shotLists.
	/// </summary>
	public void ReadShotList(XmlDocument doc, int player) {
		doc.Load(ShotFilePath(player));
		XmlNodeList nameNodes = doc.SelectNodes("/UserData/_iUser/name");
		BeaversMain.DebugLog(nameNodes);
		int count = 0;
		foreach (XmlNode node in nameNodes) {
			count++;
			if (player == 1) {
				// The array grows one slot per name; after the loop it is cut to the count found.
				Array.Resize(ref shotNames1, count);
				shotNames1[count - 1] = node.InnerText;
				BeaversMain.DebugLog("player " + player);
				BeaversMain.DebugLog(node.InnerText);
				BeaversMain.DebugLog(shotNames1.Length);
				BeaversMain.DebugLog(count);
			} else {
				Array.Resize(ref shotNames2, count);
				shotNames2[count - 1] = node.InnerText;
				BeaversMain.DebugLog("player " + player);
				BeaversMain.DebugLog(node.InnerText);
				BeaversMain.DebugLog(shotNames2.Length);
				BeaversMain.DebugLog(count);
			}
		}
		// With no names the array ends up empty rather than keeping old entries.
		if (player == 1) Array.Resize(ref shotNames1, count); else Array.Resize(ref shotNames2, count);
		shotLists["shotNames1"] = shotNames1;
		shotLists["shotNames2"] = shotNames2;
	}

	/// <summary>
	/// The filter is built from the shotName field.
	/// </summary>
	public void LoadShot(string name) {
		float x;
		float y;
		float z;
		FileInfo file = new FileInfo(ShotFilePath(Shooter.shooterTurn));
		XmlDocument shotDoc = new XmlDocument { XmlResolver = null };
		if (file.Exists) {
			shotDoc.Load(ShotFilePath(Shooter.shooterTurn));
			string nameFilter = "[name=" + XPathLiteral(shotName) + "]";
			XmlNodeList matches = shotDoc.SelectNodes("descendant::_iUser" + nameFilter);
			foreach (XmlNode match in matches) {
				BeaversMain.DebugLog(match.OuterXml);
			}
			// Nothing changes when no entry has that name.
			if (matches.Count == 0) return;

			int i;
			// For each slot below ShotTotal(), target, time and type are read from the first
			// matching entry, pushed into the Shooter and BeaverGUI tables, and ShotPath draws the
			// path. Invariant culture matches the culture-independent numbers XmlSerializer
			// writes.
			for (i = 0; i < ShotTotal(); i++) {
				Shooter.shotcount = i;
				BeaversMain.DebugLog("i = " + i);
				string shotPath = "//_iUser" + nameFilter;
				XmlNode node = shotDoc.SelectSingleNode(shotPath + "/bombTarget" + (i + 1) + "/x");
				x = float.Parse(node.InnerText, CultureInfo.InvariantCulture);
				node = shotDoc.SelectSingleNode(shotPath + "/bombTarget" + (i + 1) + "/y");
				y = float.Parse(node.InnerText, CultureInfo.InvariantCulture);
				node = shotDoc.SelectSingleNode(shotPath + "/bombTarget" + (i + 1) + "/z");
				z = float.Parse(node.InnerText, CultureInfo.InvariantCulture);
				node = shotDoc.SelectSingleNode(shotPath + "/bombTime" + (i + 1));
				Shooter.h["hSlider" + i] = float.Parse(node.InnerText, CultureInfo.InvariantCulture);
				node = shotDoc.SelectSingleNode(shotPath + "/bombType" + (i + 1));
				((IList)BeaverGUI.h["bombs" + Shooter.shooterTurn])[ShotTotal() - (i + 1)] = int.Parse(node.InnerText, CultureInfo.InvariantCulture);
				IList shotArray = (IList)Shooter.h["shotArray" + Shooter.shooterTurn];
				shotArray[i] = new Vector3(x, y, z);
				GameObject.Find("Main Camera").GetComponent<Shooter>().ShotPath(Shooter.shooterTurn, (Vector3)shotArray[i]);
			}
			// Leaves shotcount at the last slot whose zone is active, or at ShotTotal() - 1 from
			// the first loop if none is.
			for (i = 0; i < ShotTotal(); i++) {
				if (Shooter.zoneActive[i] == true) Shooter.shotcount = i;
			}
		}
	}

	/// <summary>
	/// Removes only the first direct _iUser child with that name and saves; an unknown name leaves
	/// the file untouched.
	/// </summary>
	public void DeleteShot(XmlDocument doc, string name) {
		doc.Load(ShotFilePath(Shooter.shooterTurn));
		XmlNode node = doc.DocumentElement;
		node = node.SelectSingleNode("_iUser[name=" + XPathLiteral(name) + "]");
		if (node == null) return;
		BeaversMain.DebugLog(node.OuterXml);
		doc.DocumentElement.RemoveChild(node);
		doc.Save(ShotFilePath(Shooter.shooterTurn));
	}

	/// <summary>
	/// Reads the whole file text into _data; File.OpenText throws when the file is missing.
	/// </summary>
	public void LoadXML(int player) {
		StreamReader reader = File.OpenText(ShotFilePath(player));
		string info = reader.ReadToEnd();
		reader.Close();
		_data = info;
		BeaversMain.DebugLog("File Read");
		BeaversMain.DebugLog(_data);
	}
}
