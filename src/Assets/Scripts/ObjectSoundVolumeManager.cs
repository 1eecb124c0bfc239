/*
 * Copies the volume stored in GameSoundManager, found on "ScriptsObject", onto one AudioSource in
 * Start and again every frame, so the source follows each VolumeChange call.
 */
using UnityEngine;

public class ObjectSoundVolumeManager : MonoBehaviour
{
    [SerializeField]
    private AudioSource thisAudioSource;        // オブジェクトの音源を登録する

    private GameSoundManager gameSoundManager;

    private float seVolume;    // 音量を取得するための変数

    void Start()
    {
        gameSoundManager = GameObject.Find("ScriptsObject").GetComponent<GameSoundManager>();
        seVolume = gameSoundManager.GetVolume();
        thisAudioSource.volume = seVolume;
    }

    void Update()
    {
        seVolume = gameSoundManager.GetVolume();
        thisAudioSource.volume = seVolume;
    }
}
