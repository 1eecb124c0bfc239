// Issue 6: the online "Paint the Area" battle (scene 1) against the Photon stand-in's remote players.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Each test plays the game through Run scripts of clicks, pointer moves, waits and remote-player
/// commands. It then checks the outcome through Show strings, component lookups, VariableScripts
/// statics, room properties and the RPCs PhotonServer recorded. Every test ends by asserting that
/// Engine.Errors is empty, so an exception logged anywhere in the game fails it even when the
/// visible state looks right.
/// </summary>
public class BattleTests : GameTest
{
    // As the first player: Multi, Room01 (a new room), scene 1.
    void Host1P(string room = "Room01")
    {
        // The room name picks the match rules: Room04, used by the ink test, starts each gauge at
        // 100 with the infinity mark off, which the default Room01 does not.
        Run("click Canvas/MultiButton", "click Canvas/Rooms/" + room, "wait 1");
    }

    // The second player joins and both are ready; its cube stands at its start, so the settings panel opens.
    void ReadyBoth()
    {
        // Bob joins first, then comes the local Ready click, then Bob's two RPCs: his ready flag
        // and the report that his cube is at its start. The first test finds the settings panel
        // open once the 3 seconds have passed.
        Run("remote join Bob", "click StandByCanvas/ReadyBtn", "remote rpc ScriptsObject RPC_StandByOK_S_bool",
            "remote rpc ScriptsObject RPC_SecondPlayerSetPos", "wait 3");
    }

    // Both press OK: the countdown runs to "Start!".
    void SettingsOK()
    {
        // The RPC with true carries the second player's OK. The 8-second wait covers the
        // countdown, after which the first test reads "Start!" and finds about 57 seconds left on
        // the clock two seconds later.
        Run("click OptionCanvas/Options/OKBtn", "remote rpc ScriptsObject RPC_SetPlayer_StatesSecond true", "wait 8");
    }

    static T Get<T>(string path) where T : Component => Host.Find(path).GetComponent<T>();

    /// <summary>
    /// Judges a panel by its Canvas component's enabled flag alone, so a panel counts as hidden
    /// even when its GameObject stays active.
    /// </summary>
    static bool Enabled(string path) => Get<Canvas>(path).enabled;

    /// <summary>
    /// Single throws when no cube, or more than one, carries that PlayerId, so a leftover or
    /// doubled cube fails here. Id 1 is the room creator's cube and 2 the joiner's, as the
    /// second-player tests show by finding Cube(2) to be their own.
    /// </summary>
    static GameObject Cube(int player) =>
        Object.FindObjectsOfType<PlayerStatus>().Select(s => s.gameObject).Single(c => c.GetComponent<PhotonView>().PlayerId == player);

    /// <summary>
    /// The custom properties of the room this client is in. The game publishes colours, names and
    /// face pictures here for the other clients; the tests read them back or write the other
    /// player's values directly.
    /// </summary>
    static Hashtable Room => PhotonNetwork.room.CustomProperties;

    [Fact]
    public void MatchAsFirstPlayerRunsRoundsToTitleRetryExitAndWaitsAgainWhenTheSecondLeaves()
    {
        // Goes from hosting through two won rounds, a retry and the opponent leaving in one
        // session, so each stage starts from the state the one before left.
        Host1P();
        Assert.Equal("Canvas/WaitingText: shown text \"Waiting for Player...\"", Show("Canvas/WaitingText"));
        ReadyBoth();
        Assert.False(Enabled("StandByCanvas"));
        Assert.Equal("playingBGM", GameObject.Find("SoundObjects/BGMObject").GetComponent<AudioSource>().clip.name);
        Assert.Equal("Canvas/WaitingText: shown text \"\"", Show("Canvas/WaitingText"));
        Assert.Equal("Canvas/MineText_1P: shown text \"- " + VariableScripts.MyName + " -\"", Show("Canvas/MineText_1P"));
        Assert.Equal("Canvas/MineText_2P: shown text \"- Bob -\"", Show("Canvas/MineText_2P"));
        Assert.Equal(VariableScripts.PlayerColorName_1P, Room[VariableScripts.PLAYER_INK_COLOR_NAME_1P]);
        Assert.Equal(VariableScripts.PlayerColor_2P_R, Room[VariableScripts.PLAYER_INK_COLOR_R_2P]);
        Assert.Equal("Canvas/ColorName_2P: shown text \"" + VariableScripts.PlayerColorName_2P + "\"", Show("Canvas/ColorName_2P"));
        Assert.True(Enabled("OptionCanvas"));

        SettingsOK();
        Assert.False(Enabled("OptionCanvas"));
        Assert.Equal("Canvas/CountdownText: shown text \"Start!\"", Show("Canvas/CountdownText"));
        // The figures fit a 1920 x 1080 screen and orthographicSize 5, which gives 5/540 stage
        // units per pixel about the centre (960, 540). The pixel (1700, 300) lies 740 pixels right
        // of centre and 240 below it, so it maps to x = 6.85 and z = -2.22. The cube reaches that
        // point within the following second.
        Run("mouse 1500 700", "wait 1", "mouse 1700 300", "wait 1");
        Assert.InRange(Vector3.Distance(new Vector3(6.85f, 0.25f, -2.22f), Cube(1).transform.position), 0f, 0.01f);
        // Show returns text such as Canvas/ColorRatioText_1P: shown text "3.2%". Splitting on
        // quotes takes the shown text and TrimEnd drops the percent sign, so float.Parse gets 3.2.
        // The cube painted along its path, so its share is above 1 percent.
        float share = float.Parse(Show("Canvas/ColorRatioText_1P").Split('"')[1].TrimEnd('%'));
        Assert.True(share > 1f, Show("Canvas/ColorRatioText_1P"));
        Assert.StartsWith("Canvas/GameTimeText: shown text \"57.", Show("Canvas/GameTimeText"));

        // About 57 seconds remain, so 63 seconds run the clock out and leave time for the result
        // to show.
        Run("wait 63");
        Assert.Equal("Canvas/CountdownText: shown text \"YOU WIN!\"", Show("Canvas/CountdownText"));
        Assert.Equal("ResultEffects/Win: shown", Show("ResultEffects/Win"));
        // Assert.Equal on a Color uses Color.Equals, which compares components exactly rather than
        // with the tolerance of ==, so the lamp must hold exactly Color.yellow.
        Assert.Equal(Color.yellow, Get<Image>("Canvas/WinLamp_1P_1").color);
        // The second round starts only once Bob's cube is reported back at its start.
        Run("wait 5", "remote rpc ScriptsObject RPC_SecondPlayerSetPos", "wait 4");
        Assert.Equal("Canvas/RoundText: shown text \"Round 2\"", Show("Canvas/RoundText"));
        // The second round on a short clock: the second win ends the match.
        Run("wait 6");
        // Setting GameTime directly ends round two after about a second of play. The test then
        // expects a second win for the first player, which ends the match.
        VariableScripts.GameTime = 1f;
        Run("wait 11");
        Assert.Equal(2, VariableScripts.WinNum_1P_int);
        Assert.All(new[] { "Title", "Retry", "Exit" }, b => Assert.StartsWith("Canvas/" + b + "Btn: shown", Show("Canvas/" + b + "Btn")));

        // Retry returns to the waiting state. Bob's ready RPC and RPCFunc true bring both players
        // back, and the new match starts with wins at 0 and the lamps back to gray.
        Run("click Canvas/RetryBtn", "wait 0.5");
        Assert.Equal("Canvas/WaitingText: shown text \"Waiting for Player...\"", Show("Canvas/WaitingText"));
        Run("remote rpc ScriptsObject RPC_StandByOK_S_bool", "remote rpc ScriptsObject RPCFunc true", "wait 0.5");
        Assert.Equal("Canvas/WaitingText: shown text \"\"", Show("Canvas/WaitingText"));
        Assert.Equal(Color.gray, Get<Image>("Canvas/WinLamp_1P_1").color);
        Assert.Equal(0, VariableScripts.WinNum_1P_int);

        // When Bob leaves, his name empties, which leaves the two spaces between the dashes. His
        // cube is removed, so only the host's remains.
        Run("remote leave Bob", "wait 0.5");
        Assert.Equal("Canvas/WaitingText: shown text \"Waiting for Player...\"", Show("Canvas/WaitingText"));
        Assert.Equal("Canvas/MineText_2P: shown text \"-  -\"", Show("Canvas/MineText_2P"));
        Assert.Single(Object.FindObjectsOfType<PlayerStatus>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MatchAsSecondPlayerReadsColoursFromTheRoomAndSendsReadyAndBrushSizeToTheMaster()
    {
        // Alice already holds Room01 as player 1, so this client enters it through JoinButton as
        // player 2 and takes the colours Alice's game stored in the room.
        Run("remote room Room01 1 Alice", "click Canvas/MultiButton", "click Canvas/Rooms/Room01", "enter Canvas/JoinButton", "click Canvas/JoinButton", "wait 1");
        Assert.Equal("Cherry", VariableScripts.PlayerColorName_2P);
        Assert.Equal(0.851f, VariableScripts.PlayerColor_2P_R);
        Assert.Equal("Canvas/ColorName_1P: shown text \"AquaMarine\"", Show("Canvas/ColorName_1P"));
        Assert.Equal("Canvas/MineText_1P: shown text \"- Alice -\"", Show("Canvas/MineText_1P"));
        Assert.Equal("- " + VariableScripts.MyName + " -", Get<TMPro.TMP_Text>("Canvas/MineText_2P").text);
        // Assert.Equal on a Vector3 uses Equals, which is exact, so the cube must stand exactly at
        // the second player's start, not merely near it.
        Assert.Equal(new Vector3(-6f, 0.25f, 0.489f), Cube(2).transform.position);
        Assert.True(Cube(2).GetComponent<PhotonView>().isMine);
        Assert.True(Enabled("StandByCanvas"));

        Run("click StandByCanvas/ReadyBtn");
        Assert.False(Enabled("StandByCanvas"));
        Assert.Contains(PhotonServer.SentRpcs, r => r.Method == "RPC_StandByOK_S_bool" && r.Target == PhotonTargets.MasterClient);
        // The master's stream says it is ready too: both cubes at their starts, the settings panel opens.
        PhotonView view = GameObject.Find("ScriptsObject").GetComponent<PhotonView>();
        // Serialize gives the values this client's view would send. With only slot 24 changed,
        // Deserialize therefore reads back this client's own state plus the master's ready flag,
        // as the master's stream would bring it.
        object[] stream = PhotonServer.Serialize(view);
        stream[24] = true;  // StandByOK_bool_1P, the 25th value VariableScripts writes
        PhotonServer.Deserialize(view, null, stream);
        Run("wait 3");
        Assert.Contains(PhotonServer.SentRpcs, r => r.Method == "RPC_SecondPlayerSetPos");
        Assert.True(Enabled("OptionCanvas"));
        Run("click OptionCanvas/Options/BrushBtn_2L", "click OptionCanvas/Options/OKBtn");
        // As the second player, the 2L button sets the brush to 1.25 and sends it only to the
        // master. The same click sets the local value and lights the 2L mark in the player's
        // Cherry colour (0.851, 0.224, 0.306).
        Assert.Contains(PhotonServer.SentRpcs, r => r.Method == "RPC_BrushSize_2P_Change" && (float)r.Args[0] == 1.25f && r.Target == PhotonTargets.MasterClient);
        Assert.Contains(PhotonServer.SentRpcs, r => r.Method == "RPC_SetPlayer_StatesSecond" && (bool)r.Args[0]);
        Assert.Equal(1.25f, VariableScripts.BrushSize_2P);
        Assert.Equal(new Color(0.851f, 0.224f, 0.306f), Get<Image>("OptionCanvas/Options/BrushMarks_2P/2L").color);
        Assert.Equal("OptionCanvas/SettingOKText: shown text \"Waiting for the other player...\"", Show("OptionCanvas/SettingOKText"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MatchAsSecondPlayerRunsOnTheMastersStreamToTheResultItsSharesGive()
    {
        // Runs the previous test's flow as one script. "remote stream k=v" writes slot k of the
        // master's stream, so 24=true does what the previous test did by hand with stream[24].
        Run("remote room Room01 1 Alice", "click Canvas/MultiButton", "click Canvas/Rooms/Room01", "enter Canvas/JoinButton", "click Canvas/JoinButton", "wait 1",
            "click StandByCanvas/ReadyBtn", "remote stream 24=true", "wait 3", "click OptionCanvas/Options/OKBtn", "remote stream 7=true", "wait 8");
        Assert.Equal("Canvas/CountdownText: shown text \"Start!\"", Show("Canvas/CountdownText"));
        // Slot 12 carries the second player's painted pixels, as the expected text shows: 5000
        // divided by MaxPixel times 100, with one decimal from N1. Since 5000 beats the 3000 in
        // slot 11, this client, player 2, sees YOU WIN once the round ends.
        Run("remote stream 11=3000 12=5000 9=1", "wait 0.5");
        Assert.Equal("Canvas/ColorRatioText_2P: shown text \"" + (5000f / VariableScripts.MaxPixel * 100f).ToString("N1") + "%\"", Show("Canvas/ColorRatioText_2P"));
        Run("wait 7");
        Assert.Equal("Canvas/CountdownText: shown text \"YOU WIN!\"", Show("Canvas/CountdownText"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BrushSizeButtonsMarkEachPlayersSizeInItsRowAndColourAndTheBrushAndGaugesFollow()
    {
        Host1P();
        ReadyBoth();
        // The 3L button gives the first player 1.5, and Bob's RPC gives the second player 0.5, the
        // S size.
        Run("click OptionCanvas/Options/BrushBtn_3L", "remote rpc ScriptsObject RPC_BrushSize_2P_Change 0.5");
        Color first = new Color(VariableScripts.PlayerColor_1P_R, VariableScripts.PlayerColor_1P_G, VariableScripts.PlayerColor_1P_B);
        Color second = new Color(VariableScripts.PlayerColor_2P_R, VariableScripts.PlayerColor_2P_G, VariableScripts.PlayerColor_2P_B);
        // The second player chose its own colour: every client redraws its colours, the marks included.
        Run("remote rpc ScriptsObject ColorUserSelect_PunRPC", "wait 0.5");
        string[] sizes = { "S", "M", "L", "2L", "3L" };
        Color Mark(string p, string size) => Get<Image>("OptionCanvas/Options/BrushMarks_" + p + "/" + size).color;
        // Mark compares with Color ==, which allows a squared difference up to about 1e-10. In
        // each row only the chosen size's mark has that player's colour: 3L, the fifth, for 1P and
        // S, the first, for 2P.
        Assert.Equal(new[] { false, false, false, false, true }, sizes.Select(b => Mark("1P", b) == first));
        Assert.Equal(new[] { true, false, false, false, false }, sizes.Select(b => Mark("2P", b) == second));
        Assert.Equal(1.5f, VariableScripts.BrushSize_1P);
        Assert.Equal("Canvas/BrushSizeText_1P: shown text \"x 1.5\"", Show("Canvas/BrushSizeText_1P"));
        Assert.Equal("Canvas/BrushSizeText_2P: shown text \"x 0.5\"", Show("Canvas/BrushSizeText_2P"));
        Assert.Equal(second, Get<Image>("Canvas/InkGauge_2P/Gauge").color);

        // The cube paints a disc of its size: radius 1.5 x 4 pixels of the 224 x 126 field (113 pixels).
        SettingsOK();
        // (1608, 593) lies 648 pixels right of centre and 53 up, about x 6.0 and z 0.49 on the
        // stage, where a tenth of a second of painting lays the first disc.
        Run("mouse 1608 593", "wait 0.1");
        Assert.InRange(VariableScripts.Value_1P, 105f, 125f);
        // 2L's disc is wider than L's (radius 5 against 4), each on a fresh spot.
        VariableScripts.ScratchFlag = false;
        float Dab(float u, float size)
        {
            float before = VariableScripts.Value_1P;
            // Calls RayShot directly with a texture coordinate instead of a pointer hit, so the
            // disc lands at u on the row a quarter of the way up. The change in Value_1P is the
            // newly painted area.
            Object.FindObjectOfType<ScratchCanvasStatus>().RayShot(new RaycastHit { textureCoord = new Vector2(u, 0.25f) }, first, size);
            return VariableScripts.Value_1P - before;
        }
        // Dab(0.6, 1.25) runs before Dab(0.8, 1f), and each measures only its own change: about pi
        // x 25 = 78 pixels for radius 5 against pi x 16 = 50 for radius 4.
        Assert.True(Dab(0.6f, 1.25f) > Dab(0.8f, 1f));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WatcherSeesBothPlayersAndCheersTheOneItChose()
    {
        // Alice and Bob already fill both player slots, so this client watches. Clicking
        // Cheer1PButton before the wait chooses player 1 as the one to cheer.
        Run("remote room Room01 1 Alice Bob", "click Canvas/MultiButton", "click Canvas/Rooms/Room01", "enter Canvas/WatchButton", "click Canvas/WatchButton",
            "click Canvas/Cheer1PButton", "wait 3");
        Assert.Equal("Canvas/MineText_1P: shown text \"- Alice -\"", Show("Canvas/MineText_1P"));
        Assert.Equal("Canvas/MineText_2P: shown text \"- Bob -\"", Show("Canvas/MineText_2P"));
        Assert.Equal("Canvas/ColorName_1P: shown text \"AquaMarine\"", Show("Canvas/ColorName_1P"));
        Assert.Equal("Canvas/ColorName_2P: shown text \"Cherry\"", Show("Canvas/ColorName_2P"));
        Assert.Equal(new[] { 1, 2 }, Object.FindObjectsOfType<PlayerStatus>().Select(s => s.GetComponent<PhotonView>().PlayerId).OrderBy(i => i));
        Assert.Equal("Canvas/WatchingText: shown text \"Watching\"", Show("Canvas/WatchingText"));
        Assert.StartsWith("Canvas/CheerBtn_1P: shown", Show("Canvas/CheerBtn_1P"));
        // Only the chosen side's cheer button shows, and the watcher cannot press Ready.
        Assert.StartsWith("Canvas/CheerBtn_2P: hidden", Show("Canvas/CheerBtn_2P"));
        Assert.EndsWith("not interactable", Show("StandByCanvas/ReadyBtn"));

        // Each press and lift sends one Cheering RPC for 1P to the master, so two taps give
        // exactly two.
        Run("press", "lift", "press", "lift");
        Assert.Equal(2, PhotonServer.SentRpcs.Count(r => r.Method == "Cheering" && (string)r.Args[0] == "1P" && r.Target == PhotonTargets.MasterClient));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FiftyCheersGrowTheBrushForFiveSecondsWithParticlesAndSound()
    {
        Host1P();
        ReadyBoth();
        SettingsOK();
        // A third client joins as the gallery, and its name is published under
        // KEY_PLAYERNAME_GALLERY. The 50 Cheering RPCs that follow all count for the second
        // player.
        Run("remote join Carol");
        Assert.Equal("Carol", Room[VariableScripts.KEY_PLAYERNAME_GALLERY]);
        for (int i = 0; i < 50; i++)
        {
            Run("remote rpc ScriptsObject Cheering 2P");
        }
        Assert.Equal("Canvas/CheerCount_2P: shown text \"50\"", Show("Canvas/CheerCount_2P"));
        // Fifty cheers raise the second player's brush from 1 to 1.25, spawn one particle clone
        // per cheer and start the cheer sound. The boost ends about 5 seconds later: it is still
        // on at 4.8 seconds and gone by 5.1.
        Assert.Equal(1.25f, VariableScripts.BrushSize_2P);
        Assert.Equal(50, Engine.Objects.Count(o => o.name == "CheerParticle_2P(Clone)"));
        Assert.True(GameObject.Find("SoundObjects/CheerSEObject").GetComponent<AudioSource>().isPlaying);
        Run("wait 4.8");
        Assert.Equal(1.25f, VariableScripts.BrushSize_2P);
        Run("wait 0.3");
        Assert.Equal(1f, VariableScripts.BrushSize_2P);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OwnFacePicturesGoThroughTheRoomAndShowOnTheirPlayersCubes()
    {
        // A 4 x 2 red picture with one black pixel, so its bytes are not uniform and a flipped or
        // reordered copy would fail the pixel comparison.
        Texture2D face = Builder.Texture(4, 2, Color.red);
        face.SetPixel(1, 1, Color.black);
        OptionManager.PlayerImageSelect = 2;
        OptionManager.PlayerImageSprite = Sprite.Create(face, new Rect(0, 0, 4, 2), Vector2.zero);
        Host1P();
        Run("remote join Bob", "wait 0.1");
        // The own picture goes into the room as raw RGBA bytes, 4 x 2 pixels x 4 bytes = 32, with
        // its width and height kept as {4, 2} beside it.
        Assert.Equal(32, ((byte[])Room[VariableScripts.PLAYER_IMAGE_BYTE_1P]).Length);
        Assert.Equal(new[] { 4, 2 }, Room[VariableScripts.PLAYER_IMAGE_STATE_1P]);
        // The second player's game wrote its picture too (green, half size).
        Texture2D other = Builder.Texture(2, 2, Color.green);
        // Flattens the 2 x 2 green picture to 16 bytes in R, G, B, A order per pixel, bottom row
        // first, as Texture2D keeps its pixels.
        byte[] bytes = other.GetPixels32().SelectMany(c => new[] { c.r, c.g, c.b, c.a }).ToArray();
        // Writing these four properties straight into the room is how the second player's picture
        // arrives, with type 2 and the 1.5 size going along with it.
        PhotonServer.SetRoomProperties("Room01", new Hashtable { [VariableScripts.PLAYER_IMAGE_BYTE_2P] = bytes,
            [VariableScripts.PLAYER_IMAGE_STATE_2P] = new[] { 2, 2 }, [VariableScripts.PLAYER_IMAGE_SIZE_2P] = 1.5f, [VariableScripts.PLAYER_TYPE_STATE_2P] = 2 });
        Run("wait 3");

        Image Face(int player) => Builder.Get<Image>(Cube(player).GetComponent<PlayerCharaImage>(), "charaImage");
        // NotSame shows that the cube's sprite is rebuilt from the room bytes rather than shared
        // with the local sprite. Exact pixel equality holds because red, black and green survive
        // the byte round trip unchanged in an RGBA32 texture.
        Assert.NotSame(OptionManager.PlayerImageSprite, Face(1).sprite);
        Assert.Equal(face.GetPixels(), Face(1).sprite.texture.GetPixels());
        Assert.Equal(Vector3.one * 3f, Face(1).transform.localScale);
        Assert.Equal(other.GetPixels(), Face(2).sprite.texture.GetPixels());
        // The second cube's picture scale follows the 1.5 written under PLAYER_IMAGE_SIZE_2P.
        Assert.Equal(Vector3.one * 1.5f, Face(2).transform.localScale);
        Assert.Empty(Engine.Errors);
    }

    // Rounds cut short: the clock runs out at once, the shares are then as given.
    void EndRound(float first, float second)
    {
        // With the clock at half a second, it runs out within the first wait. The shares are
        // overwritten only after that, and the result shown during the 5-second wait is judged on
        // them, which makes 500 against 500 a draw.
        VariableScripts.GameTime = 0.5f;
        Run("wait 1");
        VariableScripts.Value_1P = first;
        VariableScripts.Value_2P = second;
        Run("wait 5");
    }

    void NextRound()
    {
        // After the result, the next round waits for Bob's cube to be reported back at its start.
        Run("wait 4", "remote rpc ScriptsObject RPC_SecondPlayerSetPos", "wait 3");
    }

    [Fact]
    public void ADrawReplaysTheRoundAndEachWinLightsItsLampAndCountsTowardsTheFinal()
    {
        Host1P();
        ReadyBoth();
        SettingsOK();
        EndRound(500f, 500f);
        Assert.Equal("Canvas/CountdownText: shown text \"<color=#00FF00>Draw.</color>\"", Show("Canvas/CountdownText"));
        Assert.Equal("ResultEffects/Draw: shown", Show("ResultEffects/Draw"));
        // A draw counts for neither side and does not advance NowRoundNum, so the replay is
        // announced as Round 1 again, and the settings panel does not reopen.
        Assert.Equal(0, VariableScripts.WinNum_1P_int + VariableScripts.WinNum_2P_int + VariableScripts.NowRoundNum);
        NextRound();
        Assert.Equal("Canvas/RoundText: shown text \"Round 1\"", Show("Canvas/RoundText"));
        Assert.False(Enabled("OptionCanvas"));

        // The 7-second wait covers the new round's countdown before EndRound shortens its clock.
        Run("wait 7");
        EndRound(100f, 500f);
        Assert.Equal("Canvas/CountdownText: shown text \"<color=#00a1e9>YOU LOSE...</color>\"", Show("Canvas/CountdownText"));
        Assert.Equal("ResultEffects/Lose: shown", Show("ResultEffects/Lose"));
        // The second player's win lights its first lamp, while the first player's lamp stays gray.
        Assert.Equal(Color.yellow, Get<Image>("Canvas/WinLamp_2P_1").color);
        Assert.Equal(Color.gray, Get<Image>("Canvas/WinLamp_1P_1").color);
        NextRound();
        Assert.Equal("Canvas/RoundText: shown text \"Round 2\"", Show("Canvas/RoundText"));

        Run("wait 7");
        EndRound(500f, 100f);
        Assert.Equal("Canvas/CountdownText: shown text \"YOU WIN!\"", Show("Canvas/CountdownText"));
        // After two decided rounds each side has one win, so the next round is announced as the
        // Final Round and Retry stays hidden.
        Assert.Equal((1, 1, 2), (VariableScripts.WinNum_1P_int, VariableScripts.WinNum_2P_int, VariableScripts.NowRoundNum));
        NextRound();
        Assert.Equal("Canvas/RoundText: shown text \"Final Round\"", Show("Canvas/RoundText"));
        Assert.StartsWith("Canvas/RetryBtn: hidden", Show("Canvas/RetryBtn"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SerializeViewReadsBackWhatItWroteInOneOrderAndKeepsTheClockWhenNotCommunicating()
    {
        Host1P();
        Run("remote join Bob");
        PhotonView view = GameObject.Find("ScriptsObject").GetComponent<PhotonView>();
        // Takes every public static int, float or bool of VariableScripts in reflection order, so
        // the test needs no list of the synced fields.
        FieldInfo[] fields = typeof(VariableScripts).GetFields(BindingFlags.Public | BindingFlags.Static)
            .Where(f => f.FieldType == typeof(int) || f.FieldType == typeof(float) || f.FieldType == typeof(bool)).ToArray();
        void Set(System.Func<int, object> value)
        {
            for (int i = 0; i < fields.Length; i++)
            {
                // Bools alternate true and false by index, and numbers get value(i) converted to
                // their own type, so a value read into the wrong field shows up. CommunicationFlag
                // is then set true whatever its own turn gave.
                fields[i].SetValue(null, fields[i].FieldType == typeof(bool) ? i % 2 == 0 : System.Convert.ChangeType(value(i), fields[i].FieldType));
            }
            VariableScripts.CommunicationFlag = true;
        }
        Set(i => i + 1);
        VariableScripts.CheeringCounter = new[] { 3, 4 };
        object[] sent = PhotonServer.Serialize(view);
        Assert.Equal(42 + 1 + 2, sent.Length);

        Set(i => 0);
        PhotonServer.Deserialize(view, null, sent);
        // After every field is zeroed, reading the stream back and writing it again must give the
        // same values, which holds only if Deserialize reads in the order Serialize writes.
        Assert.Equal(sent, PhotonServer.Serialize(view));

        Set(i => 0);
        // Slot 0 carries the communication flag. With it false, GameTime and Value_1P keep their
        // zeros, while the 18 values from slot 24 on and slot 5, PlayerStatus_1P, are still taken
        // from the stream.
        sent[0] = false;
        PhotonServer.Deserialize(view, null, sent);
        Assert.Equal(0f, VariableScripts.GameTime);
        Assert.Equal(0f, VariableScripts.Value_1P);
        Assert.Equal(sent.Skip(24).Take(18), PhotonServer.Serialize(view).Skip(24).Take(18));
        Assert.Equal(sent[5], VariableScripts.PlayerStatus_1P);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LimitedInkIsSpentRefilledAtTheStartAndByCheersAndTheRepaintItemTakesOnlyTheOpponentsPaint()
    {
        Host1P("Room04");
        ReadyBoth();
        Run("click OptionCanvas/Options/BrushBtn_3L", "remote rpc ScriptsObject RPC_BrushSize_2P_Change 1.5");
        SettingsOK();
        Assert.Equal("Canvas/InkGauge_1P/Text: shown text \"100\"", Show("Canvas/InkGauge_1P/Text"));
        Assert.EndsWith("(off)", Show("Canvas/InkGauge_1P/Infinity"));
        // Each step moves the pointer 108 pixels, about one stage unit, along a row 378 pixels
        // above centre (z about 3.5), from x 5 down to x 1. The 0.4-second waits spend ink while
        // the cube paints.
        foreach (int x in new[] { 5, 4, 3, 2, 1 })
        {
            Run("mouse " + (960 + 108 * x) + " 918", "wait 0.4");
        }
        Assert.InRange(VariableScripts.InkAmount_1P_int, 1, 80);
        Assert.Equal("Canvas/InkGauge_1P/Text: shown text \"" + VariableScripts.InkAmount_1P_int + "\"", Show("Canvas/InkGauge_1P/Text"));
        // Back at (1608, 593), x about 6 and z 0.49, two seconds by the start refill the ink to
        // 100.
        Run("mouse 1608 593", "wait 2");
        Assert.Equal(100, VariableScripts.InkAmount_1P_int);

        // Bumping into the repaint item: the master removes it and the cube may paint over the other's ink for a while.
        Run("mouse 960 810", "wait 0.2");
        Assert.True(VariableScripts.RePaint_1P_bool);
        Assert.Null(GameObject.Find("RePaintItem_1"));
        Assert.True(Cube(1).transform.Find("RePaintMark").gameObject.activeSelf);
        float second = VariableScripts.Value_2P;
        // At x -3, z 2.5 the cube finds none of the second player's ink, so Value_2P is unchanged.
        // At (377, 593), x about -5.4 and z 0.49 beside the second player's start at (-6, 0.489),
        // painting over its ink lowers Value_2P.
        Run("mouse 636 810", "wait 0.1");
        Assert.Equal(second, VariableScripts.Value_2P);
        Run("mouse 377 593", "wait 0.1");
        Assert.True(VariableScripts.Value_2P < second);

        // The RPC takes 60 from the second player's ink, leaving 40 of 100. Carol joins so that
        // cheers can come in, and 50 of them refill the ink to 100 while the brush stays at the
        // 1.5 set earlier.
        Run("remote rpc ScriptsObject InkAmountUpdate_S -60", "remote join Carol");
        Assert.Equal(40, VariableScripts.InkAmount_2P_int);
        for (int i = 0; i < 50; i++)
        {
            Run("remote rpc ScriptsObject Cheering 2P");
        }
        Assert.Equal((100, 1.5f), (VariableScripts.InkAmount_2P_int, VariableScripts.BrushSize_2P));
        Assert.Empty(Engine.Errors);
    }
}
