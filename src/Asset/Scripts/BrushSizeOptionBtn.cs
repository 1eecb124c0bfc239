/*
 * Shows, on two rows of five button images, which brush size each player has chosen, and lets the
 * local player choose one. Entries 0–4 of btnImageList show the first player's size in color_F and
 * entries 5–9 show the second player's size in color_S. The private BtnImageChange overload paints
 * them from the shared VariableScripts values. Start and the first Update pass paint both rows;
 * later frames repaint only the other player's row, picked by monitoring_F or monitoring_S. Each
 * click handler sends the size to the master client by RPC, stores it locally and repaints its own
 * row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BrushSizeOptionBtn : MonoBehaviour
{
    /// <summary>
    /// Number of leading btnImageList entries that the Image overload of BtnImageChange walks. The
    /// float overload reaches index 9, so the list needs at least ten entries.
    /// </summary>
    private const int BTNNUM = 3;

    /// <summary>
    /// The five sizes in row order: S, M, L, 2L and 3L map to positions 0 to 4 (5 to 9 in the
    /// second row). Every switch matches them by exact float equality, so a stored size such as
    /// 0.7f hits the default case and highlights nothing.
    /// </summary>
    private const float BRUSHSIZE_S = 0.5f;
    private const float BRUSHSIZE_M = 0.75f;
    private const float BRUSHSIZE_L = 1f;
    private const float BRUSHSIZE_2L = 1.25f;
    private const float BRUSHSIZE_3L = 1.5f;

    /// <summary>
    /// Images handed to the Image overload of BtnImageChange. One of them only counts as a match if
    /// it is among the first BTNNUM entries of btnImageList.
    /// </summary>
    [SerializeField] private Image BrushSizeImage_S, BrushSizeImage_M, BrushSizeImage_L, BrushSizeImage_2L, BrushSizeImage_3L;
    /// <summary>
    /// Photon view through which the click handlers send their brush-size RPCs.
    /// </summary>
    [SerializeField] private PhotonView variableScript_photonView;

    /// <summary>
    /// Played once after every brush-size click, whatever size was passed.
    /// </summary>
    [SerializeField] AudioSource selectSE;

    /// <summary>
    /// Two rows of button images: entries 0–4 for the first player and 5–9 for the second. Entries
    /// past index 9 are never touched.
    /// </summary>
    [SerializeField] List<Image> btnImageList;
    [SerializeField] Button[] brushSizeBtn_arr;

    /// <summary>
    /// One-shot flag: false until the first Update has built the player colours and painted both
    /// rows.
    /// </summary>
    private bool update;
    /// <summary>
    /// Local copy of the master role. Start and OnEnable set it from PhotonNetwork.isMasterClient,
    /// and OnPhotonPlayerDisconnected forces it to true. The per-frame repaint and the click
    /// handlers' repaint use it to choose a row.
    /// </summary>
    private bool isMaster;

    /// <summary>
    /// After Start exactly one of these is true. A non-master client gets monitoring_F and mirrors
    /// BrushSize_1P into entries 0–4 each frame. The master gets monitoring_S and mirrors
    /// BrushSize_2P into entries 5–9.
    /// </summary>
    private bool monitoring_F = false;
    private bool monitoring_S = false;

    /// <summary>
    /// Highlight colours for the first and second row. They hold default(Color), all components
    /// zero, until Update's first pass or ScratchColorChange builds them from the VariableScripts
    /// RGB values with alpha 1.
    /// </summary>
    Color color_F, color_S;
    /// <summary>
    /// Sets the role flags, then paints both saved sizes. The first player's size goes to the first
    /// row on the master and to the second row elsewhere, and BrushSize_2P goes to the other row.
    /// color_F and color_S are still default here, so Update's first pass paints again with real
    /// colours.
    /// </summary>
    private void Start()
    {
        update = false;
        if (PhotonNetwork.isMasterClient)
        {
            monitoring_F = false;
            monitoring_S = true;
            isMaster = true;
        }
        else
        {
            monitoring_F = true;
            monitoring_S = false;
            isMaster = false;
        }
        // Example: BrushSize_1P = 1.25f on the master hits the 2L case. The Image overload runs
        // with BrushSizeImage_2L, then entry 3 gets color_F and entries 0, 1, 2 and 4 get
        // offColor.
        switch (VariableScripts.BrushSize_1P)
        {
            case BRUSHSIZE_S:
                BtnImageChange(BrushSizeImage_S);
                BtnImageChange(BRUSHSIZE_S, isMaster);
                break;
            case BRUSHSIZE_M:
                BtnImageChange(BrushSizeImage_M);
                BtnImageChange(BRUSHSIZE_M, isMaster);
                break;
            case BRUSHSIZE_L:
                BtnImageChange(BrushSizeImage_L);
                BtnImageChange(BRUSHSIZE_L, isMaster);
                break;
            case BRUSHSIZE_2L:
                BtnImageChange(BrushSizeImage_2L);
                BtnImageChange(BRUSHSIZE_2L, isMaster);
                break;
            case BRUSHSIZE_3L:
                BtnImageChange(BrushSizeImage_3L);
                BtnImageChange(BRUSHSIZE_3L, isMaster);
                break;
            default:
                break;
        }
        //BrushSize_2P
        switch (VariableScripts.BrushSize_2P)
        {
            case BRUSHSIZE_S:
                BtnImageChange(BrushSizeImage_S);
                // !isMaster sends the second player's size to the row the first player's size did
                // not use, so the two switches here never write the same row.
                BtnImageChange(BRUSHSIZE_S, !isMaster);
                break;
            case BRUSHSIZE_M:
                BtnImageChange(BrushSizeImage_M);
                BtnImageChange(BRUSHSIZE_M, !isMaster);
                break;
            case BRUSHSIZE_L:
                BtnImageChange(BrushSizeImage_L);
                BtnImageChange(BRUSHSIZE_L, !isMaster);
                break;
            case BRUSHSIZE_2L:
                BtnImageChange(BrushSizeImage_2L);
                BtnImageChange(BRUSHSIZE_2L, !isMaster);
                break;
            case BRUSHSIZE_3L:
                BtnImageChange(BrushSizeImage_3L);
                BtnImageChange(BRUSHSIZE_3L, !isMaster);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// VariavleScriptの更新に時差が発生するため、Updateで対応
    /// </summary>
    private void Update()
    {
        // Runs on the first frame only. It builds both highlight colours from the RGB channels in
        // VariableScripts, then repaints both rows.
        if (!update)
        {
            color_F = new Color(VariableScripts.PlayerColor_1P_R, VariableScripts.PlayerColor_1P_G, VariableScripts.PlayerColor_1P_B);
            color_S = new Color(VariableScripts.PlayerColor_2P_R, VariableScripts.PlayerColor_2P_G, VariableScripts.PlayerColor_2P_B);
            switch (VariableScripts.BrushSize_1P)
            {
                case BRUSHSIZE_S:
                    BtnImageChange(BrushSizeImage_S);
                    // The first player's size goes to the first row on the master and to the
                    // second row on other clients. BrushSize_2P below always goes to the second
                    // row. On a non-master client both switches therefore write entries 5–9, the
                    // later one winning, and the monitoring step below paints the first player's
                    // size into entries 0–4 in the same frame.
                    BtnImageChange(BRUSHSIZE_S, PhotonNetwork.isMasterClient);
                    break;
                case BRUSHSIZE_M:
                    BtnImageChange(BrushSizeImage_M);
                    BtnImageChange(BRUSHSIZE_M, PhotonNetwork.isMasterClient);
                    break;
                case BRUSHSIZE_L:
                    BtnImageChange(BrushSizeImage_L);
                    BtnImageChange(BRUSHSIZE_L, PhotonNetwork.isMasterClient);
                    break;
                case BRUSHSIZE_2L:
                    BtnImageChange(BrushSizeImage_2L);
                    BtnImageChange(BRUSHSIZE_2L, PhotonNetwork.isMasterClient);
                    break;
                case BRUSHSIZE_3L:
                    BtnImageChange(BrushSizeImage_3L);
                    BtnImageChange(BRUSHSIZE_3L, PhotonNetwork.isMasterClient);
                    break;
                default:
                    break;
            }
            //BrushSize_2P
            switch (VariableScripts.BrushSize_2P)
            {
                case BRUSHSIZE_S:
                    BtnImageChange(BrushSizeImage_S);
                    BtnImageChange(BRUSHSIZE_S, false);
                    break;
                case BRUSHSIZE_M:
                    BtnImageChange(BrushSizeImage_M);
                    BtnImageChange(BRUSHSIZE_M, false);
                    break;
                case BRUSHSIZE_L:
                    BtnImageChange(BrushSizeImage_L);
                    BtnImageChange(BRUSHSIZE_L, false);
                    break;
                case BRUSHSIZE_2L:
                    BtnImageChange(BrushSizeImage_2L);
                    BtnImageChange(BRUSHSIZE_2L, false);
                    break;
                case BRUSHSIZE_3L:
                    BtnImageChange(BrushSizeImage_3L);
                    BtnImageChange(BRUSHSIZE_3L, false);
                    break;
                default:
                    break;
            }
            // Set last, so the block never runs again even when both sizes fall to the default
            // case.
            update = true;
        }
        // Every frame the other player's row is repainted from VariableScripts, so a size changed
        // by the other client shows up as soon as the shared value changes. With monitoring_F,
        // !isMaster is true and BrushSize_1P lands in entries 0–4. With monitoring_S, !isMaster is
        // false and BrushSize_2P lands in entries 5–9.
        if (monitoring_F)
        {
            BtnImageChange(VariableScripts.BrushSize_1P, !isMaster);
        }
        else if (monitoring_S)
        {
            BtnImageChange(VariableScripts.BrushSize_2P, !isMaster);
        }

    }

    #region ブラシサイズ選択訂正
    /// <summary>
    /// All five brush-size handlers do the same thing with the size f passed in. On the master, f
    /// becomes BrushSize_1P; on any other client it becomes BrushSize_2P. In both cases the handler
    /// first sends the matching RPC with f to the master client, then repaints with isMaster
    /// choosing the row. f must equal one of the five size constants exactly, or the repaint
    /// changes nothing. The select sound plays either way.
    /// </summary>
    public void ClickedBrushSizeBtn_S(float f)
    {
        if (PhotonNetwork.isMasterClient)
        {
            // The RPC targets the master client even when this client is the master. The local
            // static is then written directly as well, so the repaint on the next line already
            // sees f.
            variableScript_photonView.RPC("RPC_BrushSize_1P_Change", PhotonTargets.MasterClient, f);
            VariableScripts.BrushSize_1P = f;
            BtnImageChange(VariableScripts.BrushSize_1P, isMaster);
        }
        else
        {
            // A non-master client sends its size as the second player's and repaints with
            // isMaster, normally false, which means entries 5–9.
            variableScript_photonView.RPC("RPC_BrushSize_2P_Change", PhotonTargets.MasterClient, f);
            VariableScripts.BrushSize_2P = f;
            BtnImageChange(VariableScripts.BrushSize_2P, isMaster);
        }
        selectSE.Play();
    }
    /// <summary>
    /// Same steps as ClickedBrushSizeBtn_S; the size comes only from f.
    /// </summary>
    public void ClickedBrushSizeBtn_M(float f)
    {
        if (PhotonNetwork.isMasterClient)
        {
            variableScript_photonView.RPC("RPC_BrushSize_1P_Change", PhotonTargets.MasterClient, f);
            VariableScripts.BrushSize_1P = f;
            BtnImageChange(VariableScripts.BrushSize_1P, isMaster);
        }
        else
        {
            variableScript_photonView.RPC("RPC_BrushSize_2P_Change", PhotonTargets.MasterClient, f);
            VariableScripts.BrushSize_2P = f;
            BtnImageChange(VariableScripts.BrushSize_2P, isMaster);
        }
        selectSE.Play();
    }
    /// <summary>
    /// Same steps as ClickedBrushSizeBtn_S; the size comes only from f.
    /// </summary>
    public void ClickedBrushSizeBtn_L(float f)
    {
        if (PhotonNetwork.isMasterClient)
        {
            variableScript_photonView.RPC("RPC_BrushSize_1P_Change", PhotonTargets.MasterClient, f);
            VariableScripts.BrushSize_1P = f;
            BtnImageChange(VariableScripts.BrushSize_1P, isMaster);
        }
        else
        {
            variableScript_photonView.RPC("RPC_BrushSize_2P_Change", PhotonTargets.MasterClient, f);
            VariableScripts.BrushSize_2P = f;
            BtnImageChange(VariableScripts.BrushSize_2P, isMaster);
        }
        selectSE.Play();
    }
    /// <summary>
    /// Same steps as ClickedBrushSizeBtn_S; the size comes only from f.
    /// </summary>
    public void ClickedBrushSizeBtn_2L(float f)
    {
        if (PhotonNetwork.isMasterClient)
        {
            variableScript_photonView.RPC("RPC_BrushSize_1P_Change", PhotonTargets.MasterClient, f);
            VariableScripts.BrushSize_1P = f;
            BtnImageChange(VariableScripts.BrushSize_1P, isMaster);
        }
        else
        {
            variableScript_photonView.RPC("RPC_BrushSize_2P_Change", PhotonTargets.MasterClient, f);
            VariableScripts.BrushSize_2P = f;
            BtnImageChange(VariableScripts.BrushSize_2P, isMaster);
        }
        selectSE.Play();
    }
    /// <summary>
    /// Same steps as ClickedBrushSizeBtn_S; the size comes only from f.
    /// </summary>
    public void ClickedBrushSizeBtn_3L(float f)
    {
        if (PhotonNetwork.isMasterClient)
        {
            variableScript_photonView.RPC("RPC_BrushSize_1P_Change", PhotonTargets.MasterClient, f);
            VariableScripts.BrushSize_1P = f;
            BtnImageChange(VariableScripts.BrushSize_1P, isMaster);
        }
        else
        {
            variableScript_photonView.RPC("RPC_BrushSize_2P_Change", PhotonTargets.MasterClient, f);
            VariableScripts.BrushSize_2P = f;
            BtnImageChange(VariableScripts.BrushSize_2P, isMaster);
        }
        selectSE.Play();
    }
    #endregion //ブラシサイズ選択訂正

    #region インクの色
    /// <summary>
    /// Both colours are opaque white. The Image overload therefore paints its first BTNNUM entries
    /// white whichever image it gets, and offColor also fills the unselected slots of a row in the
    /// float overload.
    /// </summary>
    UnityEngine.Color onColor = new UnityEngine.Color(1, 1, 1, 1),
                      offColor = new UnityEngine.Color(1, 1, 1, 1);
    /// <summary>
    /// Compares each of the first BTNNUM entries with image by reference, gives the match onColor
    /// and gives the rest offColor. An image outside those entries, or null, leaves all of them
    /// offColor.
    /// </summary>
    public void BtnImageChange(Image image)
    {
        for (int i = 0; i < BTNNUM; i++)
        {
            if (btnImageList[i] == image)
            {
                btnImageList[i].color = onColor;
            }
            else
            {
                btnImageList[i].color = offColor;
            }
        }
    }
    /// <summary>
    /// Highlights one size in one row. isMasterClient true writes entries 0–4, with color_F on the
    /// chosen slot; false writes entries 5–9 with color_S. The other row is left as it is. Example:
    /// (0.75f, false) gives entry 6 color_S and entries 5, 7, 8 and 9 offColor. A size matching no
    /// constant changes nothing.
    /// </summary>
    private void BtnImageChange(float brushSize, bool isMasterClient)
    {
        switch (brushSize)
        {
            case BRUSHSIZE_S:
                if (isMasterClient)
                {
                    btnImageList[0].color = color_F;
                    btnImageList[1].color = offColor;
                    btnImageList[2].color = offColor;
                    btnImageList[3].color = offColor;
                    btnImageList[4].color = offColor;
                    break;
                }
                else
                {
                    btnImageList[5].color = color_S;
                    btnImageList[6].color = offColor;
                    btnImageList[7].color = offColor;
                    btnImageList[8].color = offColor;
                    btnImageList[9].color = offColor;
                    break;
                }
            case BRUSHSIZE_M:
                if (isMasterClient)
                {
                    btnImageList[0].color = offColor;
                    btnImageList[1].color = color_F;
                    btnImageList[2].color = offColor;
                    btnImageList[3].color = offColor;
                    btnImageList[4].color = offColor;
                    break;
                }
                else
                {
                    btnImageList[5].color = offColor;
                    btnImageList[6].color = color_S;
                    btnImageList[7].color = offColor;
                    btnImageList[8].color = offColor;
                    btnImageList[9].color = offColor;
                    break;
                }
            case BRUSHSIZE_L:
                if (isMasterClient)
                {
                    btnImageList[0].color = offColor;
                    btnImageList[1].color = offColor;
                    btnImageList[2].color = color_F;
                    btnImageList[3].color = offColor;
                    btnImageList[4].color = offColor;
                    break;
                }
                else
                {
                    btnImageList[5].color = offColor;
                    btnImageList[6].color = offColor;
                    btnImageList[7].color = color_S;
                    btnImageList[8].color = offColor;
                    btnImageList[9].color = offColor;
                    break;
                }
            case BRUSHSIZE_2L:
                if (isMasterClient)
                {
                    btnImageList[0].color = offColor;
                    btnImageList[1].color = offColor;
                    btnImageList[2].color = offColor;
                    btnImageList[3].color = color_F;
                    btnImageList[4].color = offColor;
                    break;
                }
                else
                {
                    btnImageList[5].color = offColor;
                    btnImageList[6].color = offColor;
                    btnImageList[7].color = offColor;
                    btnImageList[8].color = color_S;
                    btnImageList[9].color = offColor;
                    break;
                }
            case BRUSHSIZE_3L:
                if (isMasterClient)
                {
                    btnImageList[0].color = offColor;
                    btnImageList[1].color = offColor;
                    btnImageList[2].color = offColor;
                    btnImageList[3].color = offColor;
                    btnImageList[4].color = color_F;
                    break;
                }
                else
                {
                    btnImageList[5].color = offColor;
                    btnImageList[6].color = offColor;
                    btnImageList[7].color = offColor;
                    btnImageList[8].color = offColor;
                    btnImageList[9].color = color_S;
                    break;
                }
            default:
                break;
        }
    }
    #endregion //インクの色

    /// <summary>
    /// Photon callback for a player joining. Only if that player's NickName equals
    /// VariableScripts.PLAYER_ATTRIBUTE_PLAYER, entries 0–4 are repainted from BrushSize_1P with
    /// color_F. That gives the same result as the float overload called with true. Any other join
    /// changes nothing.
    /// </summary>
    void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        if (player.NickName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER)
        {
            switch (VariableScripts.BrushSize_1P)
            {
                case BRUSHSIZE_S:
                    btnImageList[0].color = color_F;
                    btnImageList[1].color = offColor;
                    btnImageList[2].color = offColor;
                    btnImageList[3].color = offColor;
                    btnImageList[4].color = offColor;
                    break;
                case BRUSHSIZE_M:
                    btnImageList[0].color = offColor;
                    btnImageList[1].color = color_F;
                    btnImageList[2].color = offColor;
                    btnImageList[3].color = offColor;
                    btnImageList[4].color = offColor;
                    break;
                case BRUSHSIZE_L:
                    btnImageList[0].color = offColor;
                    btnImageList[1].color = offColor;
                    btnImageList[2].color = color_F;
                    btnImageList[3].color = offColor;
                    btnImageList[4].color = offColor;
                    break;
                case BRUSHSIZE_2L:
                    btnImageList[0].color = offColor;
                    btnImageList[1].color = offColor;
                    btnImageList[2].color = offColor;
                    btnImageList[3].color = color_F;
                    btnImageList[4].color = offColor;
                    break;
                case BRUSHSIZE_3L:
                    btnImageList[0].color = offColor;
                    btnImageList[1].color = offColor;
                    btnImageList[2].color = offColor;
                    btnImageList[3].color = offColor;
                    btnImageList[4].color = color_F;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Unity runs this on every activation, including once before Start. On the master only, it
    /// switches to mirroring the second player, repaints entries 0–4 from BrushSize_1P in color_F
    /// and sets isMaster. A non-master client changes nothing here. On the first activation color_F
    /// still holds default(Color).
    /// </summary>
    void OnEnable()
    {
        if (PhotonNetwork.isMasterClient) // SetActive(false) -> (ture)時に、前回採択したブラシサイズとは異なった表示になるバグの修正
        {
            monitoring_F = false;
            monitoring_S = true;

            switch (VariableScripts.BrushSize_1P)
            {
                case BRUSHSIZE_S:
                    //Master
                    btnImageList[0].color = color_F;
                    btnImageList[1].color = offColor;
                    btnImageList[2].color = offColor;
                    btnImageList[3].color = offColor;
                    btnImageList[4].color = offColor;
                    break;
                case BRUSHSIZE_M:
                    //Master
                    btnImageList[0].color = offColor;
                    btnImageList[1].color = color_F;
                    btnImageList[2].color = offColor;
                    btnImageList[3].color = offColor;
                    btnImageList[4].color = offColor; break;
                case BRUSHSIZE_L:
                    //Master
                    btnImageList[0].color = offColor;
                    btnImageList[1].color = offColor;
                    btnImageList[2].color = color_F;
                    btnImageList[3].color = offColor;
                    btnImageList[4].color = offColor;
                    break;
                case BRUSHSIZE_2L:
                    btnImageList[0].color = offColor;
                    btnImageList[1].color = offColor;
                    btnImageList[2].color = offColor;
                    btnImageList[3].color = color_F;
                    btnImageList[4].color = offColor;
                    break;
                case BRUSHSIZE_3L:
                    btnImageList[0].color = offColor;
                    btnImageList[1].color = offColor;
                    btnImageList[2].color = offColor;
                    btnImageList[3].color = offColor;
                    btnImageList[4].color = color_F;
                    break;
                default:
                    break;
            }
            isMaster = true;
            Debug.Log("YEAHHHHHH.");
        }
    }

    /// <summary>
    /// Runs when the player whose NickName matches PLAYER_ATTRIBUTE_PLAYER leaves and this client
    /// is not yet marked master. This client then takes the master flags, and Update mirrors
    /// BrushSize_2P into entries 5–9 from then on. The click handlers still branch on
    /// PhotonNetwork.isMasterClient rather than on isMaster.
    /// </summary>
    void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        if (player.NickName == VariableScripts.PLAYER_ATTRIBUTE_PLAYER && !isMaster)
        {
            monitoring_F = false;
            monitoring_S = true;
            isMaster = true;
        }
    }

    /// <summary>
    /// Rebuilds color_F and color_S from VariableScripts and repaints both rows, as Update's first
    /// pass does. Nothing else in this class refreshes the colours after the first frame, so this
    /// is the way to apply changed player colours.
    /// </summary>
    public void ScratchColorChange()
    {
        color_F = new Color(VariableScripts.PlayerColor_1P_R, VariableScripts.PlayerColor_1P_G, VariableScripts.PlayerColor_1P_B);
        color_S = new Color(VariableScripts.PlayerColor_2P_R, VariableScripts.PlayerColor_2P_G, VariableScripts.PlayerColor_2P_B);
        switch (VariableScripts.BrushSize_1P)
        {
            case BRUSHSIZE_S:
                BtnImageChange(BrushSizeImage_S);
                BtnImageChange(BRUSHSIZE_S, PhotonNetwork.isMasterClient);
                break;
            case BRUSHSIZE_M:
                BtnImageChange(BrushSizeImage_M);
                BtnImageChange(BRUSHSIZE_M, PhotonNetwork.isMasterClient);
                break;
            case BRUSHSIZE_L:
                BtnImageChange(BrushSizeImage_L);
                BtnImageChange(BRUSHSIZE_L, PhotonNetwork.isMasterClient);
                break;
            case BRUSHSIZE_2L:
                BtnImageChange(BrushSizeImage_2L);
                BtnImageChange(BRUSHSIZE_2L, PhotonNetwork.isMasterClient);
                break;
            case BRUSHSIZE_3L:
                BtnImageChange(BrushSizeImage_3L);
                BtnImageChange(BRUSHSIZE_3L, PhotonNetwork.isMasterClient);
                break;
            default:
                break;
        }
        //BrushSize_2P
        switch (VariableScripts.BrushSize_2P)
        {
            case BRUSHSIZE_S:
                BtnImageChange(BrushSizeImage_S);
                // Here BrushSize_2P always goes to the second row, whatever the role.
                BtnImageChange(BRUSHSIZE_S, false);
                break;
            case BRUSHSIZE_M:
                BtnImageChange(BrushSizeImage_M);
                BtnImageChange(BRUSHSIZE_M, false);
                break;
            case BRUSHSIZE_L:
                BtnImageChange(BrushSizeImage_L);
                BtnImageChange(BRUSHSIZE_L, false);
                break;
            case BRUSHSIZE_2L:
                BtnImageChange(BrushSizeImage_2L);
                BtnImageChange(BRUSHSIZE_2L, false);
                break;
            case BRUSHSIZE_3L:
                BtnImageChange(BrushSizeImage_3L);
                BtnImageChange(BRUSHSIZE_3L, false);
                break;
            default:
                break;
        }
    }
}
