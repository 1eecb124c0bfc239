/*
 * Highlights the brush-size buttons of both sides. Each side has five sizes from 0.5 to 1.5, each
 * with an image in btnImageList: indices 0 to 4 belong to 1P and 5 to 9 to 2P. Start paints the
 * buttons for the current static sizes. Update then compares VariableScripts.BrushSize_1P and
 * BrushSize_2P with remembered copies and repaints a side when its size changes. The chosen button
 * takes that side's player colour, and the others take offColor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Solo_BrushSizeOptionBtn : MonoBehaviour
{
    private const int BTNNUM = 3;

    //ここがリング化ポイント
    private const float BRUSHSIZE_S= 0.5f;//SS
    private const float BRUSHSIZE_M = 0.75f;
    private const float BRUSHSIZE_L = 1f;//M

    private const float BRUSHSIZE_2L = 1.25f;//L
    private const float BRUSHSIZE_3L = 1.5f;//LL
    //ここまでリング化ポイント２

    [SerializeField] private Image BrushSizeImage_S;
    [SerializeField] private Image BrushSizeImage_M;
    [SerializeField] private Image BrushSizeImage_L;
    [SerializeField] private Image BrushSizeImage_2L;
    [SerializeField] private Image BrushSizeImage_3L;
    [SerializeField] private PhotonView variableScript_photonView;
    [SerializeField] AudioSource selectSE;

    /// <summary>
    /// Must hold at least 10 images: indices 0 to 4 are the 1P sizes S to 3L, and indices 5 to 9
    /// are the 2P sizes S to 3L.
    /// </summary>
    [SerializeField] List<Image> btnImageList;
    [SerializeField] private Button[] brushSizeBtn_arr;


    bool update;//最初は登録しないように

    bool isMaster;//あたしはマスターかい？
    bool monitoring_F;//1Pプレイヤーを監視する
    bool monitoring_S;//2Pプレイヤーを監視する
    /// <summary>
    /// Both colours are white, so unselected buttons show white and only the selected one is tinted
    /// with a player colour.
    /// </summary>
    private Color onColor = new Color(1f, 1f, 1f);
    private Color offColor = new Color(1f, 1f, 1f);
    private Color color_F;
    private Color color_S;
    
    /// <summary>
    /// Last sizes painted; Update repaints a side only when its shared size differs from these.
    /// </summary>
    float remember_BrushSize_1P;
    float remember_BrushSize_2P;

    // Start is called before the first frame update
    void Start()
    {
        update = false;
        // The copies are taken before painting, so the first Update does not repaint the sizes
        // that Start paints.
        remember_BrushSize_1P = VariableScripts.BrushSize_1P;
        remember_BrushSize_2P = VariableScripts.BrushSize_2P;
        // Each case passes the constant it matched, so this paints the 1P buttons when the size is
        // one of the five and does nothing otherwise.
        switch (VariableScripts.BrushSize_1P)
        {
            //リング化　追記　フラグ
            case BRUSHSIZE_S:
                BtnImageChange(BRUSHSIZE_S, true);
                break;
            case BRUSHSIZE_M:
                BtnImageChange(BRUSHSIZE_M, true);
                break;
            case BRUSHSIZE_L:
                BtnImageChange(BRUSHSIZE_L, true);
                break;
            //リング化　追記　フラグ終わり
            case BRUSHSIZE_2L:
                BtnImageChange(BRUSHSIZE_2L, true);
                break;
            case BRUSHSIZE_3L:
                BtnImageChange(BRUSHSIZE_3L, true);
                break;
            default:
                break;
        }
        switch (VariableScripts.BrushSize_2P)
        {
            //リング化　追記　フラグ
            case BRUSHSIZE_S:
                BtnImageChange(BRUSHSIZE_S, false); 
                break;
            case BRUSHSIZE_M:
                BtnImageChange(BRUSHSIZE_M, false);
                break;
            case BRUSHSIZE_L:
                BtnImageChange(BRUSHSIZE_L, false);
                break;
            //リング化　追記　フラグ終わり
            case BRUSHSIZE_2L:
                BtnImageChange(BRUSHSIZE_2L, false);
                break;
            case BRUSHSIZE_3L:
                BtnImageChange(BRUSHSIZE_3L, false);
                break;
            default:
                break;
        }

        remember_BrushSize_1P = VariableScripts.BrushSize_1P;
        remember_BrushSize_2P = VariableScripts.BrushSize_2P;
    }

    // Update is called once per frame
    void Update()
    {
        // Because of the else-if, at most one side repaints per frame: if both sizes change in the
        // same frame, 2P is repainted on the next frame.
        if (remember_BrushSize_1P != VariableScripts.BrushSize_1P)
        {
            remember_BrushSize_1P = VariableScripts.BrushSize_1P;
            BtnImageChange(VariableScripts.BrushSize_1P, true);
        }
        else if (remember_BrushSize_2P != VariableScripts.BrushSize_2P)
        {
            remember_BrushSize_2P = VariableScripts.BrushSize_2P;
            BtnImageChange(VariableScripts.BrushSize_2P, false);
        }
    }

    /// <summary>
    /// ボタン色変更
    /// </summary>
    /// <param name="brushSize">ブラシサイズ</param>
    /// <param name="imPlayer">あなたのプレイヤーかどうか</param>
    private void BtnImageChange(float brushSize, bool imPlayer)
    {
        // Player colours are read on every call, so a colour change shows on the next repaint.
        color_F = new Color(VariableScripts.PlayerColor_1P_R, VariableScripts.PlayerColor_1P_G, VariableScripts.PlayerColor_1P_B);
        color_S = new Color(VariableScripts.PlayerColor_2P_R, VariableScripts.PlayerColor_2P_G, VariableScripts.PlayerColor_2P_B);

        //リング化　追記　フラグ
        switch (brushSize)
        {
            // Example: a 1P size of 0.5 tints index 0 with color_F and sets indices 1 to 4 to
            // offColor; the same size for 2P tints index 5 and clears 6 to 9.
            case BRUSHSIZE_S:
                if (imPlayer)
                {
                    btnImageList[0].color = color_F;
                    btnImageList[1].color = offColor;
                    btnImageList[2].color = offColor;
                    btnImageList[3].color = offColor;
                    btnImageList[4].color = offColor;
                }
                else
                {
                    btnImageList[5].color = color_S;
                    btnImageList[6].color = offColor;
                    btnImageList[7].color = offColor;
                    btnImageList[8].color = offColor;
                    btnImageList[9].color = offColor;
                }
                break;
            case BRUSHSIZE_M:
                if (imPlayer)
                {
                    btnImageList[0].color = offColor;
                    btnImageList[1].color = color_F;
                    btnImageList[2].color = offColor;
                    btnImageList[3].color = offColor;
                    btnImageList[4].color = offColor;
                }
                else
                {
                    btnImageList[5].color = offColor;
                    btnImageList[6].color = color_S;
                    btnImageList[7].color = offColor;
                    btnImageList[8].color = offColor;
                    btnImageList[9].color = offColor;
                }
                break;
            case BRUSHSIZE_L:
                if (imPlayer)
                {
                    btnImageList[0].color = offColor;
                    btnImageList[1].color = offColor;
                    btnImageList[2].color = color_F;
                    btnImageList[3].color = offColor;
                    btnImageList[4].color = offColor;
                }
                else
                {
                    btnImageList[5].color = offColor;
                    btnImageList[6].color = offColor;
                    btnImageList[7].color = color_S;
                    btnImageList[8].color = offColor;
                    btnImageList[9].color = offColor;
                }
                break;
            default:
                break;
        }
        //リング化　追記　フラグ終わり

        switch (brushSize)
        {
            // The two larger sizes are handled in a second switch. A size matched by the first
            // switch falls to default here, and the reverse also holds. So a known size paints one
            // side's five images once, and an unknown size paints none.
            case BRUSHSIZE_2L:
                if (imPlayer)
                {
                    btnImageList[0].color = offColor;
                    btnImageList[1].color = offColor;
                    btnImageList[2].color = offColor;
                    btnImageList[3].color = color_F;
                    btnImageList[4].color = offColor;
                }
                else
                {
                    btnImageList[5].color = offColor;
                    btnImageList[6].color = offColor;
                    btnImageList[7].color = offColor;
                    btnImageList[8].color = color_S;
                    btnImageList[9].color = offColor;
                }
                break;
            case BRUSHSIZE_3L:
                if (imPlayer)
                {
                    btnImageList[0].color = offColor;
                    btnImageList[1].color = offColor;
                    btnImageList[2].color = offColor;
                    btnImageList[3].color = offColor;
                    btnImageList[4].color = color_F;
                }
                else
                {
                    btnImageList[5].color = offColor;
                    btnImageList[6].color = offColor;
                    btnImageList[7].color = offColor;
                    btnImageList[8].color = offColor;
                    btnImageList[9].color = color_S;
                }
                break;
            default:
                break;
        }
    }
}
