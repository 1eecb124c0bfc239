/*
 * Runs a solo paint match against a CPU side. Most shared state lives in static VariableScripts
 * fields, which this class reads and writes alongside the sibling Solo_TimeManager,
 * VariableScripts and SliderManager components it fetches in Start. Update starts play once both
 * stand-by flags are set, updates the retry images after the game ends, and handles keyboard
 * shortcuts. Button handlers write the selected side's settings. The retry and gallery resets
 * first rebuild the Solo_PlayerStatus list through GetPlayerCube, then reset each entry and the
 * sibling components. Photon callbacks handle quitting, leaving the room and refreshing the name
 * labels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Solo_PaintTheAreaManager : MonoBehaviour
{
    /// <summary>
    /// Caps the characters shown per name in PlayerName_Update; a 14-character name is cut to its
    /// first 10.
    /// </summary>
    const int MAXDISPLAYNAME = 10;
    [SerializeField]
    TMP_Text waitingText;
    [SerializeField]
    TMP_Text mineText_1P;
    [SerializeField]
    TMP_Text mineText_2P;
    [SerializeField]
    TMP_Text colorName_1P;
    [SerializeField]
    TMP_Text colorName_2P;
    [SerializeField]
    GameObject titleBtn;
    [SerializeField]
    GameObject exitBtn;
    [SerializeField]
    GameObject retryBtn;
    [SerializeField]
    AudioClip waitingBGM;
    [SerializeField]
    AudioClip playingBGM;
    [SerializeField]
    Image RetryImage_F;
    [SerializeField]
    Image RetryImage_S;
    [SerializeField]
    GameObject optionsObject;
    [SerializeField]
    GameObject settingOKBackground;
    [SerializeField]
    GameObject settingOKText;
    [SerializeField]
    OptionSettingTime optionSettingTime;
    [SerializeField]
    GameObject watchingText_obj;
    [SerializeField]
    GameObject[] healEffectObj_arr;

    
    [SerializeField]
    GameObject[] selectedText_obj_arr;

    /// <summary>
    /// Guards the one-time start-of-play block in Update. The stand-by flags stay true, so without
    /// it the BGM would restart every frame. ClickedRetryBtn clears it to allow the block to run
    /// again.
    /// </summary>
    bool waitingTextUpdate = false;
    Color offColor;
    Color onColor;
    Solo_TimeManager solo_TimeManager;

    VariableScripts variableScripts;
    SliderManager sliderManager;
    AudioSource selectSE = null;
    AudioSource BGM = null;
    /// <summary>
    /// While true, Update calls ResetGalleryStates every frame on a gallery client. That method and
    /// the FinishGalleryReset RPC clear it.
    /// </summary>
    bool galleryResetFlag_bool = false;
    List<Solo_PlayerStatus> solo_PlayerStatus_list;

    EventSystem eventSystem;
    /// <summary>
    /// Set only by ClickedExitBtn, so OnDisconnectedFromPhoton quits the application only when this
    /// client chose to exit.
    /// </summary>
    bool yourselfDisconnected_bool = false;

    // Use this for initialization
    void Start()
    {
        // offColor is the dim grey a retry image shows until that player's Retry flag is set.
        offColor = new Color(0.3f,0.3f,0.3f);
        onColor = new Color(1f,1f,1f);

        solo_TimeManager = this.GetComponent<Solo_TimeManager>();

        variableScripts = this.GetComponent<VariableScripts>();
        sliderManager = this.GetComponent<SliderManager>();

        selectSE = GameObject.Find("SoundObjects/SEObject").GetComponent<AudioSource>();
        BGM = GameObject.Find("SoundObjects/BGMObject").GetComponent<AudioSource>();

        eventSystem = FindObjectOfType<EventSystem>();

        colorName_1P.text = "";
        colorName_2P.text = "";

        // Heal effects are only meaningful with limited ink. InkLimited_Update can switch them
        // back on later.
        if( !VariableScripts.InkLimited_bool ){
            foreach( GameObject g in healEffectObj_arr ){
                g.SetActive(false);
            }
        }
    }

    public void GetPlayerCube(){//使用したプレイヤーを追跡し，後でステータスを変更する
        // The list is rebuilt from scratch on every call, so repeated calls never leave stale or
        // duplicate entries.
        solo_PlayerStatus_list = new List<Solo_PlayerStatus>();
        Scene scene = SceneManager.GetSceneByBuildIndex(SceneManager.GetActiveScene().buildIndex);
        scene.GetRootGameObjects();
        // FindObjectsOfType returns only active objects, so a deactivated status is missed by the
        // later ResetValue loops.
        System.Object[] solo_PlayerStatus_arr = FindObjectsOfType(typeof(Solo_PlayerStatus));
        foreach(Solo_PlayerStatus p in solo_PlayerStatus_arr){
            solo_PlayerStatus_list.Add(p);
        }
    }

    // Update is called once per frame
    void Update()
    {
        //タイトルボタンを押したときの処理
        if(Input.GetKeyDown(KeyCode.T)|| Input.GetKeyDown(KeyCode.Escape)){
            selectSE.Play();
            ClickedTitleBtn();
        }

        if(Input.GetKeyDown(KeyCode.B)){
            StartCoroutine( BGM_SE_MuteManagement.MuteStateChange() );
            Debug.Log("AudioSetting_Canvas.MixerChange()");
        }

        //全員が準備OKかどうかを判断する
        if(VariableScripts.StandByOK_bool_1P && VariableScripts.StandByOK_bool_2P){
            // Both flags stay true for the whole round, so this block runs once per round until a
            // retry clears waitingTextUpdate.
            if(!waitingTextUpdate){
                VariableScripts.MaxPlayerCompleted = true;

                waitingText.text = "";
                waitingTextUpdate = true;
                BGM.clip = playingBGM;
                BGM.Play();
                // Only a client whose name is the player attribute collects statuses here. Gallery
                // clients collect them in ResetGalleryStates.
                if(PhotonNetwork.playerName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER)
                    GetPlayerCube();
            }
        }

        if(VariableScripts.GameFinish){
            RetryImageUpdate();
        }

        // Start empties these labels, so the first frame fills them from the statics. If the
        // static name is still empty, this check repeats every frame.
        if( colorName_1P.text == ""){
            colorName_1P.text = VariableScripts.PlayerColorName_1P;
            colorName_2P.text = VariableScripts.PlayerColorName_2P;

            Debug.Log("入ってないことを検知");
        }

        if(galleryResetFlag_bool){
            if(PhotonNetwork.playerName == VariableScripts.PLAYER_ATTRIBUTE_GALLERY){
                ResetGalleryStates();
            }
        }

        if(Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.F)){
            Debug.Log("1P Color : " + VariableScripts.PlayerColorName_1P);
            Debug.Log("2P Color : " + VariableScripts.PlayerColorName_2P);
        }

        // R reloads build index 4 directly, skipping the retry reset path.
        if(Input.GetKeyDown(KeyCode.R)){
            SceneManager.LoadScene(4);
        }
    }

    public void ClickedTitleBtn(){//Titleボタンを押したときの処理
        selectSE.Play();
        SceneManager.LoadScene(0);
    }

    public void ClickedExitBtn(){
        selectSE.Play();
        yourselfDisconnected_bool = true;

        eventSystem.enabled = false;
        Application.Quit();
    }

    /// <summary>
    /// f selects the side being configured. ClickedBrushSizeBtn reads ImCPU to choose which brush
    /// size to write. Marker index 1 is shown for true and index 0 for false.
    /// </summary>
    public void ClickedPlayerColorBtn(bool f){
        VariableScripts.ImCPU = f;
        selectSE.Play();
        if(f){
            selectedText_obj_arr[0].SetActive(false);
            selectedText_obj_arr[1].SetActive(true);
        }else{
            selectedText_obj_arr[0].SetActive(true);
            selectedText_obj_arr[1].SetActive(false);
        }
    }

    public void ClickedRetryBtn(){
        // The list is refreshed before the ResetValue loop below so that the loop covers the
        // statuses currently in the scene.
        GetPlayerCube();
        selectSE.Play();
        
        // Selection returns to the 1P side, so the next brush click writes BrushSize_1P.
        ClickedPlayerColorBtn(false);

        waitingTextUpdate = false;
        titleBtn.SetActive(false);
        exitBtn.SetActive(false);
        retryBtn.SetActive(false);
        settingOKText.SetActive(false);
        settingOKBackground.SetActive(false);

        VariableScripts.PlayerStatus_1P = true;
        // Both stand-by flags are forced true, so the next Update re-enters the start-of-play
        // block without waiting.
        VariableScripts.StandByOK_bool_1P = true;
        VariableScripts.PlayerStatus_2P = true;
        VariableScripts.StandByOK_bool_2P = true;

        variableScripts.ResetFlag();
        solo_TimeManager.ResetValue();
        int i = 0;
        foreach(Solo_PlayerStatus s in solo_PlayerStatus_list){
            i++;
            Debug.Log("ステータスの数 : " + i);
            s.ResetValue();
        }
        sliderManager.ResetSlider();
        optionSettingTime.ResetTime();

        VariableScripts.ScratchFlag = true;
        VariableScripts.CommunicationFlag = true;
    }

    public void ClickedSettingOKBtn(){
        VariableScripts.PlayerSettingEnabled_1P = true;
        VariableScripts.PlayerSettingEnabled_2P = true;
        VariableScripts.ImCPU = false;
        selectSE.Play();
    }

    /// <summary>
    /// Example: with ImCPU false and f = 2, BrushSize_1P becomes 2. After
    /// ClickedPlayerColorBtn(true), the same click sets BrushSize_2P instead.
    /// </summary>
    public void ClickedBrushSizeBtn(float f){
        if( !VariableScripts.ImCPU){
            VariableScripts.BrushSize_1P = f;
        }else{
            VariableScripts.BrushSize_2P = f;
        }
        selectSE.Play();
    }

    public void InkLimited_Update(bool b){
        if( b ){
            foreach(GameObject g in healEffectObj_arr){
                g.SetActive( true );
            }
        }else{
            foreach(GameObject g in healEffectObj_arr){
                g.SetActive( false );
            }
        }
    }

    /// <summary>
    /// Called each frame once GameFinish is set. Each image takes that player's RGB from the
    /// statics when they have asked to retry, or offColor otherwise.
    /// </summary>
    void RetryImageUpdate(){
        if(VariableScripts.Retry_1P){
            RetryImage_F.color = new Color(VariableScripts.PlayerColor_1P_R,VariableScripts.PlayerColor_1P_G,VariableScripts.PlayerColor_1P_B);
        }else{
            RetryImage_F.color = offColor;
        }

        if(VariableScripts.Retry_2P){
            RetryImage_S.color = new Color(VariableScripts.PlayerColor_2P_R,VariableScripts.PlayerColor_2P_G,VariableScripts.PlayerColor_2P_B);
        }else{
            RetryImage_S.color = offColor;
        }
    }

    /// <summary>
    /// Gallery counterpart of the retry reset. It leaves the stand-by flags and end buttons alone
    /// and clears galleryResetFlag_bool at the end, so Update runs it only once per raise.
    /// </summary>
    void ResetGalleryStates(){
        GetPlayerCube();
        foreach(Solo_PlayerStatus s in solo_PlayerStatus_list){
            s.ResetValue();
        }
        variableScripts.ResetFlag();
        solo_TimeManager.ResetValue();
        variableScripts.ResetFlag();
        solo_TimeManager.ResetValue();
        sliderManager.ResetSlider();
        optionSettingTime.ResetTime();

        VariableScripts.ScratchFlag = true;
        settingOKText.SetActive(false);
        settingOKBackground.SetActive(false);
        galleryResetFlag_bool = false;
    }

    [PunRPC]
    void FinishGalleryReset(){
        galleryResetFlag_bool = false;
    }

    /// <summary>
    /// Each name is cut to min(length, MAXDISPLAYNAME). "CPU" has 3 characters and is shown whole,
    /// while a 12-character name keeps characters 0 to 9. A null MyName would throw at .Length.
    /// </summary>
    public void PlayerName_Update(){
        string myName = VariableScripts.MyName;
        string cpuName = "CPU";
        int myNameLength = MAXDISPLAYNAME;
        int cpuNameLength = MAXDISPLAYNAME;
        if( myName.Length < MAXDISPLAYNAME ){
            myNameLength = myName.Length;
        }
        if( cpuName.Length < MAXDISPLAYNAME ){
            cpuNameLength = cpuName.Length;
        }
        mineText_1P.text = "- "+myName.Substring(0,myNameLength)+" -";
        mineText_2P.text = "- "+cpuName.Substring(0,cpuNameLength)+" -";
    }

    //Photon切断時のイベント
    void OnDisconnectedFromPhoton()
    {
        if(yourselfDisconnected_bool)
            Application.Quit();
    }

    //退室したらタイトルに戻る
    void OnLeftRoom()
    {
        // The voice manager clone is destroyed before the title scene, build index 0, is loaded.
        Destroy(GameObject.Find("PUNVoiceManagerObject(Clone)"));
        SceneManager.LoadScene(0);
    }

    public void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable i_propertiesThatChanged)
    {
        //何かしらのプロパティが更新されたら毎回呼ばれる
        Debug.Log("Master変更");
        // Any room property change redraws both name labels, so a changed MyName appears here.
        PlayerName_Update();
    }
}
