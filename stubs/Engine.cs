// Plain stand-in for the game engine (UnityEngine): the scene (objects, transforms, components),
// script messages, coroutines, time, screen, input, logging and the host-facing frame step.
// Own code written from the calls in src/; no renderer, see DESIGN.md "The engine stand-in".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = "";
        public string name { get { return _name; } set { _name = value; } }

        static bool Dead(Object o) { return (object)o == null || o.destroyed; }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (Dead(a) || Dead(b)) return Dead(a) && Dead(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && Dead(this)); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        /// <summary>
        /// GetInstanceID returns the runtime's default hash code here, which can repeat across
        /// objects, whereas Unity gives each loaded object its own id.
        /// </summary>
        public int GetInstanceID() { return base.GetHashCode(); }

        public static Object Instantiate(Object original) { return Scene.Clone(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Scene.Clone(original, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Scene.Clone(original, null, null); }
        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            Scene.destroyQueue.Add(new KeyValuePair<float, Object>(t <= 0 ? -1 : Time.time + t, obj));
        }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in Scene.objects.ToArray())
                if (go.active && !go.destroyed)
                {
                    if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
                    foreach (var c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
                }
            var typed = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) typed.SetValue(found[i], i);
            return (Object[])typed;
        }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum Space { World, Self }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;
        bool _active = true;
        /// <summary>
        /// Any string can be assigned as a tag here, while Unity throws when the tag is not defined
        /// in its tag list.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Add(new Transform());
            Scene.objects.Add(this);
            foreach (var t in types) AddComponent(t);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool active
        {
            get { return _active; }
            set
            {
                if (_active == value) return;
                _active = value;
                // A change of active here only wakes the object's scripts or stops their
                // coroutines; Unity also sends OnEnable and OnDisable to the scripts, which this
                // stub never does.
                if (value) Scene.Wake(this);
                else foreach (var c in components) if (c is MonoBehaviour) ((MonoBehaviour)c).StopAllCoroutines();
            }
        }
        public void SetActiveRecursively(bool state)
        {
            active = state;
            foreach (Transform child in transform) child.gameObject.SetActiveRecursively(state);
        }

        internal Component Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (!isPrefab && !(c is Transform)) Scene.Born(c);
            return c;
        }
        public Component AddComponent(Type type) { return Add((Component)Activator.CreateInstance(type)); }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(string type) { return AddComponent(Scene.TypeByName(type)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public Component GetComponent(string type) { var t = Scene.TypeByName(type); return t == null ? null : GetComponent(t); }
        public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }
        public Component GetComponentInChildren(Type type)
        {
            if (!active) return null;
            var c = GetComponent(type);
            if (c) return c;
            foreach (Transform child in transform)
            {
                c = child.gameObject.GetComponentInChildren(type);
                if (c) return c;
            }
            return null;
        }
        public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
        public Component[] GetComponentsInChildren(Type type)
        {
            var list = new List<Component>();
            Collect(type, list);
            var arr = (Component[])Array.CreateInstance(type.IsSubclassOf(typeof(Component)) ? type : typeof(Component), list.Count);
            for (int i = 0; i < list.Count; i++) arr[i] = list[i];
            return arr;
        }
        public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren(typeof(T)).Cast<T>().ToArray(); }
        void Collect(Type type, List<Component> list)
        {
            if (!active) return;
            list.AddRange(GetComponents(type));
            foreach (Transform child in transform) child.gameObject.Collect(type, list);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool got = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed)
                    got |= ((MonoBehaviour)c).Message(methodName, value == null ? null : new[] { value }, true);
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (name.StartsWith("/")) name = name.Substring(1);
            var parts = name.Split('/');
            foreach (var go in Scene.objects)
                if (go.active && !go.destroyed && !go.isPrefab && go.name == parts[0])
                {
                    if (parts.Length == 1) return go;
                    if (go.transform.parent != null) continue;
                    var t = go.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                    if (t) return t.gameObject;
                }
            return null;
        }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
        public Light light { get { return GetComponent<Light>(); } }
    }

    public class Component : Object
    {
        GameObject _gameObject;
        public GameObject gameObject { get { return _gameObject; } internal set { _gameObject = value; } }
        public Transform transform { get { return gameObject.transform; } }
        public new string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
        public Animation animation { get { return gameObject.animation; } }
        public AudioSource audio { get { return gameObject.audio; } }
        public Renderer renderer { get { return gameObject.renderer; } }
        public Camera camera { get { return gameObject.camera; } }
        public Collider collider { get { return gameObject.collider; } }
        public NetworkView networkView { get { return gameObject.networkView; } }
        public ParticleEmitter particleEmitter { get { return gameObject.particleEmitter; } }
        public Light light { get { return gameObject.light; } }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public Component GetComponent(string type) { return gameObject.GetComponent(type); }
        public Component[] GetComponents(Type type) { return gameObject.GetComponents(type); }
        public Component GetComponentInChildren(Type type) { return gameObject.GetComponentInChildren(type); }
        public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
        public Component[] GetComponentsInChildren(Type type) { return gameObject.GetComponentsInChildren(type); }
        public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }
        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
        // Engine components copy all their state on Instantiate; scripts copy their public fields.
        internal virtual Component CloneFor(GameObject owner) { var c = (Component)MemberwiseClone(); c.destroyed = false; return c; }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal float wakeAt;
        internal Coroutine waitFor;
        internal bool done;
        // Runs the routine until its next yield; returns false when it has ended.
        internal bool Step()
        {
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { done = true; return false; }
            object y = routine.Current;
            waitFor = null;
            wakeAt = 0;
            if (y is WaitForSeconds) wakeAt = Time.time + ((WaitForSeconds)y).seconds;
            else if (y is Coroutine) waitFor = (Coroutine)y;
            else if (y is IEnumerator) waitFor = owner.StartCoroutine((IEnumerator)y);
            return true;
        }
        internal bool Ready { get { return (waitFor == null || waitFor.done) && Time.time >= wakeAt; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> routines = new List<Coroutine>();
        internal readonly List<KeyValuePair<float, string>> invokes = new List<KeyValuePair<float, string>>();
        public bool useGUILayout = true;

        internal override Component CloneFor(GameObject owner)
        {
            var c = (MonoBehaviour)Activator.CreateInstance(GetType());
            c.enabled = enabled;
            for (var t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly)
                        f.SetValue(c, Scene.CopyValue(f.GetValue(this)));
            return c;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { routine = routine, owner = this };
            if (co.Step()) routines.Add(co);
            return co;
        }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Scene.FindMethod(GetType(), methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
        }
        public void StopAllCoroutines() { foreach (var c in routines) c.done = true; routines.Clear(); }
        public void Invoke(string methodName, float time) { invokes.Add(new KeyValuePair<float, string>(Time.time + time, methodName)); }
        public static void print(object message) { Debug.Log(message); }

        internal bool Live { get { return enabled && !destroyed && gameObject.active && !gameObject.destroyed && !gameObject.isPrefab; } }

        // Calls the named message if this script has it; an IEnumerator result runs as a coroutine.
        internal bool Message(string name, object[] args, bool evenDisabled = false)
        {
            var m = Scene.FindMethod(GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] call = ps.Length == 0 ? null : (args != null && args.Length == ps.Length ? args : new object[ps.Length]);
            object result;
            try { result = m.Invoke(this, call); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
            if (result is IEnumerator) StartCoroutine((IEnumerator)result);
            return true;
        }

        internal void RunCoroutines()
        {
            foreach (var co in routines.ToArray())
            {
                if (co.done || !Live) continue;
                if (co.Ready && !co.Step()) routines.Remove(co);
            }
            routines.RemoveAll(c => c.done);
            foreach (var inv in invokes.ToArray())
                if (Time.time >= inv.Key && Live) { invokes.Remove(inv); Message(inv.Value, null); }
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

    public static class Time
    {
        /// <summary>
        /// These are plain fields that any code can assign here; in Unity, time, deltaTime and
        /// fixedTime are read-only to scripts.
        /// </summary>
        public static float time, deltaTime = 0.02f, timeScale = 1, fixedDeltaTime = 0.02f, fixedTime;
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1024 by 768 here and never follows a window, unlike Unity, which
        /// reports the current screen or window size.
        /// </summary>
        public static int width = 1024, height = 768;
    }

    public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }
    public static class QualitySettings { public static QualityLevel currentLevel = QualityLevel.Good; }

    public static class Application
    {
        /// <summary>
        /// Always "." here, while in Unity it is the path to the game's data folder.
        /// </summary>
        public static string dataPath = ".";
    }

    public static class Debug
    {
        /// <summary>
        /// True here unless something changes it, while in Unity it is true only in the editor and
        /// in development builds.
        /// </summary>
        public static bool isDebugBuild = true;
        public static void Log(object message) { EngineHost.Print(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { EngineHost.Print("warning: " + message); }
        public static void LogError(object message) { EngineHost.Print("error: " + message); }
        public static void LogException(Exception e) { EngineHost.Print("exception: " + e); EngineHost.errors.Add(e); }
        /// <summary>
        /// Draws nothing here, while in Unity it draws a line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        internal static readonly bool[] down = new bool[3], held = new bool[3], up = new bool[3];
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static bool GetMouseButtonDown(int button) { return down[button]; }
        public static bool GetMouseButtonUp(int button) { return up[button]; }
        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// An unknown axis name gives 0 here, where Unity throws an ArgumentException for an axis
        /// not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0; }
        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++) down[i] = up[i] = false;
            keysDown.Clear();
            axes.Clear();
        }
    }

    // The scene: every live object, the messages due and the end-of-frame destroys.
    internal static class Scene
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static int cloning;
        internal static readonly List<KeyValuePair<float, Object>> destroyQueue = new List<KeyValuePair<float, Object>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo m;
            var key = (type, name);
            if (!methods.TryGetValue(key, out m))
            {
                for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name);
                methods[key] = m;
            }
            return m;
        }

        internal static Type TypeByName(string name)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                foreach (var t in SafeTypes(asm))
                    if (t.Name == name && typeof(Component).IsAssignableFrom(t)) return t;
            return null;
        }
        static Type[] SafeTypes(Assembly a) { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } }

        internal static void Born(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null) return;
            behaviours.Add(mb);
            if (EngineHost.running) Wake(c.gameObject);
        }

        // Awake and Main (UnityScript's top-level code) run once the object is live and active.
        internal static void Wake(GameObject go)
        {
            if (!go.active || go.isPrefab || go.destroyed || cloning > 0) return;
            // An animation set to play automatically starts its default clip when its object wakes.
            foreach (var a in go.components.OfType<Animation>())
                if (!a.woken) { a.woken = true; if (a.playAutomatically && a.clip && a.playing == null) a.Play(); }
            foreach (var c in go.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.awoken || mb.destroyed) continue;
                mb.awoken = true;
                mb.Message("Awake", null);
                mb.Message("Main", null);
            }
            // A source set to play on awake starts once its object's scripts have woken (and chosen its clip).
            foreach (var s in go.components.OfType<AudioSource>())
                if (!s.woken) { s.woken = true; if (s.playOnAwake && s.enabled) s.Play(); }
        }

        internal static object CopyValue(object v)
        {
            var arr = v as Array;
            if (arr != null) return arr.Clone();
            var list = v as IList;
            if (list != null && v.GetType().IsGenericType) return Activator.CreateInstance(v.GetType(), list);
            // Other reference values, such as an instance of a plain serializable class, come back
            // as they are, so an Instantiate copy shares them with the original; Unity serializes
            // such fields and gives the copy its own instance.
            return v;
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            var srcGo = original is Component ? ((Component)original).gameObject : original as GameObject;
            // A source that is neither a GameObject nor a Component comes back as the same object
            // rather than a copy, unlike Unity, which clones such assets.
            if (srcGo == null) return original;
            var map = new Dictionary<Object, Object>();
            cloning++;
            var copy = CloneTree(srcGo, map);
            cloning--;
            copy.name = srcGo.name + "(Clone)";
            copy.transform.parent = null;
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            // References inside the copied tree point at the copies.
            foreach (var pair in map)
                if (pair.Value is MonoBehaviour || pair.Value is NetworkView) Remap(pair.Value, map);
            foreach (var pair in map)
                if (pair.Value is GameObject) Wake((GameObject)pair.Value);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.active = src.active;
            map[src] = go;
            var t = go.transform;
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            map[src.transform] = t;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = c.CloneFor(go);
                go.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in src.transform)
            {
                var cgo = CloneTree(child.gameObject, map);
                cgo.transform.SetParentLocal(t);
            }
            return go;
        }

        static void Remap(Object target, Dictionary<Object, Object> map)
        {
            for (var type = target.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(target);
                    Object o = v as Object, n;
                    if (o != null && map.TryGetValue(o, out n)) f.SetValue(target, n);
                    var arr = v as Object[];
                    if (arr != null)
                        for (int i = 0; i < arr.Length; i++)
                            if (arr[i] != null && map.TryGetValue(arr[i], out n)) arr[i] = n;
                }
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.Children()) DestroyNow(child.gameObject);
                foreach (var c in go.components) Kill(c);
                go.destroyed = true;
                if (go.transform.parent) go.transform.parent.children.Remove(go.transform);
                objects.Remove(go);
                return;
            }
            var comp = obj as Component;
            if (comp != null)
            {
                // Destroying a Transform here destroys its whole GameObject, while Unity refuses
                // to destroy a Transform and logs an error.
                if (comp is Transform) { DestroyNow(comp.gameObject); return; }
                Kill(comp);
                comp.gameObject.components.Remove(comp);
                return;
            }
            obj.destroyed = true;
        }
        static void Kill(Component c)
        {
            // Components are marked dead here without any OnDestroy or OnDisable message, both of
            // which Unity sends to scripts being destroyed.
            c.destroyed = true;
            var mb = c as MonoBehaviour;
            if (mb != null) { mb.StopAllCoroutines(); behaviours.Remove(mb); }
            var nv = c as NetworkView;
            if (nv != null) Network.views.Remove(nv.viewID.id);
        }

        internal static void Clear()
        {
            objects.Clear();
            behaviours.Clear();
            destroyQueue.Clear();
        }
    }

    // The host-facing part: the host (the example program or a test) builds the scene, then steps
    // frames and feeds input; log lines and the GUI drawn each frame are kept for it to show.
    public static class EngineHost
    {
        internal static bool running;
        public static readonly List<string> log = new List<string>();
        public static readonly List<Exception> errors = new List<Exception>();
        public static Action<string> onLog;
        static bool pendingDown, pendingUp;

        internal static void Print(string line) { log.Add(line); if (onLog != null) onLog(line); }

        // Forgets the whole scene and all engine state, for a fresh start.
        public static void Reset()
        {
            Scene.Clear();
            Physics.Reset();
            Network.Reset();
            log.Clear();
            errors.Clear();
            running = false;
            Time.time = Time.fixedTime = 0;
            Time.timeScale = 1;
            Input.EndFrame();
            for (int i = 0; i < 3; i++) Input.held[i] = false;
            Input.mousePosition = Vector3.zero;
            AudioListener.volume = 1;
            pendingDown = pendingUp = false;
        }

        // Takes a GameObject tree out of the live scene: it becomes a prefab asset that Instantiate copies.
        public static GameObject MakePrefab(GameObject go)
        {
            go.isPrefab = true;
            if (!go.transform.parent) Network.prefabs[go.name] = go;
            foreach (var c in go.components) { var mb = c as MonoBehaviour; if (mb != null) Scene.behaviours.Remove(mb); }
            Scene.objects.Remove(go);
            foreach (Transform child in go.transform.Children()) MakePrefab(child.gameObject);
            return go;
        }

        // Pointer in screen coordinates with y from the bottom, as Input.mousePosition.
        public static void Pointer(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            GUIHost.pointer = new Vector2(x, Screen.height - y);
        }
        public static void MouseDown() { pendingDown = true; GUIHost.Click(GUIHost.pointer); }
        public static void MouseUp() { pendingUp = true; }
        public static void Key(KeyCode key) { Input.keysDown.Add(key); GUIHost.Key(key); }
        public static void Axis(string name, float value) { Input.axes[name] = value; }

        // Steps one frame of dt seconds (scaled by Time.timeScale).
        public static void Step(float dt = 0.02f)
        {
            if (pendingDown) { Input.down[0] = Input.held[0] = true; pendingDown = false; }
            if (pendingUp) { Input.up[0] = true; Input.held[0] = false; pendingUp = false; }
            // The scene built before the first frame wakes then; later objects wake as they are made
            // or activated.
            if (!running) { running = true; Network.NumberSceneViews(); foreach (var go in Scene.objects.ToArray()) Scene.Wake(go); }
            Network.Receive();
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var mb in Scene.behaviours.ToArray())
                if (!mb.started && mb.awoken && mb.Live) { mb.started = true; mb.Message("Start", null); }
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                foreach (var mb in Scene.behaviours.ToArray()) if (mb.started && mb.Live) mb.Message("FixedUpdate", null);
                Physics.Simulate(Time.fixedDeltaTime);
            }
            // The frame here never calls LateUpdate after Update, unlike Unity, which calls it on
            // every enabled script after all Updates.
            foreach (var mb in Scene.behaviours.ToArray()) if (mb.started && mb.Live) mb.Message("Update", null);
            foreach (var mb in Scene.behaviours.ToArray()) mb.RunCoroutines();
            foreach (var a in Scene.objects.SelectMany(g => g.components).OfType<Animation>().ToArray()) a.Advance(Time.deltaTime);
            GUIHost.BeginPass();
            // OnGUI runs once per frame here, while Unity calls it several times a frame, once for
            // each GUI event such as layout, repaint and input.
            foreach (var mb in Scene.behaviours.ToArray()) if (mb.started && mb.Live) mb.Message("OnGUI", null);
            GUIHost.EndPass();
            Input.EndFrame();
            Network.SendStates();
            foreach (var d in Scene.destroyQueue.ToArray())
                if (d.Key <= Time.time) { Scene.destroyQueue.Remove(d); Scene.DestroyNow(d.Value); }
        }

        public static void Run(float seconds, float dt = 0.02f)
        {
            for (float t = 0; t < seconds; t += dt) Step(dt);
        }
    }
}
