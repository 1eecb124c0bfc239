// Stand-in for Photon PUN classic's PhotonView, Photon.MonoBehaviour, [PunRPC], PhotonTargets, PhotonMessageInfo and PhotonStream.
using System;
using System.Collections.Generic;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
    }
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    OthersBuffered
}

public struct PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly PhotonView photonView;

    public PhotonMessageInfo(PhotonPlayer sender, PhotonView view)
    {
        this.sender = sender;
        photonView = view;
    }
}

// What OnPhotonSerializeView writes or reads, in order.
public class PhotonStream
{
    readonly Queue<object> data;

    public PhotonStream(bool write, object[] incomingData)
    {
        isWriting = write;
        data = new Queue<object>(incomingData ?? new object[0]);
    }

    public bool isWriting { get; }

    public void SendNext(object obj)
    {
        data.Enqueue(obj);
    }

    public object ReceiveNext() => data.Dequeue();

    public object[] ToArray() => data.ToArray();
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    public int ownerId;

    public int viewID { get; set; }

    // This project's own addition: the player number the view stands for (1 = first player, 2 = second).
    public int PlayerId { get; set; }

    public new PhotonPlayer owner => PhotonNetwork.room?.players.Find(p => p.ID == ownerId);
    public bool isMine => PhotonNetwork.room != null && (ownerId == PhotonNetwork.player.ID || owner == null && PhotonNetwork.isMasterClient);

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.RPC(this, methodName, target, parameters);
    }

    /// <summary>
    /// The empty body leaves nothing to refresh here, whereas PUN rebuilds the view's cached list
    /// of components it searches for RPC methods.
    /// </summary>
    public void RefreshRpcMonoBehaviourCache()
    {
    }
}
