/*
 * Toggles the global volume as a coroutine: any volume above 0 becomes 0, and 0 becomes 1.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// BGMとSEのミュート切り替え（シーンをまたいで保持）
/// </summary>
public static class BGM_SE_MuteManagement
{
    public static IEnumerator MuteStateChange()
    {
        AudioListener.volume = AudioListener.volume > 0.0f ? 0.0f : 1.0f;
        yield return null;
    }
}
