/*
 * Drives the title and lobby screens: solo play loads a scene directly, while multiplayer connects
 * to Photon, shows six fixed room buttons, and either creates a room or joins one as a player or
 * spectator. UI buttons call the public Clicked* methods, and PUN calls the private On* methods by
 * name. Both paths toggle the same groups of screen objects and share roomName, unlocked,
 * joinRoom_bool and escape_process. OnReceivedRoomListUpdate repaints the room buttons from the
 * lobby-visible properties that ClickedModeBtn writes at creation, so the two must agree on keys
 * and value types. Entering a room ends in OnJoinedRoom, which records the joiner's name in the
 * room properties and loads the scene named by the room's scene code.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;

using Color = UnityEngine.Color;
using TMPro;

/// <summary>
/// Derives from PUN's Photon.MonoBehaviour. The private On* methods below have no callers in this
/// class because PUN invokes them by name when lobby, room and connection events arrive.
/// </summary>
public class TitleManager : Photon.MonoBehaviour
{
    [SerializeField]
    private EventSystem eventSystem;
    /// <summary>
    /// TextMeshPro rich-text tag written into a room button's mode label when
    /// OnReceivedRoomListUpdate sees that room listed with zero players.
    /// </summary>
    private const string COLORCODE_BLACK = "<color=#000000>";

    /// <summary>
    /// Taken from Application.version in Awake. It is shown in versionText, sent by VersionCheck,
    /// and passed to ConnectUsingSettings, where PUN keeps clients with different game versions
    /// apart.
    /// </summary>
    private string useVersion;
    private const string BUILDDATE = "20200110"; //ビルド時に本日の日付を入力

    /// <summary>
    /// Icon edge lengths used by OnReceivedRoomListUpdate: unselected modes shrink to 26 and the
    /// selected mode grows to 33. Buttons of rooms absent from the list go back to 30.
    /// </summary>
    private const float NON_SELECT_SIZE = 26; //ボタン非選択時のテクスチャサイズ
    private const float SELECT_SIZE = 33; //ボタン選択時のテクスチャサイズ
    private const float DEFAULT_SIZE = 30; //設定されているテクスチャサイズ

    /// <summary>
    /// Set from outside this class. Update shows the force-exit error and clears the flag in the
    /// same frame, so each raise produces one message.
    /// </summary>
    public static bool ForceExitFlag_bool;

    /// <summary>
    /// Static, so it survives reloads of the title scene and VersionCheck starts only on the first
    /// Awake of the process.
    /// </summary>
    private static bool onceLoad;

    /// <summary>
    /// Used as the Photon room capacity and as the full mark for room buttons and spectators. The
    /// literal 19 in several checks is one below it, keeping the last place free for a second
    /// player.
    /// </summary>
    private const int MAXPLAYERS = 20;

    /// <summary>
    /// Awake spawns this prefab only when no object named DontDestroyObject(Clone) exists, so
    /// coming back to the title does not stack copies.
    /// </summary>
    [SerializeField]
    private GameObject dontDestroyObject; //タイトルからすべてのシーンに引き継がれるGameObject

    [SerializeField]
    private GameObject multiBtn; //マルチモードを選択するボタン
    [SerializeField]
    private GameObject soloBtn; //シングルモードを選択するボタン
    [SerializeField]
    private GameObject backBtn; //マルチの選択画面からタイトル画面に戻るボタン
    [SerializeField]
    private GameObject ErrorText_RoomCreated; //既に建てられている
    [SerializeField]
    private GameObject ErrorText_RoomFull; //既に埋まっている
    [SerializeField]
    private GameObject ErrorText_ForceExit; //ルーム作成者退出時
    [SerializeField]
    private GameObject ErrorText_RoomNotFound; //既にルームが閉じられている
    [SerializeField]
    private GameObject linkBtn; //配布されているURLへ飛ぶボタン
    [SerializeField]
    private GameObject urgeObject; //下部の秘匿対応完了のお知らせオブジェクト
    [SerializeField]
    private TMP_Text verNumText; //バージョン表記
    /// <summary>
    /// Indexed by fixed position: OnReceivedRoomListUpdate maps Room01 to Room06 onto indices 0 to
    /// 5, so the array needs at least six entries in that order. Each entry also needs the named
    /// children that Start looks up.
    /// </summary>
    [SerializeField]
    private GameObject[] roomBtnObjects; //オブジェクトが配列で宣言された。特定のルームへ入室する
    [SerializeField]
    private GameObject[] modeBtnObjects; //オブジェクトが配列で宣言された
    [SerializeField]
    private GameObject[] soloModeBtnObjects; //オブジェクトが配列で宣言された
    /// <summary>
    /// WatchBtnOnlyEnabled disables index 0 and joinBtnOnlyEnabled disables index 1. Every entry
    /// must carry a PlayerAttributeSettingBtn, which the join paths flag before entering a room.
    /// </summary>
    [SerializeField]
    private GameObject[] joinBtnObjects; //オブジェクトが配列で宣言された
    [SerializeField]
    private GameObject[] roomBtnTabObjects; //オブジェクトが配列で宣言された。名前、遊ぶ人数、部屋名が表示されたタブをまとめて配置する
    /// <summary>
    /// Shown by ClickedWatchedRoomBtn only for rooms whose scene code is 1, where a spectator
    /// chooses a side before joining.
    /// </summary>
    [SerializeField]
    private GameObject[] CheerBtnObjects; //オブジェクトが配列で宣言された
    [SerializeField]
    private GameObject ErrorText_NotConnectServer; //サーバ接続不可時に発せられるエラー
    [SerializeField]
    private TMP_Text loginPlayerNumText; //入室している数
    [SerializeField]
    private TMP_Text versionText; //左下に表示されているバージョン
    [SerializeField]
    private GameObject BlurImage_obj; //タイトルバックのボケをかけている画像オブジェクト
    [SerializeField]
    private GameObject RePaintExplainObj; //上塗りに関する説明オブジェクト
    [SerializeField]
    private GameObject passwordObj; //パスワードを求められる画面オブジェクト
    [SerializeField]
    private GameObject roomBackBtn; //ルーム一覧からタイトルに戻るボタン
    [SerializeField]
    private GameObject cheerBackBtn; //見るか通常で参加するか選択する画面からルーム一覧に戻る
    /// <summary>
    /// Needs two entries. ClickedWatchedRoomBtn fills them from inRoomPlayerName when the cheer
    /// screen opens.
    /// </summary>
    [SerializeField]
    private TMP_Text[] cheerPlsyerNameText; //見るか通常で参加するか選択画面で表示される名前を格納している配列
    [SerializeField]
    private InputPasswordManager inputPasswordManager; //パスワードの文字列を格納しているスクリプトの参照
    /// <summary>
    /// Enabled by ClickedJoinRoomBtn when the joiner's colour equals the creator's. Start wires its
    /// child button to disable the Canvas component again.
    /// </summary>
    [SerializeField]
    private Canvas colorAttentionCanvas; //参加者の色がかぶった時用

    /// <summary>
    /// Start fills the arrays from here down to roomBtnMode, plus modeImages_list, in the same
    /// order as roomBtnObjects, so one index names the same room button across all of them.
    /// </summary>
    private Button[] roomBtn; //プログラム用ルームボタンの参照
    private Image[] roomBtnImages; //ボタンイメージの初期カラーコードを参照取得
    private TMP_Text[] roomBtnPlayerNameFirstText; //特定のルームボタンの先行を表示するテキスト
    private TMP_Text[] roomBtnPlayerNameSecondText; //特定のルームボタンの後攻を表示するテキスト
    private TMP_Text[] roomBtnMode; //ルームで行われるゲームの種類
    /// <summary>
    /// Each entry holds three images in the order Paint, Line, Shape. OnReceivedRoomListUpdate
    /// matches them to scene codes 1, 2 and 3.
    /// </summary>
    private List<Image[]> modeImages_list; //モードボタン画像の参照
    /// <summary>
    /// Last value read from PhotonNetwork.countOfPlayers. Update rewrites the label only when the
    /// count changes.
    /// </summary>
    private int playerNum; //ログインしている人の数
    /// <summary>
    /// The room picked on the list, kept between ClickedRoomBtn and the later create, join or watch
    /// call. The back buttons reset it to an empty string.
    /// </summary>
    private string roomName; //特定のルームボタンにあるルーム名
    private AudioSource selectSE; //ボタンを押した際の効果音

    /// <summary>
    /// Read only by OnDisconnectedFromPhoton. VersionCheck sets it false, and while it is false a
    /// disconnect does not quit the app.
    /// </summary>
    private bool yourselfDisconnected_bool; //サーバ接続が切れた際にAppを終了する判定
    /// <summary>
    /// Local positions for the password panel: this one is used when the picked room does not exist
    /// yet, and joinSelectPos when it does.
    /// </summary>
    private Vector2 modeSelectPos = new Vector2(0, 0); //ゲームモード選択時にパスワード画面を出す座標
    private Vector2 joinSelectPos = new Vector2(0, 80.7f); //参加選択時にパスワード画面を出す座標

    /// <summary>
    /// Button colours painted by OnReceivedRoomListUpdate: white for no room, yellow when only the
    /// first name is set, green when a second name is set, and red at 20 players. Gray marks a join
    /// button that cannot be used.
    /// </summary>
    private Color EMPTYCOLOR = Color.white; //ルームが作られていない時のボタン背景色
    private Color WAITCOLOR = Color.yellow; //1Pが１人しか入っていない時のボタン背景色
    private Color ROOMMAXCOLOR = Color.red; //ルームが満員の時のボタン背景色
    private Color PLAYERMAXCOLOR = Color.green; //2人とも入っている時のボタン背景色
    private Color NOTENTERCOLOR = Color.gray; // 入室できない時のボタン背景色

    /// <summary>
    /// When false, ClickedRoomBtn also opens the password panel and limits an existing room to
    /// watching. Start sets it true, and UnlockedKey sets it true again.
    /// </summary>
    private bool unlocked; //ロック中か判定する

    /// <summary>
    /// Paired with unlocked: Update replays ClickedRoomBtn for roomName when unlocked is true and
    /// this is false. It then sets this true, so the replay happens once.
    /// </summary>
    private bool unlocked_onlyOnce; //ロック解除イベント処理を一回だけ行う

    /// <summary>
    /// Tells OnJoinedRoom that this client joined an existing room rather than creating one.
    /// OnPhotonJoinRoomFailed clears it.
    /// </summary>
    private bool joinRoom_bool; //入室のみの状態か判定する

    /// <summary>
    /// Values: 0 title, 1 room list, 2 mode or join choice, 3 cheer choice. Each screen change sets
    /// it, and Update reads it when Escape is pressed.
    /// </summary>
    private int escape_process; //escでタイトル、ルーム選択、ゲームモード選択、ルーム選択へ戻る構成にする

    /// <summary>
    /// Scene code of the picked room, copied by ClickedRoomBtn. ClickedWatchedRoomBtn opens the
    /// cheer screen only when it is 1.
    /// </summary>
    private int roomSelectedMode; //選択したルームのモード
    /// <summary>
    /// Two slots holding the picked room's first and second player names. ClickedRoomBtn copies
    /// them, and the cheer screen shows them.
    /// </summary>
    private string[] inRoomPlayerName; //選択したルームに入っている人の名前のデータを格納してある配列

    /// <summary>
    /// Runs before Start. It logs the screen size, shows the version label, makes sure the
    /// carried-over object exists, and starts the one-time report coroutine.
    /// </summary>
    void Awake()
    {
        UnityEngine.Debug.Log(Screen.width + ":" + Screen.height);
        UnityEngine.Debug.Log(Screen.currentResolution.width + ":" + Screen.currentResolution.height);
        useVersion = Application.version;
        UnityEngine.Debug.Log(Application.version);
        versionText.text = "Ver." + useVersion;
        // GameObject.Find returns null when nothing matches, and Unity's object-to-bool conversion
        // turns null into false, so this branch runs only when no copy exists yet.
        if (GameObject.Find("DontDestroyObject(Clone)") == false)
        {
            Instantiate(dontDestroyObject, Vector3.zero, Quaternion.identity);
        }
        if (onceLoad == false)
        {
            // Started by its method name as a string, so renaming VersionCheck also requires
            // changing this string.
            StartCoroutine("VersionCheck");
            onceLoad = true;
        }

    }

    /// <summary>
    /// Posts one form of usage data and logs any error, then downloads a version file and logs its
    /// body. The two requests run one after the other, each is disposed after use, and neither
    /// result changes the screen.
    /// </summary>
    private IEnumerator VersionCheck()
    {
        var url = "https://www.stats-host.example/eyemot/ScratchOnline/";

        // The form carries the current local time, a fixed game name, the app version, screen
        // width and height, the OS user name and the machine name.
        Dictionary<string, string> ugDic = new Dictionary<string, string>();

        WWWForm form = new WWWForm();
        // Local time formatted as month/day/year with a 24-hour clock.
        var Date = System.DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
        var GameName = "EyeMoT3DX_Paint";
        var Version = useVersion;
        var ScreenWidth = Screen.width.ToString();
        var ScreenHeight = Screen.height.ToString();
        var UserName = System.Environment.UserName;
        var ComputerName = System.Environment.MachineName;

        ugDic.Add("Date", Date);
        ugDic.Add("GameName", GameName);
        ugDic.Add("Version", Version);
        ugDic.Add("ScreenWidth", ScreenWidth);
        ugDic.Add("ScreenHeight", ScreenHeight);
        ugDic.Add("UserName", UserName);
        ugDic.Add("ComputerName", ComputerName);

        UnityEngine.Debug.Log("CPU : " + SystemInfo.processorType);
        UnityEngine.Debug.Log("GPU : " + SystemInfo.graphicsDeviceName);
        UnityEngine.Debug.Log("API : " + SystemInfo.graphicsDeviceType);
        UnityEngine.Debug.Log("Memory : " + SystemInfo.systemMemorySize + "MB");
        // usedHeapSize is in bytes. Dividing by 1048576 (1024 × 1024) gives megabytes, so 52428800
        // bytes logs as 50MB.
        UnityEngine.Debug.Log("MemoryUsage : " + ((float)UnityEngine.Profiling.Profiler.usedHeapSize / 1048576f) + "MB");
        

        foreach (KeyValuePair<string, string> pair in ugDic)
        {
            form.AddField(pair.Key, pair.Value);
        }

        UnityEngine.Debug.Log("wwwForm : " + form.ToString());

        UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Post(url, form);

        yield return www.Send();

        if (www.error != null)
        {
            UnityEngine.Debug.Log("error : " + www.error);
        }
        www.Dispose();

        // The second request is a plain GET whose body is only written to the log.
        url = "https://www.stats-host.example/eyemot/version/3dx_00.ver";

        UnityEngine.Networking.UnityWebRequest request = UnityEngine.Networking.UnityWebRequest.Get(url);

        yield return request.Send();

        var responseCode = request.responseCode;

        UnityEngine.Debug.Log("request : " + request.downloadHandler.text.ToString());
        request.Dispose();

        // Left false here, so a later disconnect seen by OnDisconnectedFromPhoton does not quit
        // the application.
        yourselfDisconnected_bool = false;


    }

    /// <summary>
    /// Caches per-button components by child name. If the client is already connected and inside
    /// the lobby when this scene loads, it opens the room list at once instead of the title
    /// buttons.
    /// </summary>
    void Start()
    {
        playerNum = 0;
        roomBtn = new Button[roomBtnObjects.Length];
        roomBtnImages = new Image[roomBtnObjects.Length];
        roomBtnPlayerNameFirstText = new TMP_Text[roomBtnObjects.Length];
        roomBtnPlayerNameSecondText = new TMP_Text[roomBtnObjects.Length];
        roomBtnMode = new TMP_Text[roomBtnObjects.Length];
        modeImages_list = new List<Image[]>();
        // Looked up by hierarchy path. An object at SoundObjects/SEObject with an AudioSource must
        // exist, or GetComponent is called on null and throws.
        selectSE = GameObject.Find("SoundObjects/SEObject").GetComponent<AudioSource>();
        roomSelectedMode = 0;
        for (int i = 0; i < roomBtnObjects.Length; i++)
        {
            roomBtn[i] = roomBtnObjects[i].GetComponent<Button>();
            roomBtnImages[i] = roomBtnObjects[i].GetComponent<Image>();
            // Each room button needs children named PlayerNameText_First, PlayerNameText_Second,
            // RoomModeText and the three ModeImage_ objects. A missing child makes Find return
            // null and this chain throw.
            roomBtnPlayerNameFirstText[i] = roomBtnObjects[i].transform.Find("PlayerNameText_First").GetComponent<TMP_Text>();
            roomBtnPlayerNameSecondText[i] = roomBtnObjects[i].transform.Find("PlayerNameText_Second").GetComponent<TMP_Text>();
            roomBtnMode[i] = roomBtnObjects[i].transform.Find("RoomModeText").GetComponent<TMP_Text>();

            // The Paint, Line, Shape order fixes which scene code highlights which icon: code 1
            // lights index 0, code 2 index 1, and code 3 index 2.
            Image[] temp_modeImages = new Image[3];
            temp_modeImages[0] = roomBtnObjects[i].transform.Find("ModeImage_Paint").GetComponent<Image>();
            temp_modeImages[1] = roomBtnObjects[i].transform.Find("ModeImage_Line").GetComponent<Image>();
            temp_modeImages[2] = roomBtnObjects[i].transform.Find("ModeImage_Shape").GetComponent<Image>();

            modeImages_list.Add(temp_modeImages);
        }
        roomName = "";
        // Inside the lobby already, the lobby-join event has passed, so the room list that
        // OnJoinedLobby would show is opened here.
        if (PhotonNetwork.connected == true && PhotonNetwork.insideLobby == true)
        {
            for (int i = 0; i < roomBtnObjects.Length; i++)
            {
                roomBtnObjects[i].SetActive(true);
            }
            if (multiBtn.activeSelf == true)
            {
                multiBtn.SetActive(false);
                soloBtn.SetActive(false);

            }
            foreach (GameObject go in roomBtnTabObjects)
            {
                go.SetActive(true);
            }
            roomBackBtn.SetActive(true);
        }
        Locked();
        joinRoom_bool = false;
        // Starting unlocked lets ClickedRoomBtn skip the password panel. unlocked_onlyOnce set
        // true keeps Update from replaying a room click at start-up.
        unlocked = true;
        unlocked_onlyOnce = true;
        escape_process = 0;
        // Two empty names, so the cheer screen shows blanks until a room is picked.
        inRoomPlayerName = new string[] { "", "" };

        // Closing disables only the Canvas component. ClickedJoinRoomBtn re-enables that same
        // component to show the warning again.
        colorAttentionCanvas.gameObject.GetComponentInChildren<Button>().onClick.AddListener(() =>
        {
            colorAttentionCanvas.enabled = false;
        });

    }
    /// <summary>
    /// Polled every frame for Escape, the mute key, the online player count, the force-exit flag,
    /// and a pending replay of the room click after unlocking.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape steps back one screen. From the title it quits; from the room list it
            // disconnects and returns to the title; from the mode or join choice it returns to the
            // list; from the cheer choice it returns to the join choice. Other values do nothing.
            switch (escape_process)
            {
                case 0:
                    Application.Quit();
                    break;
                case 1:
                    ClickedRoomBackBtn();
                    break;
                case 2:
                    ClickedModeBackBtn();
                    break;
                case 3:
                    ClickedCheerBackBtn();
                    break;
            }
        }

        // countOfPlayers is the server's count of players using this application, so the label
        // shows everyone online, not just this lobby. Offline, the label is cleared.
        if (PhotonNetwork.connected)
        {
            int temp_playernum = PhotonNetwork.countOfPlayers;
            if (this.playerNum != temp_playernum)
            {
                this.playerNum = temp_playernum;
                loginPlayerNumText.text = this.playerNum.ToString();
            }
        }
        else
        {
            playerNum = 0;
            loginPlayerNumText.text = "";
        }

        if (ForceExitFlag_bool == true)
        {
            ErrorText_ForceExit.SetActive(true);
            ForceExitFlag_bool = false;
        }

        // Replays the last room click so the screen is recomputed for the same room now that
        // unlocked is true. Setting the flag keeps it from repeating every frame.
        if (unlocked == true && unlocked_onlyOnce == false)
        {
            ClickedRoomBtn(roomName);
            unlocked_onlyOnce = true;
        }

        // The b key starts a coroutine from BGM_SE_MuteManagement that changes the mute state.
        if (Input.GetKeyDown("b") == true)
        {
            StartCoroutine(BGM_SE_MuteManagement.MuteStateChange());
            UnityEngine.Debug.Log("AudioSetting_Canvas.MixerChange()");
        }


    }

    /// <summary>
    /// Connects using the app version as the game version and hides the title buttons. The room
    /// list appears later from OnJoinedLobby, or the title buttons come back from the
    /// connection-failure callbacks.
    /// </summary>
    public void ClickedMultiBtn()
    {
        //Multi用接続
        PhotonNetwork.ConnectUsingSettings(useVersion);

        selectSE.Play();
        multiBtn.SetActive(false);
        soloBtn.SetActive(false);

    }
    /// <summary>
    /// Solo play skips the network and loads build index 4 through ClickedSoloModeBtn.
    /// </summary>
    public void ClickedSoloBtn()
    {
        selectSE.Play();

        ClickedSoloModeBtn(4);
        escape_process = 1;

    }

    /// <summary>
    /// Returns from the mode, join or password screens to the room list and forgets the picked
    /// room. Escape in state 2 also comes here.
    /// </summary>
    public void ClickedModeBackBtn()
    {
        roomName = "";
        passwordObj.SetActive(false);

        foreach (GameObject go in modeBtnObjects)
        {
            go.SetActive(false);
        }
        foreach (GameObject go in joinBtnObjects)
        {
            go.SetActive(false);
        }

        foreach (GameObject go in roomBtnObjects)
        {
            go.SetActive(true);
        }

        foreach (GameObject go in roomBtnTabObjects)
        {
            go.SetActive(true);
        }
        // The re-paint explanation comes back with the list. JoinBtnEnabled and joinBtnOnlyEnabled
        // hide it again.
        RePaintExplainObj.SetActive(true);

        backBtn.SetActive(false);
        roomBackBtn.SetActive(true);
        Locked();

        selectSE.Play();
        escape_process = 1;
    }

    /// <summary>
    /// Leaves the cheer screen for the join choice, undoing the cheer branch of
    /// ClickedWatchedRoomBtn.
    /// </summary>
    public void ClickedCheerBackBtn()
    {
        selectSE.Play();
        foreach (GameObject go in CheerBtnObjects)
        {
            go.SetActive(false);
        }
        foreach (GameObject go in joinBtnObjects)
        {
            go.SetActive(true);
        }
        backBtn.SetActive(true);
        cheerBackBtn.SetActive(false);
        escape_process = 2;
    }
    /// <summary>
    /// Goes back to the title. Online, it disconnects from Photon, which raises
    /// OnDisconnectedFromPhoton; offline, it hides the solo mode buttons instead. Either way the
    /// room list, tabs, blur image and explanation are hidden, and the two title buttons return.
    /// </summary>
    public void ClickedRoomBackBtn()
    {
        if (PhotonNetwork.connected)
        {
            UnityEngine.Debug.Log("Disconnnect!");
            PhotonNetwork.Disconnect();
        }
        else
        {
            UnityEngine.Debug.Log("NotConnect!");
            foreach (GameObject go in soloModeBtnObjects)
            {
                go.SetActive(false);
            }

        }
        foreach (GameObject go in roomBtnObjects)
        {
            go.SetActive(false);
        }
        foreach (GameObject go in roomBtnTabObjects)
        {
            go.SetActive(false);
        }

        roomBackBtn.SetActive(false);
        BlurImage_obj.SetActive(false);
        multiBtn.SetActive(true);
        soloBtn.SetActive(true);

        RePaintExplainObj.SetActive(false);
        selectSE.Play();
        escape_process = 0;
    }

    /// <summary>
    /// Like ClickedModeBackBtn, but it does not touch the mode buttons, the explanation object,
    /// roomBackBtn or escape_process. The room-full, not-found and join-failure paths all land
    /// here.
    /// </summary>
    public void ClickedJoinBackBtn()
    {
        roomName = "";
        passwordObj.SetActive(false);
        foreach (GameObject go in joinBtnObjects)
        {
            go.SetActive(false);
        }
        foreach (GameObject go in roomBtnObjects)
        {
            go.SetActive(true);
        }
        foreach (GameObject go in roomBtnTabObjects)
        {
            go.SetActive(true);
        }
        backBtn.SetActive(false);
        Locked();
        selectSE.Play();
    }

    /// <summary>
    /// Hides the notice object at the bottom of the title and plays the select sound.
    /// </summary>
    public void ClickedUrgeOKBtn()
    {
        selectSE.Play();
        urgeObject.SetActive(false);
    }

    /// <summary>
    /// Creates the room named roomName with scene code i. If the lobby already lists that name, it
    /// shows the already-created error and returns to the list. Options come from a fixed table by
    /// room name: Room01 to Room03 turn repaint, ink limit and player collision off, Room04 to
    /// Room06 turn all three on, and any other name leaves them off.
    /// </summary>
    public void ClickedModeBtn(int i)
    {
        selectSE.Play();

        //ここからロビー接続後CreateRoom前
        Dictionary<string, int> roomAllName = new Dictionary<string, int>();
        bool temp_createRoom = false;
        bool tempEnabled_repaint = false;
        bool tempEnabled_ink = false;
        bool tempEnabled_playercollision = false;
        // Dictionary.Add throws on a repeated key, so this relies on the room list holding each
        // name once.
        foreach (RoomInfo r in PhotonNetwork.GetRoomList())
        {
            roomAllName.Add(r.Name, r.PlayerCount);
        }

        foreach (string s in roomAllName.Keys)
        {
            if (s == roomName)
            {
                temp_createRoom = true;
            }
        }

        if (temp_createRoom == true)
        {
            // The name is taken, so the error is shown and the screen goes back to the list
            // through ClickedModeBackBtn.
            ErrorText_RoomCreated.SetActive(true);
            ClickedModeBackBtn();
        }
        else
        {

            if (temp_createRoom == false)
            {
                switch (roomName)
                {
                    case "Room01":
                        tempEnabled_repaint = false;
                        tempEnabled_ink = false;
                        tempEnabled_playercollision = false;
                        break;
                    case "Room02":

                        tempEnabled_repaint = false;
                        tempEnabled_ink = false;
                        tempEnabled_playercollision = false;
                        break;
                    case "Room03":

                        tempEnabled_repaint = false;
                        tempEnabled_ink = false;
                        tempEnabled_playercollision = false;
                        break;
                    case "Room04":

                        tempEnabled_repaint = true;
                        tempEnabled_ink = true;
                        tempEnabled_playercollision = true;
                        break;
                    case "Room05":

                        tempEnabled_repaint = true;
                        tempEnabled_ink = true;
                        tempEnabled_playercollision = true;
                        break;
                    case "Room06":

                        tempEnabled_repaint = true;
                        tempEnabled_ink = true;
                        tempEnabled_playercollision = true;
                        break;
                    default:
                        break;
                }
                // The creator plays rather than watches. joinRoom_bool stays false, so
                // OnJoinedRoom takes the creator branch.
                VariableScripts.ImGarrely_bool = false;
                RoomOptions options = new RoomOptions();
                options.IsVisible = true;
                options.IsOpen = true;
                // Capacity 20 matches the MAXPLAYERS checks on the list screen and in
                // joinWatchMode.
                options.MaxPlayers = MAXPLAYERS;
                ExitGames.Client.Photon.Hashtable temp_RoomProp = new ExitGames.Client.Photon.Hashtable();
                // The initial state puts the creator's name in the first-player slot, empty
                // strings in the second-player and spectator slots, 0f colours, null images and
                // zeroed states. The readers cast these entries to string, int and float, so
                // writing 0 instead of 0f would box an int and the float casts in
                // ClickedJoinRoomBtn would throw.
                temp_RoomProp.Add(VariableScripts.KEY_SCENECODE, i);
                temp_RoomProp.Add(VariableScripts.KEY_PLAYERNAME_1P, VariableScripts.MyName);
                temp_RoomProp.Add(VariableScripts.KEY_PLAYERNAME_2P, "");
                temp_RoomProp.Add(VariableScripts.KEY_PLAYERNAME_GALLERY, "");
                temp_RoomProp.Add(VariableScripts.KEY_GALLERY_WATCHED, false);
                temp_RoomProp.Add(VariableScripts.KEY_REPAINT_ENABLED, tempEnabled_repaint);
                temp_RoomProp.Add(VariableScripts.KEY_INK_LIMITED, tempEnabled_ink);
                temp_RoomProp.Add(VariableScripts.KEY_PLAYER_COLLISION, tempEnabled_playercollision);
                temp_RoomProp.Add(VariableScripts.PLAYER_INK_COLOR_R_1P, 0f);
                temp_RoomProp.Add(VariableScripts.PLAYER_INK_COLOR_G_1P, 0f);
                temp_RoomProp.Add(VariableScripts.PLAYER_INK_COLOR_B_1P, 0f);
                temp_RoomProp.Add(VariableScripts.PLAYER_INK_COLOR_NAME_1P, "");
                temp_RoomProp.Add(VariableScripts.PLAYER_INK_COLOR_R_2P, 0f);
                temp_RoomProp.Add(VariableScripts.PLAYER_INK_COLOR_G_2P, 0f);
                temp_RoomProp.Add(VariableScripts.PLAYER_INK_COLOR_B_2P, 0f);
                temp_RoomProp.Add(VariableScripts.PLAYER_INK_COLOR_NAME_2P, "");
                temp_RoomProp.Add(VariableScripts.PLAYER_IMAGE_BYTE_1P, null);
                temp_RoomProp.Add(VariableScripts.PLAYER_IMAGE_STATE_1P, new int[2] { 0, 0 });
                temp_RoomProp.Add(VariableScripts.PLAYER_IMAGE_BYTE_2P, null);
                temp_RoomProp.Add(VariableScripts.PLAYER_IMAGE_STATE_2P, new int[2] { 0, 0 });
                temp_RoomProp.Add(VariableScripts.PLAYER_TYPE_STATE_1P, 0);
                temp_RoomProp.Add(VariableScripts.PLAYER_TYPE_STATE_2P, 0);

                options.CustomRoomProperties = temp_RoomProp;
                // Only the keys listed here travel with RoomInfo into the lobby list. The
                // lobby-side code reads the scene code, both name keys and the first player's
                // colour keys, so dropping any of them breaks the int and float casts there.
                options.CustomRoomPropertiesForLobby = new string[] { VariableScripts.KEY_SCENECODE, VariableScripts.KEY_PLAYERNAME_1P, VariableScripts.KEY_PLAYERNAME_2P, VariableScripts.KEY_PLAYERNAME_GALLERY, VariableScripts.KEY_GALLERY_WATCHED, VariableScripts.KEY_REPAINT_ENABLED, VariableScripts.KEY_INK_LIMITED, VariableScripts.KEY_PLAYER_COLLISION,
                                                                                    VariableScripts.PLAYER_INK_COLOR_R_1P,VariableScripts.PLAYER_INK_COLOR_G_1P,VariableScripts.PLAYER_INK_COLOR_B_1P,VariableScripts.PLAYER_INK_COLOR_NAME_1P,
                                                                                    VariableScripts.PLAYER_INK_COLOR_R_2P,VariableScripts.PLAYER_INK_COLOR_G_2P,VariableScripts.PLAYER_INK_COLOR_B_2P,VariableScripts.PLAYER_INK_COLOR_NAME_2P,
                                                                                    VariableScripts.PLAYER_IMAGE_BYTE_1P,VariableScripts.PLAYER_IMAGE_STATE_1P,VariableScripts.PLAYER_IMAGE_BYTE_2P,VariableScripts.PLAYER_IMAGE_STATE_2P,VariableScripts.PLAYER_TYPE_STATE_1P,VariableScripts.PLAYER_TYPE_STATE_2P };// TyupedLobby.Default or null
                // With no lobby given, PUN places the room in the lobby currently in use, whose
                // list this screen shows.
                PhotonNetwork.CreateRoom(roomName, options, null);
            }
        }
    }

    /// <summary>
    /// Loads the scene at build index i with no network setup.
    /// </summary>
    public void ClickedSoloModeBtn(int i)
    {

        SceneManager.LoadScene(i);

    }

    /// <summary>
    /// Handles a press on a room button, and also the replay from Update. It records the room,
    /// reads the lobby list for that room's player count, names and scene code, and then chooses
    /// the next screen.
    /// </summary>
    public void ClickedRoomBtn(string BtnName)
    {
        selectSE.Play();

        roomName = BtnName;

        // The password manager learns which room the password is for before any panel is shown.
        inputPasswordManager.GetRoomName(roomName);

        roomBackBtn.SetActive(false);
        Dictionary<string, int> temp_roomAllName = new Dictionary<string, int>();
        Dictionary<string, string> temp_firstPlayer_roomAllName = new Dictionary<string, string>();
        Dictionary<string, string> temp_secondPlayer_roomAllName = new Dictionary<string, string>();
        Dictionary<string, int> temp_modeSelect_roomAllName = new Dictionary<string, int>();
        bool OkExist = false;
        foreach (RoomInfo r in PhotonNetwork.GetRoomList())
        {
            temp_roomAllName.Add(r.Name, r.PlayerCount);
            temp_firstPlayer_roomAllName.Add(r.Name, (string)r.CustomProperties[VariableScripts.KEY_PLAYERNAME_1P]);
            temp_secondPlayer_roomAllName.Add(r.Name, (string)r.CustomProperties[VariableScripts.KEY_PLAYERNAME_2P]);
            temp_modeSelect_roomAllName.Add(r.Name, (int)r.CustomProperties[VariableScripts.KEY_SCENECODE]);
        }

        // A match copies that room's scene code and both names for the watch and cheer screens.
        foreach (string s in temp_roomAllName.Keys)
        {
            if (s == BtnName)
            {
                OkExist = true;
                roomSelectedMode = temp_modeSelect_roomAllName[s];

                inRoomPlayerName[0] = temp_firstPlayer_roomAllName[s];
                inRoomPlayerName[1] = temp_secondPlayer_roomAllName[s];
            }
        }

        if (OkExist == true)
        {

            // For an existing room with no second player, unlocked, fewer than 19 people show both
            // join and watch. With 19 or more, only join is shown, keeping the last of 20 places
            // for the second player; for example, 19 people leads to joinBtnOnlyEnabled. A room
            // with a second player, or any existing room while locked, allows watching only.
            if (temp_secondPlayer_roomAllName[BtnName] == "")
            {
                if (unlocked == true)
                {
                    if (temp_roomAllName[BtnName] < 19)
                        JoinBtnEnabled();
                    else
                        joinBtnOnlyEnabled();

                }
                else
                    WatchBtnOnlyEnabled();

            }
            else
            {
                WatchBtnOnlyEnabled();

            }
        }
        else if (OkExist == false && unlocked == true)
        {
            // A name missing from the list means no room exists. When unlocked, ModeBtnEnabled
            // creates it right away with scene code 1.
            ModeBtnEnabled(BtnName);
        }

        // While locked, the password panel also opens: placed for joining if the room exists, and
        // for creating if it does not.
        if (unlocked == false)
        {
            if (OkExist == true)
            {
                PasswordObjectVisualized(joinSelectPos);
            }
            else
            {
                PasswordObjectVisualized(modeSelectPos);
            }
        }

        UnityEngine.Debug.Log("CreateRoom : " + OkExist + "\nunlocked : " + unlocked.ToString());
        // Escape from any of these screens now goes through ClickedModeBackBtn.
        escape_process = 2;
    }

    /// <summary>
    /// Joins the picked room as the second player after checking that it still exists, that its
    /// second slot is empty, and that the two colours differ.
    /// </summary>
    public void ClickedJoinRoomBtn()
    {
        selectSE.Play();
        Dictionary<string, int> temp_roomAllName = new Dictionary<string, int>();
        Dictionary<string, string> temp_secondPlayer_roomAllName = new Dictionary<string, string>();
        int tempJoinRoomInt = 0;
        RoomInfo SelectedRoomInfo = null;
        foreach (RoomInfo r in PhotonNetwork.GetRoomList())
        {
            temp_roomAllName.Add(r.Name, r.PlayerCount);
            temp_secondPlayer_roomAllName.Add(r.Name, (string)r.CustomProperties[VariableScripts.KEY_PLAYERNAME_2P]);
            if (r.Name == roomName)
            {
                SelectedRoomInfo = r;
            }
        }

        // tempJoinRoomInt is the room's player count, left at 0 when the room is gone. An absent
        // room and a room reported with zero players are both treated as not found.
        foreach (string s in temp_roomAllName.Keys)
        {
            if (s == roomName)
            {
                tempJoinRoomInt = temp_roomAllName[s];
            }
        }

        if (tempJoinRoomInt > 0)
        {
            if (temp_secondPlayer_roomAllName[roomName] == "")
            {
                if (SelectedRoomInfo != null)
                {
                    var customRoomProp = SelectedRoomInfo.CustomProperties;
                    var color_r_1p = (float)customRoomProp[VariableScripts.PLAYER_INK_COLOR_R_1P];
                    var color_g_1p = (float)customRoomProp[VariableScripts.PLAYER_INK_COLOR_G_1P];
                    var color_b_1p = (float)customRoomProp[VariableScripts.PLAYER_INK_COLOR_B_1P];

                    UnityEngine.Debug.Log("PS:" + OptionManager.PlayerColorSelect.mode);
                    UnityEngine.Debug.Log("r" + color_r_1p.ToString() + ":" + OptionManager.PlayerColorSelect.color.r.ToString());
                    UnityEngine.Debug.Log("g" + color_g_1p.ToString() + ":" + OptionManager.PlayerColorSelect.color.g.ToString());
                    UnityEngine.Debug.Log("b" + color_b_1p.ToString() + ":" + OptionManager.PlayerColorSelect.color.b.ToString());
                    // The joiner's colour comes from a ColorPaletteManager in the scene.
                    // FindObjectOfType must find one, or the call on its result throws.
                    var selectedColor = FindObjectOfType<ColorPaletteManager>().SelectedColor_SoloGame();

                    // 参加側が選んでいて、部屋が作られている側の色と部屋を作った側の色が同じだったら参加できない
                    if (OptionManager.PlayerColorSelect.mode == "user_select" &&
                        color_r_1p == selectedColor.r &&
                        color_g_1p == selectedColor.g &&
                        color_b_1p == selectedColor.b)
                    {
                        // Reached only on an exact float match: a creator at (1, 0, 0) and a
                        // joiner who picked (1, 0, 0) in user_select mode stop here. Returning
                        // before joinRoom_bool is set leaves no join in progress.
                        colorAttentionCanvas.enabled = true;
                        return;
                    }
                }

                // These flags must be set before JoinRoom, because OnJoinedRoom reads
                // joinRoom_bool and ImGarrely_bool to choose which name slot to fill. false here
                // selects the second-player slot.
                joinRoom_bool = true;
                VariableScripts.ImGarrely_bool = false;
                foreach (GameObject go in joinBtnObjects)
                {
                    go.GetComponent<PlayerAttributeSettingBtn>().joinGame_bool = true;

                }
                PhotonNetwork.JoinRoom(roomName);
            }
            else
            {
                // A filled second-player slot sends the user back to the list with the room-full
                // error.
                ErrorText_RoomFull.SetActive(true);
                ClickedJoinBackBtn();
            }

        }
        else
        {
            // The room vanished from the list between the click and now, so the not-found error is
            // shown and the list returns.
            ErrorText_RoomNotFound.SetActive(true);
            ClickedJoinBackBtn();

        }
    }

    /// <summary>
    /// For scene code 1, the spectator first picks whom to cheer for on the cheer screen, which
    /// shows both player names. Other codes join as a spectator at once.
    /// </summary>
    public void ClickedWatchedRoomBtn()
    {
        if (roomSelectedMode == 1)
        {
            selectSE.Play();
            foreach (GameObject go in joinBtnObjects)
            {
                go.SetActive(false);
            }
            foreach (GameObject go in CheerBtnObjects)
            {
                go.SetActive(true);
            }

            backBtn.SetActive(false);
            cheerBackBtn.SetActive(true);

            cheerPlsyerNameText[0].text = inRoomPlayerName[0];
            cheerPlsyerNameText[1].text = inRoomPlayerName[1];

            escape_process = 3;
        }
        else
        {
            joinWatchMode();
        }

    }

    /// <summary>
    /// Each cheer button stores its choice in VariableScripts.CheerStatus_GALLERY (1, 2 or 0)
    /// before joining as a spectator.
    /// </summary>
    public void ClickedCheer1PBtn()
    {
        VariableScripts.CheerStatus_GALLERY = 1;
        joinWatchMode();
    }

    public void ClickedCheer2PBtn()
    {
        VariableScripts.CheerStatus_GALLERY = 2;
        joinWatchMode();
    }

    public void ClickedNeutralBtn()
    {
        VariableScripts.CheerStatus_GALLERY = 0;
        joinWatchMode();
    }

    /// <summary>
    /// Joins the picked room as a spectator after re-reading the lobby list for its player count
    /// and second-player name.
    /// </summary>
    private void joinWatchMode()
    {
        selectSE.Play();
        Dictionary<string, int> temp_roomAllName = new Dictionary<string, int>();
        Dictionary<string, string> temp_secondPlayer_roomAllName = new Dictionary<string, string>();
        int tempJoinRoomInt = 0;
        foreach (RoomInfo r in PhotonNetwork.GetRoomList())
        {
            temp_roomAllName.Add(r.Name, r.PlayerCount);
            temp_secondPlayer_roomAllName.Add(r.Name, (string)r.CustomProperties[VariableScripts.KEY_PLAYERNAME_2P]);
        }

        foreach (string s in temp_roomAllName.Keys)
        {
            if (s == roomName)
            {
                tempJoinRoomInt = temp_roomAllName[s];
            }
        }

        //2P側の例外確認時は、注目者を募らなくてよくなるけど人数のOVERFLOWで参加できないパターンはありうるので、
        //一応確認するように拡張させて確認する。
        if (tempJoinRoomInt > 0)
        {
            // While the second-player slot is empty, a spectator may join only below 19 people, so
            // the 20th place stays free for a second player. Once the slot is filled, spectators
            // may fill the room up to 20. For example, 19 people with an empty slot gives
            // room-full, but 19 with the slot filled lets the spectator in as the 20th.
            if (temp_secondPlayer_roomAllName[roomName] == "")
            {
                if (temp_roomAllName[roomName] < 19)
                {
                    // ImGarrely_bool true makes OnJoinedRoom write this client's name into the
                    // spectator slot instead of the second-player slot.
                    VariableScripts.ImGarrely_bool = true;
                    joinRoom_bool = true;
                    foreach (GameObject go in joinBtnObjects)
                    {
                        go.GetComponent<PlayerAttributeSettingBtn>().joinGame_bool = true;

                    }
                    PhotonNetwork.JoinRoom(roomName);
                }
                else
                {
                    ErrorText_RoomFull.SetActive(true);
                    ClickedJoinBackBtn();
                }

            }
            else
            {
                if (temp_roomAllName[roomName] < MAXPLAYERS)
                {
                    VariableScripts.ImGarrely_bool = true;
                    joinRoom_bool = true;
                    foreach (GameObject go in joinBtnObjects)
                    {
                        go.GetComponent<PlayerAttributeSettingBtn>().joinGame_bool = true;

                    }
                    PhotonNetwork.JoinRoom(roomName);
                }
                else
                {
                    ErrorText_RoomFull.SetActive(true);
                    ClickedJoinBackBtn();
                }
            }
        }
        else
        {
            ErrorText_RoomNotFound.SetActive(true);
            ClickedJoinBackBtn();
        }
    }
    /// <summary>
    /// PUN callback after entering the lobby. It shows the room buttons, tabs, blur and explanation
    /// and sets Escape to the room-list state; OnReceivedRoomListUpdate fills in the button
    /// contents.
    /// </summary>
    private void OnJoinedLobby()
    {
        for (int i = 0; i < roomBtnObjects.Length; i++)
        {
            roomBtnObjects[i].SetActive(true);
        }
        foreach (GameObject go in roomBtnTabObjects)
        {
            go.SetActive(true);
        }
        BlurImage_obj.SetActive(true);
        roomBackBtn.SetActive(true);
        RePaintExplainObj.SetActive(true);
        escape_process = 1;
    }

    /// <summary>
    /// Runs on entering a room, whether this client created it or joined it.
    /// </summary>
    private void OnJoinedRoom()
    {
        // The whole property table is read here and written back below, so unchanged keys are sent
        // again along with the new name.
        var customRoomProp = PhotonNetwork.room.CustomProperties;
        //例外事項により分岐、入室者の名前がどこに登録されるか決定してプロパティに人を突き込む

        if (joinRoom_bool == true)
        {


            if (VariableScripts.ImGarrely_bool == false)
            {
                customRoomProp[VariableScripts.KEY_PLAYERNAME_2P] = VariableScripts.MyName;
            }
            else if (VariableScripts.ImGarrely_bool == true)
            {
                customRoomProp[VariableScripts.KEY_PLAYERNAME_GALLERY] = VariableScripts.MyName;
            }
        }
        else
        {
            // The creator's branch sets the Photon player name to
            // VariableScripts.PLAYER_ATTRIBUTE_PLAYER and leaves the name slots alone, since
            // ClickedModeBtn already put its name in the first-player slot.
            PhotonNetwork.playerName = VariableScripts.PLAYER_ATTRIBUTE_PLAYER;

        }
        PhotonNetwork.room.SetCustomProperties(customRoomProp);
        // The scene loaded is the room's scene code, so a creator goes to the code passed to
        // ClickedModeBtn and a joiner goes to the creator's choice.
        SceneManager.LoadScene((int)PhotonNetwork.room.CustomProperties[VariableScripts.KEY_SCENECODE]);
        // Pausing PUN's message queue stops incoming network messages from being dispatched while
        // the scene changes. LoadScene completes after this frame, so the pause is already in
        // place, and messages stay queued until something sets it back to true.
        PhotonNetwork.isMessageQueueRunning = false;
    }


    /// <summary>
    /// Creates the room at once with scene code 1; no mode screen is shown.
    /// </summary>
    private void ModeBtnEnabled(string rn)
    {
        roomName = rn;
        ClickedModeBtn(1);
    }

    /// <summary>
    /// Replaces the room list with the join choice, with both join buttons white and usable.
    /// </summary>
    private void JoinBtnEnabled()
    {
        foreach (GameObject go in roomBtnObjects)
        {
            go.SetActive(false);
        }
        foreach (GameObject go in roomBtnTabObjects)
        {
            go.SetActive(false);
        }
        foreach (GameObject go in joinBtnObjects)
        {
            go.SetActive(true);
            go.GetComponent<Button>().interactable = true;
            go.GetComponent<Image>().color = EMPTYCOLOR;
        }
        RePaintExplainObj.SetActive(false);
        backBtn.SetActive(true);
    }

    /// <summary>
    /// Same as JoinBtnEnabled, then greys out and disables joinBtnObjects[1], leaving only index 0
    /// usable.
    /// </summary>
    private void joinBtnOnlyEnabled()
    {
        foreach (GameObject go in roomBtnObjects)
        {
            go.SetActive(false);
        }
        foreach (GameObject go in roomBtnTabObjects)
        {
            go.SetActive(false);
        }
        foreach (GameObject go in joinBtnObjects)
        {
            go.SetActive(true);
            go.GetComponent<Button>().interactable = true;
            go.GetComponent<Image>().color = EMPTYCOLOR;
        }
        RePaintExplainObj.SetActive(false);
        joinBtnObjects[1].GetComponent<Button>().interactable = false;
        joinBtnObjects[1].GetComponent<Image>().color = NOTENTERCOLOR;
        backBtn.SetActive(true);
    }

    /// <summary>
    /// Leaves only joinBtnObjects[1] usable. Unlike the other two screens, it leaves the re-paint
    /// explanation in whatever state it was in.
    /// </summary>
    private void WatchBtnOnlyEnabled()
    {
        foreach (GameObject go in roomBtnObjects)
        {
            go.SetActive(false);
        }
        foreach (GameObject go in roomBtnTabObjects)
        {
            go.SetActive(false);
        }
        foreach (GameObject go in joinBtnObjects)
        {
            go.SetActive(true);
            go.GetComponent<Button>().interactable = true;
            go.GetComponent<Image>().color = EMPTYCOLOR;
        }
        joinBtnObjects[0].GetComponent<Button>().interactable = false;
        joinBtnObjects[0].GetComponent<Image>().color = NOTENTERCOLOR;
        backBtn.SetActive(true);
    }

    /// <summary>
    /// Initial connection failure. It shows the server error, brings back the title buttons if they
    /// were hidden, and hides the room list.
    /// </summary>
    private void OnFailedToConnectToPhoton(DisconnectCause cause)
    {

        ErrorText_NotConnectServer.SetActive(true);
        UnityEngine.Debug.Log("Failed : " + cause.ToString());
        if (multiBtn.activeSelf == false)
        {
            multiBtn.SetActive(true);
            soloBtn.SetActive(true);
        }
        foreach (GameObject go in roomBtnObjects)
        {
            go.SetActive(false);
        }

        foreach (GameObject go in roomBtnTabObjects)
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// The same screen reset, for a connection that fails after it was established.
    /// </summary>
    private void OnConnectionFail(DisconnectCause cause)
    {
        ErrorText_NotConnectServer.SetActive(true);
        UnityEngine.Debug.Log("OnConnectionFail : " + cause.ToString());
        if (multiBtn.activeSelf == false)
        {
            multiBtn.SetActive(true);
            soloBtn.SetActive(true);
        }
        foreach (GameObject go in roomBtnObjects)
        {
            go.SetActive(false);
        }
        foreach (GameObject go in roomBtnTabObjects)
        {
            go.SetActive(false);
        }
    }
    /// <summary>
    /// Clears the join flags set before JoinRoom so a later room entry is not read as a join. It
    /// then reports the room as not found and goes back to the list.
    /// </summary>
    private void OnPhotonJoinRoomFailed()
    {
        UnityEngine.Debug.Log("Room cannot connect.");
        joinRoom_bool = false;
        foreach (GameObject go in joinBtnObjects)
        {
            go.GetComponent<PlayerAttributeSettingBtn>().joinGame_bool = false;
        }
        ErrorText_RoomNotFound.SetActive(true);
        ClickedJoinBackBtn();
    }
    /// <summary>
    /// Repaints the room buttons whenever PUN delivers a new lobby list. Rooms named Room01 to
    /// Room06 are drawn on buttons 0 to 5. Each drawn button is removed from temporary copies of
    /// the parallel arrays, and whatever is left in those copies, meaning rooms not in the list, is
    /// reset to the empty look.
    /// </summary>
    private void OnReceivedRoomListUpdate()
    {
        UnityEngine.Debug.Log("OnReceivedRoomListUpdate");
        Dictionary<string, int> temp_roomAllName = new Dictionary<string, int>();
        Dictionary<string, string> temp_firstPlayer_roomAllName = new Dictionary<string, string>();
        Dictionary<string, string> temp_secondPlayer_roomAllName = new Dictionary<string, string>();
        Dictionary<string, int> temp_modeSelect_roomAllName = new Dictionary<string, int>();
        // Only these copies are trimmed below; the fields keep every button for the next update.
        List<Image> temp_roomBtnImages = new List<Image>(roomBtnImages);
        List<Button> temp_roomBtn = new List<Button>(roomBtn);
        List<int> roomFlag = new List<int>();

        List<TMP_Text> temp_roomBtnPlayerNameFirstText = new List<TMP_Text>(roomBtnPlayerNameFirstText);
        List<TMP_Text> temp_roomBtnPlayerNameSecondText = new List<TMP_Text>(roomBtnPlayerNameSecondText);
        List<TMP_Text> temp_RoomBtnMode = new List<TMP_Text>(roomBtnMode);

        List<Image[]> temp_modeimages_list = new List<Image[]>(modeImages_list);

        for (int i = 0; i < roomBtnObjects.Length; i++)
        {
            roomFlag.Add(0);
        }

        // Names outside Room01 to Room06 fall to the default case below and are not drawn.
        foreach (RoomInfo r in PhotonNetwork.GetRoomList())
        {
            temp_roomAllName.Add(r.Name, r.PlayerCount);
            temp_firstPlayer_roomAllName.Add(r.Name, (string)r.CustomProperties[VariableScripts.KEY_PLAYERNAME_1P]);
            temp_secondPlayer_roomAllName.Add(r.Name, (string)r.CustomProperties[VariableScripts.KEY_PLAYERNAME_2P]);
            temp_modeSelect_roomAllName.Add(r.Name, (int)r.CustomProperties[VariableScripts.KEY_SCENECODE]);
            UnityEngine.Debug.Log("FirstPlayer_A : " + (string)r.CustomProperties[VariableScripts.KEY_PLAYERNAME_1P]);
            UnityEngine.Debug.Log("SecondPlayer_A : " + (string)r.CustomProperties[VariableScripts.KEY_PLAYERNAME_2P]);
        }

        foreach (string s in temp_roomAllName.Keys)
        {
            switch (s)
            {
                // Worked case for index 0 with 2 players, names A and B, and scene code 2. Icon 1
                // turns white at 33 while icons 0 and 2 turn gray at 26. The button turns yellow
                // then green and stays clickable because 2 ≤ 19, and it is then dropped from the
                // reset lists.
                case "Room01":
                    var room01_index = 0;
                    roomBtnPlayerNameFirstText[room01_index].text = temp_firstPlayer_roomAllName[s];
                    roomBtnPlayerNameSecondText[room01_index].text = temp_secondPlayer_roomAllName[s];
                    UnityEngine.Debug.Log("roomUpdate\n1P : " + temp_firstPlayer_roomAllName[s] + "\n2P : " + temp_secondPlayer_roomAllName[s]);

                    // Scene code j + 1 highlights icon j. A code outside 1 to 3 leaves all three
                    // icons gray and small.
                    for (int j = 0; j < modeImages_list[room01_index].Length; j++)
                    {
                        if (temp_modeSelect_roomAllName[s] == j + 1)
                        {
                            modeImages_list[room01_index][j].color = Color.white;
                            modeImages_list[room01_index][j].rectTransform.sizeDelta = new Vector2(SELECT_SIZE, SELECT_SIZE);
                        }
                        else
                        {
                            modeImages_list[room01_index][j].color = Color.gray;
                            modeImages_list[room01_index][j].rectTransform.sizeDelta = new Vector2(NON_SELECT_SIZE, NON_SELECT_SIZE);
                        }
                    }
                    if (roomBtnPlayerNameFirstText[room01_index].text != "")
                    {
                        roomBtn[room01_index].interactable = true;
                        roomBtnImages[room01_index].color = WAITCOLOR;
                        roomFlag[room01_index] = 1;

                        UnityEngine.Debug.Log("1Pがいます");
                    }
                    // The second-name check runs after the first, so a room with both names ends
                    // up green.
                    if (roomBtnPlayerNameSecondText[room01_index].text != "")
                    {
                        roomBtnImages[room01_index].color = PLAYERMAXCOLOR;
                        roomFlag[room01_index] = 2;
                        UnityEngine.Debug.Log("2Pもいます");
                    }


                    // A listed room with zero players has its names, mode text and icon colours
                    // cleared, but the icon sizes set above remain.
                    if (temp_roomAllName[s] == 0)
                    {
                        roomBtn[room01_index].interactable = true;
                        roomBtnPlayerNameFirstText[room01_index].text = "";
                        roomBtnPlayerNameSecondText[room01_index].text = "";
                        roomBtnMode[room01_index].text = COLORCODE_BLACK;
                        modeImages_list[room01_index][0].color = Color.gray;
                        modeImages_list[room01_index][1].color = Color.gray;
                        modeImages_list[room01_index][2].color = Color.gray;
                        UnityEngine.Debug.Log("誰もいません。");
                    }

                    // Up to 19 players the button stays clickable; exactly 20 paints it red and
                    // disables it.
                    if (temp_roomAllName[s] <= 19)
                        roomBtn[room01_index].interactable = true;
                    else if (temp_roomAllName[s] == MAXPLAYERS)
                    {
                        roomBtnImages[room01_index].color = ROOMMAXCOLOR;
                        roomBtn[room01_index].interactable = false;
                    }

                    // Removing at the same index from all six copies keeps them parallel, so the
                    // reset loop's index i names the same button in each.
                    for (int i = 0; i < temp_roomBtn.Count; i++)
                    {
                        if (temp_roomBtn[i] == roomBtn[room01_index])
                        {
                            temp_roomBtn.RemoveAt(i);
                            temp_roomBtnImages.RemoveAt(i);

                            temp_roomBtnPlayerNameFirstText.RemoveAt(i);
                            temp_roomBtnPlayerNameSecondText.RemoveAt(i);
                            temp_RoomBtnMode.RemoveAt(i);

                            temp_modeimages_list.RemoveAt(i);
                        }
                    }
                    break;
                // Same steps as Room01, for button index 1.
                case "Room02":

                    var room02_index = 1;
                    roomBtnPlayerNameFirstText[room02_index].text = temp_firstPlayer_roomAllName[s];
                    roomBtnPlayerNameSecondText[room02_index].text = temp_secondPlayer_roomAllName[s];

                    for (int j = 0; j < modeImages_list[room02_index].Length; j++)
                    {
                        if (temp_modeSelect_roomAllName[s] == j + 1)
                        {
                            modeImages_list[room02_index][j].color = Color.white;
                            modeImages_list[room02_index][j].rectTransform.sizeDelta = new Vector2(SELECT_SIZE, SELECT_SIZE);
                        }
                        else
                        {
                            modeImages_list[room02_index][j].color = Color.gray;
                            modeImages_list[room02_index][j].rectTransform.sizeDelta = new Vector2(NON_SELECT_SIZE, NON_SELECT_SIZE);
                        }
                    }

                    if (roomBtnPlayerNameFirstText[room02_index].text != "")
                    {
                        roomBtn[room02_index].interactable = true;
                        roomBtnImages[room02_index].color = WAITCOLOR;
                        roomFlag[room02_index] = 1;
                    }
                    if (roomBtnPlayerNameSecondText[room02_index].text != "")
                    {
                        roomBtnImages[room02_index].color = PLAYERMAXCOLOR;
                        roomFlag[room02_index] = 2;
                    }

                    if (temp_roomAllName[s] == 0)
                    {
                        roomBtn[room02_index].interactable = true;
                        roomBtnPlayerNameFirstText[room02_index].text = "";
                        roomBtnPlayerNameSecondText[room02_index].text = "";
                        roomBtnMode[room02_index].text = COLORCODE_BLACK;
                        modeImages_list[room02_index][0].color = Color.gray;
                        modeImages_list[room02_index][1].color = Color.gray;
                        modeImages_list[room02_index][2].color = Color.gray;
                    }
                    if (temp_roomAllName[s] <= 19)
                        roomBtn[room02_index].interactable = true;
                    else if (temp_roomAllName[s] == MAXPLAYERS)
                    {
                        roomBtnImages[room02_index].color = ROOMMAXCOLOR;
                        roomBtn[room02_index].interactable = false;
                    }
                    for (int i = 0; i < temp_roomBtn.Count; i++)
                    {
                        if (temp_roomBtn[i] == roomBtn[room02_index])
                        {
                            temp_roomBtn.RemoveAt(i);
                            temp_roomBtnImages.RemoveAt(i);

                            temp_roomBtnPlayerNameFirstText.RemoveAt(i);
                            temp_roomBtnPlayerNameSecondText.RemoveAt(i);
                            temp_RoomBtnMode.RemoveAt(i);

                            temp_modeimages_list.RemoveAt(i);
                        }
                    }
                    break;
                // Same steps as Room01, for button index 2.
                case "Room03":

                    var room03_index = 2;
                    roomBtnPlayerNameFirstText[room03_index].text = temp_firstPlayer_roomAllName[s];
                    roomBtnPlayerNameSecondText[room03_index].text = temp_secondPlayer_roomAllName[s];


                    for (int j = 0; j < modeImages_list[room03_index].Length; j++)
                    {
                        if (temp_modeSelect_roomAllName[s] == j + 1)
                        {
                            modeImages_list[room03_index][j].color = Color.white;
                            modeImages_list[room03_index][j].rectTransform.sizeDelta = new Vector2(SELECT_SIZE, SELECT_SIZE);
                        }
                        else
                        {
                            modeImages_list[room03_index][j].color = Color.gray;
                            modeImages_list[room03_index][j].rectTransform.sizeDelta = new Vector2(NON_SELECT_SIZE, NON_SELECT_SIZE);
                        }
                    }

                    if (roomBtnPlayerNameFirstText[room03_index].text != "")
                    {
                        roomBtn[room03_index].interactable = true;
                        roomBtnImages[room03_index].color = WAITCOLOR;
                        roomFlag[room03_index] = 1;
                    }
                    if (roomBtnPlayerNameSecondText[room03_index].text != "")
                    {
                        roomBtnImages[room03_index].color = PLAYERMAXCOLOR;
                        roomFlag[room03_index] = 2;
                    }

                    if (temp_roomAllName[s] == 0)
                    {
                        roomBtn[room03_index].interactable = true;
                        roomBtnPlayerNameFirstText[room03_index].text = "";
                        roomBtnPlayerNameSecondText[room03_index].text = "";
                        roomBtnMode[room03_index].text = COLORCODE_BLACK;
                        modeImages_list[room03_index][0].color = Color.gray;
                        modeImages_list[room03_index][1].color = Color.gray;
                        modeImages_list[room03_index][2].color = Color.gray;
                    }
                    if (temp_roomAllName[s] <= 19)
                        roomBtn[room03_index].interactable = true;
                    else if (temp_roomAllName[s] == MAXPLAYERS)
                    {
                        roomBtnImages[room03_index].color = ROOMMAXCOLOR;
                        roomBtn[room03_index].interactable = false;
                    }
                    for (int i = 0; i < temp_roomBtn.Count; i++)
                    {
                        if (temp_roomBtn[i] == roomBtn[room03_index])
                        {
                            temp_roomBtn.RemoveAt(i);
                            temp_roomBtnImages.RemoveAt(i);

                            temp_roomBtnPlayerNameFirstText.RemoveAt(i);
                            temp_roomBtnPlayerNameSecondText.RemoveAt(i);
                            temp_RoomBtnMode.RemoveAt(i);

                            temp_modeimages_list.RemoveAt(i);
                        }
                    }
                    break;
                // Same steps as Room01, for button index 3.
                case "Room04":

                    var room04_index = 3;
                    roomBtnPlayerNameFirstText[room04_index].text = temp_firstPlayer_roomAllName[s];
                    roomBtnPlayerNameSecondText[room04_index].text = temp_secondPlayer_roomAllName[s];


                    for (int j = 0; j < modeImages_list[room04_index].Length; j++)
                    {
                        if (temp_modeSelect_roomAllName[s] == j + 1)
                        {
                            modeImages_list[room04_index][j].color = Color.white;
                            modeImages_list[room04_index][j].rectTransform.sizeDelta = new Vector2(SELECT_SIZE, SELECT_SIZE);
                        }
                        else
                        {
                            modeImages_list[room04_index][j].color = Color.gray;
                            modeImages_list[room04_index][j].rectTransform.sizeDelta = new Vector2(NON_SELECT_SIZE, NON_SELECT_SIZE);
                        }
                    }

                    if (roomBtnPlayerNameFirstText[room04_index].text != "")
                    {
                        roomBtn[room04_index].interactable = true;
                        roomBtnImages[room04_index].color = WAITCOLOR;
                        roomFlag[room04_index] = 1;
                    }
                    if (roomBtnPlayerNameSecondText[room04_index].text != "")
                    {
                        roomBtnImages[room04_index].color = PLAYERMAXCOLOR;
                        roomFlag[room04_index] = 2;
                    }

                    if (temp_roomAllName[s] == 0)
                    {
                        roomBtn[room04_index].interactable = true;
                        roomBtnPlayerNameFirstText[room04_index].text = "";
                        roomBtnPlayerNameSecondText[room04_index].text = "";
                        roomBtnMode[room04_index].text = COLORCODE_BLACK;
                        modeImages_list[room04_index][0].color = Color.gray;
                        modeImages_list[room04_index][1].color = Color.gray;
                        modeImages_list[room04_index][2].color = Color.gray;
                    }
                    if (temp_roomAllName[s] <= 19)
                        roomBtn[room04_index].interactable = true;
                    else if (temp_roomAllName[s] == MAXPLAYERS)
                    {
                        roomBtnImages[room04_index].color = ROOMMAXCOLOR;
                        roomBtn[room04_index].interactable = false;
                    }
                    for (int i = 0; i < temp_roomBtn.Count; i++)
                    {
                        if (temp_roomBtn[i] == roomBtn[room04_index])
                        {
                            temp_roomBtn.RemoveAt(i);
                            temp_roomBtnImages.RemoveAt(i);

                            temp_roomBtnPlayerNameFirstText.RemoveAt(i);
                            temp_roomBtnPlayerNameSecondText.RemoveAt(i);
                            temp_RoomBtnMode.RemoveAt(i);

                            temp_modeimages_list.RemoveAt(i);
                        }
                    }
                    break;
                // Steps as for Room01 on index 4. Here the zero-player reset is the else branch of
                // the second-name check.
                case "Room05":
                    var room05_index = 4;
                    roomBtnPlayerNameFirstText[room05_index].text = temp_firstPlayer_roomAllName[s];
                    roomBtnPlayerNameSecondText[room05_index].text = temp_secondPlayer_roomAllName[s];


                    for (int j = 0; j < modeImages_list[room05_index].Length; j++)
                    {
                        if (temp_modeSelect_roomAllName[s] == j + 1)
                        {
                            modeImages_list[room05_index][j].color = Color.white;
                            modeImages_list[room05_index][j].rectTransform.sizeDelta = new Vector2(SELECT_SIZE, SELECT_SIZE);
                        }
                        else
                        {
                            modeImages_list[room05_index][j].color = Color.gray;
                            modeImages_list[room05_index][j].rectTransform.sizeDelta = new Vector2(NON_SELECT_SIZE, NON_SELECT_SIZE);
                        }
                    }

                    if (roomBtnPlayerNameFirstText[room05_index].text != "")
                    {
                        roomBtn[room05_index].interactable = true;
                        roomBtnImages[room05_index].color = WAITCOLOR;
                        roomFlag[room05_index] = 1;
                    }
                    if (roomBtnPlayerNameSecondText[room05_index].text != "")
                    {
                        roomBtnImages[room05_index].color = PLAYERMAXCOLOR;
                        roomFlag[room05_index] = 2;
                    }
                    else if (temp_roomAllName[s] == 0)
                    {
                        roomBtn[room05_index].interactable = true;
                        roomBtnPlayerNameFirstText[room05_index].text = "";
                        roomBtnPlayerNameSecondText[room05_index].text = "";
                        roomBtnMode[room05_index].text = COLORCODE_BLACK;
                        modeImages_list[room05_index][0].color = Color.gray;
                        modeImages_list[room05_index][1].color = Color.gray;
                        modeImages_list[room05_index][2].color = Color.gray;
                    }
                    if (temp_roomAllName[s] <= 19)
                        roomBtn[room05_index].interactable = true;
                    else if (temp_roomAllName[s] == MAXPLAYERS)
                    {
                        roomBtnImages[room05_index].color = ROOMMAXCOLOR;
                        roomBtn[room05_index].interactable = false;
                    }
                    for (int i = 0; i < temp_roomBtn.Count; i++)
                    {
                        if (temp_roomBtn[i] == roomBtn[room05_index])
                        {
                            temp_roomBtn.RemoveAt(i);
                            temp_roomBtnImages.RemoveAt(i);

                            temp_roomBtnPlayerNameFirstText.RemoveAt(i);
                            temp_roomBtnPlayerNameSecondText.RemoveAt(i);
                            temp_RoomBtnMode.RemoveAt(i);

                            temp_modeimages_list.RemoveAt(i);
                        }
                    }
                    break;
                // Steps as for Room01 on index 5.
                case "Room06":

                    var room06_index = 5;
                    roomBtnPlayerNameFirstText[room06_index].text = temp_firstPlayer_roomAllName[s];
                    roomBtnPlayerNameSecondText[room06_index].text = temp_secondPlayer_roomAllName[s];


                    for (int j = 0; j < modeImages_list[room06_index].Length; j++)
                    {
                        if (temp_modeSelect_roomAllName[s] == j + 1)
                        {
                            modeImages_list[room06_index][j].color = Color.white;
                            modeImages_list[room06_index][j].rectTransform.sizeDelta = new Vector2(SELECT_SIZE, SELECT_SIZE);
                        }
                        else
                        {
                            modeImages_list[room06_index][j].color = Color.gray;
                            modeImages_list[room06_index][j].rectTransform.sizeDelta = new Vector2(NON_SELECT_SIZE, NON_SELECT_SIZE);
                        }
                    }

                    if (roomBtnPlayerNameFirstText[room06_index].text != "")
                    {
                        roomBtn[room06_index].interactable = true;
                        roomBtnImages[room06_index].color = WAITCOLOR;
                        roomFlag[room06_index] = 1;
                    }
                    if (roomBtnPlayerNameSecondText[room06_index].text != "")
                    {
                        roomBtnImages[room06_index].color = PLAYERMAXCOLOR;
                        roomFlag[room06_index] = 2;
                    }
                    if (temp_roomAllName[s] == 0)
                    {
                        roomBtnPlayerNameFirstText[room06_index].text = "";
                        roomBtnPlayerNameSecondText[room06_index].text = "";
                        roomBtnMode[room06_index].text = COLORCODE_BLACK;
                        modeImages_list[room06_index][0].color = Color.gray;
                        modeImages_list[room06_index][1].color = Color.gray;
                        modeImages_list[room06_index][2].color = Color.gray;
                    }
                    if (temp_roomAllName[s] <= 19)
                        roomBtn[room06_index].interactable = true;
                    else if (temp_roomAllName[s] == MAXPLAYERS)
                    {
                        roomBtnImages[room06_index].color = ROOMMAXCOLOR;
                        roomBtn[room06_index].interactable = false;
                    }
                    for (int i = 0; i < temp_roomBtn.Count; i++)
                    {
                        if (temp_roomBtn[i] == roomBtn[room06_index])
                        {
                            temp_roomBtn.RemoveAt(i);
                            temp_roomBtnImages.RemoveAt(i);

                            temp_roomBtnPlayerNameFirstText.RemoveAt(i);
                            temp_roomBtnPlayerNameSecondText.RemoveAt(i);
                            temp_RoomBtnMode.RemoveAt(i);

                            temp_modeimages_list.RemoveAt(i);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        // Buttons whose rooms were not in the list become clickable and white, with no names or
        // mode text, and all three icons gray at the default size of 30.
        for (int i = 0; i < temp_roomBtn.Count; i++)
        {
            temp_roomBtn[i].interactable = true;
            temp_roomBtnImages[i].color = EMPTYCOLOR;
            temp_roomBtnPlayerNameFirstText[i].text = "";
            temp_roomBtnPlayerNameSecondText[i].text = "";
            temp_RoomBtnMode[i].text = "";
            temp_modeimages_list[i][0].color = Color.gray;
            temp_modeimages_list[i][1].color = Color.gray;
            temp_modeimages_list[i][2].color = Color.gray;

            temp_modeimages_list[i][0].rectTransform.sizeDelta = new Vector2(DEFAULT_SIZE, DEFAULT_SIZE);
            temp_modeimages_list[i][1].rectTransform.sizeDelta = new Vector2(DEFAULT_SIZE, DEFAULT_SIZE);
            temp_modeimages_list[i][2].rectTransform.sizeDelta = new Vector2(DEFAULT_SIZE, DEFAULT_SIZE);

        }

    }

    /// <summary>
    /// Quits only when yourselfDisconnected_bool is true. While it is false, a disconnect started
    /// by ClickedRoomBackBtn leaves the title screen that method already restored.
    /// </summary>
    private void OnDisconnectedFromPhoton()
    {
        if (yourselfDisconnected_bool)
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Shows the password panel at pos in place of the room list and tabs, with the back button
    /// visible.
    /// </summary>
    private void PasswordObjectVisualized(Vector2 pos)
    {
        passwordObj.SetActive(true);
        passwordObj.GetComponent<RectTransform>().localPosition = pos;
        foreach (GameObject go in roomBtnObjects)
        {
            go.SetActive(false);
        }
        foreach (GameObject go in roomBtnTabObjects)
        {
            go.SetActive(false);
        }
        backBtn.SetActive(true);
    }

    /// <summary>
    /// Sets unlocked to true. Later room clicks then skip the password panel, and Update's replay
    /// fires if unlocked_onlyOnce is false.
    /// </summary>
    public void UnlockedKey()
    {
        unlocked = true;
    }

    /// <summary>
    /// Called from Start, ClickedModeBackBtn and ClickedJoinBackBtn. Its body is empty, so those
    /// calls leave unlocked as it is.
    /// </summary>
    private void Locked()
    {
    }
}
