/*
 * Drives the option toggles on a settings screen. Three on/off buttons flip static flags in
 * VariableScripts and tint their images white for on and gray for off. A row of CPU level buttons
 * lights one image and sets the CPU move speed. Start repaints every image from the current flags,
 * forces CPU level 1, and sends the ink setting to Solo_PaintTheAreaManager; the ink toggle sends
 * it again on each click so that manager follows the flag. Each click handler plays the select
 * sound as its last step.
 */
using UnityEngine;
using UnityEngine.UI;

public class GimicBtnManager : MonoBehaviour
{
    /// <summary>
    /// CPU move speeds for levels 1 to 5; ClickedCPULevelBtn maps its level argument onto these
    /// through a switch, not through an array index.
    /// </summary>
    const float CPULEVEL_1 = 5f;
    const float CPULEVEL_2 = 10f;
    const float CPULEVEL_3 = 15f;
    const float CPULEVEL_4 = 20f;
    const float CPULEVEL_5 = 25f;

    private Color onColor = Color.white;
    private Color offColor = Color.gray;

    [SerializeField] AudioSource selectSE;

    [SerializeField] Image repaintItemBtn_Image;
    [SerializeField] Image inkLimitedBtn_Image;
    [SerializeField] Image playerCollisionBtn_Image;

    //変わるボタン
    [SerializeField] Solo_PaintTheAreaManager solo_PaintTheAreaManager;//インク有限となし切り替えスクリプト
    /// <summary>
    /// Images of the CPU level buttons, ordered so index 0 is level 1; ClickedCPULevelBtn lights
    /// index level - 1.
    /// </summary>
    [SerializeField] Image[] CPULevelBtn_Image_arr;//添え字
    // Start is called before the first frame update
    void Start()
    {
        Initialization();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    private void Initialization()
    {
        if(VariableScripts.RePaintObjCreateEnabled_bool)
        {
            repaintItemBtn_Image.color = onColor;
        }
        else
        {
            repaintItemBtn_Image.color = offColor;
        }

        if (VariableScripts.InkLimited_bool)
        {
            inkLimitedBtn_Image.color = onColor;
        }
        else
        {
            inkLimitedBtn_Image.color = offColor;
        }

        if (VariableScripts.PlayerCollision_bool)
        {
            playerCollisionBtn_Image.color = onColor;
        }
        else
        {
            playerCollisionBtn_Image.color = offColor;
        }

        // The CPU level is not kept across visits: the first button is always lit and the speed is
        // reset to CPULEVEL_1 below, whatever CPU_MoveSpeed_flo held before.
        for (int i = 0; i < CPULevelBtn_Image_arr.Length; i++)
        {
            if(i == 0)
            {
                CPULevelBtn_Image_arr[i].color = onColor;
            }
            else
            {
                CPULevelBtn_Image_arr[i].color = offColor;
            }
        }

        VariableScripts.CPU_MoveSpeed_flo = CPULEVEL_1;

        // Sends the restored ink flag to the paint-area manager at start, so its state matches the
        // button before any click.
        solo_PaintTheAreaManager.InkLimited_Update(VariableScripts.InkLimited_bool);
    }

    /// <summary>
    /// 補修オブジェクトを作成するか(ボタンにくっつける)
    /// </summary>
    public void ClickedRepaintItemEnableBtn()
    {
        VariableScripts.RePaintObjCreateEnabled_bool = !VariableScripts.RePaintObjCreateEnabled_bool;

        //色切り替え
        if (VariableScripts.RePaintObjCreateEnabled_bool)
        {
            repaintItemBtn_Image.color = onColor;
        }
        else
        {
            repaintItemBtn_Image.color = offColor;
        }

        selectSE.Play();
    }

    /// <summary>
    /// インクの量を無限にするか(ボタンにくっつける)
    /// </summary>
    public void ClickedInkLimitedBtn()
    {
        VariableScripts.InkLimited_bool = !VariableScripts.InkLimited_bool;

        //色切り替える
        if (VariableScripts.InkLimited_bool)
        {
            inkLimitedBtn_Image.color = onColor;
        }
        else
        {
            inkLimitedBtn_Image.color = offColor;
        }

        //インクゲージに変更を通達
        solo_PaintTheAreaManager.InkLimited_Update(VariableScripts.InkLimited_bool);

        selectSE.Play();
    }

    /// <summary>
    /// プレイヤー同士のあたり判定をあるかないか(ボタンにくっつける)
    /// </summary>
    public void ClickedCollisionBtn()
    {
        VariableScripts.PlayerCollision_bool = !VariableScripts.PlayerCollision_bool;

        if (VariableScripts.PlayerCollision_bool)
        {
            playerCollisionBtn_Image.color = onColor;
        }
        else
        {
            playerCollisionBtn_Image.color = offColor;
        }

        selectSE.Play();
    }

    /// <summary>
    /// CPUの強さ決める(ボタンにくっつける)
    /// </summary>
    public void ClickedCPULevelBtn(int level)
    {
        // Level is 1-based: for level 3 only index 2 gets onColor and the rest get offColor; a
        // level outside 1 to the array length leaves every image off.
        for (int i = 0; i < CPULevelBtn_Image_arr.Length; i++)
        {
            if (i == level - 1)
            {
                CPULevelBtn_Image_arr[i].color = onColor;
            }
            else
            {
                CPULevelBtn_Image_arr[i].color = offColor;
            }
        }
        // Level 3 gives speed 15; a level outside 1 to 5 falls to default and keeps the previous
        // speed, although the images were already repainted above.
        switch (level)
        {
            case 1:
                VariableScripts.CPU_MoveSpeed_flo = CPULEVEL_1;
                break;
            case 2:
                VariableScripts.CPU_MoveSpeed_flo = CPULEVEL_2;
                break;
            case 3:
                VariableScripts.CPU_MoveSpeed_flo = CPULEVEL_3;
                break;
            case 4:
                VariableScripts.CPU_MoveSpeed_flo = CPULEVEL_4;
                break;
            case 5:
                VariableScripts.CPU_MoveSpeed_flo = CPULEVEL_5;
                break;
            default:
                break;
        }

        selectSE.Play();
    }
}
