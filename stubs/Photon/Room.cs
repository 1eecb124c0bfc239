// Stand-in for Photon PUN classic's rooms, players and options: RoomInfo, Room, RoomOptions, TypedLobby, PhotonPlayer, DisconnectCause and ExitGames' Hashtable.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => TryGetValue(key, out object value) ? value : null;
            set => base[key] = value;
        }
    }
}

/// <summary>
/// Only two of PUN's disconnect causes are defined here.
/// </summary>
public enum DisconnectCause
{
    ExceptionOnConnect,
    DisconnectByServerTimeout
}

public class TypedLobby
{
}

public class RoomOptions
{
    public bool IsVisible = true;
    public bool IsOpen = true;
    public byte MaxPlayers;
    public Hashtable CustomRoomProperties;
    public string[] CustomRoomPropertiesForLobby;
}

public class PhotonPlayer
{
    internal Room room;

    internal PhotonPlayer(bool isLocal, int id, string nickName)
    {
        IsLocal = isLocal;
        ID = id;
        NickName = nickName;
    }

    public int ID { get; internal set; }
    public string NickName { get; set; }
    public bool IsLocal { get; }
    public bool IsMasterClient => room != null && room.master == this;
}

// A room as the lobby lists it: a copy with the properties that are shown in the lobby.
public class RoomInfo
{
    int count;

    internal RoomInfo(string name, int playerCount)
    {
        Name = name;
        count = playerCount;
    }

    public string Name { get; }
    public virtual int PlayerCount => count;
    public byte MaxPlayers { get; set; }
    public bool IsOpen { get; set; } = true;
    public bool IsVisible { get; set; } = true;
    public Hashtable CustomProperties { get; } = new Hashtable();
}

// The room itself; the server stand-in and the client that is in it share this one record.
public class Room : RoomInfo
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal PhotonPlayer master;
    internal int lastActor;
    internal string[] lobbyKeys;

    internal Room(string name, RoomOptions options) : base(name, 0)
    {
        MaxPlayers = options.MaxPlayers;
        IsOpen = options.IsOpen;
        IsVisible = options.IsVisible;
        lobbyKeys = options.CustomRoomPropertiesForLobby;
        Merge(options.CustomRoomProperties);
    }

    public override int PlayerCount => players.Count;

    /// <summary>
    /// expectedValues and webForward are ignored here; in PUN, expectedValues makes the server
    /// apply the change only when the room's current values match them.
    /// </summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        if (propertiesToSet == null)
        {
            return;
        }
        Merge(propertiesToSet);
        Engine.Broadcast("OnPhotonCustomRoomPropertiesChanged", propertiesToSet);
    }

    internal void Merge(Hashtable properties)
    {
        if (properties != null && !ReferenceEquals(properties, CustomProperties))
        {
            foreach (KeyValuePair<object, object> pair in properties)
            {
                CustomProperties[pair.Key] = pair.Value;
            }
        }
        foreach (object key in CustomProperties.Where(pair => pair.Value == null).Select(pair => pair.Key).ToList())
        {
            CustomProperties.Remove(key);
        }
    }

    internal PhotonPlayer Add(PhotonPlayer player)
    {
        if (player.ID <= 0)
        {
            player.ID = ++lastActor;
        }
        player.room = this;
        players.Add(player);
        master ??= player;
        return player;
    }

    // Takes the player out; the next one becomes master if the master left. Returns the new master or null.
    internal PhotonPlayer Remove(PhotonPlayer player)
    {
        players.Remove(player);
        player.room = null;
        if (master != player)
        {
            return null;
        }
        master = players.FirstOrDefault();
        return master;
    }

    internal RoomInfo LobbyInfo()
    {
        var info = new RoomInfo(Name, PlayerCount) { MaxPlayers = MaxPlayers, IsOpen = IsOpen, IsVisible = IsVisible };
        // With no lobby keys set, every custom property is copied into the listing, whereas PUN
        // lists only the keys named in CustomRoomPropertiesForLobby.
        foreach (object key in lobbyKeys ?? CustomProperties.Keys.ToArray())
        {
            if (CustomProperties.ContainsKey(key))
            {
                info.CustomProperties[key] = CustomProperties[key];
            }
        }
        return info;
    }
}
