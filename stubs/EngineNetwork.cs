// Plain stand-in for the game engine's network (UnityEngine.Network) over TCP on this machine:
// InitializeServer listens on the port, Connect(ip, port) joins it. RPCs with their arguments,
// Network.Instantiate, Network.Destroy, the connection events and the state of a view that observes
// a transform (position, rotation) or a rigidbody (also its velocities) reach the other copy and
// run there; each copy takes in what arrived at the start of each frame step. Network.sent and
// Network.received record what went out and came in. No NAT facilitator or master server: connecting by GUID fails as a failed connection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace UnityEngine
{
    /// <summary>
    /// Network traffic here runs as length-prefixed binary messages on TCP sockets, one per peer,
    /// and every networked view is kept in one table keyed by its number. Receive, at the start of
    /// a frame step, accepts new clients, reads the bytes that have arrived, unpacks only complete
    /// messages in order and passes each to Handle. SendStates, at the end of the step, sends every
    /// owned observed view whose position, rotation or velocity changed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)] public sealed class RPC : Attribute { }

    public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }
    public enum NetworkPeerType { Disconnected, Server, Client, Connecting }
    public enum NetworkConnectionError { NoError, InvalidGUID = -1, AlreadyConnectedToAnotherServer = -2, CreateSocketOrThreadFailure = -3, ConnectionFailed = 15 }
    public enum NetworkDisconnection { LostConnection, Disconnected }

    public struct NetworkPlayer
    {
        internal int index;
        /// <summary>
        /// Every player in this stub reports the loopback address and a guid built from its number,
        /// while the engine gives each player's real address and GUID.
        /// </summary>
        public string ipAddress { get { return "127.0.0.1"; } }
        public int port { get { return index == 0 ? Network.listenPort : 0; } }
        public string guid { get { return "guid" + index; } }
        public override string ToString() { return index.ToString(); }
    }

    [Serializable]
    public struct NetworkViewID
    {
        internal int id;
        public static NetworkViewID unassigned { get { return new NetworkViewID(); } }
        public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a.id == b.id; }
        public static bool operator !=(NetworkViewID a, NetworkViewID b) { return a.id != b.id; }
        public override bool Equals(object o) { return o is NetworkViewID && ((NetworkViewID)o).id == id; }
        public override int GetHashCode() { return id; }
        public override string ToString() { return "ViewID " + id; }
    }

    public sealed class NetworkView : Behaviour
    {
        NetworkViewID _viewID;
        public NetworkViewID viewID { get { if (_viewID.id == 0 && !gameObject.isPrefab) viewID = Network.AllocateViewID(); return _viewID; } set { Network.views.Remove(_viewID.id); _viewID = value; if (value.id != 0) Network.views[value.id] = this; } }
        public Component observed;
        // The player whose copy sends the observed state: the server for the scene's views, the
        // instantiating player for views made by Network.Instantiate.
        internal int owner;
        internal Vector3 sentPosition, sentVelocity;
        internal Quaternion sentRotation;

        public static NetworkView Find(NetworkViewID id) { NetworkView v; return Network.views.TryGetValue(id.id, out v) && v ? v : null; }

        internal override Component CloneFor(GameObject owner) { var v = (NetworkView)base.CloneFor(owner); v._viewID = new NetworkViewID(); return v; }

        public void RPC(string name, RPCMode mode, params object[] args)
        {
            bool local = mode == RPCMode.All || mode == RPCMode.AllBuffered || (mode == RPCMode.Server && Network.isServer);
            bool remote = Network.peerType != NetworkPeerType.Disconnected && !(mode == RPCMode.Server && Network.isServer);
            if (remote)
            {
                Network.sent.Add(Network.Describe(name, args) + " to " + mode);
                // Buffered modes are sent like the plain ones and nothing is kept for players who
                // join later, unlike the engine, which stores buffered RPCs and sends them to new
                // connections. The server here also never relays a client's RPC to the other
                // clients, which the engine does for Others and All.
                foreach (var p in Network.peers.ToArray()) Network.SendRPC(p, viewID, name, args);
            }
            if (local) Run(name, args);
        }
        public void RPC(string name, NetworkPlayer target, params object[] args)
        {
            if (target.index == Network.player.index) { Run(name, args); return; }
            Network.sent.Add(Network.Describe(name, args) + " to player " + target);
            foreach (var p in Network.peers.Where(p => p.index == target.index).ToArray()) Network.SendRPC(p, viewID, name, args);
        }
        internal void Run(string name, object[] args)
        {
            foreach (var c in gameObject.components.OfType<MonoBehaviour>().ToArray()) c.Message(name, args, true);
        }
    }

    public static class Network
    {
        internal static readonly Dictionary<int, NetworkView> views = new Dictionary<int, NetworkView>();
        // Root prefabs by name, so an instantiation from the other copy finds the same prefab.
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static int lastViewID;
        internal static int listenPort;
        // Everything this side sent to the other peer, and everything it took in from it: RPCs,
        // instantiations, destroys and connections (not the observed states).
        public static readonly List<string> sent = new List<string>();
        public static readonly List<string> received = new List<string>();
        public static NetworkPeerType peerType;
        public static NetworkPlayer player;
        public static NetworkPlayer[] connections = new NetworkPlayer[0];
        public static string connectedTo;

        internal sealed class Peer
        {
            internal TcpClient client;
            internal int index;
            internal readonly List<byte> inbox = new List<byte>();
        }
        internal static readonly List<Peer> peers = new List<Peer>();
        static TcpListener listener;

        const byte Welcome = 1, Call = 2, Spawn = 3, Remove = 4, State = 5;

        public static bool isServer { get { return peerType == NetworkPeerType.Server; } }
        public static bool isClient { get { return peerType == NetworkPeerType.Client; } }

        internal static void Reset()
        {
            Close();
            views.Clear();
            prefabs.Clear();
            sent.Clear();
            received.Clear();
            lastViewID = 0;
            player = new NetworkPlayer();
        }

        static void Close()
        {
            foreach (var p in peers) p.client.Close();
            peers.Clear();
            if (listener != null) listener.Stop();
            listener = null;
            peerType = NetworkPeerType.Disconnected;
            connections = new NetworkPlayer[0];
            connectedTo = null;
        }

        /// <summary>
        /// The connections limit and useNat are ignored in this stub, so any number of clients may
        /// join, whereas the engine refuses players beyond the limit.
        /// </summary>
        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            if (peerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
            try { listener = new TcpListener(IPAddress.Loopback, listenPort); listener.Start(); }
            catch (SocketException e) { listener = null; EngineHost.Print("error: cannot listen on port " + listenPort + ": " + e.Message); return NetworkConnectionError.CreateSocketOrThreadFailure; }
            peerType = NetworkPeerType.Server;
            player = new NetworkPlayer { index = 0 };
            Network.listenPort = listenPort;
            Broadcast("OnServerInitialized", null);
            return NetworkConnectionError.NoError;
        }
        public static NetworkConnectionError Connect(string IP, int remotePort)
        {
            if (peerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
            var client = new TcpClient { NoDelay = true };
            try { client.Connect(IP, remotePort); }
            catch (SocketException e) { client.Close(); return Failed(IP + ":" + remotePort + ": " + e.Message); }
            peers.Add(new Peer { client = client, index = 0 });
            peerType = NetworkPeerType.Connecting;
            connectedTo = IP + ":" + remotePort;
            return NetworkConnectionError.NoError;
        }
        public static NetworkConnectionError Connect(string GUID)
        {
            if (string.IsNullOrEmpty(GUID)) return NetworkConnectionError.InvalidGUID;
            return Failed(GUID + ": connecting by GUID needs the NAT facilitator, which the stand-in has not");
        }
        // The engine reports a failed connection to every script through OnFailedToConnect.
        static NetworkConnectionError Failed(string why)
        {
            EngineHost.Print("failed to connect to " + why);
            Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
            return NetworkConnectionError.NoError;
        }
        public static void Disconnect() { Disconnect(200); }
        /// <summary>
        /// The timeout is ignored here, and the sockets close at once.
        /// </summary>
        public static void Disconnect(int timeout)
        {
            if (peerType == NetworkPeerType.Disconnected) return;
            Close();
            Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
        }

        // Server views are numbered 1, 2, ... in the order the scene made them, so both copies of
        // the same scene agree; views allocated later come from the allocating side's own range.
        internal static void NumberSceneViews()
        {
            int n = 0;
            foreach (var v in Scene.objects.Where(g => !g.isPrefab).SelectMany(g => g.components).OfType<NetworkView>())
                v.viewID = new NetworkViewID { id = ++n };
        }
        public static NetworkViewID AllocateViewID() { return new NetworkViewID { id = (isServer || peerType == NetworkPeerType.Disconnected ? 1000000 : 2000000) + ++lastViewID }; }

        public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
        {
            var copy = Object.Instantiate(prefab, position, rotation);
            var go = copy is Component ? ((Component)copy).gameObject : (GameObject)copy;
            var made = go.GetComponentsInChildren<NetworkView>();
            foreach (var v in made) { v.viewID = AllocateViewID(); v.owner = player.index; }
            if (peerType != NetworkPeerType.Disconnected)
            {
                sent.Add("Instantiate " + prefab.name + " group " + group);
                foreach (var p in peers.ToArray())
                    Send(p, w => { w.Write(Spawn); w.Write(prefab.name); w.Write(made.Length); foreach (var v in made) w.Write(v.viewID.id); Write(w, position); Write(w, rotation); w.Write(group); });
            }
            return copy;
        }
        public static void Destroy(GameObject go)
        {
            if (!go) return;
            var view = go.GetComponent<NetworkView>();
            if (peerType != NetworkPeerType.Disconnected)
            {
                sent.Add("Destroy " + go.name);
                if (view) foreach (var p in peers.ToArray()) Send(p, w => { w.Write(Remove); w.Write(view.viewID.id); });
            }
            Gone(go);
        }
        // A destroyed view sends and takes no more state, though its object lasts to the end of the frame.
        static void Gone(GameObject go)
        {
            foreach (var v in go.GetComponentsInChildren<NetworkView>()) views.Remove(v.viewID.id);
            Object.Destroy(go);
        }
        public static void Destroy(NetworkViewID id) { var v = NetworkView.Find(id); if (v) Destroy(v.gameObject); }
        /// <summary>
        /// Both do nothing in this stub. The engine removes the player's buffered RPCs and destroys
        /// the objects that player made with Network.Instantiate.
        /// </summary>
        public static void RemoveRPCs(NetworkPlayer p) { }
        public static void DestroyPlayerObjects(NetworkPlayer p) { }

        static void Broadcast(string message, object arg)
        {
            foreach (var mb in Scene.behaviours.ToArray()) if (mb.Live) mb.Message(message, arg == null ? null : new[] { arg });
        }

        internal static string Describe(string name, object[] args)
        {
            return name + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a == null ? "null" : a.ToString())) + ")";
        }

        // Each message goes as its length and then its bytes.
        static void Send(Peer p, Action<BinaryWriter> write)
        {
            var body = new MemoryStream();
            write(new BinaryWriter(body));
            var frame = BitConverter.GetBytes((int)body.Length).Concat(body.ToArray()).ToArray();
            try { p.client.GetStream().Write(frame, 0, frame.Length); }
            catch (Exception e) when (e is IOException || e is InvalidOperationException) { }
        }

        internal static void SendRPC(Peer p, NetworkViewID id, string name, object[] args)
        {
            args = args ?? new object[0];
            Send(p, w => { w.Write(Call); w.Write(id.id); w.Write(name); w.Write(args.Length); foreach (var a in args) WriteValue(w, a); });
        }

        static void Write(BinaryWriter w, Vector3 v) { w.Write(v.x); w.Write(v.y); w.Write(v.z); }
        static void Write(BinaryWriter w, Quaternion q) { w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); }
        static Vector3 ReadVector3(BinaryReader r) { return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle()); }
        static Quaternion ReadQuaternion(BinaryReader r) { return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle()); }

        // The argument types an RPC carries, each after a type byte.
        static void WriteValue(BinaryWriter w, object value)
        {
            if (value is int) { w.Write((byte)1); w.Write((int)value); }
            else if (value is float) { w.Write((byte)2); w.Write((float)value); }
            else if (value is bool) { w.Write((byte)3); w.Write((bool)value); }
            else if (value is string) { w.Write((byte)4); w.Write((string)value); }
            else if (value is Vector3) { w.Write((byte)5); Write(w, (Vector3)value); }
            else if (value is Quaternion) { w.Write((byte)6); Write(w, (Quaternion)value); }
            else if (value is NetworkViewID) { w.Write((byte)7); w.Write(((NetworkViewID)value).id); }
            else if (value is NetworkPlayer) { w.Write((byte)8); w.Write(((NetworkPlayer)value).index); }
            else throw new ArgumentException("an RPC cannot carry " + (value == null ? "null" : value.GetType().Name));
        }
        static object ReadValue(BinaryReader r)
        {
            switch (r.ReadByte())
            {
                case 1: return r.ReadInt32();
                case 2: return r.ReadSingle();
                case 3: return r.ReadBoolean();
                case 4: return r.ReadString();
                case 5: return ReadVector3(r);
                case 6: return ReadQuaternion(r);
                case 7: return new NetworkViewID { id = r.ReadInt32() };
                default: return new NetworkPlayer { index = r.ReadInt32() };
            }
        }

        // Start of a frame step: new players, what arrived from each peer in order, closed peers.
        internal static void Receive()
        {
            while (listener != null && listener.Pending())
            {
                var p = new Peer { client = listener.AcceptTcpClient(), index = connections.Length + 1 };
                p.client.NoDelay = true;
                peers.Add(p);
                var np = new NetworkPlayer { index = p.index };
                connections = connections.Concat(new[] { np }).ToArray();
                Send(p, w => { w.Write(Welcome); w.Write(p.index); });
                received.Add("player " + np + " connected");
                Broadcast("OnPlayerConnected", np);
            }
            foreach (var p in peers.ToArray())
            {
                if (!peers.Contains(p)) continue;
                bool closed = false;
                try
                {
                    var buffer = new byte[8192];
                    while (p.client.Available > 0) { int n = p.client.GetStream().Read(buffer, 0, buffer.Length); p.inbox.AddRange(buffer.Take(n)); }
                    closed = p.client.Client.Poll(0, SelectMode.SelectRead) && p.client.Available == 0;
                }
                catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException) { closed = true; }
                while (p.inbox.Count >= 4 && peers.Contains(p))
                {
                    int length = BitConverter.ToInt32(p.inbox.GetRange(0, 4).ToArray(), 0);
                    if (p.inbox.Count < 4 + length) break;
                    var body = p.inbox.GetRange(4, length).ToArray();
                    p.inbox.RemoveRange(0, 4 + length);
                    Handle(p, new BinaryReader(new MemoryStream(body)));
                }
                if (closed && peers.Contains(p)) Lost(p);
            }
        }

        static void Lost(Peer p)
        {
            p.client.Close();
            peers.Remove(p);
            var np = new NetworkPlayer { index = p.index };
            connections = connections.Where(c => c.index != p.index).ToArray();
            received.Add("player " + np + " disconnected");
            if (isServer) Broadcast("OnPlayerDisconnected", np);
            else { Close(); Broadcast("OnDisconnectedFromServer", NetworkDisconnection.LostConnection); }
        }

        static void Handle(Peer p, BinaryReader r)
        {
            byte kind = r.ReadByte();
            if (kind == Welcome)
            {
                peerType = NetworkPeerType.Client;
                player = new NetworkPlayer { index = r.ReadInt32() };
                connections = new[] { new NetworkPlayer { index = 0 } };
                received.Add("connected to server as player " + player);
                Broadcast("OnConnectedToServer", null);
            }
            else if (kind == Call)
            {
                var id = new NetworkViewID { id = r.ReadInt32() };
                string name = r.ReadString();
                var args = new object[r.ReadInt32()];
                for (int i = 0; i < args.Length; i++) args[i] = ReadValue(r);
                received.Add(Describe(name, args) + " from player " + p.index);
                var view = NetworkView.Find(id);
                if (view) view.Run(name, args);
                else EngineHost.Print("warning: RPC " + name + " for " + id + ", which does not exist here");
            }
            else if (kind == Spawn)
            {
                string name = r.ReadString();
                var ids = new int[r.ReadInt32()];
                for (int i = 0; i < ids.Length; i++) ids[i] = r.ReadInt32();
                var position = ReadVector3(r);
                var rotation = ReadQuaternion(r);
                int group = r.ReadInt32();
                received.Add("Instantiate " + name + " group " + group + " from player " + p.index);
                GameObject prefab;
                if (!prefabs.TryGetValue(name, out prefab)) { EngineHost.Print("warning: no prefab " + name + " to instantiate"); return; }
                var made = ((GameObject)Object.Instantiate(prefab, position, rotation)).GetComponentsInChildren<NetworkView>();
                for (int i = 0; i < made.Length && i < ids.Length; i++) { made[i].viewID = new NetworkViewID { id = ids[i] }; made[i].owner = p.index; }
            }
            else if (kind == Remove)
            {
                var view = NetworkView.Find(new NetworkViewID { id = r.ReadInt32() });
                received.Add("Destroy " + (view ? view.gameObject.name : "(gone)") + " from player " + p.index);
                if (view) Gone(view.gameObject);
            }
            else if (kind == State)
            {
                var view = NetworkView.Find(new NetworkViewID { id = r.ReadInt32() });
                var position = ReadVector3(r);
                var rotation = ReadQuaternion(r);
                Vector3 velocity = ReadVector3(r), spin = ReadVector3(r);
                if (!view || !view.observed) return;
                view.observed.transform.position = position;
                view.observed.transform.rotation = rotation;
                var body = view.observed as Rigidbody;
                if (body) { body.velocity = velocity; body.angularVelocity = spin; }
            }
        }

        // End of a frame step: the owner sends each observed transform or body that moved, turned
        // or changed speed.
        internal static void SendStates()
        {
            // State goes out at every frame step in which it changed, not at the engine's send
            // rate. An observed script gets no OnSerializeNetworkView call, as it would in the
            // engine, and only its transform is sent.
            if (peers.Count == 0 || peerType == NetworkPeerType.Connecting) return;
            foreach (var v in views.Values.ToArray())
            {
                if (!v || !v.observed || v.owner != player.index) continue;
                var t = v.observed.transform;
                var body = v.observed as Rigidbody;
                Vector3 velocity = body ? body.velocity : Vector3.zero, spin = body ? body.angularVelocity : Vector3.zero;
                if (t.position == v.sentPosition && t.rotation == v.sentRotation && velocity == v.sentVelocity) continue;
                v.sentPosition = t.position;
                v.sentRotation = t.rotation;
                v.sentVelocity = velocity;
                foreach (var p in peers.ToArray()) Send(p, w => { w.Write(State); w.Write(v.viewID.id); Write(w, t.position); Write(w, t.rotation); Write(w, velocity); Write(w, spin); });
            }
        }
    }
}
