/*
 * Holds the replicated voice state of one networked voice object: created and enabled flags for
 * the first and second slots. Awake marks the owner's own slot, the master's as first and any
 * other client's as second, and asks the VoiceChatBtn on ScriptsObject to scan again.
 * OnPhotonSerializeView streams the four flags and the PhotonView PlayerId from the owner. On each
 * observing client it then sets this voice's volume and the game volume from the other slot's
 * flag. VoiceChatBtn and VoiceChatManager read and change the flags through the public accessors.
 */
using UnityEngine;

public class VoiceChatInfomation : Photon.MonoBehaviour {

    /// <summary>
    /// MAX is full voice or game volume, MIN is the game volume while the other player's voice is
    /// on, and MUTE is the voice volume while it is off.
    /// </summary>
    private const float VOLUME_MAX = 1f;
    private const float VOLUME_MIN = 0.1f;
    private const float VOLUME_MUTE = 0.0f;
    
    [SerializeField] private PhotonVoiceSpeaker photonVoiceSpeaker;
    [SerializeField] private PhotonView m_photonView;
    private bool voiceObjectCreated_First = false;
    private bool voiceObjectCreated_Second = false;
    /// <summary>
    /// Serialized for the inspector, but Awake resets both to false before setting the owner's
    /// slot.
    /// </summary>
    [SerializeField] private bool voiceEnabled_First = false;
    [SerializeField] private bool voiceEnabled_Second = false;
    private bool thisCliantMaster = false;
    private GameSoundManager gameSoundManager;
    private AudioSource BGM;
    private AudioSource thisAudioSource;
    private PhotonView variableScripts_PhotonView;
    
    private void Awake() {
        variableScripts_PhotonView = GameObject.Find("ScriptsObject").GetComponent<PhotonView>();
        gameSoundManager = GameObject.Find("ScriptsObject").GetComponent<GameSoundManager>();
        voiceObjectCreated_First = false;
        voiceObjectCreated_Second = false;
        voiceEnabled_First = false;
        voiceEnabled_Second = false;
        thisCliantMaster = PhotonNetwork.isMasterClient;
        thisAudioSource = GetComponent<AudioSource>();
        BGM = GameObject.Find("SoundObjects/BGMObject").GetComponent<AudioSource>();
        if(thisCliantMaster) {
            // Only the owning client marks a slot here; other clients learn the flags from the
            // stream.
            if(m_photonView.isMine) {
                voiceObjectCreated_First = true;
                voiceEnabled_First = true;
            }
        } else if(!thisCliantMaster) {
            if(m_photonView.isMine) {
                voiceObjectCreated_Second = true;
                voiceEnabled_Second = true;
            }                    
        }
        // Registers this new object with the button script's slot fields as soon as it wakes.
        GameObject.Find("ScriptsObject").GetComponent<VoiceChatBtn>().GetVoiceObject();
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {        
        // The five values are read back in the order they are written. Receivers also overwrite
        // their PhotonView.PlayerId, which is the number the slot scans in VoiceChatBtn and
        // VoiceChatManager match on.
        if (stream.isWriting) {
            stream.SendNext(voiceObjectCreated_First);
            stream.SendNext(voiceObjectCreated_Second);
            stream.SendNext(voiceEnabled_First);
            stream.SendNext(voiceEnabled_Second);
            stream.SendNext(m_photonView.PlayerId);
        } else {
            voiceObjectCreated_First = (bool)stream.ReceiveNext();
            voiceObjectCreated_Second = (bool)stream.ReceiveNext();
            voiceEnabled_First = (bool)stream.ReceiveNext();
            voiceEnabled_Second = (bool)stream.ReceiveNext();
            m_photonView.PlayerId = (int)stream.ReceiveNext();
        }

        // Runs on both sending and receiving calls, but only for objects this client does not own.
        // The master reacts to the second slot's object, and other clients to the first. For
        // example, an enabled remote voice plays at 1 while the game volume drops to 0.1; a
        // disabled one plays at 0 with the game volume back at 1.
        if(PhotonNetwork.isMasterClient) {
            if(!m_photonView.isMine && voiceObjectCreated_Second) {
                if(voiceEnabled_Second) {
                    thisAudioSource.volume = VOLUME_MAX;
                    gameSoundManager.VolumeChange(VOLUME_MIN);
                } else {
                    thisAudioSource.volume = VOLUME_MUTE;
                    gameSoundManager.VolumeChange(VOLUME_MAX);
                }
            }
        } else {
            if(!m_photonView.isMine && voiceObjectCreated_First) {
                if(voiceEnabled_First) {
                    thisAudioSource.volume = VOLUME_MAX;
                    gameSoundManager.VolumeChange(VOLUME_MIN);
                } else {
                    thisAudioSource.volume = VOLUME_MUTE;
                    gameSoundManager.VolumeChange(VOLUME_MAX);
                }
            }
        }
    }

    void OnMasterClientSwitched(PhotonPlayer newMasterClient) {
    }
    void OnPhotonPlayerDisconnected(PhotonPlayer player) {
        // When the departing player's name matches and this object is in slot 2, it becomes slot
        // 1: its second-slot flags move into the first slot, the second-slot flags clear, and BGM
        // returns to full volume.
        if(player.NickName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER && m_photonView.PlayerId == 2) {
            m_photonView.PlayerId = 1;
            voiceObjectCreated_First = voiceObjectCreated_Second;
            voiceEnabled_First = voiceEnabled_Second;
            voiceEnabled_Second = false;
            voiceObjectCreated_Second = false;
            BGM.volume = VOLUME_MAX;
            thisCliantMaster = true;
        }
    }

    /// <summary>
    /// Steps BGM.volume by 2 × Time.deltaTime toward end inside a single call, stopping once it
    /// reaches or passes end. For example, from 1 toward 0.1 with deltaTime 0.02, each pass
    /// subtracts 0.04, and it stops after 23 passes at 0.08.
    /// </summary>
    void BGMVolumeLerp(float end) {
        float rerpValue;
        if(BGM.volume > end) {
            rerpValue = -2f;
        } else {
            rerpValue = 2f;
        }
        do {
            BGM.volume += Time.deltaTime * rerpValue;
            if(rerpValue == -2f && BGM.volume <= end) {
                break;
            } else if(rerpValue == 2f && BGM.volume >= end) {
                break;
            } 
        } while(true);
    }

    void Update() {

    }

    /// <summary>
    /// These accessors touch only the local fields. On a client that does not own the object, a
    /// value set through ChangeEnabled is replaced by the next one received in
    /// OnPhotonSerializeView.
    /// </summary>
    public bool SendVoiceEnabled_First() {
        return voiceEnabled_First;
    }
    public bool SendVoiceEnabled_Second() {
        return voiceEnabled_Second;
    }
    public bool SendVoiceobjectCreated_First() {
        return voiceObjectCreated_First;
    }
    public bool SendVoiceobjectCreated_Second() {
        return voiceObjectCreated_Second;
    }
    public void ChangeEnabled_First(bool enabled) {
        voiceEnabled_First = enabled;
    }
    public void ChangeEnabled_Second(bool enabled) {
        voiceEnabled_Second = enabled;
    }
}
