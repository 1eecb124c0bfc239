// Stand-in for Photon PUN classic's PhotonNetwork: one local client of the in-memory server in PhotonServer.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class PhotonNetwork
{
    static readonly List<Action> pending = new List<Action>();
    static readonly List<GameObject> instantiated = new List<GameObject>();
    static PhotonHandler handler;
    static bool leaving;
    static int lastViewId;

    static PhotonNetwork()
    {
        Engine.Resetting += Reset;
        Reset();
    }

    public static bool connected { get; private set; }
    public static bool insideLobby { get; private set; }
    public static bool isMessageQueueRunning { get; set; }
    public static PhotonPlayer player { get; private set; }
    public static Room room { get; private set; }
    public static PhotonPlayer masterClient => room?.master;
    public static bool isMasterClient => room != null && room.master == player;
    public static PhotonPlayer[] playerList => room == null ? new PhotonPlayer[0] : room.players.ToArray();
    public static int countOfPlayers => connected ? 1 + PhotonServer.Rooms.Sum(r => r.players.Count(p => !p.IsLocal)) : 0;

    public static string playerName
    {
        get => player.NickName;
        set => player.NickName = value;
    }

    static void Reset()
    {
        pending.Clear();
        instantiated.Clear();
        handler = null;
        leaving = false;
        lastViewId = 0;
        connected = false;
        insideLobby = false;
        isMessageQueueRunning = true;
        player = new PhotonPlayer(true, -1, "");
        room = null;
    }

    // Connects and joins the lobby at once.
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connected)
        {
            return false;
        }
        if (PhotonServer.Unreachable)
        {
            // The failure comes with a later frame, as PUN's does.
            Post(() => Engine.Broadcast("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect));
            return true;
        }
        // Unlike PUN, which connects over later frames, this stub is connected and in the lobby by
        // the time the call returns.
        connected = true;
        JoinLobby();
        return true;
    }

    public static RoomInfo[] GetRoomList() =>
        insideLobby ? PhotonServer.Rooms.Where(r => r.IsVisible && r.PlayerCount > 0).Select(r => r.LobbyInfo()).ToArray() : new RoomInfo[0];

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!insideLobby)
        {
            return false;
        }
        if (PhotonServer.Rooms.Any(r => r.Name == roomName))
        {
            Engine.Broadcast("OnPhotonCreateRoomFailed", (object)new object[] { (short)32766, "A game with the specified id already exist." });
            return true;
        }
        // Here creating or joining a room finishes inside the call, with its callbacks sent before
        // it returns. PUN sends the request to the server and calls back in later frames.
        var created = new Room(roomName, roomOptions ?? new RoomOptions());
        PhotonServer.Rooms.Add(created);
        Enter(created);
        Engine.Broadcast("OnCreatedRoom");
        Engine.Broadcast("OnJoinedRoom");
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (!insideLobby)
        {
            return false;
        }
        Room found = PhotonServer.Rooms.FirstOrDefault(r => r.Name == roomName);
        object[] failure = found == null ? new object[] { (short)32758, "Game does not exist" }
            : !found.IsOpen ? new object[] { (short)32764, "Game closed" }
            : found.MaxPlayers > 0 && found.PlayerCount >= found.MaxPlayers ? new object[] { (short)32765, "Game full" }
            : null;
        if (failure != null)
        {
            Engine.Broadcast("OnPhotonJoinRoomFailed", (object)failure);
            return true;
        }
        Enter(found);
        Engine.Broadcast("OnJoinedRoom");
        return true;
    }

    // OnLeftRoom comes with the next frame (the room stays until then), the lobby one frame later.
    public static bool LeaveRoom(bool becomeInactive = true)
    {
        // becomeInactive is ignored in this stub.
        if (room == null || leaving)
        {
            return false;
        }
        leaving = true;
        Room left = room;
        Post(() =>
        {
            if (room == left)
            {
                LeftRoom();
                Post(() =>
                {
                    if (connected && room == null)
                    {
                        JoinLobby();
                    }
                });
            }
        });
        return true;
    }

    public static void Disconnect()
    {
        if (!connected)
        {
            return;
        }
        if (room != null)
        {
            LeftRoom();
        }
        connected = false;
        insideLobby = false;
        Engine.Broadcast("OnDisconnectedFromPhoton");
    }

    // Hands the master role to the given player of the room.
    public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
    {
        if (room == null || !room.players.Contains(masterClientPlayer))
        {
            return false;
        }
        if (room.master != masterClientPlayer)
        {
            room.master = masterClientPlayer;
            Engine.Broadcast("OnMasterClientSwitched", masterClientPlayer);
        }
        return true;
    }

    /// <summary>
    /// The group argument is ignored in this stub.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group) =>
        room == null ? null : Spawn(prefabName, position, rotation, player);

    internal static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, PhotonPlayer owner)
    {
        var template = (GameObject)Resources.Load(prefabName);
        // The views of the template carry the new ids into the clone, so they are set before its Awake.
        PhotonView[] views = template.GetComponentsInChildren<PhotonView>();
        var saved = views.Select(v => (v.viewID, v.ownerId)).ToArray();
        foreach (PhotonView v in views)
        {
            v.viewID = owner.ID * 1000 + ++lastViewId;
            v.ownerId = owner.ID;
        }
        GameObject go = Object.Instantiate(template, position, rotation);
        for (int i = 0; i < views.Length; i++)
        {
            (views[i].viewID, views[i].ownerId) = saved[i];
        }
        instantiated.Add(go);
        var info = new PhotonMessageInfo(owner, go.GetComponent<PhotonView>());
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            Engine.Invoke(mb, "OnPhotonInstantiate", info);
        }
        return go;
    }

    // Removes a networked object here (and, on the real server, for the others too).
    public static void Destroy(GameObject targetGo)
    {
        // This stub destroys any object it is given. PUN refuses unless this client owns the
        // object or is the master client.
        instantiated.Remove(targetGo);
        Object.Destroy(targetGo);
    }

    internal static void DestroyObjectsOf(PhotonPlayer owner)
    {
        foreach (GameObject go in instantiated.Where(g => g && (owner == null || g.GetComponent<PhotonView>().ownerId == owner.ID)).ToList())
        {
            Object.Destroy(go);
            instantiated.Remove(go);
        }
    }

    internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
    {
        if (room == null)
        {
            return;
        }
        bool here = target != PhotonTargets.Others && target != PhotonTargets.OthersBuffered
            && (target != PhotonTargets.MasterClient || isMasterClient);
        if (!here || target != PhotonTargets.MasterClient)
        {
            PhotonServer.SentRpcs.Add(new PhotonServer.SentRpc(view, methodName, target, parameters));
        }
        if (here)
        {
            Execute(view, methodName, player, parameters);
        }
    }

    // Runs the [PunRPC] method on every behaviour of the view's object that has it.
    internal static void Execute(PhotonView view, string methodName, PhotonPlayer sender, object[] parameters)
    {
        if (!view)
        {
            return;
        }
        foreach (MonoBehaviour mb in view.GetComponents<MonoBehaviour>())
        {
            MethodInfo method = FindRpc(mb.GetType(), methodName);
            if (method == null)
            {
                continue;
            }
            ParameterInfo[] ps = method.GetParameters();
            bool wantsInfo = ps.Length > 0 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo);
            Engine.Invoke(mb, methodName, wantsInfo ? parameters.Append(new PhotonMessageInfo(sender, view)).ToArray() : parameters);
        }
    }

    static MethodInfo FindRpc(Type type, string name)
    {
        for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
        {
            MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .FirstOrDefault(x => x.Name == name && x.IsDefined(typeof(PunRPC), false));
            if (m != null)
            {
                return m;
            }
        }
        return null;
    }

    // Something from the server: at once while the message queue runs and nothing waits before it, else in a later frame.
    internal static void Deliver(Action action)
    {
        if (isMessageQueueRunning && pending.Count == 0)
        {
            action();
        }
        else
        {
            Post(action);
        }
    }

    static void Post(Action action)
    {
        pending.Add(action);
        if (!handler)
        {
            var go = new GameObject("PhotonMono");
            Object.DontDestroyOnLoad(go);
            handler = go.AddComponent<PhotonHandler>();
        }
    }

    // Runs what waited before this frame, while the message queue runs.
    internal static void Dispatch()
    {
        for (int n = pending.Count; n > 0 && pending.Count > 0 && isMessageQueueRunning; n--)
        {
            Action next = pending[0];
            pending.RemoveAt(0);
            next();
        }
    }

    static void JoinLobby()
    {
        insideLobby = true;
        Engine.Broadcast("OnJoinedLobby");
        Engine.Broadcast("OnReceivedRoomListUpdate");
    }

    static void Enter(Room target)
    {
        insideLobby = false;
        target.Add(player);
        room = target;
    }

    static void LeftRoom()
    {
        room.Remove(player);
        if (room.PlayerCount == 0)
        {
            PhotonServer.Rooms.Remove(room);
        }
        room = null;
        leaving = false;
        player.ID = -1;
        DestroyObjectsOf(null);
        Engine.Broadcast("OnLeftRoom");
    }
}

// Stand-in for PUN's hidden "PhotonMono" object: it hands the waiting server messages over each frame.
internal class PhotonHandler : MonoBehaviour
{
    void Update()
    {
        PhotonNetwork.Dispatch();
    }
}
