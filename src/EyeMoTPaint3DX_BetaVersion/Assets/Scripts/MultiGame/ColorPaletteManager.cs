/*
 * Returns the ink colour held in OptionManager.
 */
using UnityEngine;

public class ColorPaletteManager : MonoBehaviour
{
    // パレットで選ばれている色（OptionManagerが保持している色）
    public Color SelectedColor_SoloGame()
    {
        return OptionManager.PlayerColorSelect.color;
    }
}
