/*
 * Runs the match screen of a two-player online game over Photon, on both player clients and
 * gallery clients. Update watches static flags in VariableScripts. When both sides have stood by,
 * it switches once to the playing BGM and, on player clients, calls GetPlayerCube to learn which
 * side this client controls. During play it flashes a damage image whenever that side's counter
 * changes. Button handlers set the master's side directly and send the second player's changes to
 * the master by RPC. After a retry the master raises galleryResetFlag_bool, which
 * OnPhotonSerializeView carries to other clients; gallery clients then run ResetGalleryStates and
 * clear the master's flag by RPC.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon;
using UnityEngine.EventSystems;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class PaintShapeManager : MonoBehaviour
{
    /// <summary>
    /// Names longer than this are cut to their first 10 characters in PlayerName_Update.
    /// </summary>
    private const int MAXDISPLAYNAME = 10;//ルーム名の最大表示文字数

    //テキスト等
    [SerializeField] private TMP_Text waitingText;
    [SerializeField] private TMP_Text mineText_1P;
    [SerializeField] private TMP_Text mineText_2P;
    [SerializeField] private TMP_Text colorName_1P;
    [SerializeField] private TMP_Text colorName_2P;

    //ボタン関連
    [SerializeField] private GameObject titleBtn;
    [SerializeField] private GameObject exitBtn;
    [SerializeField] private GameObject retryBtn;

    //音源
    [SerializeField] private AudioClip waitingBGM;
    [SerializeField] private AudioClip playingBGM;

    //リトライ画像
    [SerializeField] private Image RetryImage_F;
    [SerializeField] private Image RetryImage_S;

    [SerializeField] private Image damageImage;
    [SerializeField] private PhotonView variableScript_photonView;

    //設定メニュー出現処理
    [SerializeField] private GameObject optionsObject;

    [SerializeField] private GameObject settingOKText;
    [SerializeField] private GameObject settingOKBackground;

    /// <summary>
    /// Last seen value of this side's counter; Update compares it with OtherCounter_1P or
    /// OtherCounter_2P and starts a flash when they differ. It is zeroed every frame while the game
    /// is finished and again on retry.
    /// </summary>
    private int otherCount;//相手がインクをかけた回数

    [SerializeField] private PhotonView m_photonView;

    /// <summary>
    /// Guards the stand-by transition in Update so the BGM switch and GetPlayerCube run once; it is
    /// cleared on retry and when a player leaves, so the next stand-by runs them again.
    /// </summary>
    private bool waitingTextUpdate; //待機画面のテキストが切り替わったか
    private bool damageEffectPlaying;
    /// <summary>
    /// Cached from PhotonNetwork.isMasterClient at Start and set true when this client takes over
    /// as master in OnPhotonPlayerDisconnected.
    /// </summary>
    private bool isMaster;//RoomコントロールフラグON
    private Color offColor;
    private Color onColor;

    private TimeManager_NotPaintTheAreaMode timeManager_TraceLine;
    private VariableScripts variableScripts;
    private SliderManager sliderManager;
    private AudioSource selectSE;
    private AudioSource damageSE;
    private AudioSource BGM;
    /// <summary>
    /// Holds 1 or 2, taken from the PhotonView PlayerId of this client's own cube. It stays 0 on
    /// gallery clients and until GetPlayerCube runs, and 0 matches no damage-effect case.
    /// </summary>
    private int myPlayerNum;
 

    /// <summary>
    /// Set by the master on retry and sent to other clients in OnPhotonSerializeView; a gallery
    /// client that sees it true resets its state.
    /// </summary>
    private bool galleryResetFlag_bool;//ギャラリー用リセット
    private List<PlayerStatus> PlayerStatus;//ステータス

    private EventSystem eventSystem;

    /// <summary>
    /// Set only by ClickedExitBtn, so OnDisconnectedFromPhoton quits the app after a chosen exit
    /// but not after other disconnects.
    /// </summary>
    private bool yourselfDisconnected_bool;

    [SerializeField] TMP_Text BrushSize_1P_txt;
    [SerializeField] TMP_Text BrushSize_2P_txt;

    // Start is called before the first frame update
    void Start()
    {
        waitingTextUpdate = false;
        damageEffectPlaying = false;
        yourselfDisconnected_bool = false;
        isMaster = PhotonNetwork.isMasterClient;
        offColor = new Color(0.3f, 0.3f, 0.3f);
        onColor = new Color(1f, 1f, 1f);
        timeManager_TraceLine = GetComponent<TimeManager_NotPaintTheAreaMode>();
        variableScripts = GetComponent<VariableScripts>();
        sliderManager = GetComponent<SliderManager>();
        selectSE = GameObject.Find("SoundObjects/SEObject").GetComponent<AudioSource>();
        damageSE = GameObject.Find("SoundObjects/DamageSEObject").GetComponent<AudioSource>();
        BGM = GameObject.Find("SoundObjects/BGMObject").GetComponent<AudioSource>();
        eventSystem = FindObjectOfType<EventSystem>();

        //プレイヤー生存確認(ギャラリーモードのみ)
        int exit = 0;
        // Counts clients whose nickname marks them as a player rather than a gallery client; a
        // count of two means both players are already here, so the waiting message is cleared.
        foreach (PhotonPlayer photonPlayer in PhotonNetwork.playerList)
        {
            if (photonPlayer.NickName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER)
            {
                exit++;
            }
        }
        //すでに二人ともいたら確認へ
        if (exit == 2)
        {
            waitingText.text = "";
        }
        
        otherCount = 0;
        this.colorName_1P.text = "";
        this.colorName_2P.text = "";
        myPlayerNum = 0;
        
        //ぶち込み
        if(PhotonNetwork.playerName == VariableScripts.PLAYER_ATTRIBUTE_GALLERY 
            && VariableScripts.StandByOK_bool_1P && VariableScripts.StandByOK_bool_2P)
        {
            // A gallery client that joins while both sides are already stood by starts straight on
            // the playing BGM.
            BGM.clip = playingBGM;
            BGM.Play();
        }
    }

    public void GetPlayerCube()
    {
        // Rebuilds the list from scratch on every call, so repeated calls do not duplicate
        // entries; only root objects named PlayerCube(Clone) are collected.
        PlayerStatus = new List<PlayerStatus>();
        //シーンの取得
        Scene scene = SceneManager.GetSceneByBuildIndex(
           /*指定したいシーンがBuildSetting上に記録された番号*/
           SceneManager.GetActiveScene().buildIndex
           );
        foreach (GameObject playerPrefabObj in scene.GetRootGameObjects())
        {
            if (playerPrefabObj.name == "PlayerCube(Clone)")
            {
                PlayerStatus.Add(playerPrefabObj.GetComponent<PlayerStatus>());
                // Only the cube owned by this client, and only on a player client, sets
                // myPlayerNum; PlayerIds other than 1 and 2 leave it unchanged.
                if (playerPrefabObj.GetComponent<PhotonView>().isMine && PhotonNetwork.playerName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER)
                {

                    switch (playerPrefabObj.GetComponent<PhotonView>().PlayerId)
                    {
                        case 1:
                            myPlayerNum = playerPrefabObj.GetComponent<PhotonView>().PlayerId;
                            break;
                        case 2:
                            myPlayerNum = playerPrefabObj.GetComponent<PhotonView>().PlayerId;
                            break;
                        default:
                            break;
                    }
                }
            }

        }
    }

    private void Update()
    {
        //Tキーまたは、Exitキーでタイトルに戻る
        if(Input.GetKeyDown(KeyCode.T) || Input.GetKeyDown(KeyCode.Escape))
        {
            selectSE.Play();
            ClickedTitleBtn();
        }
            // Runs once per stand-by, because waitingTextUpdate stops it repeating each frame
            // until a retry or a departing player clears the guard.
            if(VariableScripts.StandByOK_bool_1P && VariableScripts.StandByOK_bool_2P && !waitingTextUpdate)
        {
            VariableScripts.MaxPlayerCompleted = true;
            waitingText.text = "";
            waitingTextUpdate = true;

            BGM.clip = playingBGM;
            BGM.Play();

            //二人目入ってきたら相手プレイヤーのシーンID判定取る(RPCだとなんかうまくいかなかったので)
            if (PhotonNetwork.playerName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER)
            {
                // Player cubes are looked up only now, once both sides are in, so both cubes can
                // be found; gallery clients gather them in ResetGalleryStates instead.
                GetPlayerCube();
            }
        }

        
        // While the game is finished, the retry images are refreshed every frame and the counter
        // copy is held at zero.
        if(VariableScripts.GameFinish)
        {
            RetryImageUpdate();

            otherCount = 0;
        }

        //一人プレイのときの相手インク時用の効果
        if (VariableScripts.GameStart)
        {
            // Example: on 1P with otherCount 2, OtherCounter_1P becoming 3 sets otherCount to 3
            // and starts the flash. Further changes during the roughly 1.5 second effect update
            // otherCount but start no new flash.
            switch (myPlayerNum)
            {
                case 1:
                    if (otherCount != VariableScripts.OtherCounter_1P)
                    {
                        otherCount = VariableScripts.OtherCounter_1P;
                        if (damageEffectPlaying == false)
                        {
                            damageImage.color = new Color(1f, 1f, 1f, 1f);
                            damageSE.Play();
                            damageEffectPlaying = true;
                            StartCoroutine("Delay");
                        }
                    }
                    break;
                case 2:
                    if (otherCount != VariableScripts.OtherCounter_2P)
                    {
                        otherCount = VariableScripts.OtherCounter_2P;
                        if (damageEffectPlaying == false)
                        {
                            damageImage.color = new Color(1f, 1f, 1f, 1f);
                            damageSE.Play();
                            damageEffectPlaying = true;
                            StartCoroutine("Delay");
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        // Fills the colour names once; while the shared names are still empty, this check passes
        // again and retries every frame.
        if(colorName_1P.text == "")
        {
            colorName_1P.text = VariableScripts.PlayerColorName_1P;
            colorName_2P.text = VariableScripts.PlayerColorName_2P;
        }

        // Gallery clients only; ResetGalleryStates clears the local flag and asks the master to
        // clear its own copy, which is the one sent to other clients.
        if(galleryResetFlag_bool 
            && PhotonNetwork.playerName == VariableScripts.PLAYER_ATTRIBUTE_GALLERY)
        {
            ResetGalleryStates();
        }

        // N1 gives one decimal place, so a size of 1.5 shows as x 1.5.
        BrushSize_1P_txt.text = "x " + VariableScripts.BrushSize_1P.ToString("N1");
        BrushSize_2P_txt.text = "x " + VariableScripts.BrushSize_2P.ToString("N1");
    }

    /// <summary>
    /// The damage flash stays at full opacity for 0.5 seconds, then alpha drops by the frame time
    /// each frame and fades out over about 1 second. damageEffectPlaying is cleared only at the
    /// end, so Update starts no overlapping flash.
    /// </summary>
    private IEnumerator Delay()
    {
        float alpha = 1f;
        yield return new WaitForSeconds(0.5f);
        do
        {
            alpha -= Time.deltaTime;
            damageImage.color = new Color(1f,1f,1f,alpha);

            yield return null;
        } while (alpha > 0);
        damageEffectPlaying = false;
    }

    /// <summary>
    /// タイトルに戻る
    /// </summary>
    public void ClickedTitleBtn()
    {
        selectSE.Play();
        SceneManager.LoadScene(0);
        PhotonNetwork.LeaveRoom(true);
    }

    /// <summary>
    /// 退出ボタン
    /// </summary>
    public void ClickedExitBtn()
    {
        selectSE.Play();
        yourselfDisconnected_bool = true;
        // Turns off UI input so no other button can be pressed while the disconnect is in
        // progress.
        eventSystem.enabled = false;
        PhotonNetwork.Disconnect();
    }

    /// <summary>
    /// リトライボタン
    /// </summary>
    public void ClickedRetryBtn()
    {
        selectSE.Play();
        waitingTextUpdate = false;
        titleBtn.SetActive(false);
        exitBtn.SetActive(false);
        retryBtn.SetActive(false);
        settingOKText.SetActive(false);
        settingOKBackground.SetActive(false);
        otherCount = 0;
        // The master marks the 1P side ready locally; the other client marks its 2P status locally
        // and asks the master by RPC to set its stand-by flag.
        if (PhotonNetwork.isMasterClient)
        {
            VariableScripts.PlayerStatus_1P = true;
            VariableScripts.StandByOK_bool_1P = true;
        }
        else
        {
            VariableScripts.PlayerStatus_2P = true;
            variableScript_photonView.RPC("RPC_StandByOK_S_bool", PhotonTargets.MasterClient);
        }

 
        

        // The PlayerStatus loop below relies on the list filled by GetPlayerCube, which runs when
        // both players first stand by.
        timeManager_TraceLine.ResetValue();
        int debugCount = 0;
        foreach (PlayerStatus playerStatus in PlayerStatus)
        {
            debugCount++;
            Debug.Log("ステータスの数 : " + debugCount);
            playerStatus.ResetValue();
        }
        sliderManager.ResetSlider();
        variableScripts.ResetFlag();

        VariableScripts.ScratchFlag = true;
        // Communication resumes only when both sides are marked ready; otherwise the waiting
        // message and waiting BGM come back.
        if (VariableScripts.PlayerStatus_1P && VariableScripts.PlayerStatus_2P)
        {
            VariableScripts.CommunicationFlag = true;
        }
        if (!VariableScripts.PlayerStatus_1P || !VariableScripts.PlayerStatus_2P)
        {
            waitingText.text = "Waiting for Player...";

            BGM.clip = waitingBGM;
            BGM.Play();
        }

        //マスターの場合ギャラリーリセットフラグをONに
        if(PhotonNetwork.isMasterClient)
        {
            galleryResetFlag_bool = true;
        }
    }

    /// <summary>
    /// 設定OKボタン
    /// </summary>
    public void ClickedSettingOKBtn()
    {
        // Same split as retry: the master sets 1P directly, and the second player sets 2P locally
        // and tells the master by RPC with true.
        if (PhotonNetwork.isMasterClient)
        {
            VariableScripts.PlayerSettingEnabled_1P = true;
        }
        else
        {
            variableScript_photonView.RPC("RPC_SetPlayer_StatesSecond", PhotonTargets.MasterClient, true);
            VariableScripts.PlayerSettingEnabled_2P = true;
        }

        // The settingOK text and background are shown only while one side has not yet confirmed.
        if (!(VariableScripts.PlayerSettingEnabled_1P && VariableScripts.PlayerSettingEnabled_2P))
        {
            settingOKText.SetActive(true);
            settingOKBackground.SetActive(true);
        }
        selectSE.Play();
    }

    /// <summary>
    /// ブラシのサイズを大きくする(ボタンに割り振り)
    /// </summary>
    public void ClickedBrushSizeBtn(float f)
    {
        // f is the chosen brush size; the master writes 1P, and the second player writes 2P
        // locally and sends the same value to the master.
        if (PhotonNetwork.isMasterClient)
        {
            VariableScripts.BrushSize_1P = f;
        }
        else
        {
            variableScript_photonView.RPC("RPC_BrushSize_2P_Change", PhotonTargets.MasterClient, f);
            VariableScripts.BrushSize_2P = f;
        }
    }

    /// <summary>
    /// 名前を更新(1P,2pが抜けた時、どちらかに名前を送るので表示制御が大変だった)
    /// </summary>
    public void PlayerName_Update()
    {
        Hashtable customProperties = PhotonNetwork.room.CustomProperties;
        string playerName_1P = (string)customProperties[VariableScripts.KEY_PLAYERNAME_1P];
        string playerName_2P = (string)customProperties[VariableScripts.KEY_PLAYERNAME_2P];

        // Each name is cut to at most MAXDISPLAYNAME characters: a 14-character name shows its
        // first 10, and a 3-character name is shown whole. Both room properties must hold strings,
        // since their Length is read.
        int displayLength_1P = MAXDISPLAYNAME;
        int displayLength_2P = MAXDISPLAYNAME;
        if (playerName_1P.Length < displayLength_1P)
        {
            displayLength_1P = playerName_1P.Length;
        }
        if (playerName_2P.Length < displayLength_2P)
        {
            displayLength_2P = playerName_2P.Length;
        }
        mineText_1P.text = "- " + playerName_1P.Substring(0, displayLength_1P) + " -";
        mineText_2P.text = "- " + playerName_2P.Substring(0, displayLength_2P) + " -";
    }

    /// <summary>
    /// リトライボタン押しているかどうか
    /// </summary>
    private void RetryImageUpdate()
    {
        if (VariableScripts.Retry_1P)
        {
            RetryImage_F.color = new Color(VariableScripts.PlayerColor_1P_R, VariableScripts.PlayerColor_1P_G, VariableScripts.PlayerColor_1P_B);
        }
        else
        {
            RetryImage_F.color = offColor;
        }
        if (VariableScripts.Retry_2P)
        {
            RetryImage_S.color = new Color(VariableScripts.PlayerColor_2P_R, VariableScripts.PlayerColor_2P_G, VariableScripts.PlayerColor_2P_B);
        }
        else
        {
            RetryImage_S.color = offColor;
        }
    }

    /// <summary>
    /// プレイヤー参加時の処理
    /// </summary>
    /// <param name="player"></param>
    void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        //相手プレイヤーの場合、参加可能になるテキストへ切り替え
        if (player.NickName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER)
        {
            // The waiting message is cleared only when a player joins, not when a gallery client
            // joins.
            waitingText.text = "";
        }
    }

    /// <summary>
    /// プレイヤー退出時の処理
    /// </summary>
    /// <param name="player"></param>
    void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        //プレイヤーの場合
        if (player.NickName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER)
        {
            // Only a departing player, not a gallery client, returns the room to the waiting
            // state.
            waitingText.text = "Waiting for Player...";
            waitingTextUpdate = false;
            settingOKText.SetActive(false);
            settingOKBackground.SetActive(false);

            Hashtable customProperties = PhotonNetwork.room.CustomProperties;

            //マスターじゃないし、相手が抜けた場合
            if (!isMaster && PhotonNetwork.playerName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER)
            {
                // The remaining second player becomes master and takes over the 1P slot: its name
                // moves from the 2P key to the 1P key, and the 2P key is emptied.
                PhotonNetwork.SetMasterClient(PhotonNetwork.player);

                //MyPlayerを表すテキスト更新(例：- Nanashi -)
                mineText_1P.text = "- You -";
                // These labels are written again by PlayerName_Update at the end of this handler.
                mineText_2P.text = "";
                //2Pの名前削除と、1Pに2Pのキーを入れておく
                customProperties[VariableScripts.KEY_PLAYERNAME_1P] = customProperties[VariableScripts.KEY_PLAYERNAME_2P];
                customProperties[VariableScripts.KEY_PLAYERNAME_2P] = "";
                PhotonNetwork.room.SetCustomProperties(customProperties);
                Debug.Log("2Pから1Pへ");
                isMaster = true;
            }
            else if (isMaster)
            {
                // A master keeps the 1P slot and only clears the departed player's 2P name.
                Debug.Log("1P継続");
                //名前削除
                customProperties[VariableScripts.KEY_PLAYERNAME_2P] = "";
                PhotonNetwork.room.SetCustomProperties(customProperties);
            }

            //BGM切り替える
            BGM.clip = waitingBGM;
            BGM.Play();

            //ギャラリーモード２Pが落ちたらタイトルに強制送返
            if (PhotonNetwork.playerName == VariableScripts.PLAYER_ATTRIBUTE_GALLERY
                && PhotonNetwork.playerList.Length == 1)
            {
                // A gallery client goes back to the title once it is the only one left in the
                // room, with ForceExitFlag_bool raised before leaving.
                TitleManager.ForceExitFlag_bool = true;
                ClickedTitleBtn();
            }
            
            PlayerName_Update();
        }
    }


    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // The owner of this component's PhotonView writes the flag; every other client overwrites
        // its own copy with the received value.
        if (stream.isWriting)
        {
            //オーナーのデータを送る
            stream.SendNext(galleryResetFlag_bool);
        }
        else
        {
            //オーナー以外のデータを受信する
            galleryResetFlag_bool = (bool)stream.ReceiveNext();
        }
    }

    /// <summary>
    /// ギャラリー用リセット
    /// </summary>
    private void ResetGalleryStates()
    {
        // Gallery clients gather the player cubes here because they never call GetPlayerCube from
        // Update.
        GetPlayerCube();
        foreach (PlayerStatus playerStatus in PlayerStatus)
        {
            playerStatus.ResetValue();
        }
        variableScripts.ResetFlag();
        timeManager_TraceLine.ResetValue();
        variableScripts.ResetFlag();
        sliderManager.ResetSlider();
        VariableScripts.ScratchFlag = true;
        settingOKText.SetActive(false);
        settingOKBackground.SetActive(false);

        // Asks the master to clear its copy so it stops sending true; the local copy is cleared
        // too, so Update does not run this again on the next frame.
        m_photonView.RPC("FinishGalleryReset", PhotonTargets.MasterClient);
        galleryResetFlag_bool = false;
    }

    /// <summary>
    /// リセットフラグ解除
    /// </summary>
    [PunRPC]
    private void FinishGalleryReset()
    {
        galleryResetFlag_bool = false;
    }

    /// <summary>
    /// ゲームやめたらアプリも一緒に終了(これ入れないとゲーム終了ボタン押したときロビーに帰っちゃう)
    /// </summary>
    void OnDisconnectedFromPhoton()
    {
        // Quits only after an exit chosen through ClickedExitBtn; other disconnects leave the app
        // running.
        if (yourselfDisconnected_bool)
        {
            Application.Quit();
        }
    }
}
