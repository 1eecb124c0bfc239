/*
 * Static option settings shared across scenes: the ink colour choice, the character image choice
 * and sprite, and the field colour.
 */
using UnityEngine;

/// <summary>
/// オプション画面で選んだ設定（ゲーム全体で共有する）
/// </summary>
public static class OptionManager
{
    public class ColorSelect
    {
        public string mode;     // "user_select":プレイヤーが色を選んだ
        public Color color;     // 選んだ色
    }

    // インク色の選択（初期はランダムのカラーセット）
    public static ColorSelect PlayerColorSelect = new ColorSelect { mode = "random", color = Color.white };

    // キャラ画像の選択（2:自分の画像）
    public static int PlayerImageSelect = 0;

    // 自分の画像
    public static Sprite PlayerImageSprite = null;

    // フィールドの色（白:通常）
    public static Color FieldColor = Color.white;
}
