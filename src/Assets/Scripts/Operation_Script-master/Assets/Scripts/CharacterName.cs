/*
 * Sets the name label on a player cube. Online, the client that owns the view writes its own name
 * into the room's custom properties under a first- or second-player key and labels the cube as its
 * own, while OnPhotonSerializeView streams both names so other clients can label cubes they don't
 * own by player id. Offline, the solo player id picks the local name or a CPU label. Start then
 * asks the current scene's manager to refresh, and a disconnect handler moves the second player's
 * name into the first slot.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using Photon;

public class CharacterName : Photon.MonoBehaviour
{
    [SerializeField]
    private TMP_Text playerNameText;

    [SerializeField]
    private PhotonView m_PhotonView;

    private string[] playerNameIndex;
    private string playerName_First;
    private string playerName_Second; 
    private bool thisCliantMaster;

    private int colorType_int;
    private int debug_PlayerID_int;

    // Start is called before the first frame update
    void Start()
    {

        {
            playerNameIndex = new string[] { "Dog", "Cat", "Lion", "Mouse", "Elephant", "Rabbit", "Penguin", "Panda", "Giraffe", "Hamster" };
            if (PhotonNetwork.connected)        //マルチか否か
            {
                //Photonで繋がってる時だけ呼ばれる

                if (PhotonNetwork.isMasterClient) //マルチの先にいるの
                {
                    if (m_PhotonView.isMine)    //this(アタッチされているオブジェクト)のオブジェクトが誰のものか
                    {
                        playerName_First = VariableScripts.MyName;
                        Debug.Log("(if) my Name ? : " + VariableScripts.MyName);

                        //全体に送る
                        {
                            // Reads the whole room table and writes it back with one key changed,
                            // so a name already stored under the other key stays in what is sent.
                            ExitGames.Client.Photon.Hashtable ht = PhotonNetwork.room.CustomProperties;

                            ht[VariableScripts.KEY_PLAYERNAME_1P] = playerName_First;

                            PhotonNetwork.room.SetCustomProperties(ht);
                        }
                        playerNameText.text = "- You -\n" + playerName_First;
                    }
                }
                else if (!PhotonNetwork.isMasterClient)
                {
                    //マルチプレイで2人目
                    if (m_PhotonView.isMine)    //this(アタッチされているオブジェクト)のオブジェクトが誰のものか
                    {
                        playerName_Second = VariableScripts.MyName;

                        //全体に送る
                        {
                            ExitGames.Client.Photon.Hashtable ht = PhotonNetwork.room.CustomProperties;

                            ht[VariableScripts.KEY_PLAYERNAME_2P] = playerName_Second;

                            PhotonNetwork.room.SetCustomProperties(ht);
                        }
                        playerNameText.text = "- You -\n" + playerName_Second;

                    }

                }

                // Remembered so the disconnect handler knows whether this client was the second
                // player when the other one left.
                thisCliantMaster = PhotonNetwork.isMasterClient;
                debug_PlayerID_int = m_PhotonView.PlayerId;
            }
            else
            {
                //一人、もしくはトレーニングで動いているとき(先にトレーニングモードに移行)
                switch (GetComponent<Solo_PlayerStatus>().PlayerID)
                {
                    case 1:
                        playerNameText.text = "- " + VariableScripts.MyName + " -";
                        break;
                    case 2:
                        playerNameText.text = "- CPU -";
                        break;
                    default:
                        break;
                }
            }
        }

        // Build indices 1 to 4 each have their own manager on ScriptsObject, and this runs after
        // the label is set above; other indices skip the refresh.
        switch (SceneManager.GetActiveScene().buildIndex)
        {
            case 1:
                GameObject.Find("ScriptsObject").GetComponent<MainBattleSceneManager>().PlayerName_Update();
                break;
            case 2:
                GameObject.Find("ScriptsObject").GetComponent<TraceLineManager>().PlayerName_Update();
                break;
            case 3:
                GameObject.Find("ScriptsObject").GetComponent<PaintShapeManager>().PlayerName_Update();
                break;
            case 4:
                GameObject.Find("ScriptsObject").GetComponent<Solo_PaintTheAreaManager>().PlayerName_Update();
                break;
            default:
                break;
        }
    }

    // Update is called once per frame
    void LateUpdate()
    {

    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Both names are written and read in the same order; changing one side alone would put the
        // values into the wrong fields.
        if (stream.isWriting)
        {
            stream.SendNext(playerName_First);
            stream.SendNext(playerName_Second);
        }
        else
        {
            playerName_First = (string)stream.ReceiveNext();
            playerName_Second = (string)stream.ReceiveNext();
        }

        // Only cubes owned by another client are relabeled here, by player id 1 or 2 and without
        // the You prefix; the owner keeps the label Start gave it.
        switch (m_PhotonView.PlayerId)
        {
            case 1:
                if (!m_PhotonView.isMine)
                {
                    playerNameText.text = playerName_First;
                }
                break;
            case 2:
                if (!m_PhotonView.isMine)
                {
                    playerNameText.text = playerName_Second;

                }
                break;
            default:
                break;
        }
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {

        // If a client named as a player leaves while this client was second, this view takes
        // player id 1 and the first-slot name, so later serialize calls label it as the first
        // player.
        if (player.NickName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER)
        {
            //このプレイヤーさんが抜けたとき
            if (!thisCliantMaster)
            {
                m_PhotonView.PlayerId = 1;


                playerName_First = playerName_Second;


                thisCliantMaster = true;
            }
        }
    }


}
