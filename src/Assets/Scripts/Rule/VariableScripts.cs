/*
 * Holds the match-wide state of a two-player online painting battle in public static fields that
 * other scripts read and write, and keeps that state in step across clients through Photon. Awake
 * resets the per-match flags and counters and fills the seven-row colour table. It then branches
 * on whether the client is offline, the master, the second player or a watcher: it picks ink
 * colours or reads them from room custom properties, and it publishes player images there. Each
 * network tick, OnPhotonSerializeView streams the state from the view's owner to the other
 * clients, while the RPC methods let a client push single changes. Cheers refill ink or enlarge
 * the brush for a while. The join, leave and master-switch handlers reset the match and move the
 * remaining player into seat 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;
using BayatGames.SaveGameFree;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// The static members outlive any scene, so the values a new match starts from are only those that
/// Awake writes. Statics that Awake does not touch, such as isSwitchMode, BattleOfNum,
/// ActiveSceneNum and MyName, keep whatever an earlier scene left in them.
/// </summary>
public class VariableScripts : MonoBehaviour
{
    // ゲームの時間(秒)
    private const float GAMETIME = 60f;

    // ゲーム開始までのカウントダウンの時間
    private const float COUNTDOWNTIME = 8f;

    // カラーセットの数
    private const int MAXCOLORLANGE = 7;

    public static float SWITCHMODE_SPEED = 5f;

    public static float WORDPANEL_STARTTIME = 0.2f;
    public static float WORDPANEL_MAXTIME = 1f;

    // ゲージ数
    private const int MAXCAPACITY = 100;

    // 応援１回につき回復する量
    private const int CHEERINGHEALNUM = 100;

    // インク回復に必要な応援数
    private const int THRESHOLD_CHEERING = 50;

    /// <summary>
    /// Save key for the player's image scale; SaveGame.Load falls back to 3 when nothing is stored
    /// under it.
    /// </summary>
    private const string IMAGE_SIZE = "image_size";

    // 応援連打のインターバル
    public static float MAX_COOLTIME = 5f;
    public static float BUILDUP_BRUSH = 1.25f;

    //Photon
    public static string KEY_SCENECODE = "SceneCode";
    /// <summary>
    /// Name entries in the room's custom properties; OnMasterClientSwitched rewrites both of them
    /// when a player becomes master.
    /// </summary>
    public static string KEY_PLAYERNAME_1P = "PlayerName_1P";
    public static string KEY_PLAYERNAME_2P = "PlayerName_2P";
    public static string KEY_PLAYERNAME_GALLERY = "PlayerName_Gallery";
    public static string KEY_GALLERY_WATCHED = "GalleryWatched";
    /// <summary>
    /// Rule entries that Awake casts straight to bool when online, so the room's properties must
    /// already hold them before this component wakes.
    /// </summary>
    public static string KEY_REPAINT_ENABLED = "RepaintEnabled";
    /// <summary>
    /// The value stored here lands in InkLimited_bool, which decides whether a cheer bonus refills
    /// ink or enlarges the brush.
    /// </summary>
    public static string KEY_INK_LIMITED = "ColorInfinited";
    public static string KEY_PLAYER_COLLISION = "PlayerCollision";

    /// <summary>
    /// Compared against the Photon nickname to tell a competing player from a watcher; only
    /// arrivals and departures with the player nickname reset the match.
    /// </summary>
    public static string PLAYER_ATTRIBUTE_PLAYER = "Player";
    public static string PLAYER_ATTRIBUTE_GALLERY = "Gallery";

    /// <summary>
    /// Per-channel ink colour keys. The master writes both seats' entries in RoomPropColorWrite,
    /// and other clients copy them back into the PlayerColor statics, so each stored channel is a
    /// float in the 0 to 1 range of a Unity Color.
    /// </summary>
    public static string PLAYER_INK_COLOR_R_1P = "PlayerInkColor_R_1P";
    public static string PLAYER_INK_COLOR_G_1P = "PlayerInkColor_G_1P";
    public static string PLAYER_INK_COLOR_B_1P = "PlayerInkColor_B_1P";
    public static string PLAYER_INK_COLOR_NAME_1P = "PlayerInkColor_Name_1P";

    public static string PLAYER_INK_COLOR_R_2P = "PlayerInkColor_R_2P";
    public static string PLAYER_INK_COLOR_G_2P = "PlayerInkColor_G_2P";
    public static string PLAYER_INK_COLOR_B_2P = "PlayerInkColor_B_2P";
    public static string PLAYER_INK_COLOR_NAME_2P = "PlayerInkColor_Name_2P";

    /// <summary>
    /// Image entries: the byte entry holds raw pixels at four bytes each, the state entry holds
    /// {width, height}, and the size entry holds the saved scale; PlayerImagechange needs all three
    /// to rebuild a sprite.
    /// </summary>
    public static string PLAYER_IMAGE_BYTE_1P = "PlayerImageByte_1P";
    public static string PLAYER_IMAGE_STATE_1P = "PlayerImageState_1P";
    public static string PLAYER_IMAGE_SIZE_1P = "PlayerImageSize_1P";

    public static string PLAYER_IMAGE_BYTE_2P = "PlayerImageByte_2P";
    public static string PLAYER_IMAGE_STATE_2P = "PlayerImageState_2P";
    public static string PLAYER_IMAGE_SIZE_2P = "PlayerImageSize_2P";

    /// <summary>
    /// Holds each seat's OptionManager.PlayerImageSelect value; only value 2 also uploads the
    /// sprite's pixels.
    /// </summary>
    public static string PLAYER_TYPE_STATE_1P = "PlayerTypeState_1P";
    public static string PLAYER_TYPE_STATE_2P = "PlayerTypeState_2P";

    /// <summary>
    /// Written into the 1P name entry when this client becomes master in OnMasterClientSwitched.
    /// </summary>
    public static string MyName = "";

    // 対戦数
    public static int BattleOfNum = 3;

    public static bool ImGarrely_bool = false;

    public static int ActiveSceneNum = 0;

    public static float CPU_MoveSpeed_flo = 15f;

    public static string DefaultName = "";

    public static int CheerStatus_GALLERY = 0;

    public static bool isSwitchMode = false;

    public static bool ImCPU;

    // カラーセット(1P/2P)
    public static Color[,] ColorSets = new Color[MAXCOLORLANGE, 2];

    // 通信できているか
    public static bool CommunicationFlag;

    // スクラッチやめてください
    public static bool ScratchFlag;

    // MAXプレイヤー人数の確認
    public static bool MaxPlayerCompleted;

    // ゲーム開始
    public static bool GameStart;

    // ゲーム終了
    public static bool GameFinish;

    // プレーヤーの位置決めて
    public static bool PlayerSetPosition;

    // ステージの位置リセット
    public static bool ResetStage;

    // プレイヤー１(親)がシーンに入ってるか
    public static bool PlayerStatus_1P;

    // プレイヤー２(子)がシーンに入っているか
    public static bool PlayerStatus_2P;

    // プレイヤー１(親)の位置決めて
    public static bool PlayerSetPos_1P;

    // プレイヤー２(子)の位置決めて
    public static bool PlayerSetPos_2P;

    // プレイヤー１(親)のもう一度ボタンが押されたか
    public static bool Retry_1P;

    // プレイヤー２(子)のもう一度ボタンが押されたか
    public static bool Retry_2P;

    // プレイヤー１(親)のセッティングは完了したか
    public static bool PlayerSettingEnabled_1P;

    // プレイヤー２(子)のセッティングは完了したか
    public static bool PlayerSettingEnabled_2P;

    // プレイヤー１(親)がゴールしたか
    public static bool PlayerGoal_1P;

    // プレイヤー２(子)がゴールしたか
    public static bool PlayerGoal_2P;

    // プレイヤー１(親)が準備OKしたか
    public static bool StandByOK_bool_1P;

    // プレイヤー２(子)が準備OKしたか
    public static bool StandByOK_bool_2P;

    // プレイヤー１(親)が上書きボタンを押したか
    public static bool RePaint_1P_bool;

    // プレイヤー２(子)が上書きボタンを押したか
    public static bool RePaint_2P_bool;

    // プレイヤー１(親)の色の残量
    public static int InkAmount_1P_int;

    // プレイヤー２(子)の色の残量
    public static int InkAmount_2P_int;

    // ゲームの進行数(試合中のラウンド)
    public static int BattleCounter_int;

    // プレイヤー１(親)の黒ブロック数
    public static int BlackCounter_1P;

    // プレイヤー２(子)の黒ブロック数
    public static int BlackCounter_2P;

    // プレイヤー１(親)の白ブロック数
    public static int WhiteCounter_1P;

    // プレイヤー２(子)の白ブロック数
    public static int WhiteCounter_2P;

    // プレイヤー１(親)のその他ブロック数
    public static int OtherCounter_1P;

    // プレイヤー２(子)のその他ブロック数
    public static int OtherCounter_2P;

    //ステージ判別用
    public static int StageNum;

    // ゲーム開始までのカウントダウンの時間
    public static float CountDownTime;

    // ゲームの制限時間
    public static float GameTime;

    // プレイヤー１(親)の進行度
    public static float Value_1P;

    // プレイヤー２(子)の進行度
    public static float Value_2P;

    // 盤面の全ブロックの量
    public static float MaxPixel;

    // プレイヤー１(親)のインク大きさ
    public static float BrushSize_1P;

    // プレイヤー２(子)のインク大きさ
    public static float BrushSize_2P;

    // プレイヤー１(親)のインク色R値
    public static float PlayerColor_1P_R;
    // プレイヤー１(親)のインク色G値
    public static float PlayerColor_1P_G;
    // プレイヤー１(親)のインク色B値
    public static float PlayerColor_1P_B;

    // プレイヤー２(子)のインク色R値
    public static float PlayerColor_2P_R;
    // プレイヤー２(子)のインク色G値
    public static float PlayerColor_2P_G;
    // プレイヤー２(子)のインク色B値
    public static float PlayerColor_2P_B;

    // インク色名 プレイヤー１(親)
    public static string PlayerColorName_1P;
    // インク色名 プレイヤー２(子)
    public static string PlayerColorName_2P;

    // プレイヤー１(親)が勝ち取ったラウンド数
    public static int WinNum_1P_int;

    // プレイヤー２(子)が勝ち取ったラウンド数
    public static int WinNum_2P_int;

    // 何回戦かを表す用
    public static int NowRoundNum;

    // インク再塗りを可能にするか
    public static bool RePaintObjCreateEnabled_bool;

    // インク残量、大きさは可変か
    public static bool InkLimited_bool;

    // プレイ人物どうしの当たり判定を可能にするか
    public static bool PlayerCollision_bool;


    // 応援数をカウントする用
    public static int[] CheeringCounter;
    /// <summary>
    /// Cheer counts this client has already reacted to. Update compares them with CheeringCounter,
    /// which the network stream can replace, and plays one particle and one sound per detected
    /// change, not one per cheer.
    /// </summary>
    private int[] localCheeringCounter;

    // インク回復スパン
    private bool[] isCheering = new bool[2] { false, false };
    /// <summary>
    /// Seconds that each side's enlarged brush has lasted, with index 0 for 1P and index 1 for 2P;
    /// buildUpCounter adds to it and clears it once MAX_COOLTIME is reached.
    /// </summary>
    private float[] coolTime = new float[2] { 0, 0 };

    // パーティクルを出す座標(1P/2P)
    private Vector3[] cheerPos = new Vector3[2] { new Vector3(6.8f, 2, 0), new Vector3(-6.8f, 2, 0) };

    // プレイヤー１(親)のブラシの初期値
    private float originBrushSize_1P;

    // プレイヤー２(子)のブラシの初期値
    private float originBrushSize_2P;

    // カウントダウン開始待機
    public static bool CountDown_bool;

    [SerializeField]
    private Canvas standByCanvas;

    [SerializeField]
    private AudioSource selectSE;

    [SerializeField]
    private GameObject sparkEffect;

    [SerializeField] private GameObject[] cheeringPerticle;

    [SerializeField] private RandomSoundPlayer randomSoundPlayer;

    // ブロック総数
    public static int BlackPixelCount;

    // プレイヤー人物Num(master:1 user:2, GUI事後チェックのため)
    public int PlayerID_int;

    /// <summary>
    /// Fetched in Awake only when connected, so it stays null offline; Start, ResetFlag and
    /// ClickedOkBtn check the connection before they use it.
    /// </summary>
    private PhotonView m_photonView;

    // プレイヤー2(ゲスト)のデータを送る時にfalseにして，送ったらtrue
    private bool secondPlayerDataSendFlag;

    //カラー設定
    //青とオレンジ&黄緑と紫
    private readonly Color A_01 = new Color(0.447f, 0.525f, 0.149f, 1f);
    /// <summary>
    /// Each letter's _01 colour goes to ColorSets column 0 (1P) and its _02 colour to column 1
    /// (2P), with channels given in the 0 to 1 range.
    /// </summary>
    private readonly Color A_02 = new Color(0.337f, 0.145f, 0.431f, 1f);
    //青とピンク(緑と黄色)
    private readonly Color B_01 = new Color(0f, 0.435f, 0.525f, 1f);
    private readonly Color B_02 = new Color(0.851f, 0.224f, 0.306f, 1f);
    //青と黄緑&紫とオレンジ
    private readonly Color C_01 = new Color(0.251f, 0.192f, 0.494f, 1f);
    private readonly Color C_02 = new Color(0.800f, 0.341f, 0.172f, 1f);
    //紫とオレンジ&黄緑と紫
    private readonly Color D_01 = new Color(0.827f, 0.278f, 0.471f, 1f);
    private readonly Color D_02 = new Color(0.917f, 0.56f, 0.098f, 1f);
    private readonly Color E_01 = new Color(0.200f, 0.215f, 0.619f, 1f);
    private readonly Color E_02 = new Color(0.517f, 0.607f, 0.105f, 1f);
    //オレンジと青緑
    private readonly Color F_01 = new Color(0.800f, 0.341f, 0.172f, 1f);
    private readonly Color F_02 = new Color(0.137f, 0.278f, 0.580f, 1f);
    private readonly Color G_01 = new Color(0.258f, 0.537f, 0.266f, 1f);
    private readonly Color G_02 = new Color(0.760f, 0.341f, 0.474f, 1f);


    /// <summary>
    /// Runs each time the component loads and first restores the static match state. When online,
    /// it reads the three rule flags from the room, then splits into master, second-player and
    /// watcher paths that decide the ink colours and publish images. When offline, it only picks
    /// colours locally.
    /// </summary>
    private void Awake()
    {
        secondPlayerDataSendFlag = true;

        CommunicationFlag = true;

        ScratchFlag = false;

        MaxPlayerCompleted = false;

        GameStart = false;

        GameFinish = false;

        PlayerSetPosition = false;

        ResetStage = false;

        PlayerStatus_1P = false;

        PlayerStatus_2P = false;

        PlayerSetPos_1P = false;

        PlayerSetPos_2P = false;

        Retry_1P = false;

        Retry_2P = false;

        PlayerSettingEnabled_1P = false;

        PlayerSettingEnabled_2P = false;

        PlayerGoal_1P = false;

        PlayerGoal_2P = false;

        StandByOK_bool_1P = false;

        StandByOK_bool_2P = false;

        RePaint_1P_bool = false;

        RePaint_2P_bool = false;

        FirstContact_bool = true;

        CountDown_bool = false;

        ImCPU = false;

        GameTime = GAMETIME;

        CountDownTime = COUNTDOWNTIME;

        Value_1P = 0f;

        Value_2P = 0f;

        MaxPixel = 1f;

        BrushSize_1P = 1f;

        BrushSize_2P = 1f;

        originBrushSize_1P = 1f;

        originBrushSize_2P = 1f;

        reset = false;

        // 黒,白ブロック
        BlackCounter_1P = 0;

        WhiteCounter_1P = 0;

        BlackCounter_2P = 0;

        WhiteCounter_2P = 0;

        OtherCounter_1P = 0;

        OtherCounter_2P = 0;

        PlayerColor_1P_R = 0;

        PlayerColor_1P_G = 0;

        PlayerColor_1P_B = 0;

        PlayerColor_2P_R = 0;

        PlayerColor_2P_G = 0;

        PlayerColor_2P_B = 0;

        BlackPixelCount = 1;

        // ゲーム番号
        StageNum = 0;

        // インク残量が何パーセントか
        InkAmount_1P_int = MAXCAPACITY;

        InkAmount_2P_int = MAXCAPACITY;

        //ラウンド数
        BattleCounter_int = 0;

        //どったが勝ったかのフラグ
        WinNum_1P_int = 0;

        WinNum_2P_int = 0;

        NowRoundNum = 0;

        // 応援の数をカウントする
        CheeringCounter = new int[2] { 0, 0 };
        localCheeringCounter = new int[2];

        // ColorSets.Length counts every cell of the 7 by 2 array, so this loop runs 14 times;
        // indices 0 to 6 each write their 1P and 2P colour, and the remaining indices match no
        // case.
        for (int i = 0; i < ColorSets.Length; i++)
        {
            switch (i)
            {
                case 0:
                    ColorSets[i, 0] = A_01;
                    ColorSets[i, 1] = A_02;
                    break;
                case 1:
                    ColorSets[i, 0] = B_01;
                    ColorSets[i, 1] = B_02;
                    break;
                case 2:
                    ColorSets[i, 0] = C_01;
                    ColorSets[i, 1] = C_02;
                    break;
                case 3:
                    ColorSets[i, 0] = D_01;
                    ColorSets[i, 1] = D_02;
                    break;
                case 4:
                    ColorSets[i, 0] = E_01;
                    ColorSets[i, 1] = E_02;
                    break;
                case 5:
                    ColorSets[i, 0] = F_01;
                    ColorSets[i, 1] = F_02;
                    break;
                case 6:
                    ColorSets[i, 0] = G_01;
                    ColorSets[i, 1] = G_02;
                    break;
            }
        }

        // The bool casts below turn a missing rule entry into an exception, so the room's creator
        // must have set all three rule properties.
        if (PhotonNetwork.connected)
        {
            // With int bounds, Random.Range excludes its upper bound, so rand is 0 to 6, one row
            // of ColorSets. For example, rand 2 gives 1P the colour C_01 and 2P the colour C_02,
            // named Pansy and Carrot below.
            int rand = UnityEngine.Random.Range(0, MAXCOLORLANGE);
            Hashtable room_inf = PhotonNetwork.room.CustomProperties;

            RePaintObjCreateEnabled_bool = (bool)room_inf[KEY_REPAINT_ENABLED];
            InkLimited_bool = (bool)room_inf[KEY_INK_LIMITED];
            PlayerCollision_bool = (bool)room_inf[KEY_PLAYER_COLLISION];

            isMaster = PhotonNetwork.isMasterClient;
            // The master is seat 1 and every other client is seat 2, watchers included;
            // ClickedOkBtn switches on this value.
            PlayerID_int = isMaster ? 1 : 2;
            m_photonView = GetComponent<PhotonView>();
            // The master chooses the colour pair for both seats and writes it to the room, so
            // clients that join later can read it.
            if (PhotonNetwork.isMasterClient)
            {
                PlayerColor_1P_R = ColorSets[rand, 0].r;
                PlayerColor_1P_G = ColorSets[rand, 0].g;
                PlayerColor_1P_B = ColorSets[rand, 0].b;
                PlayerColor_2P_R = ColorSets[rand, 1].r;
                PlayerColor_2P_G = ColorSets[rand, 1].g;
                PlayerColor_2P_B = ColorSets[rand, 1].b;

                switch (rand)
                {
                    case 0:
                        PlayerColorName_1P = "Wasabi";
                        PlayerColorName_2P = "Grape";
                        break;
                    case 1:
                        PlayerColorName_1P = "AquaMarine";
                        PlayerColorName_2P = "Cherry";
                        break;
                    case 2:
                        PlayerColorName_1P = "Pansy";
                        PlayerColorName_2P = "Carrot";
                        break;
                    case 3:
                        PlayerColorName_1P = "Rose";
                        PlayerColorName_2P = "Orange";
                        break;
                    case 4:
                        PlayerColorName_1P = "Sapphire";
                        PlayerColorName_2P = "Leaf";
                        break;
                    case 5:
                        PlayerColorName_1P = "Carrot";
                        PlayerColorName_2P = "Indigo";
                        break;
                    case 6:
                        PlayerColorName_1P = "Grass";
                        PlayerColorName_2P = "Mulberry";
                        break;
                    default:
                        break;
                }

                // Image mode 2 uploads the sprite's raw pixels together with its width and height;
                // any other mode publishes only the mode number. Both paths push the modified
                // table with SetCustomProperties.
                if (OptionManager.PlayerImageSelect == 2)
                {
                    room_inf[PLAYER_TYPE_STATE_1P] = OptionManager.PlayerImageSelect;

                    //PlayerImage1P
                    byte[] b = Color32ArrayToByteArray(OptionManager.PlayerImageSprite.texture.GetPixels32());
                    Debug.Log("data:" + b.Length.ToString());
                    room_inf[PLAYER_IMAGE_BYTE_1P] = b;
                    room_inf[PLAYER_IMAGE_STATE_1P] = new int[2] { OptionManager.PlayerImageSprite.texture.width, OptionManager.PlayerImageSprite.texture.height };
                    room_inf[PLAYER_IMAGE_SIZE_1P] = SaveGame.Load<float>(IMAGE_SIZE, 3f);
                    PhotonNetwork.room.SetCustomProperties(room_inf, null, false);
                }
                else
                {
                    room_inf[PLAYER_TYPE_STATE_1P] = OptionManager.PlayerImageSelect;
                    PhotonNetwork.room.SetCustomProperties(room_inf, null, false);
                }

                // A custom colour replaces only the 1P entry, and 2P keeps the random pair's
                // colour and name. This runs before RoomPropColorWrite, so the room receives the
                // override.
                if (OptionManager.PlayerColorSelect.mode == "user_select")
                {
                    Debug.Log("UserSelect");
                    Debug.Log("Color" + OptionManager.PlayerColorSelect.color.ToString());
                    PlayerColor_1P_R = OptionManager.PlayerColorSelect.color.r;
                    PlayerColor_1P_G = OptionManager.PlayerColorSelect.color.g;
                    PlayerColor_1P_B = OptionManager.PlayerColorSelect.color.b;
                    PlayerColorName_1P = "UserSelect";
                }



                // Publishes both seats' colours and names; the second player's non-custom path
                // reads its 2P colour from exactly these entries.
                RoomPropColorWrite();
            }
            else
            {

                // Second-player path, which watchers skip through the nickname check. Reading the
                // 2P colour here depends on the master having already written the room's colour
                // properties.
                if (PhotonNetwork.player.NickName == PLAYER_ATTRIBUTE_PLAYER)
                {
                    // Only a competing player sees the stand-by canvas on entry; ClickedOkBtn
                    // hides it again.
                    standByCanvas.enabled = true;
                    if (OptionManager.PlayerImageSelect == 2)
                    {
                        room_inf[PLAYER_TYPE_STATE_2P] = OptionManager.PlayerImageSelect;

                        //PlayerImage2P
                        byte[] b = Color32ArrayToByteArray(OptionManager.PlayerImageSprite.texture.GetPixels32());
                        room_inf[PLAYER_IMAGE_BYTE_2P] = b;
                        room_inf[PLAYER_IMAGE_STATE_2P] = new int[2] { OptionManager.PlayerImageSprite.texture.width, OptionManager.PlayerImageSprite.texture.height };
                        room_inf[PLAYER_IMAGE_SIZE_2P] = SaveGame.Load<float>(IMAGE_SIZE, 3f); ;
                    }
                    else
                    {
                        room_inf[PLAYER_TYPE_STATE_2P] = OptionManager.PlayerImageSelect;
                    }

                    // A custom colour overwrites the room's 2P entries. ColorUserSelect_PunRPC
                    // then makes the other clients reload all colours from the room and refresh
                    // their UI, so a master already in the room picks up the change.
                    if (OptionManager.PlayerColorSelect.mode == "user_select")
                    {
                        secondPlayerDataSendFlag = false;
                        Debug.Log("UserSelect");
                        Debug.Log("Color" + OptionManager.PlayerColorSelect.color.ToString());
                        PlayerColor_2P_R = OptionManager.PlayerColorSelect.color.r;
                        PlayerColor_2P_G = OptionManager.PlayerColorSelect.color.g;
                        PlayerColor_2P_B = OptionManager.PlayerColorSelect.color.b;
                        PlayerColorName_2P = "UserSelect";
                        

                        room_inf[PLAYER_INK_COLOR_R_2P] = OptionManager.PlayerColorSelect.color.r;
                        room_inf[PLAYER_INK_COLOR_G_2P] = OptionManager.PlayerColorSelect.color.g;
                        room_inf[PLAYER_INK_COLOR_B_2P] = OptionManager.PlayerColorSelect.color.b;
                        room_inf[PLAYER_INK_COLOR_NAME_2P] = "UserSelect";
                        PhotonNetwork.room.SetCustomProperties(room_inf, null, false);
                        //すでに入室してたら
                        m_photonView.RPC("ColorUserSelect_PunRPC", PhotonTargets.Others);
                    }
                    else
                    {
                        // Without a custom colour, this seat takes the 2P colour the master chose;
                        // the SetCustomProperties call below still pushes the image entries set
                        // above.
                        PlayerColor_2P_R = (float)room_inf[PLAYER_INK_COLOR_R_2P];
                        PlayerColor_2P_G = (float)room_inf[PLAYER_INK_COLOR_G_2P];
                        PlayerColor_2P_B = (float)room_inf[PLAYER_INK_COLOR_B_2P];

                        PlayerColorName_2P = (string)room_inf[PLAYER_INK_COLOR_NAME_2P];
                        PhotonNetwork.room.SetCustomProperties(room_inf, null, false);
                    }
                    // The 1P name is read from the room in both cases, so this client's pair of
                    // colour names matches the master's.
                    PlayerColorName_1P = (string)room_inf[PLAYER_INK_COLOR_NAME_1P];
                }

                // Watchers take both seats' colours and names straight from the room and publish
                // nothing.
                if (PhotonNetwork.playerName == PLAYER_ATTRIBUTE_GALLERY)
                {
                    PlayerColor_1P_R = (float)room_inf[PLAYER_INK_COLOR_R_1P];
                    PlayerColor_1P_G = (float)room_inf[PLAYER_INK_COLOR_G_1P];
                    PlayerColor_1P_B = (float)room_inf[PLAYER_INK_COLOR_B_1P];
                    PlayerColorName_1P = (string)room_inf[PLAYER_INK_COLOR_NAME_1P];

                    PlayerColor_2P_R = (float)room_inf[PLAYER_INK_COLOR_R_2P];
                    PlayerColor_2P_G = (float)room_inf[PLAYER_INK_COLOR_G_2P];
                    PlayerColor_2P_B = (float)room_inf[PLAYER_INK_COLOR_B_2P];
                    PlayerColorName_2P = (string)room_inf[PLAYER_INK_COLOR_NAME_2P];
                }
            }
        }
        else
        {

            // Offline, the stand-by canvas opens and both colours come from one random pair, with
            // an optional custom 1P colour; nothing is written to a room.
            standByCanvas.enabled = true;

            int rand = UnityEngine.Random.Range(0, MAXCOLORLANGE);
            PlayerColor_1P_R = ColorSets[rand, 0].r;
            PlayerColor_1P_G = ColorSets[rand, 0].g;
            PlayerColor_1P_B = ColorSets[rand, 0].b;
            PlayerColor_2P_R = ColorSets[rand, 1].r;
            PlayerColor_2P_G = ColorSets[rand, 1].g;
            PlayerColor_2P_B = ColorSets[rand, 1].b;

            switch (rand)
            {
                case 0:
                    PlayerColorName_1P = "Wasabi";
                    PlayerColorName_2P = "Grape";
                    break;
                case 1:
                    PlayerColorName_1P = "AquaMarine";
                    PlayerColorName_2P = "Cherry";
                    break;
                case 2:
                    PlayerColorName_1P = "Pansy";
                    PlayerColorName_2P = "Carrot";
                    break;
                case 3:
                    PlayerColorName_1P = "Rose";
                    PlayerColorName_2P = "Orange";
                    break;
                case 4:
                    PlayerColorName_1P = "Sapphire";
                    PlayerColorName_2P = "Leaf";
                    break;
                case 5:
                    PlayerColorName_1P = "Carrot";
                    PlayerColorName_2P = "Indigo";
                    break;
                case 6:
                    PlayerColorName_1P = "Grass";
                    PlayerColorName_2P = "Mulberry";
                    break;
                default:
                    break;
            }

            if (OptionManager.PlayerColorSelect.mode == "user_select")
            {
                Debug.Log("UserSelect");
                Debug.Log("Color" + OptionManager.PlayerColorSelect.color.ToString());
                PlayerColor_1P_R = OptionManager.PlayerColorSelect.color.r;
                PlayerColor_1P_G = OptionManager.PlayerColorSelect.color.g;
                PlayerColor_1P_B = OptionManager.PlayerColorSelect.color.b;
                PlayerColorName_1P = "UserSelect";
            }
        }
    }

    /// <summary>
    /// Online only. Refreshes the view's cached list of components that can receive RPCs, then
    /// schedules the delayed image sync. BoolWaitChange calls Start again after a player leaves,
    /// which repeats both steps.
    /// </summary>
    void Start()
    {
        if (PhotonNetwork.connected)
        {
            m_photonView.RefreshRpcMonoBehaviourCache();
            StartCoroutine(test());
        }
    }

    /// <summary>
    /// Waits until the end of the frame and refreshes the RPC cache. It then waits 1.5 + 1.0 = 2.5
    /// seconds before asking every client, this one included, to rebuild the player sprites from
    /// room properties. A final cache refresh follows one frame later.
    /// </summary>
    IEnumerator test()
    {
        yield return new WaitForEndOfFrame();
        m_photonView.RefreshRpcMonoBehaviourCache();
        yield return new WaitForSeconds(1.5f);
        yield return new WaitForSeconds(1.0f);
        m_photonView.RPC("PlayerImagechange", PhotonTargets.All);
        yield return new WaitForEndOfFrame();
        m_photonView.RefreshRpcMonoBehaviourCache();
    }

    private void Update()
    {
        // ResetFlag sets reset. The reset waits until both seats report being in the scene, then
        // clears itself, so ResetValue runs once per request.
        if (reset)
        {
            if (PlayerStatus_1P && PlayerStatus_2P)
            {
                ResetValue();
                reset = false;
            }
        }

        // 色データの検証用
        if (Input.GetKeyDown(KeyCode.G) && PhotonNetwork.room != null)
        {
            // The G key reloads the rule flags from the room; LateUpdate also reacts to G by
            // logging the type states and the 1P colour name.
            Hashtable room_inf = PhotonNetwork.room.CustomProperties;

            RePaintObjCreateEnabled_bool = (bool)room_inf[KEY_REPAINT_ENABLED];
            InkLimited_bool = (bool)room_inf[KEY_INK_LIMITED];
            PlayerCollision_bool = (bool)room_inf[KEY_PLAYER_COLLISION];
            Debug.Log("Get!!");
        }




        // 応援が入っていた時にカウントする
        if (isCheering[0])
        {
            // While a side's brush is enlarged, this client asks the master every frame to advance
            // that side's cooldown. Each call adds the master's own frame time, so the five-second
            // limit is a sum over the calls the master receives.
            m_photonView.RPC("buildUpCounter", PhotonTargets.MasterClient, "1P");
        }
        if (isCheering[1])
        {
            m_photonView.RPC("buildUpCounter", PhotonTargets.MasterClient, "2P");
        }

        // Any difference from the local copy, however large, triggers one particle at that side's
        // cheerPos and one random sound; the copy then catches up.
        if (CheeringCounter[0] != localCheeringCounter[0])
        {
            localCheeringCounter[0] = CheeringCounter[0];
            Instantiate(cheeringPerticle[0], cheerPos[0], cheeringPerticle[0].transform.rotation);
            randomSoundPlayer.Played();
        }
        if (CheeringCounter[1] != localCheeringCounter[1])
        {
            localCheeringCounter[1] = CheeringCounter[1];
            Instantiate(cheeringPerticle[1], cheerPos[1], cheeringPerticle[1].transform.rotation);
            randomSoundPlayer.Played();
        }
    }

    // 他プレイヤーとの情報のやり取り
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Photon calls this on the view's owner to write and on the other clients to read.
        // ReceiveNext takes items strictly in sequence, so every branch must read every sent value
        // in the same order. Adding, removing or reordering one SendNext needs the same change in
        // both receive branches.
        if (stream.isWriting)
        {
            // 送信するデータ
            stream.SendNext(CommunicationFlag);

            stream.SendNext(MaxPlayerCompleted);

            stream.SendNext(GameStart);

            stream.SendNext(GameFinish);

            stream.SendNext(PlayerSetPosition);

            stream.SendNext(PlayerStatus_1P);

            stream.SendNext(Retry_1P);

            stream.SendNext(PlayerSettingEnabled_1P);

            stream.SendNext(PlayerGoal_1P);

            stream.SendNext(GameTime);

            stream.SendNext(CountDownTime);

            stream.SendNext(Value_1P);

            stream.SendNext(Value_2P);

            stream.SendNext(BrushSize_1P);

            stream.SendNext(PlayerColor_1P_R);

            stream.SendNext(PlayerColor_1P_G); ;

            stream.SendNext(PlayerColor_1P_B);

            stream.SendNext(BlackCounter_1P);

            stream.SendNext(WhiteCounter_1P);

            stream.SendNext(BlackCounter_2P);

            stream.SendNext(WhiteCounter_2P);

            stream.SendNext(OtherCounter_1P);

            stream.SendNext(OtherCounter_2P);

            stream.SendNext(StageNum);

            stream.SendNext(StandByOK_bool_1P);

            stream.SendNext(PlayerStatus_2P);

            stream.SendNext(Retry_2P);

            stream.SendNext(PlayerSettingEnabled_2P);

            stream.SendNext(PlayerGoal_2P);

            stream.SendNext(BrushSize_2P);

            stream.SendNext(StandByOK_bool_2P);

            stream.SendNext(RePaint_1P_bool);

            stream.SendNext(RePaint_2P_bool);

            stream.SendNext(InkAmount_1P_int);

            stream.SendNext(InkAmount_2P_int);

            stream.SendNext(BattleCounter_int);

            stream.SendNext(WinNum_1P_int);

            stream.SendNext(WinNum_2P_int);

            stream.SendNext(NowRoundNum);

            stream.SendNext(CheeringCounter);

            stream.SendNext(originBrushSize_1P);

            stream.SendNext(originBrushSize_2P);
        }
        else
        {
            // 受信するデータ
            CommunicationFlag = (bool)stream.ReceiveNext();

            // The sender's CommunicationFlag decides what is applied. When it is true, every value
            // is applied. When it is false, the following values are read and thrown away:
            // MaxPlayerCompleted, the start, finish and position flags, the 1P retry, setting and
            // goal flags, the timers, progress, the 1P brush and colour, the block counts and the
            // stage number. PlayerStatus_1P and every value from StandByOK_bool_1P onward are
            // still applied.
            if (CommunicationFlag)
            {
                MaxPlayerCompleted = (bool)stream.ReceiveNext();

                GameStart = (bool)stream.ReceiveNext();

                GameFinish = (bool)stream.ReceiveNext();

                PlayerSetPosition = (bool)stream.ReceiveNext();

                PlayerStatus_1P = (bool)stream.ReceiveNext();

                Retry_1P = (bool)stream.ReceiveNext();

                PlayerSettingEnabled_1P = (bool)stream.ReceiveNext();

                PlayerGoal_1P = (bool)stream.ReceiveNext();

                GameTime = (float)stream.ReceiveNext();

                CountDownTime = (float)stream.ReceiveNext();

                Value_1P = (float)stream.ReceiveNext();

                Value_2P = (float)stream.ReceiveNext();

                BrushSize_1P = (float)stream.ReceiveNext();

                PlayerColor_1P_R = (float)stream.ReceiveNext();

                PlayerColor_1P_G = (float)stream.ReceiveNext();

                PlayerColor_1P_B = (float)stream.ReceiveNext();

                BlackCounter_1P = (int)stream.ReceiveNext();

                WhiteCounter_1P = (int)stream.ReceiveNext();

                BlackCounter_2P = (int)stream.ReceiveNext();

                WhiteCounter_2P = (int)stream.ReceiveNext();

                OtherCounter_1P = (int)stream.ReceiveNext();

                OtherCounter_2P = (int)stream.ReceiveNext();

                StageNum = (int)stream.ReceiveNext();

                StandByOK_bool_1P = (bool)stream.ReceiveNext();

                PlayerStatus_2P = (bool)stream.ReceiveNext();

                Retry_2P = (bool)stream.ReceiveNext();

                PlayerSettingEnabled_2P = (bool)stream.ReceiveNext();

                PlayerGoal_2P = (bool)stream.ReceiveNext();

                BrushSize_2P = (float)stream.ReceiveNext();

                StandByOK_bool_2P = (bool)stream.ReceiveNext();

                RePaint_1P_bool = (bool)stream.ReceiveNext();

                RePaint_2P_bool = (bool)stream.ReceiveNext();

                InkAmount_1P_int = (int)stream.ReceiveNext();

                InkAmount_2P_int = (int)stream.ReceiveNext();

                BattleCounter_int = (int)stream.ReceiveNext();

                WinNum_1P_int = (int)stream.ReceiveNext();

                WinNum_2P_int = (int)stream.ReceiveNext();

                NowRoundNum = (int)stream.ReceiveNext();

                // Receiving replaces the whole array reference, so any code holding the previous
                // array no longer sees updates; Update reads this field each frame.
                CheeringCounter = (int[])stream.ReceiveNext();

                originBrushSize_1P = (float)stream.ReceiveNext();

                originBrushSize_2P = (float)stream.ReceiveNext();
            }
            else
            {
                stream.ReceiveNext();

                stream.ReceiveNext();

                stream.ReceiveNext();

                stream.ReceiveNext();

                // Still applied on this path, so seat presence stays current even when the sender
                // marks communication as off.
                PlayerStatus_1P = (bool)stream.ReceiveNext();

                stream.ReceiveNext();

                stream.ReceiveNext();

                stream.ReceiveNext();

                stream.ReceiveNext();

                stream.ReceiveNext();

                stream.ReceiveNext();

                stream.ReceiveNext();

                stream.ReceiveNext();

                stream.ReceiveNext();

                stream.ReceiveNext();

                stream.ReceiveNext();

                stream.ReceiveNext();

                stream.ReceiveNext();

                stream.ReceiveNext();

                stream.ReceiveNext();

                stream.ReceiveNext();

                stream.ReceiveNext();

                stream.ReceiveNext();

                StandByOK_bool_1P = (bool)stream.ReceiveNext();

                PlayerStatus_2P = (bool)stream.ReceiveNext();

                Retry_2P = (bool)stream.ReceiveNext();

                PlayerSettingEnabled_2P = (bool)stream.ReceiveNext();

                PlayerGoal_2P = (bool)stream.ReceiveNext();

                BrushSize_2P = (float)stream.ReceiveNext();

                StandByOK_bool_2P = (bool)stream.ReceiveNext();

                RePaint_1P_bool = (bool)stream.ReceiveNext();

                RePaint_2P_bool = (bool)stream.ReceiveNext();

                InkAmount_1P_int = (int)stream.ReceiveNext();

                InkAmount_2P_int = (int)stream.ReceiveNext();

                BattleCounter_int = (int)stream.ReceiveNext();

                WinNum_1P_int = (int)stream.ReceiveNext();

                WinNum_2P_int = (int)stream.ReceiveNext();

                NowRoundNum = (int)stream.ReceiveNext();

                CheeringCounter = (int[])stream.ReceiveNext();

                originBrushSize_1P = (float)stream.ReceiveNext();

                originBrushSize_2P = (float)stream.ReceiveNext();
            }
        }
    }

    // 親と子で使える変数をすべて初期化する関数
    // 親と子で同じ作業がされるのを防ぐ
    public void ResetFlag()
    {
        // Marks a pending reset for Update and sets Retry_1P, whichever client calls it. Online,
        // it also sends this client's PlayerStatus_2P to the master, whose RPCFunc stores it and
        // sets Retry_2P.
        reset = true;

        Retry_1P = true;

        if (PhotonNetwork.connected)
        {
            m_photonView.RPC("RPCFunc", PhotonTargets.MasterClient, PlayerStatus_2P);
        }


    }

    /// <summary>
    /// Marks the local seat ready, hides the stand-by canvas and plays the select sound. Seat 2
    /// also sends RPC_StandByOK_S_bool to the master so the master's copy is set too. Offline, both
    /// seats become ready at once. Any other PlayerID_int matches no case, so only the sound plays.
    /// </summary>
    public void ClickedOkBtn()
    {
        if (PhotonNetwork.connected)
        {
            switch (PlayerID_int)
            {
                // Master(1P)
                case 1:
                    StandByOK_bool_1P = true;
                    standByCanvas.enabled = false;
                    break;
                // 子(2P)
                case 2:

                    StandByOK_bool_2P = true;
                    m_photonView.RPC("RPC_StandByOK_S_bool", PhotonTargets.MasterClient);
                    standByCanvas.enabled = false;
                    break;
            }
        }
        else
        {
            StandByOK_bool_1P = true;
            StandByOK_bool_2P = true;
            standByCanvas.enabled = false;
        }
        selectSE.Play();
    }

    // ゲームの進行をすべて初期化する関数
    // 親と子どちらからでも使われる
    public void ResetValue()
    {
        // Restores a round's progress for a rematch. MaxPlayerCompleted stays true so the pairing
        // is kept, ink returns to 100, the timers to 60 and 8 seconds, progress to 0, and cheer
        // counts, boost flags and cooldowns clear. Wins, round counters and stand-by flags are
        // left as they are.
        MaxPlayerCompleted = true;

        GameStart = false;

        GameFinish = false;

        ResetStage = false;

        PlayerGoal_1P = false;

        PlayerGoal_2P = false;

        RePaint_1P_bool = false;

        RePaint_2P_bool = false;

        InkAmount_1P_int = MAXCAPACITY;

        InkAmount_2P_int = MAXCAPACITY;

        GameTime = GAMETIME;

        CountDownTime = COUNTDOWNTIME;

        Value_1P = 0f;

        Value_2P = 0f;

        // 応援の数
        isCheering[0] = false;
        isCheering[1] = false;
        CheeringCounter[0] = 0;
        CheeringCounter[1] = 0;
        coolTime[0] = 0;
        coolTime[1] = 0;
    }

    /// <summary>
    /// Photon callback for a change of master. Only a competing player who has become master acts.
    /// It takes seat 1, writes its name as 1P and blanks 2P, and republishes its image under the 1P
    /// keys. If it uses a custom colour, it swaps the room's 1P and 2P colour entries, so its own
    /// colour, held as 2P until now, moves to the 1P slot. Every client then reloads colours from
    /// the room through ColorUserSelect_PunRPC.
    /// </summary>
    private void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        if (PhotonNetwork.player.NickName == PLAYER_ATTRIBUTE_PLAYER)
        {
            if (PhotonNetwork.player == newMasterClient)
            {
                PlayerID_int = 1;
                Hashtable room_inf = PhotonNetwork.room.CustomProperties;

                Debug.Log("1P_Name:" + (string)room_inf[KEY_PLAYERNAME_1P]);
                Debug.Log("2P_Name:" + (string)room_inf[KEY_PLAYERNAME_2P]);
                Debug.Log("My_Name:" + MyName);
                room_inf[KEY_PLAYERNAME_1P] = MyName;
                room_inf[KEY_PLAYERNAME_2P] = "";
                PhotonNetwork.room.SetCustomProperties(room_inf, null, false);
                Debug.Log("1P_Name:" + (string)room_inf[KEY_PLAYERNAME_1P]);
                Debug.Log("2P_Name:" + (string)room_inf[KEY_PLAYERNAME_2P]);
                Debug.Log("My_Name:" + MyName);

                Debug.Log("PlayerTypeState1P:" + ((int)room_inf[PLAYER_TYPE_STATE_1P]).ToString());
                Debug.Log("PlayerTypeState2P:" + ((int)room_inf[PLAYER_TYPE_STATE_2P]).ToString());
                if (OptionManager.PlayerImageSelect == 2)
                {
                    room_inf[PLAYER_TYPE_STATE_1P] = OptionManager.PlayerImageSelect;

                    //PlayerImage1P
                    byte[] b = Color32ArrayToByteArray(OptionManager.PlayerImageSprite.texture.GetPixels32());
                    Debug.Log("data:" + b.Length.ToString());
                    room_inf[PLAYER_IMAGE_BYTE_1P] = b;
                    room_inf[PLAYER_IMAGE_STATE_1P] = new int[2] { OptionManager.PlayerImageSprite.texture.width, OptionManager.PlayerImageSprite.texture.height };
                    room_inf[PLAYER_IMAGE_SIZE_1P] = SaveGame.Load<float>(IMAGE_SIZE, 3f); ;
                    PhotonNetwork.room.SetCustomProperties(room_inf, null, false);
                }
                else
                {
                    room_inf[PLAYER_TYPE_STATE_1P] = OptionManager.PlayerImageSelect;
                    PhotonNetwork.room.SetCustomProperties(room_inf, null, false);
                }
                Debug.Log("PlayerTypeState1P_:" + ((int)room_inf[PLAYER_TYPE_STATE_1P]).ToString());
                Debug.Log("PlayerTypeState2P_:" + ((int)room_inf[PLAYER_TYPE_STATE_2P]).ToString());
                // Without a custom colour nothing is swapped; the RPC below still reloads whatever
                // the room holds.
                if (OptionManager.PlayerColorSelect.mode == "user_select")
                {
                    Debug.Log("PlayerTypeState_INK Shange");

                    room_inf[PLAYER_INK_COLOR_R_2P] = PlayerColor_1P_R;
                    room_inf[PLAYER_INK_COLOR_G_2P] = PlayerColor_1P_G;
                    room_inf[PLAYER_INK_COLOR_B_2P] = PlayerColor_1P_B;
                    room_inf[PLAYER_INK_COLOR_NAME_2P] = PlayerColorName_1P;
                    room_inf[PLAYER_INK_COLOR_R_1P] = PlayerColor_2P_R;
                    room_inf[PLAYER_INK_COLOR_G_1P] = PlayerColor_2P_G;
                    room_inf[PLAYER_INK_COLOR_B_1P] = PlayerColor_2P_B;
                    room_inf[PLAYER_INK_COLOR_NAME_1P] = PlayerColorName_2P;
                    PhotonNetwork.room.SetCustomProperties(room_inf, null, false);

                    // Names are read back from the table just written; the RGB statics are updated
                    // by the RPC that follows, which also runs on this client.
                    PlayerColorName_1P = (string)room_inf[PLAYER_INK_COLOR_NAME_1P];
                    PlayerColorName_2P = (string)room_inf[PLAYER_INK_COLOR_NAME_2P];
                    Debug.Log("PlayerTypeState_INK Changed");

                }
                //2が抜けたら1が2に
                m_photonView.RPC("ColorUserSelect_PunRPC", PhotonTargets.All);

            }
        }
    }


    // プレイヤーが切断した時に呼ばれる関数
    private void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        // Reacts only when a competing player leaves, not a watcher. It sets ScratchFlag, returns
        // the match flags, timers, ink, wins and round counters to their start values, and closes
        // the stand-by canvas if it is open. BrushSize_1P takes BrushSize_2P's value and
        // BrushSize_2P returns to 1.
        if (player.NickName == PLAYER_ATTRIBUTE_PLAYER)
        {
            ScratchFlag = true;

            GameStart = false;

            GameFinish = false;

            PlayerSetPosition = false;

            ResetStage = false;

            PlayerSettingEnabled_1P = false;

            PlayerSettingEnabled_2P = false;

            PlayerGoal_1P = false;

            PlayerGoal_2P = false;

            StandByOK_bool_1P = false;

            StandByOK_bool_2P = false;

            RePaint_1P_bool = false;

            RePaint_2P_bool = false;

            FirstContact_bool = true;

            GameTime = GAMETIME;

            CountDownTime = COUNTDOWNTIME;


            Retry_1P = false;
            Retry_2P = false;

            Value_1P = 0f;
            Value_2P = 0f;

            InkAmount_1P_int = MAXCAPACITY;

            InkAmount_2P_int = MAXCAPACITY;

            BrushSize_1P = BrushSize_2P;
            BrushSize_2P = 1f;
            BattleCounter_int = 0;

            WinNum_1P_int = 0;

            WinNum_2P_int = 0;

            NowRoundNum = 0;

            CountDown_bool = false;

            if (standByCanvas.enabled)
            {
                standByCanvas.enabled = false;
            }

            // The coroutine clears MaxPlayerCompleted at the end of the frame and then reruns
            // Start, which repeats the RPC cache refresh and the delayed image sync.
            StartCoroutine(BoolWaitChange());
        }
    }


    /// <summary>
    /// When a competing player arrives, the start, finish, position and stage-reset flags, the
    /// timers and progress return to their start values. The stand-by canvas reopens only if this
    /// client is itself a player.
    /// </summary>
    private void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        Debug.Log(player.NickName + "が入ってきた");
        //主にマッチングしたら変数やスイッチの切り替え置きがち
        if (player.NickName == PLAYER_ATTRIBUTE_PLAYER)
        {
            GameStart = false;

            GameFinish = false;

            PlayerSetPosition = false;

            ResetStage = false;

            GameTime = GAMETIME;

            CountDownTime = COUNTDOWNTIME;

            Value_1P = 0f;

            Value_2P = 0f;

            if (PhotonNetwork.playerName == PLAYER_ATTRIBUTE_PLAYER)
                standByCanvas.enabled = true;
        }
    }

    /// <summary>
    /// Network-instantiates the prefab resource named SwitchParticle, so it appears for every
    /// client in the room, rotated -90 degrees on X.
    /// </summary>
    [PunRPC]
    public void SetSwitchParticle(Vector3 pos)
    {
        PhotonNetwork.Instantiate("SwitchParticle", pos, Quaternion.Euler(-90, 0, 0), 0);
    }

    /// <summary>
    /// Receiving half of ResetFlag: stores the caller's PlayerStatus_2P value and marks the second
    /// seat's retry.
    /// </summary>
    [PunRPC]
    public void RPCFunc(bool PlayerStatus)
    {
        Debug.Log("RPCFunc");
        PlayerStatus_2P = PlayerStatus;

        Retry_2P = true;
    }

    /// <summary>
    /// Each of these small RPCs sets one value on the client that receives it; when that client
    /// owns the view, the new value then goes out through OnPhotonSerializeView.
    /// </summary>
    [PunRPC]
    public void RPC_SecondPlayerSetPos()
    {
        PlayerSetPosition = true;
    }


    [PunRPC]
    public void RPC_SetPlayer_StatesSecond(bool PlayerStatus)
    {
        PlayerSettingEnabled_2P = PlayerStatus;
    }

    /// <summary>
    /// Sets both the current size and the base size that buildUpCounter restores after a cheer
    /// boost, so a size chosen during a boost becomes the new base.
    /// </summary>
    [PunRPC]
    public void RPC_BrushSize_1P_Change(float f)
    {
        BrushSize_1P = f;
        originBrushSize_1P = BrushSize_1P;
    }

    [PunRPC]
    public void RPC_BrushSize_2P_Change(float f)
    {
        BrushSize_2P = f;
        originBrushSize_2P = BrushSize_2P;
    }

    [PunRPC]
    public void RPC_SecondPlayer_Goal()
    {
        PlayerGoal_2P = true;
    }

    [PunRPC]
    public void RPC_StandByOK_S_bool()
    {
        StandByOK_bool_2P = true;
    }

    [PunRPC]
    public void RePaintBool_S(bool b)
    {
        RePaint_2P_bool = b;
    }

    /// <summary>
    /// Adds a signed change to the 1P ink and clamps the result to 0 to 100. For example, 90 + 20 =
    /// 110 stores 100 and returns early, and 5 + (-10) = -5 stores 0.
    /// </summary>
    [PunRPC]
    public void InkAmountUpdate_F(int i)
    {
        InkAmount_1P_int += i;
        if (InkAmount_1P_int >= MAXCAPACITY)
        {
            InkAmount_1P_int = MAXCAPACITY;
            return;
        }

        if (InkAmount_1P_int <= 0)
        {
            InkAmount_1P_int = 0;
        }
    }

    /// <summary>
    /// Sets the ink directly, with no clamping.
    /// </summary>
    [PunRPC]
    public void InkAmountReset_F(int i)
    {
        InkAmount_1P_int = i;
    }


    /// <summary>
    /// Same clamp as InkAmountUpdate_F, applied to the 2P ink.
    /// </summary>
    [PunRPC]
    public void InkAmountUpdate_S(int i)
    {
        InkAmount_2P_int += i;

        if (InkAmount_2P_int >= MAXCAPACITY)
        {
            InkAmount_2P_int = MAXCAPACITY;
            return;
        }

        if (InkAmount_2P_int <= 0)
        {
            InkAmount_2P_int = 0;
        }

    }

    [PunRPC]
    public void InkAmountReset_S(int i)
    {
        InkAmount_2P_int = i;
    }


    /// <summary>
    /// Online, the spark is network-instantiated from the resource named SparkParticle; offline,
    /// the serialized prefab is cloned locally. Either way, the effect is then turned 90 degrees on
    /// X.
    /// </summary>
    [PunRPC]
    public void MakeEffect(Vector3 pos)
    {
        GameObject effect;
        if (PhotonNetwork.connected)
        {
            effect = PhotonNetwork.Instantiate("SparkParticle", pos, Quaternion.identity, 0);
        }
        else
        {
            effect = Instantiate(sparkEffect, pos, Quaternion.identity);
        }
        effect.transform.eulerAngles = new Vector3(90, 0, 0);
    }

    /// <summary>
    /// Prepares the next round. Like ResetValue, it restores ink, timers and progress and clears
    /// goals and repaint flags. It also sets ResetStage and marks both seats as stood by and set
    /// up, so the stand-by step is already satisfied. Cheer counts and cooldowns are not cleared
    /// here.
    /// </summary>
    [PunRPC]
    private void NextRound()
    {
        MaxPlayerCompleted = true;

        GameStart = false;

        GameFinish = false;

        ResetStage = true;

        PlayerGoal_1P = false;

        PlayerGoal_2P = false;

        RePaint_1P_bool = false;

        RePaint_2P_bool = false;

        StandByOK_bool_1P = true;

        StandByOK_bool_2P = true;

        PlayerSettingEnabled_1P = true;

        PlayerSettingEnabled_2P = true;

        InkAmount_1P_int = MAXCAPACITY;

        InkAmount_2P_int = MAXCAPACITY;

        GameTime = GAMETIME;

        CountDownTime = COUNTDOWNTIME;

        Value_1P = 0f;

        Value_2P = 0f;
    }

    // 応援が入力された時に呼ぶ関数
    // 入力されたプレイヤーの色ゲージを回復する
    [PunRPC]
    private void Cheering(string playerID)
    {
        // Ignored unless a game is running. Each cheer raises that side's counter, and every 50th
        // cheer (50, 100, 150 and so on) gives a bonus. With limited ink, the side gains 100 ink,
        // clamped to 100, which refills it fully from any level. Otherwise the brush grows by 1.25
        // and isCheering starts the cooldown. An unknown ID returns without change.
        if (GameStart)
        {
            switch (playerID)
            {
                case "1P":
                    CheeringCounter[0]++;
                    Debug.Log("Cheers!!!");
                    if (CheeringCounter[0] % THRESHOLD_CHEERING == 0)
                    {
                        // ゲージを回復させる
                        if (InkLimited_bool)
                        {
                            InkAmount_1P_int += CHEERINGHEALNUM;
                            if (InkAmount_1P_int >= MAXCAPACITY)
                            {
                                InkAmount_1P_int = MAXCAPACITY;
                            }
                            // This break leaves the whole switch, skipping the brush branch.
                            break;
                        }
                        else
                        {
                            // Boosts compound when another 50 cheers land before the cooldown
                            // ends: 1 becomes 1.25, then 1.5625. buildUpCounter restores the base
                            // size, not one step down.
                            BrushSize_1P *= BUILDUP_BRUSH;
                            isCheering[0] = true;
                        }
                    }
                    break;
                case "2P":
                    CheeringCounter[1]++;
                    Debug.Log("Cheers!!!");
                    if (CheeringCounter[1] % THRESHOLD_CHEERING == 0)
                    {
                        // ゲージを回復させる
                        if (InkLimited_bool)
                        {
                            InkAmount_2P_int += CHEERINGHEALNUM;
                            if (InkAmount_2P_int >= MAXCAPACITY)
                            {
                                InkAmount_2P_int = MAXCAPACITY;
                            }
                            break;
                        }
                        else
                        {
                            BrushSize_2P *= BUILDUP_BRUSH;
                            isCheering[1] = true;
                        }
                    }
                    break;
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Runs on the master, which Update asks once per frame for each boosted side. Frame times add
    /// up in coolTime; once they reach 5 seconds, the brush returns to the base size set by
    /// RPC_BrushSize_*_Change and the boost ends. Unknown IDs do nothing.
    /// </summary>
    [PunRPC]
    private void buildUpCounter(string playerID)
    {
        switch (playerID)
        {
            case "1P":
                coolTime[0] += Time.deltaTime;
                if (coolTime[0] >= MAX_COOLTIME)
                {
                    BrushSize_1P = originBrushSize_1P;
                    coolTime[0] = 0;
                    isCheering[0] = false;
                }
                break;
            case "2P":
                coolTime[1] += Time.deltaTime;
                if (coolTime[1] >= MAX_COOLTIME)
                {
                    BrushSize_2P = originBrushSize_2P;
                    coolTime[1] = 0;
                    isCheering[1] = false;
                }
                break;
        }
    }

    /// <summary>
    /// Copies both seats' current RGB values and names into the room's custom properties in one
    /// SetCustomProperties call; later joiners and watchers read their colours from these entries.
    /// </summary>
    void RoomPropColorWrite()
    {

        Hashtable room_inf = PhotonNetwork.room.CustomProperties;

        room_inf[PLAYER_INK_COLOR_R_1P] = PlayerColor_1P_R;
        room_inf[PLAYER_INK_COLOR_G_1P] = PlayerColor_1P_G;
        room_inf[PLAYER_INK_COLOR_B_1P] = PlayerColor_1P_B;
        room_inf[PLAYER_INK_COLOR_NAME_1P] = PlayerColorName_1P;

        room_inf[PLAYER_INK_COLOR_R_2P] = PlayerColor_2P_R;
        room_inf[PLAYER_INK_COLOR_G_2P] = PlayerColor_2P_G;
        room_inf[PLAYER_INK_COLOR_B_2P] = PlayerColor_2P_B;
        room_inf[PLAYER_INK_COLOR_NAME_2P] = PlayerColorName_2P;

        PhotonNetwork.room.SetCustomProperties(room_inf, null, false);
        Debug.Log("1R:"+PlayerColor_1P_R.ToString());
        Debug.Log("1G:"+PlayerColor_1P_G.ToString());
        Debug.Log("1B:"+PlayerColor_1P_B.ToString());
        Debug.Log("OP_R:"+ OptionManager.PlayerColorSelect.color.r.ToString());
        Debug.Log("OP_G:"+ OptionManager.PlayerColorSelect.color.g.ToString());
        Debug.Log("OP_B:"+ OptionManager.PlayerColorSelect.color.b.ToString());
        Debug.Log("1P:"+PlayerColorName_1P);
        Debug.Log("2P:"+PlayerColorName_2P);
        Debug.Log("RoomPropColorWrite");
    }

    /// <summary>
    /// Reloads both seats' colours and names from the room, which must already hold all eight
    /// colour entries, then starts the coroutine that pushes them to the scene's UI.
    /// </summary>
    [PunRPC]
    void ColorUserSelect_PunRPC()
    {
        Hashtable room_inf = PhotonNetwork.room.CustomProperties;

        PlayerColor_1P_R = (float)room_inf[PLAYER_INK_COLOR_R_1P];
        PlayerColor_1P_G = (float)room_inf[PLAYER_INK_COLOR_G_1P];
        PlayerColor_1P_B = (float)room_inf[PLAYER_INK_COLOR_B_1P];
        PlayerColorName_1P = (string)room_inf[PLAYER_INK_COLOR_NAME_1P];

        PlayerColor_2P_R = (float)room_inf[PLAYER_INK_COLOR_R_2P];
        PlayerColor_2P_G = (float)room_inf[PLAYER_INK_COLOR_G_2P];
        PlayerColor_2P_B = (float)room_inf[PLAYER_INK_COLOR_B_2P];
        PlayerColorName_2P = (string)room_inf[PLAYER_INK_COLOR_NAME_2P];
        Debug.Log("PunRPC");
        StartCoroutine(ColorStateChangeCoroutine());
    }

    /// <summary>
    /// Waits one frame and then three end-of-frame points before asking each colour-dependent
    /// component to repaint. Where a type can have one or two instances, index 0 is called directly
    /// and index 1 inside a try, so a missing second instance only logs the exception. After three
    /// more end-of-frame waits, the status panels and character images refresh, followed by the
    /// scratch canvas.
    /// </summary>
    IEnumerator ColorStateChangeCoroutine()
    {
        yield return null;
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        

        Debug.Log("2R:" + PlayerColor_2P_R.ToString());
        Debug.Log("2G:" + PlayerColor_2P_G.ToString());
        Debug.Log("2B:" + PlayerColor_2P_B.ToString());

        // These single-instance lookups need their component present in the scene when the
        // coroutine reaches them.
        FindObjectOfType<PlayerColorOmnibus>().ColorUpdate_F();
        FindObjectOfType<PlayerColorOmnibus>().ColorUpdate_S();

        FindObjectOfType<MainBattleSceneManager>().ScratchColorChange();
        FindObjectOfType<VoiceChatBtn>().ScratchColorChange();
        FindObjectOfType<BrushSizeOptionBtn>().ScratchColorChange();
        FindObjectsOfType<InkGaugeController>()[0].ScratchColorChange();
        try
        {
            FindObjectsOfType<InkGaugeController>()[1].ScratchColorChange();
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }

        FindObjectsOfType<PlayerOperation>()[0].ScratchColorChange();
        try
        {
            FindObjectsOfType<PlayerOperation>()[1].ScratchColorChange();
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        Hashtable room_inf = PhotonNetwork.room.CustomProperties;
        FindObjectsOfType<PlayerStatus>()[0].ScratchColorChange();
        try
        {
            FindObjectsOfType<PlayerStatus>()[1].ScratchColorChange();
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }

        var p = FindObjectsOfType<PlayerCharaImage>();
        p[0].PlayerImageChange();
        try
        {
            p[1].PlayerImageChange();
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }


        Debug.Log("PlayerTypeState1P:" + ((int)room_inf[PLAYER_TYPE_STATE_1P]).ToString());
        Debug.Log("PlayerTypeState2P:" + ((int)room_inf[PLAYER_TYPE_STATE_2P]).ToString());
        FindObjectOfType<ScratchCanvasStatus>().ScratchColorChange();
    }



    /// <summary>
    /// Rebuilds both players' sprites from room properties into the static sprite and size fields.
    /// A seat with no byte entry gets a null sprite and keeps its previous size. The character
    /// images and status panels then refresh, with index 1 guarded as elsewhere.
    /// </summary>
    [PunRPC]

    void PlayerImagechange()
    {
        Hashtable room_inf = PhotonNetwork.room.CustomProperties;

        byte[] b = (byte[])room_inf[PLAYER_IMAGE_BYTE_1P];
        if (b != null)
        {
            int[] size1 = room_inf[PLAYER_IMAGE_STATE_1P] as int[];
            float image_size1 = (float)room_inf[PLAYER_IMAGE_SIZE_1P];
            // A missing or short size array yields null; ByteArrayToSprite also returns null when
            // width × height × 4 differs from the byte count.
            firstPlayerSprite = (size1 != null && size1.Length >= 2) ? ByteArrayToSprite(b, size1[0], size1[1]) : null;
            firstPlayerSize = image_size1;
        }
        else
        {
            firstPlayerSprite = null;
        }

        byte[] b2 = (byte[])room_inf[PLAYER_IMAGE_BYTE_2P];

        if (b2 != null)
        {
            int[] size2 = room_inf[PLAYER_IMAGE_STATE_2P] as int[];
            float image_size2 = (float)room_inf[PLAYER_IMAGE_SIZE_2P];
            secondPlayerSprite = (size2 != null && size2.Length >= 2) ? ByteArrayToSprite(b2, size2[0], size2[1]) : null;
            secondPlayerSize = image_size2;
        }
        else
        {
            secondPlayerSprite = null;
        }
        if (b != null)
        {
            Debug.Log("data1P" + b.Length.ToString());
        }
        if (b2 != null)
        {
            Debug.Log("data2P" + b2.Length.ToString());
        }


        var p = FindObjectsOfType<PlayerCharaImage>();
        p[0].PlayerImageChange();
        try
        {
            p[1].PlayerImageChange();
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }

        FindObjectsOfType<PlayerStatus>()[0].ScratchColorChange();
        try
        {
            FindObjectsOfType<PlayerStatus>()[1].ScratchColorChange();
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
        Debug.Log("PlayerTypeState1P:" + ((int)room_inf[PLAYER_TYPE_STATE_1P]).ToString());
        Debug.Log("PlayerTypeState2P:" + ((int)room_inf[PLAYER_TYPE_STATE_2P]).ToString());
    }

    /// <summary>
    /// Flattens pixels into raw bytes by pinning the array and copying its memory. Each Color32 is
    /// four bytes in r, g, b, a order, so a 2 × 3 texture's 6 pixels give 24 bytes. Null or empty
    /// input returns null. Pinning stops the garbage collector from moving the array during
    /// Marshal.Copy.
    /// </summary>
    static byte[] Color32ArrayToByteArray(Color32[] colors)
    {
        if (colors == null || colors.Length == 0)
            return null;

        int lengthOfColor32 = Marshal.SizeOf(typeof(Color32));
        int length = lengthOfColor32 * colors.Length;
        byte[] bytes = new byte[length];

        GCHandle handle = default(GCHandle);
        try
        {
            handle = GCHandle.Alloc(colors, GCHandleType.Pinned);
            System.IntPtr ptr = handle.AddrOfPinnedObject();
            Marshal.Copy(ptr, bytes, 0, length);
        }
        finally
        {
            // Comparing with the default handle means Free runs only after Alloc succeeded; the
            // finally block frees the handle even if the copy throws.
            if (handle != default(GCHandle))
                handle.Free();
        }

        return bytes;
    }

    /// <summary>
    /// Written by PlayerImagechange; a seat without uploaded bytes holds null, and its size keeps
    /// its last value.
    /// </summary>
    public static Sprite firstPlayerSprite;
    public static Sprite secondPlayerSprite;
    public static float firstPlayerSize;
    public static float secondPlayerSize;
    /// <summary>
    /// Rebuilds an RGBA32 texture from bytes laid out as Color32ArrayToByteArray produces them. The
    /// byte count must equal width × height × 4, so 64 × 64 needs 16384 bytes. Any other count, a
    /// non-positive size or null input gives null, and the long cast keeps that product from
    /// overflowing int. Every four bytes become one pixel, Apply uploads the texture, and the
    /// sprite spans the whole texture with its pivot at the bottom-left corner.
    /// </summary>
    Sprite ByteArrayToSprite(byte[] color32_bytedata, int w, int h)
    {
        if (color32_bytedata == null || w <= 0 || h <= 0 || (long)w * h * 4 != color32_bytedata.Length)
        {
            return null;
        }
        int length = color32_bytedata.Length / 4;
        int num = length * 4;
        Color32[] color32_array = new Color32[length];
        Debug.Log("Length" + color32_bytedata.Length.ToString());
        Debug.Log("num" + num.ToString());
        for (int i = 0; i < num; i += 4)
        {
            Color32 buf_color32 =
            new Color32(color32_bytedata[i], color32_bytedata[i + 1], color32_bytedata[i + 2], color32_bytedata[i + 3]);
            color32_array[i / 4] = buf_color32;
        }

        Texture2D texture2D = new Texture2D(w, h, TextureFormat.RGBA32, false);
        texture2D.SetPixels32(color32_array);
        texture2D.Apply();
        return Sprite.Create(texture2D, new Rect(0.0f, 0.0f, texture2D.width, texture2D.height), Vector2.zero);
    }

    /// <summary>
    /// Waits until the end of the frame before clearing MaxPlayerCompleted, then calls Start again
    /// so the RPC cache refresh and the delayed image sync repeat for the remaining players.
    /// </summary>
    IEnumerator BoolWaitChange()
    {
        yield return new WaitForEndOfFrame();
        MaxPlayerCompleted = false;
        Start();
    }


    /// <summary>
    /// Set by ResetFlag and consumed in Update once both seats are present.
    /// </summary>
    private bool reset;


    // ルーム内にいるプレイヤーが親(プレイヤー1)かどうか
    bool isMaster;

    // true:開始直後かどうか
    bool FirstContact_bool;
    /// <summary>
    /// Debug keys. F logs both seats' colour entries in the room, this view's owner ID next to the
    /// master's, every player's nickname and ID, and the name entries. G logs both type states and
    /// the 1P colour name. The casts need those properties present in the room.
    /// </summary>
    private void LateUpdate()
    {
        if (Input.GetKeyDown(KeyCode.F) && PhotonNetwork.room != null)
        {
            Hashtable room_inf = PhotonNetwork.room.CustomProperties;
            var r = (float)room_inf[PLAYER_INK_COLOR_R_1P];
            var g = (float)room_inf[PLAYER_INK_COLOR_G_1P];
            var b = (float)room_inf[PLAYER_INK_COLOR_B_1P];
            Debug.Log("room_inf_1P::" + r.ToString() + ":" + g.ToString() + ":" + b.ToString());

            r = (float)room_inf[PLAYER_INK_COLOR_R_2P];
            g = (float)room_inf[PLAYER_INK_COLOR_G_2P];
            b = (float)room_inf[PLAYER_INK_COLOR_B_2P];
            Debug.Log("room_inf_2P::" + r.ToString() + ":" + g.ToString() + ":" + b.ToString());

            Debug.Log("MyID:" + m_photonView.PlayerId.ToString() + " MasterID:" + PhotonNetwork.masterClient.ID.ToString());
            foreach (PhotonPlayer p in PhotonNetwork.playerList)
            {
                Debug.Log(p.NickName + "::" + p.ID.ToString());
            }
            Debug.Log("1P_Name:" + (string)room_inf[KEY_PLAYERNAME_1P]);
            Debug.Log("2P_Name:" + (string)room_inf[KEY_PLAYERNAME_2P]);
            Debug.Log("My_Name:" + MyName);
        }
        if (Input.GetKeyDown(KeyCode.G) && PhotonNetwork.room != null)
        {
            Hashtable room_inf = PhotonNetwork.room.CustomProperties;
            var typeState1P = (int)room_inf[PLAYER_TYPE_STATE_1P];
            Debug.Log("PlayerTypeState1P:" + typeState1P.ToString());
            var typeState2P = (int)room_inf[PLAYER_TYPE_STATE_2P];
            Debug.Log("PlayerTypeState2P:" + typeState2P.ToString());
            Debug.Log("ColorState1p:"+ (string)room_inf[PLAYER_INK_COLOR_NAME_1P]);
        }
    }

}
