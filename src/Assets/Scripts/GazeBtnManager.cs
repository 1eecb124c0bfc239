/*
 * Tints this UI image to mirror the gaze-mouse flag held by the exe_awake component on the
 * persistent object: white when the flag is on, gray when it is off. Start only reads the flag,
 * while ClickedGazeBtn and the X key both flip it through exe_awake and recolor from the returned
 * value.
 */
using UnityEngine;
using UnityEngine.UI;

public class GazeBtnManager : MonoBehaviour
{
    private exe_awake exe_Awake;

    private Image thisImage;

    private bool gazeStates;
    // Start is called before the first frame update
    void Start()
    {
        // The persistent object must already exist under this clone name, or Find returns null and
        // GetComponent throws.
        exe_Awake = GameObject.Find("DontDestroyObject(Clone)").GetComponent<exe_awake>();

        thisImage = GetComponent<Image>();

        gazeStates = exe_Awake.X_PushStates();

        if (gazeStates)
        {
            thisImage.color = Color.white;
        }
        else
        {
            thisImage.color = Color.gray;
        }
    }

    // Update is called once per frame
    void Update()
    {
        //デバッグ用 (光らせる時間が短い)
        if (Input.GetKeyDown(KeyCode.X))
        {
            if (exe_Awake.ClickedGazeBtn())
            {
                thisImage.color = Color.white;
            }
            else
            {
                thisImage.color = Color.gray;
            }
        }
    }

    public void ClickedGazeBtn()
    {
        if (exe_Awake.ClickedGazeBtn())
        {
            thisImage.color = Color.white;
        }
        else
        {
            thisImage.color = Color.gray;

        }
    }
}
