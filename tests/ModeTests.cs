// Tests of issue 7: the online "Trace Line" (scene 2) and "Paint the Shape" (scene 3) matches, the local client
// playing the first player (or watching) and the other player acting through the `remote` commands.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ModeTests : GameTest
{
    // Screen pixels of a stage point under the top-down camera (108 pixels a unit, the centre at 960, 540).
    static string Mouse(float x, float z) => FormattableString.Invariant($"mouse {960 + x * 108} {540 + z * 108}");

    /// <summary>
    /// First throws if no cube matches, which fails the test.
    /// </summary>
    static GameObject Cube(bool mine) =>
        UnityEngine.Object.FindObjectsOfType<PlayerStatus>().First(s => s.GetComponent<PhotonView>().isMine == mine).gameObject;

    static Color Ink(int player) => player == 1
        ? new Color(VariableScripts.PlayerColor_1P_R, VariableScripts.PlayerColor_1P_G, VariableScripts.PlayerColor_1P_B)
        : new Color(VariableScripts.PlayerColor_2P_R, VariableScripts.PlayerColor_2P_G, VariableScripts.PlayerColor_2P_B);

    // How many stage pixels show the player's ink, in the first player's half and in the second's.
    static (int first, int second) Inked(int player, Func<int, int, bool> firstHalf)
    {
        var stage = (Texture2D)Host.Find("Stage").GetComponent<Renderer>().material.mainTexture;
        Color ink = Ink(player);
        int first = 0, second = 0;
        for (int y = 0; y < stage.height; y++)
        {
            for (int x = 0; x < stage.width; x++)
            {
                Color c = stage.GetPixel(x, y);
                // A pixel counts as ink when its r, g and b differences add up to under 0.02;
                // alpha is ignored.
                if (Mathf.Abs(c.r - ink.r) + Mathf.Abs(c.g - ink.g) + Mathf.Abs(c.b - ink.b) >= 0.02f)
                {
                    continue;
                }
                if (firstHalf(x, y))
                {
                    first++;
                }
                else
                {
                    second++;
                }
            }
        }
        return (first, second);
    }

    /// <summary>
    /// The value is clamped to 0..1, then truncated to tenths of a percent. Example: 0.1786 gives
    /// 178, which shows as "17.8P"; 1.2 shows as "100.0P"; any negative value shows as "0.0P".
    /// </summary>
    static string Score(float value) => ((int)(Mathf.Clamp01(value) * 1000) / 10f).ToString("N1") + "P";

    // Multi, then the mode button of a fresh room as the title wires it. The title keeps the mode buttons hidden
    // (a room button makes a mode 1 room at once), so the room name it would have chosen is set here; the room
    // is made and the mode's scene loads with this client as first player.
    void MakeRoom(int mode)
    {
        Run("click Canvas/MultiButton");
        // The mode buttons are hidden, so the room name is set by hand and the room is made as
        // "Room02".
        Builder.Set(UnityEngine.Object.FindObjectOfType<TitleManager>(), "roomName", "Room02");
        // onClick is invoked directly because a hidden button cannot be clicked.
        Host.Find("Canvas/ModeBtn" + mode).GetComponent<Button>().onClick.Invoke();
        Run("wait 0.1");
        // A mode's scene index equals its mode number.
        Assert.Contains("scene " + mode + " loaded", Log.ToString());
    }

    // The second player comes in with its cube; both press Ready, its cubes stand at the start, the fade runs.
    void SecondJoinsAndIsReady()
    {
        // The order matters: join, both ready, then the second player's start position; 2.5 s
        // covers the fade before the settings canvas opens.
        Run("remote join Bob", "wait 0.5", "click StandByCanvas/ReadyBtn", "remote rpc ScriptsObject RPC_StandByOK_S_bool",
            "wait 0.2", "remote rpc ScriptsObject RPC_SecondPlayerSetPos", "wait 2.5");
        Assert.True(Host.Find("OptionCanvas").GetComponent<Canvas>().enabled);
    }

    [Fact]
    public void TraceLineScoresTheOwnLineReportsTheGoalAndEndsWhenBothReachedIt()
    {
        MakeRoom(2);
        // 2 * 270 * 24 / 2 - 2000 = 4480 pixels.
        Assert.Equal(2 * 270 * 24 / 2 - 2000, VariableScripts.BlackPixelCount);
        // Before the match the cube already paints, only on its own (right) half of the image.
        Run(Mouse(6f, 0.5f), Mouse(-3f, 0.5f), "wait 0.1");
        // The first player's half is pixel rows 240 and up.
        var (own, other) = Inked(1, (x, y) => y >= 240);
        Assert.True(own > 0 && other == 0 && VariableScripts.WhiteCounter_1P > 0);
        Assert.Equal(0, VariableScripts.BlackCounter_2P + VariableScripts.WhiteCounter_2P);
        // Back at the start point before the match begins.
        Run(Mouse(6f, 0.5f));

        SecondJoinsAndIsReady();
        Run("click OptionCanvas/Options/BrushBtn_3L", "click OptionCanvas/Options/OKBtn", "remote rpc ScriptsObject RPC_SetPlayer_StatesSecond true", "wait 1");
        Assert.Equal(1.5f, VariableScripts.BrushSize_1P);
        Assert.Equal("Canvas/ModeText: shown text \"Trace Line!\"", Show("Canvas/ModeText"));
        Run("wait 3");
        Assert.Equal("Canvas/CountdownText: shown text \"4\"", Show("Canvas/CountdownText"));
        Run("wait 4");
        Assert.Equal("Canvas/CountdownText: shown text \"Start!\"", Show("Canvas/CountdownText"));

        // The first player traces its line down to the goal line: the goal is reported, the clock runs on.
        foreach (float z in new[] { 0.2f, -0.5f, -1.5f, -2.5f, -3.6f })
        {
            Run(Mouse(6f, z), "wait 0.1");
        }
        Assert.True(VariableScripts.PlayerGoal_1P);
        // After its goal the cube stands at (9, 0.25, 0.489), away from the last pointer point.
        Assert.Equal(new Vector3(9f, 0.25f, 0.489f), Cube(true).transform.position);
        float left = VariableScripts.GameTime;
        int black = VariableScripts.BlackCounter_1P, white = VariableScripts.WhiteCounter_1P;
        Assert.True(black > white && white > 0);
        // Example: with 4480 black pixels the divisor is 5040, so black 1000 and white 100 give
        // 900 / 5040 = 0.1786, shown as "17.8P".
        string score = Score((black - white) / (VariableScripts.BlackPixelCount * 1.125f));
        Assert.NotEqual("100.0P", score);
        Assert.Equal("Canvas/ColorRatioText_1P: shown text \"" + score + "\"", Show("Canvas/ColorRatioText_1P"));

        // The second player strays over the field; its goal ends the round.
        foreach (float x in new[] { -5f, -3f, -2f })
        {
            // The remote cube is moved directly, because only the local one follows the pointer.
            Cube(false).transform.position = new Vector3(x, 0.25f, -1f);
            Run("wait 0.1");
        }
        Assert.True(VariableScripts.WhiteCounter_2P > VariableScripts.BlackCounter_2P);
        // The clock keeps running after only one player has reached the goal.
        Assert.True(VariableScripts.GameTime < left);
        Run("remote rpc ScriptsObject RPC_SecondPlayer_Goal", "wait 0.1");
        Assert.Equal("Canvas/CountdownText: shown text \"Finish!\"", Show("Canvas/CountdownText"));
        Assert.Equal("Canvas/GameTimeText: shown text \"0.0s\"", Show("Canvas/GameTimeText"));
        Run("wait 5.5");
        Assert.Equal("Canvas/CountdownText: shown text \"YOU WIN!\"", Show("Canvas/CountdownText"));
        Assert.Equal("ResultEffects/Win: shown", Show("ResultEffects/Win"));
        Assert.Equal("Canvas/ResultSlider_1P/RatioText: shown text \"" + score + "\"", Show("Canvas/ResultSlider_1P/RatioText"));
        // The second player has more white than black, so its score clamps to "0.0P".
        Assert.Equal("Canvas/ResultSlider_2P/RatioText: shown text \"0.0P\"", Show("Canvas/ResultSlider_2P/RatioText"));
        Assert.Equal("Canvas/ResultSlider_2P/NameText: shown text \"- Bob -\"", Show("Canvas/ResultSlider_2P/NameText"));
        Assert.Equal("Canvas/TotalDistanceText: shown text \"Gaze Distance\n0[px]\"", Show("Canvas/TotalDistanceText"));
        Assert.Equal("Canvas/RetryBtn: shown", Show("Canvas/RetryBtn"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PaintTheShapeScoresTheOwnSideFlashesOnOtherInkAndRetries()
    {
        MakeRoom(3);
        // 224 * 126 - 2 * 1056 - 2 * 64 = 25984, so each side's half is 12992.
        Assert.Equal(224 * 126 - 2 * 1056 - 2 * 64, VariableScripts.MaxPixel);
        // Each player paints only its side: the first player's (right) side is the image's left half.
        Run(Mouse(6f, 0.5f), Mouse(-3f, 0.5f), Mouse(6f, 0.5f), "wait 0.1");
        // The first player's side is image columns 0 to 112, column 112 included.
        var (own, other) = Inked(1, (x, y) => x <= 112);
        Assert.True(own > 0 && other == 0 && VariableScripts.WhiteCounter_1P > 0);
        Assert.Equal(0, VariableScripts.WhiteCounter_2P + VariableScripts.OtherCounter_2P);

        SecondJoinsAndIsReady();
        Run("click OptionCanvas/Options/BrushBtn_2L", "click OptionCanvas/Options/OKBtn");
        Assert.Equal(1.25f, VariableScripts.BrushSize_1P);
        // A brush size of 1.25 shows as "x 1.2".
        Assert.Equal("Canvas/BrushSizeText_1P: shown text \"x 1.2\"", Show("Canvas/BrushSizeText_1P"));
        Assert.Equal("OptionCanvas/SettingOKText: shown text \"Waiting for the other player...\"", Show("OptionCanvas/SettingOKText"));
        Run("remote rpc ScriptsObject RPC_SetPlayer_StatesSecond true", "wait 1");
        Assert.Equal("Canvas/ModeText: shown text \"Paint the Shape!\"", Show("Canvas/ModeText"));
        Run("wait 7");
        Assert.True(VariableScripts.GameStart);

        // Field pixels count; the magenta splash, the other's ink, costs points and flashes the damage image.
        Run(Mouse(5.5f, 0f), "wait 0.1", Mouse(5f, 0.2f), "wait 0.1");
        Assert.True(VariableScripts.WhiteCounter_1P > 0);
        Assert.Equal(0, VariableScripts.OtherCounter_1P);
        // White with zero alpha means the damage image is not flashing.
        Assert.Equal("Canvas/DamageImage: shown colour " + new Color(1f, 1f, 1f, 0f), Show("Canvas/DamageImage"));
        // At (4, 0) the pointer reaches the other player's ink.
        Run(Mouse(4f, 0f), "wait 0.1");
        Assert.True(VariableScripts.OtherCounter_1P > 0);
        Assert.Equal("Canvas/DamageImage: shown colour " + Color.white, Show("Canvas/DamageImage"));
        Assert.True(Host.Find("SoundObjects/DamageSEObject").GetComponent<AudioSource>().isPlaying);
        foreach (float x in new[] { -5f, -4f, -3f })
        {
            Cube(false).transform.position = new Vector3(x, 0.25f, -2f);
            Run("wait 0.1");
        }
        int white = VariableScripts.WhiteCounter_1P, others = VariableScripts.OtherCounter_1P;
        // 1f makes the division floating-point. Example: white 1400 and others 100 give 1300 /
        // 12992 = 0.1000, shown as "10.0P".
        string score = Score(1f * (white - others) / (VariableScripts.MaxPixel / 2f));
        Assert.Equal("Canvas/ColorRatioText_1P: shown text \"" + score + "\"", Show("Canvas/ColorRatioText_1P"));
        // The second player ends ahead, so this client loses.
        Assert.True(VariableScripts.WhiteCounter_2P - VariableScripts.OtherCounter_2P > white - others);

        // The clock runs out; the result; retry waits for the other player, then starts over.
        Run("wait 59.5");
        Assert.Equal("Canvas/CountdownText: shown text \"Finish!\"", Show("Canvas/CountdownText"));
        Run("wait 5.5");
        Assert.Equal("Canvas/CountdownText: shown text \"<color=#00a1e9>YOU LOSE...</color>\"", Show("Canvas/CountdownText"));
        Assert.Equal("ResultEffects/Lose: shown", Show("ResultEffects/Lose"));
        Run("click Canvas/RetryBtn");
        Assert.Equal("Canvas/RetryBtn: hidden", Show("Canvas/RetryBtn"));
        Assert.Equal("Canvas/WaitingText: shown text \"Waiting for Player...\"", Show("Canvas/WaitingText"));
        Assert.Equal("Canvas/RetryImage_1P: shown colour " + Ink(1), Show("Canvas/RetryImage_1P"));
        // The other player's ready and RPCFunc restart the round.
        Run("remote rpc ScriptsObject RPC_StandByOK_S_bool", "remote rpc ScriptsObject RPCFunc true", "wait 0.5");
        Assert.Equal("Canvas/WaitingText: shown text \"\"", Show("Canvas/WaitingText"));
        Assert.StartsWith("Canvas/ResultSlider_1P: hidden", Show("Canvas/ResultSlider_1P"));
        Assert.Equal("Canvas/GameTimeText: shown text \"60.0s\"", Show("Canvas/GameTimeText"));
        Run("remote rpc ScriptsObject RPC_SecondPlayerSetPos", "wait 2.5");
        Assert.True(Host.Find("OptionCanvas").GetComponent<Canvas>().enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AWatcherLeftAloneInAPaintTheShapeRoomIsSentBackToTheTitle()
    {
        // Room03 already holds both players, so this client can only watch.
        Run("remote room Room03 3 Alice Bob", "click Canvas/MultiButton", "click Canvas/Rooms/Room03", "enter Canvas/WatchButton", "click Canvas/WatchButton");
        Assert.Contains("scene 3 loaded", Log.ToString());
        Assert.Equal(VariableScripts.PLAYER_ATTRIBUTE_GALLERY, PhotonNetwork.playerName);
        // Later checks look only at log text written after entering.
        int entered = Log.ToString().Length;
        Run("wait 3");
        // A watcher cannot confirm the settings.
        Assert.Equal("OptionCanvas/Options/OKBtn: shown not interactable", Show("OptionCanvas/Options/OKBtn"));
        Run("remote leave Bob", "wait 0.1");
        Assert.Equal("Canvas/WaitingText: shown text \"Waiting for Player...\"", Show("Canvas/WaitingText"));
        // One player leaving keeps the watcher in the room.
        Assert.DoesNotContain("scene 0 loaded", Log.ToString().Substring(entered));
        Run("remote leave Alice", "wait 0.1");
        // Once both players have left, the watcher leaves the room and the title loads.
        Assert.Contains("scene 0 loaded", Log.ToString().Substring(entered));
        Assert.Null(PhotonNetwork.room);
        Assert.Equal("Canvas/ErrorText_ForceExit: shown text \"The room was closed.\"", Show("Canvas/ErrorText_ForceExit"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ASecondPlayerLeftAsMasterIsTheFirstPlayerForReadyAndTheDamageFlash()
    {
        Run("remote room Room03 3 Carol", "click Canvas/MultiButton", "click Canvas/Rooms/Room03", "enter Canvas/JoinButton", "click Canvas/JoinButton", "wait 0.5");
        // Carol leaves, which makes this client master; Dan then joins as the new second player.
        Run("remote leave Carol", "wait 0.5", "remote join Dan", "wait 0.5", "click StandByCanvas/ReadyBtn");
        // The ready press sets the first player's flag, although this client joined as the second.
        Assert.True(VariableScripts.StandByOK_bool_1P);
        Assert.False(VariableScripts.StandByOK_bool_2P);
        Run("remote rpc ScriptsObject RPC_StandByOK_S_bool", "wait 0.2", "remote rpc ScriptsObject RPC_SecondPlayerSetPos", "wait 2.5",
            "click OptionCanvas/Options/OKBtn", "remote rpc ScriptsObject RPC_SetPlayer_StatesSecond true", "wait 8");
        Assert.True(VariableScripts.GameStart);
        Run(Mouse(5.5f, 0f), "wait 0.1", Mouse(4f, 0f), "wait 0.1");
        Assert.True(VariableScripts.OtherCounter_1P > 0);
        Assert.Equal("Canvas/DamageImage: shown colour " + Color.white, Show("Canvas/DamageImage"));
    }
}
