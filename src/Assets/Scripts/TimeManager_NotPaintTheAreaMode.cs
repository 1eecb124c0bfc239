/*
 * Runs one networked two-player round for scene indices 2 and 3: a fade-in sequence, a pre-game
 * countdown, a timed play phase and an animated result screen. All of it is driven from Update by
 * flags in the static VariableScripts class, which other scripts also read and write. Each frame
 * Update recomputes both scores, then starts StartFadeOutAnimation once PlayerSetPosition turns
 * true. It runs CountDown after that coroutine sets playerSetPos and both players are enabled,
 * runs GameTimeCount while GameStart is set, and runs GameFinish once GameFinish is set and both
 * PlayerStatus flags are clear. GameFinish fills the result sliders over two seconds and then
 * starts RelustTextUpdate, which announces the outcome by the local client's role; ResetValue and
 * the Photon join and leave callbacks restore the pre-round state so the sequence can run again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class TimeManager_NotPaintTheAreaMode : MonoBehaviour
{
    /// <summary>
    /// Local position of countdownText during the countdown; RESULTPOS lifts it for the result
    /// text, and every reset path moves it back here.
    /// </summary>
    private Vector3 COUNTDOWNPOS = new Vector3(0,0,0);
    private Vector3 RESULTPOS = new Vector3(0,70,0);

    /// <summary>
    /// Exclusive upper bound for the random stage index the master client picks in
    /// StartFadeOutAnimation.
    /// </summary>
    [SerializeField] int stageNum;   //ステージの数
    [SerializeField] TMP_Text countdownText;        //ゲーム開始前のカウントダウン表示用Text変数

    [SerializeField] TMP_Text colorRatioText_1P;       //塗った割合の数値用Text変数(1P)
    [SerializeField] TMP_Text colorRatioText_2P;       //塗った割合の数値用Text変数(2P)
    [SerializeField] TMP_Text traceLineText;           //ゲームモード(Trace Line)表示用Text変数

    [SerializeField] TMP_Text GameTimeText;         //ゲーム開始後の残り時間表示用Text変数

    [SerializeField] TMP_Text resultMineText_1P;            //個人スライダー表示用Text変数(1P)
    [SerializeField] TMP_Text resultMineText_2P;            //個人スライダー表示用Text変数(2P)
    [SerializeField] TMP_Text resultcolorRatioText_1P;      //優劣スライダー表示用Text変数(1P)
    [SerializeField] TMP_Text resultcolorRatioText_2P;      //優劣スライダー表示用Text変数(2P)

    [SerializeField] Canvas optionCanvas;    //説明用キャンバス
    [SerializeField] GameObject resultSliderObject_1P;    //リザルトスライダーオブジェクト(1P)
    [SerializeField] GameObject resultSliderObject_2P;    //リザルトスライダーオブジェクト(2P)

    [SerializeField] GameObject titleBtn;     //タイトルに戻るボタン
    [SerializeField] GameObject exitBtn;      //ロビーに戻るボタン
    [SerializeField] GameObject retryBtn;     //再挑戦ボタン

    [SerializeField] AudioSource countDownSE;          //カウントダウン音用オーディオ変数
    [SerializeField] AudioSource GaugeChargeSE;        //ゲージチャージ音用オーディオ変数
    [SerializeField] AudioClip countDownSE_Count;      //カウントダウン音用オーディオクリップ変数
    [SerializeField] AudioClip countDownSE_Finish;     //カウントダウン終了音用オーディオクリップ変数
    [SerializeField] AudioClip finishCountDownSE_Count;//ゲーム終了前カウントダウン音用オーディオクリップ変数
    [SerializeField] AudioClip finishCountDownSE_Finish;//ゲーム終了前カウントダウン終了音用オーディオクリップ変数
    [SerializeField] AudioClip winSE;       //勝利時オーディオクリップ変数
    [SerializeField] AudioClip loseSE;      //敗北時オーディオクリップ変数
    [SerializeField] AudioClip drawSE;      //引き分け時オーディオクリップ変数

    [SerializeField] TextReflection textReflection; //リザルトテキスト反射用スクリプト

    [SerializeField] Image FadeImage;       //フェードアウト用パネル変数

    [SerializeField] TMP_Text matchingText;        //マッチング時に一度だけの表示用変数

    [SerializeField] Canvas fadeCanvas;     //フェードアウト中のメッセージ表示用Canvas変数

    [SerializeField] Fade fade;             //フェード用スクリプト変数

    [SerializeField] TMP_Text totalDistanceText;    //総ゲイズ距離用Text変数

    [SerializeField] ResultEffectManager resultEffectManager;   //リザルト演出管理スクリプト

    private int sceneNum;   //シーン番号
    /// <summary>
    /// Divisor factors for the scene 2 score, picked in the Calc methods by an exact match on the
    /// player's brush size; a size outside the five cases leaves the factor at 0.
    /// </summary>
    private const float DEBUFF_3L = 1.125f;
    private const float DEBUFF_2L = 0.937f;
    private const float DEBUFF_L = 0.730f;
    private const float DEBUFF_M = 0.547f;
    private const float DEBUFF_S = 0.365f;

    private float Value_1P;   //塗った割合の数値保持変数(1P)
    private float Value_2P;   //塗った割合の数値保持変数(2P)
    /// <summary>
    /// Holds "60.0s" only until Start replaces it with the configured round length; ResetValue
    /// writes it back to GameTimeText.
    /// </summary>
    private string MAXTIME = "60.0s";   //ゲーム時間デフォルト値

    /// <summary>
    /// Seconds of "Finish!" between the round ending and VariableScripts.GameFinish being raised;
    /// counted down in GameTimeCount and set back to 2 by every reset path.
    /// </summary>
    private float delayTime;    //ゲームタイム表示用の遅延時間
    /// <summary>
    /// Elapsed time of the result slider fill; while it is 0, GameFinish treats the call as its
    /// first and fills in the name labels.
    /// </summary>
    private float time;     //時間
    /// <summary>
    /// Number format with one decimal, so 45.63f.ToString(ROUND) gives "45.6".
    /// </summary>
    private const string ROUND = "N1";
    private const string RESETSCORE = "0.0";    //デフォルト数値

    /// <summary>
    /// Last computed scores; once VariableScripts.GameFinish is true the Calc methods stop
    /// recomputing and return these, so the result screen uses the values from the last playing
    /// frame.
    /// </summary>
    private float ram_F;    //評価値(1P)
    private float ram_S;    //評価値(2P)

    /// <summary>
    /// Set in the same frame StartFadeOutAnimation is started, so the coroutine starts once per
    /// round; cleared by ResetValue and on disconnect.
    /// </summary>
    private bool fadeFlag;   //フェード開始用フラグ
    private bool matchingTextBool;  //マッチングのテキスト表示用フラグ

    /// <summary>
    /// Set at the end of the fade sequence; together with both PlayerSettingEnabled flags it gates
    /// CountDown, which clears it again once the countdown passes -1.
    /// </summary>
    private bool playerSetPos;              //プレイヤー位置設定が完了したかどうかを判別するフラグ
    private bool finishTextUpdate;          //ゲーム終了文字表示済か判別するフラグ
    private bool countDownFinish;           //カウントダウン終了したか判別するフラグ
    private bool selectStageNum;            //ステージ番号が選択されたか判別するフラグ
    /// <summary>
    /// Last countdown string a sound was played for; comparing against it makes each whole-second
    /// tick beep once instead of every frame.
    /// </summary>
    private string countDownTextFlag;       //カウントダウンテキスト用フラグ
    private string modeText;                //シーン名

    private Slider resultSlider_F;           //リザルトスライダーの取得(1P)
    private Slider resultSlider_S;           //リザルトスライダーの取得(2P)

    private PhotonView m_photonView;            //PhotonView取得用変数
    /// <summary>
    /// Longer names are cut, so a 12-character name shows only its first 10 characters.
    /// </summary>
    private const int MAXDISPLAYNAME = 10;      //表示する名前の最大文字数

    private string playerName_1P;   //1Pのプレイヤー名保持変数
    private string playerName_2P;   //2Pのプレイヤー名保持変数

    private int totalDistance_int;  //総ゲイズ距離保持変数

    //小数第2位切捨て
    private float round(float f)
    {
        // Scales a 0–1 fraction to a percentage and drops everything past the first decimal:
        // 0.4567 becomes 456 after the int cast, then 45.6.
        return (int)(f * 1000) / 10f;
    }

    //評価値算出(1P)
    private float Calc_Value_1P(int num)   //ゲーム終了時に割合を算出する
    {
        float val = 0;
        // The score is recalculated only before GameFinish; any num other than 2 or 3 leaves val
        // at 0, so other scenes score 0.
        if (!VariableScripts.GameFinish)
        {
            
            //エリア塗りつぶしゲーム
            float debuff = 0;
            float brushSize = VariableScripts.BrushSize_1P;

            // A larger brush maps to a larger factor, so the same painted difference gives a lower
            // score.
            switch (brushSize)
            {
                case 1.5f:
                    debuff = DEBUFF_3L;
                    break;
                case 1.25f:
                    debuff = DEBUFF_2L;
                    break;
                case 1.0f:
                    debuff = DEBUFF_L;
                    break;
                case 0.75f:
                    debuff = DEBUFF_M;
                    break;
                case 0.5f:
                    debuff = DEBUFF_S;
                    break;
            }

            switch (num)
            {
                case 2:
                    //黒評価式
                    float fin_bp = VariableScripts.BlackPixelCount * debuff;
                    // Scene 2 score: black pixels covered minus white pixels covered, over the
                    // stage's black pixel count times the brush factor. With 900 black, 100 white,
                    // 2000 black pixels and brush 1.0: 800 / 1460 ≈ 0.548, stored as 54.7.
                    val = (float)(VariableScripts.BlackCounter_1P - VariableScripts.WhiteCounter_1P) / fin_bp;
                    break;
                case 3:
                    //白評価式
                    float fin_wp = VariableScripts.MaxPixel / 2f;
                    // Scene 3 score: white covered minus other pixels covered, against half of
                    // MaxPixel; 600 white, 100 other and MaxPixel 2000 give 500 / 1000 = 0.5,
                    // stored as 50.0.
                    val = 1f * (VariableScripts.WhiteCounter_1P - VariableScripts.OtherCounter_1P) / fin_wp;
                    Debug.Log("WhiteCount : " + VariableScripts.WhiteCounter_1P.ToString());
                    break;
            }

            //負の値の場合は0%,1以上の場合は100%にする
            if (val < 0)
            {
                val = 0;
            }
            else if (val >= 1)
            {
                val = 1;
            }

            // val is clamped to 0–1 above, so the stored score falls between 0.0 and 100.0.
            val = round(val);
            ram_F = val;


        }
        return ram_F;
    }

    //評価値算出(2P)
    private float Calc_Value_2P(int num)   //ゲーム終了時に割合を算出する
    {
        // Same calculation as Calc_Value_1P but with the 2P brush size and counters, cached into
        // ram_S; MaxPixel * 0.5f equals the 1P divisor MaxPixel / 2f.
        float val = 0;
        if (!VariableScripts.GameFinish)
        {
            
            //エリア塗りつぶしゲーム
            float debuff = 0;
            float brushSize = VariableScripts.BrushSize_2P;

            switch (brushSize)
            {
                case 1.5f:
                    debuff = DEBUFF_3L;
                    break;
                case 1.25f:
                    debuff = DEBUFF_2L;
                    break;
                case 1.0f:
                    debuff = DEBUFF_L;
                    break;
                case 0.75f:
                    debuff = DEBUFF_M;
                    break;
                case 0.5f:
                    debuff = DEBUFF_S;
                    break;
            }

            switch (num)
            {
                case 2:
                    //黒評価式
                    float fin_bp = VariableScripts.BlackPixelCount * debuff;
                    val = (float)(VariableScripts.BlackCounter_2P - VariableScripts.WhiteCounter_2P) / fin_bp;
                    break;
                case 3:
                    //白評価式
                    float fin_wp = VariableScripts.MaxPixel * 0.5f;
                    val = 1f * (VariableScripts.WhiteCounter_2P - VariableScripts.OtherCounter_2P) / fin_wp;
                    Debug.Log("f : " + val.ToString());
                    Debug.Log("WS : " + VariableScripts.WhiteCounter_2P.ToString());
                    Debug.Log("OS : " + VariableScripts.OtherCounter_2P.ToString());
                    break;
            }

            //負の値の場合は0%,1以上の場合は100%にする
            if (val < 0)
            {
                val = 0;
            }
            else if (val >= 1)
            {
                val = 1;
            }

            val = round(val);
            ram_S = val;
        }
        return ram_S;
    }

    void Start()
    {
        m_photonView = GetComponent<PhotonView>();
        // The build index serves both as the num argument of the Calc methods and as the selector
        // for the caption below; indices other than 2 and 3 leave modeText null.
        sceneNum = SceneManager.GetActiveScene().buildIndex;
        Value_1P = 0;   //割合値初期化(1P)
        Value_2P = 0;   //割合値初期化(2P)
        delayTime = 2;  //時間初期化
        time = 0;   //時間初期化
        totalDistance_int = 0;  //ゲイズ距離値初期化

        playerSetPos = false;           //プレイヤー設定フラグ
        finishTextUpdate = false;       //ゲーム終了文字フラグ
        countDownFinish = false;        //カウントダウン終了フラグ
        selectStageNum = false;         //ステージ選択フラグ
        fadeFlag = false;               //フェード開始フラグ(一回のみ)
        matchingTextBool = false;       //マッチングテキスト表示フラグ

        playerName_1P = "";             //1Pのプレイヤー名
        playerName_2P = "";             //2Pのプレイヤー名

        countDownTextFlag = "";     //カウントダウンテキスト用フラグ

        //ゲーム開始前はプレイヤーの塗った割合は0表示
        colorRatioText_1P.text = Value_1P.ToString(ROUND) + "P";
        colorRatioText_2P.text = Value_2P.ToString(ROUND) + "P";

        //スライダーコンポーネントを取得
        resultSlider_F = resultSliderObject_1P.GetComponent<Slider>();
        resultSlider_S = resultSliderObject_2P.GetComponent<Slider>();

        switch (sceneNum)
        {
            case 2:     //Trace Line Mode
                modeText = "Trace Line!";
                break;
            case 3:     //Paint the Shape Mode
                modeText = "Paint the Shape!";
                break;
        }

        // GameTime's value at scene start, for example 90 formatted as "90.0s", becomes the text
        // ResetValue restores.
        MAXTIME = VariableScripts.GameTime.ToString(ROUND) + "s";
    }
    /// <summary>
    /// Each block is gated by its own flags, so several can run in one frame; for example CountDown
    /// raises GameStart while "Start!" is still shown, and GameTimeCount then runs in that same
    /// band.
    /// </summary>
    void Update()
    {
        Value_1P = Calc_Value_1P(sceneNum);        //ゲーム終了前は随時塗った割合を算出&更新する
        Value_2P = Calc_Value_2P(sceneNum);        //(1P 2P共に)


        //プレイヤー配置完了時にフェード
        if (VariableScripts.PlayerSetPosition && !fadeFlag)
        {
            // fadeFlag is set in the same frame, so later frames with PlayerSetPosition still true
            // do not start a second copy; CountDown later clears PlayerSetPosition.
            StartCoroutine("StartFadeOutAnimation"); //開始演出用コルーチン
            fadeFlag = true;
        }

        // CountDown clears both PlayerSettingEnabled flags and playerSetPos once it passes -1,
        // which stops these calls until the next round's setup.
        if (playerSetPos && VariableScripts.PlayerSettingEnabled_1P && VariableScripts.PlayerSettingEnabled_2P)
        {
            optionCanvas.enabled = false;      //チュートリアル画面を消させる
            CountDown();
        }

        if (VariableScripts.GameStart)
        {               
            GameTimeCount();
        }

        // finishTextUpdate keeps GameFinish running every frame during the two-second slider fill
        // and stops it once RelustTextUpdate has been started.
        if (VariableScripts.GameFinish && !finishTextUpdate && 
            !VariableScripts.PlayerStatus_1P && !VariableScripts.PlayerStatus_2P)
        {

            GameFinish();
        }

    }

    //ゲーム開始前にプレイヤーの設置が完了しているか判別する
    private void CountDown()
    {
        // CountDownTime is a shared counter and each branch handles a band of it: setup at 6 or
        // more, ticks from 5.5 to 0.5, "Start!" from 0.5 to -0.5, blank text to -1, teardown below
        // that; nothing happens between 5.5 and 6.
        VariableScripts.CountDownTime -= Time.deltaTime;
        if (VariableScripts.CountDownTime >= 6)
        {
            VariableScripts.ResetStage = true;
            VariableScripts.Retry_1P = false;
            VariableScripts.Retry_2P = false;

            traceLineText.text = modeText;
            countdownText.rectTransform.localPosition = COUNTDOWNPOS;
        }
        else if (VariableScripts.CountDownTime > 0.5 && VariableScripts.CountDownTime <= 5.5)
        {
            // N0 rounds to a whole number, so 4.6 shows "5"; the text changes about once per
            // second, and only then does the block below run.
            countdownText.text = VariableScripts.CountDownTime.ToString("N0");
            if (countDownTextFlag != countdownText.text)
            {
                countDownSE.Play();
                VariableScripts.ResetStage = true;
                VariableScripts.ScratchFlag = false;    //Update(GameWindow)内DiceSwitchコルーチン予約
                VariableScripts.PlayerSetPosition = false;  //カウントダウン時に再抽選を誘う
          
                countDownTextFlag = countdownText.text;
                // At the last tick ScratchFlag is raised; GameTimeCount later reads it to decide
                // whether to play the finish sound.
                if (countDownTextFlag == "1")
                {
                    VariableScripts.ScratchFlag = true;       //カウントダウン残り1秒になったらコルーチン予約
                    traceLineText.text = "";
                }
            }
        }

        else if (VariableScripts.CountDownTime > -0.5 && VariableScripts.CountDownTime <= 0.5)
        {
            countdownText.text = "Start!";
            // Seeding "3" means that when GameTimeCount compares the whole seconds left, a value
            // of exactly 3 does not beep.
            countDownTextFlag = "3";
            if (!countDownFinish)  //カウントダウン終了時のスタート音再生は一回だけ
            {
                countDownSE.clip = countDownSE_Finish;
                countDownSE.Play();
                countDownFinish = true;
            }
            // Both status flags are cleared and GameStart raised on every frame of this band, not
            // just the first.
            VariableScripts.PlayerStatus_1P = false;
            VariableScripts.PlayerStatus_2P = false;
            VariableScripts.GameStart = true;   //GameWindow用フラグ

        }
        else if (VariableScripts.CountDownTime <= -0.3f && VariableScripts.CountDownTime >= -1)
        {
            // Only values from -0.5 down to -1 reach this branch, because the branch above already
            // handles everything above -0.5.
            countdownText.text = "";
        }
        else if (VariableScripts.CountDownTime <= -1)
        {
         
            // Clearing these stops Update from calling CountDown until the fade sequence and
            // player setup run again.
            playerSetPos = false;
            VariableScripts.PlayerSettingEnabled_1P = false;
            VariableScripts.PlayerSettingEnabled_2P = false;
        }
    }

    /// <summary>
    /// Runs every frame while GameStart is set: it shows the live scores and counts the round time
    /// down. It also beeps on each whole second in the last three, and after the finish condition
    /// it waits out delayTime before handing over to the result phase.
    /// </summary>
    private void GameTimeCount()        //ゲーム時間カウント
    {
        colorRatioText_1P.text = Value_1P.ToString(ROUND) + "P";        //時間カウント前に割合を更新する。
        colorRatioText_2P.text = Value_2P.ToString(ROUND) + "P";        //(1P 2P共に)


        //どちらか片方のプレイヤーがゴールしていないならゲームを止めない
        if (!VariableScripts.PlayerGoal_1P || !VariableScripts.PlayerGoal_2P)
            VariableScripts.GameTime -= Time.deltaTime;
        

        // The clock stops only when both players have reached the goal; the displayed time is
        // updated only while it is not negative.
        if (VariableScripts.GameTime >= 0)
        {
            GameTimeText.text = VariableScripts.GameTime.ToString(ROUND) + "s";
            if (VariableScripts.GameTime <= 3.0f)
            {
                Debug.Log("Time : " + ((int)VariableScripts.GameTime).ToString());
                // The cast truncates, so 2.9 gives "2"; a beep plays whenever that whole-second
                // string differs from the last one.
                if (countDownTextFlag != ((int)VariableScripts.GameTime).ToString()) // 4 3 2 1 0
                {
                    countDownSE.clip = finishCountDownSE_Count;
                    countDownTextFlag = ((int)VariableScripts.GameTime).ToString();
                    countDownSE.Play();
                }
            }
        }
        // Entered when time runs out or both players reach the goal; the block then repeats every
        // frame until delayTime is used up.
        if (VariableScripts.GameTime <= 0 ||
            (VariableScripts.PlayerGoal_1P && VariableScripts.PlayerGoal_2P))
        {
            // ScratchFlag is cleared below in the same frame, so the finish sound plays at most
            // once, and only if the flag was set.
            if (VariableScripts.ScratchFlag)
            {
                countDownSE.clip = finishCountDownSE_Finish;
                countDownSE.Play();
            }
            
            countdownText.text = "Finish!";
            GameTimeText.text = "0.0s";
            delayTime -= Time.deltaTime;
            VariableScripts.ScratchFlag = false;
            // After two seconds of "Finish!", Update switches to GameFinish and GameStart stops
            // further calls to this method.
            if (delayTime <= 0)
            {
                VariableScripts.GameFinish = true;
                VariableScripts.GameStart = false;
            }
        }
    }
     
    private void GameFinish()
    {  
        VariableScripts.StandByOK_bool_1P = false;
        VariableScripts.StandByOK_bool_2P = false;

        //ゲーム終了時は評価値を算出して、表記を更新する。
        float val_1 = Calc_Value_1P(sceneNum);
        float val_2 = Calc_Value_2P(sceneNum);

        VariableScripts.MaxPlayerCompleted = false;

        resultSliderObject_1P.SetActive(true);
        resultSliderObject_2P.SetActive(true);

        // Both sliders share the sum of the two scores as their maximum, so each bar shows its
        // share of the total; 45.6 and 30.4 give a maximum of 76.0, and two zero scores give a
        // maximum of 0.
        float finval = val_1 + val_2;
        resultSlider_F.maxValue = finval;
        resultSlider_S.maxValue = finval;

        //文字表記の更新を一回のみ行う
        countdownText.text = "";
        // time is 0 only on the first call after a reset, so the gauge sound and name labels are
        // set once; names come from the room's custom properties and are cut to MAXDISPLAYNAME
        // characters.
        if (time == 0)
        {
            GaugeChargeSE.Play();
            ExitGames.Client.Photon.Hashtable cp = PhotonNetwork.room.CustomProperties;   //カスタムプロパティ取得

            string name_F = (string)cp[VariableScripts.KEY_PLAYERNAME_1P];
            string name_S = (string)cp[VariableScripts.KEY_PLAYERNAME_2P];
            int count_F = MAXDISPLAYNAME;
            int count_S = MAXDISPLAYNAME;

            if (name_F.Length < count_F)
            {
                count_F = name_F.Length;
            }
            if (name_S.Length < count_S)
            {
                count_S = name_S.Length;
            }

            resultMineText_1P.text = "- " + name_F.Substring(0, count_F) + " -";
            resultMineText_2P.text = "- " + name_S.Substring(0, count_S) + " -";

        }
        if (!finishTextUpdate)
        {
            time += Time.deltaTime;
            // value runs from 0 to 1 over two seconds, so each bar and label grow linearly toward
            // the score; after 0.5 s a score of 40.0 shows 10.0.
            float value = time / 2;

            resultSlider_F.value = val_1 * value;
            resultSlider_S.value = val_2 * value;
            resultcolorRatioText_1P.text = (val_1 * value).ToString(ROUND) + "P";
            resultcolorRatioText_2P.text = (val_2 * value).ToString(ROUND) + "P";

            // Once the fill completes, the exact scores are written over any overshoot from the
            // last frame, the result coroutine starts, and finishTextUpdate stops further calls
            // from Update.
            if (value >= 1)
            {
                resultSlider_F.value = val_1;
                resultSlider_S.value = val_2;
                resultcolorRatioText_1P.text = val_1.ToString(ROUND) + "P";
                resultcolorRatioText_2P.text = val_2.ToString(ROUND) + "P";

                StartCoroutine("RelustTextUpdate");
                finishTextUpdate = true;
            }
        }
    }

    //プレイヤー再生成するときに初期化する
    public void ResetValue()        
    {
        // Puts the UI and this script's flags back to their pre-round state; no VariableScripts
        // value is changed here. Clearing fadeFlag lets the fade sequence start again when
        // PlayerSetPosition is next set.
        playerSetPos = false;
        countDownFinish = false;
        finishTextUpdate = false;
        selectStageNum = false;
        fadeFlag = false;

        FadeImage.color =
            new Color(FadeImage.color.r, FadeImage.color.g, FadeImage.color.b, 0f);   //フェードパネルを透明に


        GameTimeText.text = MAXTIME;
        countdownText.text = "";
        totalDistanceText.text = "";
        // These return to their start values so the next finish again waits two seconds and
        // GameFinish repeats its one-time setup.
        delayTime = 2;
        time = 0;
        countdownText.color = Color.yellow;
        colorRatioText_1P.text = "0.0P";
        colorRatioText_2P.text = "0.0P";
        // The first countdown clip is restored because the finish and result phases leave other
        // clips on this shared source.
        countDownSE.clip = countDownSE_Count;

        resultSliderObject_1P.SetActive(false);
        resultSliderObject_2P.SetActive(false);
        resultcolorRatioText_1P.text = "";
        resultcolorRatioText_2P.text = "";

        resultMineText_1P.text = "";
        resultMineText_2P.text = "";
        textReflection.ReflectionEnabled(false);
        resultEffectManager.CloseResultObject();
        countdownText.rectTransform.localPosition = COUNTDOWNPOS;
    }

    /// <summary>
    /// Marks the local player's result label "- You -". It scans the active scene's root objects
    /// for a locally owned "PlayerCube(Clone)" on a client whose Photon player name is the player
    /// attribute, and picks the 1P or 2P label from the view's PlayerId; other ids change nothing.
    /// If it runs before GameFinish's first call, that call replaces the label with the name.
    /// </summary>
    public void GetPlayerCube()     //TotalMatchPointから送られてくる
    {
        Scene currentScene;
        currentScene = SceneManager.GetSceneByBuildIndex(SceneManager.GetActiveScene().buildIndex);
        GameObject[] objects = currentScene.GetRootGameObjects();   //全オブジェクトにアクセス
        foreach (GameObject obj in objects)
        {
            if (obj.name == "PlayerCube(Clone)" && obj.GetComponent<PhotonView>().isMine && PhotonNetwork.playerName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER)
            {
                switch (obj.GetComponent<PhotonView>().PlayerId)
                {
                    case 1:
                        resultMineText_1P.text = "- You -";
                        break;
                    case 2:
                        resultMineText_2P.text = "- You -";
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Stores the gaze distance that RelustTextUpdate shows to players on the result screen.
    /// </summary>
    public void GetTotalDistsance(int distance)
    {
        totalDistance_int = distance;
    }

    //プレイヤーがルームに入室したら
    void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        // Only a joining client named as a player triggers this partial reset: the result UI and
        // buttons are hidden and the finish timers reset, while fade, stage and countdown flags
        // are left as they are.
        if (player.NickName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER)
        {
            //割合値の更新
            GameTimeText.text = VariableScripts.GameTime.ToString(ROUND) + "s";    //ゲーム開始前はゲーム時間を評価値として扱う

            //カウントダウン文字表記
            countdownText.text = "";

            delayTime = 2;
            time = 0;
            countdownText.color = Color.yellow;
            finishTextUpdate = false;

            titleBtn.SetActive(false);
            retryBtn.SetActive(false);
            exitBtn.SetActive(false);

            resultSliderObject_1P.SetActive(false);
            resultSliderObject_2P.SetActive(false);
            resultcolorRatioText_1P.text = "";
            resultcolorRatioText_2P.text = "";
            resultMineText_1P.text = "";
            resultMineText_2P.text = "";
            textReflection.ReflectionEnabled(false);
            resultEffectManager.CloseResultObject();
        }
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        //相手側のプレイヤーが消えたら
        if (player.NickName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER)
        {
            // When a player leaves, the reset goes further than on join: fade, matching-text,
            // stage choice and countdown flags are cleared too, so the whole start sequence can
            // run again.
            playerSetPos = false;
            countDownFinish = false;
            finishTextUpdate = false;
            optionCanvas.enabled = false;
            selectStageNum = false;
            matchingTextBool = false;
            fadeFlag = false;

            titleBtn.SetActive(false);
            retryBtn.SetActive(false);
            exitBtn.SetActive(false);

            resultSliderObject_1P.SetActive(false);
            resultSliderObject_2P.SetActive(false);
            resultcolorRatioText_1P.text = "";
            resultcolorRatioText_2P.text = "";

            resultMineText_1P.text = "";
            resultMineText_2P.text = "";

            totalDistanceText.text = "";

            FadeImage.color =
            new Color(FadeImage.color.r, FadeImage.color.g, FadeImage.color.b, 0f);   //フェードパネルを透明に

            delayTime = 2;
            countdownText.text = "";
            time = 0;
            GameTimeText.text = VariableScripts.GameTime.ToString(ROUND) + "s";    //ゲーム開始前はゲーム時間を評価値として扱う
            colorRatioText_1P.text = "0.0P";
            colorRatioText_2P.text = "0.0P";
            countDownSE.clip = countDownSE_Count;

            traceLineText.text = "";

            countdownText.rectTransform.localPosition = COUNTDOWNPOS;
            textReflection.ReflectionEnabled(false);
            resultEffectManager.CloseResultObject();

        }
    }
    /// <summary>
    /// Runs once per round: it fades in for one second and then enables the tutorial canvas for
    /// players. It sets playerSetPos so CountDown can begin, lets the master client pick the stage
    /// and fades out over one second.
    /// </summary>
    private IEnumerator StartFadeOutAnimation()
    {
        if (!matchingTextBool)  //マッチングのテキスト表示フラグが立っていない場合
        {
            fadeCanvas.enabled = false;
            fadeCanvas.enabled = true;
            matchingTextBool = true;
        }

        yield return new WaitForSeconds(1f);
        //プレイヤー配置
        fade.FadeIn(1f);

        yield return new WaitForSeconds(1f);
        //フェードインが終わったらテキストを消す
        matchingText.text = "";

        if (PhotonNetwork.playerName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER)
        {
            optionCanvas.enabled = true;
        }

        fadeCanvas.enabled = false;

        fadeCanvas.enabled = true;

        playerSetPos = true;


        // Only the master client picks, once per round; Random.Range with int bounds excludes the
        // maximum, so indices run from 0 to stageNum - 1.
        if (PhotonNetwork.isMasterClient && !selectStageNum)
        {
            VariableScripts.StageNum = Random.Range(0, stageNum);
            selectStageNum = true;
        }

        fade.gameObject.SetActive(false);
        fade.gameObject.SetActive(true);
        
        fade.FadeOut(1f);

        yield return new WaitForSeconds(1f);

    }

    private IEnumerator StartFadeInAnimation()
    {
        yield return null;
    }

    /// <summary>
    /// Decides and shows the outcome one second after the slider fill, using the frozen scores; the
    /// text moves to RESULTPOS, and what is shown depends on whether the local client is a player
    /// or a gallery viewer.
    /// </summary>
    private IEnumerator RelustTextUpdate()
    {
        float final_val_1 = Calc_Value_1P(sceneNum);
        float final_val_2 = Calc_Value_2P(sceneNum);

        countdownText.text = "";
        yield return new WaitForSeconds(1f);
        countdownText.rectTransform.localPosition = RESULTPOS;
        if (PhotonNetwork.playerName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER)
        {
            titleBtn.SetActive(true);
            retryBtn.SetActive(true);
            exitBtn.SetActive(true);
            // The master client is judged by val_1 and any other player by val_2, so the same
            // comparison gives opposite messages on the two clients; 45.6 against 30.4 shows "YOU
            // WIN!" on the master and "YOU LOSE..." on the other player.
            if (PhotonNetwork.isMasterClient)
            {
                if (final_val_1 > final_val_2)
                {
                    countdownText.text = "YOU WIN!";
                    textReflection.ReflectionEnabled(true);
                    resultEffectManager.ShowResultObject("win");
                    countDownSE.clip = winSE;
                    countDownSE.Play();
                }
                else if (final_val_1 < final_val_2)
                {
                    countdownText.text = "<color=#00a1e9>YOU LOSE...</color>";
                    countdownText.color = Color.cyan;
                    countDownSE.clip = loseSE;
                    countDownSE.Play();
                    resultEffectManager.ShowResultObject("lose");
                }
                else
                {
                    countdownText.text = "<color=#00FF00>Draw.</color>";
                    countdownText.color = Color.green;
                    countDownSE.clip = drawSE;
                    countDownSE.Play();
                    resultEffectManager.ShowResultObject("draw");
                }
            }
            else if (!PhotonNetwork.isMasterClient)
            {
                if (final_val_1 > final_val_2)
                {
                    countdownText.text = "<color=#00a1e9>YOU LOSE...</color>";
                    countdownText.color = Color.cyan;
                    countDownSE.clip = loseSE;
                    countDownSE.Play();
                    resultEffectManager.ShowResultObject("lose");
                }
                else if (final_val_1 < final_val_2)
                {
                    countdownText.text = "YOU WIN!";
                    textReflection.ReflectionEnabled(true);
                    countDownSE.clip = winSE;
                    countDownSE.Play();
                    resultEffectManager.ShowResultObject("win");
                }
                else
                {
                    countdownText.text = "<color=#00FF00>Draw.</color>";
                    countdownText.color = Color.green;
                    countDownSE.clip = drawSE;
                    countDownSE.Play();
                    resultEffectManager.ShowResultObject("draw");
                }
            }

            // Only players see the gaze distance line; it uses the last value passed to
            // GetTotalDistsance.
            totalDistanceText.text = "Gaze Distance\n" + totalDistance_int.ToString() + "[px]";
        }
        else if (PhotonNetwork.playerName == VariableScripts.PLAYER_ATTRIBUTE_GALLERY)
        {
            // Gallery viewers see the winner's truncated name with the win sound and no result
            // effect object; a client with neither role gets no announcement.
            ExitGames.Client.Photon.Hashtable cp = PhotonNetwork.room.CustomProperties;   //カスタムプロパティ取得

            string name_F = (string)cp[VariableScripts.KEY_PLAYERNAME_1P];
            string name_S = (string)cp[VariableScripts.KEY_PLAYERNAME_2P];
            int count_F = MAXDISPLAYNAME;
            int count_S = MAXDISPLAYNAME;

            if (name_F.Length < count_F)
            {
                count_F = name_F.Length;
            }
            if (name_S.Length < count_S)
            {
                count_S = name_S.Length;
            }

            if (final_val_1 > final_val_2)
            {
                string finTextW = "<color=#FFFF00>";
                countdownText.text = finTextW + name_F.Substring(0, count_F) + " WIN!</color>";
                textReflection.ReflectionEnabled(true);
                countDownSE.clip = winSE;
                countDownSE.Play();
            }
            else if (final_val_1 < final_val_2)
            {
                string finTextW = "<color=#FFFF00>";
                countdownText.text = finTextW + name_S.Substring(0, count_S) + " WIN!</color>";
                textReflection.ReflectionEnabled(true);
                countDownSE.clip = winSE;
                countDownSE.Play();
            }
            else
            {
                countdownText.text = "<color=#00FF00>Draw.</color>";
                countdownText.color = Color.green;
                countDownSE.clip = drawSE;
                countDownSE.Play();
            }
        }
    }
}
