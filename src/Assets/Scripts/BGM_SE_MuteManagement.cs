using System.Collections;
using UnityEngine;

/// <summary>
/// BGMとSEのミュート切り替え（シーンをまたいで保持）
/// </summary>
public static class BGM_SE_MuteManagement
{
    private static bool isMute = false;

    public static IEnumerator MuteStateChange()
    {
        isMute = !isMute;
        AudioListener.volume = isMute ? 0.0f : 1.0f;
        yield return null;
    }
}
