/*
 * Runs a solo match against the CPU one frame at a time, driven by static flags in VariableScripts
 * that this class both reads and writes. Once the players are ready it moves the cubes back to
 * their start positions and shows the option canvas. When both settings are confirmed it runs the
 * countdown, then counts GameTime down while showing each side's painted percentage. It then fills
 * the result gauges and shows the outcome and the buttons. ResetValue restores the private phase
 * fields and UI for a retry, but CountDownTime and GameTime are only decremented here, never
 * reset.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// 一人プレイ(CPU戦)の進行時間管理
/// 設定画面 → カウントダウン → 60秒のゲーム → 結果
/// </summary>
public class Solo_TimeManager : MonoBehaviour
{
    /// <summary>
    /// Where the countdown text sits during play; ResultTextUpdate moves it to RESULTPOS, and
    /// ResetValue or the first countdown window puts it back.
    /// </summary>
    private Vector3 COUNTDOWNPOS = new Vector3(0.0f, -30, 0);
    private Vector3 RESULTPOS = new Vector3(0.0f, 70.0f, 0);

    /// <summary>
    /// Format with one decimal place and group separators, so 60 shows as "60.0".
    /// </summary>
    private const string ROUND = "N1";
    private const string RESETSCORE = "0.0";
    private const string POINTEXPRESSION = "%";
    private const int MAXDISPLAYNAME = 10;  //プレイヤー名表示の最大文字数

    [SerializeField]
    private TMP_Text countdownText, GameTimeText, paintTheAreaText;
    [SerializeField]
    private TMP_Text colorRatioText_1P, colorRatioText_2P;
    [SerializeField]
    private TMP_Text resultcolorRatioText_1P, resultcolorRatioText_2P, resultMineText_1P, resultMineText_2P;
    [SerializeField]
    private GameObject titleBtn, exitBtn, retryBtn;
    [SerializeField]
    private GameObject resultSliderObject_1P, resultSliderObject_2P;
    [SerializeField]
    private Canvas optionCanvas;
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
    private ResultEffectManager resultEffectManager;

    private Slider resultSlider_F, resultSlider_S;
    private float delayTime;
    /// <summary>
    /// Seconds since the result gauges began to fill; a value of 0 marks the first GameFinish
    /// frame.
    /// </summary>
    private float time;
    /// <summary>
    /// playerSetPos stays true from showing the option canvas until the countdown passes -1.
    /// countDownFinish makes the Start sound play once. finishTextUpdate stops Update from calling
    /// GameFinish again once the gauges are full.
    /// </summary>
    private bool playerSetPos, countDownFinish, finishTextUpdate;
    /// <summary>
    /// The last second announced, so a tick plays only when the shown digit changes; both the start
    /// countdown and the final three seconds use it.
    /// </summary>
    private string countDownTextFlag;
    private string MAXTIME;

    //小数点第一位までの割合(%)
    private float round(float f)
    {
        // Turns a 0..1 ratio into a percentage by truncating, not rounding: 0.12345 becomes 123,
        // which gives 12.3.
        return (int)(f * 1000) / 10.0f;
    }

    //CPUとの勝敗("win" "lose" "draw")
    public static string JudgeResult(float value_1P, float value_2P)
    {
        // The comparisons are strict, so equal values give "draw", and so does NaN, because both
        // tests are false for it.
        if (value_1P > value_2P)
        {
            return "win";
        }
        if (value_1P < value_2P)
        {
            return "lose";
        }
        return "draw";
    }

    private void Start()
    {
        resultSlider_F = resultSliderObject_1P.GetComponent<Slider>();
        resultSlider_S = resultSliderObject_2P.GetComponent<Slider>();
        // Taken from GameTime as it stands at Start; ResetValue shows this same label on every
        // retry.
        MAXTIME = VariableScripts.GameTime.ToString(ROUND) + "s";
        countDownSE.clip = countDownSE_Count;
        ResetValue();
    }

    private void Update()
    {
        //二人とも準備OKになったら設定画面を出す
        if (VariableScripts.MaxPlayerCompleted && !VariableScripts.GameStart && !VariableScripts.GameFinish && !playerSetPos)
        {
            foreach (Solo_PlayerStatus status in FindObjectsOfType<Solo_PlayerStatus>())
            {
                status.ResetValue();
            }
            VariableScripts.CountDown_bool = true;
            optionCanvas.enabled = true;
            playerSetPos = true;
        }

        //設定OKでカウントダウン
        if (playerSetPos && VariableScripts.PlayerSettingEnabled_1P && VariableScripts.PlayerSettingEnabled_2P)
        {
            // This runs every frame while both settings flags hold; CountDown clears them, and
            // playerSetPos too, once CountDownTime reaches -1.
            optionCanvas.enabled = false;
            CountDown();
        }

        if (VariableScripts.GameStart)
        {
            GameTimeCount();
        }

        // The result screen waits until both PlayerStatus flags are false, then repeats each frame
        // until finishTextUpdate is set.
        if (VariableScripts.GameFinish && !finishTextUpdate && !VariableScripts.PlayerStatus_1P && !VariableScripts.PlayerStatus_2P)
        {
            GameFinish();
        }
    }

    private void CountDown()
    {
        // The windows are checked in order: 6 and above is setup; (0.5, 5.5] shows digits; (-0.5,
        // 0.5] shows Start; the next branch in practice covers only [-1, -0.5]; -1 and below ends
        // the countdown. Nothing happens between 5.5 and 6.
        VariableScripts.CountDownTime -= Time.deltaTime;
        if (VariableScripts.CountDownTime >= 6)
        {
            VariableScripts.ResetStage = true;
            VariableScripts.Retry_1P = false;
            VariableScripts.Retry_2P = false;
            paintTheAreaText.text = "Paint the Area!";
            countdownText.rectTransform.localPosition = COUNTDOWNPOS;
        }
        else if (VariableScripts.CountDownTime > 0.5f && VariableScripts.CountDownTime <= 5.5f)
        {
            // N0 gives whole numbers, so 4.7 shows as "5" and 1.2 as "1", about one digit per
            // second from 5 down to 1.
            countdownText.text = VariableScripts.CountDownTime.ToString("N0");
            if (countDownTextFlag != countdownText.text)
            {
                countDownSE.Play();
                VariableScripts.ResetStage = true;
                VariableScripts.ScratchFlag = false;
                countDownTextFlag = countdownText.text;

                // ScratchFlag was just cleared above, so it is true only from "1" onward.
                if (countDownTextFlag == "1")
                {
                    VariableScripts.ScratchFlag = true;
                    paintTheAreaText.text = "";
                }
            }
        }
        else if (VariableScripts.CountDownTime > -0.5f && VariableScripts.CountDownTime <= 0.5f)
        {
            countdownText.text = "Start!";
            countDownTextFlag = "3";

            if (!countDownFinish)
            {
                countDownSE.clip = countDownSE_Finish;
                countDownSE.Play();
                countDownFinish = true;
            }

            // These lines run every frame of the Start window, so GameTimeCount begins while the
            // countdown is still finishing its last windows.
            VariableScripts.PlayerStatus_1P = false;
            VariableScripts.PlayerStatus_2P = false;
            VariableScripts.GameStart = true;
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

    private void GameTimeCount()
    {
        //塗った割合を表示
        colorRatioText_1P.text = round(VariableScripts.Value_1P / VariableScripts.MaxPixel).ToString(ROUND) + POINTEXPRESSION;
        colorRatioText_2P.text = round(VariableScripts.Value_2P / VariableScripts.MaxPixel).ToString(ROUND) + POINTEXPRESSION;

        VariableScripts.GameTime -= Time.deltaTime;
        if (VariableScripts.GameTime >= 0)
        {
            GameTimeText.text = VariableScripts.GameTime.ToString(ROUND) + "s";

            //残り３秒
            if (VariableScripts.GameTime <= 3 && countDownTextFlag != ((int)VariableScripts.GameTime).ToString())
            {
                countDownSE.clip = finishCountDownSE_Count;
                countDownTextFlag = ((int)VariableScripts.GameTime).ToString();
                countDownSE.Play();
            }
        }

        if (VariableScripts.GameTime <= 0)
        {
            // ScratchFlag is cleared below, so the finish sound plays only on the first frame at
            // or below zero.
            if (VariableScripts.ScratchFlag)
            {
                countDownSE.clip = finishCountDownSE_Finish;
                countDownSE.Play();
            }
            countdownText.text = "Finish!";
            GameTimeText.text = RESETSCORE + "s";

            // delayTime starts at 2 in ResetValue, so "Finish!" stays for two seconds before
            // GameFinish takes over.
            delayTime -= Time.deltaTime;
            VariableScripts.ScratchFlag = false;
            if (delayTime <= 0)
            {
                VariableScripts.GameFinish = true;
                VariableScripts.GameStart = false;
            }
        }
    }

    //結果のゲージ演出
    private void GameFinish()
    {
        VariableScripts.StandByOK_bool_1P = false;
        VariableScripts.StandByOK_bool_2P = false;
        VariableScripts.MaxPlayerCompleted = false;
        // Truncated with the same round as during play, so the result matches the last in-game
        // percentages.
        float CopyValue_1P = round(VariableScripts.Value_1P / VariableScripts.MaxPixel);
        float CopyValue_2P = round(VariableScripts.Value_2P / VariableScripts.MaxPixel);

        resultSliderObject_1P.SetActive(true);
        resultSliderObject_2P.SetActive(true);
        // Both sliders share the sum as their maximum: with 30.0 and 20.0 the maximum is 50, and
        // 1P ends at 30/50 of its bar.
        resultSlider_F.maxValue = CopyValue_1P + CopyValue_2P;
        resultSlider_S.maxValue = CopyValue_1P + CopyValue_2P;

        countdownText.text = "";
        // time grows right after this, so this block runs only on the first gauge frame.
        if (time == 0)
        {
            GaugeChargeSE.Play();
            string myName = VariableScripts.MyName;
            int nameLength = MAXDISPLAYNAME;
            // Names longer than MAXDISPLAYNAME are cut: a 14-character name shows its first 10.
            if (myName.Length < nameLength) nameLength = myName.Length;
            resultMineText_1P.text = "- " + myName.Substring(0, nameLength) + " -";
            resultMineText_2P.text = "- CPU -";
        }

        //2秒でゲージを貯める
        time += Time.deltaTime;
        // The fill goes from 0 to 1 over two seconds: at time 1.0 it is 0.5, so a 30.0 score reads
        // 15.0%.
        float gage = time / 2;
        if (gage >= 1)
        {
            gage = 1;
            // Started once, because finishTextUpdate set below keeps Update from calling
            // GameFinish again.
            StartCoroutine(ResultTextUpdate(CopyValue_1P, CopyValue_2P));
            finishTextUpdate = true;
        }
        resultSlider_F.value = CopyValue_1P * gage;
        resultSlider_S.value = CopyValue_2P * gage;
        resultcolorRatioText_1P.text = (CopyValue_1P * gage).ToString(ROUND) + POINTEXPRESSION;
        resultcolorRatioText_2P.text = (CopyValue_2P * gage).ToString(ROUND) + POINTEXPRESSION;
    }

    //結果表示とボタン表示
    private IEnumerator ResultTextUpdate(float value_1P, float value_2P)
    {
        // A one-second pause after the gauges are full, before the verdict appears.
        yield return new WaitForSeconds(1.0f);
        countdownText.rectTransform.localPosition = RESULTPOS;

        // The truncated percentages are compared, so scores that differ only past the first
        // decimal count as a draw.
        string result = JudgeResult(value_1P, value_2P);
        switch (result)
        {
            case "win":
                countdownText.text = "YOU WIN!";
                textReflection.ReflectionEnabled(true);
                countDownSE.clip = winSE;
                break;
            case "lose":
                countdownText.text = "<color=#00a1e9>YOU LOSE...</color>";
                countdownText.color = Color.cyan;
                countDownSE.clip = loseSE;
                break;
            default:
                countdownText.text = "<color=#00FF00>Draw.</color>";
                countdownText.color = Color.green;
                countDownSE.clip = drawSE;
                break;
        }
        countDownSE.Play();
        resultEffectManager.ShowResultObject(result);

        titleBtn.SetActive(true);
        retryBtn.SetActive(true);
        exitBtn.SetActive(true);
    }

    //リトライ用の初期化
    public void ResetValue()
    {
        // Called from Start and public for retries. It restores only this class's fields and UI,
        // not the VariableScripts counters.
        playerSetPos = false;
        countDownFinish = false;
        finishTextUpdate = false;
        countDownTextFlag = "";
        delayTime = 2.0f;
        time = 0;

        GameTimeText.text = MAXTIME;
        countdownText.text = "";
        // The lose and draw branches change the text colour, so it goes back to yellow here.
        countdownText.color = Color.yellow;
        countdownText.rectTransform.localPosition = COUNTDOWNPOS;
        paintTheAreaText.text = "";
        colorRatioText_1P.text = RESETSCORE + POINTEXPRESSION;
        colorRatioText_2P.text = RESETSCORE + POINTEXPRESSION;
        countDownSE.clip = countDownSE_Count;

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
