/*
 * Drives one player piece in a painting game, either the human-controlled one or a CPU one, chosen
 * by Solo_PlayerStatus. Start loads brush size and colour for player ID 1 or 2 from static
 * VariableScripts fields. Update then moves the piece each frame: by a mouse raycast for the human
 * player, by timed random iTween hops for the CPU or in switch mode. While
 * VariableScripts.ScratchFlag is set, Update also casts a ray straight down so ScratchCanvasStatus
 * paints the stage. Ink lives in the shared static InkAmount_1P_int/InkAmount_2P_int; painting in
 * scene 4 drains it, heal triggers refill it, and the slider mirrors it every frame. Player
 * collisions freeze movement for half a second through a coroutine, and repaint items start a
 * six-second timer that Update checks each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Solo_PlayerOperation : MonoBehaviour {
    
    //変数宣言
    //---------------------------------------   
    private const int MAXPOWER = 100;  //インクゲージ量の最大値をコード上で設定する（UIでの現在値）
    private const int REBOUNDPOWER = 5;  //リバウンド処理でのインクゲージの減少値
    private const int HEALSPEED = 1;  //インクゲージ回復処理での速さ
    private const int CONSUMESPEED = -5;  //インク消費時のインクゲージ減少値
    /// <summary>
    /// The four bounds form the X/Z rectangle that CPUMove and PlayerSwitchModeMove draw random
    /// targets inside; height is never part of those targets.
    /// </summary>
    private const float MIN_X = -8f;  //移動範囲のX最小値
    private const float MAX_X = 7.91f;  //移動範囲のX最大値
    private const float MIN_Z = -4.17f;  //移動範囲のZ最小値
    private const float MAX_Z = 4.76f;  //移動範囲のZ最大値
    /// <summary>
    /// Overwritten by Start and ColorChange for player IDs 1 and 2, so an inspector value only
    /// survives for other IDs.
    /// </summary>
    public Color m_Color;  //初期カラー

    //キャンバスとカメラ
    public Camera PlayerCamera; //プレイヤーのスクリーンポジションを取得するために必要
    //---------------------------------------



    //public platform sprite change paramete
    //---------------------------------------
    public string thisPlayerName;  //このプレイヤーオブジェクトの名を取得
    //---------------------------------------



    //public instance
    //---------------------------------------

    [SerializeField] private ParticleSystem switch_particle;
    [SerializeField] private AudioSource paintSE;  //ペイントSE
    [SerializeField] private AudioClip[] paintSEList;  //ペイントSEのリスト ※SEのランダムを要望する場合には、配列で管理する。
    [SerializeField] private AudioClip hitSE;  //ペイントSE
    [SerializeField] private AudioClip EmptyAlertSE;  //ペイントSE
    [SerializeField] private Slider thisPowerSlider;  //パワーゲージ
    [SerializeField] private Image thisPowerSliderFill_image; //パワーゲージのカラー

    [SerializeField] private GameObject healingEffectObject;  //インク回復エリア触れている時のエフェクトオブジェクト

    [SerializeField] private ParticleSystem paralysisParticle;  // 跳ね返りの瞬間起こるエフェクト

    [SerializeField] private GameObject rePaintMark_obj;  //インクリペイントオブジェクト
    [SerializeField] private GameObject repaintEffectObject;  //リペイント時のエフェクトオブジェクト
    [SerializeField] private ParticleSystem repaintParticeleEffect;  //リペイント状態を知らせるエフェクトオブジェクト

    //---------------------------------------



    //protected instance
    //---------------------------------------
    private int sceneNum;  //読み込まれているシーンの番号取得用変数
    /// <summary>
    /// Cached length of paintSEList; the int overload of Random.Range excludes its upper bound, so
    /// with three clips the index drawn is 0, 1 or 2.
    /// </summary>
    private int listNum;  //ペイントSEのリストの数を保存するための変数

    /// <summary>
    /// Reloaded from VariableScripts in Start, in ColorChange and before every ray in
    /// PlayerShotRay, so a change to the shared brush size applies on the next paint.
    /// </summary>
    private float brushSize;

    /// <summary>
    /// Refreshed from GameSoundManager in Start and after each ray while scratching, then applied
    /// to paintSE before every clip.
    /// </summary>
    private float seVolume;  //SEの音量を保存する

    private bool isMasterClient;  //マスタークライアントかどうかを判定するフラグ
    /// <summary>
    /// Cleared by a goal-line touch, a player collision or MoveStop; while false, Update skips
    /// every movement path and holds moveTime at 0.
    /// </summary>
    private bool move;  //移動を停止したり開始したりするフラグ
    private Rigidbody rb;  //Rigidbodyコンポーネントを取得していれるよう
    private Vector3 mousePos;   //マウスポジションを取得ために利用

    private Vector3 rayStartPos;  //レイを発射させる開始ポジション
    private Vector3 rayDirection;  //レイを発射するディレクション

    private ScratchCanvasStatus ScratchCanvasStatus;  //スクラッチしたことを通知して、レイを発射し、「Canvas」にスプライトを生成するスクリプト
    private PlayerStatus thisPlayerStatus;  //Playerの状態を管理するスクリプト
    private GameSoundManager gameSoundManager;  //音量管理スクリプト
    private Color debugColor;  //カラーを戻すための変数

    /// <summary>
    /// Last player ID this component saw; Update compares it with Solo_PlayerStatus.PlayerID each
    /// frame and reapplies the colours when the ID changes at runtime.
    /// </summary>
    private int debug_PlayerID_int;  //色を変更するかどうかを判定するための変数
    private bool stayHealPos_bool;  //回復エリアにいるか判定するフラグ
    /// <summary>
    /// Keeps a stay in a heal area to a single spawned effect; cleared when the effect is detached
    /// on exit or during the countdown.
    /// </summary>
    private bool healingEffectCreate_bool;  //回復エフェクトが生成されていないかを確認するためのフラグ

    /// <summary>
    /// Set the first time player 1 tries to paint on an empty gauge, so the reminder particles
    /// start only once; cleared by a successful paint or by entering or leaving a heal area.
    /// </summary>
    private bool emptyAlertShot_bool;  //どちらか一方のインクがなくなったことを通知するための発射フラグ
    
    private GameObject prefab_HealingEffectObj_obj;  //回復エフェクトを生成するためのプレハブ格納する変数

    /// <summary>
    /// Filled in Start with every root object of the scene named HealingReminderEffectParticle.
    /// </summary>
    private List<ParticleSystem> healingReminderEffect_particle_list;  //回復エフェクトを再生されるためのキーリスト

    private Image InkSupplyRemindImage;  //インク供給のリマインドイメージを参照するための変数

    /// <summary>
    /// Runs from 0 to 1 second per fade cycle; a value of 0 also marks the point where the alert
    /// sound plays and where the image is hidden.
    /// </summary>
    private float hoppingTime_flo;  //インク供給リマインド用のイメージを表示させるための経過時間の宣言

    /// <summary>
    /// While true, PaintSoundPlay drains no ink, so painting inside a heal area is free.
    /// </summary>
    private bool intoTheHealArea_bool;  //回復エリアに入っているか判定するためのフラグ

    private VariableScripts variableScripts;  //共通変数管理スクリプト

    private Solo_PlayerStatus solo_PlayerStatus;

    /// <summary>
    /// moveTime counts seconds since the current hop began and updateTime is that hop's planned
    /// length; a moveTime of exactly 0 tells CPUMove to choose a new target.
    /// </summary>
    private float moveTime;
    private float updateTime;



    //public instance
    //---------------------------------------
    private const float REPAINT_LIMIT_TIME = 6.0f;  //リペイント状態の制限時間
    /// <summary>
    /// Grows only while this player's repaint flag is set; reset on pickup and on expiry.
    /// </summary>
    private float repaintTimer_flo;  //リペイント時間をカウントするための変数

    /// <summary>
    /// Destination of the switch-mode hop in progress, kept so a second press can snap straight to
    /// it.
    /// </summary>
    private Vector3 activeTargetPos;
    /// <summary>
    /// True while a switch-mode hop is under way; HandleMoveState clears it once updateTime has
    /// passed.
    /// </summary>
    private bool isSwitchMove;
    private const float SWITCHMODE_FAST_SPEED = 0.01f;


    /**
     * 変数初期化処理
     */
    void Start () {

        //現在読み込まれているシーンの番号を取得
        Scene scene = SceneManager.GetActiveScene();
        // The build index picks the painting mode in PlayerShotRay and, at 4, turns on ink drain
        // and the supply reminder.
        sceneNum = scene.buildIndex;
        Debug.Log("SceneNum : " + sceneNum.ToString());

        //マスタークライアントかどうか取得
        isMasterClient = PhotonNetwork.isMasterClient;

        //RigidbodyコンポーネントをRbに格納する
        rb = GetComponent<Rigidbody>();
        
        //スクラッチキャンバスのステータスを取得
        ScratchCanvasStatus = GameObject.Find("Stage").GetComponent<ScratchCanvasStatus>();
        //ゲーム進行スクリプトオブジェクトにあるゲーム音量管理スクリプトを取得
        gameSoundManager = GameObject.Find("ScriptsObject").GetComponent<GameSoundManager>();
        //プレイヤーステータスを取得
        thisPlayerStatus = GetComponent<PlayerStatus>();

        //ペイントSEの数を取得
        listNum = paintSEList.Length;


        //public instance
        //---------------------------------------
        solo_PlayerStatus = GetComponent<Solo_PlayerStatus>();
        // Seeded with the current ID so Update does not recolour on the first frame.
        debug_PlayerID_int = solo_PlayerStatus.PlayerID;
        healingReminderEffect_particle_list = new List<ParticleSystem>();
        Scene objScene = SceneManager.GetActiveScene();
        objScene = SceneManager.GetSceneByBuildIndex(objScene.buildIndex);
        GameObject[] objRootList;
        // Only top-level objects of the active scene are searched, so a reminder particle placed
        // under a parent is not collected.
        objRootList = objScene.GetRootGameObjects();
        variableScripts = GameObject.Find("ScriptsObject").GetComponent<VariableScripts>();

        foreach (GameObject objRoot in objRootList) {
            if (objRoot.name == "HealingReminderEffectParticle") {
                healingReminderEffect_particle_list.Add(objRoot.GetComponent<ParticleSystem>());
            }
        }
        //---------------------------------------



        //プレイヤーオブジェクトの数字を判定して、変数設定
        switch (solo_PlayerStatus.PlayerID) {

            // Player 1 also refreshes its character image here; ColorChange does not repeat that
            // step.
            case 1:  //スクラッチ共通オブジェクトの状態の格納
                brushSize = VariableScripts.BrushSize_1P;
                m_Color = new Color(VariableScripts.PlayerColor_1P_R, VariableScripts.PlayerColor_1P_G, VariableScripts.PlayerColor_1P_B);
                thisPowerSliderFill_image.color = m_Color;
                Debug.Log("Color Set 1.");
                GetComponent<PlayerCharaImage>().PlayerImageCheck();
                break;

            case 2:  //ゲストオブジェクトの状態の格納
                brushSize = VariableScripts.BrushSize_2P;
                m_Color = new Color(VariableScripts.PlayerColor_2P_R, VariableScripts.PlayerColor_2P_G, VariableScripts.PlayerColor_2P_B);
                thisPowerSliderFill_image.color = m_Color;
                Debug.Log("Color Set 2.");
                break;

            default:
                break;

        }


        //各ステータスの初期化
        seVolume = gameSoundManager.GetVolume();

        // moveTime starts at 0 below, so a CPU piece picks its first target on its first movement
        // frame.
        move = true;
        stayHealPos_bool = false;
        healingEffectCreate_bool = false;
        emptyAlertShot_bool = false;

        intoTheHealArea_bool = false;
        hoppingTime_flo = 0;
        repaintTimer_flo = 0;

        switch (sceneNum) {
            
            // Only the ink-supply scene looks up the reminder image; in other scenes the field
            // stays null.
            case 4:  //インク渡しシーンの場合には、以下をUIに組み込む
                InkSupplyRemindImage = GameObject.Find("Canvas/InkSupplyRemindImage").GetComponent<Image>();
                break;

            default:
                break;
                
        }

        moveTime = 0;
        updateTime = 0;
    }

    /**
     * 常時更新される処理
     */
    void Update () {

        //デバック用のカラー変更
        if (Input.GetKeyDown(KeyCode.Space) == true) {
            // Space sets the player 1 colour, then ColorChange re-reads by ID, so a player 2 piece
            // ends up with its own 2P colour again.
            m_Color = new Color(VariableScripts.PlayerColor_1P_R, VariableScripts.PlayerColor_1P_G, VariableScripts.PlayerColor_1P_B);
            ColorChange();
        }
        // Keeps colour and brush in step when another script reassigns PlayerID.
        if(debug_PlayerID_int != solo_PlayerStatus.PlayerID) {
            debug_PlayerID_int = solo_PlayerStatus.PlayerID;
            ColorChange();
        }
        



        //プレイヤーマスクオブジェクトの移動
        //スタートフラグの以下に格納しているのは、ゲームセット時にOnTriggerEnterが呼び出されている
        //そのフラグが操作させないがため、moveフラグは使用しない
            if (VariableScripts.MaxPlayerCompleted == false || VariableScripts.GameStart == true) {

                // Movement runs while MaxPlayerCompleted is false or once GameStart is true;
                // otherwise moveTime is held at 0 so a CPU piece chooses a fresh target when it
                // resumes.
                if (move == true) {
                    if (solo_PlayerStatus.ImPlayer == true) {
                        // In switch mode the hop timer advances first, then Enter, a left click or
                        // Space starts a hop or finishes the current one; Space also triggers the
                        // colour reset above.
                        if (VariableScripts.isSwitchMode) {
                            HandleMoveState();
                            if (Input.GetKeyDown(KeyCode.Return) ||
                                Input.GetMouseButtonDown(0) ||
                                Input.GetKeyDown(KeyCode.Space)) {
                                PlayerSwitchModeMove();
                            }
                        } else {
                            Move();
                        }
                    } else if (VariableScripts.GameFinish == false) {
                        // CPU pieces stop choosing targets once GameFinish is set.
                        CPUMove();
                    }
                }
                else {
                    // Holding moveTime at 0 makes the CPU pick a new target as soon as move is
                    // restored.
                    moveTime = 0;
                }
            }
            else {
                moveTime = 0;
            }


        //スクラッチフラグを監視して、レイを発射する
        if (VariableScripts.ScratchFlag == true) {

            // Runs every frame while the shared ScratchFlag is set; the sound volume is refreshed
            // right after.
            PlayerShotRay();
            seVolume = gameSoundManager.GetVolume();

        }

        //デバック用の色変更ブロック
        if (m_Color == Color.black) {
            // Whenever m_Color equals pure black, colour and brush are re-read from
            // VariableScripts for this ID.
            ColorChange();
        }
        // Restores movement after the game ends, so a stop from the goal line or a collision does
        // not last past the finish.
        if (move == false && VariableScripts.GameFinish == true) {
            move = true;
        }


        //水切れ警告の表示管理
        if (emptyAlertShot_bool == true) {
            // Called every frame while the alert is raised; the Stop branch has no effect once the
            // timer is already 0.
            InkSupplyRemindImage_Hopping();
        }
        else {
            InkSupplyRemindImage_Stop();
        }



        //リペイントの時間管理と表示
        switch (solo_PlayerStatus.PlayerID) {

            case 1:  //操作対象のプレイヤー

                if (VariableScripts.RePaint_1P_bool == true) {
                    // CheckRepaintTime returns false once six seconds have passed, so writing its
                    // result back clears the shared flag at expiry.
                    VariableScripts.RePaint_1P_bool = CheckRepaintTime();
                }
                // The mark is toggled only on a change, not every frame.
                if (VariableScripts.RePaint_1P_bool == true && rePaintMark_obj.activeSelf == false) {
                    rePaintMark_obj.SetActive(true);
                }
                else if (VariableScripts.RePaint_1P_bool == false && rePaintMark_obj.activeSelf == true) {
                    rePaintMark_obj.SetActive(false);
                }
                // The slider mirrors the shared ink value each frame; CPUMove and PlayerShotRay
                // read this slider value as the ink check.
                thisPowerSlider.value = VariableScripts.InkAmount_1P_int;
                break;


            case 2:  //対戦相手のプレイヤー
                
                if (VariableScripts.RePaint_2P_bool == true) {
                    // Same timer logic for player 2; both IDs share one repaintTimer_flo per
                    // component.
                    VariableScripts.RePaint_2P_bool = CheckRepaintTime();
                }
                if (VariableScripts.RePaint_2P_bool == true && rePaintMark_obj.activeSelf == false) {
                    rePaintMark_obj.SetActive(true);
                }
                else if (VariableScripts.RePaint_2P_bool == false && rePaintMark_obj.activeSelf == true) {
                    rePaintMark_obj.SetActive(false);
                }
                thisPowerSlider.value = VariableScripts.InkAmount_2P_int;
                break;

            default:
                break;

        }

    }



    /**
     * マウスカーソルに合わせてプレイヤーを動かすメソッド
     */
    void Move () {

        mousePos = Input.mousePosition;
        // Clamping keeps the ray inside the window, so a cursor outside it still steers from the
        // nearest screen edge.
        mousePos.x = Mathf.Clamp(mousePos.x, 0, Screen.width);
        mousePos.y = Mathf.Clamp(mousePos.y, 0, Screen.height);
        

        RaycastHit hit;

        // With no hit within 1000 units the piece stays where it is.
        if (Physics.Raycast(PlayerCamera.ScreenPointToRay(mousePos), out hit, 1000)) {
            Vector3 pos = hit.point;
            // Keeps the piece 0.25 units above the surface the cursor points at.
            pos.y += 0.25f;

            if (VariableScripts.MaxPlayerCompleted == false || VariableScripts.GameStart == true) {
                transform.position = pos;
            }

        }
    }

        void PlayerSwitchModeMove() {
            // The particle plays on every press, including presses that lead to no movement.
            switch_particle.Play();
            if (VariableScripts.MaxPlayerCompleted == false || 
                VariableScripts.GameStart == true) {
                if (thisPowerSlider.value > 0) {
                    // A press during a hop snaps to that hop's destination, clears the flag and
                    // calls itself once; that second call sees isSwitchMove false and starts a new
                    // hop from there.
                    if (isSwitchMove) {
                        moveTime = 0;
                        this.gameObject.transform.position = activeTargetPos;
                        isSwitchMove = false;
                        PlayerSwitchModeMove();
                        return;
                    }
                    isSwitchMove = true;
                    activeTargetPos = transform.position;
                    // The offset ranges are measured from the current position, so position plus
                    // offset always lies within the bounds; at x = 2 the X offset runs from -10 to
                    // 5.91, giving a target between -8 and 7.91.
                    float randomXmin = MIN_X - activeTargetPos.x;
                    float randomXmax = MAX_X - activeTargetPos.x;
                    float randomZmin = MIN_Z - activeTargetPos.z;
                    float randomZmax = MAX_Z - activeTargetPos.z;
                    float randX = Random.Range(randomXmin, randomXmax);
                    float randZ = Random.Range(randomZmin, randomZmax);
                    activeTargetPos.x += randX;
                    activeTargetPos.z += randZ;
                    // Hop length scales with distance: offsets of 3 and 4 give a distance of 5,
                    // and at a speed of 2.5 units per second the hop would take 2 seconds.
                    float distance = Mathf.Sqrt(Mathf.Pow(randX, 2) + Mathf.Pow(randZ, 2));
                    updateTime = distance / VariableScripts.SWITCHMODE_SPEED;
                    // Only x and z are tweened, so the piece keeps its height.
                    iTween.MoveTo(this.gameObject, iTween.Hash("x", activeTargetPos.x, "z", activeTargetPos.z, "time", updateTime));
                } else {
                    // With an empty gauge a press glides the piece to the fixed point x 6, z 0.489
                    // over 0.6 seconds.
                    iTween.MoveTo(this.gameObject, iTween.Hash("x", 6f, "z", 0.489f, "time", 0.6f));
                }
                
            }
        }

        void HandleMoveState() {
            if (isSwitchMove) {
                // When the planned time has passed, the flag clears, so the next press starts a
                // new hop instead of snapping.
                moveTime += Time.deltaTime;
                if (moveTime >= updateTime) {
                    moveTime = 0;
                    isSwitchMove = false;
                    return;
                }
            }
        }

    /**
     * 操作しないプレイヤーを更新するタイミングでランダムに動かすメソッド
     */
    void CPUMove () {
        
        if (VariableScripts.MaxPlayerCompleted == false || VariableScripts.GameStart == true) {
            if (thisPowerSlider.value > 0) {

                //iTweenのアニメーションの終了と共に座標を自動更新し、moveTimeを0にしているので、更新する度にランダムに座標を変更している
                if (moveTime == 0) {

                    Vector3 newPos = transform.position;

                    // Same bounded-offset rule as switch mode, so every CPU target stays inside
                    // the movement rectangle.
                    float randomXmin = MIN_X - newPos.x;
                    float randomXmax = MAX_X - newPos.x;
                    float randomZmin = MIN_Z - newPos.z;
                    float randomZmax = MAX_Z - newPos.z;
                    float randX = Random.Range(randomXmin, randomXmax);
                    float randZ = Random.Range(randomZmin, randomZmax);

                    newPos.x += randX;
                    newPos.z += randZ;
                    float distance = Mathf.Sqrt(Mathf.Pow(randX, 2) + Mathf.Pow(randZ, 2));
                    // The hop lasts distance divided by CPU_MoveSpeed_flo seconds, so the CPU
                    // moves at a constant speed whatever the hop length.
                    updateTime = distance / VariableScripts.CPU_MoveSpeed_flo;

                    Debug.Log("CPUMove : " + solo_PlayerStatus.ImPlayer);
                    Debug.Log("posX : " + newPos.x + "\nposZ :" + newPos.z);
                    Debug.Log("minX : " + randomXmin + "\nmaxX :" + randomXmax + "\nminZ :" + randomZmin + "\nmaxZ :" + randomZmax);
                    Debug.Log("randX : " + randX + "\nrandZ : " + randZ);

                    iTween.MoveTo(this.gameObject, iTween.Hash("x", newPos.x, "z", newPos.z, "time", updateTime));
                }

                // When the elapsed time reaches the hop length, moveTime returns to 0 and the next
                // frame draws a new target.
                moveTime += Time.deltaTime;
                if (moveTime >= updateTime) {
                    moveTime = 0;
                }
            }
            else {
                
                //インク補充ポイントに移動
                moveTime = 0.1f;
                // While the gauge is empty, moveTime is forced to 0.1 so no random target is
                // drawn, and the MoveTo to x -6, z 0.489 is reissued every frame. After a refill,
                // moveTime climbs from 0.1 to 2.1, a pause of about 2 seconds, before targeting
                // resumes.
                updateTime = 2.1f;
                iTween.MoveTo(this.gameObject, iTween.Hash("x", -6f, "z", 0.489f, "time", 1.0f));

            }

        }
    }



    /**
     * プレイヤーオブジェクトからレイを発射して、スクラッチ演出を描画する処理を呼び出すメソッド
     */
    void PlayerShotRay() {

        //プレイヤーの位置を取得
        rayStartPos = this.transform.position;
        //発射方向は常に下に設定
        rayDirection = new Vector3(0.0f, -1.0f, 0.0f);

        // Brush size is re-read before every ray, so a shared size change takes effect on the next
        // stroke.
        switch (solo_PlayerStatus.PlayerID) {

            case 1:
                brushSize = VariableScripts.BrushSize_1P;
                break;

            case 2:
                brushSize = VariableScripts.BrushSize_2P;
                break;

            default:
                break;
        }


        //レイを発射して、生成して引数に積む
        if (Physics.Raycast(rayStartPos, rayDirection, out RaycastHit hit, 10.0f) == true) {

            bool isPainting = false;

            if (hit.collider.gameObject.tag == "Stage") {

                //ゲームシーン（操作中のプレイヤーの分岐付き）
                switch (sceneNum) {

                    case 1:
                        // Painting needs ink; a successful attempt also lowers the alert flag.
                        if (thisPowerSlider.value > 0) {
                            isPainting = ScratchCanvasStatus.RayShot(hit, m_Color, brushSize);
                            emptyAlertShot_bool = false;
                        }

                        if (thisPowerSlider.value <= 0 && solo_PlayerStatus.PlayerID != 1) {

                        }
                        else if (thisPowerSlider.value <= 0 && solo_PlayerStatus.PlayerID == 1) {

                            ScratchCanvasStatus.ResetPrevPoint(hit, m_Color);

                            if (emptyAlertShot_bool == false) {

                                // The reminder particles start only on the first empty attempt,
                                // because the flag set below blocks repeats.
                                foreach (ParticleSystem particle in healingReminderEffect_particle_list) {

                                    particle.Play();

                                }
                                emptyAlertShot_bool = true;
                            }
                        }

                        break;

                    case 2:  //追跡モード（操作中のプレイヤー判定なし）
                        // Trace and specific-area modes paint without checking the gauge.
                        isPainting = ScratchCanvasStatus.RayShot_Trace(hit, m_Color, brushSize);
                        break;

                    case 3:  //範囲限定モード（操作中のプレイヤー判定なし）
                        isPainting = ScratchCanvasStatus.RayShot_SpecificArea(hit, m_Color, brushSize);
                        break;

                    case 4:  //インク供給モード（操作中のプレイヤー判定あり）

                        // Same ink gate and alert handling as scene 1.
                        if (thisPowerSlider.value > 0) {
                            isPainting = ScratchCanvasStatus.RayShot(hit, m_Color, brushSize);
                            emptyAlertShot_bool = false;
                        }

                        if (thisPowerSlider.value <= 0 && solo_PlayerStatus.PlayerID != 1) {

                        }
                        else if (thisPowerSlider.value <= 0 && solo_PlayerStatus.PlayerID == 1) {

                            ScratchCanvasStatus.ResetPrevPoint(hit, m_Color);

                            if (emptyAlertShot_bool == false) {
                                foreach (ParticleSystem particle in healingReminderEffect_particle_list) {

                                    particle.Play();
                                }
                                emptyAlertShot_bool = true;
                            }
                        }

                        break;
                        

                    default:
                        break;
                }

                // Sound, and in scene 4 ink drain, follow only when ScratchCanvasStatus reports
                // that paint was laid.
                if (isPainting) PaintSoundPlay();

            }

        }
    }

        /**
         * 描画の衝撃音
         */
        void PaintSoundPlay () {
            // A new clip starts only when the last one has ended, so ink drains per clip rather
            // than per frame; at -5 per clip a full gauge of 100 lasts 20 clips.
            if (paintSE.isPlaying == false) {
                paintSE.clip = paintSEList[Random.Range(0, listNum)];
                paintSE.volume = seVolume;
                paintSE.Play();

                // Drain applies only in scene 4 and only outside heal areas.
                if (sceneNum == 4 && intoTheHealArea_bool == false) {

                    switch (solo_PlayerStatus.PlayerID) {
                            
                        case 1:  //操作中のプレイヤー

                            // With InkLimited_bool off, painting costs nothing but the slider is
                            // still refreshed.
                            if (VariableScripts.InkLimited_bool == true) {

                                VariableScripts.InkAmount_1P_int += CONSUMESPEED;
                                // Clamped at 0 so the gauge never goes negative.
                                if (VariableScripts.InkAmount_1P_int < 0) {
                                    VariableScripts.InkAmount_1P_int = 0;
                                }

                            }

                            thisPowerSlider.value = VariableScripts.InkAmount_1P_int;
                            break;

                        case 2:
                            
                            if (VariableScripts.InkLimited_bool == true) {

                                VariableScripts.InkAmount_2P_int += CONSUMESPEED;
                                if (VariableScripts.InkAmount_2P_int < 0) {
                                    VariableScripts.InkAmount_2P_int = 0;
                                }

                            }

                            thisPowerSlider.value = VariableScripts.InkAmount_2P_int;
                            break;

                        default:
                            break;

                    }

                }

            }
        }

        /**
         * リペイント制限時間のタイマー計算
         */
        bool CheckRepaintTime () {

            bool repaintFlag; //再描画中か判定するフラグ
            // At 60 frames per second, about 360 calls pass before the remaining time reaches 0
            // and the function returns false.
            repaintTimer_flo += Time.deltaTime; //経過時間をタイマーに記録
            float ltTimer = REPAINT_LIMIT_TIME - repaintTimer_flo;  //リペイントの時間の収録場所

            repaintFlag = true;  //リペイント中 初期値で再描画中と設定して、タイマー計測を行う

            //残り時間が尽きたら、リペイント状態の終了とタイマーの初期化
            if (ltTimer <= 0) {
                repaintFlag = false;  //リペイント中フラグを降ろす
                // Resetting here means the next pickup starts from a full six seconds.
                ResetStatus();  //リペイントの時間を初期化する
                repaintParticeleEffect.Stop();  //エフェクトを強制的に終わらせる

            }

            return repaintFlag;
        }

        /**
         * リペイントの経過時間をリセットする
         */
        void ResetStatus() {
            repaintTimer_flo = 0;
        }



    /**
     * プレイヤーオブジェクトがゴールラインに触れた場合の処理
     */
    void OnTriggerEnter (Collider other) {
        // Goal-line touches count only after GameStart; movement stops and PlayerStatus.EndPosMove
        // takes over until Update restores move at game finish.
        if (other.gameObject.tag == "GoalLine" && VariableScripts.GameStart == true) {
            
            move = false;
            thisPlayerStatus.EndPosMove();

        }
    }


    /**
     * プレイヤーオブジェクトが、回復エリア範囲内に重なっている場合の処理
     */
    void OnTriggerStay (Collider other) {

        // Refills only below 100 and outside the countdown, +1 per physics step while overlapping;
        // 0 to 100 takes 100 steps, 2 seconds at a 0.02-second fixed step. The check reads the
        // slider, which mirrors the shared ink value.
        if (other.gameObject.tag == "HealObject" && thisPowerSlider.value < MAXPOWER && VariableScripts.CountDown_bool == false) {
            
            stayHealPos_bool = true;
            
            if (healingEffectCreate_bool == false) {

                // The heal effect is spawned once per stay and parented at the piece's local
                // origin so it moves with it.
                prefab_HealingEffectObj_obj = Instantiate(healingEffectObject, Vector3.zero, Quaternion.identity);
                //Parent変数設定で生成したオブジェクトをプレイヤーの子として追加。
                prefab_HealingEffectObj_obj.transform.parent = gameObject.transform;
                //子になったオブジェクトの位置設定
                prefab_HealingEffectObj_obj.transform.localPosition = Vector3.zero;
                prefab_HealingEffectObj_obj.transform.localEulerAngles = new Vector3(-90.0f, -180.0f, 0.0f);
                prefab_HealingEffectObj_obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                healingEffectCreate_bool = true;

            }

            // Entering a heal area silences the empty-ink reminder.
            foreach (ParticleSystem particle in healingReminderEffect_particle_list) {
                
                if (particle.isPlaying == true) {

                    particle.Stop();

                }

            }

            emptyAlertShot_bool = false;
            intoTheHealArea_bool = true;
            InkSupplyRemindImage_Stop();

            switch (solo_PlayerStatus.PlayerID) {
                
                case 1:  //操作中のプレイヤー

                    VariableScripts.InkAmount_1P_int++;

                    // Clamped so ink never exceeds MAXPOWER.
                    if (VariableScripts.InkAmount_1P_int >= MAXPOWER) {
                        VariableScripts.InkAmount_1P_int = MAXPOWER;
                    }
                    thisPowerSlider.value = VariableScripts.InkAmount_1P_int;
                    break;

                case 2:

                    VariableScripts.InkAmount_2P_int++;

                    if (VariableScripts.InkAmount_2P_int >= MAXPOWER) {
                        VariableScripts.InkAmount_2P_int = MAXPOWER;
                    }
                    thisPowerSlider.value = VariableScripts.InkAmount_2P_int;
                    break;

                default:
                    break;

            }

        }


        //プレイヤー全員が到着後、回復判定を残してしまうと次の処理で溜まるため、プレイヤー到着後は判定除去する
        if (other.gameObject.tag == "HealObject" && VariableScripts.CountDown_bool == true) {
            
            // During the countdown the gauge is filled at once, and the effect is detached so no
            // refill keeps running afterwards.
            stayHealPos_bool = false;

            // Unparenting and turning off looping leaves the effect where it is so it can play
            // out; only this component's reference to it is dropped.
            if (prefab_HealingEffectObj_obj != null && healingEffectCreate_bool == true) {

                prefab_HealingEffectObj_obj.transform.parent = null;
                prefab_HealingEffectObj_obj.GetComponent<ParticleSystem>().loop = false;
                prefab_HealingEffectObj_obj.GetComponent<AudioSource>().loop = false;

                healingEffectCreate_bool = false;
                prefab_HealingEffectObj_obj = null;
            
            }
            else if(healingEffectCreate_bool == true) {

                healingEffectCreate_bool = false;

            }

            switch (solo_PlayerStatus.PlayerID) {
                
                case 1:  //操作中のプレイヤー

                    // Sets the gauge straight to MAXPOWER rather than counting up.
                    VariableScripts.InkAmount_1P_int = MAXPOWER;

                    thisPowerSlider.value = VariableScripts.InkAmount_1P_int;
                    break;

                case 2:

                    VariableScripts.InkAmount_2P_int = MAXPOWER;

                    thisPowerSlider.value = VariableScripts.InkAmount_2P_int;
                    break;

                default:
                    break;

            }

        }

    }


    /**
     * プレイヤーオブジェクトが範囲外へ出た時の処理
     */
    void OnTriggerExit (Collider other) {
        
        if (other.gameObject.tag == "HealObject") {
            
            stayHealPos_bool = false;

            // Same detach as the countdown branch, so the effect fades out where the player left
            // the area.
            if (prefab_HealingEffectObj_obj != null && healingEffectCreate_bool == true) {

                //回復エフェクトをエリアに残す
                prefab_HealingEffectObj_obj.transform.parent = null;
                prefab_HealingEffectObj_obj.GetComponent<ParticleSystem>().loop = false;
                prefab_HealingEffectObj_obj.GetComponent<AudioSource>().loop = false;

                healingEffectCreate_bool = false;
                prefab_HealingEffectObj_obj = null;

            }
            else if(healingEffectCreate_bool == true) {

                healingEffectCreate_bool = false;

            }

            // Leaving the area lowers the alert and re-enables ink drain in PaintSoundPlay.
            emptyAlertShot_bool = false;
            InkSupplyRemindImage_Stop();
            intoTheHealArea_bool = false;

        }

    }

    /**
     * インク供給リマインド用のイメージを表示させて、ぴょんぴょんさせるメソッド
     */
    void InkSupplyRemindImage_Hopping () {

        if (hoppingTime_flo == 0) {
            // The alert sound plays once at the start of each one-second cycle.
            paintSE.PlayOneShot(EmptyAlertSE);
        }

        hoppingTime_flo += Time.deltaTime;

        // Alpha is sin(t × π): 0 at t = 0, 1 at t = 0.5 and back to 0 at t = 1, giving one fade in
        // and out per second.
        float a = Mathf.Sin(hoppingTime_flo * Mathf.PI);
        InkSupplyRemindImage.color = new Color(1.0f, 1.0f, 1.0f, a);

        if(hoppingTime_flo >= 1.0f) {
            hoppingTime_flo = 0;
        }
    }

    /**
     * インク供給リマインド用のイメージを非表示にする
     */
    void InkSupplyRemindImage_Stop() {
        
        // Acts only mid-cycle; at a timer of 0 the image is already at or near zero alpha.
        if(hoppingTime_flo != 0) {
            
            hoppingTime_flo = 0;
            InkSupplyRemindImage.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

            foreach (ParticleSystem particle in healingReminderEffect_particle_list) {

                if (particle.isPlaying == true) {

                    particle.Stop();

                }

            }
        }

    }



    //各プレイヤーの移動
    //---------------------------------------

    /**
     * プレイヤーの移動ストップ
     */
    public void MoveStop() {
        // Update sets move back to true once GameFinish is set.
        move = false;
    }

    /**
     * プレイヤーの移動開始
     */
    public void MoveStart() {
        move = true;
    }

    //---------------------------------------




    //色変更関連
    //---------------------------------------

    /**
     * 各プレイヤーの色変更を行う
     */
    private void ColorChange() {

        // Same per-ID setup as Start, without the character image refresh.
        switch (solo_PlayerStatus.PlayerID) {

            case 1:
                brushSize = VariableScripts.BrushSize_1P;
                m_Color = new Color(VariableScripts.PlayerColor_1P_R, VariableScripts.PlayerColor_1P_G, VariableScripts.PlayerColor_1P_B);
                thisPowerSliderFill_image.color = m_Color;
                Debug.Log("Color Set 1.");
                break;

            case 2:
                brushSize = VariableScripts.BrushSize_2P;
                m_Color = new Color(VariableScripts.PlayerColor_2P_R, VariableScripts.PlayerColor_2P_G, VariableScripts.PlayerColor_2P_B);
                thisPowerSliderFill_image.color = m_Color;
                Debug.Log("Color Set 2.");
                break;

            default:
                break;

        }

    }

    //---------------------------------------




    /**
     * 他プレイヤーとの衝突とリペイントアイテム取得の処理
     */
    private void OnCollisionEnter (Collision collision) {

        // Player-to-player knockback happens only while PlayerCollision_bool is on; repaint
        // pickups below ignore this flag.
        if (VariableScripts.PlayerCollision_bool == true) {  //プレイヤー同士の衝突判定がオンならば、自分が衝突した演出処理をする

            if (collision.gameObject.tag == "Player") {  //ここで他のプレイヤーに衝突したかを判定している

                //自機の移動を不可にする。
                move = false;

                //演出を起こす処理
                paintSE.PlayOneShot(hitSE);
                paralysisParticle.Play();

                //衝突地点を取得
                Vector3 posA = new Vector3(0.0f, 0.0f, 0.0f);
                // When there are several contacts, the last contact point is the one used.
                foreach (ContactPoint contact in collision.contacts) {
                    posA = contact.point;
                }

                //衝突地点から自身への向きを求める
                Vector3 post = (posA - transform.position).normalized;  //ベクトルを表す変数
                Debug.Log("Vector : " + post);  //プレイヤー同士が衝突した場合にベクトル箇所を取得

                // Pushes away from the contact along X/Z only: a contact directly on +x gives a
                // direction of (1, 0, 0) and an impulse of (-5, 0, 0).
                Vector3 force1 = new Vector3(-post.x, 0, -post.z) * 5.0f;
                rb.AddForce(force1, ForceMode.Impulse);

                //止めた後、再始動する処理
                StartCoroutine(MoveFlag());

                //火花エフェクトの生成
                variableScripts.MakeEffect(posA);

            }

        }

        //インクがリペイント状態になるブロック
        if (collision.gameObject.tag == "RePaintObject") {
            // A pickup sets this player's shared repaint flag and resets the timer, so a second
            // pickup restarts the full six seconds.
            switch (solo_PlayerStatus.PlayerID) {  //ここは自分がどのプレイヤーオブジェクトなのかを判定している
                    

                case 1:  //操作中のプレイヤー

                    VariableScripts.RePaint_1P_bool = true;
                    ResetStatus();

                    break;

                case 2:

                    VariableScripts.RePaint_2P_bool = true;
                    ResetStatus();

                    break;

                default:
                    break;

            }

            //アイテムの消去
            Destroy(collision.gameObject);

            //リペイント状態のエフェクト生成
            GameObject prefab_RepaintEffectObj_obj = Instantiate(repaintEffectObject, Vector3.zero, Quaternion.identity);
            //Parent変数設定で生成したオブジェクトをプレイヤーの子として追加。
            prefab_RepaintEffectObj_obj.transform.parent = gameObject.transform;
            //子になったオブジェクトの位置設定
            prefab_RepaintEffectObj_obj.transform.localPosition = Vector3.zero;
            prefab_RepaintEffectObj_obj.transform.localEulerAngles = new Vector3(-90.0f, -180.0f, 0.0f);
            prefab_RepaintEffectObj_obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            // This particle keeps playing until CheckRepaintTime stops it at expiry.
            repaintParticeleEffect.Play();

        }
        
    }

    /**
     * 初期処理へ戻して、移動を可能にする
     */
    IEnumerator MoveFlag () {
        // After half a second the spark effect stops and movement is allowed again.
        yield return new WaitForSeconds(0.5f);

        //火花エフェクトの終了
        paralysisParticle.Stop();

        //初期処理へ戻して、移動を可能にする
        move = true;

    }





    //public Method
    /**
     * スクラッチカラーを変更するメソッド
     */
    public void ScratchColorChange () {
        // Public entry point for other scripts to re-read colour and brush for the current player
        // ID.
        ColorChange();
    }




}
