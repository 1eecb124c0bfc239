// Tests of issue 7: the online "Trace Line" (scene 2) and "Paint the Shape" (scene 3) matches, the local client
// playing the first player (or watching) and the other player acting through the Photon stand-in.
using System.Linq;
using UnityEngine;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class ModeTests : GameTest
{
    PhotonPlayer second;
    GameObject secondCube;

    // Multi, then the mode button of a fresh room, as the title wires it: the room is made and the mode's scene loads.
    void MakeRoom(int mode)
    {
        Run("click Canvas/MultiButton");
        Builder.Set(Object.FindObjectOfType<TitleManager>(), "roomName", "Room02");
        Host.Find("Canvas/ModeBtn" + mode).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Run("wait 0.1");
    }

    // The second player comes in with its cube and name, then what its game sends: Ready, cubes set, settings OK.
    void SecondJoinsAndReady()
    {
        second = PhotonServer.Join("Player");
        PhotonServer.SetRoomProperties("Room02", new Hashtable { [VariableScripts.KEY_PLAYERNAME_2P] = "Bob" });
        secondCube = PhotonServer.Instantiate(second, "PlayerCube", new Vector3(0f, 0.25f, 0f), Quaternion.identity);
        secondCube.GetComponent<PhotonView>().PlayerId = 2;
        Run("wait 0.5", "click StandByCanvas/ReadyBtn");
        Rpc("RPC_StandByOK_S_bool");
        Run("wait 0.2");
        Rpc("RPC_SecondPlayerSetPos");
        Run("wait 2.5");
    }

    void Rpc(string method, params object[] args)
    {
        PhotonServer.Rpc("ScriptsObject", method, second, args);
    }

    [Fact]
    public void Draft()
    {
        System.IO.File.AppendAllText("/tmp/mode.log", "\n" + "KEY=" + VariableScripts.KEY_SCENECODE + " " + VariableScripts.KEY_PLAYERNAME_1P);
        MakeRoom(2);
        Assert.Contains("scene 2 loaded", Log.ToString());
        SecondJoinsAndReady();
        Run("click OptionCanvas/OKBtn");
        Rpc("RPC_SetPlayer_StatesSecond", true);
        Run("wait 1");
        System.IO.File.AppendAllText("/tmp/mode.log", "\n" + Show("Canvas/ModeText"));
        Run("wait 8");
        System.IO.File.AppendAllText("/tmp/mode.log", "\n" + Show("Canvas/CountdownText"));
        System.IO.File.AppendAllText("/tmp/mode.log", "\n" + string.Join("\n", Engine.Errors.Select(e => e.ToString())));
        System.IO.File.AppendAllText("/tmp/mode.log", "\n" + Log.ToString());
    }
}
