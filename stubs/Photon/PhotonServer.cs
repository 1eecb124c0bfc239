// Stand-in for the Photon server and the other clients (host side): the rooms it keeps, the RPCs this client sent to
// others, and what the other players do, delivered to this client as PUN would deliver it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class PhotonServer
{
    public sealed class SentRpc
    {
        public SentRpc(PhotonView view, string method, PhotonTargets target, object[] args)
        {
            View = view;
            Method = method;
            Target = target;
            Args = args;
        }

        public PhotonView View { get; }
        public string Method { get; }
        public PhotonTargets Target { get; }
        public object[] Args { get; }
    }

    public static readonly List<Room> Rooms = new List<Room>();
    public static readonly List<SentRpc> SentRpcs = new List<SentRpc>();

    // While true, ConnectUsingSettings fails (OnFailedToConnectToPhoton).
    public static bool Unreachable;

    static PhotonServer()
    {
        Engine.Resetting += () =>
        {
            Rooms.Clear();
            SentRpcs.Clear();
            Unreachable = false;
        };
    }

    // A room in the lobby with these properties and players of these nicknames; the first one is its master. Room
    // names are unique: a second room of one name is refused.
    public static Room CreateRoom(string name, Hashtable properties, params string[] nickNames)
    {
        if (Rooms.Any(r => r.Name == name))
        {
            throw new ArgumentException("a room named " + name + " is there already");
        }
        var created = new Room(name, new RoomOptions { CustomRoomProperties = properties });
        foreach (string nickName in nickNames)
        {
            // Every player made here gets actor number 0, whereas Photon gives each player in a
            // room its own number from 1.
            created.Add(new PhotonPlayer(false, 0, nickName));
        }
        Rooms.Add(created);
        PhotonNetwork.Deliver(() =>
        {
            if (PhotonNetwork.insideLobby)
            {
                Engine.Broadcast("OnReceivedRoomListUpdate");
            }
        });
        return created;
    }

    // Another client changes the properties of a room.
    public static void SetRoomProperties(string roomName, Hashtable changed)
    {
        Room target = Rooms.First(r => r.Name == roomName);
        PhotonNetwork.Deliver(() =>
        {
            target.Merge(changed);
            if (PhotonNetwork.room == target)
            {
                Engine.Broadcast("OnPhotonCustomRoomPropertiesChanged", changed);
            }
            else if (PhotonNetwork.insideLobby)
            {
                Engine.Broadcast("OnReceivedRoomListUpdate");
            }
        });
    }

    // The players of a room that this client is not in become these: the ones there stay, more join or the last leave.
    public static void SetRoomPlayers(string roomName, params string[] nickNames)
    {
        Room target = Rooms.First(r => r.Name == roomName);
        PhotonNetwork.Deliver(() =>
        {
            while (target.PlayerCount > nickNames.Length)
            {
                target.Remove(target.players.Last());
            }
            while (target.PlayerCount < nickNames.Length)
            {
                target.Add(new PhotonPlayer(false, 0, nickNames[target.PlayerCount]));
            }
            if (PhotonNetwork.insideLobby)
            {
                Engine.Broadcast("OnReceivedRoomListUpdate");
            }
        });
    }

    // A player of this nickname joins the room this client is in.
    public static PhotonPlayer Join(string nickName)
    {
        Room target = PhotonNetwork.room;
        var joined = new PhotonPlayer(false, ++target.lastActor, nickName);
        PhotonNetwork.Deliver(() =>
        {
            if (PhotonNetwork.room == target)
            {
                target.Add(joined);
                Engine.Broadcast("OnPhotonPlayerConnected", joined);
            }
        });
        return joined;
    }

    // The player leaves its room; when it was the master, the next player becomes master first.
    public static void Leave(PhotonPlayer player)
    {
        Room target = player.room;
        PhotonNetwork.Deliver(() =>
        {
            bool here = PhotonNetwork.room == target;
            if (target.master == player && target.PlayerCount > 1)
            {
                // The new master is the first remaining player in list order, whereas PUN picks
                // the player with the lowest actor number.
                target.master = target.players.First(p => p != player);
                if (here)
                {
                    Engine.Broadcast("OnMasterClientSwitched", target.master);
                }
            }
            target.Remove(player);
            if (target.PlayerCount == 0)
            {
                Rooms.Remove(target);
            }
            if (here)
            {
                PhotonNetwork.DestroyObjectsOf(player);
                Engine.Broadcast("OnPhotonPlayerDisconnected", player);
            }
            else if (PhotonNetwork.insideLobby)
            {
                Engine.Broadcast("OnReceivedRoomListUpdate");
            }
        });
    }

    // The same, to the view of the object at this GameObject.Find path (looked up when it is delivered).
    public static void Rpc(string path, string method, PhotonPlayer sender, params object[] args)
    {
        Room target = PhotonNetwork.room;
        sender ??= Remote(null);
        PhotonNetwork.Deliver(() =>
        {
            if (PhotonNetwork.room == target)
            {
                PhotonNetwork.Execute(GameObject.Find(path)?.GetComponent<PhotonView>(), method, sender, args);
            }
        });
    }

    // Another player's PhotonNetwork.Instantiate, as this client sees it.
    public static GameObject Instantiate(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation) =>
        PhotonNetwork.Spawn(prefabName, position, rotation, owner);

    // What the view's behaviours write in OnPhotonSerializeView on this client.
    public static object[] Serialize(PhotonView view)
    {
        var stream = new PhotonStream(true, null);
        Exchange(view, stream, PhotonNetwork.player);
        return stream.ToArray();
    }

    // The view's behaviours read these values in OnPhotonSerializeView, as sent by the player (null: the first other one).
    public static void Deserialize(PhotonView view, PhotonPlayer sender, params object[] values)
    {
        Room target = PhotonNetwork.room;
        sender ??= Remote(null);
        PhotonNetwork.Deliver(() =>
        {
            if (PhotonNetwork.room == target && view)
            {
                Exchange(view, new PhotonStream(false, values), sender);
            }
        });
    }

    // The connection is lost: OnConnectionFail, then as Disconnect.
    public static void DropConnection()
    {
        if (PhotonNetwork.connected)
        {
            Engine.Broadcast("OnConnectionFail", DisconnectCause.DisconnectByServerTimeout);
            PhotonNetwork.Disconnect();
        }
    }

    static void Exchange(PhotonView view, PhotonStream stream, PhotonPlayer sender)
    {
        var info = new PhotonMessageInfo(sender, view);
        foreach (MonoBehaviour mb in view.GetComponents<MonoBehaviour>())
        {
            Engine.Invoke(mb, "OnPhotonSerializeView", stream, info);
        }
    }

    static PhotonPlayer Remote(string nickName) =>
        PhotonNetwork.room.players.First(p => !p.IsLocal && (nickName == null || p.NickName == nickName));
}
