/*
 * Keeps one shared volume level: Awake sets it to 1, and VolumeChange writes a new value to every
 * AudioSource in soundObjectList before storing it. GetVolume returns the stored value, which
 * ObjectSoundVolumeManager reads every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameSoundManager : MonoBehaviour
{
    [SerializeField]
    private AudioSource seObject;       // 共有するSE用Objectを登録

    [SerializeField]
    private AudioSource bgmObject;      // 共有するBGM用Objectを登録

    [SerializeField]
    private AudioSource countDownObject;      // インクゲージ焦る用ObjectをAudioSourceによって登録

    [SerializeField]
    private AudioSource gaugeSEObject;      // ゲージのSE用ObjectをAudioSourceによって登録

    [SerializeField]
    private List<AudioSource> soundObjectList;      // soundObject達を格納

    private const int S_OBJ_COUNT = 4;

    /// <summary>
    /// This is the last value passed to VolumeChange, or 1 until the first call. GetVolume reports
    /// this value and does not read any AudioSource.
    /// </summary>
    private float nowVolume;

    void Awake()
    {
        nowVolume = 1;
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Only sources already in soundObjectList are changed. A source added to the list later keeps
    /// its own volume until the next call.
    /// </summary>
    public void VolumeChange(float volume)
    {
        foreach (var thisAudioSource in soundObjectList)
        {
            thisAudioSource.volume = volume;
        }
        nowVolume = volume;
    }

    /// <summary>
    /// 音量の状態を取得する
    /// </summary>
    public float GetVolume()
    {
        return nowVolume;
    }
}
