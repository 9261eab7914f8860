using System;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;

public class VolleyTests
{
    // A fresh data folder for the scenes the next Game.Start() calls build.
    static string FreshData()
    {
        string dir = Path.Combine(Path.GetTempPath(), "volley-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("BEAVERS_DATA", dir);
        return dir;
    }

    // Hotseat start, name saved, all three beavers of the first family on Attack, Done, and a click
    // in the 3D view, which opens the aim and the volley panel. The game starts as on a later turn
    // (turnCounter 2), which skips the 9-second coin toss.
    static int ReachAim()
    {
        BeaversMain.turnCounter = 2;
        Game.Click("Button", "Hotseat");
        Game.Frames(3);
        Press("SaveBtn");
        int player = BeaversMain.playerTurn;
        foreach (string who in new[] { "King", "Queen", "Baby" })
        {
            var p = Camera.main.WorldToScreenPoint(GameObject.Find(who + "Beaver" + player + "(Clone)/BeavColli").transform.position);
            Game.ClickAt(p.x, Screen.height - p.y);
        }
        Game.Click("Button", "Done");
        // The opening signature shot must have landed before the aim opens.
        for (int i = 0; i < 200 && BeaverControl.liveBombs > 0; i++) EngineHost.Step();
        Game.ClickAt(500, 300);
        Assert.True(BeaversMain.shotBoo);
        return player;
    }

    static void Press(string style)
    {
        var c = GUIHost.Find("Button", style);
        Assert.NotNull(c);
        Game.ClickAt(c.center.x, c.center.y);
    }

    static void Save(string name)
    {
        var field = GUIHost.Find("TextField", "textfield");
        Game.ClickAt(field.center.x, field.center.y);
        GUIHost.Type(name);
        EngineHost.Step();
        Press("SaveBtn");
    }

    static void Load(string name)
    {
        Game.Click("Button", name);
        Press("LoadBtn");
    }

    static string[] Names() => GUIHost.Controls.Where(c => c.style == "NamePlate").Select(c => c.text).ToArray();

    static XmlNodeList Volleys(string dir, int player)
    {
        var doc = new XmlDocument();
        doc.Load(Path.Combine(dir, "Player" + player + "_Shots.xml"));
        return doc.SelectNodes("/UserData/_iUser");
    }

    [Fact]
    public void SavedVolleyLoadsBackAndDeletes()
    {
        string dir = FreshData();
        Game.Start();
        int player = ReachAim();
        var targets = (Vector3[])Shooter.h["shotArray" + player];
        Vector3 aimed = targets[0];

        Save("Bob's shot");
        Assert.Equal(new[] { "AcornAttack", "Bob's shot" }, Names());

        targets[0] = new Vector3(1, 2, 3);
        Shooter.h["hSlider0"] = 7f;
        Load("Bob's shot");
        Assert.Equal(aimed, targets[0]);
        Assert.Equal(0f, (float)Shooter.h["hSlider0"]);

        var delete = GUIHost.Controls.Where(c => c.style == "DeleteBtn").ElementAt(1);
        Game.ClickAt(delete.center.x, delete.center.y);
        Assert.Equal(new[] { "AcornAttack" }, Names());
        Assert.Equal(1, Volleys(dir, player).Count);

        // A typed name with no volley loads nothing.
        targets[0] = new Vector3(1, 2, 3);
        var field = GUIHost.Find("TextField", "textfield");
        Game.ClickAt(field.center.x, field.center.y);
        GUIHost.Type("Nobody");
        EngineHost.Step();
        Press("LoadBtn");
        Assert.Equal(new Vector3(1, 2, 3), targets[0]);

        // Deleting the last volley empties the list; a name no longer in the file deletes nothing.
        delete = GUIHost.Controls.Single(c => c.style == "DeleteBtn");
        Game.ClickAt(delete.center.x, delete.center.y);
        Assert.Empty(Names());
        Assert.Equal(0, Volleys(dir, player).Count);
        Camera.main.GetComponent<BeaverXML>().DeleteShot(new XmlDocument(), "AcornAttack");
        Assert.Empty(EngineHost.errors);
    }

    // Both players' files are made on the first start, each with a three-shot default in its own
    // lane; a later start keeps what is there.
    [Fact]
    public void DefaultFilesMadeOnFirstStartOnly()
    {
        string dir = FreshData();
        Game.Start();
        for (int player = 1; player <= 2; player++)
        {
            var volley = Volleys(dir, player).Cast<XmlNode>().Single();
            Assert.Equal("AcornAttack", volley["name"].InnerText);
            Assert.Equal(new[] { "-1.6", "0.9", "3.4" }, new[] { 1, 2, 3 }.Select(i => volley["bombTarget" + i]["x"].InnerText));
            Assert.Equal(player == 1 ? "27.5" : "43.8", volley["bombTarget3"]["z"].InnerText);
            Assert.Equal(new[] { "0", "1", "2", "0" }, new[] { 1, 2, 3, 4 }.Select(i => volley["bombTime" + i].InnerText));
            Assert.Equal(new[] { "1", "1", "1", "0" }, new[] { 1, 2, 3, 4 }.Select(i => volley["bombType" + i].InnerText));
        }
        string file1 = Path.Combine(dir, "Player1_Shots.xml");
        File.WriteAllText(file1, File.ReadAllText(file1).Replace("AcornAttack", "Mine"));
        string kept = File.ReadAllText(file1);
        Game.Start();
        Assert.Equal(kept, File.ReadAllText(file1));
        Assert.True(Game.Logged("Mine"));
    }

    // Cup types are kept in reverse order: shot 1 takes the last cup. Saving writes them that way
    // and loading puts them back into the same cups.
    [Fact]
    public void BombTypesSavedAndLoadedInReverseOrder()
    {
        string dir = FreshData();
        Game.Start();
        int player = ReachAim();
        var cups = (int[])BeaverGUI.h["bombs" + player];
        cups[0] = 1; cups[1] = 1; cups[2] = 0;
        Save("Rev");
        var volley = Volleys(dir, player).Cast<XmlNode>().Last();
        Assert.Equal(new[] { "0", "1", "1" }, new[] { 1, 2, 3 }.Select(i => volley["bombType" + i].InnerText));

        cups[0] = 0; cups[1] = 0; cups[2] = 1;
        Load("Rev");
        Assert.Equal(new[] { 1, 1, 0 }, cups);
    }

    // Names with an apostrophe, with double quotes, and with both load and delete their own entry.
    [Fact]
    public void NamesWithQuotesFindTheirVolley()
    {
        string dir = FreshData();
        Game.Start();
        int player = ReachAim();
        var targets = (Vector3[])Shooter.h["shotArray" + player];
        string[] names = { "Bob's", "say \"hi\"", "a'b\"c" };
        for (int i = 0; i < names.Length; i++)
        {
            targets[0] = new Vector3(i, -9, 30);
            Save(names[i]);
        }
        for (int i = 0; i < names.Length; i++)
        {
            Load(names[i]);
            Assert.Equal(new Vector3(i, -9, 30), targets[0]);
        }
        var delete = GUIHost.Controls.Where(c => c.style == "DeleteBtn").ElementAt(3);
        Game.ClickAt(delete.center.x, delete.center.y);
        Assert.Equal(new[] { "AcornAttack", "Bob's", "say \"hi\"" }, Names());
        Assert.Empty(EngineHost.errors);
    }
}
