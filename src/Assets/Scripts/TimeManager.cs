/*
 * Runs one client's round flow for a two-player painting match whose shared state lives in static
 * VariableScripts fields. Update polls those flags every frame and moves through the pre-round
 * fade, the start countdown, the timed round and the animated result. A round begins when
 * PlayerSetPosition starts StartFadeOutAnimation, which sets playerSetPos so CountDown runs once
 * both players' setting flags are also true. CountDown sets GameStart, which makes Update call
 * GameTimeCount until time runs out and GameFinish is set. GameFinish fills the result sliders,
 * then RelustTextUpdate announces the outcome by role, and DelayNextRound either calls
 * NextRoundSetting or shows the end buttons; bool fields such as fadeFlag, countDownFinish and
 * finishTextUpdate keep one-shot steps to once per round and are cleared by the reset methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;


/// <summary>
/// Needs a PhotonView on the same GameObject, which Start fetches and NextRoundSetting uses for its
/// RPC. Every serialized reference must be assigned in the inspector, since none of them is
/// null-checked before use.
/// </summary>
public class TimeManager : MonoBehaviour
{
    /// <summary>
    /// Local position of countdownText during the countdown and the round. RESULTPOS below moves it
    /// up for the result message, and each reset method puts it back here.
    /// </summary>
    private Vector3 COUNTDOWNPOS = new Vector3(0.0f, -30, 0);
    private Vector3 RESULTPOS = new Vector3(0.0f, 70.0f, 0);
    /// <summary>
    /// Start overwrites this with the configured GameTime in the same "N1" + "s" form. ResetValue
    /// and NextRoundSetting write it back into GameTimeText to show the full round time again.
    /// </summary>
    private string MAXTIME = "60.0s";

    /// <summary>
    /// Numeric format with one decimal place, used for both the time and the percentage texts; for
    /// example 45.6f is shown as "45.6".
    /// </summary>
    private const string ROUND = "N1";
    private const string RESETSCORE = "0.0";
    private const string POINTEXPRESSION = "%";
    /// <summary>
    /// Player names longer than this are cut to their first 10 characters on the result screen, and
    /// shorter names are shown whole.
    /// </summary>
    private const int MAXDISPLAYNAME = 10;  //プレイヤー名表示の最大文字数
    /// <summary>
    /// Limit on decisive rounds checked by DelayNextRound. Draws do not count toward it, because
    /// battleOfNum only grows when the two shares differ.
    /// </summary>
    private const int MAXBATTLE = 3;    //バトル最大回数

    [SerializeField]
    private int stageNum;   //ステージ数管理
    [SerializeField]
    private TMP_Text countdownText, GameTimeText,paintTheAreaText;    //カウントダウンを表示する変数
    [SerializeField]
    private TMP_Text colorRatioText_1P;
    [SerializeField]
    private TMP_Text colorRatioText_2P;
    [SerializeField]
    private TMP_Text resultcolorRatioText_1P, resultcolorRatioText_2P,resultMineText_1P,resultMineText_2P;
    [SerializeField]
    private GameObject titleBtn, exitBtn, retryBtn;
    [SerializeField]
    private GameObject resultSliderObject_1P, resultSliderObject_2P;
    /// <summary>
    /// Slider components of the two result slider objects, fetched once in Start and then driven by
    /// GameFinish.
    /// </summary>
    private Slider resultSlider_F, resultSlider_S;
    [SerializeField]
    private Canvas optionCanvas;
    [SerializeField]
    private Slider SliderObject_1P;
    [SerializeField]
    private Slider SliderObject_2P;
    [SerializeField]
    private AudioSource countDownSE;
    [SerializeField]
    private AudioSource GaugeChargeSE;
    [SerializeField]
    private AudioClip countDownSE_Count;
    [SerializeField]
    private AudioClip countDownSE_Finish;
    [SerializeField]
    private AudioClip finishCountDownSE_Count;
    [SerializeField]
    private AudioClip finishCountDownSE_Finish;
    [SerializeField]
    private AudioClip winSE;
    [SerializeField]
    private AudioClip loseSE;
    [SerializeField]
    private AudioClip drawSE;
    [SerializeField]
    private TextReflection textReflection;
    [SerializeField]
    private TMP_Text matchingText;
    [SerializeField]
    private Fade fade;
    [SerializeField]
    private SliderManager sliderManager;
    [SerializeField]
    private TMP_Text roundText;
    [SerializeField]
    private Image[] winLump_1P_arr;
    [SerializeField]
    private ParticleSystem[] winLumpParticle_1P_arr;
    [SerializeField]
    private Image[] winLump_2P_arr;
    [SerializeField]
    private ParticleSystem[] winLumpParticle_2P_arr;
    [SerializeField]
    private TMP_Text roundAllTimeText, totalDistanceText;
    [SerializeField]
    private ResultEffectManager resultEffectManager;

    /// <summary>
    /// Seconds GameTimeCount waits after the time reaches zero before it raises GameFinish; each
    /// reset sets it back to 2.
    /// </summary>
    private float delayTime;
    /// <summary>
    /// This frame's paint shares as percentages with one decimal place, recomputed on every Update
    /// call.
    /// </summary>
    private float Value_1P, Value_2P;
    /// <summary>
    /// Seconds spent in the result gauge animation. A value of 0 also tells GameFinish that it has
    /// not yet run its first frame this round.
    /// </summary>
    private float time;
    private float fadeTime;
    /// <summary>
    /// One-shot guards for the current round: playerSetPos lets CountDown run, countDownFinish
    /// limits the start sound, finishTextUpdate ends the gauge, and selectStageNum limits the stage
    /// draw.
    /// </summary>
    private bool playerSetPos, countDownFinish, finishTextUpdate,selectStageNum;
    private bool fadeFlag, matchingTextBool;
    /// <summary>
    /// Last countdown digit or whole second that played a sound, so each sound plays once when the
    /// shown number changes rather than on every frame.
    /// </summary>
    private string countDownTextFlag;

    private PhotonView m_photonView;

    private string playerName_1P, playerName_2P;

    /// <summary>
    /// Player cube objects found by GetPlayerCube; NextRoundSetting resets the PlayerStatus on each
    /// of them.
    /// </summary>
    private List<GameObject> playerCube;

    //本当は外部ファイルに定義したほうがいいけどめんどくさかったのでこっちに
    private int battleOfNum;//現在のバトル回数
    /// <summary>
    /// Last win counts the spectator view has drawn, so Update relights the lamps only when the
    /// shared count changes.
    /// </summary>
    private int win1PNumForGarrely, win2PNumForGarrely;   //ギャラリーの時に1P,2Pの勝利数を管理する
    private int needWinNum;//バトルを終了する勝利数
    /// <summary>
    /// Gaze distance handed in through GetTotalDistsance and shown after the result.
    /// </summary>
    private int totalDistance_int;      //注視距離の管理


    //小数点第一位までの値を出力
    private float round(float f)
    {
        // Takes a fraction from 0 to 1 and returns a percentage truncated, not rounded, to one
        // decimal. For example 0.45678 becomes 456.78, then 456, then 45.6. The int cast drops the
        // fraction toward zero.
        return (int)(f * 1000) / 10.0f;
    }

    // Use this for initialization
    private void Start()
    {
        // NextRoundSetting sends its RPC through this component.
        m_photonView = GetComponent<PhotonView>();

        //変数初期化
        playerCube = new List<GameObject>();
        // Shows the starting round time; a GameTime of 60 is shown as "60.0s".
        GameTimeText.text = VariableScripts.GameTime.ToString(ROUND) + "s";
        playerSetPos = false;
        countDownFinish = false;
        finishTextUpdate = false;
        selectStageNum = false;
        fadeFlag = false;
        matchingTextBool = false;
        fadeTime = 0.0f;

        //結果後の待機時間
        delayTime = 2.0f;
        time = 0;
        battleOfNum = 0;
        win1PNumForGarrely = 0;
        win2PNumForGarrely = 0;
        totalDistance_int = 0;


        //勝利数
        needWinNum = 2;

        playerName_1P = "";
        playerName_2P = "";

        // Captured before GameTimeCount starts reducing GameTime, so the reset methods can restore
        // the full-time text.
        MAXTIME = VariableScripts.GameTime.ToString(ROUND) + "s";

        //時間と割合のテキストを初期化
        colorRatioText_1P.text = Value_1P.ToString(ROUND) + POINTEXPRESSION;
        colorRatioText_2P.text = Value_2P.ToString(ROUND) + POINTEXPRESSION;
        countDownTextFlag = "";

        resultSlider_F = resultSliderObject_1P.GetComponent<Slider>();
        resultSlider_S = resultSliderObject_2P.GetComponent<Slider>();

        //ギャラリーの時は1P,2Pの勝利数を保存しておいて、ゲーム時に反映させられるようにする。
        if(PhotonNetwork.playerName == VariableScripts.PLAYER_ATTRIBUTE_GALLERY)
        {
            int winNum = VariableScripts.WinNum_1P_int;
            switch (winNum)
            {
                case 1: winLump_1P_arr[0].color = Color.yellow;
                    break;
            }

            winNum = VariableScripts.WinNum_2P_int;
            switch (winNum)
            {
                case 1:
                    winLump_2P_arr[0].color = Color.yellow;
                    break;
            }
        }
    }

    // Update is called once per frame
    private void Update()
    {
        //キャンバスサイズで割る
        Value_1P = round(VariableScripts.Value_1P / VariableScripts.MaxPixel);
        Value_2P = round(VariableScripts.Value_2P / VariableScripts.MaxPixel);

        // PlayerSetPosition stays true until CountDown clears it on the first numbered tick.
        // fadeFlag makes sure the fade coroutine starts only once in that time.
        if (VariableScripts.PlayerSetPosition)
        {
            VariableScripts.CountDown_bool = true;
            if (!fadeFlag)
            {
                StartCoroutine("StartFadeOutAnimation");
                fadeFlag = true;
            }
        }

        //座標をゲーム開始前に位置に設定し終えたらカウントダウンを始める
        if (playerSetPos == true && VariableScripts.PlayerSettingEnabled_1P == true && VariableScripts.PlayerSettingEnabled_2P == true)
        {
            // Hides the option canvas that StartFadeOutAnimation may have enabled, because
            // placement is over once the countdown runs.
            optionCanvas.enabled = false;
            CountDown();
        }

        //カウントダウンが終了したらゲームを始める
        if (VariableScripts.GameStart == true)
        {
            GameTimeCount();
        }

        //ゲーム終了
        if (VariableScripts.GameFinish == true && finishTextUpdate == false && VariableScripts.PlayerStatus_1P == false && VariableScripts.PlayerStatus_2P == false)
        {
            GameFinish();
        }
        

        // The Q key triggers the next-round reset and RPC at any moment, without DelayNextRound's
        // round and win limits.
        if (Input.GetKeyDown(KeyCode.Q))
        {
            NextRoundSetting();
        }

        if(PhotonNetwork.playerName == VariableScripts.PLAYER_ATTRIBUTE_GALLERY)
        {
            // The lamp logic runs only when the shared count differs from the last drawn one. As
            // in Start, only a count of 1 lights a lamp, and the new count is stored either way.
            if(win1PNumForGarrely != VariableScripts.WinNum_1P_int)
            {
                int winNum = VariableScripts.WinNum_1P_int;
                switch (winNum)
                {
                    case 1:
                        winLump_1P_arr[0].color = Color.yellow;
                        break;
                }
                win1PNumForGarrely = VariableScripts.WinNum_1P_int;
            }
            if (win2PNumForGarrely != VariableScripts.WinNum_2P_int)
            {
                int winNum = VariableScripts.WinNum_2P_int;
                switch (winNum)
                {
                    case 1:
                        winLump_2P_arr[0].color = Color.yellow;
                        break;
                }
                win2PNumForGarrely = VariableScripts.WinNum_2P_int;
            }
        }
    }

    #region ゲーム開始前
    /// <summary>
    /// Called every frame while the players are placed. VariableScripts.CountDownTime falls by the
    /// frame time, and its value picks one of the bands below. Between 5.5 and 6, and between -0.5
    /// and -0.3, no band matches and nothing changes that frame.
    /// </summary>
    private void CountDown()
    {
        VariableScripts.CountDownTime -= Time.deltaTime;   //カウントダウン時間を減らしていく
        // At 6 seconds or more the round intro is shown. NowRoundNum values 0, 1 and 2 give "Round
        // 1", "Round 2" and "Final Round"; any other value leaves the round text as it was.
        if (VariableScripts.CountDownTime >= 6)
        {
            VariableScripts.ResetStage = true;

            VariableScripts.Retry_1P = false;
            VariableScripts.Retry_2P = false;
            paintTheAreaText.text = "Paint the Area!";
            switch (VariableScripts.NowRoundNum)
            {
                case 0:
                    roundText.text = "Round 1";
                    roundAllTimeText.text = roundText.text;
                    break;
                case 1:
                    roundText.text = "Round 2";
                    roundAllTimeText.text = roundText.text;
                    break;
                case 2:
                    roundText.text = "Final Round";
                    roundAllTimeText.text = roundText.text;
                    break;
            }
            countdownText.rectTransform.localPosition = COUNTDOWNPOS;
        }

        //ゲームが始まるまで
        else if (VariableScripts.CountDownTime > 0.5f && VariableScripts.CountDownTime <= 5.5f)
        {
            // N0 rounds to whole seconds, so a CountDownTime of 4.7 shows "5" and 0.8 shows "1".
            // The block below then runs only when that digit changes, which happens about once per
            // second.
            countdownText.text = VariableScripts.CountDownTime.ToString("N0");   //カウントダウンの数字を表示する
            if (countDownTextFlag != countdownText.text)
            {
                countDownSE.Play();
                VariableScripts.ResetStage = true;

                VariableScripts.ScratchFlag = false;

                VariableScripts.PlayerSetPosition = false;

                countDownTextFlag = countdownText.text;

                // On the last digit ScratchFlag is switched on and the intro texts are cleared.
                // Every earlier digit sets ScratchFlag back to false.
                if (countDownTextFlag == "1")
                {
                    VariableScripts.ScratchFlag = true;

                    paintTheAreaText.text = "";
                    roundText.text = "";
                }
            }
        }

        //スタート表示
        else if (VariableScripts.CountDownTime > -0.5f && VariableScripts.CountDownTime <= 0.5f)
        {
            // This window runs every frame, so GameStart and the status flags are set again on
            // each frame. countDownFinish limits the start sound to a single play.
            countdownText.text = "Start!";
            // GameTimeCount compares countDownTextFlag with the whole remaining seconds during the
            // last three seconds, so the value left here is the first value that check compares
            // against.
            countDownTextFlag = "3";

            if (countDownFinish == false)
            {
                // The finish clip replaces the countdown clip on countDownSE here, and the reset
                // methods put countDownSE_Count back.
                countDownSE.clip = countDownSE_Finish;
                countDownSE.Play();
                countDownFinish = true;
            }

            VariableScripts.PlayerStatus_1P = false;
            VariableScripts.PlayerStatus_2P = false;
            VariableScripts.GameStart = true;//ゲームのスタート
            VariableScripts.CountDown_bool = false;
        }
        else if (VariableScripts.CountDownTime <= -0.3f && VariableScripts.CountDownTime >= -1)
        {
            countdownText.text = "";
        }
        else if (VariableScripts.CountDownTime <= -1.0f)
        {
            playerSetPos = false;
            VariableScripts.PlayerSettingEnabled_1P = false;
            VariableScripts.PlayerSettingEnabled_2P = false;
        }
    }
    #endregion

    #region ゲーム開始後
    /// <summary>
    /// Runs each frame while GameStart is true. It shows the current paint shares and counts the
    /// round time down.
    /// </summary>
    private void GameTimeCount()
    {
        //色の割合を表示
        colorRatioText_1P.text = Value_1P.ToString(ROUND) + POINTEXPRESSION;
        colorRatioText_2P.text = Value_2P.ToString(ROUND) + POINTEXPRESSION;

        VariableScripts.GameTime -= Time.deltaTime;  //ゲーム全体の時間を減らしていく
        if (VariableScripts.GameTime >= 0)
        {
            GameTimeText.text = VariableScripts.GameTime.ToString(ROUND) + "s"; //テキストの更新

            //残り３秒
            if (VariableScripts.GameTime <= 3)
            {
                //ラウンド終了前のSE
                if (countDownTextFlag != ((int)VariableScripts.GameTime).ToString())
                {
                    countDownSE.clip = finishCountDownSE_Count;
                    countDownTextFlag = ((int)VariableScripts.GameTime).ToString();
                    countDownSE.Play();
                }
            }
        }

        // GameTime keeps falling below zero while delayTime runs out, and the shown time stays
        // pinned at "0.0s".
        if (VariableScripts.GameTime <= 0)
        {

            // ScratchFlag is cleared a few lines below, so the finish sound plays only on the
            // first frame at zero.
            if (VariableScripts.ScratchFlag == true)
            {
                countDownSE.clip = finishCountDownSE_Finish;
                countDownSE.Play();
            }
            countdownText.text = "Finish!";
            GameTimeText.text = RESETSCORE + "s";

            delayTime -= Time.deltaTime;
            //ゲーム終了
            VariableScripts.ScratchFlag = false;
            // After 2 seconds at zero, GameFinish is raised and GameStart is dropped, which moves
            // Update from GameTimeCount over to GameFinish.
            if (delayTime <= 0)
            {
                VariableScripts.GameFinish = true;
                VariableScripts.GameStart = false;
            }
        }
    }
    #endregion

    #region ゲーム終了
    //ゲーム終了処理
    private void GameFinish()
    {


        // Called every frame from Update until finishTextUpdate is set. The shares are recomputed
        // here on each call rather than taken from the Update fields.
        VariableScripts.StandByOK_bool_1P = false;
        VariableScripts.StandByOK_bool_2P = false;
        float CopyValue_1P = round(VariableScripts.Value_1P / VariableScripts.MaxPixel);
        float CopyValue_2P = round(VariableScripts.Value_2P / VariableScripts.MaxPixel);
        VariableScripts.MaxPlayerCompleted = false;

        //描く前の色分け割合を表示してたらスライダーを両方活性化
        resultSliderObject_1P.SetActive(true);
        resultSliderObject_2P.SetActive(true);

        //スライダーのマックスと現在値の設定
        float maxLength = CopyValue_1P + CopyValue_2P;
        resultSlider_F.maxValue = maxLength;
        resultSlider_S.maxValue = maxLength;

        //結果表示テキストをなし
        countdownText.text = "";
        // time is still 0 only on the first call of the round, so the gauge sound, the cube lookup
        // and the name labels are set up once.
        if (time == 0)
        {
            GaugeChargeSE.Play();
            GetPlayerCube();
            //下限を超えないように表示するプレイヤー名文字数調整
            ExitGames.Client.Photon.Hashtable playerHash = PhotonNetwork.room.CustomProperties;
            string temp_playerName_1P = (string)playerHash[VariableScripts.KEY_PLAYERNAME_1P];
            string temp_playerName_2P = (string)playerHash[VariableScripts.KEY_PLAYERNAME_2P];

            int name_1P_Length = MAXDISPLAYNAME;
            int name_2P_Length = MAXDISPLAYNAME;

            if (temp_playerName_1P.Length < name_1P_Length) name_1P_Length = temp_playerName_1P.Length;
            if (temp_playerName_2P.Length < name_2P_Length) name_2P_Length = temp_playerName_2P.Length;

            resultMineText_1P.text = "- " + temp_playerName_1P.Substring(0,name_1P_Length) + " -";
            resultMineText_2P.text = "- " + temp_playerName_2P.Substring(0,name_2P_Length) + " -";
        }

        if (finishTextUpdate == false)
        {
            //ゲーム終了時、スライダーの値を時間によって変化させ、目標値まで演出
            time += Time.deltaTime;

            // gage rises from 0 to 1 over 2 seconds. At a time of 1.0, a final share of 45.0 is
            // shown as 22.5%.
            float gage = (time / 2);   //何秒でゲージを貯めるか

            resultSlider_F.value = CopyValue_1P * gage;
            resultSlider_S.value = CopyValue_2P * gage;

            resultcolorRatioText_1P.text = (CopyValue_1P * gage).ToString(ROUND) + POINTEXPRESSION;
            resultcolorRatioText_2P.text = (CopyValue_2P * gage).ToString(ROUND) + POINTEXPRESSION;

            // The last frame can push gage past 1, so the final values are set exactly here.
            // finishTextUpdate then stops further calls and the result coroutine starts once.
            if (gage >= 1)
            {
                resultSlider_F.value = CopyValue_1P;
                resultSlider_S.value = CopyValue_2P;
                resultcolorRatioText_1P.text = CopyValue_1P.ToString(ROUND) + POINTEXPRESSION;
                resultcolorRatioText_2P.text = CopyValue_2P.ToString(ROUND) + POINTEXPRESSION;

                StartCoroutine("RelustTextUpdate");
                finishTextUpdate = true;
            }
        }
    }
    #endregion

    #region リセット
    // 追加
    public void ResetValue()
    {
        // Full reset back to a first round. Unlike NextRoundSetting, it also clears both win
        // counts, the round number and all win lamps, and it neither sends an RPC nor resets the
        // player cubes.
        playerSetPos = false;
        countDownFinish = false;
        finishTextUpdate = false;
        selectStageNum = false;
        fadeFlag = false;

        fadeTime = 0.0f;


        GameTimeText.text = MAXTIME;
        countdownText.text = "";
        totalDistanceText.text = "";
        battleOfNum = 0;
        //結果後の待機時間
        delayTime = 2.0f;
        time = 0;
        // The result text may have been tinted cyan or green, so yellow is restored for the
        // countdown.
        countdownText.color = Color.yellow;
        colorRatioText_1P.text = RESETSCORE + POINTEXPRESSION;
        colorRatioText_2P.text = RESETSCORE + POINTEXPRESSION;
        countDownSE.clip = countDownSE_Count;

        resultSliderObject_1P.SetActive(false);//スライダーゆっくりだして演出したかったけど、このままで
        resultSliderObject_2P.SetActive(false);//↑

        resultcolorRatioText_1P.text = "";
        resultcolorRatioText_2P.text = "";
        resultMineText_1P.text = "";
        resultMineText_2P.text = "";
        paintTheAreaText.text = "";

        textReflection.ReflectionEnabled(false);
        resultEffectManager.CloseResultObject();

        countdownText.rectTransform.localPosition = COUNTDOWNPOS;


        foreach(Image image in winLump_1P_arr)
        {
            image.color = Color.gray;
        }
        foreach (Image image in winLump_2P_arr)
        {
            image.color = Color.gray;
        }
        VariableScripts.WinNum_1P_int = 0;
        VariableScripts.WinNum_2P_int = 0;
        VariableScripts.NowRoundNum = 0;
        VariableScripts.CountDown_bool = false;

        roundAllTimeText.text = "Round 1";
    }
    #endregion
    
    //プレイヤーキューブオブジェクトを検索し、リストに入れる
    public void GetPlayerCube()
    {
        // Collects the root-level objects named "PlayerCube(Clone)" in the active scene. The list
        // is rebuilt only while it holds fewer than 2 entries. Once 2 are stored, flag stays false
        // and the existing list is kept, so later rounds reuse the same objects.
        bool flag = false;
        //現在進行中のシーン情報を取得
        Scene scene;
        scene = SceneManager.GetSceneByBuildIndex(SceneManager.GetActiveScene().buildIndex);

        //sceneのRootにあるGameObjectをすべて取得
        GameObject[] allObj = scene.GetRootGameObjects();
        if (playerCube.Count < 2)
        {
            playerCube = new List<GameObject>();
            flag = true;
        }

        foreach (GameObject obj in allObj)
        {
            if (obj.name == "PlayerCube(Clone)")
            {
                if(flag == true)
                    playerCube.Add(obj);
            }
        }
    }

    //注視距離の合計をもらい、画面に表示
    public void GetTotalDistsance(int distance)
    {
        // Only stores the value. RelustTextUpdate and DisplayTotalDistanceText show it after the
        // result.
        totalDistance_int = distance;
    }

    //対戦相手が切断したらリセットして選択画面に戻る
    #region Photon通信用関数
    private void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        // Only a joining player whose NickName equals the player attribute clears the result
        // screen. Win counts, lamps and all round flags except finishTextUpdate are left as they
        // were.
        if (player.NickName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER)
        {
            GameTimeText.text = VariableScripts.GameTime.ToString(ROUND) + "s";
            countdownText.text = "";

            //結果後の待機時間
            delayTime = 2.0f;
            time = 0;
            countdownText.color = Color.yellow;
            finishTextUpdate = false;

            titleBtn.SetActive(false);
            retryBtn.SetActive(false);
            exitBtn.SetActive(false);
            //結果テキスト初期化
            resultSliderObject_1P.SetActive(false);//スライダーゆっくりだして演出したかったけど、このままで
            resultSliderObject_2P.SetActive(false);//↑
            resultcolorRatioText_1P.text = "";
            resultcolorRatioText_2P.text = "";
            resultMineText_1P.text = "";
            resultMineText_2P.text = "";
            textReflection.ReflectionEnabled(false);
            resultEffectManager.CloseResultObject();
        }
    }

    //相手が切断したときに選択画面に戻す
    private void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        // When a player leaves, the round flags and the UI go back to the first-round look. Unlike
        // ResetValue, the VariableScripts win counts and round number are left untouched.
        if (player.NickName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER)
        {
            playerSetPos = false;
            countDownFinish = false;
            finishTextUpdate = false;
            optionCanvas.enabled = false;
            selectStageNum = false;
            matchingTextBool = false;
            fadeFlag = false;
            fadeTime = 0.0f;
            countdownText.text = "";
            matchingText.text = "";
            totalDistanceText.text = "";
            battleOfNum = 0;
            //結果後の待機時間
            delayTime = 2.0f;
            time = 0;
            
            titleBtn.SetActive(false);
            retryBtn.SetActive(false);
            exitBtn.SetActive(false);
            //結果テキスト初期化
            resultSliderObject_1P.SetActive(false);//スライダーゆっくりだして演出したかったけど、このままで
            resultSliderObject_2P.SetActive(false);//↑
            resultcolorRatioText_1P.text = "";
            resultcolorRatioText_2P.text = "";
            resultMineText_1P.text = "";
            resultMineText_2P.text = "";

            // Shows GameTime as it currently stands rather than MAXTIME.
            GameTimeText.text = VariableScripts.GameTime.ToString(ROUND) + "s";
            colorRatioText_1P.text = RESETSCORE + POINTEXPRESSION;
            colorRatioText_2P.text = RESETSCORE + POINTEXPRESSION;
            countDownSE.clip = countDownSE_Count;
            paintTheAreaText.text = "";
            roundText.text = "";
            roundAllTimeText.text = "Round 1";

            countdownText.rectTransform.localPosition = COUNTDOWNPOS;

            //勝利演出のリセット
            textReflection.ReflectionEnabled(false);
            resultEffectManager.CloseResultObject();

            foreach (Image image in winLump_1P_arr)
            {
                image.color = Color.gray;
            }
            foreach (Image image in winLump_2P_arr)
            {
                image.color = Color.gray;
            }
        }
    }
    #endregion

    //ゲーム終了後のフェードアウト中に呼ばれるResetValue
    //結果に影響が出ないパターン
    #region リセット(Fix)
    //結果の後Photonマネージャーからインスタンス化されたプレイヤーが消える前に
    //ここでリセットをかけてしまうが、TimeManagerスクリプトが所有してる変数には影響がないようにしていく
    private void NextRoundSetting()
    {
        // The round number is copied from battleOfNum, the count of decisive rounds so far. After
        // two decisive rounds NowRoundNum is 2, so the next intro reads "Final Round".
        VariableScripts.NowRoundNum = battleOfNum;
        VariableScripts.ScratchFlag = true;

        fadeFlag = false;
        playerSetPos = false;
        countDownFinish = false;
        finishTextUpdate = false;
        selectStageNum = false;

        fadeTime = 0.0f;

        countdownText.text = "";
        matchingText.text = "";
        totalDistanceText.text = "";
        countdownText.color = Color.yellow;

        //結果後の待機時間
        delayTime = 2.0f;
        time = 0;

        //結果テキスト初期化
        resultSliderObject_1P.SetActive(false);//スライダーゆっくりだして演出したかったけど、このままで
        resultSliderObject_2P.SetActive(false);//↑
        resultcolorRatioText_1P.text = "";
        resultcolorRatioText_2P.text = "";
        resultMineText_1P.text = "";
        resultMineText_2P.text = "";

        GameTimeText.text = MAXTIME;
        sliderManager.ResetSlider();
        colorRatioText_1P.text = RESETSCORE + POINTEXPRESSION;
        colorRatioText_2P.text = RESETSCORE + POINTEXPRESSION;
        countDownSE.clip = countDownSE_Count;
        paintTheAreaText.text = "";

        countdownText.rectTransform.localPosition = COUNTDOWNPOS;

        textReflection.ReflectionEnabled(false);
        resultEffectManager.CloseResultObject();

        // The NextRound RPC goes to all clients, including this one.
        m_photonView.RPC("NextRound",PhotonTargets.All);

        // Resets each cube collected by GetPlayerCube. If the list was never filled it is the
        // empty list made in Start, and the loop does nothing.
        for(int i= 0;i< playerCube.Count; i++)
        {
            playerCube[i].GetComponent<PlayerStatus>().ResetValue();
        }
    }
    #endregion

    #region コルーチン
    /// <summary>
    /// Started once per round from Update. After 1 s it starts a 1 s fade-in. One second later it
    /// clears the matching text, allows placement and picks the stage. It then reactivates the fade
    /// object and fades out over 1 s.
    /// </summary>
    private IEnumerator StartFadeOutAnimation()
    {
        if (matchingTextBool == false)
        {
            matchingTextBool = true;
        }

        yield return new WaitForSeconds(1.0f);

        fade.FadeIn(1.0f);
        yield return new WaitForSeconds(1.0f);

        //停滞時間終了
        matchingText.text = "";


        //自分がプレイヤーの時だけ色をチェンジできるキャンバスをenabledにする
        if (PhotonNetwork.playerName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER && battleOfNum == 0)
        {
            optionCanvas.enabled = true;
        }


        playerSetPos = true;
        // selectStageNum stops the master client from drawing a second stage index in the same
        // round. Random.Range with int arguments excludes the upper bound.
        if (PhotonNetwork.isMasterClient && selectStageNum == false)
        {
            VariableScripts.StageNum = UnityEngine.Random.Range(0, stageNum);
            selectStageNum = true;
        }

        //カーテン演出
        fade.gameObject.SetActive(false);
        fade.gameObject.SetActive(true);

        fade.FadeOut(1.0f);
        yield return new WaitForSeconds(1.0f);
    }
    private IEnumerator StartFadeInAnimation()
    {
        yield return null;
    }


    //結果演出
    private IEnumerator RelustTextUpdate()
    {
        // Uses the same rounding as GameFinish, so the winner matches the bars. Win counts are
        // read before any increment and serve as lamp indexes: a side with 0 wins lights lamp 0,
        // and a side with 1 win lights lamp 1.
        float CopyValue_1P = round(VariableScripts.Value_1P / VariableScripts.MaxPixel);
        float CopyValue_2P = round(VariableScripts.Value_2P / VariableScripts.MaxPixel);

        int winNum_1P = VariableScripts.WinNum_1P_int;
        int winNum_2P = VariableScripts.WinNum_2P_int;

        // A draw does not advance the round number or battleOfNum, so that round is played again
        // under the same number.
        if (CopyValue_1P != CopyValue_2P)
        {
            VariableScripts.NowRoundNum++;
            battleOfNum++;
             
        } 

        countdownText.text = "";

        yield return new WaitForSeconds(1.0f);
        // After 1 s the message moves up to the result position.
        countdownText.rectTransform.localPosition = RESULTPOS;
        if (PhotonNetwork.playerName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER)
        {
            // The master client is treated as 1P and is the only client here that increments the
            // VariableScripts win counts. The other player only shows the lamps, sounds and
            // effects.
            if (PhotonNetwork.isMasterClient == true)
            {
                if (CopyValue_1P > CopyValue_2P)//1Pの勝利
                {
                    countdownText.text = "YOU WIN!";
                    textReflection.ReflectionEnabled(true);
                    
                    countDownSE.clip = winSE;
                    countDownSE.Play();
                    winLump_1P_arr[winNum_1P].color = Color.yellow;
                    winLumpParticle_1P_arr[winNum_1P].Play();
                    VariableScripts.WinNum_1P_int++;

                    resultEffectManager.ShowResultObject("win");
                }
                else if (CopyValue_1P < CopyValue_2P)//1Pの敗北
                {
                    countdownText.text = "<color=#00a1e9>YOU LOSE...</color>";
                    countdownText.color = Color.cyan;
                    
                    countDownSE.clip = loseSE;
                    winLump_2P_arr[winNum_2P].color = Color.yellow;
                    winLumpParticle_2P_arr[winNum_2P].Play();
                    VariableScripts.WinNum_2P_int++;

                    countDownSE.Play();
                    resultEffectManager.ShowResultObject("lose");
                }
                else//引き分け
                {
                    countdownText.text = "<color=#00FF00>Draw.</color>";
                    countdownText.color = Color.green;
                    //黄色は勝ち演出に使用しているため使わないでください
                    
                    countDownSE.clip = drawSE;
                    countDownSE.Play();
                    
                    resultEffectManager.ShowResultObject("draw");
                }
            }
            else if (PhotonNetwork.isMasterClient == false)
            {
                // On the non-master player's client the sides are mirrored, so 1P being ahead
                // counts as this player's loss.
                if (CopyValue_1P > CopyValue_2P)//2Pの敗北
                {
                    countdownText.text = "<color=#00a1e9>YOU LOSE...</color>";
                    countdownText.color = Color.cyan;

                    countDownSE.clip = loseSE;
                    winLump_1P_arr[winNum_1P].color = Color.yellow;
                    winLumpParticle_1P_arr[winNum_1P].Play();
                    countDownSE.Play();
                    resultEffectManager.ShowResultObject("lose");
                }
                else if (CopyValue_1P < CopyValue_2P)//2Pの勝利
                {
                    countdownText.text = "YOU WIN!";
                    textReflection.ReflectionEnabled(true);
                    
                    countDownSE.clip = winSE;
                    winLump_2P_arr[winNum_2P].color = Color.yellow;
                    winLumpParticle_2P_arr[winNum_2P].Play();
                    countDownSE.Play();
                    resultEffectManager.ShowResultObject("win");
                }
                else//引き分け
                {
                    countdownText.text = "<color=#00FF00>Draw.</color>";
                    countdownText.color = Color.green;
                    //黄色は勝ち演出に使用しているため使わないでください

                    countDownSE.clip = drawSE;
                    countDownSE.Play();
                    resultEffectManager.ShowResultObject("draw");
                }
            }
            // StartCoroutine runs the coroutine up to its first yield before returning. The "Gaze
            // Distance" text it sets is therefore replaced by the next line, while the alpha fade
            // continues on the new text.
            StartCoroutine(DisplayTotalDistanceText());
            totalDistanceText.text = "Total Distance\n" + totalDistance_int.ToString() + "[px]";
        }
        else if (PhotonNetwork.playerName == VariableScripts.PLAYER_ATTRIBUTE_GALLERY)
        {
            //********************以下プレイヤー名対応*************************
            ExitGames.Client.Photon.Hashtable playerHash = PhotonNetwork.room.CustomProperties;
            // Spectators see the leader's name, cut to at most 10 characters, in a yellow win
            // message, or a green draw message.
            string temp_playerName_1P = (string)playerHash[VariableScripts.KEY_PLAYERNAME_1P];
            string temp_playerName_2P = (string)playerHash[VariableScripts.KEY_PLAYERNAME_2P];

            //下限を超えないようにプレイヤー名文字数調整
            int name_1P_Length = MAXDISPLAYNAME;
            int name_2P_Length = MAXDISPLAYNAME;

            if (temp_playerName_1P.Length < name_1P_Length) name_1P_Length = temp_playerName_1P.Length;
            if (temp_playerName_2P.Length < name_2P_Length) name_2P_Length = temp_playerName_2P.Length;

            if (CopyValue_1P > CopyValue_2P)//1Pの勝利
            {
                string colorText = "<color=#FFFF00>";

                countdownText.text = colorText  + temp_playerName_1P.Substring(0,name_1P_Length) + " WIN!</color>";
                textReflection.ReflectionEnabled(true);
                winLump_1P_arr[winNum_1P].color = Color.yellow;
                winLumpParticle_1P_arr[winNum_1P].Play();
                countDownSE.clip = winSE;
                countDownSE.Play();
            }
            else if (CopyValue_1P < CopyValue_2P)//2Pの勝利
            {
                string colorText = "<color=#FFFF00>";

                countdownText.text = colorText + temp_playerName_2P.Substring(0,name_2P_Length) + " WIN!</color>";
                textReflection.ReflectionEnabled(true);
                winLump_2P_arr[winNum_2P].color = Color.yellow;
                winLumpParticle_2P_arr[winNum_2P].Play();
                countDownSE.clip = winSE;
                countDownSE.Play();
            }
            else//引き分け
            {
                countdownText.text = "<color=#00FF00>Draw.</color>";
                countdownText.color = Color.green;
                //黄色は勝ち演出に使用しているため使わないでください

                countDownSE.clip = drawSE;
                countDownSE.Play();
            }
        }
        
        // Started in every role, so each client decides for itself whether to go on to the next
        // round.
        StartCoroutine(DelayNextRound());
    }

    //結果後の待機時間
    private IEnumerator DelayNextRound()
    {
        // After 5 s, another round starts only while fewer than 3 decisive rounds have been played
        // and neither side has 2 wins. If 1P wins the first two rounds, WinNum_1P_int reaches 2
        // and the match ends. A 1-1 split after two rounds goes on to a third.
        yield return new WaitForSeconds(5.0f);
        if (battleOfNum < MAXBATTLE && VariableScripts.WinNum_1P_int != needWinNum && VariableScripts.WinNum_2P_int != needWinNum)
        {
            NextRoundSetting();
        }
        else if (PhotonNetwork.playerName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER)//最後のバトル終了後、プレイヤーがボタン選択をできるようにactiveにする
        {
            titleBtn.SetActive(true);
            retryBtn.SetActive(true);
            exitBtn.SetActive(true);
        }
    }

    //総注視距離の演出
    private IEnumerator DisplayTotalDistanceText()
    {
        // The RGB values stay fixed while alpha rises by 25 every 0.1 s: 0, 25 and so on up to
        // 250, then 255 after clamping. The text reaches full alpha after 11 steps, about 1.1 s.
        Color color = new Color(10.0f,10.0f,10.0f,0.0f);
        totalDistanceText.color = color;
        totalDistanceText.text = "Gaze Distance\n" + totalDistance_int.ToString() + "[px]";

        float color_a = 0.0f;

        while(true)
        {
            color_a += 25.0f;
            color_a = Mathf.Clamp(color_a, 0.0f, 255.0f);

            totalDistanceText.color = new Color(10.0f, 10.0f, 10.0f, color_a / 255.0f);

            yield return new WaitForSeconds(0.1f);
            // The loop ends only on the clamped value 255, which the clamp reaches after 11 steps.
            if (color_a == 255.0f) break;
        }

    }
    #endregion
}
