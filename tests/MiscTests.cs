// Issue 8: voice chat buttons, the debug overlay, the log file and the scripts no game scene holds (scene 5).
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Derives from GameTest and also implements IDisposable explicitly, so xUnit's Dispose call goes
/// through the explicit method first, which restores the working directory before the base Dispose
/// deletes the data folder.
/// </summary>
public class MiscTests : GameTest, IDisposable
{
    /// <summary>
    /// Read when the test object is built, before StartScriptTests moves the working directory into
    /// the data folder.
    /// </summary>
    readonly string directory = Directory.GetCurrentDirectory();

    /// <summary>
    /// An unlit voice button as Voice reports it: one grey for the play-screen button and the same
    /// grey for the settings-panel image, joined by a space.
    /// </summary>
    static readonly string Off = new Color(0.3f, 0.3f, 0.3f) + " " + new Color(0.3f, 0.3f, 0.3f);

    /// <summary>
    /// A lit voice button: the player's colour from VariableScripts, given twice in the same
    /// two-colour form as Off.
    /// </summary>
    static string On(int player)
    {
        Color c = player == 1
            ? new Color(VariableScripts.PlayerColor_1P_R, VariableScripts.PlayerColor_1P_G, VariableScripts.PlayerColor_1P_B)
            : new Color(VariableScripts.PlayerColor_2P_R, VariableScripts.PlayerColor_2P_G, VariableScripts.PlayerColor_2P_B);
        return c + " " + c;
    }

    // Scene 1 as the first player (the room's master), with or without a microphone.
    void EnterBattle(bool microphone)
    {
        // An empty device list stands for a machine with no microphone.
        Microphone.devices = microphone ? new[] { "Desk Mic" } : new string[0];
        Run("click Canvas/MultiButton", "wait 0.5", "click Canvas/Rooms/Room01", "wait 1");
    }

    // A player's voice: the colour of its button on the play screen and on the settings panel, the speaker or
    // silencer picture, and "You" under the local player.
    static string Voice(string p)
    {
        // Builds "playColour settingsColour picture mineText", for example Off followed by "
        // silencer You" for the local player with voice off.
        var voice = Object.FindObjectOfType<VoiceChatBtn>();
        string path = "Canvas/VoiceChatBtn_" + p;
        Sprite sprite = GameObject.Find(path + "/SpeakerImage").GetComponent<Image>().sprite;
        // The picture is named by comparing the shown sprite with the VoiceChatBtn's private
        // speaker and silencer sprites, and is "none" if it is neither.
        string picture = sprite == Builder.Get<Sprite>(voice, "speaker") ? "speaker" : sprite == Builder.Get<Sprite>(voice, "silencer") ? "silencer" : "none";
        return GameObject.Find(path).GetComponent<Image>().color + " " + GameObject.Find("OptionCanvas/Options/VoiceChatImage_" + p).GetComponent<Image>().color
            + " " + picture + " " + GameObject.Find(path + "/MineText").GetComponent<TMP_Text>().text;
    }

    // Scene 5 on its own, as when opened alone (the title's kept DontDestroyObject would take it for a match scene),
    // in a room as the first player: CreateObjects puts the online player cube. The player's working folder (where
    // DebugLogExport writes DebugLog.txt) is the test's data folder.
    void StartScriptTests()
    {
        // DebugLogExport writes DebugLog.txt under the working directory, so this points it at the
        // data folder the base class deletes after the test.
        Directory.SetCurrentDirectory(Folder);
        // The base constructor has already started the game at the title; quitting and resetting
        // the engine drops that scene, and Register is needed again after the reset.
        Engine.Quit();
        Engine.Reset();
        Scenes.Register();
        // Connects, takes the player name and creates a room, so scene 5 runs as the room's first
        // player.
        PhotonNetwork.ConnectUsingSettings("1.0");
        PhotonNetwork.playerName = VariableScripts.PLAYER_ATTRIBUTE_PLAYER;
        PhotonNetwork.CreateRoom("Room01", null, null);
        LoadScriptTests();
    }

    /// <summary>
    /// Loads scene 5 and steps the engine twice before the test looks at it; the log-file test
    /// calls this a second time to load the scene again within the same run.
    /// </summary>
    static void LoadScriptTests()
    {
        SceneManager.LoadScene(5);
        Engine.Step();
        Engine.Step();
    }

    /// <summary>
    /// Restores the working directory first, so the process is no longer inside the folder that the
    /// base Dispose then deletes.
    /// </summary>
    void IDisposable.Dispose()
    {
        Directory.SetCurrentDirectory(directory);
        Dispose();
    }

    [Fact]
    public void LogFileIsOpenedOncePerRunAndTakesTheTimeAndTypeOfALoggedLine()
    {
        StartScriptTests();
        // The DebugLogExport's private logger field, used to log one warning straight through it.
        ILogger logger = Builder.Get<ILogger>(Object.FindObjectOfType<DebugLogExport>(), "logger");
        logger.Log(LogType.Warning, "ink empty");
        // A second load of the scene in the same run: the new DebugLogExport must have no logger,
        // and the file must still hold only the one line.
        LoadScriptTests();
        Assert.Null(Builder.Get<ILogger>(Object.FindObjectOfType<DebugLogExport>(), "logger"));
        string line = Assert.Single(File.ReadAllLines(Path.Combine(Folder, "DebugLog.txt")));
        // Expected form: date as yyyy/MM/dd, time down to milliseconds, the log type in brackets,
        // then the message.
        Assert.Matches(@"^\d{4}/\d\d/\d\d \d\d:\d\d:\d\d\.\d{3} \[Warning\] ink empty$", line);
        Assert.Contains("ink empty", Log.ToString());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TestScriptSlidesItsObjectAndTextUpdateHidesItsTextAfterThreeSeconds()
    {
        StartScriptTests();
        Transform moved = GameObject.Find("TestObject").transform;
        // The script logs "enable!" as soon as it is enabled.
        Assert.Contains("enable!", Log.ToString());
        Run("wait 1");
        Assert.Equal(10f / 3, moved.position.x, 0.25f);
        Assert.Equal(2.5f, moved.position.y, 0.25f);
        // At 2.8 seconds the notice is still shown and by 3.3 seconds it is hidden, which brackets
        // the three-second timer.
        Run("wait 1.8");
        Assert.Equal("Canvas/NoticeText: shown text \"Notice\"", Show("Canvas/NoticeText"));
        Run("wait 0.5");
        Assert.Equal("Canvas/NoticeText: hidden text \"Notice\"", Show("Canvas/NoticeText"));
        Run("wait 1");
        // After 3.8 seconds in all, the object has stopped at (10, 5, 0).
        Assert.True(Vector3.Distance(new Vector3(10, 5, 0), moved.position) < 1e-3f, moved.position.ToString());
        // Shown again, it hides again after three seconds.
        Host.Find("Canvas/NoticeText").SetActive(true);
        Run("wait 3.1");
        Assert.Equal("Canvas/NoticeText: hidden text \"Notice\"", Show("Canvas/NoticeText"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CreateObjectsPutsAPlayerCubeThatTheMainCameraSteers()
    {
        StartScriptTests();
        GameObject cube = GameObject.Find("PlayerCube(Clone)");
        Assert.Equal(Camera.main, cube.GetComponent<PlayerOperation>().PlayerCamera);
        Assert.Equal(new Vector3(0, 0.25f, 0), cube.transform.position);
        // Screen point (1080, 660) must bring the cube to (1, 0.25, 1) within 0.1 seconds.
        Run("mouse 1080 660", "wait 0.1");
        Assert.True(Vector3.Distance(new Vector3(1, 0.25f, 1), cube.transform.position) < 1e-3f, cube.transform.position.ToString());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void VoiceButtonsShowEachPlayersVoiceAndTheLocalButtonTogglesIt()
    {
        EnterBattle(microphone: true);
        // The room's first player makes exactly one voice object, and the local client owns it as
        // player 1.
        GameObject mine = Assert.Single(GameObject.FindGameObjectsWithTag("VoiceObject"));
        Assert.Equal(1, mine.GetComponent<PhotonView>().PlayerId);
        Assert.Equal(Off + " silencer You", Voice("1P"));
        Assert.Equal(Off + " silencer ", Voice("2P"));

        Run("click Canvas/VoiceChatBtn_1P");
        Assert.Equal(On(1) + " speaker You", Voice("1P"));
        Assert.True(Object.FindObjectOfType<VoiceChatManager>().VoiceChatStates_F());

        // The second player joins and talks: its voice object tells so, and the BGM goes down.
        Run("remote join Bob", "remote voice Bob on", "wait 1.5");
        Assert.Equal(On(2) + " speaker ", Voice("2P"));
        Assert.Equal(0.1f, GameObject.Find("SoundObjects/BGMObject").GetComponent<AudioSource>().volume, 3);
        Assert.True(Object.FindObjectOfType<VoiceChatManager>().VoiceChatStates_S());

        // Turning the local voice off must not change the remote player's button.
        Run("click Canvas/VoiceChatBtn_1P");
        Assert.Equal(Off + " silencer You", Voice("1P"));
        Assert.Equal(On(2) + " speaker ", Voice("2P"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheSecondPlayerHasYouAndItsOwnButtonUnderTwoP()
    {
        Microphone.devices = new[] { "Desk Mic" };
        // Joins Alice's existing room, so this client becomes player 2; the pointer enters the
        // Join button before it is clicked.
        Run("remote room Room01 1 Alice", "click Canvas/MultiButton", "wait 0.5", "click Canvas/Rooms/Room01", "wait 0.5",
            "enter Canvas/JoinButton", "click Canvas/JoinButton", "wait 1");
        Assert.Equal(2, GameObject.Find("VoiceObject(Clone)").GetComponent<PhotonView>().PlayerId);
        Assert.Equal(Off + " silencer ", Voice("1P"));
        Assert.Equal(Off + " silencer You", Voice("2P"));
        // The local player's button is now the 2P one, and clicking it leaves the 1P button
        // untouched.
        Run("click Canvas/VoiceChatBtn_2P");
        Assert.Equal(Off + " silencer ", Voice("1P"));
        Assert.Equal(On(2) + " speaker You", Voice("2P"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WithoutAMicrophoneThereIsNoVoiceAndTheButtonsStayOff()
    {
        EnterBattle(microphone: false);
        Run("click Canvas/VoiceChatBtn_1P", "wait 1.5");
        // With no microphone, clicking the button creates no voice object and leaves both buttons
        // unlit.
        Assert.Empty(GameObject.FindGameObjectsWithTag("VoiceObject"));
        Assert.Equal(Off + " silencer You", Voice("1P"));
        Assert.Equal(Off + " silencer ", Voice("2P"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RightCtrlAndDShowTheLiveMatchValuesAndHideThem()
    {
        EnterBattle(microphone: false);
        Canvas overlay = GameObject.Find("DebugCanvas").GetComponent<Canvas>();
        // D alone leaves the overlay hidden; it shows only while RightControl is held.
        Run("key d");
        Assert.False(overlay.enabled);
        Run("hold RightControl", "key d");
        Assert.True(overlay.enabled);
        string shown = Show("DebugCanvas/DebugText");
        Assert.Contains("Your Master? : True\nScratchFlag : True\nMaxPlayerCompleted : False", shown);
        Assert.Contains("PlayingBGM : waitingBGM", shown);
        // Moving the mouse for half a second must raise the Blue value shown in the overlay.
        Run("mouse 1400 700", "wait 0.5");
        Assert.True(Blue(Show("DebugCanvas/DebugText")) > Blue(shown));
        // A second press of D hides the overlay and empties its text.
        Run("key d", "release RightControl");
        Assert.False(overlay.enabled);
        Assert.Equal("DebugCanvas/DebugText: shown text \"\"", Show("DebugCanvas/DebugText"));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Reads the number after "Blue : "; int.Parse throws if the text has no such line.
    /// </summary>
    static int Blue(string shown) => int.Parse(Regex.Match(shown, @"Blue : (\d+)").Groups[1].Value);
}
