/*
 * Drives one networked player piece. Each frame it moves the piece: it either follows the mouse
 * ray onto the stage, or, in switch mode, tweens on a press to a random point inside the play
 * bounds. It then casts a ray straight down to paint the stage through ScratchCanvasStatus, and
 * copies the shared ink amount and repaint flag from the static VariableScripts into its slider
 * and marker. Ink is spent once per paint sound and refilled while the piece stands in a heal
 * trigger; each change goes as an RPC to the master client through the PhotonView on
 * "ScriptsObject", and the local slider only reads VariableScripts back. The move flag gates
 * movement: player collisions, the goal line and MoveStop clear it, while MoveFlag, MoveStart,
 * game finish and a disconnect set it again. PlayerId 1 or 2 selects the 1P or 2P fields
 * throughout, and other IDs skip those branches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerOperation : MonoBehaviour
{
    /// <summary>
    /// Full ink value: healing stops once the slider reaches it, and the countdown branch of
    /// OnTriggerStay sends it as the reset amount.
    /// </summary>
    private const int MAXPOWER = 100;
    private const int REBOUNDPOWER = 5;                         // 当たったときに跳ね返る量
    private const int HEALSPEED = 1;
    /// <summary>
    /// Sent as a signed delta, so each new paint clip takes 5 ink, while HEALSPEED adds 1 per
    /// OnTriggerStay call; refilling from 0 to 100 therefore takes 100 stay calls.
    /// </summary>
    private const int CONSUMESPEED = -5;
    /// <summary>
    /// MIN_X to MAX_Z bound the switch-mode target: the random offset is drawn relative to the
    /// current position, so the target always lands inside this rectangle.
    /// </summary>
    private const float MIN_X = -8.00f;
    private const float MAX_X = 7.91f;
    private const float MIN_Z = -4.17f;
    private const float MAX_Z = 4.76f;
    public Color m_Color;
    public Camera PlayerCamera;
    public string thisPlayerName;     //　このプレイヤーネーム
    [SerializeField] private ParticleSystem switch_particle;
    [SerializeField] private AudioSource paintSE;
    [SerializeField] private AudioClip[] paintSEList;
    [SerializeField] private AudioClip hitSE;
    [SerializeField] private AudioClip EmptyAlertSE;
    /// <summary>
    /// The player's own view: PlayerId picks the 1P or 2P data, and isMine limits input, ink RPCs
    /// and pickups to the owning client.
    /// </summary>
    [SerializeField] PhotonView m_photonView;
    [SerializeField] Slider thisPowerSlider;                    // スクロールバー情報
    [SerializeField] Image thisPowerSliderFill_image;
    // 回復演出オブジェクト
    [SerializeField] GameObject healingEffectObject;
    // 衝突エフェクト用
    [SerializeField] private ParticleSystem paralysisParticle;  // 麻痺エフェクト
    //インク補給のインジケーター用
    [SerializeField] private GameObject rePaintMark_obj;
    //上記オブジェクトのエフェクト用
    [SerializeField] private GameObject repaintEffectObject;
    [SerializeField] private ParticleSystem repaintParticeleEffect;
    private int sceneNum;           //シーン番号
    /// <summary>
    /// Cached length of paintSEList, used as the exclusive upper bound of the int Random.Range that
    /// picks a clip.
    /// </summary>
    private int listNum;
    private float brushSize;
    private float seVolume;					// 効果音量
    private bool isMasterClient;            // マスタークライアントフラグ
    private bool move;                       // 動作できるか
    // 当たり判定用
    private Rigidbody rb;
    // 移動用
    private Vector3 mousePos;
    //レイの動作
    private Vector3 rayStartPos;
    private Vector3 rayDirection;
    // 各種スクリプト格納用
    private ScratchCanvasStatus ScratchCanvasStatus;
    private PlayerStatus thisPlayerStatus;
    private GameSoundManager gameSoundManager;
    private PhotonView variableScripts_photonView;

    //デバッグ用
    private Color debugColor;
    private int debug_PlayerID_int;
    //回復エリアにいるかどうか
    private bool stayHealPos_bool;
    //回復演出オブジェクトを生成したかどうか
    private bool healingEffectCreate_bool;
    //インク切れ通知用
    private bool emptyAlertShot_bool;
    //プレイ画面に配置したオブジェクトのコンポーネント取得
    private GameObject prefab_HealingEffectObj_obj;
    /// <summary>
    /// Filled in Start with the root objects named "HealingReminderEffectParticle"; played when ink
    /// runs out and stopped on healing or when the reminder is cleared.
    /// </summary>
    private List<ParticleSystem> healingReminderEffect_particle_list;
    private Image InkSupplyRemindImage;
    /// <summary>
    /// Phase of the blinking reminder in seconds; 0 means idle, and InkSupplyRemindImage_Stop
    /// checks it to see whether anything needs resetting.
    /// </summary>
    private float hoppingTime_flo;

    //回復エリアに入ったかどうか（上記のやつは，回復エリア中とかと混乱するので，明確化のために)
    private bool intoTheHealArea_bool;
    /// <summary>
    /// The repaint flag lasts this many seconds of Update time on the owning client before
    /// CheckRepaintTime clears it.
    /// </summary>
    private const float REPAINT_LIMIT_TIME = 6.0f;
    private float repaintTimer_flo;

    //スイッチング用変数
    private Vector3 activeTargetPos; // ターゲットのVector
    /// <summary>
    /// True while a switch-mode tween is in flight; a press during that time first snaps the piece
    /// to activeTargetPos.
    /// </summary>
    private bool isSwitchMove;
    private const float SWITCHMODE_FAST_SPEED = 0.01f;
    private float moveTime; // iTween用現在時間
    private float updateTime; // スイッチング高速動作用時間

    // Start is called before the first frame update
    void Start()
    {
        Scene sceneInfo = SceneManager.GetActiveScene();
        // Build index decides the behaviour: 1 is play (ink, slider, reminder image), 2 is
        // tutorial and 3 is practice, and each selects a different RayShot variant.
        sceneNum = sceneInfo.buildIndex;
        Debug.Log("SceneNum : " + sceneNum);
        // プレイヤー情報
        isMasterClient = PhotonNetwork.isMasterClient;
        // 当たり判定
        rb = GetComponent<Rigidbody>();
        // 各種スクリプト格納
        ScratchCanvasStatus = GameObject.Find("Stage").GetComponent<ScratchCanvasStatus>();
        gameSoundManager = GameObject.Find("ScriptsObject").GetComponent<GameSoundManager>();
        thisPlayerStatus = GetComponent<PlayerStatus>();
        variableScripts_photonView = GameObject.Find("ScriptsObject").GetComponent<PhotonView>();
        listNum = paintSEList.Length;
        //PlayerIDを格納
        debug_PlayerID_int = m_photonView.PlayerId;
        //インク補給している時のエフェクト格納するリスト
        healingReminderEffect_particle_list = new List<ParticleSystem>();

        // プレイヤーごとにカラー情報等を設定
        sceneInfo = SceneManager.GetActiveScene();
        // Only root objects of the active scene are scanned, so a nested object with the reminder
        // name is not collected.
        Scene testScene = SceneManager.GetSceneByBuildIndex(sceneInfo.buildIndex);
        GameObject[] sceneObjects = testScene.GetRootGameObjects();
        foreach (var input in sceneObjects)
        {
            if (input.name == "HealingReminderEffectParticle")
            {
                healingReminderEffect_particle_list.Add(input.GetComponent<ParticleSystem>());
            }
        }
        // Only case 1 also refreshes the face image through PlayerCharaImage; any other ID leaves
        // m_Color and brushSize as they were.
        switch (m_photonView.PlayerId)
        {
            case 1: // One Person
            brushSize = VariableScripts.BrushSize_1P;
            m_Color = new Color(VariableScripts.PlayerColor_1P_R, VariableScripts.PlayerColor_1P_G, VariableScripts.PlayerColor_1P_B);
            thisPowerSliderFill_image.color = m_Color;
            Debug.Log("Color Set 1.");
            //顔グラフィック設定
            GetComponent<PlayerCharaImage>().PlayerImageCheck();
            break;
            case 2: // Two Person
            brushSize = VariableScripts.BrushSize_2P;
            m_Color = new Color(VariableScripts.PlayerColor_2P_R, VariableScripts.PlayerColor_2P_G, VariableScripts.PlayerColor_2P_B);
            thisPowerSliderFill_image.color = m_Color;
            Debug.Log("Color Set 2.");
                break;
            default:
                break;
        }

        // SE初期値
        seVolume = gameSoundManager.GetVolume();

        // 行動可否初期値
        move = true;

        // 回復エリアについたかどうか
        stayHealPos_bool = false;

        // 回復演出オブジェクトを生成したかどうか
        healingEffectCreate_bool = false;

        //インク切れ通知フラグ
        emptyAlertShot_bool = false;

        //回復エリアに来たかどうか
        intoTheHealArea_bool = false;

        //そもそも，インク切れ時にも回復へ行くので明確化
        hoppingTime_flo = 0.0f;

        // 再塗装までの時間処理フラグ
        repaintTimer_flo = 0.0f;

        // The image is looked up only in scene 1. emptyAlertShot_bool is set only in the scene 1
        // branch of PlayerShotRay, so the blinking that writes to this image runs only there.
        if (sceneNum == 1)
        {
            InkSupplyRemindImage = GameObject.Find("Canvas/InkSupplyRemindImage").GetComponent<Image>();
        }

        // プレイ画面でない場合スライダーを非表示
        if (sceneNum != 1)
        {
            thisPowerSlider.gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // デバッグ用プレイヤーID取得：モード選択画面で確定した時に無駄に色取得をしないように（バグ除去）
        if (debug_PlayerID_int != m_photonView.PlayerId)
        {
            // Recoloring only on an ID change avoids fetching colors every frame.
            debug_PlayerID_int = m_photonView.PlayerId;
            ColorChange();
        }

        //　移動処理
        //プレイヤー2人が揃っていてゲーム開始前は操作不可にする
        if ((!VariableScripts.MaxPlayerCompleted || VariableScripts.GameStart) && m_photonView.isMine && move)
        {
            if (VariableScripts.isSwitchMode)
            {
                // Presses are edge-triggered, so holding a key does not retarget every frame.
                if(Input.GetKeyDown(KeyCode.Return) || Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space))
                {
                    PlayerSwitchModeMove();
                }
            }
            else
            {
                Move();
            }
        }
        // スクラッチ処理
        if (VariableScripts.ScratchFlag) // スクラッチ可能
        {
            // Painting is not gated by isMine, so every client paints for every piece; only the
            // ink RPCs inside check ownership.
            PlayerShotRay();
            seVolume = gameSoundManager.GetVolume();
        }
        //エディタ用色確認
        if(m_Color == Color.black){
            // A black color is treated as not yet assigned, and ColorChange is retried each frame
            // until it changes.
            ColorChange();
        }

        //ゲームが終了した場合には再度スクラッチオブジェクトのシュートは止めてるので，表示から
        if(!move && VariableScripts.GameFinish){
            // After the game finishes, movement is re-enabled even if a goal or collision had
            // cleared it.
            move = true;
        }

        //インク補給のお知らせ処理
        if (emptyAlertShot_bool)
        {
            InkSupplyRemindImage_Hopping();
        }
        else
        {
            InkSupplyRemindImage_Stop();
        }

        // Per-player sync of the repaint marker and slider. 1P clears its repaint flag directly on
        // VariableScripts when the timer expires, while 2P asks the master client through
        // RePaintBool_S instead.
        switch (m_photonView.PlayerId)
        {
            case 1:
            //一定時間立っても再エリアに行かなかったら，repaintを戻す
            if (m_photonView.isMine && VariableScripts.RePaint_1P_bool)
            {
                bool isRepaint = CheckRepaintTime();
                if (!isRepaint)
                {
                    VariableScripts.RePaint_1P_bool = isRepaint;
                }
            }
            // The marker and particle are toggled only on a change, so Play and Stop are not
            // restarted every frame.
            if (VariableScripts.RePaint_1P_bool && !rePaintMark_obj.activeSelf)
            {
                rePaintMark_obj.SetActive(true);
                repaintParticeleEffect.Play();
            }
            else if(!VariableScripts.RePaint_1P_bool && rePaintMark_obj.activeSelf)
            {
                rePaintMark_obj.SetActive(false);
                repaintParticeleEffect.Stop();
            }
            // The slider follows the shared ink int each frame, whatever local code wrote to it
            // earlier.
            thisPowerSlider.value = VariableScripts.InkAmount_1P_int;
            break;

            case 2:
            //一定時間立っても再エリアに行かなかったら，repaintを戻す
            if (m_photonView.isMine && VariableScripts.RePaint_2P_bool)
            {
                bool isRepaint = CheckRepaintTime();
                if(!isRepaint){
                    variableScripts_photonView.RPC("RePaintBool_S",PhotonTargets.MasterClient,false);
                }
            }

            if (VariableScripts.RePaint_2P_bool && !rePaintMark_obj.activeSelf)
            {
                rePaintMark_obj.SetActive(true);
                repaintParticeleEffect.Play();
            }
            else if(!VariableScripts.RePaint_2P_bool && rePaintMark_obj.activeSelf)
            {
                rePaintMark_obj.SetActive(false);
                repaintParticeleEffect.Stop();
            }
            thisPowerSlider.value = VariableScripts.InkAmount_2P_int;
            break;
        }
    }

    private void PlayerSwitchModeMove()
    {
        // スイッチングエフェクトをレイ衝突オブジェクトに配置
        // 射撃部分にパーティクルをおくのは、PlaySoundとうまく組み合わせるため
        variableScripts_photonView.RPC("SetSwitchParticle", PhotonTargets.MasterClient, transform.position);
        // プレイヤー2人が揃いかつゲーム中でなければ操作可能

        if ((!VariableScripts.MaxPlayerCompleted || VariableScripts.GameStart))
        {
            if (thisPowerSlider.value > 0.0f)
            {
                // A press during a tween snaps the piece to that tween's target and recurses.
                // isSwitchMove is now false, so the recursive call starts a new tween from there,
                // going only one level deep and sending one more SetSwitchParticle RPC.
                if (isSwitchMove)
                {
                    moveTime = 0.0f;
                    gameObject.transform.position = activeTargetPos;
                    isSwitchMove = false;

                    // 高速で入力した場合のバグ対策として再帰的に呼び出す
                    PlayerSwitchModeMove();
                }
                else
                {
                    isSwitchMove = true;
                    activeTargetPos = transform.position;
                    // 移動できる距離の調整
                    float r1_x = MIN_X - activeTargetPos.x;
                    float r2_x = MAX_X - activeTargetPos.x;
                    float r1_z = MIN_Z - activeTargetPos.z;
                    float r2_z = MAX_Z - activeTargetPos.z;

                    // 投げられる距離
                    float rand_x = UnityEngine.Random.Range(r1_x, r2_x);
                    float rand_z = UnityEngine.Random.Range(r1_z, r2_z);

                    activeTargetPos.x += rand_x;
                    activeTargetPos.z += rand_z;

                    // Length of the xz offset: rand_x = 3 and rand_z = 4 give 5, so the tween
                    // takes 5 / SWITCHMODE_SPEED seconds and speed stays constant whatever the
                    // distance.
                    float distance = Mathf.Sqrt(Mathf.Pow(rand_x, 2) + Mathf.Pow(rand_z, 2));

                    // 動き出すスピードは一定、かつFixedUpdateの間は動かしたくないので、
                    // iTween式で一定時間で高速入力できてしまうので、それの阻止用。
                    updateTime = distance / VariableScripts.SWITCHMODE_SPEED;

                    // Only x and z are tweened, so the height is left as it is.
                    iTween.MoveTo(this.gameObject, iTween.Hash("x", activeTargetPos.x, "z", activeTargetPos.z, "time", updateTime));
                }
            }
            else // スイッチ入力で初期位置に戻る対策永続用
            {
                // With the slider at zero, a press tweens the piece back to its start position
                // over 0.6 s: startPos_F for ID 1, startPos_S for ID 2, and nothing for other IDs.
                Vector3 startPos_F = GetComponent<PlayerStatus>().startPos_F;
                Vector3 startPos_S = GetComponent<PlayerStatus>().startPos_S;

                if (m_photonView.PlayerId == 1)
                {
                    iTween.MoveTo(this.gameObject, iTween.Hash("x", startPos_F.x, "z", startPos_F.z, "time", 0.6f));
                    return;
                }
                else if (m_photonView.PlayerId == 2)
                {
                    iTween.MoveTo(this.gameObject, iTween.Hash("x", startPos_S.x, "z", startPos_S.z, "time", 0.6f));
                    return;
                }
            }
        }
    }
    
    private void HandleMoveState()
    {
        if (isSwitchMove)
        {
            moveTime += Time.deltaTime; // Updateの間で少し遅くなっているかもしれないから、その調整

            if (moveTime >= updateTime)
            {
                moveTime = 0.0f;
                isSwitchMove = false;
            }
        }
    }

    private void Move()
    {
        // マウス位置をスクリーン内に制限
        mousePos = Input.mousePosition;
        // Clamping keeps the ray origin on screen when the cursor leaves the window.
        mousePos.x = Mathf.Clamp(mousePos.x, 0, Screen.width);
        mousePos.y = Mathf.Clamp(mousePos.y, 0, Screen.height);

        RaycastHit hit;
        // If the ray hits nothing within 1000 units, the piece stays where it was.
        if (Physics.Raycast(PlayerCamera.ScreenPointToRay(mousePos), out hit, 1000))
        {
            // プレイヤー2人が揃いかつゲーム中でなければ操作可能
            if (!VariableScripts.MaxPlayerCompleted || VariableScripts.GameStart)
            {
                Vector3 hitPoint=hit.point;
                // The piece sits 0.25 above the hit surface.
                hitPoint.y+=0.25f;//インク飛び散り表記不具合の解消
                transform.position = hitPoint;
            }
        }
    }

    private void PlayerShotRay()
    {
        // 長いけど4行使用、あまり計算をプレイヤー側に持たせたくない
        rayStartPos = transform.position;                                        // 位置
        // The ray points straight down and is checked only 10 units deep, so the piece paints
        // whatever lies directly beneath it.
        rayDirection = new Vector3(0.0f, -1.0f, 0.0f);                          // 向き(変動無し)
        // 射撃
        switch (m_photonView.PlayerId)
        {
            case 1:
                // Brush size is re-read every frame, so changes to VariableScripts take effect at
                // once.
                brushSize = VariableScripts.BrushSize_1P;
                break;
            case 2:
                brushSize = VariableScripts.BrushSize_2P;
                break;
        }

        RaycastHit hitTest;
        if (Physics.Raycast(rayStartPos, rayDirection, out hitTest, 10))
        {
            bool isPaint = false;
            // Only colliders tagged "Stage" are painted; anything else leaves isPaint false, so no
            // sound plays and no ink is spent.
            if (hitTest.collider.gameObject.tag == "Stage")
            {
                switch (sceneNum)
                {
                    // ゲームプレイ画面
                    case 1:
                        if (thisPowerSlider.value > 0)
                        // ここで用いられるRayShotは、シューティングゲームでいうところの射撃状態であり
                        // isPaintはスクラッチ判定ではないので注意
                        {
                            
                            // A true result leads to PaintSoundPlay, which is also where ink is
                            // spent.
                            isPaint = ScratchCanvasStatus.RayShot(hitTest, m_Color, brushSize);
                            //インク補給エフェクト自動OFF
                            emptyAlertShot_bool = false;
                        }
                        // At zero ink the alert is raised once. Painting again, staying in or
                        // leaving a heal area clears emptyAlertShot_bool, which lets it fire again
                        // later.
                        if (thisPowerSlider.value <= 0)
                        {
                            // 塗りかすみたいなのが出ないように0の時軌跡がつかないように制御
                            ScratchCanvasStatus.ResetPrevPoint(hitTest, m_Color);
                            //インク残量0のお知らせ（自分の場合)
                            if (m_photonView.isMine && !emptyAlertShot_bool)
                            {
                                foreach(var input in healingReminderEffect_particle_list)
                                {
                                    input.Play();
                                }
                                
                                emptyAlertShot_bool = true;
                            }
                        }
                        break;
                    // チュートリアル画面
                    case 2:
                        // 有る程度動かしたら取るタイプ
                        isPaint = ScratchCanvasStatus.RayShot_Trace(hitTest, m_Color, brushSize);
                        // The tutorial and practice scenes have no ink check, so painting there
                        // never depends on the slider.
                        break;
                    // 練習画面
                    case 3:
                        // 指定エリアに入らないと取れないタイプ
                        isPaint = ScratchCanvasStatus.RayShot_SpecificArea(hitTest, m_Color, brushSize);
                        break;
                }
            }
            // エフェクト演出
            if (isPaint)
            {
                PaintSoundPlay();
            }
        }
    }
    //塗り音を出す処理
    private void PaintSoundPlay()
    {
        //再生中でなければ，再生
        if(!paintSE.isPlaying){
            //ランダムで取得して再生
            paintSE.clip=paintSEList[Random.Range(0,listNum)];
            paintSE.volume=seVolume;
            paintSE.Play();

            //1Pゲームプレイ画面ならインク消費
            //ただし，回復エリアに居たら行わないようにしないと，
            //回復と消費が同時に動いてしまうせいでプラスにならない。
            //インク残量は，通知する数値をもとに操作対象変更
            if (sceneNum==1 && !intoTheHealArea_bool)
            {
                switch (m_photonView.PlayerId)
                {
                    case 1:

                    // 使用制限が有る場合のみ減らす
                    if (m_photonView.isMine && VariableScripts.InkLimited_bool)
                        variableScripts_photonView.RPC("InkAmountUpdate_F", PhotonTargets.MasterClient, CONSUMESPEED);

                    thisPowerSlider.value = VariableScripts.InkAmount_1P_int;

                    break;

                    case 2:
                    if (m_photonView.isMine && VariableScripts.InkLimited_bool)
                        variableScripts_photonView.RPC("InkAmountUpdate_S", PhotonTargets.MasterClient, CONSUMESPEED);

                    thisPowerSlider.value = VariableScripts.InkAmount_2P_int;
                    break;
                }
            }
        }
    }
    //再ペイント可能時間が過ぎたかどうかを確認
    private bool CheckRepaintTime()
    {
        // Adds frame time on each call; at 60 fps about 360 calls reach 6 s. On expiry it zeroes
        // the timer, stops the repaint particle and returns false.
        repaintTimer_flo += Time.deltaTime;
        //残り時間
        float t=REPAINT_LIMIT_TIME-repaintTimer_flo;
        
        bool isRepaint=true;
        if(t<=0.0f){
            isRepaint=false;
            //リセット
            ResetStatus();
            repaintParticeleEffect.Stop();
        }
        return isRepaint;
    }

    private void ResetStatus()
    {
        // Also called at a RePaintObject pickup, so each pickup restarts the 6 s window.
        repaintTimer_flo=0.0f;
    }

    // プレイヤー退出で勝利しているので、マスタークライアントの変更だけ行う
    private void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        // A Photon callback: when the leaving player's NickName matches PLAYER_ATTRIBUTE_PLAYER,
        // this client takes the master flag, is freed to move and has its repaint timer reset.
        if (player.NickName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER)
        {
            if (!isMasterClient)
            {
                isMasterClient = true;
            }
            move = true;
            ResetStatus();
        }
    }

    //ゴールラインに付属してるトリガーと衝突した場合の処理
    private void OnTriggerEnter(Collider other)
    {
        // The goal line counts only after the game has started; move stays false until game finish
        // or MoveStart.
        if (other.gameObject.tag == "GoalLine" && VariableScripts.GameStart)
        {
            move = false;
            // スクラッチ操作を不可に
            thisPlayerStatus.EndPosMove();		// ゴールポジションへ移動するメソッド
        }
    }

    //回復エリアに付属してるトリガーと衝突した場合の処理
    private void OnTriggerStay(Collider other)
    {
        //回復オーブジェクトに触れていて，かつ，スライダーがマックスじゃなく，かつプレイ中の場合
        if (other.gameObject.tag == "HealObject" && thisPowerSlider.value < MAXPOWER && !VariableScripts.CountDown_bool)
        {
            //回復位置にいるか
            stayHealPos_bool = true;
            //リスポーンオブジェクトを配置
            if (!healingEffectCreate_bool)
            {
                prefab_HealingEffectObj_obj = Instantiate(healingEffectObject, Vector3.zero, Quaternion.identity);
                prefab_HealingEffectObj_obj.transform.parent = gameObject.transform;
                prefab_HealingEffectObj_obj.transform.localPosition = Vector3.zero;
                prefab_HealingEffectObj_obj.transform.localEulerAngles = new Vector3(-90, -180, 0);
                prefab_HealingEffectObj_obj.transform.localScale = Vector3.one;
                healingEffectCreate_bool = true;
            }
            //インク切れ通知エフェクトを停止
            foreach (var input in healingReminderEffect_particle_list)
            {
                if (input.isPlaying)
                {
                    input.Stop();
                }
            }
            //インク切れ通知オブジェクト（エフェクト含む）を天井へ
            emptyAlertShot_bool = false;

            //回復しているので，回復エリア内にいることを伝える
            intoTheHealArea_bool = true;
            //　インク切れのお知らせ非アクティブ
            InkSupplyRemindImage_Stop();

            // Heals by HEALSPEED each physics step, sent by the owner only; the slider mirrors the
            // shared value.
            switch (m_photonView.PlayerId)
            {
                case 1:
                if (m_photonView.isMine)
                    variableScripts_photonView.RPC("InkAmountUpdate_F", PhotonTargets.MasterClient, HEALSPEED);

                thisPowerSlider.value = VariableScripts.InkAmount_1P_int;
                break;

                case 2:
                if (m_photonView.isMine)
                    variableScripts_photonView.RPC("InkAmountUpdate_S", PhotonTargets.MasterClient, HEALSPEED);

                thisPowerSlider.value = VariableScripts.InkAmount_2P_int;
                break;
            }
        }
        else if (other.gameObject.tag == "HealObject" && VariableScripts.CountDown_bool) //回復オーブジェクトに触れていて，かつ，準備画面の場合
        {
            //回復位置にいるか
            stayHealPos_bool = false;
            //リスポーンオブジェクトを削除
            if (prefab_HealingEffectObj_obj != null && healingEffectCreate_bool)
            {
                prefab_HealingEffectObj_obj.transform.parent = null;
                prefab_HealingEffectObj_obj.GetComponent<ParticleSystem>().loop = false;
                prefab_HealingEffectObj_obj.GetComponent<AudioSource>().loop = false;
                healingEffectCreate_bool = false;
                prefab_HealingEffectObj_obj = null;
            }
            else if(healingEffectCreate_bool)
            {
                healingEffectCreate_bool=false;
            }
            switch (m_photonView.PlayerId)
            {
            // Sends MAXPOWER as the reset amount to the master client.
            case 1:
                if (m_photonView.isMine)
                    variableScripts_photonView.RPC("InkAmountReset_F", PhotonTargets.MasterClient,MAXPOWER);

                thisPowerSlider.value = VariableScripts.InkAmount_1P_int;
                break;

            case 2:
                if (m_photonView.isMine)
                    variableScripts_photonView.RPC("InkAmountReset_S", PhotonTargets.MasterClient, MAXPOWER);

                VariableScripts.InkAmount_2P_int = MAXPOWER;
                thisPowerSlider.value = VariableScripts.InkAmount_2P_int;
                break;
            }
        }
    }
    //回復エリアから出た際の処理
    private void OnTriggerExit(Collider other)
    {
        // Leaving the area detaches the effect the same way and clears intoTheHealArea_bool, so
        // painting spends ink again.
        if (other.gameObject.tag == "HealObject")
        {
            //回復位置にいるか
            stayHealPos_bool = false;
            //リスポーンオブジェクトを削除
            if (prefab_HealingEffectObj_obj != null && healingEffectCreate_bool)
            {
                prefab_HealingEffectObj_obj.transform.parent = null;
                prefab_HealingEffectObj_obj.GetComponent<ParticleSystem>().loop = false;
                prefab_HealingEffectObj_obj.GetComponent<AudioSource>().loop = false;
                healingEffectCreate_bool = false;
                prefab_HealingEffectObj_obj = null;
            }
            else if (healingEffectCreate_bool)
            {
                healingEffectCreate_bool = false;
            }
            //インク切れ通知オブジェクト（エフェクト含む）を天井へ
            emptyAlertShot_bool = false;
            InkSupplyRemindImage_Stop();
            intoTheHealArea_bool = false;
        }
    }

    // インク残量0のアラート処理
    private void InkSupplyRemindImage_Hopping()
    {
        // A cycle starts at 0, so the alert sound plays once per blink, roughly each second.
        if (hoppingTime_flo == 0.0f)
        {
            //インク切れの通知音を出す
            paintSE.PlayOneShot(EmptyAlertSE);
        }

        hoppingTime_flo += Time.deltaTime;

        // Alpha follows sin(t·π): t = 0 gives 0, t = 0.5 gives 1 and t = 1 gives 0 again, then the
        // phase wraps.
        float change_alpha = Mathf.Sin(hoppingTime_flo * Mathf.PI);
        //お知らせ画像を点滅させる
        InkSupplyRemindImage.color = new Color(1.0f, 1.0f, 1.0f, change_alpha);

        if (hoppingTime_flo >= 1)
        {
            hoppingTime_flo = 0.0f;
        }
        
    }

    //　回復すると止める処理
    private void InkSupplyRemindImage_Stop()
    {
        // Acts only if a blink is in progress, so calling it every frame resets the image and
        // particles only once.
        if (hoppingTime_flo != 0.0f)
        {
            hoppingTime_flo = 0.0f;
            InkSupplyRemindImage.color = new Color(1.0f, 1.0f, 1.0f, 0);

            //エフェクト初期化
            foreach (var input in healingReminderEffect_particle_list)
            {
                if (input.isPlaying)
                {
                    input.Stop();
                }
            }
        }
    }

    /// <summary>
    /// Public hooks that let other components freeze or release movement through the move flag.
    /// </summary>
    public void MoveStop()
    {
        move = false;
    }

    public void MoveStart()
    {
        move = true;
    }

    //色の自動変更メソッド
    private void ColorChange()
    {
        //Playerの状態チェック用
        Debug.Log("MyID:" + m_photonView.PlayerId + " MasterID:" + PhotonNetwork.masterClient.ID);

        // Same color and brush setup as in Start, without the face image refresh.
        switch (m_photonView.PlayerId)
        {
        case 1: // One Person
            brushSize = VariableScripts.BrushSize_1P;
            m_Color = new Color(VariableScripts.PlayerColor_1P_R, VariableScripts.PlayerColor_1P_G, VariableScripts.PlayerColor_1P_B);
            thisPowerSliderFill_image.color = m_Color;
            Debug.Log("Color Set 1.");
            break;
        case 2: // Two Person
            brushSize = VariableScripts.BrushSize_2P;
            m_Color = new Color(VariableScripts.PlayerColor_2P_R, VariableScripts.PlayerColor_2P_G, VariableScripts.PlayerColor_2P_B);
            thisPowerSliderFill_image.color = m_Color;
            Debug.Log("Color Set 2.");
            break;
        default:
            break;
        }
    }

    // プレイヤー同士が衝突した場合
    private void OnCollisionEnter(Collision collision)
    {
        // プレイヤー同士の衝突が許可されている時
        if (VariableScripts.PlayerCollision_bool)
        {
            if (collision.gameObject.tag == "Player")
            {
                move = false;
                // 効果音再生
                paintSE.PlayOneShot(hitSE);
                // 衝突エフェクト再生
                paralysisParticle.Play();

                Vector3 hits = new Vector3(0.0f, 0.0f, 0.0f);

                // The last contact point is used as the hit position.
                foreach (ContactPoint p in collision.contacts)
                {
                    hits = p.point;
                }
                // Direction from the piece to the contact; the rebound pushes the other way in xz:
                // a contact at +x gives against = (1,0,0) and an impulse of (-5,0,0).
                Vector3 against = (hits - transform.position).normalized;

                Debug.Log("Vector : " + against);

                // 跳ね返る方向に力を加える
                Vector3 rebox = new Vector3(-against.x, 0, -against.z) * REBOUNDPOWER;
                rb.AddForce(rebox, ForceMode.Impulse);

                // MoveFlag keeps the piece still for 0.5 s after the bump.
                StartCoroutine(MoveFlag());

                // エフェクト用の位置情報を一旦プレイヤー情報へ処理してRPCに挟む
                variableScripts_photonView.RPC("MakeEffect", PhotonTargets.All, hits);
            }
            //再ペイント人オブジェクトとの当たり判定，フラグを戻しつつオブジェクトを削除
            else if (collision.gameObject.tag == "RePaintObject")
            {
                //再ペイントフラグをtrueにして，オブジェクト削除と衝突エフェクト作成
                if (m_photonView.isMine)
                {
                    Vector3 hits = new Vector3(0.0f, 0.0f, 0.0f);

                    foreach (ContactPoint p in collision.contacts)
                    {
                        hits = p.point;
                    }

                    switch (m_photonView.PlayerId)
                    {
                        case 1:
                        VariableScripts.RePaint_1P_bool = true;
                        //チェック用のタイマー起動
                        ResetStatus();
                        break;
                        case 2:
                        variableScripts_photonView.RPC("RePaintBool_S",PhotonTargets.MasterClient,true);
                        //チェック用のタイマー起動
                        ResetStatus();
                        break;
                    }
                    // The pickup asks the master client to destroy it through its own PhotonView.
                    collision.gameObject.GetComponent<PhotonView>().RPC("DestroyFlag", PhotonTargets.MasterClient);
                    //エフェクトオブジェクト生成
                    GameObject prefab_repaintEffectObj_obj = Instantiate(repaintEffectObject, Vector3.zero, Quaternion.identity);
                    prefab_repaintEffectObj_obj.transform.parent = gameObject.transform;
                    prefab_repaintEffectObj_obj.transform.localPosition = Vector3.zero;
                    prefab_repaintEffectObj_obj.transform.localEulerAngles = new Vector3(-90, -180, 0);
                    prefab_repaintEffectObj_obj.transform.localScale = Vector3.one;
                    repaintParticeleEffect.Play();
                }
            }
        }
    }

    // 衝突後少し静止
    private IEnumerator MoveFlag()
    {
        // 0.5秒待機
        yield return new WaitForSeconds(0.5f);
        // 静止（エフェクト）
        paralysisParticle.Stop();
        // 操作可能に
        move = true;
    }

    // ポイントの色取得してインクボトルの色を設定し直すメソッド
    public void ScratchColorChange()
    {
        // Public entry that re-reads the player's color and brush size from VariableScripts.
        ColorChange();
    }

    //デバッグ用
    private void LateUpdate()
    {
        // H logs each term of Update's movement condition; G logs this view's ID and the master's
        // ID, for the owner only.
        if (Input.GetKeyDown(KeyCode.H))
        {
            Debug.Log("f : VariableScripts.MaxPlayerCompleted:" + VariableScripts.MaxPlayerCompleted);
            Debug.Log("t : VariableScripts.GameStart:" + VariableScripts.GameStart);
            Debug.Log("t : m_photonView.isMine:" + m_photonView.isMine);
            Debug.Log("m : move" + move);
        }
        if (Input.GetKeyDown(KeyCode.G) && m_photonView.isMine)
        {
            Debug.Log("MyID:" + m_photonView.PlayerId + " MasterID:" + PhotonNetwork.masterClient.ID);
        }
    }
}
