/*
 * Keeps the voice-chat buttons and speaker icons for two player slots in step with the send flags
 * held by the VoiceChatInfomation components on objects tagged VoiceObject. Start fills the
 * four-image list, paints the first state from VoiceChatManager.VoiceChatStates and marks the
 * local slot "You". It then finds the voice objects and calls ClickedVoiceChatBtn once, which,
 * when a microphone exists, flips the flag of the slot named by PlayerID. Update polls the flags
 * every frame and repaints only when they differ from the last painted pair. ScratchColorChange
 * does the same, then repaints unconditionally with freshly read player colours.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class VoiceChatBtn : MonoBehaviour {
    [SerializeField] private VoiceChatManager voiceChatManager;
    /// <summary>
    /// The 1P button and its option-canvas copy always get the same colour, as do the two 2P
    /// images; Start stores them in btnImageList in the order 1P, 1P option, 2P, 2P option, and
    /// every painter relies on those indices.
    /// </summary>
    [SerializeField] private Image voiceChatBtn_1P;
    [SerializeField] private Image voiceChatBtn_2P;
    [SerializeField] private Image voiceChatBtn_1P_OptionCanvs;
    [SerializeField] private Image voiceChatBtn_2P_OptionCanvs;
    [SerializeField] private Image voicechatYourImage_1P;
    [SerializeField] private Image voicechatYourImage_2P;
    /// <summary>
    /// A slot whose flag is false shows silencer in its icon; a slot whose flag is true shows
    /// speaker.
    /// </summary>
    [SerializeField] private Sprite silencer;
    [SerializeField] private Sprite speaker;
    [SerializeField] private TMP_Text mineText_1P;
    [SerializeField] private TMP_Text mineText_2P;

    /// <summary>
    /// Matches the four cases of the switch in Start; any index past 3 falls through the switch and
    /// adds nothing to the list.
    /// </summary>
    private const int BTNNUM = 4;
    /// <summary>
    /// Dark grey painted on a slot's two buttons while that slot's flag is false.
    /// </summary>
    private Color offColor = new Color(0.3f, 0.3f, 0.3f);
    private Color onColor = new Color();
    /// <summary>
    /// Slot colours built from VariableScripts; whenever either equals Color.black, Update and
    /// ScratchColorChange read them again.
    /// </summary>
    private Color onColor_F = new Color();
    private Color onColor_S = new Color();
    private Image thisImage = null;
    private string thisObjectName = null;
    private AudioSource selectSE;
    private List<Image> btnImageList;

    private bool isMaster;

    private bool monitoring_F;
    private bool monitoring_S;

    [SerializeField] private PhotonView m_photonView;

    private GameObject[] voiceChatObjectList;
    private GameObject voiceChatObject_1P = null;
    private GameObject voiceChatObject_2P = null;
    private VoiceChatInfomation VCInfo_1P = null;
    private VoiceChatInfomation VCInfo_2P = null;
    /// <summary>
    /// Chooses which slot the local click flips (1 flips 1P, 2 flips 2P) and which slots Update
    /// polls (0 polls both, 1 polls only 2P, 2 polls only 1P).
    /// </summary>
    public int PlayerID;

    /// <summary>
    /// Only exchanged in OnPhotonSerializeView.
    /// </summary>
    bool voiceStatusChange_1P_bool;
    bool voiceStatusChange_2P_bool;

    bool onlyAwake_bool;
    /// <summary>
    /// Last flag pair painted by the polling code; a repaint happens only when a freshly read flag
    /// differs. Because Start sets them false, the first poll that reads true triggers a paint.
    /// </summary>
    bool reverseChecker_1P_bool;
    bool reverseChecker_2P_bool;

    /// <summary>
    /// Current flag per slot, written by polling, by ClickedVoiceChatBtn and by the disconnect
    /// handler, and passed to BtnImageChange.
    /// </summary>
    bool voiceChat1P_bool;
    bool voiceChat2P_bool;
    
    // Start is called before the first frame update
    void Start() {
        // Read once here; OnPhotonPlayerDisconnected later sets it to true when this client takes
        // over the first slot.
        isMaster = PhotonNetwork.isMasterClient;

        btnImageList = new List<Image>();

        thisImage = GetComponent<Image>();
        thisObjectName = gameObject.name;

        voiceStatusChange_1P_bool = false;
        voiceStatusChange_2P_bool = false;

        onlyAwake_bool = false;

        reverseChecker_1P_bool = false;
        reverseChecker_2P_bool = false;

        voiceChat1P_bool = false;
        voiceChat2P_bool = false;

        selectSE = GameObject.Find("SoundObjects/SEObject").GetComponent<AudioSource>();

        // Color(r, g, b) gives alpha 1, so these equal Color.black exactly when all three stored
        // components are 0, which Update checks for.
        onColor_F = new Color(VariableScripts.PlayerColor_1P_R, VariableScripts.PlayerColor_1P_G, VariableScripts.PlayerColor_1P_B);
        onColor_S = new Color(VariableScripts.PlayerColor_2P_R, VariableScripts.PlayerColor_2P_G, VariableScripts.PlayerColor_2P_B);

        // The switch fixes the list order: indices 0 and 1 are the 1P images, indices 2 and 3 the
        // 2P images.
        for(int i = 0; i < BTNNUM; i++) {
            switch(i) {
                case 0:
                btnImageList.Add(voiceChatBtn_1P);break;
                case 1:
                btnImageList.Add(voiceChatBtn_1P_OptionCanvs);break;
                case 2:
                btnImageList.Add(voiceChatBtn_2P);break;
                case 3:
                btnImageList.Add(voiceChatBtn_2P_OptionCanvs);break;
            }
        }

        // Index 0 is the first slot's cached flag and index 1 the second's, as VoiceChatManager
        // keeps them. The else-if branches test a bool, so exactly one branch runs per slot.
        bool[] VoiceChatBoolArr = voiceChatManager.VoiceChatStates();

        if(VoiceChatBoolArr[0] == true) {
            btnImageList[0].color = onColor_F;
            btnImageList[1].color = onColor_F;
            voicechatYourImage_1P.sprite = speaker;
        } else if(VoiceChatBoolArr[0] == false) {
            btnImageList[0].color = offColor;
            btnImageList[1].color = offColor;
            voicechatYourImage_1P.sprite = silencer;
        }

        if(VoiceChatBoolArr[1] == true) {
            btnImageList[2].color = onColor_S;
            btnImageList[3].color = onColor_S;
            voicechatYourImage_2P.sprite = speaker;
        } else if(VoiceChatBoolArr[1] == false) {
            btnImageList[2].color = offColor;
            btnImageList[3].color = offColor;
            voicechatYourImage_2P.sprite = silencer;
        }

        // The master client is labelled as the 1P slot, every other client as 2P.
        if(PhotonNetwork.isMasterClient) {
            mineText_1P.text = "You";
            mineText_2P.text = "";
        } else {
            mineText_1P.text = "";
            mineText_2P.text = "You";
        }

        // Fills the slot fields before the click below, which reads them and scans again itself.
        GetVoiceObject();

        // Acts as one click at start-up: if the local slot's info reports true at this moment,
        // this call turns it off, and the reverse.
        ClickedVoiceChatBtn();
    }

    void Update() {

        // Each case reads flags from whichever slot infos are set, then compares them with the
        // reverseChecker pair. For PlayerID 0, reading 1P true against a stored false repaints
        // both slots and stores the new pair.
        switch(PlayerID) {
            case 0:
            if(VCInfo_1P != null) {
                voiceChat1P_bool = VCInfo_1P.SendVoiceEnabled_First();
            }
            if(VCInfo_2P != null) {
                voiceChat2P_bool = VCInfo_2P.SendVoiceEnabled_Second();
            }
            if(reverseChecker_1P_bool != voiceChat1P_bool || reverseChecker_2P_bool != voiceChat2P_bool) {
                BtnImageChange(voiceChat1P_bool, voiceChat2P_bool);
                reverseChecker_1P_bool = voiceChat1P_bool;
                reverseChecker_2P_bool = voiceChat2P_bool;
            }
            break;
            case 1:
            if(VCInfo_2P != null) {
                voiceChat2P_bool = VCInfo_2P.SendVoiceEnabled_Second();
            }
            if(reverseChecker_2P_bool != voiceChat2P_bool) {
                BtnImageChange(voiceChat1P_bool, voiceChat2P_bool);
                reverseChecker_2P_bool = voiceChat2P_bool;
            }
            break;
            case 2:
            if(VCInfo_1P != null) {
                voiceChat1P_bool = VCInfo_1P.SendVoiceEnabled_First();
            }
            if(reverseChecker_1P_bool != voiceChat1P_bool) {
                BtnImageChange(voiceChat1P_bool, voiceChat2P_bool);
                reverseChecker_1P_bool = voiceChat1P_bool;
            }
            break;
        }

        // Colours are refreshed after the polling, so new colours only show at the next repaint,
        // which needs a flag change.
        if(onColor_F == Color.black || onColor_S == Color.black) {
            onColor_F = new Color(VariableScripts.PlayerColor_1P_R, VariableScripts.PlayerColor_1P_G, VariableScripts.PlayerColor_1P_B);
            onColor_S = new Color(VariableScripts.PlayerColor_2P_R, VariableScripts.PlayerColor_2P_G, VariableScripts.PlayerColor_2P_B);
        }

    }

    /// <summary>
    /// Assigns voice objects to slots by PhotonView.PlayerId: 1 goes to the 1P slot and 2 to the 2P
    /// slot. A PlayerId of 0 schedules another scan one second later. Only one or two tagged
    /// objects are handled; with zero or three or more, nothing changes. Slot fields are not
    /// cleared first, so a slot keeps its earlier object when no current object matches it.
    /// </summary>
    public void GetVoiceObject() {
        voiceChatObjectList = GameObject.FindGameObjectsWithTag("VoiceObject");
        if(voiceChatObjectList.Length == 1) {
            int playerIDint = voiceChatObjectList[0].GetComponent<PhotonView>().PlayerId;
            switch(playerIDint) {
                case 0:
                StartCoroutine(Retry_GetVoiceObject());break;
                case 1:
                voiceChatObject_1P = voiceChatObjectList[0];
                VCInfo_1P = voiceChatObject_1P.GetComponent<VoiceChatInfomation>();break;
                case 2:
                voiceChatObject_2P = voiceChatObjectList[0];
                VCInfo_2P = voiceChatObject_2P.GetComponent<VoiceChatInfomation>();break;
            }
        } else if(voiceChatObjectList.Length == 2) {
            foreach (GameObject voiceChat_obj in voiceChatObjectList) {
                switch(voiceChat_obj.GetComponent<PhotonView>().PlayerId) {
                    // Each object that reads 0 starts its own retry coroutine, so two such objects
                    // start two retries.
                    case 0:StartCoroutine(Retry_GetVoiceObject());break;
                    case 1:
                    voiceChatObject_1P = voiceChat_obj;
                    VCInfo_1P = voiceChatObject_1P.GetComponent<VoiceChatInfomation>();break;
                    case 2:
                    voiceChatObject_2P = voiceChat_obj;
                    VCInfo_2P = voiceChatObject_2P.GetComponent<VoiceChatInfomation>();break;
                }
            }
        }
    }

    /// <summary>
    /// Does nothing at all, not even a repaint, unless at least one microphone device is listed.
    /// PlayerID 1 inverts the 1P flag in its VoiceChatInfomation and refreshes the 2P value;
    /// PlayerID 2 does the mirror image. Any other PlayerID only repaints the current pair. Case 1
    /// needs a slot-1 object and case 2 a slot-2 object.
    /// </summary>
    public void ClickedVoiceChatBtn() {
        if(Microphone.devices.Length >= 1) {
            GetVoiceObject();
            switch(PlayerID) {
                case 1:
                //1Pのプレイヤー
                VoiceChatInfomation VCInfo_1P = voiceChatObject_1P.GetComponent<VoiceChatInfomation>();
                // Inverts the value read: true becomes false and is then written back to the info.
                voiceChat1P_bool = !VCInfo_1P.SendVoiceEnabled_First();
                voiceChatObject_1P.GetComponent<VoiceChatInfomation>().ChangeEnabled_First(voiceChat1P_bool);
                if(voiceChatObject_2P != null) {
                    VoiceChatInfomation VCInfo_2P = voiceChatObject_2P.GetComponent<VoiceChatInfomation>();
                    voiceChat2P_bool = VCInfo_2P.SendVoiceEnabled_Second();
                }
                break;
                case 2: {
                //2Pのプレイヤー
                VoiceChatInfomation VCInfo_2P = voiceChatObject_2P.GetComponent<VoiceChatInfomation>();
                voiceChat2P_bool = !VCInfo_2P.SendVoiceEnabled_Second();
                voiceChatObject_2P.GetComponent<VoiceChatInfomation>().ChangeEnabled_Second(voiceChat2P_bool);
                if(voiceChatObject_1P != null) {
                    VoiceChatInfomation voiceChatInfomation_1P = voiceChatObject_1P.GetComponent<VoiceChatInfomation>();
                    voiceChat1P_bool = voiceChatInfomation_1P.SendVoiceEnabled_First();
                }
                break;
                }
            }

            // Repaints without updating the reverseChecker pair, so the next Update repaints again
            // if the new pair differs from the stored one.
            BtnImageChange(voiceChat1P_bool, voiceChat2P_bool);
            Debug.Log("ボタンの色変更送信");
        }
    }

    /// <summary>
    /// Sets all four button colours and both icons from the two flags on every call, whatever was
    /// shown before.
    /// </summary>
    public void BtnImageChange(bool voice_1P, bool voice_2P) {
        if(voice_1P == true) {
                btnImageList[0].color = onColor_F;
                btnImageList[1].color = onColor_F;
                voicechatYourImage_1P.sprite = speaker;
            } else {
                btnImageList[0].color = offColor;
                btnImageList[1].color = offColor;
                voicechatYourImage_1P.sprite = silencer;
            }

            if(voice_2P == true) {
                btnImageList[2].color = onColor_S;
                btnImageList[3].color = onColor_S;
                voicechatYourImage_2P.sprite = speaker;
            } else {
                btnImageList[2].color = offColor;
                btnImageList[3].color = offColor;
                voicechatYourImage_2P.sprite = silencer;
            }
    }

    /// <summary>
    /// The writer sends the 1P flag then the 2P flag, and the reader takes them in that same order;
    /// changing one side's order swaps the values.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {        
        if (stream.isWriting) {
            stream.SendNext(voiceStatusChange_1P_bool);
            stream.SendNext(voiceStatusChange_2P_bool);

        } else {
            voiceStatusChange_1P_bool = (bool)stream.ReceiveNext();
            voiceStatusChange_2P_bool = (bool)stream.ReceiveNext();
        }
    }

    /// <summary>
    /// Runs the slot handover only when the departing player's NickName equals
    /// PLAYER_ATTRIBUTE_PLAYER, but scans for voice objects again after any disconnect.
    /// </summary>
    void OnPhotonPlayerDisconnected(PhotonPlayer player) {
        if(player.NickName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER) {
            // A local player with that same name takes the first slot.
            if(PhotonNetwork.playerName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER) {
                PlayerID = 1;
            }
            // A client that was not master relabels itself as 1P; the master instead blanks the 2P
            // slot's buttons and icon.
            if(!isMaster) {
                mineText_1P.text = "You";
                mineText_2P.text = "";
                isMaster = true;
            } else {
                btnImageList[2].color = offColor;
                btnImageList[3].color = offColor;
                voicechatYourImage_2P.sprite = silencer;
            }
            // If the departing player was master, the 2P info and flag move into the 1P slot and
            // the 2P slot is cleared. For example, a 2P flag of true becomes 1P true with 2P
            // false, and the repaint shows that.
            if(player.IsMasterClient && VCInfo_2P != null) {
                VCInfo_1P = VCInfo_2P;
                VCInfo_2P = null;
                voiceChat1P_bool = voiceChat2P_bool;
                voiceChat2P_bool = false;
                BtnImageChange(voiceChat1P_bool, voiceChat2P_bool);
            } else if(!player.IsMasterClient && VCInfo_2P != null) {
                VCInfo_2P = null;
                voiceChat2P_bool = false;
                BtnImageChange(voiceChat1P_bool, voiceChat2P_bool);
                Debug.Log("目的地");
            }
        }
        
        GetVoiceObject();
    }

    /// <summary>
    /// Scans again after one second; the scan may start yet another retry, so the retries repeat
    /// each second while PlayerId reads 0.
    /// </summary>
    IEnumerator Retry_GetVoiceObject() {
        yield return new WaitForSeconds(1f);
        GetVoiceObject();
    }

    /// <summary>
    /// Reads the colours first so that the final repaint uses them. It then polls like Update and
    /// ends with an unconditional BtnImageChange, so a colour change shows even when no flag
    /// changed.
    /// </summary>
    public void ScratchColorChange() {
        onColor_F = new Color(VariableScripts.PlayerColor_1P_R, VariableScripts.PlayerColor_1P_G, VariableScripts.PlayerColor_1P_B);
        onColor_S = new Color(VariableScripts.PlayerColor_2P_R, VariableScripts.PlayerColor_2P_G, VariableScripts.PlayerColor_2P_B);
        switch(PlayerID) {
            case 0:
            if(VCInfo_1P != null) {
                voiceChat1P_bool = VCInfo_1P.SendVoiceEnabled_First();
            }
            if(VCInfo_2P != null) {
                voiceChat2P_bool = VCInfo_2P.SendVoiceEnabled_Second();
            }
            if(reverseChecker_1P_bool != voiceChat1P_bool || reverseChecker_2P_bool != voiceChat2P_bool) {
                BtnImageChange(voiceChat1P_bool, voiceChat2P_bool);
                reverseChecker_1P_bool = voiceChat1P_bool;
                reverseChecker_2P_bool = voiceChat2P_bool;
            }
            break;
            case 1:
            if(VCInfo_2P != null) {
                voiceChat2P_bool = VCInfo_2P.SendVoiceEnabled_Second();
            }
            if(reverseChecker_2P_bool != voiceChat2P_bool) {
                BtnImageChange(voiceChat1P_bool, voiceChat2P_bool);
                reverseChecker_2P_bool = voiceChat2P_bool;
            }
            break;
            case 2:
            if(VCInfo_1P != null) {
                voiceChat1P_bool = VCInfo_1P.SendVoiceEnabled_First();
            }
            if(reverseChecker_1P_bool != voiceChat1P_bool) {
                BtnImageChange(voiceChat1P_bool, voiceChat2P_bool);
                reverseChecker_1P_bool = voiceChat1P_bool;
            }
            break;
        }
        // Only applies when a colour is still black after the read at the top of this method.
        if(onColor_F == Color.black || onColor_S == Color.black) {
            onColor_F = new Color(VariableScripts.PlayerColor_1P_R, VariableScripts.PlayerColor_1P_G, VariableScripts.PlayerColor_1P_B);
            onColor_S = new Color(VariableScripts.PlayerColor_2P_R, VariableScripts.PlayerColor_2P_G, VariableScripts.PlayerColor_2P_B);
        }
        BtnImageChange(voiceChat1P_bool, voiceChat2P_bool);
    }
}
