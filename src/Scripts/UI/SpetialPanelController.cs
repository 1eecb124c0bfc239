/*
 * Gaze-or-click controller for the two arrow pads of the on-screen keyboard. Its dwell timing
 * matches the Enter pad: after WORDPANEL_STARTTIME over the pad a circle appears and shrinks, and
 * at WORDPANEL_MAXTIME Clicked runs. "UpArrow" calls ConvertWord on every pad in
 * PlayerNameManager.WordPadList, and "LeftArrow" removes the last entry of NameList. Afterwards
 * the Delay coroutine pauses the dwell for one second, so a held gaze repeats once per second plus
 * the dwell time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SpetialPanelController : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
{
    [SerializeField]
    Image gazeCircle;
    [SerializeField]
    Text thisWordText;
    [SerializeField]
    Image arrowImage;

    public string key;

    bool mouseOver, delayFlag;
    float circleScale;
    float time;
    float gazeDelayTime;
    Vector3 gazeCircleScale;

    AudioSource selectSE;
    // Start is called before the first frame update
    void Start()
    {
        time = 0f;
        gazeDelayTime = 0.1f;
        circleScale=0f;
        delayFlag = false;
        mouseOver = false;
        gazeCircleScale = gazeCircle.transform.localScale;
        selectSE = GameObject.Find("SoundObjects/SEObject").GetComponent<AudioSource>();

        // CreateWordPad sets key right after Instantiate, and this Start runs later, so it sees
        // the final value. The up arrow centers its image and blanks the label.
        if(key=="UpArrow")
        {
            arrowImage.transform.localPosition = new Vector3(0, 0, 0);
            thisWordText.text = "";
        }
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
                // Same shrink as the Enter pad: full scale at WORDPANEL_STARTTIME, minus one full
                // scale per second after it.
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

        switch(key)
        {
            case "UpArrow":
                {
                    foreach (GameObject g in PlayerNameManager.WordPadList)
                    {
                        g.GetComponent<WordPanelController>().ConvertWord();
                    }
                    break;
                }
            case "LeftArrow":
                {
                    // With an empty list nothing is removed, but the sound still plays.
                    if(PlayerNameManager.NameList.Count != 0)
                    {
                        PlayerNameManager.NameList.RemoveAt(PlayerNameManager.NameList.Count - 1);
                    }

                    break;
                }

        }

        selectSE.Play();
        // Started by name, so renaming Delay breaks this call. Delay zeroes time and blocks the
        // dwell in Update for one second.
        StartCoroutine("Delay");
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        mouseOver = true;

    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Leaving cancels the gaze: the circle is reset and hidden and the timer restarts.
        mouseOver = false;
        gazeCircle.transform.localScale = gazeCircleScale;
        gazeCircle.enabled = false;
        if(gazeCircle.enabled)
        {
            gazeCircle.enabled=false;   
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
