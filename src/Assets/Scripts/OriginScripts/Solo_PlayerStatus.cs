using UnityEngine;

/// <summary>
/// 一人プレイのキューブの状態
/// </summary>
public class Solo_PlayerStatus : MonoBehaviour
{
    public int PlayerID;    // 1:プレイヤー 2:CPU
    public bool ImPlayer;   // 操作するキューブか

    // リトライ時にスタート位置(1P:x=6 2P:x=-6)へ戻す
    public void ResetValue()
    {
        transform.position = new Vector3(18 - (12 * PlayerID), 0.25f, 0.489f);
    }
}
