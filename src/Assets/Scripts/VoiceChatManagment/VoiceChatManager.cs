/*
 * Tracks the voice objects tagged VoiceObject and caches the enabled and created flags of the
 * first slot (PlayerId 1) and the second slot (PlayerId 2). Start scans through GetVoiceObject.
 * Update scans again only while fewer than two objects were counted and the tagged count has
 * changed. Player connects and disconnects reset the count to zero so scanning can resume.
 * VoiceEnabled flips the local slot's flag and writes it to the matching VoiceChatInfomation.
 * VoiceChatStates returns the cached pair that VoiceChatBtn paints at start, while the _F and _S
 * variants read the live component values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class VoiceChatManager : MonoBehaviour {
    /// <summary>
    /// Number of tagged objects found at the last Update scan; once it reaches 2, Update stops
    /// scanning until a connect or disconnect resets it to 0.
    /// </summary>
    [SerializeField] private int count;
    private GameObject[] voiceChatObjectList;
    private GameObject voiceChatObject_First;
    private GameObject voiceChatObject_Second;
    private AudioSource voiceChatObjectAudio_First;
    private AudioSource voiceChatObjectAudio_Second;
    private VoiceChatInfomation voiceChatInfomation_First;
    private VoiceChatInfomation voiceChatInfomation_Second;
    private bool isMaster = false;
    private bool voiceEnabled_First = false;
    private bool voiceEnabled_Second = false;
    private bool voiceObjectCreated_First = false;
    private bool voiceObjectCreated_Second = false;

    private PhotonView m_photonView;
    private List<PlayerStatus> PlayerStatus;

    /// <summary>
    /// Set only by GetPlayerCube, and left at 0 when no owned cube matches the player name.
    /// </summary>
    private int playerID = 0;
    void Start () {
        
        m_photonView = GetComponent<PhotonView>();

        isMaster = PhotonNetwork.isMasterClient;
        voiceEnabled_First = false;
        voiceEnabled_Second = false;
        voiceObjectCreated_First = false;
        voiceObjectCreated_Second = false;

        count = 0;
        playerID = 0;

        GetVoiceObject();
    }
    
    void Update () {
        
        // For example, with count 1 and two tagged objects now present, Update scans, sets count
        // to 2 and stops scanning. While count stays below 2, the tag search runs every frame.
        if(count < 2 && count != GameObject.FindGameObjectsWithTag("VoiceObject").Length) {
            voiceChatObjectList = GameObject.FindGameObjectsWithTag("VoiceObject");
            count = voiceChatObjectList.Length;
            GetVoiceObject();
            Debug.Log("count : " + count);
        }
    }

    /// <summary>
    /// The master toggles the first slot and every other client the second, each only once its
    /// created flag is true. Returns the local slot's cached flag after any toggle; when the slot
    /// is not created, that flag is returned unchanged.
    /// </summary>
    public bool VoiceEnabled() {
        if(PhotonNetwork.isMasterClient) {
            if(voiceObjectCreated_First) {
                if(voiceEnabled_First) {
                    voiceEnabled_First = false;
                    voiceChatInfomation_First.ChangeEnabled_First(voiceEnabled_First);
                } else {
                    voiceEnabled_First = true;
                    voiceChatInfomation_First.ChangeEnabled_First(voiceEnabled_First);
                }
                Debug.Log("VoiceObjectCreated : " + voiceObjectCreated_First);
                Debug.Log("VoiceObjectEnabled : " + voiceEnabled_First);
            } else {
                Debug.Log("失敗してる");
            }
        } else {
            if(voiceObjectCreated_Second) {
                if(voiceEnabled_Second) {
                    voiceEnabled_Second = false;
                    voiceChatInfomation_Second.ChangeEnabled_Second(voiceEnabled_Second);
                } else {
                    voiceEnabled_Second = true;
                    voiceChatInfomation_Second.ChangeEnabled_Second(voiceEnabled_Second);
                }
            }
        }

        if(PhotonNetwork.isMasterClient) {
            return voiceEnabled_First;
        } else {
            return voiceEnabled_Second;
        }
    }

    /// <summary>
    /// Cached values from the last scan or toggle, so they can lag behind the components; index 0
    /// is the first slot and index 1 the second.
    /// </summary>
    public bool[] VoiceChatStates() {
        return new bool[] {voiceEnabled_First, voiceEnabled_Second};
    }
    /// <summary>
    /// Returns false while no first-slot component has been found; otherwise it returns the live
    /// flag.
    /// </summary>
    public bool VoiceChatStates_F() {
        bool VeneableStatus_F = false;
        if(voiceChatInfomation_First != null) {
            VeneableStatus_F = voiceChatInfomation_First.SendVoiceEnabled_First();
        }
        return VeneableStatus_F;
    }
    public bool VoiceChatStates_S() {
        bool VeneableStatus_S = false;
        if(voiceChatInfomation_Second != null) {
            VeneableStatus_S = voiceChatInfomation_Second.SendVoiceEnabled_Second();
        }
        return VeneableStatus_S;
    }

    /// <summary>
    /// Rebuilds the PlayerStatus list from root objects of the active scene named
    /// "PlayerCube(Clone)". It records the PlayerId of the cube this client owns, but only when the
    /// local player name equals PLAYER_ATTRIBUTE_PLAYER.
    /// </summary>
    public void GetPlayerCube() {

        PlayerStatus = new List<PlayerStatus>();
        
        var thisScene = UnityEngine.SceneManagement.SceneManager.GetSceneByBuildIndex(SceneManager.GetActiveScene().buildIndex);

        GameObject[] rootGameObjects = thisScene.GetRootGameObjects();
        foreach(GameObject GameObject_get in rootGameObjects) {
            if(GameObject_get.name == "PlayerCube(Clone)") {
                PlayerStatus.Add(GameObject_get.GetComponent<PlayerStatus>());
                if(GameObject_get.GetComponent<PhotonView>().isMine) {
                    if(PhotonNetwork.playerName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER) {
                        playerID = GameObject_get.GetComponent<PhotonView>().PlayerId;
                    }
                }
            }
        }
    }
    

    /// <summary>
    /// Clears only the object references; the cached infos, audio sources and flags keep earlier
    /// values when no current object matches their slot. A PlayerId other than 1 or 2 is ignored,
    /// as are object counts other than one or two.
    /// </summary>
    private void GetVoiceObject() {
        voiceChatObject_First = null;
        voiceChatObject_Second = null;
        voiceChatObjectList = GameObject.FindGameObjectsWithTag("VoiceObject");
        if(voiceChatObjectList.Length == 1) {
            Debug.Log("VoiceChatのPlayerIDは " + voiceChatObjectList[0].GetComponent<PhotonView>().PlayerId + " です。");
            switch(voiceChatObjectList[0].GetComponent<PhotonView>().PlayerId) {
                case 1:
                voiceChatObject_First = voiceChatObjectList[0];
                voiceChatInfomation_First = voiceChatObject_First.GetComponent<VoiceChatInfomation>();
                voiceEnabled_First = voiceChatInfomation_First.SendVoiceEnabled_First();
                voiceObjectCreated_First = voiceChatInfomation_First.SendVoiceobjectCreated_First();
                Debug.Log("ボイスオブジェクト作成");
                voiceChatObjectAudio_First = voiceChatObject_First.GetComponent<AudioSource>();
                break;
                case 2:
                voiceChatObject_Second = voiceChatObjectList[0];
                voiceChatInfomation_Second = voiceChatObject_Second.GetComponent<VoiceChatInfomation>();
                voiceEnabled_Second = voiceChatInfomation_Second.SendVoiceEnabled_Second();
                voiceObjectCreated_Second = voiceChatInfomation_Second.SendVoiceobjectCreated_Second();
                voiceChatObjectAudio_Second = voiceChatObject_Second.GetComponent<AudioSource>();
                break;
            }
            Debug.Log("VoiceObjectCreated : " + voiceObjectCreated_First);
            Debug.Log("VoiceObjectEnabled : " + voiceEnabled_First);
        } else if(voiceChatObjectList.Length == 2) {
            foreach (GameObject voiceChat_obj in voiceChatObjectList) {
                switch(voiceChat_obj.GetComponent<PhotonView>().PlayerId) {
                    case 1:
                    voiceChatObject_First = voiceChat_obj;
                    voiceChatInfomation_First = voiceChatObject_First.GetComponent<VoiceChatInfomation>();
                    voiceEnabled_First = voiceChatInfomation_First.SendVoiceEnabled_First();
                    voiceObjectCreated_First = voiceChatInfomation_First.SendVoiceobjectCreated_First();
                    Debug.Log("ボイスオブジェクト作成");
                    voiceChatObjectAudio_First = voiceChatObject_First.GetComponent<AudioSource>();
                    break;
                    case 2:
                    voiceChatObject_Second = voiceChat_obj;
                    voiceChatInfomation_Second = voiceChatObject_Second.GetComponent<VoiceChatInfomation>();
                    voiceEnabled_Second = voiceChatInfomation_Second.SendVoiceEnabled_Second();
                    voiceObjectCreated_Second = voiceChatInfomation_Second.SendVoiceobjectCreated_Second();
                    voiceChatObjectAudio_Second = voiceChatObject_Second.GetComponent<AudioSource>();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Rescans at once, and the zero count also lets Update scan again on a later frame when the
    /// tagged count changes.
    /// </summary>
    void OnPhotonPlayerConnected(PhotonPlayer player) {
        
        if(player.NickName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER) {
            count = 0;
            GetVoiceObject();
        }
    }

    /// <summary>
    /// On a non-master client, the second slot's flag moves to the first slot, in step with
    /// VoiceChatInfomation renumbering a slot-2 object as slot 1. The second slot's flag is cleared
    /// on every client.
    /// </summary>
    void OnPhotonPlayerDisconnected(PhotonPlayer player) {
        if(player.NickName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER) {
            count = 0;
            Debug.Log("0にした");
            if(!isMaster) {
                voiceEnabled_First = voiceEnabled_Second;
            }
            voiceEnabled_Second = false;
        }
    }
}
