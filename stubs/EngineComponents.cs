// Plain stand-in for the game engine (UnityEngine), part 2: the transform tree, camera rays,
// plain box physics, and the state-only components (animation, audio, renderers, meshes, text,
// lines, particles, lights). Own code written from the calls in src/; no renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Transform : Component, IEnumerable
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        internal Transform[] Children() { return children.ToArray(); }
        // As in the engine, a walk reads the live child list by index, so a child detached during
        // it moves the next one into its place.
        public IEnumerator GetEnumerator() { for (int i = 0; i < children.Count; i++) yield return children[i]; }

        public Transform parent
        {
            get { return _parent; }
            set
            {
                // As in the engine, a transform never becomes a child of itself or of its own children.
                for (var t = value; t; t = t._parent) if (t == this) return;
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                SetParentLocal(value);
                position = p;
                rotation = r;
                Vector3 ps = value ? value.lossyScale : new Vector3(1, 1, 1);
                localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
            }
        }
        static float Div(float a, float b) { return b == 0 ? a : a / b; }
        internal void SetParentLocal(Transform value)
        {
            if (_parent) _parent.children.Remove(this);
            _parent = value;
            if (value) value.children.Add(this);
        }
        public Transform root { get { var t = this; while (t._parent) t = t._parent; return t; } }

        public Vector3 position
        {
            get { return _parent ? _parent.TransformPoint(localPosition) : localPosition; }
            set { localPosition = _parent ? _parent.InverseTransformPoint(value) : value; }
        }
        public Quaternion rotation
        {
            get { return _parent ? _parent.rotation * localRotation : localRotation; }
            // As in the engine, a rotation set on a transform is kept normalised.
            set { value = Quaternion.Normalized(value); localRotation = _parent ? Inverse(_parent.rotation) * value : value; }
        }
        public Vector3 lossyScale
        {
            get { return _parent ? Vector3.Scale(_parent.lossyScale, localScale) : localScale; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        internal static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
        internal static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            axis = axis.normalized;
            float h = angle * Mathf.Deg2Rad / 2, s = Mathf.Sin(h);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, Mathf.Cos(h));
        }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
        }

        public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
        public void Rotate(Vector3 euler, Space space)
        {
            var q = Quaternion.Euler(euler);
            rotation = space == Space.Self ? rotation * q : q * rotation;
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 axis, float angle) { rotation = rotation * AngleAxis(angle, axis); }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Vector3 point) { LookAt(point, Vector3.up); }
        public void LookAt(Vector3 point, Vector3 worldUp)
        {
            var d = point - position;
            if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d, worldUp);
        }

        // A child by name, or a path of names separated by '/'.
        public Transform Find(string name)
        {
            var t = this;
            foreach (var part in name.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part && !c.destroyed);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string name) { return Find(name); }
        public bool IsChildOf(Transform p) { for (var t = this; t; t = t._parent) if (t == p) return true; return false; }
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60, depth, nearClipPlane = 0.3f, farClipPlane = 1000;
        public int cullingMask = -1;
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (var go in Scene.objects)
                    if (go.active && !go.destroyed && go.tag == "MainCamera")
                    {
                        var c = go.GetComponent<Camera>();
                        if (c && c.enabled) return c;
                    }
                return null;
            }
        }

        // A perspective ray through a screen point (y from the bottom).
        public Ray ScreenPointToRay(Vector3 p)
        {
            float t = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2), aspect = (float)Screen.width / Screen.height;
            var local = new Vector3((2 * p.x / Screen.width - 1) * t * aspect, (2 * p.y / Screen.height - 1) * t, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var l = Transform.Inverse(transform.rotation) * (w - transform.position);
            float t = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2), aspect = (float)Screen.width / Screen.height;
            return new Vector3((l.x / (l.z * t * aspect) + 1) * Screen.width / 2, (l.y / (l.z * t) + 1) * Screen.height / 2, l.z);
        }
    }

    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

    public sealed class Rigidbody : Component
    {
        Vector3 _velocity;
        bool _isKinematic;
        internal bool sleeping, settled;
        public Vector3 angularVelocity;
        public float drag, angularDrag = 0.05f, mass = 1;
        public bool useGravity = true, freezeRotation;
        /// <summary>
        /// Only stored: the box step below treats every mode alike, unlike Unity, where the
        /// continuous modes sweep fast bodies so they do not pass through thin colliders.
        /// </summary>
        public CollisionDetectionMode collisionDetectionMode;

        public Vector3 velocity { get { return _velocity; } set { _velocity = value; if (value.sqrMagnitude > 0) sleeping = false; settled = true; } }
        // A body made non-kinematic again is awake, as in the engine, even if it slept before.
        public bool isKinematic { get { return _isKinematic; } set { if (_isKinematic && !value) { settled = false; sleeping = false; } _isKinematic = value; } }
        // Pushes the body away from the explosion, weaker with distance, nothing past the radius; a
        // force over one fixed step. The upwards modifier moves the centre down for the direction
        // only, so bodies are lifted more.
        public void AddExplosionForce(float force, Vector3 at, float radius, float upwardsModifier)
        {
            var d = transform.position - at;
            float dist = d.magnitude;
            if (dist > radius) return;
            d.y += upwardsModifier;
            velocity += (d.sqrMagnitude > 0 ? d.normalized : Vector3.up) * (force * (1 - dist / radius) * Time.fixedDeltaTime / mass);
        }
        public void Sleep() { sleeping = true; _velocity = Vector3.zero; }
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public Rigidbody attachedRigidbody
        {
            get { for (var t = transform; t; t = t.parent) { var r = t.GetComponent<Rigidbody>(); if (r) return r; } return null; }
        }
        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center, size = new Vector3(1, 1, 1);
        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                // The box is the collider's unrotated size times the scale, so a rotated box
                // collider keeps its axis-aligned extents, unlike Unity, whose collider bounds
                // grow to enclose the rotated box.
                return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(s.x * size.x), Mathf.Abs(s.y * size.y), Mathf.Abs(s.z * size.z)));
            }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
        public Collider thisCollider, otherCollider;
    }

    public sealed class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts;
        public Vector3 relativeVelocity;
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
        public Transform transform { get { var r = rigidbody; return r ? r.transform : collider.transform; } }
        public GameObject gameObject { get { return transform.gameObject; } }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider ? collider.attachedRigidbody : null; } }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
    }

    // Plain physics: gravity and velocity for awake non-kinematic bodies, axis-aligned boxes,
    // enter messages on new overlaps, no bouncing or friction. A body that runs into something static
    // or kinematic stops there and rests; bodies that hit each other move on together (momentum
    // kept); a body resting on another slides along it until it comes to rest.
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<long> touching = new HashSet<long>();
        const float Touch = 0.01f;

        static HashSet<int> ignored = new HashSet<int>();
        internal static void Reset() { touching = new HashSet<long>(); ignored = new HashSet<int>(); }
        // The project's layer collision matrix: these two layers pass through each other.
        public static void IgnoreLayerCollision(int layer1, int layer2) { ignored.Add(layer1 * 32 + layer2); ignored.Add(layer2 * 32 + layer1); }

        static IEnumerable<Collider> Live()
        {
            foreach (var go in Scene.objects)
                if (go.active && !go.destroyed)
                    foreach (var c in go.components)
                        if (c is Collider && ((Collider)c).enabled && !c.destroyed) yield return (Collider)c;
        }
        static bool Overlap(Bounds a, Bounds b, float grow)
        {
            Vector3 d = a.center - b.center, e = a.extents + b.extents;
            return Mathf.Abs(d.x) < e.x + grow && Mathf.Abs(d.y) < e.y + grow && Mathf.Abs(d.z) < e.z + grow;
        }

        internal static void Simulate(float dt)
        {
            var colliders = Live().ToList();
            foreach (var body in colliders.Select(c => c.attachedRigidbody).Where(b => b).Distinct().ToList())
            {
                if (body.isKinematic || body.sleeping || !body.gameObject.active) continue;
                if (!body.settled)
                {
                    // A new or released body that touches something at rest stays where it is.
                    body.settled = true;
                    var own = colliders.Where(c => c.attachedRigidbody == body && !c.isTrigger).ToList();
                    if (body.velocity.sqrMagnitude == 0 && own.Any(o => colliders.Any(c => !c.isTrigger && c.attachedRigidbody != body && Overlap(o.bounds, c.bounds, Touch))))
                    { body.sleeping = true; continue; }
                }
                var v = body.velocity;
                if (body.useGravity) v += gravity * dt;
                v *= Mathf.Max(0, 1 - body.drag * dt);
                body.velocity = v;
                body.transform.position += v * dt;
                // Spin is never slowed here, because angularDrag is not applied anywhere, unlike
                // Unity, which damps angular velocity by it on each physics step.
                if (!body.freezeRotation && body.angularVelocity.sqrMagnitude > 0)
                    body.transform.rotation = Transform.AngleAxis(body.angularVelocity.magnitude * dt * Mathf.Rad2Deg, body.angularVelocity) * body.transform.rotation;
            }
            var now = new HashSet<long>();
            var events = new List<object[]>();
            var contacts = new List<int[]>();
            var boxes = colliders.Select(c => c.bounds).ToArray();
            var bodies = colliders.Select(c => c.attachedRigidbody).ToArray();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if ((!ra && !rb) || (ra && ra == rb)) continue;
                    Collider a = colliders[i], b = colliders[j];
                    // What hangs under a body moves with it; layers the matrix keeps apart pass through.
                    if (!Overlap(boxes[i], boxes[j], Touch) || ignored.Contains(a.gameObject.layer * 32 + b.gameObject.layer)
                        || a.transform.IsChildOf(b.transform) || b.transform.IsChildOf(a.transform)) continue;
                    // A contact lasts while the two stay within a touch of each other.
                    long key = Key(a, b);
                    bool isNew = !touching.Contains(key);
                    if (!Overlap(boxes[i], boxes[j], 0)) { if (!isNew) now.Add(key); continue; }
                    now.Add(key);
                    if (a.isTrigger || b.isTrigger) { if (isNew) events.Add(new object[] { "OnTriggerEnter", a, b, b, a }); continue; }
                    if (!Moving(ra) && !Moving(rb)) continue;
                    if (isNew)
                    {
                        Vector3 va = ra ? ra.velocity : Vector3.zero, vb = rb ? rb.velocity : Vector3.zero;
                        events.Add(new object[] { "OnCollisionEnter", a, b, Hit(a, b, va - vb), Hit(b, a, vb - va) });
                    }
                    contacts.Add(new[] { i, j, isNew ? 1 : 0 });
                }
            touching = now;
            foreach (var c in contacts) Resolve(bodies[c[0]], bodies[c[1]], boxes[c[0]], boxes[c[1]], c[2] == 1);
            foreach (var e in events)
            {
                Collider a = (Collider)e[1], b = (Collider)e[2];
                if (a.destroyed || b.destroyed) continue;
                Send(a.gameObject, a.attachedRigidbody, (string)e[0], e[3]);
                Send(b.gameObject, b.attachedRigidbody, (string)e[0], e[4]);
            }
        }
        static long Key(Collider a, Collider b)
        {
            long x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x << 32) ^ (uint)y : (y << 32) ^ (uint)x;
        }
        static bool Moving(Rigidbody r) { return r && !r.isKinematic && !r.sleeping; }
        static bool Movable(Rigidbody r) { return r && !r.isKinematic; }

        // One overlapping pair with at least one awake body: a is made the awake one.
        static void Resolve(Rigidbody ra, Rigidbody rb, Bounds ba, Bounds bb, bool isNew)
        {
            if (!Moving(ra)) { var r = ra; ra = rb; rb = r; var t = ba; ba = bb; bb = t; }
            if (!Moving(ra) || ra.destroyed) return;
            // The contact normal is the axis a crossed last on its way in (the least overlap when
            // it is hardly moving), pointing from b to a.
            Vector3 d = ba.center - bb.center, e = ba.extents + bb.extents, v = ra.velocity - (rb ? rb.velocity : Vector3.zero);
            int k = 0, least = 0;
            float since = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float overlap = e[i] - Mathf.Abs(d[i]), closing = d[i] >= 0 ? -v[i] : v[i];
                if (overlap < e[least] - Mathf.Abs(d[least])) least = i;
                if (closing > 0.01f && overlap / closing < since) { since = overlap / closing; k = i; }
            }
            if (since == float.MaxValue) k = least;
            float depth = e[k] - Mathf.Abs(d[k]);
            var n = Vector3.zero;
            n[k] = d[k] >= 0 ? 1 : -1;
            if (!Movable(rb))
            {
                ra.transform.position += n * depth;
                ra.Sleep();
                return;
            }
            Vector3 va = ra.velocity, vb = rb.velocity;
            float vn = Vector3.Dot(va - vb, n);
            if (isNew && vn < -1)
            {
                // A hit: the two move on together, keeping their momentum, except that a resting
                // body takes no push down from what lands on it.
                if (rb.sleeping && n.y > 0.5f) va -= n * vn;
                var common = (va * ra.mass + vb * rb.mass) / (ra.mass + rb.mass);
                ra.velocity = common;
                rb.velocity = common;
                return;
            }
            // Resting contact: no more motion into the other body; a slides along it.
            if (vn < 0) ra.velocity = va - n * vn;
            ra.transform.position += n * depth;
            if (rb.sleeping && n.y > 0.5f && ra.velocity.magnitude < 0.25f) ra.Sleep();
        }
        static Collision Hit(Collider self, Collider other, Vector3 relative)
        {
            Bounds s = self.bounds, o = other.bounds;
            var point = o.ClosestPoint(s.center);
            var n = s.center - point;
            return new Collision
            {
                collider = other,
                relativeVelocity = relative,
                contacts = new[] { new ContactPoint { point = point, normal = n.sqrMagnitude > 0 ? n.normalized : Vector3.up, thisCollider = self, otherCollider = other } }
            };
        }
        static void Send(GameObject go, Rigidbody body, string message, object arg)
        {
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (body && body.gameObject != go) body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, distance, -1); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance) { return Raycast(new Ray(origin, direction), out hit, distance, -1); }
        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, Mathf.Infinity, -1); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { return Raycast(ray, out hit, distance, -1); }
        // The nearest box the ray enters within the distance, on the layers of the mask (never layer 2).
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
        {
            hit = new RaycastHit();
            float best = distance;
            bool found = false;
            foreach (var c in Live())
            {
                if (c.gameObject.layer == 2 || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t;
                Vector3 n;
                if (Slab(ray, c.bounds, out t, out n) && t <= best)
                {
                    best = t;
                    found = true;
                    hit = new RaycastHit { point = ray.origin + ray.direction * t, normal = n, distance = t, collider = c };
                }
            }
            return found;
        }
        static bool Slab(Ray ray, Bounds b, out float hitT, out Vector3 normal)
        {
            // Because tmin starts at 0, a ray whose origin lies inside a box hits it at distance 0
            // with an up normal, unlike Unity, where a raycast does not detect a collider that
            // contains its origin.
            float tmin = 0, tmax = float.MaxValue;
            normal = Vector3.up;
            hitT = 0;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i], lo = b.min[i], hi = b.max[i];
                if (Mathf.Abs(d) < 1e-8f) { if (o < lo || o > hi) return false; continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                var n = Vector3.zero;
                n[i] = d > 0 ? -1 : 1;
                if (t1 > t2) { var x = t1; t1 = t2; t2 = x; }
                if (t1 > tmin) { tmin = t1; normal = n; }
                tmax = Mathf.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            hitT = tmin;
            return true;
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            // The sphere is tested against each collider's axis-aligned bounds, not its true
            // shape, so colliders near a rotated box's corners can be returned that Unity, which
            // tests the actual shape, would leave out.
            return Live().Where(c => (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }
    }

    // State only: what is playing, queued, and for how long.
    public sealed class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        public string playing;
        internal bool woken;
        internal readonly List<string> queue = new List<string>();
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        internal override Component CloneFor(GameObject owner)
        {
            var a = (Animation)base.CloneFor(owner);
            a.woken = false;
            a.states = states.ToDictionary(p => p.Key, p => new AnimationState { name = p.Key, clip = p.Value.clip, speed = p.Value.speed, wrapMode = p.Value.wrapMode });
            return a;
        }
        public bool Play() { return Play(clip ? clip.name : ""); }
        /// <summary>
        /// Always true, even for a name with no clip, since a clipless state is created for it,
        /// unlike Unity, which returns false when the animation cannot be played.
        /// </summary>
        public bool Play(string animation) { playing = animation; this[animation].time = 0; queue.Clear(); return true; }
        /// <summary>
        /// The mode is ignored: only one animation plays at a time here, so either mode stops
        /// whatever else was playing.
        /// </summary>
        public bool Play(string animation, PlayMode mode) { return Play(animation); }
        public void PlayQueued(string animation) { PlayQueued(animation, QueueMode.CompleteOthers); }
        public void PlayQueued(string animation, QueueMode mode) { if (playing == null || mode == QueueMode.PlayNow) Play(animation); else queue.Add(animation); }
        public void Stop() { playing = null; queue.Clear(); }
        public void Stop(string animation) { if (playing == animation) Stop(); }
        public bool IsPlaying(string animation) { return playing == animation; }
        public bool isPlaying { get { return playing != null; } }
        public void AddClip(AnimationClip c, string newName) { this[newName].clip = c; }
        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState { name = name, clip = clip && clip.name == name ? clip : null };
                return s;
            }
        }
        public IEnumerator GetEnumerator() { return states.Values.ToList().GetEnumerator(); }
        internal void Advance(float dt)
        {
            if (playing == null || !enabled) return;
            var s = this[playing];
            float from = s.time;
            s.time += dt * s.speed;
            var mode = s.wrapMode != WrapMode.Default ? s.wrapMode : s.clip ? s.clip.wrapMode : wrapMode;
            // The clip's events passed in [from, time) are sent to the scripts of this object, looping clips each round.
            if (s.clip)
                foreach (var e in s.clip.events.ToArray())
                {
                    bool loops = mode == WrapMode.Loop && s.length > 0;
                    int times = loops ? (int)Math.Ceiling((s.time - e.time) / s.length) - (int)Math.Ceiling((from - e.time) / s.length)
                        : (from <= e.time && e.time < s.time ? 1 : 0);
                    for (; times > 0; times--) e.SendTo(gameObject);
                }
            if (s.time >= s.length && mode != WrapMode.Loop && mode != WrapMode.PingPong && mode != WrapMode.ClampForever)
            {
                playing = null;
                if (queue.Count > 0) { var next = queue[0]; queue.RemoveAt(0); var rest = queue.ToList(); Play(next); queue.AddRange(rest); }
            }
        }
    }
    public sealed class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1, time;
        public WrapMode wrapMode;
        public float length { get { return clip ? clip.length : 1; } }
    }
    public enum WrapMode { Default, Once, Loop, PingPong, ClampForever }
    public enum PlayMode { StopSameLayer, StopAll }
    public enum QueueMode { CompleteOthers, PlayNow }
    public sealed class AnimationClip : Object
    {
        public float length = 1;
        public WrapMode wrapMode;
        internal List<AnimationEvent> events = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent evt) { events.Add(evt); }
    }
    /// <summary>A call the clip makes when its time passes: the function on the object's scripts, with the parameter its argument asks for.</summary>
    public sealed class AnimationEvent
    {
        public string functionName, stringParameter;
        public float time, floatParameter;
        public int intParameter;
        internal void SendTo(GameObject go)
        {
            foreach (var mb in go.GetComponents(typeof(MonoBehaviour)).Cast<MonoBehaviour>())
            {
                var m = mb.Live ? Scene.FindMethod(mb.GetType(), functionName) : null;
                if (m == null) continue;
                var ps = m.GetParameters();
                if (ps.Length == 0) { mb.Message(functionName, null); continue; }
                var type = ps[0].ParameterType;
                mb.Message(functionName, new[] { type == typeof(int) ? intParameter : type == typeof(float) ? floatParameter : type == typeof(string) ? stringParameter : (object)this });
            }
        }
    }

    public sealed class AudioClip : Object
    {
        public float length = 1;
    }
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop, playOnAwake = true, isPlaying;
        internal bool woken;
        internal override Component CloneFor(GameObject owner) { var s = (AudioSource)base.CloneFor(owner); s.woken = false; return s; }
        /// <summary>
        /// isPlaying is never cleared once the clip's length has passed, so a non-looping sound
        /// stays playing until Stop, unlike Unity, where it turns false when the clip ends; no
        /// sound is made.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
    }
    public sealed class AudioListener : Behaviour
    {
        public static float volume = 1;
    }

    public class Texture : Object
    {
        public int width, height;
    }
    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public sealed class RenderTexture : Texture { }
    public sealed class Material : Object
    {
        public Color color = new Color(1, 1, 1, 1);
        public Texture mainTexture;
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material() { }
        /// <summary>
        /// Only name, color and main texture are copied, not the properties set through SetTexture
        /// or SetColor, unlike Unity, which copies every property of the source material.
        /// </summary>
        public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }
        public void SetTexture(string propertyName, Texture texture) { props[propertyName] = texture; if (propertyName == "_MainTex") mainTexture = texture; }
        public void SetColor(string propertyName, Color c) { props[propertyName] = c; if (propertyName == "_Color") color = c; }
    }
    public sealed class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
        public int[] triangles = new int[0];
        public Bounds bounds;
    }
    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Returns the shared mesh itself, unlike Unity, where reading mesh makes and keeps a copy
        /// of the shared mesh for this filter on first access.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material _material;
        public Material sharedMaterial;
        // Each renderer gets its own copy of the shared material the first time it is asked for it.
        public Material material
        {
            // The copy keeps the shared material's name unchanged, unlike Unity, which appends "
            // (Instance)" to the name of the copy it makes.
            get { if (_material == null) _material = sharedMaterial != null ? new Material(sharedMaterial) : new Material(); return _material; }
            set { _material = value; }
        }
        /// <summary>
        /// A unit box scaled by the transform, whatever mesh is attached, unlike Unity, whose
        /// renderer bounds enclose the rendered mesh in world space.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
        internal override Component CloneFor(GameObject owner)
        {
            var r = (Renderer)base.CloneFor(owner);
            if (_material != null) r._material = new Material(_material);
            return r;
        }
    }
    public sealed class MeshRenderer : Renderer
    {
        // A text mesh's renderer grows with its longest line, so text measuring code works.
        public override Bounds bounds
        {
            get
            {
                var tm = GetComponent<TextMesh>();
                if (tm == null) return base.bounds;
                var lines = (tm.text ?? "").Split('\n');
                float w = lines.Max(l => l.Length) * tm.characterSize * 0.1f * tm.fontSize / 10f, h = lines.Length * tm.characterSize * 0.1f * tm.fontSize / 10f;
                return new Bounds(transform.position, Vector3.Scale(transform.lossyScale, new Vector3(w, h, 0)));
            }
        }
    }
    public sealed class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }
    public sealed class LineRenderer : Renderer
    {
        public bool useWorldSpace = true;
        public Vector3[] points = new Vector3[0];
        public float startWidth, endWidth;
        public Color startColor, endColor;
        public void SetVertexCount(int count) { Array.Resize(ref points, count); }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        internal override Component CloneFor(GameObject owner) { var l = (LineRenderer)base.CloneFor(owner); l.points = (Vector3[])points.Clone(); return l; }
    }
    public sealed class TextMesh : Component
    {
        public string text = "";
        public float characterSize = 1;
        public int fontSize = 10;
        public Color color = new Color(1, 1, 1, 1);
    }
    public sealed class ParticleEmitter : Component
    {
        public bool emit = true, enabled = true;
    }
    public sealed class ParticleAnimator : Component
    {
        public Vector3 force;
        public bool autodestruct;
    }
    public sealed class Light : Behaviour
    {
        public int cullingMask = -1;
        public Color color = new Color(1, 1, 1, 1);
        public float intensity = 1;
    }
}
