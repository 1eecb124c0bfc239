/*
 * Persists across scenes and spawns players after each scene load. Networked scenes (any build
 * index but 0 and 4) resume the Photon message queue, count the clients named as players, and
 * either demote this client to a gallery viewer when there are more than two or instantiate a
 * networked cube, plus a voice object when a microphone exists. Build index 4 spawns two local
 * cubes instead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DontDestroyManager : Photon.MonoBehaviour
{
    [SerializeField]
    GameObject playerCube_obj;

    int debug;
    // Start is called before the first frame update
    void Start()
    {
        DontDestroyOnLoad(gameObject);
        // sceneLoaded fires before Start for the scene already open, so only scenes loaded after
        // this point reach OnSceneLoaded.
        SceneManager.sceneLoaded += OnSceneLoaded;

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        VariableScripts.ActiveSceneNum = scene.buildIndex;

        if (scene.buildIndex != 0 && scene.buildIndex != 4)
        {
            PhotonNetwork.isMessageQueueRunning = true;
            VariableScripts.ScratchFlag = true;

            //たまにデータが二人来てしまったバグ時の対処です
            int plNum_int = 0;
            // The count includes this client: 1 when it is alone, 2 with one other player, and
            // that number becomes the new cube's PlayerId.
            foreach (var item in PhotonNetwork.playerList)
            {
                if (item.NickName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER)
                {
                    plNum_int++;
                }

            }

            if (plNum_int > 2)
            {
                PhotonNetwork.playerName = VariableScripts.PLAYER_ATTRIBUTE_GALLERY;
                PhotonNetwork.LeaveRoom(true);
            }
            else
            {

                //いつものルートです
                if (!VariableScripts.ImGarrely_bool)
                {
                    GameObject playerCube = PhotonNetwork.Instantiate("PlayerCube", new Vector3(0, 0.25f, 0), Quaternion.identity, 0);
                    playerCube.gameObject.GetComponent<PhotonView>().PlayerId = plNum_int;
                    Debug.Log("プレイヤー数 : " + plNum_int);
                    playerCube.gameObject.GetComponent<PlayerOperation>().PlayerCamera = Camera.main.GetComponent<Camera>();

                    playerCube.GetComponent<PlayerStatus>().SceneLoaded();

                    // The voice object and VoiceChatBtn get the same id as the cube, pairing them
                    // with that player.
                    if (Microphone.devices.Length >= 1)
                    {
                        PhotonNetwork.Instantiate("VoiceObject", new Vector3(0, 0.25f, 0), Quaternion.identity, 0).GetComponent<PhotonView>().PlayerId = plNum_int;

                        //プレイヤーにボイスチャットボタンを押されたことを横流ししています
                        GameObject.Find("ScriptsObject").GetComponent<VoiceChatBtn>().PlayerID = plNum_int;
                    }
                }
            }
        }
        else if (scene.buildIndex == 4)
        {
            for (int plNum = 1; plNum <= 2; plNum++)
            {
                // x = 18 - 12 * plNum gives x 6 for player 1 and x -6 for player 2.
                GameObject QueenCube = Instantiate(playerCube_obj, new Vector3(18 - (12 * plNum), 0.25f, 0.489f), Quaternion.identity);
                QueenCube.gameObject.GetComponent<Solo_PlayerStatus>().PlayerID = plNum;
                QueenCube.gameObject.GetComponent<Solo_PlayerOperation>().PlayerCamera = Camera.main.GetComponent<Camera>();

                VariableScripts.ScratchFlag = true;

                if (plNum == 1) QueenCube.gameObject.GetComponent<Solo_PlayerStatus>().ImPlayer = true;
            }
        }
    }

    void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        Debug.Log("Player? : " + PhotonNetwork.playerList.Length);

        Debug.Log("何が書かれているのか... :  " + info.photonView);
    }

    private void OnApplicationQuit()
    {


    }
}
