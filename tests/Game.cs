// Test helper: every test starts from a fresh scene, with the game's static fields back at their
// first values, built by the example's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    static Dictionary<FieldInfo, object> first;

    static object Copy(object v)
    {
        if (v is Array) return ((Array)v).Clone();
        if (v is Hashtable) return new Hashtable((Hashtable)v);
        return v;
    }

    public static void Start(int seed = 1)
    {
        var fields = typeof(BeaverControl).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly);
        if (first == null) first = fields.ToDictionary(f => f, f => Copy(f.GetValue(null)));
        foreach (var p in first) p.Key.SetValue(null, Copy(p.Value));
        UnityEngine.Random.seed = seed;
        Program.NewScene();
        EngineHost.Step();
    }

    public static void Frames(int n) { for (int i = 0; i < n; i++) EngineHost.Step(); }

    public static GUIHost.Control Control(string kind, string text)
    {
        return GUIHost.Controls.FirstOrDefault(c => c.kind == kind && c.text == text);
    }

    // Clicks a GUI control drawn on the last pass, by its kind and text.
    public static void Click(string kind, string text)
    {
        var c = Control(kind, text);
        Assert.True(c != null, kind + " '" + text + "' not on screen: " + string.Join(", ", GUIHost.Controls.Select(x => x.kind + " " + x.text)));
        ClickAt(c.rect.x + c.rect.width / 2, c.rect.y + c.rect.height / 2);
    }

    // A click at a screen point, y from the top.
    public static void ClickAt(float x, float y)
    {
        EngineHost.Pointer(x, Screen.height - y);
        EngineHost.MouseDown();
        EngineHost.Step();
        EngineHost.MouseUp();
        EngineHost.Step();
    }

    public static bool Logged(string text) { return EngineHost.log.Any(l => l.Contains(text)); }
}
