/*
 * Turns a stage image into a field that two players paint through raycasts, tracking who owns each
 * pixel and updating shared score counters. StageTextureCreate, or StageTextureCreate_Re after the
 * stage image is rebuilt, sorts every source pixel into line, field or other colors according to
 * the active scene, then builds drawTexture from the result. Each RayShot variant converts a hit's
 * texture coordinate to pixel space and, for the matching player, paints either one circle or a
 * line from that player's previous point. Each circle also fills the band swept from the previous
 * circle center, using DrawSquare_1P or DrawSquare_2P and the Check polygon test. The pixels array
 * holds the logical state that every test reads and buffer holds what is uploaded, so both must
 * change together. Scores live in static VariableScripts fields, and ResetStage zeroes them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Expects a Renderer with a Texture2D main texture on the same GameObject. Every paint path
/// indexes pixels and buffer as column + width * row.
/// </summary>
public class ScratchCanvasStatus : MonoBehaviour
{
    /// <summary>黒地形生成設定 </summary>
    private const int BLACKTEXTUREWIDTH = 1920;
    private const int BLACKTEXTUREHEIGHT = 1080;

    /// <summary>色を減算するための変数です </summary>
    private const float DEBUFF = 1.0f;

    /// <summary>線形補間計算用の変数です </summary>
    private const int LERPNUM = 1; //線形補間の際の細かさ(1だとLerpを使わないのと同じ)(大きくするほど重い)

    /// <summary>塗る範囲の大きさ設定用です </summary>
    private const int BRUSHSIZE = 30;

    /// <summary>
    /// Color array uploaded to drawTexture with SetPixels after each paint call. It uses the same
    /// column + width * row indexing as pixels and is written alongside pixels wherever a pixel
    /// changes owner.
    /// </summary>
    private Color[] buffer;
    /// <summary>
    /// Logical per-pixel state read by every paint test. A lineColor pixel blocks normal painting,
    /// a fieldColor pixel is unclaimed and a player color marks ownership. Comparisons read this
    /// float array, not drawTexture, so the 8-bit display format does not affect them.
    /// </summary>
    private Color[] pixels;
    /// <summary>
    /// Current brush radius in pixels. Each Draw overload that takes a Handicap overwrites it with
    /// Handicap * savebrushSize, truncated, so 0.5 * 36 gives 18.
    /// </summary>
    private int brushSize;
    private int count;
    /// <summary>
    /// Total pixel count of the texture. Index maxPixel / 2 splits the rows into a lower half and
    /// an upper half for the index-based half tests.
    /// </summary>
    private int maxPixel;
    private int stepX_00;
    private int stepX_01;
    private int stepY_00;
    private int stepY_01;
    private float nextX_00;
    private float nextX_01;
    private float nextY_00;
    private float nextY_01;
    private float deltaX_00;
    private float deltaX_01;
    private float deltaY_00;
    private float deltaY_01;
    private float fraction_00;
    private float fraction_01;
    /// <summary>
    /// Base radius before Handicap is applied. It is set from texture height / BRUSHSIZE.
    /// </summary>
    private float savebrushSize;
    private float s;

    /// <summary>
    /// Texture whose pixels seed pixels and buffer. After setup it is the classified blackTexture,
    /// and ResetStage points it back at originTexture.
    /// </summary>
    private Texture2D mainTexture;
    /// <summary>
    /// Starts as the material's raw source texture and is replaced by blackTexture once
    /// classification ends. ResetStage therefore restores the classified field, not the raw image.
    /// </summary>
    private Texture2D originTexture;
    /// <summary>
    /// Point-filtered RGBA32 texture shown on the material. Its width and height turn hit UVs into
    /// pixel coordinates, and its width is the row stride in every index.
    /// </summary>
    private Texture2D drawTexture;
    /// <summary>
    /// RGBAFloat keeps the classified colors at float precision, so the values read back match
    /// fieldColor and lineColor under ==.
    /// </summary>
    private Texture2D blackTexture;
    /// <summary>
    /// Last pixel position of player 1's stroke. Vector2.zero means no stroke is in progress, so
    /// the next RayShot starts a fresh line at the hit point.
    /// </summary>
    private Vector2 prevPoint_00;
    private Vector2 prevPoint_01;
    /// <summary>
    /// Previous circle center for each player. Each Draw copies the current center here before
    /// painting, and DrawSquare fills the band between the two centers.
    /// </summary>
    private Vector2 oldCirclePoint_00;
    private Vector2 oldCirclePoint_01;
    /// <summary>
    /// Current circle center for each player, updated at the end of Draw or set directly by
    /// ResetPrevPoint when a stroke begins.
    /// </summary>
    private Vector2 currentCirclePoint_00;
    private Vector2 currentCirclePoint_01;
    /// <summary>
    /// Color of the player painting right now. The RayShot methods set it from their color
    /// argument, and the Draw methods compare it with playerColor to choose a branch.
    /// </summary>
    private Color brushColor;
    /// <summary>
    /// Player 1's color at index 0 and player 2's at index 1, built from the VariableScripts
    /// components. A color argument that matches neither entry paints nothing.
    /// </summary>
    private Color[] playerColor;
    /// <summary>
    /// Material instance on the renderer. Its main texture is swapped first to blackTexture and
    /// then to drawTexture.
    /// </summary>
    private Material _material;
    /// <summary>
    /// Paintable background color, copied from OptionManager.FieldColor during setup.
    /// </summary>
    private Color fieldColor;
    /// <summary>
    /// Wall color that normal and area painting never overwrite. It is black, except white when the
    /// field is black.
    /// </summary>
    private Color lineColor;
    /// <summary>
    /// Set to 0 for a white field, 1 for a black field and 2 for any other color. It decides which
    /// colors classification writes.
    /// </summary>
    private int colorFlag;
    /// <summary>
    /// Copy of the renderer's first material, kept so each rebuild can start again from its
    /// unprocessed main texture.
    /// </summary>
    private Material m_origin;
    /// <summary>最初に実行されるメソッドです </summary>
    void Awake()
    {
        // Both players' circle centers start at the texture origin. ResetPrevPoint replaces the
        // relevant one whenever a stroke begins.
        this.oldCirclePoint_00 = new Vector2(0.0f, 0.0f);
        this.oldCirclePoint_01 = new Vector2(0.0f, 0.0f);
        this.currentCirclePoint_00 = new Vector2(0.0f, 0.0f);
        this.currentCirclePoint_01 = new Vector2(0.0f, 0.0f);
    }

    /// <summary>最初の１フレームのみ呼ばれます </summary>
    void Start()
    {
        // Reading Renderer.material gives this renderer its own material instance. m_origin then
        // copies it, so the raw texture can be recovered after _material.mainTexture is replaced.
        this._material = GetComponent<Renderer>().material;
        m_origin = new Material(_material);
        // Builds the field once at startup. RayShot relies on drawTexture, pixels, buffer and
        // playerColor all being set here.
        StageTextureCreate();
    }

    /// <summary>
    /// Sorts the source texture into line, field and other pixels for the active scene, publishes
    /// the counts, and sets up drawTexture, pixels, buffer and the base brush size. The order
    /// matters: classification writes buffer, buffer becomes blackTexture, and blackTexture is read
    /// back as the new pixels.
    /// </summary>
    public void StageTextureCreate()
    {
        //現在使用されている設定色を1P、2Pの順で保存する配列
        playerColor = new Color[] { new Color(VariableScripts.PlayerColor_1P_R, VariableScripts.PlayerColor_1P_G, VariableScripts.PlayerColor_1P_B),
                                    new Color(VariableScripts.PlayerColor_2P_R, VariableScripts.PlayerColor_2P_G, VariableScripts.PlayerColor_2P_B)};

        // A fresh copy of m_origin is used so its mainTexture is still the raw stage image, not a
        // previously classified one.
        this._material = new Material(m_origin);
        GetComponent<Renderer>().material = this._material;

        //地形を黒白生成するためのコード
        originTexture = (Texture2D)_material.mainTexture;
        // Created at the same size as the source, so an index of column + width * row refers to
        // the same pixel in both.
        blackTexture = new Texture2D(originTexture.width, originTexture.height, TextureFormat.RGBAFloat, false);
        Color color = new Color(0f, 0f, 0f, 1f);
        // pixels holds the raw image to classify. buffer starts as a copy, so any pixel no branch
        // rewrites keeps its original color.
        pixels = originTexture.GetPixels();
        count = 0;
        this.buffer = new Color[this.pixels.Length];
        pixels.CopyTo(this.buffer, 0);

        //地形の白黒ピクセル計測
        int whiteCount = 0;
        int blackCount = 0;

        //背景変更を行うとき用のシーン番号取得
        int sceneNum = SceneManager.GetActiveScene().buildIndex;

        //フィールド生成前の背景色設定
        if (OptionManager.FieldColor == Color.white)
        {
            //通常
            colorFlag = 0;
            fieldColor = OptionManager.FieldColor;
            lineColor = Color.black;
        }
        else if (OptionManager.FieldColor == Color.black)
        {
            //ブラック
            colorFlag = 1;
            fieldColor = OptionManager.FieldColor;
            lineColor = Color.white;
        }
        else
        {
            //フリー
            colorFlag = 2;
            fieldColor = OptionManager.FieldColor;
            lineColor = Color.black;
            Debug.Log("UserSettingColor" + OptionManager.FieldColor);
            Debug.Log("SceneNum" + sceneNum);
        }

        //黒
        switch (sceneNum)
        {
            //紙の上の歌舞伎
            case 1:
                // Row-major scan, with i as the row and j as the column, matching the order of the
                // array from GetPixels.
                for (int i = 0; i < blackTexture.height; i++)
                {
                    for (int j = 0; j < blackTexture.width; j++)
                    {
                        Color color1 = pixels[j + blackTexture.width * i];
                        // A channel sum of 1.5 or less counts as line. For example, (0.6, 0.5,
                        // 0.3) sums to 1.4 and becomes line, while (0.6, 0.6, 0.6) sums to 1.8 and
                        // becomes field.
                        if (color1.r + color1.g + color1.b <= 1.5f)
                        {
                            blackCount++;
                            // colorFlag only changes the color written; the pixel is counted as
                            // line in all three cases. Each written color equals lineColor, so
                            // after classification every line pixel matches lineColor exactly.
                            if (colorFlag == 0)
                            {
                                buffer.SetValue(Color.black, j + blackTexture.width * i);
                            }
                            else if (colorFlag == 1)
                            {
                                buffer.SetValue(Color.white, j + blackTexture.width * i);
                            }
                            else
                            {
                                buffer.SetValue(Color.black, j + blackTexture.width * i);
                            }
                        }
                        else
                        {
                            whiteCount++;

                            // Field pixels are written as white, black or the custom FieldColor
                            // according to colorFlag, so each one equals fieldColor afterward.
                            if (colorFlag == 0)
                            {
                                buffer.SetValue(Color.white, j + blackTexture.width * i);
                            }
                            else if (colorFlag == 1)
                            {
                                buffer.SetValue(Color.black, j + blackTexture.width * i);
                            }
                            else
                            {
                                buffer.SetValue(OptionManager.FieldColor, j + blackTexture.width * i);
                            }
                        }
                    }
                }
                break;

            //dorotan
            case 2:
                for (int i = 0; i < blackTexture.height; i++)
                {
                    for (int j = 0; j < blackTexture.width; j++)
                    {
                        Color color1 = pixels[j + blackTexture.width * i];
                        float val = color1.r + color1.g + color1.b;
                        // Only exact extremes are classified here: a sum of 0 is line and a sum of
                        // 3 is field. Any other pixel keeps its source color and is counted in
                        // neither total.
                        if (val == 0f)
                        {
                            blackCount++;
                            if (colorFlag == 0)
                            {
                                buffer.SetValue(Color.black, j + blackTexture.width * i);
                            }
                            else if (colorFlag == 1)
                            {
                                buffer.SetValue(Color.white, j + blackTexture.width * i);
                            }
                            else
                            {
                                buffer.SetValue(Color.black, j + blackTexture.width * i);
                            }
                        }
                        else if (val == 3f)
                        {
                            whiteCount++;
                            if (colorFlag == 0)
                            {
                                buffer.SetValue(Color.white, j + blackTexture.width * i);
                            }
                            else if (colorFlag == 1)
                            {
                                buffer.SetValue(Color.black, j + blackTexture.width * i);
                            }
                            else
                            {
                                buffer.SetValue(OptionManager.FieldColor, j + blackTexture.width * i);
                            }
                        }

                    }
                }
                break;

            //宇宙船
            case 3:
                for (int i = 0; i < blackTexture.height; i++)
                {
                    for (int j = 0; j < blackTexture.width; j++)
                    {
                        Color color1 = pixels[j + blackTexture.width * i];
                        float val = color1.r + color1.g + color1.b;

                        bool magentaFlag = false;

                        //マゼンタかどうか?
                        if (color1.r == 1 && color1.b == 1 && color1.g == 0)
                        {
                            magentaFlag = true;
                        }

                        if (val <= 1.5f)
                        {
                            blackCount++;
                            if (colorFlag == 0)
                            {
                                buffer.SetValue(Color.black, j + blackTexture.width * i);
                            }
                            else if (colorFlag == 1)
                            {
                                buffer.SetValue(Color.white, j + blackTexture.width * i);
                            }
                            else
                            {
                                buffer.SetValue(Color.black, j + blackTexture.width * i);
                            }
                        }
                        else if (magentaFlag)
                        {
                            // Each flagged pixel gets an independent random color with channels
                            // between 0.1 and 0.9, and it is not counted. Because it is neither
                            // field nor line, normal Draw skips it, while trace and area painting
                            // can cover it.
                            float r = Random.Range(0.1f, 0.9f);
                            float g = Random.Range(0.1f, 0.9f);
                            float b = Random.Range(0.1f, 0.9f);
                            buffer.SetValue(new Color(r, g, b), j + blackTexture.width * i);
                        }
                        else
                        {
                            whiteCount++;
                            if (colorFlag == 0)
                            {
                                buffer.SetValue(Color.white, j + blackTexture.width * i);
                            }
                            else if (colorFlag == 1)
                            {
                                buffer.SetValue(Color.black, j + blackTexture.width * i);
                            }
                            else
                            {
                                buffer.SetValue(OptionManager.FieldColor, j + blackTexture.width * i);
                            }
                        }
                    }
                }
                break;

            //ベクトン
            case 4:
                for (int i = 0; i < blackTexture.height; i++)
                {
                    for (int j = 0; j < blackTexture.width; j++)
                    {
                        Color color1 = pixels[j + blackTexture.width * i];
                        // Uses the same 1.5 threshold and the same output colors as case 1.
                        if (color1.r + color1.g + color1.b <= 1.5f)
                        {
                            blackCount++;
                            if (colorFlag == 0)
                            {
                                buffer.SetValue(Color.black, j + blackTexture.width * i);
                            }
                            else if (colorFlag == 1)
                            {
                                buffer.SetValue(Color.white, j + blackTexture.width * i);
                            }
                            else
                            {
                                buffer.SetValue(Color.black, j + blackTexture.width * i);
                            }
                        }
                        else
                        {
                            whiteCount++;

                            if (colorFlag == 0)
                            {
                                buffer.SetValue(Color.white, j + blackTexture.width * i);
                            }
                            else if (colorFlag == 1)
                            {
                                buffer.SetValue(Color.black, j + blackTexture.width * i);
                            }
                            else
                            {
                                buffer.SetValue(OptionManager.FieldColor, j + blackTexture.width * i);
                            }
                        }
                    }
                }
                break;
        }

        // The classified buffer becomes blackTexture, which then replaces originTexture, so
        // ResetStage restores this result later.
        this.blackTexture.SetPixels(this.buffer);
        this.blackTexture.Apply();
        this.originTexture = this.blackTexture;
        this._material.mainTexture = this.blackTexture;

        // Stores the number of field pixels. Random-colored and unclassified pixels are left out
        // of this count.
        VariableScripts.MaxPixel = whiteCount;

        Debug.Log("black : " + blackCount);
        Debug.Log("White : " + whiteCount);

        // The integer division happens first. A blackCount of 10001 gives 5000, minus 2000 is
        // 3000, and a stage with no line pixels yields -2000.
        VariableScripts.BlackPixelCount = (blackCount / 2) - 2000;

        // Reads blackTexture back through the material, so pixels now holds the classified colors
        // that every later paint test compares against.
        mainTexture = (Texture2D)_material.mainTexture;
        pixels = mainTexture.GetPixels();
        count = 0;
        this.buffer = new Color[this.pixels.Length];
        // maxPixel is width * height. For a 1920 by 1080 texture it is 2073600, and the half split
        // falls at index 1036800, the first pixel of row 540.
        maxPixel = pixels.Length;
        pixels.CopyTo(this.buffer, 0);
        // RGBA32 stores 8 bits per channel and is used only for display. Logical comparisons keep
        // using the float pixels array.
        drawTexture = new Texture2D(mainTexture.width, mainTexture.height, TextureFormat.RGBA32, false);

        // Point filtering shows painted pixels with hard edges instead of blending them with their
        // neighbors.
        drawTexture.filterMode = FilterMode.Point;
        drawTexture.SetPixels(this.buffer);
        drawTexture.Apply();
        _material.mainTexture = drawTexture;

        brushColor = Color.yellow;

        // height / BRUSHSIZE uses integer division before the result is stored as a float. 1080 /
        // 30 gives 36, and 1000 / 30 gives 33 rather than 33.33.
        savebrushSize = mainTexture.height / BRUSHSIZE;

        // Initial radius before any Handicap. The Draw overloads that take a Handicap recompute it
        // on every call.
        brushSize = (int)savebrushSize;
        Debug.Log("BrushSize: " + brushSize);
        Debug.Log("半径: " + Mathf.Pow(brushSize, 2));
    }

    /// <summary>毎フレーム実行されるUpdateメソッドです </summary>
    void Update()
    {
        bool flag = VariableScripts.ScratchFlag;

        //リセットフラグがたっていればTrue
        if (VariableScripts.ResetStage == true)
        {
            // ResetStage runs first and the flag is cleared afterward, so one reset happens each
            // time the flag is raised.
            this.ResetStage();
            VariableScripts.ResetStage = false;
        }

        //配列の初期化内容が変わっちゃってたら戻す
        if (this.playerColor[0] == Color.black || this.playerColor[1] == Color.black)
        {
            // If either entry compares equal to black, both colors are rebuilt from the
            // VariableScripts components, keeping RayShot's color matching in line with those
            // values.
            this.playerColor = new Color[] { new Color(VariableScripts.PlayerColor_1P_R, VariableScripts.PlayerColor_1P_G, VariableScripts.PlayerColor_1P_B),
                                             new Color(VariableScripts.PlayerColor_2P_R, VariableScripts.PlayerColor_2P_G, VariableScripts.PlayerColor_2P_B)};
        }
    }

    /// <summary>ステージを削る状態にリセットする </summary>
    private void ResetStage()
    {
        // After setup, originTexture holds the classified field, so this restores the unpainted
        // field rather than the raw image.
        this.mainTexture = this.originTexture;
        this.pixels = this.mainTexture.GetPixels();
        this.count = 0;
        this.buffer = new Color[this.pixels.Length];
        this.pixels.CopyTo(this.buffer, 0);
        // Destroys the old drawTexture before a new one replaces it on the material.
        Destroy(this.drawTexture);
        this.drawTexture = new Texture2D(mainTexture.width, mainTexture.height, TextureFormat.RGBA32, false);
        this.drawTexture.filterMode = FilterMode.Point;
        this.drawTexture.SetPixels(this.buffer);
        this.drawTexture.Apply();
        this._material.mainTexture = this.drawTexture;
        // Zero previous points make the next RayShot for each player start a new stroke at its own
        // hit point.
        this.prevPoint_00 = Vector2.zero;
        this.prevPoint_01 = Vector2.zero;
        // Clears both players' scores and all six per-color counters together, so the totals start
        // from zero again.
        VariableScripts.Value_1P = 0;
        VariableScripts.Value_2P = 0;
        VariableScripts.BlackCounter_1P = 0;
        VariableScripts.WhiteCounter_1P = 0;
        VariableScripts.OtherCounter_1P = 0;
        VariableScripts.BlackCounter_2P = 0;
        VariableScripts.WhiteCounter_2P = 0;
        VariableScripts.OtherCounter_2P = 0;
    }
    /// <summary>カーソルの位置を受取り塗る処理を行います </summary>
    /// <param name="hit">[座標情報]</param>
    /// <param name="color">[塗る色]</param>
    public bool RayShot(RaycastHit hit, Color color, float Handicap)
    {
        bool judge = false;
        brushColor = color;
        // Converts the UV to a pixel position: textureCoord (0.5, 0.25) on a 1920 by 1080 texture
        // gives (960, 270).
        Vector2 currentPos = new Vector2(hit.textureCoord.x * drawTexture.width, hit.textureCoord.y * drawTexture.height);
        //塗り始めは今の場所から線を始める
        if ((color == playerColor[0] ? this.prevPoint_00 : this.prevPoint_01) == Vector2.zero)
        {
            this.ResetPrevPoint(hit, color);
        }
        if (color == playerColor[0])
        {
            if (VariableScripts.ScratchFlag)
            {
                judge = this.DrawLine(this.prevPoint_00, currentPos, Handicap);
            }
            else
            {
                this.Draw(currentPos, Handicap);
            }
            // Stored after drawing so the next call continues the line from this position.
            this.prevPoint_00 = currentPos;
        }
        else if (color == playerColor[1])
        {
            if (VariableScripts.ScratchFlag)
            {
                judge = this.DrawLine(this.prevPoint_01, currentPos, Handicap);
            }
            else
            {
                this.Draw(currentPos, Handicap);
            }
            this.prevPoint_01 = currentPos;
        }

        // The full buffer is uploaded and applied on every call, whether or not any pixel changed.
        this.drawTexture.SetPixels(this.buffer);
        this.drawTexture.Apply();
        // 適応
        GetComponent<Renderer>().material.mainTexture = this.drawTexture;
        return judge;
    }

    /// <summary>カーソルの位置を受取り塗る処理を行います </summary>
    /// <param name="hit">[座標情報]</param>
    /// <param name="color">[塗る色]</param>
    public bool RayShot_Trace(RaycastHit hit, Color color, float Handicap)
    {
        // Same flow as RayShot, but line painting goes through Draw_Trace, which also covers line
        // pixels and stays inside the player's half of the rows. Without ScratchFlag it falls back
        // to the normal Draw.
        bool judge = false;

        brushColor = color;
        Vector2 currentPos = new Vector2(hit.textureCoord.x * drawTexture.width, hit.textureCoord.y * drawTexture.height);
        //塗り始めは今の場所から線を始める
        if ((color == playerColor[0] ? this.prevPoint_00 : this.prevPoint_01) == Vector2.zero)
        {
            this.ResetPrevPoint(hit, color);
        }
        if (color == playerColor[0])
        {
            if (VariableScripts.ScratchFlag)
            {
                // Player 1's trace line paints only at or above the middle index, which is the
                // upper half of the rows.
                judge = this.DrawLine_Trace(this.prevPoint_00, currentPos, Handicap);
            }
            else
            {
                this.Draw(currentPos, Handicap);
            }
            this.prevPoint_00 = currentPos;
        }
        else if (color == playerColor[1])
        {
            if (VariableScripts.ScratchFlag)
            {
                judge = this.DrawLine_Trace(this.prevPoint_01, currentPos, Handicap);
            }
            else
            {
                this.Draw(currentPos, Handicap);
            }
            this.prevPoint_01 = currentPos;
        }

        this.drawTexture.SetPixels(this.buffer);
        this.drawTexture.Apply();
        // 適応
        GetComponent<Renderer>().material.mainTexture = this.drawTexture;

        return judge;
    }

    /// <summary>カーソルの位置を受取り塗る処理を行います </summary>
    /// <param name="hit">[座標情報]</param>
    /// <param name="color">[塗る色]</param>
    public bool RayShot_SpecificArea(RaycastHit hit, Color color, float Handicap)
    {
        // Same flow as RayShot, but with DrawLine_SpecificArea, which limits player 1 to the left
        // half of the columns and player 2 to the right half.
        bool judge = false;

        brushColor = color;
        Vector2 currentPos = new Vector2(hit.textureCoord.x * drawTexture.width, hit.textureCoord.y * drawTexture.height);
        //塗り始めは今の場所から線を始める
        if ((color == playerColor[0] ? this.prevPoint_00 : this.prevPoint_01) == Vector2.zero)
        {
            this.ResetPrevPoint(hit, color);
        }
        if (color == playerColor[0])
        {
            if (VariableScripts.ScratchFlag)
            {
                judge = this.DrawLine_SpecificArea(this.prevPoint_00, currentPos, Handicap);
            }
            else
            {
                this.Draw(currentPos, Handicap);
            }
            this.prevPoint_00 = currentPos;
        }
        else if (color == playerColor[1])
        {
            if (VariableScripts.ScratchFlag)
            {
                judge = this.DrawLine_SpecificArea(this.prevPoint_01, currentPos, Handicap);
            }
            else
            {
                this.Draw(currentPos, Handicap);
            }
            this.prevPoint_01 = currentPos;
        }

        this.drawTexture.SetPixels(this.buffer);
        this.drawTexture.Apply();
        // 適応
        GetComponent<Renderer>().material.mainTexture = this.drawTexture;

        return judge;
    }
    /// <summary>
    /// Samples LERPNUM + 1 evenly spaced points from p to q and paints a circle at each. With
    /// LERPNUM 1 the samples are t = 0 and t = 1, so a circle is painted at p and then at q. The
    /// second call's swept band runs from p to q and fills the gap. The returned flag comes from
    /// the last sample only.
    /// </summary>
    public bool DrawLine(Vector2 p, Vector2 q, float Handicap)
    {

        bool judge = false;
        int length = LERPNUM;
        for (int i = 0; i < length + 1; i++)
        {
            // i * (1 / length) gives t = 0, 0.5 and 1 when length is 2, spacing the samples evenly
            // along the segment.
            Vector2 lerp = Vector2.Lerp(p, q, (i * (1.0f / length)));
            judge = this.Draw(lerp, Handicap);
        }

        return judge;
    }

    /// <summary>
    /// Same sampling as DrawLine, but calls Draw_Trace at each point and returns the last sample's
    /// flag.
    /// </summary>
    public bool DrawLine_Trace(Vector2 p, Vector2 q, float Handicap)
    {

        bool judge = false;
        int length = LERPNUM;
        for (int i = 0; i < length + 1; i++)
        {
            Vector2 lerp = Vector2.Lerp(p, q, (i * (1.0f / length)));
            judge = this.Draw_Trace(lerp, Handicap);
        }

        return judge;
    }

    /// <summary>
    /// Same sampling as DrawLine, but calls Draw_SpecificArea at each point and returns the last
    /// sample's flag.
    /// </summary>
    public bool DrawLine_SpecificArea(Vector2 p, Vector2 q, float Handicap)
    {

        bool judge = false;
        int length = LERPNUM;
        for (int i = 0; i < length + 1; i++)
        {
            Vector2 lerp = Vector2.Lerp(p, q, (i * (1.0f / length)));
            judge = this.Draw_SpecificArea(lerp, Handicap);
        }

        return judge;
    }

    /// <summary>実際に塗る処理を行います </summary>
    /// <param name="p">[座標情報]</param>
    public bool Draw(Vector2 p)
    {
        // Paints a circle at the current brushSize without changing it. It uses channel-subtracted
        // colors instead of brushColor and does not fill a swept band. Player 1 is limited to
        // indices at most maxPixel / 2, the lower half of the rows, while player 2 has no such
        // limit.
        bool judge = false;
        // Truncates the position to whole pixels so the circle test runs on integer offsets.
        p.x = (int)p.x;
        p.y = (int)p.y;

        // Scans the circle's bounding box plus one pixel, clamped to the texture. For p.x 10 and
        // brushSize 36, i runs from 0 to 46.
        for (int i = (int)Mathf.Max(0, p.x - brushSize - 1); i < Mathf.Min(drawTexture.width, p.x + brushSize + 1); i++)
        {
            for (int j = (int)Mathf.Max(0, p.y - brushSize - 1); j < Mathf.Min(drawTexture.height, p.y + brushSize + 1); j++)
            {
                //円を描画するための処理
                if (Mathf.Pow(p.x - i, 2) + Mathf.Pow(p.y - j, 2) <= Mathf.Pow(brushSize, 2) && this.pixels[i + drawTexture.width * j] != this.lineColor)//円の方程式
                {
                    // Default color; each branch below replaces it before use.
                    Color col = new Color(0.0f, 0.0f, 0.0f);

                    //1Pの塗りつぶしを行う
                    if (this.pixels[i + drawTexture.width * j] == this.fieldColor && this.brushColor == playerColor[0] && i + this.drawTexture.width * j <= maxPixel / 2f)
                    {
                        // Subtracts DEBUFF from red and green and takes blue from the brush. A
                        // white field (1, 1, 1) with a brush blue of 0.8 becomes (0, 0, 0.8). The
                        // result no longer equals fieldColor, so the pixel is not claimed again.
                        col = new Color(pixels[i + drawTexture.width * j].r - DEBUFF, pixels[i + drawTexture.width * j].g - DEBUFF, brushColor.b);

                        this.buffer.SetValue(col, i + this.drawTexture.width * j);

                        //オンラインかオフラインか
                        if (PhotonNetwork.isMasterClient == true)
                        {
                            VariableScripts.Value_1P++;
                        }
                        else if(PhotonNetwork.connected == false)
                        {
                            VariableScripts.Value_1P++;
                        }

                        // Keeping pixels in step with buffer is what prevents the same pixel from
                        // being counted twice across samples.
                        this.pixels[i + drawTexture.width * j] = col;
                        judge = true;
                    }

                    //2Pの塗りつぶしを行う
                    else if (this.pixels[i + drawTexture.width * j] == this.fieldColor && this.brushColor == playerColor[1])
                    {
                        // For player 2, red comes from the brush and DEBUFF is subtracted from
                        // green and blue.
                        col = new Color(brushColor.r, pixels[i + drawTexture.width * j].g - DEBUFF, pixels[i + drawTexture.width * j].b - DEBUFF);

                        this.buffer.SetValue(col, i + this.drawTexture.width * j);

                        //オンラインかオフラインか
                        if (PhotonNetwork.isMasterClient == true)
                        {
                            VariableScripts.Value_2P++;
                        }
                        else if (PhotonNetwork.connected == false)
                        {
                            VariableScripts.Value_2P++;
                        }

                        this.pixels[i + drawTexture.width * j] = col;
                        judge = true;
                    }
                }
            }
        }

        return judge;
    }

    /// <summary>
    /// Paints a filled circle in brushColor. It claims field pixels and, when the player's repaint
    /// flag is set, takes over opponent pixels and updates both scores. Line pixels are never
    /// overwritten. It then fills the band from the player's previous center to this one with
    /// DrawSquare in mode 1, so fast movement leaves no gaps. Returns true if any pixel in the
    /// circle changed.
    /// </summary>
    public bool Draw(Vector2 p, float Handicap)
    {
        bool judge = false;
        p.x = (int)p.x;
        p.y = (int)p.y;

        // Both players' old centers shift on each call, but only the painting player's current
        // center moves below.
        oldCirclePoint_00 = currentCirclePoint_00;
        oldCirclePoint_01 = currentCirclePoint_01;

        //デバフ率計算
        this.brushSize = (int)(Handicap * this.savebrushSize);

        //最後に塗った場所を更新するための変数
        int size_00 = 0;
        int size_01 = 0;

        // The bounding box is clamped to the texture so every index stays inside the arrays.
        for (int i = (int)Mathf.Max(0, p.x - brushSize - 1); i < Mathf.Min(drawTexture.width, p.x + brushSize + 1); i++)
        {
            for (int j = (int)Mathf.Max(0, p.y - brushSize - 1); j < Mathf.Min(drawTexture.height, p.y + brushSize + 1); j++)
            {
                //円を描画するための処理
                if (Mathf.Pow(p.x - i, 2) + Mathf.Pow(p.y - j, 2) <= Mathf.Pow(this.brushSize, 2) && this.pixels[i + drawTexture.width * j] != lineColor)//円の方程式
                {
                    //1Pの塗りつぶしを行う
                    if (this.pixels[i + drawTexture.width * j] == fieldColor && this.brushColor == playerColor[0])
                    {
                        // Claims a field pixel for player 1, and the score rises by one on
                        // counting clients.
                        this.buffer.SetValue(brushColor, i + this.drawTexture.width * j);

                        //オンラインかオフラインか
                        if (PhotonNetwork.isMasterClient == true)
                        {
                            VariableScripts.Value_1P++;
                        }
                        else if (PhotonNetwork.connected == false)
                        {
                            VariableScripts.Value_1P++;
                        }

                        this.pixels[i + drawTexture.width * j] = this.brushColor;
                        judge = true;
                    }

                    //2Pの上から塗り
                    else if (this.pixels[i + drawTexture.width * j] == playerColor[1] && this.brushColor == playerColor[0] && VariableScripts.RePaint_1P_bool)
                    {
                        // Painting over player 2 moves one point from player 2 to player 1,
                        // leaving the sum of the two scores unchanged.
                        this.buffer.SetValue(brushColor, i + this.drawTexture.width * j);

                        //オンラインかオフラインか
                        if (PhotonNetwork.isMasterClient == true)
                        {
                            VariableScripts.Value_1P++;
                            VariableScripts.Value_2P--;
                        }
                        else if (PhotonNetwork.connected == false)
                        {
                            VariableScripts.Value_1P++;
                            VariableScripts.Value_2P--;
                        }

                        this.pixels[i + drawTexture.width * j] = this.brushColor;
                        judge = true;
                    }

                    //2Pの塗りつぶしを行う
                    else if (this.pixels[i + drawTexture.width * j] == fieldColor && this.brushColor == playerColor[1])
                    {
                        this.buffer.SetValue(brushColor, i + this.drawTexture.width * j);

                        //オンラインかオフラインか
                        if (PhotonNetwork.isMasterClient == true)
                        {
                            VariableScripts.Value_2P++;
                        }
                        else if (PhotonNetwork.connected == false)
                        {
                            VariableScripts.Value_2P++;
                        }

                        this.pixels[i + drawTexture.width * j] = this.brushColor;
                        judge = true;
                    }

                    //1Pの上から塗り
                    else if (this.pixels[i + drawTexture.width * j] == playerColor[0] && this.brushColor == playerColor[1] && VariableScripts.RePaint_2P_bool)
                    {
                        // Mirror of the player 1 takeover, gated by RePaint_2P_bool, moving one
                        // point from player 1 to player 2.
                        this.buffer.SetValue(brushColor, i + this.drawTexture.width * j);

                        //オンラインかオフラインか
                        if (PhotonNetwork.isMasterClient == true)
                        {
                            VariableScripts.Value_2P++;
                            VariableScripts.Value_1P--;
                        }
                        else if (PhotonNetwork.connected == false)
                        {
                            VariableScripts.Value_2P++;
                            VariableScripts.Value_1P--;
                        }

                        this.pixels[i + drawTexture.width * j] = this.brushColor;
                        judge = true;
                    }
                }
            }
        }

        //1Pの最後に塗った場所を更新する処理
        if (brushColor == playerColor[0])
        {
            // This center becomes the current one, and the band from the previous center is filled
            // using the same radius.
            currentCirclePoint_00 = p;
            size_00 = this.brushSize;
            this.DrawSquare_1P(oldCirclePoint_00, currentCirclePoint_00, brushColor, size_00, 1);
        }

        //2Pの最後に塗った場所を更新する処理
        else if (brushColor == playerColor[1])
        {
            currentCirclePoint_01 = p;
            size_01 = this.brushSize;
            this.DrawSquare_2P(oldCirclePoint_01, currentCirclePoint_01, brushColor, size_01, 1);
        }

        return judge;
    }

    /// <summary>
    /// Paints a circle that overwrites every pixel not already in brushColor, lines included, but
    /// only in the player's half of the rows. Player 1 covers index maxPixel / 2 and above, and
    /// player 2 covers the indices below. Counters change only when PhotonNetwork.isMasterClient is
    /// true. The swept band is filled by DrawSquare in mode 2.
    /// </summary>
    public bool Draw_Trace(Vector2 p, float Handicap)
    {
        bool judge = false;
        int size_00 = 0;
        int size_01 = 0;
        p.x = (int)p.x;
        p.y = (int)p.y;

        oldCirclePoint_00 = currentCirclePoint_00;
        oldCirclePoint_01 = currentCirclePoint_01;

        //デバフ率計算
        this.brushSize = (int)(Handicap * this.savebrushSize);

        for (int i = (int)Mathf.Max(0, p.x - brushSize - 1); i < Mathf.Min(drawTexture.width, p.x + brushSize + 1); i++)
        {
            for (int j = (int)Mathf.Max(0, p.y - brushSize - 1); j < Mathf.Min(drawTexture.height, p.y + brushSize + 1); j++)
            {
                //円を描画するための処理
                if (Mathf.Pow(p.x - i, 2) + Mathf.Pow(p.y - j, 2) <= Mathf.Pow(this.brushSize, 2))//円の方程式
                {
                    Color col = new Color(0.0f, 0.0f, 0.0f);

                    //1Pの線の上へ塗る
                    if (this.pixels[i + drawTexture.width * j] != this.brushColor && this.brushColor == playerColor[0] && i + this.drawTexture.width * j >= maxPixel / 2f)
                    {
                        // Index test on the row-major array: on a 1920 by 1080 texture, index
                        // 1036800 is column 0 of row 540, so player 1's area starts at that row.
                        this.buffer.SetValue(brushColor, i + this.drawTexture.width * j);

                        //オンラインかオフラインか
                        if (PhotonNetwork.isMasterClient == true)
                        {
                            //カウント用の線の上から塗り

                            //塗られた色を調べてどの色だったら増やすといった感じに分岐
                            if (this.pixels[i + drawTexture.width * j] == this.lineColor)
                            {
                                VariableScripts.BlackCounter_1P++;
                            }
                            else if (this.pixels[i + drawTexture.width * j] == this.fieldColor)
                            {
                                VariableScripts.WhiteCounter_1P++;
                            }

                            // Every painted pixel raises the score, whatever it was before.
                            // Covering opponent or other colors raises Value_1P without touching
                            // either tally.
                            VariableScripts.Value_1P++;
                        }

                        // Recording the new owner stops later samples and the swept band from
                        // counting this pixel again.
                        this.pixels[i + drawTexture.width * j] = this.brushColor;
                        judge = true;
                    }

                    //2Pの線の上へ塗る
                    else if (this.pixels[i + drawTexture.width * j] != this.brushColor && this.brushColor == playerColor[1] && i + this.drawTexture.width * j < maxPixel / 2f)
                    {
                        this.buffer.SetValue(brushColor, i + this.drawTexture.width * j);

                        //オンラインかオフラインか
                        if (PhotonNetwork.isMasterClient == true)
                        {
                            //カウント用の線の上から塗り

                            //塗られた色を調べてどの色だったら増やすといった感じに分岐
                            if (this.pixels[i + drawTexture.width * j] == this.lineColor)
                            {
                                VariableScripts.BlackCounter_2P++;
                            }
                            else if (this.pixels[i + drawTexture.width * j] == this.fieldColor)
                            {
                                VariableScripts.WhiteCounter_2P++;
                            }

                            VariableScripts.Value_2P++;
                        }

                        this.pixels[i + drawTexture.width * j] = this.brushColor;
                        judge = true;
                    }
                }
            }
        }

        //1Pの最後に塗った場所を更新する処理
        if (brushColor == playerColor[0])
        {
            // Mode 2 applies the same half-row limit and the same counting to the swept band.
            currentCirclePoint_00 = p;
            size_00 = this.brushSize;
            this.DrawSquare_1P(oldCirclePoint_00, currentCirclePoint_00, brushColor, size_00, 2);
        }

        //2Pの最後に塗った場所を更新する処理
        else if (brushColor == playerColor[1])
        {
            currentCirclePoint_01 = p;
            size_01 = this.brushSize;
            this.DrawSquare_2P(oldCirclePoint_01, currentCirclePoint_01, brushColor, size_01, 2);
        }

        return judge;
    }

    /// <summary>
    /// Paints a circle limited by column rather than by row: player 1 up to column width / 2
    /// inclusive, and player 2 beyond it. Line pixels are not overwritten, and any other pixel not
    /// already in brushColor is taken. On the master client each pixel taken is tallied by its
    /// previous color. The swept band uses DrawSquare in mode 3.
    /// </summary>
    public bool Draw_SpecificArea(Vector2 p, float Handicap)
    {
        bool judge = false;
        int size_00 = 0;
        int size_01 = 0;

        p.x = (int)p.x;
        p.y = (int)p.y;

        oldCirclePoint_00 = currentCirclePoint_00;
        oldCirclePoint_01 = currentCirclePoint_01;

        //デバフ率計算
        this.brushSize = (int)(Handicap * this.savebrushSize);

        for (int i = (int)Mathf.Max(0, p.x - brushSize - 1); i < Mathf.Min(drawTexture.width, p.x + brushSize + 1); i++)
        {
            for (int j = (int)Mathf.Max(0, p.y - brushSize - 1); j < Mathf.Min(drawTexture.height, p.y + brushSize + 1); j++)
            {
                //円を描画するための処理
                if (Mathf.Pow(p.x - i, 2) + Mathf.Pow(p.y - j, 2) <= Mathf.Pow(this.brushSize, 2))//円の方程式
                {
                    Color col = new Color(0.0f, 0.0f, 0.0f);

                    //1Pの線の上へ塗る
                    if (this.pixels[i + drawTexture.width * j] != this.brushColor && (this.brushColor == playerColor[0]) && i <= drawTexture.width / 2 && this.pixels[i + drawTexture.width * j] != lineColor)
                    {
                        // Column test: on a 1920-wide texture, column 960 still belongs to player
                        // 1 and column 961 to player 2.
                        this.buffer.SetValue(brushColor, i + this.drawTexture.width * j);

                        //オンラインかオフラインか
                        if (PhotonNetwork.isMasterClient == true)
                        {
                            //カウント用の線の上から塗り

                            //塗られた色を調べてどの色だったら増やすといった感じに分岐
                            if (this.pixels[i + drawTexture.width * j] == this.lineColor)
                            {
                                VariableScripts.BlackCounter_1P++;
                            }
                            else if (this.pixels[i + drawTexture.width * j] == this.fieldColor)
                            {
                                VariableScripts.WhiteCounter_1P++;
                            }
                            else
                            {
                                // Opponent-owned and random-colored pixels are counted here.
                                VariableScripts.OtherCounter_1P++;
                            }

                            VariableScripts.Value_1P++;
                        }
                        
                        this.pixels[i + drawTexture.width * j] = this.brushColor;
                        judge = true;
                    }

                    //2Pの線の上へ塗る
                    else if (this.pixels[i + drawTexture.width * j] != this.brushColor && (this.brushColor == playerColor[1]) && i > drawTexture.width / 2 && this.pixels[i + drawTexture.width * j] != lineColor)
                    {
                        this.buffer.SetValue(brushColor, i + this.drawTexture.width * j);

                        //オンラインかオフラインか
                        if (PhotonNetwork.isMasterClient == true)
                        {
                            //カウント用の線の上から塗り

                            //塗られた色を調べてどの色だったら増やすといった感じに分岐
                            if (this.pixels[i + drawTexture.width * j] == this.lineColor)
                            {
                                VariableScripts.BlackCounter_2P++;
                            }
                            else if (this.pixels[i + drawTexture.width * j] == this.fieldColor)
                            {
                                VariableScripts.WhiteCounter_2P++;
                            }
                            else
                            {
                                VariableScripts.OtherCounter_2P++;
                            }

                            VariableScripts.Value_2P++;
                        }

                        this.pixels[i + drawTexture.width * j] = this.brushColor;
                        judge = true;
                    }
                }
            }
        }

        //1Pの最後に塗った場所を更新する処理
        if (brushColor == playerColor[0])
        {
            currentCirclePoint_00 = p;
            size_00 = this.brushSize;
            this.DrawSquare_1P(oldCirclePoint_00, currentCirclePoint_00, brushColor, size_00, 3);
        }

        //2Pの最後に塗った場所を更新する処理
        else if (brushColor == playerColor[1])
        {
            currentCirclePoint_01 = p;
            size_01 = this.brushSize;
            this.DrawSquare_2P(oldCirclePoint_01, currentCirclePoint_01, brushColor, size_01, 3);
        }

        return judge;
    }

    /// <summary>カーソルの位置を受取り前回の位置として保存します </summary>
    /// <param name="hit">[座標情報]</param>
    /// <param name="color">[塗る色]</param>
    public void ResetPrevPoint(RaycastHit hit, Color color)
    {
        // Sets both the stroke start and the circle center, so the next Draw's swept band begins
        // at the hit instead of wherever the player last painted. A color matching neither player
        // changes nothing.
        Vector2 point = new Vector2(hit.textureCoord.x * drawTexture.width, hit.textureCoord.y * drawTexture.height);
        if (color == playerColor[0])
        {
            prevPoint_00 = point;
            currentCirclePoint_00 = point;
        }
        else if (color == playerColor[1])
        {
            prevPoint_01 = point;
            currentCirclePoint_01 = point;
        }
    }

    //回線落ち対策（プレイ中はシーンを遷移させないので）
    public void OnDestroy()
    {
        // Clears only the circle centers; textures, previous points and the shared VariableScripts
        // values keep their state.
        this.oldCirclePoint_00 = new Vector2(0.0f, 0.0f);
        this.oldCirclePoint_01 = new Vector2(0.0f, 0.0f);
        this.currentCirclePoint_00 = new Vector2(0.0f, 0.0f);
        this.currentCirclePoint_01 = new Vector2(0.0f, 0.0f);
    }

    /// <summary>1Pが塗った場所を次の塗る場所まで塗りつぶす処理</summary>
    /// <param name="oldPos">最後に塗った場所</param>
    /// <param name="currentPos">今塗った場所</param>
    /// <param name="color">塗る色</param>
    /// <param name="brushSize">デバフ適応済みの更新サイズ</param>
    /// <param name="mode">1の場合は通常の塗を、2の場合は線上の塗を、3の場合は特定エリアの塗を行う</param>
    private void DrawSquare_1P(Vector2 oldPos, Vector2 currentPos, Color color, int brushSize, int mode)
    {
        //最後に塗った座標から
        float theta = Mathf.Atan2(currentPos.y - oldPos.y, currentPos.x - oldPos.x);

        //４辺を構成する座標４つ
        Vector2 topLeft = new Vector2(Mathf.Cos(theta - 1.57f) * brushSize + currentPos.x, Mathf.Sin(theta - 1.57f) * brushSize + currentPos.y);
        // Places the corners 1.57 radians to either side of the travel direction theta, at
        // distance brushSize, around both centers. Moving from (0, 0) to (20, 0) with brushSize 10
        // gives corners near (20, -10), (20, 10), (0, 10) and (0, -10).
        Vector2 topRight = new Vector2(Mathf.Cos(theta + 1.57f) * brushSize + currentPos.x, Mathf.Sin(theta + 1.57f) * brushSize + currentPos.y);
        Vector2 downLeft = new Vector2(Mathf.Cos(theta + 1.57f) * brushSize + oldPos.x, Mathf.Sin(theta + 1.57f) * brushSize + oldPos.y);
        Vector2 downRight = new Vector2(Mathf.Cos(theta - 1.57f) * brushSize + oldPos.x, Mathf.Sin(theta - 1.57f) * brushSize + oldPos.y);
        // The corners are listed in order around the rectangle, current side first and then old
        // side, which Check needs in order to treat them as one closed outline.
        Vector2[] rect = new Vector2[] { topLeft, topRight, downLeft, downRight };

        //各軸からの最小値最大値をキャスト
        int minX = (int)Mathf.Min(topLeft.x, topRight.x, downLeft.x, downRight.x);
        // The bounds are truncated and the loops stop before the maximum, so the box's last column
        // and row are not visited. When the old and current centers coincide, the box has almost
        // no width and nothing is filled.
        int maxX = (int)Mathf.Max(topLeft.x, topRight.x, downLeft.x, downRight.x);
        int minY = (int)Mathf.Min(topLeft.y, topRight.y, downLeft.y, downRight.y);
        int maxY = (int)Mathf.Max(topLeft.y, topRight.y, downLeft.y, downRight.y);

        //最大値最小値の範囲で線を探す
        for (int x = minX; x < maxX; x++)
        {
            for (int y = minY; y < maxY; y++)
            {
                //ここの処理を関数に渡すことで非同期処理を行うことも可能だが、実際に遅延が起きなかった為一旦現状の処理にしています
                bool judge = Check(rect, new Vector2(x, y)); //内部判定
                // Index of the candidate pixel. The checks below reject column 0, row 0, columns
                // at or past the width, and indices past the end, because the band can extend
                // beyond the texture.
                int j = x + drawTexture.width * y;
                switch (mode)
                {
                    // Mode 1 mirrors Draw: lines and the player's own pixels are skipped, field
                    // pixels are claimed, and player 2 pixels are taken only when RePaint_1P_bool
                    // is set.
                    case 1:
                        //普通の塗りを行う部分
                        if (judge && j < maxPixel && x > 0 && y > 0 && this.pixels[x + drawTexture.width * y] != lineColor && this.pixels[x + drawTexture.width * y] != color && x < drawTexture.width)
                        {
                            //２Pの上から塗る設定になっているかを確認する
                            if (VariableScripts.RePaint_1P_bool == true && this.pixels[x + drawTexture.width * y] == playerColor[1])
                            {
                                buffer.SetValue(color, x + drawTexture.width * y);
                                this.pixels[x + drawTexture.width * y] = this.brushColor;

                                //オンラインかオフラインか
                                if (PhotonNetwork.isMasterClient == true || PhotonNetwork.connected == false)
                                {
                                    // A takeover moves one point from player 2 to player 1, and
                                    // counts on the master client or when not connected.
                                    VariableScripts.Value_1P++;
                                    VariableScripts.Value_2P--;
                                }
                            }
                            else
                            {
                                //空白地形しか塗らない
                                if (this.pixels[x + drawTexture.width * y] == fieldColor)
                                {
                                    this.buffer.SetValue(color, x + drawTexture.width * y);
                                    this.pixels[x + drawTexture.width * y] = this.brushColor;

                                    //オンラインかオフラインか
                                    if (PhotonNetwork.isMasterClient == true || PhotonNetwork.connected == false)
                                    {
                                        VariableScripts.Value_1P++;
                                    }
                                }
                            }
                        }
                        break;

                    // Mode 2 mirrors Draw_Trace, including painting over lines, and keeps to
                    // indices at or above maxPixel / 2.
                    case 2:
                        //カウンターよう線上を塗る部分
                        if (judge && j < maxPixel && x > 0 && y > 0 && this.pixels[x + drawTexture.width * y] != color && x + drawTexture.width * y >= maxPixel / 2f && x < drawTexture.width)
                        {
                            buffer.SetValue(brushColor, x + drawTexture.width * y);

                            //オンラインかオフラインか
                            if (PhotonNetwork.isMasterClient == true)
                            {
                                //塗られた色を調べてどの色だったら増やすといった感じに分岐
                                if (this.pixels[x + drawTexture.width * y] == this.lineColor)
                                {
                                    VariableScripts.BlackCounter_1P++;
                                }
                                else if (this.pixels[x + drawTexture.width * y] == this.fieldColor)
                                {
                                    VariableScripts.WhiteCounter_1P++;
                                }

                                VariableScripts.Value_1P++;
                            }

                            this.pixels[x + drawTexture.width * y] = this.brushColor;
                        }
                        break;

                    // Mode 3 mirrors Draw_SpecificArea and keeps to columns up to width / 2,
                    // skipping line pixels.
                    case 3:
                        //疑似的に地形の配置を大きく見せるための部分
                        if (judge && j < maxPixel && x > 0 && y > 0 && this.pixels[x + drawTexture.width * y] != color && this.pixels[x + drawTexture.width * y] != lineColor && x <= drawTexture.width / 2 && x < drawTexture.width)
                        {
                            this.buffer.SetValue(brushColor, x + drawTexture.width * y);

                            //オンラインかオフラインか
                            if (PhotonNetwork.isMasterClient == true)
                            {
                                //塗られた色を調べてどの色だったら増やすといった感じに分岐
                                if (this.pixels[x + drawTexture.width * y] == this.lineColor)
                                {
                                    VariableScripts.BlackCounter_1P++;
                                }
                                else if (this.pixels[x + drawTexture.width * y] == this.fieldColor)
                                {
                                    VariableScripts.WhiteCounter_1P++;
                                }
                                else
                                {
                                    VariableScripts.OtherCounter_1P++;
                                }

                                VariableScripts.Value_1P++;
                            }

                            this.pixels[x + drawTexture.width * y] = this.brushColor;
                        }
                        break;
                }               
            }
        }
    }
    /// <summary>
    /// Player 2 counterpart of DrawSquare_1P, building the same rectangle with the same bounds.
    /// Mode 1 takes over player 1 pixels when RePaint_2P_bool is set. Mode 2 keeps to indices below
    /// maxPixel / 2, and mode 3 keeps to columns beyond width / 2. Every count goes to player 2's
    /// fields, except that a takeover also lowers Value_1P.
    /// </summary>
    private void DrawSquare_2P(Vector2 oldPos, Vector2 currentPos, Color color, int brushSize, int mode)
    {
        //最後に塗った座標から
        float theta = Mathf.Atan2(currentPos.y - oldPos.y, currentPos.x - oldPos.x);

        //４辺を構成する座標４つ
        Vector2 topLeft = new Vector2(Mathf.Cos(theta - 1.57f) * brushSize + currentPos.x, Mathf.Sin(theta - 1.57f) * brushSize + currentPos.y);
        Vector2 topRight = new Vector2(Mathf.Cos(theta + 1.57f) * brushSize + currentPos.x, Mathf.Sin(theta + 1.57f) * brushSize + currentPos.y);
        Vector2 downLeft = new Vector2(Mathf.Cos(theta + 1.57f) * brushSize + oldPos.x, Mathf.Sin(theta + 1.57f) * brushSize + oldPos.y);
        Vector2 downRight = new Vector2(Mathf.Cos(theta - 1.57f) * brushSize + oldPos.x, Mathf.Sin(theta - 1.57f) * brushSize + oldPos.y);
        Vector2[] rect = new Vector2[] { topLeft, topRight, downLeft, downRight };

        //各軸からの最小値最大値をキャスト
        int minX = (int)Mathf.Min(topLeft.x, topRight.x, downLeft.x, downRight.x);
        int maxX = (int)Mathf.Max(topLeft.x, topRight.x, downLeft.x, downRight.x);
        int minY = (int)Mathf.Min(topLeft.y, topRight.y, downLeft.y, downRight.y);
        int maxY = (int)Mathf.Max(topLeft.y, topRight.y, downLeft.y, downRight.y);

        //最大値最小値の範囲で線を探す
        for (int x = minX; x < maxX; x++)
        {
            for (int y = minY; y < maxY; y++)
            {
                //ここの処理を関数に渡すことで非同期処理を行うことも可能だが、実際に遅延が起きなかった為一旦現状の処理にしています
                bool judge = Check(rect, new Vector2(x, y)); //内部判定
                int j = x + drawTexture.width * y;

                switch (mode)
                {
                    case 1:
                        //普通の塗りを行う部分
                        if (judge && j < maxPixel && x > 0 && y > 0 && this.pixels[x + drawTexture.width * y] != lineColor && this.pixels[x + drawTexture.width * y] != color && x < drawTexture.width)
                        {
                            //１Pの上から塗る設定になっているかを確認する
                            if (VariableScripts.RePaint_2P_bool == true && this.pixels[x + drawTexture.width * y] == playerColor[0])
                            {
                                buffer.SetValue(color, x + drawTexture.width * y);
                                this.pixels[x + drawTexture.width * y] = this.brushColor;

                                //オンラインかオフラインか
                                if (PhotonNetwork.isMasterClient == true || PhotonNetwork.connected == false)
                                {
                                    // A takeover moves one point from player 1 to player 2,
                                    // keeping the sum of the scores unchanged.
                                    VariableScripts.Value_1P--;
                                    VariableScripts.Value_2P++;
                                }
                            }
                            else
                            {
                                //空白地形しか塗らない
                                if (this.pixels[x + drawTexture.width * y] == fieldColor)
                                {
                                    this.buffer.SetValue(color, x + drawTexture.width * y);
                                    this.pixels[x + drawTexture.width * y] = this.brushColor;

                                    //オンラインかオフラインか
                                    if (PhotonNetwork.isMasterClient == true || PhotonNetwork.connected == false)
                                    {
                                        VariableScripts.Value_2P++;
                                    }
                                }
                            }
                        }
                        break;

                    case 2:
                        //カウンターよう線上を塗る部分
                        if (judge && j < maxPixel && x > 0 && y > 0 && this.pixels[x + drawTexture.width * y] != color && x + drawTexture.width * y < maxPixel / 2f && x < drawTexture.width)
                        {
                            buffer.SetValue(brushColor, x + drawTexture.width * y);

                            //オンラインかオフラインか
                            if (PhotonNetwork.isMasterClient == true)
                            {
                                //塗られた色を調べてどの色だったら増やすといった感じに分岐
                                if (this.pixels[x + drawTexture.width * y] == this.lineColor)
                                {
                                    VariableScripts.BlackCounter_2P++;
                                }
                                else if (this.pixels[x + drawTexture.width * y] == this.fieldColor)
                                {
                                    VariableScripts.WhiteCounter_2P++;
                                }

                                VariableScripts.Value_2P++;
                            }

                            this.pixels[x + drawTexture.width * y] = this.brushColor;
                        }
                        break;

                    case 3:
                        //疑似的に地形の配置を大きく見せるための部分
                        if (judge && j < maxPixel && x > 0 && y > 0 && this.pixels[x + drawTexture.width * y] != color && this.pixels[x + drawTexture.width * y] != lineColor && x > drawTexture.width / 2 && x < drawTexture.width)
                        {
                            this.buffer.SetValue(brushColor, x + drawTexture.width * y);

                            //オンラインかオフラインか
                            if (PhotonNetwork.isMasterClient == true)
                            {
                                //塗られた色を調べてどの色だったら増やすといった感じに分岐
                                if (this.pixels[x + drawTexture.width * y] == this.lineColor)
                                {
                                    VariableScripts.BlackCounter_2P++;
                                }
                                else if (this.pixels[x + drawTexture.width * y] == this.fieldColor)
                                {
                                    VariableScripts.WhiteCounter_2P++;
                                }
                                else
                                {
                                    VariableScripts.OtherCounter_2P++;
                                }

                                VariableScripts.Value_2P++;
                            }

                            this.pixels[x + drawTexture.width * y] = this.brushColor;
                        }
                        break;
                }
            }
        }
    }

    //点が多角形の中にあるか判定するメソッド
    public static bool Check(Vector2[] points, Vector2 target)
    {
        // Winding-number test. Each edge that crosses the horizontal line through target to the
        // right of it adds 1 when going up and subtracts 1 when going down. A nonzero total means
        // the point is inside, and either vertex order works.
        Vector2[] p = new Vector2[points.Length];
        for (int i = 0; i < p.Length; i++)
        {
            p[i] = points[i];
        }
        int cnt = 0;
        float x = 0f;
        for (int i = 0; i < p.Length; i++)
        {
            int j = i;
            // k wraps to 0 on the last vertex, which closes the polygon.
            int k = (i + 1) % p.Length;
            // The test includes the lower end of an edge and excludes the upper end, so a vertex
            // lying exactly at target.y is counted once. It also guarantees the two y values
            // differ before the division.
            if (p[j].y <= target.y && p[k].y > target.y)
            {
                // Fraction along the edge at target.y, from which the crossing x is interpolated.
                // For the edge (0, 0) to (0, 10) and target (-1, 5), the fraction is 0.5, the
                // crossing x is 0, and -1 < 0 counts one crossing.
                x = (target.y - p[j].y) / (p[k].y - p[j].y);
                if (target.x < p[j].x + x * (p[k].x - p[j].x))
                {
                    cnt++;
                }
            }
            else if (p[j].y > target.y && p[k].y <= target.y)
            {
                x = (target.y - p[j].y) / (p[k].y - p[j].y);
                if (target.x < p[j].x + x * (p[k].x - p[j].x))
                {
                    cnt--;
                }
            }
        }
        // For the corners (20, -10), (20, 10), (0, 10), (0, -10) and target (10, 0), only the
        // upward edge at x 20 crosses to the right of the target. The count is 1, so the point is
        // inside.
        return cnt != 0;
    }

    /// <summary>
    /// Starts Wait, which rebuilds the stage image and then reclassifies it. The work finishes over
    /// later frames, after this method has returned.
    /// </summary>
    public void ScratchColorChange()
    {
        StartCoroutine(Wait());
    }

    /// <summary>
    /// Waits for the StageCreater coroutine to complete, then for the end of the frame, before
    /// StageTextureCreate_Re reads the material's texture.
    /// </summary>
    IEnumerator Wait()
    {
        StageCreater stageCreater = FindObjectOfType<StageCreater>();
        yield return StartCoroutine(stageCreater.ReCreateStageImage());
        Debug.Log(colorFlag);
        yield return new WaitForEndOfFrame();
        StageTextureCreate_Re();
    }

    /// <summary>
    /// Repeats the classification and setup of StageTextureCreate, differing only in how the
    /// material is chosen: m_origin itself is assigned to the renderer and read back through
    /// Renderer.material, rather than a fresh copy being assigned.
    /// </summary>
    public void StageTextureCreate_Re()
    {
        //現在使用されている設定色を1P、2Pの順で保存する配列
        playerColor = new Color[] { new Color(VariableScripts.PlayerColor_1P_R, VariableScripts.PlayerColor_1P_G, VariableScripts.PlayerColor_1P_B),
                                    new Color(VariableScripts.PlayerColor_2P_R, VariableScripts.PlayerColor_2P_G, VariableScripts.PlayerColor_2P_B)};

        // Assigning m_origin makes its main texture the source that the classification below
        // reads.
        GetComponent<Renderer>().material = m_origin;
        this._material = GetComponent<Renderer>().material;

        //地形を黒白生成するためのコード
        originTexture = (Texture2D)_material.mainTexture;
        blackTexture = new Texture2D(originTexture.width, originTexture.height, TextureFormat.RGBAFloat, false);
        Color color = new Color(0f, 0f, 0f, 1f);
        pixels = originTexture.GetPixels();
        count = 0;
        this.buffer = new Color[this.pixels.Length];
        pixels.CopyTo(this.buffer, 0);

        //地形の白黒ピクセル計測
        int whiteCount = 0;
        int blackCount = 0;

        //背景変更を行うとき用のシーン番号取得
        int sceneNum = SceneManager.GetActiveScene().buildIndex;

        //フィールド生成前の背景色設定
        if (OptionManager.FieldColor == Color.white)
        {
            //通常
            colorFlag = 0;
            fieldColor = OptionManager.FieldColor;
            lineColor = Color.black;
        }
        else if (OptionManager.FieldColor == Color.black)
        {
            //ブラック
            colorFlag = 1;
            fieldColor = OptionManager.FieldColor;
            lineColor = Color.white;
        }
        else
        {
            //フリー
            colorFlag = 2;
            fieldColor = OptionManager.FieldColor;
            lineColor = Color.black;
            Debug.Log("UserSettingColor" + OptionManager.FieldColor);
            Debug.Log("SceneNum" + sceneNum);
        }

        //黒
        switch (sceneNum)
        {
            //紙の上の歌舞伎
            case 1:
                for (int i = 0; i < blackTexture.height; i++)
                {
                    for (int j = 0; j < blackTexture.width; j++)
                    {
                        Color color1 = pixels[j + blackTexture.width * i];
                        // Uses the same 1.5 threshold as StageTextureCreate, with the same output
                        // colors for each colorFlag.
                        if (color1.r + color1.g + color1.b <= 1.5f)
                        {
                            blackCount++;
                            if (colorFlag == 0)
                            {
                                buffer.SetValue(Color.black, j + blackTexture.width * i);
                            }
                            else if (colorFlag == 1)
                            {
                                buffer.SetValue(Color.white, j + blackTexture.width * i);
                            }
                            else
                            {
                                buffer.SetValue(Color.black, j + blackTexture.width * i);
                            }
                        }
                        else
                        {
                            whiteCount++;

                            if (colorFlag == 0)
                            {
                                buffer.SetValue(Color.white, j + blackTexture.width * i);
                            }
                            else if (colorFlag == 1)
                            {
                                buffer.SetValue(Color.black, j + blackTexture.width * i);
                            }
                            else
                            {
                                buffer.SetValue(OptionManager.FieldColor, j + blackTexture.width * i);
                            }
                        }
                    }
                }
                break;

            //dorotan
            case 2:
                for (int i = 0; i < blackTexture.height; i++)
                {
                    for (int j = 0; j < blackTexture.width; j++)
                    {
                        Color color1 = pixels[j + blackTexture.width * i];
                        float val = color1.r + color1.g + color1.b;
                        // Classifies only exact sums of 0 and 3; other pixels keep their color and
                        // are counted in neither total.
                        if (val == 0f)
                        {
                            blackCount++;
                            if (colorFlag == 0)
                            {
                                buffer.SetValue(Color.black, j + blackTexture.width * i);
                            }
                            else if (colorFlag == 1)
                            {
                                buffer.SetValue(Color.white, j + blackTexture.width * i);
                            }
                            else
                            {
                                buffer.SetValue(Color.black, j + blackTexture.width * i);
                            }
                        }
                        else if (val == 3f)
                        {
                            whiteCount++;
                            if (colorFlag == 0)
                            {
                                buffer.SetValue(Color.white, j + blackTexture.width * i);
                            }
                            else if (colorFlag == 1)
                            {
                                buffer.SetValue(Color.black, j + blackTexture.width * i);
                            }
                            else
                            {
                                buffer.SetValue(OptionManager.FieldColor, j + blackTexture.width * i);
                            }
                        }

                    }
                }
                break;

            //宇宙船
            case 3:
                for (int i = 0; i < blackTexture.height; i++)
                {
                    for (int j = 0; j < blackTexture.width; j++)
                    {
                        Color color1 = pixels[j + blackTexture.width * i];
                        float val = color1.r + color1.g + color1.b;

                        bool magentaFlag = false;

                        //マゼンタかどうか?
                        if (color1.r == 1 && color1.b == 1 && color1.g == 0)
                        {
                            magentaFlag = true;
                        }

                        if (val <= 1.5f)
                        {
                            blackCount++;
                            if (colorFlag == 0)
                            {
                                buffer.SetValue(Color.black, j + blackTexture.width * i);
                            }
                            else if (colorFlag == 1)
                            {
                                buffer.SetValue(Color.white, j + blackTexture.width * i);
                            }
                            else
                            {
                                buffer.SetValue(Color.black, j + blackTexture.width * i);
                            }
                        }
                        else if (magentaFlag)
                        {
                            // Random colors are drawn again on every rebuild, so these pixels
                            // differ from one rebuild to the next.
                            float r = Random.Range(0.1f, 0.9f);
                            float g = Random.Range(0.1f, 0.9f);
                            float b = Random.Range(0.1f, 0.9f);
                            buffer.SetValue(new Color(r, g, b), j + blackTexture.width * i);
                        }
                        else
                        {
                            whiteCount++;
                            if (colorFlag == 0)
                            {
                                buffer.SetValue(Color.white, j + blackTexture.width * i);
                            }
                            else if (colorFlag == 1)
                            {
                                buffer.SetValue(Color.black, j + blackTexture.width * i);
                            }
                            else
                            {
                                buffer.SetValue(OptionManager.FieldColor, j + blackTexture.width * i);
                            }
                        }
                    }
                }
                break;

            //ベクトン
            case 4:
                for (int i = 0; i < blackTexture.height; i++)
                {
                    for (int j = 0; j < blackTexture.width; j++)
                    {
                        Color color1 = pixels[j + blackTexture.width * i];
                        if (color1.r + color1.g + color1.b <= 1.5f)
                        {
                            blackCount++;
                            if (colorFlag == 0)
                            {
                                buffer.SetValue(Color.black, j + blackTexture.width * i);
                            }
                            else if (colorFlag == 1)
                            {
                                buffer.SetValue(Color.white, j + blackTexture.width * i);
                            }
                            else
                            {
                                buffer.SetValue(Color.black, j + blackTexture.width * i);
                            }
                        }
                        else
                        {
                            whiteCount++;

                            if (colorFlag == 0)
                            {
                                buffer.SetValue(Color.white, j + blackTexture.width * i);
                            }
                            else if (colorFlag == 1)
                            {
                                buffer.SetValue(Color.black, j + blackTexture.width * i);
                            }
                            else
                            {
                                buffer.SetValue(OptionManager.FieldColor, j + blackTexture.width * i);
                            }
                        }
                    }
                }
                break;
        }

        this.blackTexture.SetPixels(this.buffer);
        this.blackTexture.Apply();
        // originTexture again becomes the classified result, so a later ResetStage restores this
        // rebuilt field.
        this.originTexture = this.blackTexture;
        this._material.mainTexture = this.blackTexture;

        VariableScripts.MaxPixel = whiteCount;

        Debug.Log("black : " + blackCount);
        Debug.Log("White : " + whiteCount);

        VariableScripts.BlackPixelCount = (blackCount / 2) - 2000;

        mainTexture = (Texture2D)_material.mainTexture;
        pixels = mainTexture.GetPixels();
        count = 0;
        this.buffer = new Color[this.pixels.Length];
        // maxPixel is refreshed so the half split and the bounds checks follow the new texture
        // size.
        maxPixel = pixels.Length;
        pixels.CopyTo(this.buffer, 0);
        drawTexture = new Texture2D(mainTexture.width, mainTexture.height, TextureFormat.RGBA32, false);



        drawTexture.filterMode = FilterMode.Point;
        drawTexture.SetPixels(this.buffer);
        drawTexture.Apply();
        _material.mainTexture = drawTexture;

        brushColor = Color.yellow;

        // The base radius is recomputed from the new texture height with the same integer
        // division.
        savebrushSize = mainTexture.height / BRUSHSIZE;

        brushSize = (int)savebrushSize;
        Debug.Log("BrushSize: " + brushSize);
        Debug.Log("半径: " + Mathf.Pow(brushSize, 2));
    }

	/// <summary>
	/// Pressing A resets the stage in any frame, in addition to the ResetStage flag that Update
	/// handles.
	/// </summary>
	private void LateUpdate()
	{
        if (Input.GetKeyDown(KeyCode.A))
		{
            this.ResetStage();
		}
	}
}
