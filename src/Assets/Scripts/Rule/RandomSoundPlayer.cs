/*
 * Plays one clip picked at random on its AudioSource, and does nothing when no clips are set.
 */
using UnityEngine;

public class RandomSoundPlayer : MonoBehaviour
{
    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private AudioClip[] clips;      // ランダムで鳴らす音

    // 登録された音からランダムで一つ鳴らす
    public void Played()
    {
        if (clips.Length == 0)
        {
            return;
        }
        // The integer Random.Range excludes its top, so the index runs from 0 to Length - 1.
        audioSource.clip = clips[Random.Range(0, clips.Length)];
        audioSource.Play();
    }
}
