/*
 * Drives the battle scene UI for a Photon room. Each frame it reads static state in
 * VariableScripts to switch BGM and to show colour names, brush sizes, cheer counts and retry
 * indicators. It also reacts to Photon callbacks for players joining or leaving, master switches
 * and room property changes. For setting OK, brush size and retry, the master client writes the 1P
 * fields directly, while the other client writes the 2P fields and sends an RPC to the master. A
 * retry on the master raises galleryResetFlag_bool, which OnPhotonSerializeView carries to
 * spectators, whose Update then runs ResetGalleryStates and sends FinishGalleryReset back to clear
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MainBattleSceneManager : MonoBehaviour
{
    [SerializeField]
    private TMP_Text waitingText;
    [SerializeField]
    private TMP_Text mineText_1P;
    [SerializeField]
    private TMP_Text mineText_2P;
    [SerializeField]
    private TMP_Text colorName_1P;
    [SerializeField]
    private TMP_Text colorName_2P;
    [SerializeField]
    private GameObject titleBtn;
    [SerializeField]
    private GameObject exitBtn;
    [SerializeField]
    private GameObject retryBtn;
    [SerializeField]
    private AudioClip waitingBGM;
    [SerializeField]
    private AudioClip playingBGM;
    [SerializeField]
    private Image RetryImage_F;    // 1Pがリトライしたいか判定を通知するイメージ
    [SerializeField]
    private Image RetryImage_S;    // 2Pがリトライしたいか判定を通知するイメージ
    [SerializeField]
    private PhotonView variableScript_photonView;       // VariableScriptにフォトンビューを適応させる
    [SerializeField]
    private GameObject optionsObject;   // 設定画面
    [SerializeField]
    private GameObject settingOKBackground;     // 設定画面(OK)の背景
    [SerializeField]
    private GameObject settingOKText;       // 設定画面(OK)のテキスト部分
    [SerializeField]
    private OptionSettingTime optionSettingTime;        // オプション(設定画面)が放置されている時間を計測するスクリプト
    [SerializeField]
    private PhotonView m_photonView;    // 非アクティブ系進行用photonView
    [SerializeField]
    private GameObject watchingText_obj;     // 観戦者用テキスト
    [SerializeField]
    private GameObject[] healEffectObj_arr;  // ヒーリングエフェクトのオブジェクト配列
    [SerializeField]
    private TMP_Text BrushSize_1P_txt;          // 1Pの筆の大きさテキスト
    [SerializeField]
    private TMP_Text BrushSize_2P_txt;          // 2Pの筆の大きさテキスト

    /// <summary>
    /// PlayerName_Update cuts names to this many characters: a 13-character name shows only its
    /// first 10, and a 3-character name is shown whole.
    /// </summary>
    private const int MAXDISPLAYNAME = 10;   //名前の最大表示文字数

    [SerializeField]
    private GameObject[] cheeringBtns_obj;      // 観戦者の応援ボタン
    /// <summary>
    /// These lists, and cheeringbtn_Anim, are built in Start only on spectator clients. On player
    /// clients they stay null.
    /// </summary>
    private List<Button> cheeringBtns_Btn;      // 観戦者の応援ボタン(ボタンBehavior)
    private List<Image> cheeringBtns_Image;    // 観戦者の応援ボタン(イメージ)
    [SerializeField]
    private TMP_Text[] cheerCountText_txt;     // 観戦者へ表示される応援カウント

    private List<Animator> cheeringbtn_Anim;    // 観戦者応援ボタンアニメーター

    private float[] coolTime = new float[2];        // 応援する間隔
    private const float MAXCOOLTIME = 5;            // 応援できるクールタイムの適正値

    private bool[] isCheering = new bool[2];        // 応援中かどうか

    private float originBrushSize_1P;           
    private float originBrushSize_2P;

    /// <summary>
    /// Guards the once-per-match start block in Update. ClickedRetryBtn and a player disconnect
    /// clear it so the block can run again for the next match.
    /// </summary>
    private bool waitingTextUpdate;

    /// <summary>
    /// RetryImageUpdate uses offColor for a side that has not asked to retry.
    /// </summary>
    private Color offColor;
    private Color onColor;

    private TimeManager timeManager;
    private VariableScripts variableScripts;
    private SliderManager sliderManager;

    private AudioSource selectSE;   // 決定音
    private AudioSource BGM;        // BGM

    /// <summary>
    /// Set true on the master by ClickedRetryBtn and carried to other clients by
    /// OnPhotonSerializeView. Cleared by ResetGalleryStates locally and by FinishGalleryReset on
    /// the master.
    /// </summary>
    private bool galleryResetFlag_bool;

    /// <summary>
    /// Filled by GetPlayerCube. ClickedRetryBtn and ResetGalleryStates iterate it, so it must be
    /// filled before they run.
    /// </summary>
    private List<PlayerStatus> PlayerStatus;

    private EventSystem eventSystem;

    /// <summary>
    /// Marks a disconnect started by the exit button. Only then does OnDisconnectedFromPhoton quit
    /// the application.
    /// </summary>
    private bool yourselfDisconnected_bool;

    // Start is called before the first frame update
    void Start()
    {
        waitingTextUpdate = false;
        galleryResetFlag_bool = false;
        yourselfDisconnected_bool = false;

        offColor = new Color(0.3f, 0.3f, 0.3f);    // OFF時の色をグレーに制定する。
        onColor = new Color(1, 1, 1);       // ON時の色をホワイトに制定する。

        // These components must sit on the same GameObject as this script. The two sound objects
        // must exist at the given scene paths.
        timeManager = GetComponent<TimeManager>();
        variableScripts = GetComponent<VariableScripts>();
        sliderManager = GetComponent<SliderManager>();
        selectSE = GameObject.Find("SoundObjects/SEObject").GetComponent<AudioSource>();
        BGM = GameObject.Find("SoundObjects/BGMObject").GetComponent<AudioSource>();

        int connectPlayerCount = 0; //つながっているプレイヤー数を取得する
        eventSystem = FindObjectOfType<EventSystem>();

        //つながっているプレイヤー数を集計
        foreach (var player in PhotonNetwork.playerList)
        {
            // Only members whose NickName is the player attribute are counted, so spectators do
            // not help reach the two needed to clear the waiting text.
            if (player.NickName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER)
            {
                connectPlayerCount++;
            }
        }

        //プレイヤーが２人なら（ゲーム開始可能なら）
        if (connectPlayerCount == 2)
        {
            //WaitngText表示非表示
            waitingText.text = "";
        }

        // 空で設定
        colorName_1P.text = "";
        // Update refills both names while 1P's text is empty, so blanking them here makes the
        // first Update copy the current colour names.
        colorName_2P.text = "";

        // Spectator-only setup: shows the watching text and turns on the cheer buttons. Each cheer
        // button needs a Button, an Animator and a child named "TopImage" with an Image.
        if(PhotonNetwork.playerName == VariableScripts.PLAYER_ATTRIBUTE_GALLERY)
        {
            watchingText_obj.SetActive(true);

            cheeringBtns_Btn = new List<Button>();
            cheeringBtns_Image = new List<Image>();
            cheeringbtn_Anim = new List<Animator>();
            foreach (var cheeringBtn_obj in cheeringBtns_obj)
            {
                cheeringBtn_obj.SetActive(true);
                Debug.Log("cheeringbtn true.");
                cheeringBtns_Btn.Add(cheeringBtn_obj.GetComponent<Button>());
                cheeringBtns_Image.Add(cheeringBtn_obj.transform.Find("TopImage").gameObject.GetComponent<Image>());
                cheeringbtn_Anim.Add(cheeringBtn_obj.GetComponent<Animator>());
            }

            // CheerStatus_GALLERY decides which buttons stay visible. 0 hides them all, 1 hides
            // element 1, 2 hides element 0, and any other value keeps both.
            switch (VariableScripts.CheerStatus_GALLERY)
            {
                case 0:
                    foreach (var button in cheeringBtns_obj)
                    {
                        button.SetActive(false);
                    }

                    break;

                case 1:
                    cheeringBtns_obj[1].SetActive(false);
                    break;

                case 2:
                    cheeringBtns_obj[0].SetActive(false);
                    break;

                default:
                    break;
            }
        }

        // If both players are already standing by when the scene loads, the battle BGM starts here
        // instead of the waiting BGM.
        if(VariableScripts.StandByOK_bool_1P && VariableScripts.StandByOK_bool_2P)
        {
            BGM.clip = playingBGM;
            BGM.Play();
        }

        // With unlimited ink there is nothing to heal, so every healing effect object is turned
        // off.
        if(!VariableScripts.InkLimited_bool)
        {
            foreach(var healObj in healEffectObj_arr)
            {
                healObj.SetActive(false);
            }
        }
    }

    public void GetPlayerCube()
    {
        PlayerStatus = new List<PlayerStatus>();
        // Only root objects named exactly "PlayerCube(Clone)" are collected. Instances parented
        // under another object are not found.
        Scene activeScene = SceneManager.GetSceneByBuildIndex(SceneManager.GetActiveScene().buildIndex);
        foreach (var playerPrefabObj in activeScene.GetRootGameObjects())
        {
            if(playerPrefabObj.name == "PlayerCube(Clone)")
            {
                PlayerStatus.Add(playerPrefabObj.GetComponent<PlayerStatus>());
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // T or Escape leaves the room through the same path as the title button.
        if (Input.GetKeyDown(KeyCode.T) || (Input.GetKeyDown(KeyCode.Escape)))
        {
            selectSE.Play();
            ClickedTitleBtn();
        }

        // B toggles mute through a coroutine, so the change may finish on a later frame.
        if(Input.GetKeyDown(KeyCode.B))
        {
            StartCoroutine(BGM_SE_MuteManagement.MuteStateChange());
            Debug.Log("AudioSetting_Canvas.MixerChange()");
        }

        // Runs once both players are standing by: it marks the room full, clears the waiting text
        // and switches to the battle BGM. waitingTextUpdate stops it from repeating every frame.
        // Only players collect the PlayerStatus list here; spectators do it in ResetGalleryStates.
        if (VariableScripts.StandByOK_bool_1P && VariableScripts.StandByOK_bool_2P && !waitingTextUpdate)
        {
            VariableScripts.MaxPlayerCompleted = true;

            waitingText.text = "";
            waitingTextUpdate = true;
            BGM.clip = playingBGM;
            BGM.Play();
            if (PhotonNetwork.playerName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER)
            {
                GetPlayerCube();
            }
        }

        // After the match ends, the retry indicators are recoloured every frame so either side's
        // choice shows at once.
        if (VariableScripts.GameFinish)
        {
            RetryImageUpdate();
        }

        // 空だった場合のみ処理
        if(colorName_1P.text == "")
        {
            // Only 1P's text is checked. If PlayerColorName_1P is itself empty, this copy and the
            // log repeat every frame.
            colorName_1P.text = VariableScripts.PlayerColorName_1P;
            colorName_2P.text = VariableScripts.PlayerColorName_2P;
            Debug.Log("入ってないことを検知");
        }

        // Spectators reset once the master's flag arrives. ResetGalleryStates clears the flag so
        // the reset runs once per signal.
        if(galleryResetFlag_bool && PhotonNetwork.playerName == VariableScripts.PLAYER_ATTRIBUTE_GALLERY)
        {
            ResetGalleryStates();           
        }

        // Holding Ctrl+Shift and pressing F logs both colour names.
        if(Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift))
        {
            if(Input.GetKeyDown(KeyCode.F))
            {
                Debug.Log("1P Color : " + VariableScripts.PlayerColorName_1P);
                Debug.Log("2P Color : " + VariableScripts.PlayerColorName_2P);
            }
        }

        // 観戦者が応援ボタンを押すまでの処理
        if (PhotonNetwork.playerName == VariableScripts.PLAYER_ATTRIBUTE_GALLERY)
        {
            // マウスクリック時の挙動
            if (Input.GetButtonDown("Fire1"))
            {
                // A spectator's click anywhere sends a cheer for the side chosen by
                // CheerStatus_GALLERY. Status 0 and unknown values send nothing.
                switch (VariableScripts.CheerStatus_GALLERY)
                {
                    case 0:

                        break;

                    case 1:
                        ClickedCheeringBtn("1P");
                        break;

                    case 2:
                        ClickedCheeringBtn("2P");
                        break;

                    default:
                        break;

                }
            }
        }

        // 筆の大きさと応援カウントを表示
        BrushSize_1P_txt.text = "x " + VariableScripts.BrushSize_1P.ToString("N1");
        // "N1" formats with one decimal place, so a brush size of 2 shows as "x 2.0".
        BrushSize_2P_txt.text = "x " + VariableScripts.BrushSize_2P.ToString("N1");

        // Both cheerCountText_txt and CheeringCounter must have at least two elements.
        cheerCountText_txt[0].text = VariableScripts.CheeringCounter[0].ToString();
        cheerCountText_txt[1].text = VariableScripts.CheeringCounter[1].ToString();
    }

    /// <summary>
    /// タイトルボタンが押された時の処理
    /// </summary>
    public void ClickedTitleBtn()
    {
        selectSE.Play();

        // Leaving the room raises OnLeftRoom, which reloads scene 0.
        PhotonNetwork.LeaveRoom(true);

        Debug.Log("TItleBtn Clicked.");
    }

    /// <summary>
    /// 終了ボタンが押された時の処理
    /// </summary>
    public void ClickedExitBtn()
    {
        selectSE.Play();

        // The flag is set before Disconnect so OnDisconnectedFromPhoton can tell this disconnect
        // apart. Disabling the EventSystem blocks further UI input while it completes.
        yourselfDisconnected_bool = true;

        eventSystem.enabled = false;
        PhotonNetwork.Disconnect();
    }

    /// <summary>
    /// リトライボタンが押された時の処理
    /// </summary>
    public void ClickedRetryBtn()
    {
        selectSE.Play();

        // Clearing this lets Update's start block run again once both sides are standing by.
        waitingTextUpdate = false;

        titleBtn.SetActive(false);
        exitBtn.SetActive(false);
        retryBtn.SetActive(false);

        settingOKText.SetActive(false);
        settingOKBackground.SetActive(false);

        // The master marks 1P ready locally. The other client sets PlayerStatus_2P locally and
        // asks the master, by RPC, to set 2P's standby flag.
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

        // Shared state, timer, every player's status and the slider are reset before the flags
        // below are checked.
        variableScripts.ResetFlag();
        timeManager.ResetValue();

        var playerCount = 0;       // プレイヤーを探し始める時の番号
        foreach (var playerStatus in PlayerStatus)
        {
            playerCount++;
            Debug.Log("ステータスの数 : " + playerCount);
            playerStatus.ResetValue();
        }

        sliderManager.ResetSlider();

        optionSettingTime.ResetTime();     // 設定画面の値の初期化

        VariableScripts.ScratchFlag = true;     // カラーの100%確定ボタンをアクティブにする

        // Each client sets only its own PlayerStatus flag here, so the other side's stored value
        // decides between resuming communication and showing the waiting state.
        if (VariableScripts.PlayerStatus_1P && VariableScripts.PlayerStatus_2P)
        {
            VariableScripts.CommunicationFlag = true;
        }
        if(!VariableScripts.PlayerStatus_1P || !VariableScripts.PlayerStatus_2P)
        {
            waitingText.text = "Waiting for Player...";
            BGM.clip = waitingBGM;
            BGM.Play();
        }

        // ギャラリーの状態を通知
        if(PhotonNetwork.isMasterClient)
        {
            // Only the master raises the spectator reset signal, so spectators reset once per
            // master retry.
            galleryResetFlag_bool = true;
        }
    }

    public void ClickedSettingOKBtn()
    {
        // The master writes 1P's setting flag directly. The other client sends true to the master
        // by RPC and also sets its local 2P flag.
        if (PhotonNetwork.isMasterClient)
        {
            VariableScripts.PlayerSettingEnabled_1P = true;
        }
        else
        {
            variableScript_photonView.RPC("RPC_SetPlayer_StatesSecond", PhotonTargets.MasterClient, true);
            VariableScripts.PlayerSettingEnabled_2P = true;
        }

        // The "OK" overlay shows only while either flag is still false. If both are already true,
        // nothing is shown.
        if(!VariableScripts.PlayerSettingEnabled_1P || !VariableScripts.PlayerSettingEnabled_2P)
        {
            settingOKText.SetActive(true);      // OKボタンが押されたことを通知
            settingOKBackground.SetActive(true);
        }
        selectSE.Play();
    }

    /// <summary>
    /// f comes from the pressed button. The same master/other-client split as the setting OK button
    /// decides whether 1P or 2P size changes.
    /// </summary>
    public void ClickedBrushSizeBtn(float f)
    {
        if(PhotonNetwork.isMasterClient)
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
    /// A side that asked to retry shows its player colour at full alpha. Otherwise it shows
    /// offColor grey.
    /// </summary>
    private void RetryImageUpdate()
    {
        if(VariableScripts.Retry_1P)
        {
            RetryImage_F.color = new Color(VariableScripts.PlayerColor_1P_R, VariableScripts.PlayerColor_1P_G, VariableScripts.PlayerColor_1P_B);
        }       
        else
        {
            RetryImage_F.color = offColor;
        }

        if(VariableScripts.Retry_2P)
        {
            RetryImage_S.color = new Color(VariableScripts.PlayerColor_2P_R, VariableScripts.PlayerColor_2P_G, VariableScripts.PlayerColor_2P_B);
        }            
        else
        {
            RetryImage_S.color = offColor;
        }
    }

    /// <summary>
    /// Only "1P" and "2P" are forwarded to the master as a Cheering RPC. Any other string is
    /// ignored.
    /// </summary>
    public void ClickedCheeringBtn(string playerID)
    {
        switch (playerID)
        {
            case "1P":
                variableScript_photonView.RPC("Cheering", PhotonTargets.MasterClient, "1P");
                break;

            case "2P":
                variableScript_photonView.RPC("Cheering", PhotonTargets.MasterClient, "2P");
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// ルーム内にプレイヤーが接続した時に呼び出される
    /// </summary>
    /// <param name="player"></param>
    void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        //入ってくるのがPlayerであるかどうか
        if (player.NickName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER)
        {
            // Only a joining player clears the waiting text. A joining spectator changes nothing.
            waitingText.text = "";
        }
    }

    /// <summary>
    /// Any change of master client sends this client back to the title: it sets ForceExitFlag_bool,
    /// leaves the room and resets the shared values.
    /// </summary>
    void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        TitleManager.ForceExitFlag_bool = true;
        ClickedTitleBtn();

        variableScripts.ResetValue();
    }


    /// <summary>
    /// ルームからプレイヤーが離れた時に呼び出される
    /// MasterClientを割り振る動きもあるよ
    /// </summary>
    /// <param name="player"></param>
    void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        // Only a departing player triggers this block. A departing spectator just reaches the log
        // line.
        if (player.NickName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER)
        {
            waitingText.text = "Waiting for Player...";
            waitingTextUpdate = false;

            //設定を無しにして開始する(マスターも後から入ってきた方も)
            settingOKText.SetActive(false);
            settingOKBackground.SetActive(false);

            ExitGames.Client.Photon.Hashtable roomObj = PhotonNetwork.room.CustomProperties;

            // A remaining player that is not master makes itself master. The master instead blanks
            // 2P's name in the room properties, which raises OnPhotonCustomRoomPropertiesChanged
            // and refreshes the shown names.
            if (PhotonNetwork.player != PhotonNetwork.masterClient && PhotonNetwork.player.NickName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER)
            {
                //切断を知った段階で
                PhotonNetwork.SetMasterClient(PhotonNetwork.player);
                Debug.Log("2Pから1Pへ");

                // オーナーを2Pから1Pへ変更する
            }
            else if (PhotonNetwork.player == PhotonNetwork.masterClient)
            {
                Debug.Log("1P継続");

                roomObj[VariableScripts.KEY_PLAYERNAME_2P] = "";
                PhotonNetwork.room.SetCustomProperties(roomObj);
            }

            BGM.clip = waitingBGM;
            BGM.Play();

            //ギャラリー判定(ギャラリー動機の解除処理をmasterClientのみしか行わないため勤続)
            if (PhotonNetwork.playerName == VariableScripts.PLAYER_ATTRIBUTE_GALLERY)
            {
                int playerCount = 0;       // プレイヤーを探し始める時の番号
                foreach (var playerName in PhotonNetwork.playerList)
                {
                    if (playerName.NickName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER)
                    {
                        playerCount++;
                    }
                }

                if (playerCount == 0)
                {
                    TitleManager.ForceExitFlag_bool = true;
                    ClickedTitleBtn();
                }
            }

            // Names are redrawn from the room properties before the shared values are reset.
            PlayerName_Update();

            variableScripts.ResetValue();
        }

        Debug.Log("player DisConnected.");
    }

    /// <summary>
    /// Runs only while a PhotonView observes this component. The writing side sends the flag, and
    /// readers overwrite their copy each update.
    /// </summary>
    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if(stream.isWriting)
        {
            stream.SendNext(galleryResetFlag_bool);
        }
        else
        {
            galleryResetFlag_bool = (bool)stream.ReceiveNext();
        }
    }

    void ResetGalleryStates()
    {
        // The list is rebuilt here because spectators never run the player-only GetPlayerCube call
        // in Update.
        GetPlayerCube();

        foreach (var player_obj in PlayerStatus)
        {
            player_obj.ResetValue();
        }

        variableScripts.ResetFlag();

        timeManager.ResetValue();

        variableScripts.ResetFlag();

        timeManager.ResetValue();

        sliderManager.ResetSlider();

        optionSettingTime.ResetTime();     // 設定画面の値の初期化

        VariableScripts.ScratchFlag = true;     // カラーの100%確定ボタンをアクティブにする

        settingOKText.SetActive(false);
        settingOKBackground.SetActive(false);

        // The master is told to clear its copy so it stops sending true. The local flag is cleared
        // so the next frame does not reset again.
        m_photonView.RPC("FinishGalleryReset", PhotonTargets.MasterClient);

        galleryResetFlag_bool = false;
    }

    /// <summary>
    /// Runs on the master as the spectator's acknowledgement, ending the reset signal.
    /// </summary>
    [PunRPC]
    private void FinishGalleryReset()
    {
        galleryResetFlag_bool = false;
    }

    public void PlayerName_Update()
    {
        ExitGames.Client.Photon.Hashtable roomObj = PhotonNetwork.room.CustomProperties;

        // Both keys must hold strings. Each name is cut to at most MAXDISPLAYNAME characters:
        // "ABCDEFGHIJKLM" (13 characters) shows as "- ABCDEFGHIJ -", and the empty 2P name set on
        // disconnect shows as "-  -".
        string playerName_1P = (string)roomObj[VariableScripts.KEY_PLAYERNAME_1P];        
        string playerName_2P = (string)roomObj[VariableScripts.KEY_PLAYERNAME_2P];

        int displayLength_1P = MAXDISPLAYNAME;     //表示するカスタムキー名の表示最大数
        int displayLength_2P = MAXDISPLAYNAME;     //表示するカスタムキー名の表示最大数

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
    /// photonStateがDisconnectedになった時に通知してくれるメソッド
    /// </summary>
    void OnDisconnectedFromPhoton()
    {
        // Quits only when the exit button started the disconnect. Other disconnects do nothing
        // here.
        if (yourselfDisconnected_bool)
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// The voice manager object is destroyed by name before scene 0 loads.
    /// </summary>
    void OnLeftRoom()
    {
        Destroy(GameObject.Find("PUNVoiceManagerObject(Clone)"));
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Any room property change redraws both names, including the 2P name cleared on disconnect.
    /// </summary>
    public void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable i_propertiesThatChanged)
    {
        Debug.Log("Master変更");

        PlayerName_Update();
    }


    /// <summary>
    /// Lets another client trigger the same name refresh by RPC.
    /// </summary>
    [PunRPC]
    void UpdateName_PunRPC()
    {
        PlayerName_Update();
    }

    /// <summary>
    /// カラー文字列を変える
    /// </summary>
    public void ScratchColorChange()
    {
        colorName_1P.text = VariableScripts.PlayerColorName_1P;
        colorName_2P.text = VariableScripts.PlayerColorName_2P;
    }
}
