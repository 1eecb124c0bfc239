/*
 * Shows one player's ink gauge. Start and ScratchColorChange tint the gauge image with the colour
 * stored in VariableScripts for playerID 1 or 2. Each frame, Update either copies that player's
 * ink amount into the slider and the text (limited ink) or clears the text and shows the infinity
 * image (unlimited ink). Update also reads the colour again while thisColor still equals
 * Color.black.
 */
using UnityEngine;
using TMPro;

public class InkGaugeController : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Slider thisSlider;
    [SerializeField]
    private UnityEngine.UI.Image thisGaugeImage;
    [SerializeField]
    private TMP_Text thisText;
    /// <summary>
    /// Only 1 and 2 are handled. Any other value leaves thisColor at its default and never touches
    /// the slider or the text.
    /// </summary>
    [SerializeField]
    private int playerID;
    [SerializeField]
    private UnityEngine.UI.Image infinityImage;

    /// <summary>
    /// This is the colour last built from VariableScripts. Update compares it with Color.black to
    /// decide whether to read the colour again.
    /// </summary>
    Color thisColor;

    void Start()
    {
        switch (playerID)
        {
            case 1:
                thisColor = new Color(VariableScripts.PlayerColor_1P_R, VariableScripts.PlayerColor_1P_G, VariableScripts.PlayerColor_1P_B);  //決定したカラー系統へ変更する
                thisGaugeImage.color = thisColor;
                break;

            case 2:
                thisColor = new Color(VariableScripts.PlayerColor_2P_R, VariableScripts.PlayerColor_2P_G, VariableScripts.PlayerColor_2P_B);  //決定したカラー系統へ変更する
                thisGaugeImage.color = thisColor;
                break;
        }

        // With limited ink the gauge shows a number. Otherwise the text is blanked and the
        // infinity image replaces it.
        if(VariableScripts.InkLimited_bool)
        {
            SliderUpdate();
        }
        else
        {
            thisText.text = "";
            infinityImage.enabled = true;
        }
        
    }

    void Update()
    {
        if (VariableScripts.InkLimited_bool)
        {
            SliderUpdate();

            // The image is hidden again when ink becomes limited during play. The else branch runs
            // only while the image is off, so the text is cleared once per switch rather than
            // every frame.
            if (infinityImage.enabled)
            {
                infinityImage.enabled = false;
            }
        }
        else if (infinityImage.enabled == false)
        {
            thisText.text = "";
            infinityImage.enabled = true;
        }

        // new Color(r, g, b) sets alpha to 1, so a colour read while all three components were 0
        // equals Color.black. That colour is fetched again every frame until a non-zero colour
        // appears, for example once 1P's R becomes 0.8.
        if (thisColor == Color.black)
        {
            switch (playerID)
            {
                case 1:
                    thisColor = new Color(VariableScripts.PlayerColor_1P_R, VariableScripts.PlayerColor_1P_G, VariableScripts.PlayerColor_1P_B);  //決定したカラー系統へ変更する
                    thisGaugeImage.color = thisColor;
                    break;

                case 2:
                    thisColor = new Color(VariableScripts.PlayerColor_2P_R, VariableScripts.PlayerColor_2P_G, VariableScripts.PlayerColor_2P_B);  //決定したカラー系統へ変更する
                    thisGaugeImage.color = thisColor;
                    break;
            }

        }
    }

    /// <summary>
    /// スライダー更新
    /// </summary>
    private void SliderUpdate()
    {
        // スライダーの値をインクの値に合わせて変化
        switch (playerID)
        {
            case 1:
                // The integer ink amount goes into the slider, which keeps it inside the slider's
                // own min/max range. The text shows the raw number.
                thisSlider.value = VariableScripts.InkAmount_1P_int;
                thisText.text = VariableScripts.InkAmount_1P_int.ToString();
                break;

            case 2:
                thisSlider.value = VariableScripts.InkAmount_2P_int;
                thisText.text = VariableScripts.InkAmount_2P_int.ToString();
                break;
        }
    }

    /// <summary>
    /// カラーを変化させる
    /// </summary>
    public void ScratchColorChange()
    {
        // Same colour lookup as Start. Callers use it to apply a colour chosen after the gauge was
        // set up.
        switch (playerID)
        {
            case 1:
                thisColor = new Color(VariableScripts.PlayerColor_1P_R, VariableScripts.PlayerColor_1P_G, VariableScripts.PlayerColor_1P_B);  //決定したカラー系統へ変更する
                thisGaugeImage.color = thisColor;
                break;

            case 2:
                thisColor = new Color(VariableScripts.PlayerColor_2P_R, VariableScripts.PlayerColor_2P_G, VariableScripts.PlayerColor_2P_B);  //決定したカラー系統へ変更する
                thisGaugeImage.color = thisColor;
                break;
        }
    }
}
