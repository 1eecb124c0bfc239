/*
 * Enter key of the on-screen keyboard, pressed by a click or by gazing at it. While the pointer
 * stays over it, Update counts time. After WORDPANEL_STARTTIME a gaze circle appears and shrinks,
 * and at WORDPANEL_MAXTIME Clicked fires. Clicked joins PlayerNameManager.NameList into a name and
 * saves it, then updates the name text and VariableScripts.MyName. It then hides the keyboard
 * panel and presses the audio canvas's back button. Start looks up the sound, panel and text by
 * hierarchy path, replacing any serialized values.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EnterPanelController : MonoBehaviour, IPointerEnterHandler,IPointerExitHandler
{
    [SerializeField]
    Image gazeCircle;
    [SerializeField]
    TMP_Text nameText;
    [SerializeField]
	GameObject keyBoardPanel;
    public string key;

	const string NAMEKEY = "PlayerName";

    bool mouseOver,delayFlag;
    float circleScale;
    float time;
    Vector3 gazeCircleScale;

    AudioSource selectSE;
    // Start is called before the first frame update
    void Start()
    {
        time = 0f;
        circleScale = 0f;
        delayFlag = false;
        mouseOver = false;
        gazeCircleScale = gazeCircle.transform.localScale;
        // These paths must match the scene hierarchy, or GetComponent is called on null.
        selectSE = GameObject.Find("SoundObjects/SEObject").GetComponent<AudioSource>();

        keyBoardPanel = GameObject.Find("Canvas/KeyBoardBackground");
        nameText = GameObject.Find("Canvas/PlayerNameText").GetComponent<TMP_Text>();

    }

    // Update is called once per frame
    void Update()
    {
        if (mouseOver && !delayFlag)
        {
            time += Time.deltaTime;

            if (time >= VariableScripts.WORDPANEL_STARTTIME)
            {

                if (!gazeCircle.enabled)
                {
                    gazeCircle.enabled = true;
                }
                // The circle shrinks linearly at one full scale per second past the start time.
                // With a start scale of 1, half a second past WORDPANEL_STARTTIME gives 0.5.
                circleScale = gazeCircleScale.x - ((time - VariableScripts.WORDPANEL_STARTTIME) * gazeCircleScale.x);
                gazeCircle.transform.localScale = new Vector3(circleScale, circleScale);
                if (time >= VariableScripts.WORDPANEL_MAXTIME)
                {
                    Clicked();
                }
            }
        }

    }
    //クリックしたら
    public void Clicked()
    {
        // Only the "Enter" key commits; any other key only plays the sound.
        if (key == "Enter")
        {
            string _name = "";
            //文字列を一個にまとめる
            for (int i = 0; i < PlayerNameManager.NameList.Count; i++)
            {
                _name += PlayerNameManager.NameList[i];
            }
            time = 0f;
            //名前が入ってなかったら
            if (_name == "")
            {
                _name = VariableScripts.DefaultName;
                // Saves "" rather than the default, so PlayerNameManager builds a default again on
                // the next load.
                BayatGames.SaveGameFree.SaveGame.Save(NAMEKEY, "");
            }
            else
            {
                BayatGames.SaveGameFree.SaveGame.Save(NAMEKEY, _name);
            }

            // Clearing mouseOver and time stops the dwell loop until the pointer enters again.
            mouseOver = false;
            gazeCircle.transform.localScale = gazeCircleScale;
			gazeCircle.enabled = false;
			nameText.text = _name;
			VariableScripts.MyName = _name;
            keyBoardPanel.SetActive(false);

			//Backボタンをクリック押ししました
			FindObjectOfType<AudioSetting_Canvas>().BackButton_Push();
		}

        selectSE.Play();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        mouseOver = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Leaving cancels a pending gaze: the circle returns to full size and is hidden, and the
        // timer restarts.
        mouseOver = false;
        gazeCircle.transform.localScale = gazeCircleScale;
        gazeCircle.enabled = false;
        if (gazeCircle.enabled)
        {
            gazeCircle.enabled = false;
        }
        time = 0f;
    }
    IEnumerator Delay()
    {
        time = 0f;
        delayFlag = true;
        yield return new WaitForSeconds(1f);
        delayFlag = false;
    }
}
