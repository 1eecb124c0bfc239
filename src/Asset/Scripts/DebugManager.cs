/*
 * Shows a debug overlay of shared game state, toggled with Right Ctrl + D. Update flips debugFlag
 * and the canvas together. Each frame it then either rebuilds the text from VariableScripts, the
 * voice chat manager and the BGM clip, or clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DebugManager : MonoBehaviour
{
    [SerializeField] Canvas debugCanvas;
    [SerializeField] TMP_Text debugText;
    [SerializeField] VoiceChatManager voiceChatManager;
    GameObject[] voiceChatObjectList;

    [SerializeField] AudioSource BGM;

    /// <summary>
    /// Mirrors debugCanvas.enabled after the first toggle. Start sets it false without touching the
    /// canvas, so the canvas keeps its scene setting until then, while the text stays empty.
    /// </summary>
    bool debugFlag;
    // Start is called before the first frame update
    void Start()
    {
        debugFlag = false;
        // Collected once, so objects tagged VoiceObject that appear later are not in the array.
        voiceChatObjectList = GameObject.FindGameObjectsWithTag("VoiceObject");
    }
    // Update is called once per frame
    void Update()
    {
        // GetKey checks that Right Ctrl is held and GetKeyDown that D went down this frame, so
        // holding both toggles only once.
        if (Input.GetKey(KeyCode.RightControl) && Input.GetKeyDown(KeyCode.D))
        {
            if (debugFlag)
            {
                debugCanvas.enabled = false;
                debugFlag = false;
            }
            else
            {
                debugCanvas.enabled = true;
                debugFlag = true;
            }
        }

        // Runs every frame, so the text is rebuilt on every frame the overlay is on, not only when
        // a value changes.
        if (debugFlag)
        {
            DebugTextEnabled();
        }
        else
        {
            DebugTextDisEnabled();
        }
    }

    void DebugTextEnabled()
    {
        string F, S;
        // Both voice chat states come from voiceChatManager and are shown through their ToString.
        F = voiceChatManager.VoiceChatStates_F().ToString();
        S = voiceChatManager.VoiceChatStates_S().ToString();
        // N1 and N2 format with one and two decimals. The two ratios are Value_1P and Value_2P
        // each divided by MaxPixel. BGM must have a clip assigned, because its name is read on
        // every frame.
        debugText.text = "Your Master? : " + PhotonNetwork.isMasterClient.ToString() +
            "\nScratchFlag : " + VariableScripts.ScratchFlag.ToString() +
            "\nMaxPlayerCompleted : " + VariableScripts.MaxPlayerCompleted.ToString() +
            "\nGameStart : " + VariableScripts.GameStart.ToString() +
            "\nPlayerSetPosition : " + VariableScripts.PlayerSetPosition.ToString() +
            "\nResetStage : " + VariableScripts.ResetStage.ToString() +
            "\nGameTime : " + VariableScripts.GameTime.ToString("N1") +
            "\nCountdownTime : " + VariableScripts.CountDownTime.ToString("N1") +
            "\nBlue : " + VariableScripts.Value_1P.ToString() +
            "\nRed : " + VariableScripts.Value_2P.ToString() +
            "\nMaxPixel : " + VariableScripts.MaxPixel.ToString() +
            "\nRatio_B : " + (VariableScripts.Value_1P / VariableScripts.MaxPixel).ToString("N2") +
            "\nRatio_R : " + (VariableScripts.Value_2P / VariableScripts.MaxPixel).ToString("N2") +
            "\nPlayerStatus_1P : " + VariableScripts.PlayerStatus_1P.ToString() +
            "\nPlayerStatus_2P : " + VariableScripts.PlayerStatus_2P.ToString() +
            "\nCommunicationflag : " + VariableScripts.CommunicationFlag.ToString() +
            "\nPlayerSetPos_1P : " + VariableScripts.PlayerSetPos_1P.ToString() +
            "\nPlayerSetPos_2P : " + VariableScripts.PlayerSetPos_2P.ToString() +
            "\nBrushSize_1P : " + VariableScripts.BrushSize_1P.ToString() +
            "\nBrushSize_2P : " + VariableScripts.BrushSize_2P.ToString() +
            "\nF_VoiceChat : " + F +
            "\nS_VoiceChat : " + S +
            "\nGoal_F : " + VariableScripts.PlayerGoal_1P.ToString() +
            "\nGoal_S : " + VariableScripts.PlayerGoal_2P.ToString() +
            "\nStandBy1P : " + VariableScripts.StandByOK_bool_1P.ToString() +
            "\nStandBy2P : " + VariableScripts.StandByOK_bool_2P.ToString() +
            "\nPlayingBGM : " + BGM.clip.name.ToString() +
            "\nInk_1P : " + VariableScripts.InkAmount_1P_int +
            "\nInk_2P : " + VariableScripts.InkAmount_2P_int +
            "\nRePaintEnabled : " + VariableScripts.RePaintObjCreateEnabled_bool +
            "\nColorInfinited : " + VariableScripts.InkLimited_bool +
            "\nPlayerCollision : " + VariableScripts.PlayerCollision_bool +
            "\nCountDown : " + VariableScripts.CountDown_bool
            ;
    }

    /// <summary>
    /// Called every frame while the overlay is off, keeping the text empty.
    /// </summary>
    void DebugTextDisEnabled()
    {

        debugText.text = "";
    }

    /// <summary>
    /// Takes no parameter and does nothing.
    /// </summary>
    void OnPhotonPlayerConnected()
    {
    }
}
