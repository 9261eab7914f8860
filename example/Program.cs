// The start: builds the scene by code, then does the engine's part for typed input lines and
// prints the log lines and, when they change, the GUI controls drawn.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    const string Help = @"commands (one a line; screen points have y from the top, as the printed rects):
  point X Y | point NAME     pointer to a screen point, or onto a named scene object
  down | up | click          mouse button 0 (click = down, frame, up, frame)
  key Escape|Return|...      a key press
  type TEXT                  text for the field clicked last
  axis NAME VALUE            a mouse axis for one frame (Mouse X, Mouse Y, Mouse ScrollWheel)
  frames N | seconds S       run frames (0.02 s each)
  wait S [TEXT]              run frames until something (naming TEXT) has come from the other copy after what the last wait found, at most S seconds
  seed N                     the same random numbers from here on, for a game replayed from input files
  gui | sent | quit          show the screen, show what went to the other peer, stop
  show NAME | show           the live objects of that name and their parts' state; sound and quality settings";

    /// <summary>
    /// Runs one frame before reading any input, so the scene's first frame has run before the first
    /// command.
    /// </summary>
    public static void Main(string[] args)
    {
        NewScene();
        EngineHost.onLog = line => Console.WriteLine("log: " + line);
        Console.WriteLine(Help);
        string shown = null, line;
        EngineHost.Step();
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without an echo, so input files
            // can carry their own notes.
            if (line == "" || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (line == "quit") break;
            // A failing command prints its message after "??" and the loop goes on to the next
            // line.
            try { Do(line); }
            catch (Exception e) { Console.WriteLine("?? " + e.Message); }
            // got persists across commands, so each received message is printed once, in arrival
            // order, apart from whatever the waits have looked at.
            for (; got < Network.received.Count; got++) Console.WriteLine("got: " + Network.received[got]);
            var screen = Screen();
            // The screen is printed only when its text differs from the last one printed, or on
            // "gui"; shown starts null, so the first command always prints it.
            if (screen != shown || line == "gui") { Console.WriteLine(screen); shown = screen; }
        }
    }

    // A fresh engine, the data folder from the BEAVERS_DATA setting (never the repository), the scene.
    public static void NewScene()
    {
        EngineHost.Reset();
        // CreateDirectory does nothing if the folder exists, so a rerun keeps the files already
        // saved there.
        Application.dataPath = Environment.GetEnvironmentVariable("BEAVERS_DATA") ?? Path.Combine(Path.GetTempPath(), "beavers-data");
        Directory.CreateDirectory(Application.dataPath);
        // Reset comes first, so each build starts in a fresh engine rather than adding to the old
        // scene.
        BeaverScene.Build();
    }

    static string Screen()
    {
        return "screen:\n" + string.Join("\n", GUIHost.Controls.Select(c => "  " + GUIHost.Describe(c)));
    }

    // What a player would see or hear of an object: where it is, and the state of its parts.
    static void Show(string name)
    {
        // An empty name prints the sound and quality settings instead of an object.
        if (name == "") { Console.WriteLine("listener volume " + AudioListener.volume + ", quality " + QualitySettings.currentLevel); return; }
        var found = UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().Where(g => g.name == name).ToArray();
        if (found.Length == 0) Console.WriteLine("no live object " + name);
        foreach (var go in found)
        {
            var t = go.transform;
            Console.WriteLine(go.name + (t.parent ? " under " + t.parent.name : "") + " layer " + go.layer + " at " + t.position + " turned " + t.eulerAngles + " scale " + t.localScale);
            foreach (var c in go.GetComponents(typeof(Component)))
            {
                // The checks run in order and the first match wins, so an AudioSource or Animation
                // is reported by its own line even when disabled; other components print nothing
                // unless they are disabled behaviours.
                string s = null;
                if (c is AudioSource a) s = "audio " + (a.clip ? a.clip.name : "-") + " volume " + a.volume.ToString("0.###", CultureInfo.InvariantCulture) + (a.isPlaying ? " playing" : " stopped");
                else if (c is Animation an) s = "animation " + (an.playing ?? "stopped");
                else if (c is Renderer r) s = "renderer " + (r.enabled ? "shown" : "hidden") + " colour " + r.material.color;
                else if (c is Rigidbody b) s = "body " + (b.isKinematic ? "kinematic" : "moving " + b.velocity);
                else if (c is ParticleEmitter e) s = "emitter " + (e.emit ? "emitting" : "off");
                else if (c is TextMesh tm) s = "text " + tm.text;
                else if (c is Behaviour be && !be.enabled) s = c.GetType().Name + " disabled";
                if (s != null) Console.WriteLine("  " + s);
            }
        }
    }

    /// <summary>
    /// got is the count of received messages already printed; waited is the index just past the
    /// message the last successful wait found.
    /// </summary>
    static int got, waited;

    // Steps frames, about as fast as the clock, until a message (naming text) has come from the
    // other copy after the one the last wait found (while other lines ran, or now), or the seconds
    // have passed; then the next wait looks after the message found.
    static void Wait(float seconds, string text)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        int found;
        // An empty text matches any message, since every string contains "". For example, with
        // waited 3 and a match at index 4, waited becomes 5.
        while ((found = Network.received.FindIndex(waited, s => s.Contains(text))) < 0 && clock.Elapsed.TotalSeconds < seconds)
        {
            EngineHost.Step();
            // Sleeping 20 ms per step keeps the 0.02 s frames roughly at the pace of the clock.
            System.Threading.Thread.Sleep(20);
        }
        // On a timeout waited stays put, so the next wait searches again from the same message.
        if (found < 0) Console.WriteLine("nothing" + (text == "" ? "" : " naming " + text) + " arrived in " + seconds + " s");
        else waited = found + 1;
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same whatever the machine's locale.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static void Do(string line)
    {
        // Splitting at most once keeps the rest of the line whole, so "type" text and object names
        // keep their spaces.
        var words = line.Split(new[] { ' ' }, 2);
        string arg = words.Length > 1 ? words[1] : "";
        var parts = arg.Split(' ');
        switch (words[0])
        {
            case "point":
                float x, y;
                // Typed y counts from the top and the engine's from the bottom, so y is flipped:
                // with a height of 600, y 100 becomes 500.
                if (parts.Length == 2 && float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                    EngineHost.Pointer(x, UnityEngine.Screen.height - y);
                else
                {
                    // Anything other than two numbers is taken as an object name, projected
                    // through the main camera and echoed with y from the top.
                    var go = GameObject.Find(arg);
                    if (!go) throw new ArgumentException("no object " + arg);
                    var p = Camera.main.WorldToScreenPoint(go.transform.position);
                    EngineHost.Pointer(p.x, p.y);
                    Console.WriteLine("pointer at " + p.x.ToString("0") + " " + (UnityEngine.Screen.height - p.y).ToString("0"));
                }
                EngineHost.Step();
                break;
            case "down": EngineHost.MouseDown(); EngineHost.Step(); break;
            case "up": EngineHost.MouseUp(); EngineHost.Step(); break;
            // A frame between down and up lets scripts see the press and the release in separate
            // frames.
            case "click": EngineHost.MouseDown(); EngineHost.Step(); EngineHost.MouseUp(); EngineHost.Step(); break;
            case "key": EngineHost.Key((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); EngineHost.Step(); break;
            case "type": GUIHost.Type(arg); EngineHost.Step(); break;
            case "axis":
                // Axis names contain spaces, such as "Mouse ScrollWheel", so the value is taken
                // after the last space.
                int cut = arg.LastIndexOf(' ');
                EngineHost.Axis(arg.Substring(0, cut), F(arg.Substring(cut + 1)));
                EngineHost.Step();
                break;
            case "frames": for (int i = int.Parse(arg); i > 0; i--) EngineHost.Step(); break;
            case "seconds": EngineHost.Run(F(arg)); break;
            // The seconds come from the first word; everything after it, spaces included, is the
            // text to look for.
            case "wait": Wait(F(parts[0]), parts.Length > 1 ? arg.Substring(parts[0].Length + 1) : ""); break;
            case "sent": foreach (var s in Network.sent) Console.WriteLine("sent: " + s); break;
            case "seed": UnityEngine.Random.seed = int.Parse(arg); break;
            case "gui": break;
            case "show": Show(arg); break;
            // Main prints this message, help included, after "??".
            default: throw new ArgumentException("unknown command; " + Help);
        }
    }
}
