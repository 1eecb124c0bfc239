/*
 * Tints two arrays of UI images with the 1P and 2P colours from VariableScripts. Images named
 * "TopImage" get alpha 0.8 and all others get full alpha. Update does this once, on its first
 * frame. ColorUpdate_F and ColorUpdate_S repeat it for one side when called after that side's
 * colour changes.
 */
using UnityEngine;

/// <summary>
/// プレイヤーカラーを一括変換させるスクリプト
/// </summary>
public class PlayerColorOmnibus : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Image[] playerColor_F;              // 決定ボタンの色変換(1P)
    [SerializeField]
    private UnityEngine.UI.Image[] playerColor_S;              // 決定ボタンの色変換(2P)

    /// <summary>
    /// False after Start and true after the first Update pass. Nothing sets it back, so later
    /// colour changes depend on ColorUpdate_F and ColorUpdate_S.
    /// </summary>
    private bool update;

    // Start is called before the first frame update
    void Start()
    {
        update = false;
    }

    // Update is called once per frame
    void Update()
    {
        if(!update)
        {
            // 以後固定されるカラーで決定ボタンのカラーを変更する
            foreach (var imageObj in playerColor_F)
            {
                // The match is against the GameObject's exact name. For example, a 1P colour of
                // (0.2, 0.4, 1) becomes (0.2, 0.4, 1, 0.8) on a "TopImage" and (0.2, 0.4, 1, 1) on
                // any other image.
                if (imageObj.name == "TopImage")
                {
                    imageObj.color = new Color(VariableScripts.PlayerColor_1P_R, VariableScripts.PlayerColor_1P_G, VariableScripts.PlayerColor_1P_B, 0.8f);
                }
                else
                {
                    imageObj.color = new Color(VariableScripts.PlayerColor_1P_R, VariableScripts.PlayerColor_1P_G, VariableScripts.PlayerColor_1P_B);
                }

            }

            foreach (var imageObj in playerColor_S)
            {
                if (imageObj.name == "TopImage")
                {
                    imageObj.color = new Color(VariableScripts.PlayerColor_2P_R, VariableScripts.PlayerColor_2P_G, VariableScripts.PlayerColor_2P_B, 0.8f);
                }
                else
                {
                    imageObj.color = new Color(VariableScripts.PlayerColor_2P_R, VariableScripts.PlayerColor_2P_G, VariableScripts.PlayerColor_2P_B);
                }

            }

            update = true;
        }

    }

    // 色更新関数（インク設定の選択によって色合いが変更するため）(1P用)
    public void ColorUpdate_F()
    {
        // 以後固定されるカラーで決定ボタンのカラーを変更する
        foreach (var imageObj in playerColor_F)
        {
            // Same alpha rule as in Update, applied only to the 1P images and run again on every
            // call.
            if (imageObj.name == "TopImage")
            {
                imageObj.color = new Color(VariableScripts.PlayerColor_1P_R, VariableScripts.PlayerColor_1P_G, VariableScripts.PlayerColor_1P_B, 0.8f);
            }
            else
            {
                imageObj.color = new Color(VariableScripts.PlayerColor_1P_R, VariableScripts.PlayerColor_1P_G, VariableScripts.PlayerColor_1P_B);
            }

        }

    }

    // 色更新関数（インク設定の選択によって色合いが変更するため）(2P用)
    public void ColorUpdate_S()
    {

        // Same alpha rule as in Update, applied only to the 2P images and run again on every call.
        foreach (var imageObj in playerColor_S)
        {
            if (imageObj.name == "TopImage")
            {
                imageObj.color = new Color(VariableScripts.PlayerColor_2P_R, VariableScripts.PlayerColor_2P_G, VariableScripts.PlayerColor_2P_B, 0.8f);
            }
            else
            {
                imageObj.color = new Color(VariableScripts.PlayerColor_2P_R, VariableScripts.PlayerColor_2P_G, VariableScripts.PlayerColor_2P_B);
            }

        }
    }

}
