// Stand-in for Photon Voice (PUN classic) PhotonVoiceSpeaker: the component that would play a remote voice; it plays nothing.
using UnityEngine;

public class PhotonVoiceSpeaker : MonoBehaviour
{
}
