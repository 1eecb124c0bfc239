using UnityEngine;

/// <summary>
/// 設定画面に何も触れていない時、一定時間後に進行を始めるスクリプト
/// </summary>
public class OptionSettingTime : MonoBehaviour
{
    [SerializeField]
    private Canvas optionCanvas;        // 現在のシーンのオプション画面
    [SerializeField]
    private GameObject optionObj;       // OptionCanvasの中にあるオプション
    [SerializeField]
    private UnityEngine.UI.Button OKBtn;

    /// <summary>
    /// The timer fires at 0.5, so the count from 30.5 down to 0.5 gives exactly 30 seconds.
    /// </summary>
    private const float COUNTTIME = 30.5f;     // 30.5秒間触れていないとOK押下
    private float time;                               // タイマー
    private TMPro.TMP_Text optionTimeText;         // オプションの時間を知らせるテキスト

    // Start is called before the first frame update
    void Start()
    {
        time = COUNTTIME;
        // Requires a TMP_Text on the same object.
        optionTimeText = GetComponent<TMPro.TMP_Text>();
        optionTimeText.text = time.ToString("N0");
    }

    // Update is called once per frame
    void Update()
    {
        // Counts down only while both the canvas and the option panel are shown. Otherwise the
        // time holds.
        if(optionCanvas.enabled && optionObj.activeSelf)
        {
            time -= Time.deltaTime;
            optionTimeText.text = time.ToString("N0");
            if (time <= 0.5f)
            {
                // Invokes the OK button as if it were clicked, then restarts the countdown.
                OKBtn.onClick.Invoke();     // OKボタンが押されたことにする。
                time = COUNTTIME;
                optionTimeText.text = time.ToString("N0");
            }
        }
    }

    /// <summary>
    /// タイマーの初期化
    /// </summary>
    public void ResetTime()
    {
        time = COUNTTIME;
        optionTimeText.text = time.ToString("N0");
    }

    /// <summary>
    /// 誰かが抜けたのを確かめた時の時間制限初期化処理
    /// </summary>
    /// <param name="player"></param>
    void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        //出て行ったプレイヤーがplayer1だった場合
        if (player.NickName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER)
        {
            // A player leaving restarts the full countdown.
            ResetTime();
        }
    }

}
