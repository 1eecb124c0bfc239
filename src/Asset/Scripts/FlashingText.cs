/*
 * Pulses a text's alpha with a sine wave while keeping its colour white.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// テキストの点滅処理
/// </summary>
public class FlashingText : MonoBehaviour
{
    private const float PI = 3.14f;
    private float time;
    private float fade_time;
    private float color_alfa;
    private const float INTERVAL = 2;
    [SerializeField] private float speed_flo = 1;
    [SerializeField] private float threshold_flo = 0.8f;
    [SerializeField] private TMP_Text this_text;

    void Start()
    {
        time = 0; //経過時間
        color_alfa = 1; //文字の透明度

    }

    void Update()
    {
        time += Time.deltaTime;
        // With speed_flo 1, one cycle takes 2π/3.14 ≈ 2 s. The 0.8 threshold makes alpha swing
        // between -0.2 and 1.8.
        color_alfa = Mathf.Sin(time * PI * speed_flo) + threshold_flo; //-1～1のあいだで変動する
        this_text.color = new Color(1, 1, 1, color_alfa);
    }
}
