// Plain stand-in for the game engine's network (UnityEngine.Network), one process, no transport:
// InitializeServer makes this side the server, Connect makes it a client of one server. An RPC to
// All (and to Server on the server) runs the named method on every script of the view's object at
// once; what goes to the other peer is only kept in Network.sent for the host and tests to read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Method)] public sealed class RPC : Attribute { }

    public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }
    public enum NetworkPeerType { Disconnected, Server, Client, Connecting }
    public enum NetworkConnectionError { NoError, InvalidGUID = -1, AlreadyConnectedToAnotherServer = -2 }
    public enum NetworkDisconnection { LostConnection, Disconnected }

    public struct NetworkPlayer
    {
        internal int index;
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

        public static NetworkView Find(NetworkViewID id) { NetworkView v; return Network.views.TryGetValue(id.id, out v) && v ? v : null; }

        internal override Component CloneFor(GameObject owner) { var v = (NetworkView)base.CloneFor(owner); v._viewID = new NetworkViewID(); return v; }

        public void RPC(string name, RPCMode mode, params object[] args)
        {
            bool local = mode == RPCMode.All || mode == RPCMode.AllBuffered || (mode == RPCMode.Server && Network.isServer);
            bool remote = Network.peerType != NetworkPeerType.Disconnected && !(mode == RPCMode.Server && Network.isServer);
            if (remote) Network.sent.Add(name + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a == null ? "null" : a.ToString())) + ") to " + mode);
            if (local) foreach (var c in gameObject.components.OfType<MonoBehaviour>().ToArray()) c.Message(name, args, true);
        }
        public void RPC(string name, NetworkPlayer target, params object[] args)
        {
            if (target.index == Network.player.index) RPC(name, RPCMode.All, args);
            else Network.sent.Add(name + " to player " + target);
        }
    }

    public static class Network
    {
        internal static readonly Dictionary<int, NetworkView> views = new Dictionary<int, NetworkView>();
        static int lastViewID;
        internal static int listenPort;
        // Everything this side sent to the other peer: RPCs, instantiations and destroys.
        public static readonly List<string> sent = new List<string>();
        public static NetworkPeerType peerType;
        public static NetworkPlayer player;
        public static NetworkPlayer[] connections = new NetworkPlayer[0];
        public static string connectedTo;

        public static bool isServer { get { return peerType == NetworkPeerType.Server; } }
        public static bool isClient { get { return peerType == NetworkPeerType.Client; } }

        internal static void Reset()
        {
            views.Clear();
            sent.Clear();
            lastViewID = 0;
            peerType = NetworkPeerType.Disconnected;
            player = new NetworkPlayer();
            connections = new NetworkPlayer[0];
            connectedTo = null;
        }

        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            if (peerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
            peerType = NetworkPeerType.Server;
            player = new NetworkPlayer { index = 0 };
            Network.listenPort = listenPort;
            Broadcast("OnServerInitialized", null);
            return NetworkConnectionError.NoError;
        }
        public static NetworkConnectionError Connect(string IP, int remotePort) { return Join(IP + ":" + remotePort); }
        public static NetworkConnectionError Connect(string GUID)
        {
            if (string.IsNullOrEmpty(GUID)) return NetworkConnectionError.InvalidGUID;
            return Join(GUID);
        }
        static NetworkConnectionError Join(string to)
        {
            if (peerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
            peerType = NetworkPeerType.Client;
            player = new NetworkPlayer { index = 1 };
            connections = new[] { new NetworkPlayer { index = 0 } };
            connectedTo = to;
            Broadcast("OnConnectedToServer", null);
            return NetworkConnectionError.NoError;
        }
        public static void Disconnect() { Disconnect(200); }
        public static void Disconnect(int timeout)
        {
            if (peerType == NetworkPeerType.Disconnected) return;
            var was = peerType;
            peerType = NetworkPeerType.Disconnected;
            connections = new NetworkPlayer[0];
            connectedTo = null;
            if (was == NetworkPeerType.Server) Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
            else Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
        }

        // The host's side of the other peer: a player joins this server, or leaves it.
        public static void PeerJoins()
        {
            var p = new NetworkPlayer { index = connections.Length + 1 };
            connections = connections.Concat(new[] { p }).ToArray();
            Broadcast("OnPlayerConnected", p);
        }
        public static void PeerLeaves()
        {
            if (connections.Length == 0) return;
            var p = connections[connections.Length - 1];
            connections = connections.Take(connections.Length - 1).ToArray();
            if (isServer) Broadcast("OnPlayerDisconnected", p);
            else { peerType = NetworkPeerType.Disconnected; Broadcast("OnDisconnectedFromServer", NetworkDisconnection.LostConnection); }
        }

        public static NetworkViewID AllocateViewID() { return new NetworkViewID { id = ++lastViewID }; }

        public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
        {
            var copy = Object.Instantiate(prefab, position, rotation);
            var go = copy is Component ? ((Component)copy).gameObject : (GameObject)copy;
            foreach (var v in go.GetComponentsInChildren<NetworkView>()) v.viewID = AllocateViewID();
            if (peerType != NetworkPeerType.Disconnected) sent.Add("Instantiate " + prefab.name + " group " + group);
            return copy;
        }
        public static void Destroy(GameObject go)
        {
            if (!go) return;
            if (peerType != NetworkPeerType.Disconnected) sent.Add("Destroy " + go.name);
            Object.Destroy(go);
        }
        public static void Destroy(NetworkViewID id) { var v = NetworkView.Find(id); if (v) Destroy(v.gameObject); }
        public static void RemoveRPCs(NetworkPlayer p) { }
        public static void DestroyPlayerObjects(NetworkPlayer p) { }

        static void Broadcast(string message, object arg)
        {
            foreach (var mb in Scene.behaviours.ToArray()) if (mb.Live) mb.Message(message, arg == null ? null : new[] { arg });
        }
    }
}
