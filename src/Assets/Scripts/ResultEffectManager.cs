/*
 * Shows one of three result effects, chosen by a string, and can hide all three.
 */
using UnityEngine;

public class ResultEffectManager : MonoBehaviour
{
    [SerializeField]
    private GameObject winObject;   // 勝利演出
    [SerializeField]
    private GameObject loseObject;  // 敗北演出
    [SerializeField]
    private GameObject drawObject;  // 引き分け演出

    // "win" "lose" "draw" の演出を表示
    public void ShowResultObject(string result)
    {
        // Any other string, or null, hides all three.
        winObject.SetActive(result == "win");
        loseObject.SetActive(result == "lose");
        drawObject.SetActive(result == "draw");
    }

    public void CloseResultObject()
    {
        winObject.SetActive(false);
        loseObject.SetActive(false);
        drawObject.SetActive(false);
    }
}
