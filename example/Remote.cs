// The "remote ..." commands: the other clients, acted through the Photon stand-in's server side. Each does what the
// other player's game would do: join and write its name, leave, make a room in the lobby, send an RPC.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class Remote
{
    static readonly Dictionary<string, PhotonPlayer> joined = new Dictionary<string, PhotonPlayer>();

    static Remote()
    {
        Engine.Resetting += joined.Clear;
    }

    public static void Execute(string[] words)
    {
        string usage = "remote join NAME | remote leave NAME | remote room ROOM SCENECODE NAME1 [NAME2] | remote rpc PATH METHOD [ARGS] | remote stream [PLACE=VALUE ...] | remote voice NAME on|off";
        try
        {
            switch (words.FirstOrDefault())
            {
                case "join" when words.Length == 2 && PhotonNetwork.room != null:
                    Join(words[1]);
                    break;
                case "leave" when words.Length == 2 && PhotonNetwork.room != null:
                    Leave(words[1]);
                    break;
                case "room" when words.Length is 4 or 5 && int.TryParse(words[2], out int scene):
                    Room(words[1], scene, words.Skip(3).ToArray());
                    break;
                case "rpc" when words.Length >= 3 && PhotonNetwork.room != null:
                    Rpc(words[1], words[2], words.Skip(3).Select(Parse).ToArray());
                    break;
                case "stream" when words.Skip(1).All(w => w.Split('=').Length == 2 && int.TryParse(w.Split('=')[0], out _)) && PhotonNetwork.room != null:
                    Stream(words.Skip(1).ToDictionary(w => int.Parse(w.Split('=')[0]), w => w.Split('=')[1]));
                    break;
                case "voice" when words.Length == 3 && words[2] is "on" or "off" && PhotonNetwork.room != null:
                    Voice(words[1], words[2] == "on");
                    break;
                default:
                    Host.Output.WriteLine(PhotonNetwork.room == null && words.FirstOrDefault() is "join" or "leave" or "rpc" or "stream" or "voice" ? "remote: not in a room" : usage);
                    break;
            }
        }
        catch (Exception e) when (e is ArgumentException or FormatException)
        {
            Host.Output.WriteLine("remote: " + e.Message);
        }
    }

    // A player joins this client's room: as the second player while there is none, else as a watcher; its game
    // writes its name into the room and, as a player, puts its cube in the scene.
    static void Join(string name)
    {
        bool player = string.IsNullOrEmpty((string)PhotonNetwork.room.CustomProperties[VariableScripts.KEY_PLAYERNAME_2P]);
        PhotonPlayer joiner = PhotonServer.Join(player ? VariableScripts.PLAYER_ATTRIBUTE_PLAYER : VariableScripts.PLAYER_ATTRIBUTE_GALLERY);
        joined[name] = joiner;
        string key = player ? VariableScripts.KEY_PLAYERNAME_2P : VariableScripts.KEY_PLAYERNAME_GALLERY;
        PhotonServer.SetRoomProperties(PhotonNetwork.room.Name, new Hashtable { [key] = name });
        int scene = SceneManager.GetActiveScene().buildIndex;
        if (player && scene >= 1 && scene <= 3)
        {
            Cube(joiner);
        }
    }

    // The player of that name leaves: one that joined, or the first or second player named in the room.
    static void Leave(string name)
    {
        PhotonPlayer leaver = Other(name);
        if (leaver != null)
        {
            joined.Remove(name);
            PhotonServer.Leave(leaver);
        }
    }

    // The player of that name talks or stops: its game puts its voice object (as its DontDestroyManager does with a
    // microphone) and sends the voice object's stream, the player's voice made and on or off.
    static void Voice(string name, bool on)
    {
        PhotonPlayer talker = Other(name);
        if (talker == null)
        {
            return;
        }
        int id = talker.IsMasterClient ? 1 : 2;
        PhotonView view = UnityEngine.Object.FindObjectsOfType<VoiceChatInfomation>().Select(v => v.GetComponent<PhotonView>()).FirstOrDefault(v => v.owner == talker);
        if (view == null)
        {
            view = PhotonServer.Instantiate(talker, "VoiceObject", new Vector3(0f, 0.25f, 0f), Quaternion.identity).GetComponent<PhotonView>();
            view.PlayerId = id;
        }
        PhotonServer.Deserialize(view, talker, id == 1, id == 2, id == 1 && on, id == 2 && on, id);
    }

    // The other player of that name: one that joined, or the first or second player named in the room.
    static PhotonPlayer Other(string name)
    {
        PhotonPlayer[] others = PhotonNetwork.playerList.Where(p => !p.IsLocal).ToArray();
        Hashtable properties = PhotonNetwork.room.CustomProperties;
        PhotonPlayer found = joined.TryGetValue(name, out PhotonPlayer p) && others.Contains(p) ? p
            : name == (string)properties[VariableScripts.KEY_PLAYERNAME_1P] ? others.FirstOrDefault(o => o.IsMasterClient)
            : name == (string)properties[VariableScripts.KEY_PLAYERNAME_2P] ? others.FirstOrDefault(o => !o.IsMasterClient && o.NickName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER)
            : null;
        if (found == null)
        {
            Host.Output.WriteLine("remote: no player " + name);
        }
        return found;
    }

    // An RPC from the other player (the first other one in the room) to the view of the object at PATH.
    static void Rpc(string path, string method, object[] args)
    {
        GameObject target = GameObject.Find(path);
        bool found = target != null && target.GetComponent<PhotonView>() != null && target.GetComponents<MonoBehaviour>()
            .Any(mb => mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(m => m.Name == method && m.IsDefined(typeof(PunRPC), true)));
        if (!found)
        {
            Host.Output.WriteLine("remote: no [PunRPC] " + method + " on " + path);
            return;
        }
        PhotonServer.Rpc(path, method, null, args);
    }

    // A room in the lobby whose first player (the master) has loaded the scene: its properties as the title made
    // them (rooms 04-06 with paint over, limited ink and bumping) and the colours its scene chose. A listed room of
    // that name changes its players.
    static void Room(string room, int scene, string[] names)
    {
        bool rules = string.CompareOrdinal(room, "Room04") >= 0 && string.CompareOrdinal(room, "Room06") <= 0;
        var properties = new Hashtable
        {
            [VariableScripts.KEY_SCENECODE] = scene,
            [VariableScripts.KEY_PLAYERNAME_1P] = names[0],
            [VariableScripts.KEY_PLAYERNAME_2P] = names.Length > 1 ? names[1] : "",
            [VariableScripts.KEY_PLAYERNAME_GALLERY] = "",
            [VariableScripts.KEY_GALLERY_WATCHED] = false,
            [VariableScripts.KEY_REPAINT_ENABLED] = rules,
            [VariableScripts.KEY_INK_LIMITED] = rules,
            [VariableScripts.KEY_PLAYER_COLLISION] = rules,
            [VariableScripts.PLAYER_INK_COLOR_R_1P] = 0f,
            [VariableScripts.PLAYER_INK_COLOR_G_1P] = 0.435f,
            [VariableScripts.PLAYER_INK_COLOR_B_1P] = 0.525f,
            [VariableScripts.PLAYER_INK_COLOR_NAME_1P] = "AquaMarine",
            [VariableScripts.PLAYER_INK_COLOR_R_2P] = 0.851f,
            [VariableScripts.PLAYER_INK_COLOR_G_2P] = 0.224f,
            [VariableScripts.PLAYER_INK_COLOR_B_2P] = 0.306f,
            [VariableScripts.PLAYER_INK_COLOR_NAME_2P] = "Cherry",
            [VariableScripts.PLAYER_IMAGE_STATE_1P] = new int[2],
            [VariableScripts.PLAYER_IMAGE_STATE_2P] = new int[2],
            [VariableScripts.PLAYER_TYPE_STATE_1P] = 0,
            [VariableScripts.PLAYER_TYPE_STATE_2P] = 0
        };
        string[] players = names.Select(_ => VariableScripts.PLAYER_ATTRIBUTE_PLAYER).ToArray();
        if (PhotonServer.Rooms.Any(r => r.Name == room && r != PhotonNetwork.room))
        {
            PhotonServer.SetRoomProperties(room, new Hashtable { [VariableScripts.KEY_PLAYERNAME_1P] = names[0], [VariableScripts.KEY_PLAYERNAME_2P] = properties[VariableScripts.KEY_PLAYERNAME_2P] });
            PhotonServer.SetRoomPlayers(room, players);
            return;
        }
        PhotonServer.CreateRoom(room, properties, players);
        SceneManager.sceneLoaded -= SceneLoaded;
        SceneManager.sceneLoaded += SceneLoaded;
    }

    // Entering a play scene of a room, this client is sent the cubes the players already in it put there and the
    // master's first stream of the match, with the master's colours.
    static void SceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.buildIndex < 1 || scene.buildIndex > 3 || PhotonNetwork.room == null)
        {
            return;
        }
        foreach (PhotonPlayer player in PhotonNetwork.playerList.Where(p => !p.IsLocal && p.NickName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER))
        {
            Cube(player);
        }
        if (!PhotonNetwork.isMasterClient)
        {
            Hashtable properties = PhotonNetwork.room.CustomProperties;
            Stream(new Dictionary<int, string>
            {
                [14] = Convert.ToString(properties[VariableScripts.PLAYER_INK_COLOR_R_1P], CultureInfo.InvariantCulture),
                [15] = Convert.ToString(properties[VariableScripts.PLAYER_INK_COLOR_G_1P], CultureInfo.InvariantCulture),
                [16] = Convert.ToString(properties[VariableScripts.PLAYER_INK_COLOR_B_1P], CultureInfo.InvariantCulture)
            });
        }
    }

    // The master's game sends the stream of ScriptsObject to this client: what its behaviours write here (the
    // game's values, as fresh as this client's own), with the typed values put in at their places (from 0, in the
    // order VariableScripts writes them; an int[] as "3,1").
    static void Stream(Dictionary<int, string> typed)
    {
        PhotonView view = GameObject.Find("ScriptsObject")?.GetComponent<PhotonView>();
        if (view == null || PhotonNetwork.isMasterClient)
        {
            Host.Output.WriteLine("remote: no master's stream to this client");
            return;
        }
        object[] stream = PhotonServer.Serialize(view);
        foreach (var (place, value) in typed)
        {
            if (place < 0 || place >= stream.Length)
            {
                throw new ArgumentException("the stream has " + stream.Length + " values");
            }
            stream[place] = stream[place] is int[] ? value.Split(',').Select(int.Parse).ToArray()
                : Convert.ChangeType(value, stream[place].GetType(), CultureInfo.InvariantCulture);
        }
        PhotonServer.Deserialize(view, PhotonNetwork.masterClient, stream);
    }

    // The other player's cube as its own DontDestroyManager puts it: first player's at the right, second's at the left.
    static void Cube(PhotonPlayer owner)
    {
        GameObject cube = PhotonServer.Instantiate(owner, "PlayerCube", new Vector3(0f, 0.25f, 0f), Quaternion.identity);
        cube.GetComponent<PhotonView>().PlayerId = owner.IsMasterClient ? 1 : 2;
        cube.GetComponent<PlayerOperation>().PlayerCamera = Camera.main;
        cube.GetComponent<PlayerStatus>().SceneLoaded();
    }

    static object Parse(string word)
    {
        if (int.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
        {
            return i;
        }
        if (float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
        {
            return f;
        }
        return bool.TryParse(word, out bool b) ? b : word;
    }
}
