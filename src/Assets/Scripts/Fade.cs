/*
 * Fades this object's Image alpha over a given time, toward 1 to cover the screen or toward 0 to
 * show it, one fade at a time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画面を覆うパネルのフェード（このオブジェクトのImageのアルファを変える）
/// </summary>
public class Fade : MonoBehaviour
{
    private Image fadeImage;

    private void Awake()
    {
        fadeImage = GetComponent<Image>();
    }

    // time秒かけて画面を覆う
    public void FadeIn(float time)
    {
        // A running fade is stopped first, so the new fade starts from the alpha the old one
        // reached.
        StopAllCoroutines();
        StartCoroutine(FadeAlpha(1.0f, time));
    }

    // time秒かけて画面を見せる
    public void FadeOut(float time)
    {
        StopAllCoroutines();
        StartCoroutine(FadeAlpha(0.0f, time));
    }

    private IEnumerator FadeAlpha(float targetAlpha, float time)
    {
        Color color = fadeImage.color;
        float startAlpha = color.a;
        float elapsed = 0.0f;
        while (elapsed < time)
        {
            elapsed += Time.deltaTime;
            // Fading from 0 to 1 over 2 s gives alpha 0.25 after 0.5 s. A time of 0 skips the loop
            // and sets the target at once.
            color.a = Mathf.Lerp(startAlpha, targetAlpha, elapsed / time);
            fadeImage.color = color;
            yield return null;
        }
        color.a = targetAlpha;
        fadeImage.color = color;
    }
}
