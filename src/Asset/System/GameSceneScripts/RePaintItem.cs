/*
 * A networked item that is destroyed only by the master client's copy when DestroyFlag is called
 * by RPC.
 */
using UnityEngine;

/// <summary>
/// 上塗りアイテム（取られたらマスターが消す）
/// </summary>
public class RePaintItem : MonoBehaviour
{
    [PunRPC]
    private void DestroyFlag()
    {
        if (PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.Destroy(gameObject);
        }
    }
}
