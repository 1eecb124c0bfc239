/*
 * Runs a four-digit PIN pad that unlocks something through TitleManager. The number, Clear and
 * Back buttons edit the TMP input field's text and keep it to at most four characters. The eye
 * button switches between the masked Pin and the Standard content type. While the pad object is
 * active, Update keeps the field focused and treats Enter as the OK button. ClickedOKBtn compares
 * the text with the serialized unlockedKey. On a match it calls TitleManager.UnlockedKey and hides
 * the pad; otherwise it only plays the failure sound, and both branches clear the field.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class InputPasswordManager : MonoBehaviour
{
    [SerializeField] string unlockedKey;
    Vector2 nonVisualized_pos;     // パスワードを可視化しないときの、文字の座標
    Vector2 visualized_pos;     // パスワードを可視化するときの、文字の座標
    Vector2 fix_pos;

    [SerializeField] TMP_InputField passwordInputField;
    [SerializeField] TMP_Text inputPassword_text;       // TMP_InputField内のUI表示用テキスト
    [SerializeField] RectTransform inputPassword_rect;  // 文字の座標とか
    [SerializeField] AudioSource selectSE, correctedSE, failedSE;
    [SerializeField] TitleManager titleManager;

    [SerializeField]
    GameObject passwordObj;//ロックされてるダウンロードをクリックするとおっきして四けた数値の入力をうながすやつのゲームオブジェクト

    string roomName_str;
    bool passwordVisualized_bool;
    // Start is called before the first frame update
    void Start()
    {
        roomName_str = "";
        passwordVisualized_bool = false;
        nonVisualized_pos = new Vector2(13.22f, -4.8f);
        visualized_pos = new Vector2(3.5f, 0);
        fix_pos = new Vector2(49.2f, 0f);

    }

    // Update is called once per frame
    void Update()
    {
        // Runs before the activity check, so the text stays at fix_pos even while the pad is
        // hidden.
        TextPos_Fix();
        if (passwordObj.activeSelf)
        {
            //強制フォーカス
            passwordInputField.ActivateInputField();
            if (Input.GetKeyDown(KeyCode.Return))
            {
                Debug.Log("Input Enter!");
                ClickedOKBtn();
            }
        }
    }



    // 選択SE再生
    void Play_SelectSE() { selectSE.Play(); }



    // ---- 座標固定 ----
    void TextPos_Fix() { inputPassword_rect.localPosition = fix_pos; }



    #region BtnFunc

    //数字のボタンが押されたときに排他処理する
    public void ClickedNumber(string s)
    {
        // Appends only while under four characters. For example "123" plus "4" gives "1234"; a
        // fifth press is ignored and plays no sound.
        if (passwordInputField.text.Length < 4)
        {
            passwordInputField.text += s;
            Play_SelectSE();
        }
    }
    //Clear
    public void ClearPassword()
    {
        passwordInputField.text = "";
        Play_SelectSE();
    }
    //Back
    public void BackPassword()
    {
        if (passwordInputField.text.Length > 0)
        {
            // Drops the last character, so "1234" becomes "123". On an empty field the text is
            // unchanged, but the sound still plays.
            passwordInputField.text = passwordInputField.text.Substring(0, passwordInputField.text.Length - 1);
        }
        Play_SelectSE();
    }
    // 見えるボタン
    public void ClickedPasswordVisualized()
    {
        if (passwordVisualized_bool)
        {
            // Currently visible, so go back to masked Pin digits.
            passwordInputField.contentType = TMP_InputField.ContentType.Pin;
            inputPassword_rect.localPosition = nonVisualized_pos;
            passwordVisualized_bool = false;
        }
        else
        {
            inputPassword_text.text = "";
            passwordInputField.contentType = TMP_InputField.ContentType.Standard;
            inputPassword_rect.localPosition = visualized_pos;
            passwordVisualized_bool = true;
        }
    }

    public void ClickedOKBtn()
    {
        //正解
        if (passwordInputField.text == unlockedKey)
        {
            passwordInputField.text = "";
            titleManager.UnlockedKey();
            passwordObj.SetActive(false);
            correctedSE.Play();
        }
        else
        {
            passwordInputField.text = "";
            failedSE.Play();
        }
    }
    #endregion

    public void GetRoomName(string s)
    {
        roomName_str = s;
    }

}
