/*
 * Shows a word panel that can be picked either by a click or by keeping the pointer over it. The
 * pointer callbacks set mouseOver; Update counts hover time, shrinks gazeCircle once
 * WORDPANEL_STARTTIME is reached and calls Clicked at WORDPANEL_MAXTIME. Clicked appends the front
 * word to PlayerNameManager.NameList, plays a shared sound and starts Delay, which blocks both the
 * timer and further clicks for one second. ConvertWord swaps the front and back words on demand.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class WordPanelController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public string thisFirstWord;      //ランダム配置された課題テーマ文字列
    public string thisSecondWord;     //予約済みの結果用テーマ文字列
    [SerializeField] Image gazeCircle;              //凝視演出用マテリアル
    [SerializeField] TMP_Text firstWordText;        //表のテーマ文字列Text変数
    [SerializeField] TMP_Text secondWordText;       //裏のテーマ文字列Text変数

    private bool mouseOver;         //カーソルか位置しているか否か
    private bool delayFlag;         //遅延用フラグ
    private float circleScale;      //円サイズの基準値
    private float time;             //時間
    private float gazeDelayTime;    //凝視演出の遅延時間
    private Vector3 gazeCircleScale;    //円マテリアルの初期スケール値

    private AudioSource selectSE;   //音声
    void Start()
    {
        time = 0;   //時間初期化
        gazeDelayTime = 0.1f;   //凝視演出の遅延時間設定

        circleScale = 0;   //円マテリアルの初期スケール値設定
        delayFlag = false;  //遅延フラグ
        mouseOver = false;  //カーソル位置フラグ

        // The inspector scale is kept so the circle can shrink relative to it and be restored on
        // pointer exit.
        gazeCircleScale = gazeCircle.transform.localScale;  //円マテリアルの初期スケール値設定

        firstWordText.text = thisFirstWord;     //指定ワード初期化
        secondWordText.text = thisSecondWord;   //指定ワード初期化

        //オブジェクトの取得
        selectSE = GameObject.Find("SoundObjects/SEObject").GetComponent<AudioSource>();    //音声クラスコンポ―ネントの取得
    }

    // Update is called once per frame
    void Update()
    {
        //選択中か確認
        if (mouseOver && !delayFlag)
        {
            //時間加算
            time += Time.deltaTime;

            //凝視演出      
            if (time >= VariableScripts.WORDPANEL_STARTTIME)
            {
                if (!gazeCircle.enabled)
                    gazeCircle.enabled = true;

                // The circle shrinks by its initial width for each second past the start time; an
                // initial scale of 1.0 at 0.3 s past the start gives 0.7.
                circleScale = gazeCircleScale.x - ((time - VariableScripts.WORDPANEL_STARTTIME) * gazeCircleScale.x);
                gazeCircle.transform.localScale = new Vector3(circleScale, circleScale);

                // Reaching the maximum time selects the panel; Delay then zeroes time, so
                // continued hovering selects it again after the one-second block plus another full
                // hover period.
                if (time >= VariableScripts.WORDPANEL_MAXTIME)
                {
                    Clicked();
                }

            }
        }
    }

    //自身がクリックされた事を処理
    public void Clicked()
    {
        // Ignored while Delay's one-second block is active, whether the call comes from a click or
        // from the hover timer.
        if (!delayFlag)
        {
            PlayerNameManager.NameList.Add(thisFirstWord);
            selectSE.Play();
            StartCoroutine("Delay");
        }
    }
    /// <summary>
    /// Swaps the front and back words and refreshes both labels; calling it twice restores the
    /// original order.
    /// </summary>
    public void ConvertWord()   //文字列の入れ替え処理
    {
        string temp_Str = thisFirstWord;
        thisFirstWord = thisSecondWord;
        thisSecondWord = temp_Str;

        firstWordText.text = thisFirstWord;
        secondWordText.text = thisSecondWord;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        //カーソルが自身に重なっていることを確認
        mouseOver = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        //カーソルが離れた
        mouseOver = false;
        // Leaving resets the circle and the hover time, so gaze progress does not carry over
        // between hovers.
        gazeCircle.transform.localScale = gazeCircleScale;  //マテリアルサイズ初期化
        gazeCircle.enabled = false; //マテリアルを非表示に

        if (gazeCircle.enabled)
        {
            gazeCircle.enabled = false;
        }

        time = 0;       //時間初期化
    }
    private IEnumerator Delay()       //遅延処理
    {
        // Zeroing time here restarts the hover count after the block, even if the pointer never
        // left.
        time = 0;       //時間初期化
        delayFlag = true;  //用遅延処理
        yield return new WaitForSeconds(1f);	//数秒待つ
        delayFlag = false;	//フラグを下ろす
    }

}
