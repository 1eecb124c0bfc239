/*
 * Closes the settings screen by disabling the Canvas on its own object when the back button is
 * pushed.
 */
using UnityEngine;

/// <summary>
/// 設定画面（音量・名前入力キーボード）のキャンバス
/// </summary>
public class AudioSetting_Canvas : MonoBehaviour
{
    private Canvas settingCanvas;

    private void Awake()
    {
        settingCanvas = GetComponent<Canvas>();
    }

    // 戻るボタン：設定画面を閉じる
    public void BackButton_Push()
    {
        settingCanvas.enabled = false;
    }
}
