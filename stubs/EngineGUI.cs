// Part of the plain engine stand-in (UnityEngine): the immediate-mode GUI, recorded for the host.
// Own code written from how src/ calls it. Nothing is drawn: every GUI / GUILayout call records the
// control it would draw (kind, screen rect, text, style name, depth) into GUIHost.Controls, and the
// host's click, typed text and key reach the controls on the next pass (see GUIHost).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public enum EventType { MouseDown, MouseUp, MouseMove, MouseDrag, KeyDown, KeyUp, ScrollWheel, Repaint, Layout, Used, Ignore }

    public enum FocusType { Passive, Native, Keyboard }

    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    /// <summary>Keys. Characters use their ASCII codes; the rest are numbered from 256.</summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        KeypadEnter = 256, UpArrow, DownArrow, RightArrow, LeftArrow,
        LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Mouse0, Mouse1, Mouse2
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    /// <summary>A named style; a string converts to the current skin's style of that name.</summary>
    public class GUIStyle
    {
        public string name = "";
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
        public RectOffset overflow = new RectOffset();
        public GUIStyle() { }
        public GUIStyle(string name) { this.name = name ?? ""; }
        public static implicit operator GUIStyle(string name) => name == null ? null : GUI.skin.GetStyle(name);
        public override string ToString() => name;
    }

    /// <summary>A skin: the default styles plus 30 custom styles ("custom0".."custom29").</summary>
    public class GUISkin : Object
    {
        public GUIStyle box = new GUIStyle("box"), button = new GUIStyle("button"), label = new GUIStyle("label"),
            toggle = new GUIStyle("toggle"), textField = new GUIStyle("textfield"),
            horizontalSlider = new GUIStyle("horizontalslider"), horizontalSliderThumb = new GUIStyle("horizontalsliderthumb"),
            window = new GUIStyle("window"), scrollView = new GUIStyle("scrollview");
        public GUIStyle[] customStyles;
        // Styles asked for by a name the skin lacks: made once, kept, so the same name is the same style.
        readonly Dictionary<string, GUIStyle> made = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);

        public GUISkin()
        {
            name = "GUISkin";
            customStyles = new GUIStyle[30];
            for (int i = 0; i < customStyles.Length; i++) customStyles[i] = new GUIStyle("custom" + i);
        }

        public GUIStyle GetStyle(string styleName)
        {
            foreach (var s in new[] { box, button, label, toggle, textField, horizontalSlider, horizontalSliderThumb, window, scrollView })
                if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
            if (customStyles != null)
                foreach (var s in customStyles)
                    if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
            if (!made.TryGetValue(styleName, out var st)) made[styleName] = st = new GUIStyle(styleName);
            return st;
        }
    }

    /// <summary>The event of the current GUI pass (set by GUIHost), or a made key event.</summary>
    public class Event
    {
        public EventType type;
        public KeyCode keyCode;
        internal bool live;   // the pass's event: mousePosition follows the host pointer and the groups
        Vector2 mouse;

        public Event() { }

        public static Event current => GUIHost.currentEvent;

        /// <summary>Pointer position relative to the current group (screen y from the top).</summary>
        public Vector2 mousePosition
        {
            get
            {
                if (!live) return mouse;
                Vector2 o = GUI.Offset;
                return new Vector2(GUIHost.pointer.x - o.x, GUIHost.pointer.y - o.y);
            }
            set { mouse = value; live = false; }
        }

        /// <summary>A KeyDown event for a key name: "return", "escape", "space", "a", "1", "[enter]", or a KeyCode name.</summary>
        public static Event KeyboardEvent(string key)
        {
            string k = (key ?? "").Trim().TrimStart('&', '^', '%', '#').ToLowerInvariant();
            KeyCode code;
            switch (k)
            {
                case "return": code = KeyCode.Return; break;
                case "enter": case "[enter]": code = KeyCode.KeypadEnter; break;
                case "escape": case "esc": code = KeyCode.Escape; break;
                case "space": case " ": code = KeyCode.Space; break;
                case "tab": code = KeyCode.Tab; break;
                case "backspace": code = KeyCode.Backspace; break;
                case "delete": code = KeyCode.Delete; break;
                case "up": code = KeyCode.UpArrow; break;
                case "down": code = KeyCode.DownArrow; break;
                case "left": code = KeyCode.LeftArrow; break;
                case "right": code = KeyCode.RightArrow; break;
                default:
                    if (k.Length == 1 && k[0] >= 'a' && k[0] <= 'z') code = KeyCode.A + (k[0] - 'a');
                    else if (k.Length == 1 && k[0] >= '0' && k[0] <= '9') code = KeyCode.Alpha0 + (k[0] - '0');
                    else if (!Enum.TryParse(k, true, out code)) code = KeyCode.None;
                    break;
            }
            return new Event { type = EventType.KeyDown, keyCode = code };
        }

        /// <summary>Events are equal when their type and key are.</summary>
        public override bool Equals(object obj) => obj is Event e && e.type == type && e.keyCode == keyCode;
        public override int GetHashCode() => (int)type * 1000 + (int)keyCode;
        public override string ToString() => type + (type == EventType.KeyDown ? " " + keyCode : "");
    }

    public static class GUIUtility
    {
        /// <summary>The control holding the mouse: a clicked control's id while its click is handled.</summary>
        public static int hotControl { get; set; }

        /// <summary>Ids count up from 1 in each pass, in drawing order.</summary>
        public static int GetControlID(FocusType focus) => ++GUIHost.nextId;

        public static Vector2 GUIToScreenPoint(Vector2 guiPoint)
        {
            Vector2 o = GUI.Offset;
            return new Vector2(guiPoint.x + o.x, guiPoint.y + o.y);
        }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        static GUISkin defaultSkin, currentSkin;
        /// <summary>The current skin; null sets the default skin back.</summary>
        public static GUISkin skin
        {
            get
            {
                if (currentSkin == null) currentSkin = defaultSkin ?? (defaultSkin = new GUISkin());
                return currentSkin;
            }
            set { currentSkin = value; }
        }

        public static int depth { get; set; }

        internal static Vector2 Offset => GUIHost.Top.offset;

        public static void Label(Rect position, string text) => Label(position, text, null);
        public static void Label(Rect position, Texture image) => GUIHost.Record("Label", position, image == null ? "" : image.name, skin.label);
        public static void Label(Rect position, string text, GUIStyle style) => GUIHost.Record("Label", position, text, style ?? skin.label);

        public static void Box(Rect position, string text) => Box(position, text, null);
        public static void Box(Rect position, string text, GUIStyle style) => GUIHost.Record("Box", position, text, style ?? skin.box);

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode = ScaleMode.StretchToFill, bool alphaBlend = true, float imageAspect = 0f)
            => GUIHost.Record("Texture", position, image == null ? "" : image.name, null);

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            int id = GUIUtility.GetControlID(FocusType.Passive);
            GUIHost.Record("Button", position, text, style ?? skin.button);
            return GUIHost.TakeClick(id, position, false);
        }

        public static bool Toggle(Rect position, bool value, string text)
        {
            int id = GUIUtility.GetControlID(FocusType.Passive);
            var c = GUIHost.Record("Toggle", position, text, skin.toggle);
            if (GUIHost.TakeClick(id, position, false)) value = !value;
            if (c != null) c.text = (text ?? "") + "=" + value;
            return value;
        }

        public static string TextField(Rect position, string text, int maxLength) => TextField(position, text, maxLength, null);
        public static string TextField(Rect position, string text, GUIStyle style) => TextField(position, text, -1, style);
        public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
        {
            int id = GUIUtility.GetControlID(FocusType.Keyboard);
            string key = GUIHost.FieldKey(position);
            var c = GUIHost.Record("TextField", position, text, style ?? skin.textField);
            if (GUIHost.TakeClick(id, position, true)) GUIHost.focusedField = key;
            if (GUIHost.typed != null && GUIHost.focusedField == key)
            {
                text = GUIHost.typed;
                GUIHost.typed = null;
            }
            if (text != null && maxLength > 0 && text.Length > maxLength) text = text.Substring(0, maxLength);
            if (c != null) c.text = text ?? "";
            return text;
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
        {
            int id = GUIUtility.GetControlID(FocusType.Passive);
            var c = GUIHost.Record("Slider", position, "", slider ?? skin.horizontalSlider);
            if (GUIHost.TakeClick(id, position, false) && position.width > 0)
            {
                float x = GUIHost.clickPoint.x - GUIUtility.GUIToScreenPoint(new Vector2(position.x, position.y)).x;
                float v = leftValue + (rightValue - leftValue) * x / position.width;
                value = Math.Clamp(v, Math.Min(leftValue, rightValue), Math.Max(leftValue, rightValue));
            }
            if (c != null) c.text = value.ToString("0.###", CultureInfo.InvariantCulture);
            return value;
        }

        public static void BeginGroup(Rect position) => GUIHost.Push(position, new Vector2(0, 0), false);
        /// <summary>text may be any object (UnityScript's string + number comes as object); a style is taken as the style.</summary>
        public static void BeginGroup(Rect position, object text)
        {
            if (text is GUIStyle st) BeginGroup(position, "", st);
            else BeginGroup(position, text == null ? "" : text.ToString(), null);
        }
        public static void BeginGroup(Rect position, string text, GUIStyle style)
        {
            // A group with a text or a style draws its background like a box.
            if (!string.IsNullOrEmpty(text) || style != null) GUIHost.Record("Box", position, text, style);
            GUIHost.Push(position, new Vector2(0, 0), false);
        }
        public static void EndGroup() => GUIHost.Pop();

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => BeginScrollView(position, scrollPosition, viewRect, false, false);
        /// <summary>Clips to position and offsets the content by -scrollPosition; no scroll bars.</summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
        {
            GUIHost.Push(position, scrollPosition, false);
            return scrollPosition;
        }
        public static void EndScrollView() => GUIHost.Pop();

        /// <summary>Records the window, runs its function at once inside a group at its rect, returns the rect.</summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            var c = GUIHost.Record("Window", clientRect, text, skin.window);
            GUIHost.windowDrawn = true;
            Rect screen = GUIHost.ScreenRect(clientRect);
            GUIHost.windowRects.Add(GUIHost.Intersect(screen, GUIHost.Top.clip));
            GUIHost.Push(clientRect, new Vector2(0, 0), false);
            GUIHost.windowLevel++;
            try { func?.Invoke(id); }
            finally { GUIHost.windowLevel--; GUIHost.Pop(); }
            return clientRect;
        }
        public static void DragWindow() { }
        public static void FocusWindow(int windowID) { GUIHost.focusedWindow = windowID; }
        public static void BringWindowToFront(int windowID) { }

        /// <summary>Names the next control drawn (a text field is then known by this name).</summary>
        public static void SetNextControlName(string name) { GUIHost.nextName = name; }
        /// <summary>Gives the keyboard focus to the text field of that name.</summary>
        public static void FocusControl(string name) { GUIHost.focusedField = string.IsNullOrEmpty(name) ? null : "name:" + name; }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect) => BeginArea(screenRect, null);
        public static void BeginArea(Rect screenRect, GUIStyle style)
        {
            if (style != null) GUIHost.Record("Box", screenRect, "", style);
            GUIHost.Push(screenRect, new Vector2(0, 0), true);
        }
        public static void EndArea() => GUIHost.Pop();

        /// <summary>A layout button fills its area.</summary>
        public static bool Button(string text) => Button(text, null);
        public static bool Button(string text, GUIStyle style) => GUI.Button(GUIHost.Top.area, text, style);
    }

    /// <summary>
    /// The host's side of the GUI. The engine core calls BeginPass, every OnGUI, EndPass once a frame.
    /// The host sets the pointer and queues clicks, keys and typed text for the next pass, and reads
    /// the controls recorded by the last complete pass.
    /// </summary>
    public static class GUIHost
    {
        public class Control
        {
            public string kind;   // Label, Box, Button, Toggle, TextField, Slider, Texture, Window
            public string text;   // texture name for textures; value for fields and sliders; "label=True/False" for toggles
            public string style;  // style name, or empty
            public string name;   // name given by GUI.SetNextControlName, or null
            public Rect rect;     // visible screen rect (top-left origin), clipped by groups, scroll views and windows
            public int depth;     // GUI.depth when drawn
            public Vector2 center => new Vector2(rect.x + rect.width / 2, rect.y + rect.height / 2);
            public override string ToString() => Describe(this);
        }

        internal class Frame { public Vector2 offset; public Rect clip; public Rect area; }

        /// <summary>The controls of the last complete pass, in drawing order.</summary>
        public static List<Control> Controls = new List<Control>();
        /// <summary>The host's pointer in screen coordinates, y from the top.</summary>
        public static Vector2 pointer;

        static readonly Queue<Vector2> clicks = new Queue<Vector2>();
        static readonly Queue<KeyCode> keys = new Queue<KeyCode>();
        static string pendingTyped;
        static List<Control> drawing = new List<Control>();
        static readonly List<Frame> stack = new List<Frame>();
        static List<Rect> lastWindowRects = new List<Rect>();
        static bool clickPending, clickUsed, clickReserved, clickToField;
        static int startHot;

        internal static Event currentEvent = new Event { type = EventType.Repaint, live = true };
        internal static int nextId, windowLevel, focusedWindow;
        internal static string nextName, focusedField, typed;
        internal static bool windowDrawn;
        internal static Vector2 clickPoint;
        internal static List<Rect> windowRects = new List<Rect>();

        static readonly Rect Everything = new Rect(-1e7f, -1e7f, 2e7f, 2e7f);

        /// <summary>Queues a click (screen point, y from the top) for the next pass; the pointer moves there.</summary>
        public static void Click(Vector2 topLeftPoint) { clicks.Enqueue(topLeftPoint); pointer = topLeftPoint; }
        /// <summary>The focused text field returns this text (replacing its content) on the next pass.</summary>
        public static void Type(string text) { pendingTyped = text ?? ""; }
        /// <summary>On the next pass Event.current is a KeyDown of this key.</summary>
        public static void Key(KeyCode key) { keys.Enqueue(key); }

        /// <summary>Starts a pass: groups, areas, ids and depth reset; takes one queued click and key.</summary>
        public static void BeginPass()
        {
            stack.Clear();
            drawing = new List<Control>();
            windowRects = new List<Rect>();
            nextId = 0; windowLevel = 0; windowDrawn = false; nextName = null;
            GUI.depth = 0;
            clickPending = clicks.Count > 0;
            clickUsed = false; clickToField = false;
            if (clickPending) clickPoint = clicks.Dequeue();
            // A click inside a window drawn last pass is kept for the controls in windows (windows lie on top).
            clickReserved = false;
            if (clickPending)
                foreach (var r in lastWindowRects) if (r.Contains(clickPoint)) clickReserved = true;
            typed = pendingTyped; pendingTyped = null;
            var e = new Event { live = true, type = EventType.Repaint };
            if (keys.Count > 0) { e.type = EventType.KeyDown; e.keyCode = keys.Dequeue(); }
            else if (clickPending) e.type = EventType.MouseDown;
            currentEvent = e;
            startHot = GUIUtility.hotControl;
        }

        /// <summary>Ends the pass: its controls become Controls. A clicked control's hotControl is let go;
        /// a window that keeps hotControl at -1 (a modal window) keeps it while it is drawn.</summary>
        public static void EndPass()
        {
            Controls = drawing;
            lastWindowRects = windowRects;
            bool modal = windowDrawn && (GUIUtility.hotControl < 0 || startHot < 0);
            GUIUtility.hotControl = modal ? -1 : 0;
            if (clickPending && !clickToField) focusedField = null;
            clickPending = false; typed = null; nextName = null;
            stack.Clear();
            currentEvent = new Event { live = true, type = EventType.Repaint };
        }

        /// <summary>"Button 'Hotseat' style=JoinButton rect=(x,y,w,h)".</summary>
        public static string Describe(Control c)
        {
            string F(float v) => v.ToString("0.##", CultureInfo.InvariantCulture);
            return $"{c.kind} '{c.text}' style={c.style} rect=({F(c.rect.x)},{F(c.rect.y)},{F(c.rect.width)},{F(c.rect.height)})";
        }

        /// <summary>The first control of the last pass of that kind (null: any) whose text or style is textOrStyle.</summary>
        public static Control Find(string kind, string textOrStyle)
        {
            foreach (var c in Controls)
                if ((kind == null || c.kind == kind) && (c.text == textOrStyle || c.style == textOrStyle)) return c;
            return null;
        }

        internal static Frame Top => stack.Count > 0 ? stack[stack.Count - 1] : new Frame { offset = new Vector2(0, 0), clip = Everything, area = new Rect(0, 0, 0, 0) };

        internal static Rect ScreenRect(Rect r) { var o = Top.offset; return new Rect(r.x + o.x, r.y + o.y, r.width, r.height); }

        internal static Rect Intersect(Rect a, Rect b)
        {
            float x1 = Math.Max(a.x, b.x), y1 = Math.Max(a.y, b.y);
            float x2 = Math.Min(a.x + a.width, b.x + b.width), y2 = Math.Min(a.y + a.height, b.y + b.height);
            return new Rect(x1, y1, Math.Max(0, x2 - x1), Math.Max(0, y2 - y1));
        }

        /// <summary>Opens a group, area or scroll view at r (local), its content shifted by -scroll.</summary>
        internal static void Push(Rect r, Vector2 scroll, bool isArea)
        {
            Frame top = Top;
            Rect screen = ScreenRect(r);
            stack.Add(new Frame
            {
                offset = new Vector2(screen.x - scroll.x, screen.y - scroll.y),
                clip = Intersect(screen, top.clip),
                area = isArea ? new Rect(0, 0, r.width, r.height) : top.area
            });
        }
        internal static void Pop() { if (stack.Count > 0) stack.RemoveAt(stack.Count - 1); }

        /// <summary>Records a control at its visible screen rect; a control wholly clipped away is not recorded.</summary>
        internal static Control Record(string kind, Rect local, string text, GUIStyle style)
        {
            string name = nextName; nextName = null;
            Rect vis = Intersect(ScreenRect(local), Top.clip);
            if (vis.width <= 0 || vis.height <= 0) return null;
            var c = new Control { kind = kind, text = text ?? "", style = style == null ? "" : style.name ?? "", name = name, rect = vis, depth = GUI.depth };
            drawing.Add(c);
            return c;
        }

        /// <summary>A text field is known by its name if it has one, else by its screen rect.</summary>
        internal static string FieldKey(Rect local)
        {
            if (!string.IsNullOrEmpty(nextName)) return "name:" + nextName;
            Rect s = ScreenRect(local);
            return string.Format(CultureInfo.InvariantCulture, "rect:{0},{1},{2},{3}", s.x, s.y, s.width, s.height);
        }

        /// <summary>True when this control takes the pass's click: the click is unused, inside the control's
        /// visible rect, no other control is hot (a modal window sets -1), and a click on a window is only
        /// taken inside windows.</summary>
        internal static bool TakeClick(int id, Rect local, bool isField)
        {
            if (!clickPending || clickUsed) return false;
            if (GUIUtility.hotControl != 0 && GUIUtility.hotControl != id) return false;
            if (clickReserved && windowLevel == 0) return false;
            if (!Intersect(ScreenRect(local), Top.clip).Contains(clickPoint)) return false;
            clickUsed = true; clickToField = isField;
            GUIUtility.hotControl = id;
            return true;
        }
    }
}
