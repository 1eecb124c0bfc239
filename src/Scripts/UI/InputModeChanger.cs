/*
 * Lets the player choose between gaze input and switch (button or key) input, saves that choice
 * and shows it on two images. Start loads the saved flag, which defaults to false (gaze), keeps
 * the switch image's first sprite, then calls ActiveChange. ActiveChange writes the shared
 * VariableScripts.isSwitchMode flag, greys out the inactive image and saves the flag. While the
 * switch image is drawn white, Update plays a sound and shows the pressed sprite on mouse, Enter
 * or Space down, and restores it on release.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 注視入力スイッチの切り替えをするやつだよ
/// </summary>
public class InputModeChanger : MonoBehaviour
{
    [SerializeField]
    Image gazeImage, switchImage;
    [SerializeField]
    Color disabledColor;
    [SerializeField]
    Sprite buttonInteractedSprite;
    [SerializeField]
    AudioSource SwitchPushSE;
    
    Sprite initSprite;

    // Start is called before the first frame update
    void Start()
    {
        VariableScripts.isSwitchMode = BayatGames.SaveGameFree.SaveGame.Load("isSwitchMode", false);

        // initSprite must be set before ActiveChange runs, because ActiveChange copies it back
        // onto switchImage; called earlier it would assign null.
        initSprite = switchImage.sprite;
        ActiveChange(VariableScripts.isSwitchMode);
    }

    /// <summary>
    /// スイッチか注視入力できるかが切り替わったときに呼ばれる
    /// </summary>
    public void ActiveChange(bool isSwitch)
    {
        // Clears a pressed sprite left by Update, so a mode change never leaves the button looking
        // held down.
        switchImage.sprite = initSprite;
        VariableScripts.isSwitchMode = isSwitch;
        gazeImage.color = isSwitch ? disabledColor : new Color(1, 1, 1, 1);
        switchImage.color = isSwitch ? new Color(1, 1, 1, 1) : disabledColor;

        BayatGames.SaveGameFree.SaveGame.Save("isSwitchMode", isSwitch);
    }

    // Update is called once per frame
    void Update()
    {
        // The red channel stands in for the mode: ActiveChange paints the switch image pure white
        // only in switch mode, so this branch runs then, provided disabledColor's red is below 1.
        if (switchImage.color.r == 1)
        {
            if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space))
            {
                SwitchPushSE.Play();
                switchImage.sprite = buttonInteractedSprite;
            }
            if (Input.GetMouseButtonUp(0) || Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.Space))
            {
                switchImage.sprite = initSprite;
            }
        }
    }

    IEnumerator InteractedAnimation()
    {
        switchImage.sprite = buttonInteractedSprite;
        yield return new WaitForSeconds(0.1f);
        switchImage.sprite = initSprite;
    }
}
