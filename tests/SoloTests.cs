// Solo play against the CPU (scene 4): the settings, the match and the rules they rest on, from the title's Solo button.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class SoloTests : GameTest
{
    /// <summary>
    /// The settings canvas, whose enabled flag tells whether the settings panel is open.
    /// </summary>
    static Canvas Options => Host.Find("OptionCanvas").GetComponent<Canvas>();

    /// <summary>
    /// The cube whose Solo_PlayerStatus has the given PlayerID; the tests use 1 for the player and
    /// 2 for the CPU.
    /// </summary>
    static GameObject Cube(int id) => Object.FindObjectsOfType<Solo_PlayerStatus>().First(s => s.PlayerID == id).gameObject;

    /// <summary>
    /// The ink colour of player 1 or player 2, built from the colour values in VariableScripts.
    /// </summary>
    static Color Ink(int id) => id == 1
        ? new Color(VariableScripts.PlayerColor_1P_R, VariableScripts.PlayerColor_1P_G, VariableScripts.PlayerColor_1P_B)
        : new Color(VariableScripts.PlayerColor_2P_R, VariableScripts.PlayerColor_2P_G, VariableScripts.PlayerColor_2P_B);

    static ScratchCanvasStatus Stage => Object.FindObjectOfType<ScratchCanvasStatus>();

    /// <summary>
    /// The stage's private pixel array, which the tests count and index as a 240-wide grid (row *
    /// 240 + column).
    /// </summary>
    static Color[] Pixels => Builder.Get<Color[]>(Stage, "pixels");

    /// <summary>
    /// Counts only exact colour matches, so a pixel of a nearby shade is not counted.
    /// </summary>
    static int Count(Color ink) => Pixels.Count(p => p == ink);

    /// <summary>
    /// The colour of the Image at a path, used for the selection marks and buttons on the settings
    /// panel.
    /// </summary>
    static Color Colour(string path) => Host.Find(path).GetComponent<Image>().color;

    // The stage point (x, z) as a mouse position, and a stage texel's middle.
    static string Mouse(float x, float z) => FormattableString.Invariant($"mouse {x * 120 + 960} {z * 120 + 540}");

    /// <summary>
    /// Eight screen pixels a texel, plus 4 to reach the texel's middle: texel 9068 (row 37, column
    /// 188) gives "mouse 1508 300".
    /// </summary>
    static string MouseOn(int texel) => $"mouse {texel % 240 * 8 + 4} {texel / 240 * 8 + 4}";

    /// <summary>
    /// Opens solo play from the title and checks that scene 4 has loaded.
    /// </summary>
    void Solo()
    {
        Run("click Canvas/SoloButton", "wait 0.1");
        Assert.Contains("scene 4 loaded", Log.ToString());
    }

    // Solo, Ready, these settings, OK and the countdown: the match has just started.
    void Play(params string[] settings)
    {
        Solo();
        Run("click StandByCanvas/ReadyBtn", "wait 0.1");
        foreach (string setting in settings)
        {
            Run("click OptionCanvas/Option/" + setting);
        }
        Run("click OptionCanvas/Option/OKBtn", "wait 7.6");
        Assert.True(VariableScripts.GameStart);
    }

    [Fact]
    public void SettingsChooseWhoseBrushTheGimmicksAndTheCpuLevel()
    {
        Solo();
        Run("click StandByCanvas/ReadyBtn", "wait 0.1");
        Assert.True(Options.enabled);
        // By default the brush marks belong to the player, shown in the first player's ink on the
        // L size.
        Assert.Equal(Ink(1), Colour("OptionCanvas/Option/BrushSize/L/PlayerMark"));
        // With CPU selected, the size button sets the CPU's brush: 3L gives 1.5 while the player
        // keeps 1.
        Run("click OptionCanvas/Option/CPUBtn", "click OptionCanvas/Option/BrushSize/3L", "wait 0.1");
        Assert.True(VariableScripts.ImCPU);
        Assert.StartsWith("OptionCanvas/Option/CPUBtn/Selected: shown", Show("OptionCanvas/Option/CPUBtn/Selected"));
        Assert.StartsWith("OptionCanvas/Option/PlayerBtn/Selected: hidden", Show("OptionCanvas/Option/PlayerBtn/Selected"));
        Assert.Equal((1f, 1.5f), (VariableScripts.BrushSize_1P, VariableScripts.BrushSize_2P));
        Assert.Equal(Ink(2), Colour("OptionCanvas/Option/BrushSize/3L/CPUMark"));
        Assert.Equal(Color.white, Colour("OptionCanvas/Option/BrushSize/L/CPUMark"));
        // Selecting the player again sends the next size to the player's brush: S gives 0.5, its
        // mark takes the player's ink and the L mark turns white.
        Run("click OptionCanvas/Option/PlayerBtn", "click OptionCanvas/Option/BrushSize/S", "wait 0.1");
        Assert.Equal((0.5f, 1.5f), (VariableScripts.BrushSize_1P, VariableScripts.BrushSize_2P));
        Assert.Equal(Ink(1), Colour("OptionCanvas/Option/BrushSize/S/PlayerMark"));
        Assert.Equal(Color.white, Colour("OptionCanvas/Option/BrushSize/L/PlayerMark"));

        // The ink-limit button is grey while the option is off and white once it is on;
        // HealObject_1P shows only once the options are set.
        Assert.Equal(Color.gray, Colour("OptionCanvas/Option/InkLimitedBtn"));
        Assert.StartsWith("HealObject_1P: hidden", Show("HealObject_1P"));
        Run("click OptionCanvas/Option/RepaintItemBtn", "click OptionCanvas/Option/InkLimitedBtn", "click OptionCanvas/Option/CollisionBtn");
        Assert.True(VariableScripts.RePaintObjCreateEnabled_bool && VariableScripts.InkLimited_bool && VariableScripts.PlayerCollision_bool);
        Assert.Equal(Color.white, Colour("OptionCanvas/Option/InkLimitedBtn"));
        Assert.StartsWith("HealObject_1P: shown", Show("HealObject_1P"));
        // CPU level 4 sets the CPU's move speed to 20, and only the fourth level button turns
        // white.
        Run("click OptionCanvas/Option/CPULevel/4");
        Assert.Equal(20f, VariableScripts.CPU_MoveSpeed_flo);
        Assert.Equal(new[] { Color.gray, Color.gray, Color.gray, Color.white, Color.gray }, Enumerable.Range(1, 5).Select(i => Colour("OptionCanvas/Option/CPULevel/" + i)));

        // OK closes the panel and sets ImCPU back to false.
        Run("click OptionCanvas/Option/OKBtn", "wait 0.1");
        Assert.False(Options.enabled);
        Assert.False(VariableScripts.ImCPU);
        Assert.Equal("Canvas/PaintTheAreaText: shown text \"Paint the Area!\"", Show("Canvas/PaintTheAreaText"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SettingsPressOkByThemselvesAfter30Seconds()
    {
        Solo();
        // At 29 seconds the timer reads 1; by 30.5 seconds the panel has closed by itself and both
        // players count as set.
        Run("click StandByCanvas/ReadyBtn", "wait 29");
        Assert.True(Options.enabled);
        Assert.Equal("OptionCanvas/Option/TimeText: shown text \"1\"", Show("OptionCanvas/Option/TimeText"));
        Run("wait 1.5");
        Assert.False(Options.enabled);
        Assert.True(VariableScripts.PlayerSettingEnabled_1P && VariableScripts.PlayerSettingEnabled_2P);
        Assert.Equal("Canvas/PaintTheAreaText: shown text \"Paint the Area!\"", Show("Canvas/PaintTheAreaText"));
    }

    [Fact]
    public void MatchRunsFromReadyToTheResultThenBackToTheTitle()
    {
        // The mouse is already at stage point (2, 1) before Solo, so the player's cube heads there
        // during the stand-by.
        Run(Mouse(2, 1));
        Solo();
        Vector3 cpuStart = Cube(2).transform.position;
        Run("wait 0.5");
        Assert.True(Vector3.Distance(new Vector3(2, 0.25f, 1), Cube(1).transform.position) < 0.01f);
        // The first stroke starts under the cube (texel 150, 82), not in a band from the texture's corner.
        Assert.NotEqual(Ink(1), Pixels[240 * 27 + 50]);
        // The CPU already moves during the stand-by.
        Assert.NotEqual(cpuStart, Cube(2).transform.position);
        Run("click StandByCanvas/ReadyBtn", "wait 0.1", "click OptionCanvas/Option/OKBtn", "wait 3");
        Assert.Equal("Canvas/CountdownText: shown text \"5\"", Show("Canvas/CountdownText"));
        // After Ready and OK the stage is wiped: no player ink remains and the texture is all
        // white.
        Assert.Equal(0, Count(Ink(1)));
        Assert.True(((Texture2D)Stage.GetComponent<Renderer>().material.mainTexture).GetPixels().All(p => p == Color.white));
        Run("wait 4.6");
        Assert.Equal("Canvas/CountdownText: shown text \"Start!\"", Show("Canvas/CountdownText"));

        // Forty mouse moves at z = -2, stepping 0.25 from x = -5; the last, i = 39, is -5 + 9.75 =
        // 4.75, where the cube must end.
        for (int i = 0; i < 40; i++)
        {
            Run(Mouse(-5 + i * 0.25f, -2));
        }
        Assert.True(Vector3.Distance(new Vector3(4.75f, 0.25f, -2), Cube(1).transform.position) < 0.01f);
        Assert.Equal(Ink(1), Pixels[240 * 37 + 188]);
        Assert.True(Count(Ink(1)) > 300 && Count(Ink(2)) > 0);
        // One point a pixel: each player's value equals its count of ink pixels.
        Assert.Equal((float)Count(Ink(1)), VariableScripts.Value_1P);
        Assert.Equal((float)Count(Ink(2)), VariableScripts.Value_2P);
        Assert.NotEqual("Canvas/ColorRatioText_1P: shown text \"0.0%\"", Show("Canvas/ColorRatioText_1P"));
        Assert.True(Host.Find("Canvas/ShareGauge_1P").GetComponent<Slider>().value > 0);
        Assert.True(Host.Find("Canvas/ShareGauge_2P").GetComponent<Slider>().value > 0);

        Run("wait 59.5");
        Assert.Equal("Canvas/CountdownText: shown text \"Finish!\"", Show("Canvas/CountdownText"));
        Run("wait 4.5");
        // The shown share is truncated to 0.1 %, for example 0.12345 * 1000 = 123.45, cut to 123,
        // then 12.3.
        float mine = (int)(VariableScripts.Value_1P / VariableScripts.MaxPixel * 1000) / 10f;
        float cpu = (int)(VariableScripts.Value_2P / VariableScripts.MaxPixel * 1000) / 10f;
        // The verdict compares those truncated shares, so values equal to 0.1 % are a draw.
        string verdict = mine > cpu ? "YOU WIN!" : mine < cpu ? "<color=#00a1e9>YOU LOSE...</color>" : "<color=#00FF00>Draw.</color>";
        Assert.Equal("Canvas/CountdownText: shown text \"" + verdict + "\"", Show("Canvas/CountdownText"));
        Assert.Equal(mine, Host.Find("Canvas/Result/ResultSlider_1P").GetComponent<Slider>().value);
        Assert.StartsWith("Canvas/RetryBtn: shown", Show("Canvas/RetryBtn"));
        Assert.StartsWith("Canvas/ExitBtn: shown", Show("Canvas/ExitBtn"));
        Assert.Empty(Engine.Errors);
        // The title button returns to scene 0.
        Run("click Canvas/TitleBtn");
        Assert.Equal(0, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void SwitchModeJumpsOnSpaceReturnAndClick()
    {
        // The switch mode is chosen on the title before the match starts.
        Run("click Canvas/InputMode/SwitchModeButton");
        Play();
        // The cube does not go to the mouse point (-3, -3); the test expects it at (6, 0.25,
        // 0.489).
        Run(Mouse(-3, -3), "wait 0.2");
        Vector3 at = Cube(1).transform.position;
        Assert.True(Vector3.Distance(new Vector3(6, 0.25f, 0.489f), at) < 0.01f);
        // Each input, released again, must move the cube from where the previous jump left it,
        // because at is updated after every jump.
        foreach (string jump in new[] { "key space", "key return", "press" })
        {
            Run(jump, "lift", "wait 0.3");
            Assert.NotEqual(at, Cube(1).transform.position);
            at = Cube(1).transform.position;
        }
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LimitedInkRunsOutWarnsAndRefillsInTheHealArea()
    {
        Play("InkLimitedBtn");
        // Sweeps rows of 36 points (x from -4.5 in steps of 0.25, z from -4 in steps of 0.7), for
        // example i = 37 gives (-4.25, -3.3); it stops as soon as the player's ink is empty, or
        // after 600 moves.
        for (int i = 0; i < 600 && VariableScripts.InkAmount_1P_int > 0; i++)
        {
            Run(Mouse(-4.5f + i % 36 * 0.25f, -4 + i / 36 * 0.7f));
        }
        Run("wait 0.3");
        // The CPU's ink has run out too by then.
        Assert.Equal((0, 0), (VariableScripts.InkAmount_1P_int, VariableScripts.InkAmount_2P_int));
        Assert.Equal("Canvas/InkGauge_1P/Text: shown text \"0\"", Show("Canvas/InkGauge_1P/Text"));
        Assert.True(Colour("Canvas/InkSupplyRemindImage").a > 0);
        // Two healing-reminder particle systems are playing once the ink is gone.
        Assert.Equal(2, Object.FindObjectsOfType<ParticleSystem>().Count(p => p.name == "HealingReminderEffectParticle" && p.isPlaying));
        // With no ink, moving to (0, 4) paints nothing.
        int painted = Count(Ink(1));
        Run(Mouse(0, 4), "wait 0.5");
        Assert.Equal(painted, Count(Ink(1)));

        // A copy of the pixels taken before refilling, so that only the texels painted afterwards
        // are checked.
        Color[] empty = (Color[])Pixels.Clone();
        // Stage point (6, 0.489) is the heal area; four seconds there fill the ink to 100.
        Run(Mouse(6, 0.489f), "wait 4");
        Assert.Equal(100, VariableScripts.InkAmount_1P_int);
        // Refilled, it paints on from the heal area (texel 210, 75), with no band from where the ink ran out.
        Assert.All(Enumerable.Range(0, Pixels.Length).Where(i => Pixels[i] == Ink(1) && empty[i] != Ink(1)),
            i => Assert.True(Math.Abs(i % 240 - 210) < 20 && Math.Abs(i / 240 - 75) < 20));
        Assert.Equal("Canvas/InkGauge_1P/Text: shown text \"100\"", Show("Canvas/InkGauge_1P/Text"));
        // The CPU ran out at the same time; it went to its heal area and refills too.
        Assert.True(VariableScripts.InkAmount_2P_int > 0);
        // Once refilled, the reminder image is fully transparent again.
        Assert.Equal(0, Colour("Canvas/InkSupplyRemindImage").a);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RepaintItemLetsThePlayerPaintOverTheCpu()
    {
        Play();
        Run("wait 3");
        // The first texel holding CPU ink after three seconds of play; moving there without the
        // repaint item leaves it as CPU ink.
        int cpuTexel = Array.FindIndex(Pixels, p => p == Ink(2));
        Run(MouseOn(cpuTexel), "wait 0.1");
        Assert.Equal(Ink(2), Pixels[cpuTexel]);

        // Stage point (0, 3) holds the repaint item: picking it up sets the flag, removes the item
        // and shows the mark on the player's cube.
        Run(Mouse(0, 3), "wait 0.1");
        Assert.True(VariableScripts.RePaint_1P_bool);
        Assert.Null(Host.Find("RePaintItem"));
        Assert.StartsWith("SoloPlayerCube(Clone)/RePaintMark: shown", Show("SoloPlayerCube(Clone)/RePaintMark"));
        float cpu = VariableScripts.Value_2P;
        // With the item held, the same texel takes the player's ink and the CPU's value drops.
        Run(MouseOn(cpuTexel));
        Assert.Equal(Ink(1), Pixels[cpuTexel]);
        Assert.True(VariableScripts.Value_2P < cpu);
        // Six seconds later the repaint effect has ended.
        Run("wait 6");
        Assert.False(VariableScripts.RePaint_1P_bool);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BumpKnocksBothCubesBackWithCollisionOn()
    {
        Play("CollisionBtn");
        Rigidbody me = Cube(1).GetComponent<Rigidbody>(), cpu = Cube(2).GetComponent<Rigidbody>();
        // Steers toward a point 0.3 to the side of the CPU's current position, up to 300 times,
        // until the player's cube gets a velocity from the bump.
        for (int i = 0; i < 300 && me.velocity == Vector3.zero; i++)
        {
            Vector3 p = cpu.transform.position;
            Run(Mouse(p.x + 0.3f, p.z));
        }
        Vector3 apart = me.transform.position - cpu.transform.position;
        // Each velocity is compared with the direction between the cubes through a dot product in
        // x and z: positive for the player means it moves away from the CPU, and negative for the
        // CPU means the same for the CPU.
        Assert.True(me.velocity.x * apart.x + me.velocity.z * apart.z > 0 && cpu.velocity.x * apart.x + cpu.velocity.z * apart.z < 0);
        // One spark effect for each cube.
        Assert.Equal(2, Engine.Objects.Count(o => o.name == "sparkEffect(Clone)"));
        // 0.2 seconds after the bump the cube has not yet reached x = -2, but after another 0.5
        // seconds it has, to two decimals.
        Run(Mouse(-2, -2), "wait 0.2");
        Assert.NotEqual(-2, me.transform.position.x, 2);
        Run("wait 0.5");
        Assert.Equal(-2, me.transform.position.x, 2);
        Assert.Empty(Engine.Errors);
    }

    // Each round's live share (to 0.1 %), share gauges (to 0.001), result gauges and verdict follow the painted pixels.
    [Fact]
    public void ResultGaugesAndVerdictFollowTheShares()
    {
        // One match is started; each later round is started again with Retry.
        Play();
        (int, int, string, float, float, float, float, string, string)[] rounds =
        {
            (3998, 1834, "12.3%", 0.123f, 0.056f, 12.3f, 5.6f, "YOU WIN!", "Win"),
            (6250, 7812, "19.2%", 0.192f, 0.241f, 19.2f, 24.1f, "<color=#00a1e9>YOU LOSE...</color>", "Lose"),
            (9375, 9375, "28.9%", 0.289f, 0.289f, 28.9f, 28.9f, "<color=#00FF00>Draw.</color>", "Draw")
        };
        foreach (var (mine, cpu, percent, gauge, cpuGauge, result, cpuResult, verdict, shown) in rounds)
        {
            // The Win round comes first and runs in the match Play started; the Lose and Draw
            // rounds first press Retry, check the reset clock and hidden result, then press OK and
            // wait out the countdown.
            if (shown != "Win")
            {
                Run("click Canvas/RetryBtn", "wait 0.1");
                Assert.Equal("Canvas/GameTimeText: shown text \"60.0s\"", Show("Canvas/GameTimeText"));
                Assert.StartsWith("Canvas/Result/Win: hidden", Show("Canvas/Result/Win"));
                Run("click OptionCanvas/Option/OKBtn", "wait 7.6");
            }
            // A clock of 0.01 seconds ends the round on the next step; the values are set
            // directly, so the shares and verdict rest only on these numbers.
            VariableScripts.GameTime = 0.01f;
            (VariableScripts.Value_1P, VariableScripts.Value_2P) = (mine, cpu);
            Run("wait 0.1");
            Assert.Equal("Canvas/ColorRatioText_1P: shown text \"" + percent + "\"", Show("Canvas/ColorRatioText_1P"));
            Slider live1 = Host.Find("Canvas/ShareGauge_1P").GetComponent<Slider>(), live2 = Host.Find("Canvas/ShareGauge_2P").GetComponent<Slider>();
            // The live gauges hold the shares as fractions, and the second gauge's maximum is
            // their sum.
            Assert.Equal((gauge, cpuGauge, gauge + cpuGauge), (live1.value, live2.value, live2.maxValue));
            Run("wait 5");
            Assert.Equal("Canvas/CountdownText: shown text \"" + verdict + "\"", Show("Canvas/CountdownText"));
            Assert.StartsWith("Canvas/Result/" + shown + ": shown", Show("Canvas/Result/" + shown));
            Slider end1 = Host.Find("Canvas/Result/ResultSlider_1P").GetComponent<Slider>(), end2 = Host.Find("Canvas/Result/ResultSlider_2P").GetComponent<Slider>();
            // The result gauges hold the same shares in percent, again with the sum as the second
            // gauge's maximum.
            Assert.Equal((result, cpuResult, result + cpuResult), (end1.value, end2.value, end2.maxValue));
        }
        Assert.Equal("Canvas/Result/ResultRatioText_2P: shown text \"28.9%\"", Show("Canvas/Result/ResultRatioText_2P"));
        Assert.Empty(Engine.Errors);
        // The exit button asks the engine to quit.
        Run("click Canvas/ExitBtn");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void CpuLevelSetsHowFastTheCpuWanders()
    {
        Solo();
        // Before any setting, the CPU's longest step over frames of 0.0333 seconds is 5/30; level
        // 5 raises it to 25/30, a speed of 25 units a second.
        Assert.Equal(5f / 30, Stride(Cube(2)), 3);
        Run("click StandByCanvas/ReadyBtn", "wait 0.1", "click OptionCanvas/Option/CPULevel/5", "click OptionCanvas/Option/OKBtn", "wait 7.6");
        Assert.Equal(25f / 30, Stride(Cube(2)), 3);
    }

    // The longest step the cube makes in a frame over the next ten frames.
    float Stride(GameObject cube)
    {
        // Ten frames of 0.0333 seconds; the longest single move is taken, so a frame where the CPU
        // turns or stands does not lower the result.
        float longest = 0;
        for (int i = 0; i < 10; i++)
        {
            Vector3 before = cube.transform.position;
            Run("wait 0.0333");
            longest = Mathf.Max(longest, Vector3.Distance(before, cube.transform.position));
        }
        return longest;
    }

    // Paint lands on field pixels only, never on the lines, and counts one point a pixel; the opponent's pixels are
    // taken (a point moved over) only with repaint on, and a cell of another colour never.
    [Fact]
    public void PaintingCountsFieldPixelsOnlyAndRepaintTakesTheOpponents()
    {
        Solo();
        VariableScripts.ScratchFlag = false;
        // Draws a black column at x = 100 on all 135 rows of the source texture; after the rebuild
        // MaxPixel is 239 * 135 = 32265, so line pixels do not count.
        var field = (Texture2D)Builder.Get<Material>(Stage, "m_origin").mainTexture;
        for (int y = 0; y < 135; y++)
        {
            field.SetPixel(100, y, Color.black);
        }
        Stage.StageTextureCreate();
        Assert.Equal(239 * 135f, VariableScripts.MaxPixel);
        // Values are zeroed so that they can be compared with pixel counts below.
        VariableScripts.Value_1P = VariableScripts.Value_2P = 0;
        // Texture coordinates are fractions of the 240 by 135 texture: the player's shot hits
        // texel (100, 50), on the black column itself, and the CPU's hits texel (104, 50).
        RaycastHit mine = new RaycastHit { textureCoord = new Vector2(100.5f / 240, 50.5f / 135) };
        RaycastHit cpus = new RaycastHit { textureCoord = new Vector2(104.5f / 240, 50.5f / 135) };

        // Each shot is fired twice; the values still equal the pixel counts, so a pixel already
        // held by the same ink is not counted again.
        Stage.RayShot(mine, Ink(1), 1);
        Stage.RayShot(mine, Ink(1), 1);
        Stage.RayShot(cpus, Ink(2), 1);
        Stage.RayShot(cpus, Ink(2), 1);
        int oursBefore = Count(Ink(1)), theirsBefore = Count(Ink(2));
        Assert.True(oursBefore > 0 && theirsBefore > 0);
        Assert.Equal((oursBefore, theirsBefore), ((int)VariableScripts.Value_1P, (int)VariableScripts.Value_2P));
        Assert.Equal(Ink(1), Pixels[240 * 50 + 102]);

        // With repaint on, a size-3 shot from texel (100, 50) reaches texel (105, 50), which held
        // CPU ink, so the CPU's count drops.
        VariableScripts.RePaint_1P_bool = true;
        Color other = new Color(0.5f, 0.3f, 0.2f);
        // Texel (97, 40) is set to a colour that is neither field nor ink; the shot must leave it
        // as it is, and must leave the black column as well.
        Pixels[240 * 40 + 97] = other;
        Stage.RayShot(mine, Ink(1), 3);
        Assert.Equal(Ink(1), Pixels[240 * 50 + 105]);
        Assert.True(Count(Ink(2)) < theirsBefore);
        Assert.Equal((Count(Ink(1)), Count(Ink(2))), ((int)VariableScripts.Value_1P, (int)VariableScripts.Value_2P));
        Assert.All(Enumerable.Range(0, 135), y => Assert.Equal(Color.black, Pixels[240 * y + 100]));
        Assert.Equal(other, Pixels[240 * 40 + 97]);

        // A field colour of the player's choosing is painted as the white one is.
        OptionManager.FieldColor = new Color(0.3f, 0.6f, 0.9f);
        // Rebuilding the stage with another field colour must still let the player's ink land.
        Stage.StageTextureCreate();
        Stage.RayShot(mine, Ink(1), 1);
        Assert.True(Count(Ink(1)) > 0);
    }
}
