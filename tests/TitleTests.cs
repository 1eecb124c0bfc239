// Issue 4: the title scene's jobs (boot, player name, input mode, online lobby, PIN pad, solo, mute and eye-mouse keys).
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Title-scene tests run through the shared harness: each one scripts input with Run, reads widget
/// state back as the text Show returns, and checks the static state in VariableScripts and
/// PhotonNetwork. The constructor and Restart both wait for the eye-mouse helper's "1" answers, so
/// the answer counts in Log stay in step with each test.
/// </summary>
public class TitleTests : GameTest
{
    /// <summary>
    /// Path prefix of the parent that holds the word-pad clones. Key trims the trailing slash to
    /// find the parent itself, while Run commands append a clone name to it.
    /// </summary>
    const string Pads = "Canvas/KeyBoardBackground/WordPadParent/";

    // The eye-mouse helper's handshake ends before a test goes on, so no test quits while it still writes to it.
    public TitleTests()
    {
        // The boot handshake gives one "1" answer. Waiting for it here means every test body
        // starts only after the helper has replied once.
        AwaitAnswers("1", 1);
    }

    // Quits and starts again on the same data folder.
    void Restart()
    {
        // The data folder is kept across the quit, so saved settings such as the player name and
        // input mode are read back on the next start.
        Run("quit");
        Host.Start(Folder);
        // The count is cumulative over the whole log. The boot's answer plus this start's answer
        // make two, so a second Restart in the same test would find the count already met.
        AwaitAnswers("1", 2);
    }

    // Lines the eye-mouse helper answered so far (it answers from its own thread).
    int Answers(string line)
    {
        // The snapshot of Log is taken under the Console.Out lock, so the read does not overlap a
        // write by another thread that holds the same lock.
        lock (Console.Out)
        {
            // Multiline makes ^ and $ match at each line, so only whole lines count: with line
            // "1", a line reading "args.Data: 10" does not match. The text of line goes into the
            // pattern as it is; the callers pass "1", "0" and "StartUp".
            return Regex.Matches(Log.ToString(), "^args.Data: " + line + "$", RegexOptions.Multiline).Count;
        }
    }

    /// <summary>
    /// SpinUntil polls for up to 5000 ms and returns false on timeout, so a missing answer fails
    /// the test with "no answer" and the line instead of hanging.
    /// </summary>
    void AwaitAnswers(string line, int count) => Assert.True(SpinWait.SpinUntil(() => Answers(line) >= count, 5000), "no answer " + line);

    // A room made by remote players, with the properties TitleManager gives a room.
    static Room RemoteRoom(string name, int scene, string first, string second, int players, float red = 0f) =>
        PhotonServer.CreateRoom(name, new Hashtable
        {
            [VariableScripts.KEY_SCENECODE] = scene,
            [VariableScripts.KEY_PLAYERNAME_1P] = first,
            [VariableScripts.KEY_PLAYERNAME_2P] = second,
            [VariableScripts.KEY_PLAYERNAME_GALLERY] = "",
            [VariableScripts.PLAYER_INK_COLOR_R_1P] = red,
            [VariableScripts.PLAYER_INK_COLOR_G_1P] = 0f,
            [VariableScripts.PLAYER_INK_COLOR_B_1P] = 0f
        }, Enumerable.Repeat(VariableScripts.PLAYER_ATTRIBUTE_PLAYER, players).ToArray());

    // Keeps the properties of the room this client makes, as made (the battle scene's master rewrites them at once).
    sealed class RoomSpy : MonoBehaviour
    {
        /// <summary>
        /// Null until OnCreatedRoom has run. A test that reads it when no room was made gets null.
        /// </summary>
        public Hashtable Made;

        /// <summary>
        /// The test adds the spy before clicking a room, so this callback sees the properties as
        /// the room is created.
        /// </summary>
        void OnCreatedRoom()
        {
            // The entries are copied into a fresh table, so later rewrites of the room's own
            // properties do not show through Made.
            Made = new Hashtable();
            foreach (var pair in PhotonNetwork.room.CustomProperties)
            {
                Made[pair.Key] = pair.Value;
            }
        }
    }

    // A pad in CreateWordPad's order (0-26 q..m and ".", 27 delete, 28 case, 29 Enter): clones share one name, so a
    // path reaches only the first of each kind.
    static GameObject Key(int index) => Host.Find(Pads.TrimEnd('/')).transform.GetChild(index).gameObject;

    /// <summary>
    /// Reloading scene 0 after going into solo must leave exactly one DontDestroyObject clone and
    /// one CursolManager, and must not send a second StartUp. The boot's persistent objects
    /// therefore survive a return to the title without being duplicated.
    /// </summary>
    [Fact]
    public void BootShowsTheVersionStartsTheEyeMouseHelperAndKeepsOneDontDestroyObject()
    {
        Run("wait 0.2");
        Assert.Equal("Canvas/VersionText: shown text \"Ver.1.0\"", Show("Canvas/VersionText"));
        Assert.Equal(1, Answers("StartUp"));
        Assert.Contains("request : ", Log.ToString());
        Run("click Canvas/SoloButton", "wait 0.1");
        SceneManager.LoadScene(0);
        Run("wait 0.1");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        // Assert.Single with a predicate fails on zero matches and on two or more, so a copy made
        // by the reload fails here.
        Assert.Single(Engine.Objects, go => go.name == "DontDestroyObject(Clone)");
        Assert.Single(Engine.Objects, go => go.name == "CursolManager");
        Assert.Equal(1, Answers("StartUp"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PlayerNameDefaultsToAnimalAndAddressThenThePadTypesByDwellAndClickAndEnterSavesIt()
    {
        // Takes the last octet of the logged address. For example, a "found IP" line ending in
        // ".7" gives "7", and a name such as "Cat_7" then passes. If no such line is logged, the
        // group is empty and the pattern expects a name ending in "_".
        string address = Regex.Match(Log.ToString(), @"found IP \d+\.\d+\.\d+\.(\d+)").Groups[1].Value;
        Assert.Matches("^Canvas/PlayerNameText: shown text \"(Dog|Cat|Lion|Mouse|Elephant|Rabbit|Penguin|Panda|Giraffe|Hamster)_" + address + "\"$", Show("Canvas/PlayerNameText"));
        // Dwell typing: the pointer enters the first word pad (q) and stays 1.1 s without a click,
        // which types "q".
        Run("click Canvas/NameButton", "wait 0.1", "enter " + Pads + "WordPad(Clone)", "wait 1.1", "exit " + Pads + "WordPad(Clone)");
        Assert.Equal("Canvas/KeyBoardBackground/InputNameText: shown text \"q\"", Show("Canvas/KeyBoardBackground/InputNameText"));
        Run("wait 1");
        // Key(28) is the case pad. After it, the two clicks on the q pad together leave a single
        // "Q" after the earlier "q".
        EventSystem.PointerClick(Key(28));
        Run("click " + Pads + "WordPad(Clone)", "click " + Pads + "WordPad(Clone)");
        Assert.Equal("Canvas/KeyBoardBackground/InputNameText: shown text \"qQ\"", Show("Canvas/KeyBoardBackground/InputNameText"));
        // The first SpetialPad clone is child 27, delete. Trace: "qQ" loses its "Q", giving "q",
        // and Key(1) in upper case then adds "W", giving "qW".
        Run("wait 1", "click " + Pads + "SpetialPad(Clone)");
        EventSystem.PointerClick(Key(1));
        Run("wait 0.1");
        Assert.Equal("Canvas/KeyBoardBackground/InputNameText: shown text \"qW\"", Show("Canvas/KeyBoardBackground/InputNameText"));
        // Enter copies the typed text to the title, hides the keyboard background, turns off
        // SettingCanvas and sets MyName. Restart then shows the name was saved.
        Run("click " + Pads + "EnterPad(Clone)");
        Assert.Equal("Canvas/PlayerNameText: shown text \"qW\"", Show("Canvas/PlayerNameText"));
        Assert.Equal("Canvas/KeyBoardBackground: hidden colour RGBA(1.000, 1.000, 1.000, 1.000)", Show("Canvas/KeyBoardBackground"));
        Assert.False(GameObject.Find("SettingCanvas").GetComponent<Canvas>().enabled);
        Assert.Equal("qW", VariableScripts.MyName);
        Assert.Empty(Engine.Errors);
        Restart();
        Assert.Equal("Canvas/PlayerNameText: shown text \"qW\"", Show("Canvas/PlayerNameText"));
    }

    /// <summary>
    /// Trace of the typing: B, o, x, then backspace removes "x", and b gives "Bob". Three
    /// backspaces later empty the field, and return brings back the name first shown, which still
    /// shows after a restart.
    /// </summary>
    [Fact]
    public void KeyboardTypingAndEnterSaveAndShowTheNameAndAnEmptyNameFallsBackToTheDefault()
    {
        string first = Show("Canvas/PlayerNameText");
        Run("click Canvas/NameButton", "type B", "type o", "type x", "key backspace", "type b", "key return");
        Assert.Equal("Canvas/PlayerNameText: shown text \"Bob\"", Show("Canvas/PlayerNameText"));
        Assert.Equal("Canvas/KeyBoardBackground: hidden colour RGBA(1.000, 1.000, 1.000, 1.000)", Show("Canvas/KeyBoardBackground"));
        Assert.Equal("Bob", VariableScripts.MyName);
        Run("click Canvas/NameButton", "key backspace", "key backspace", "key backspace", "key return");
        Assert.Equal(first, Show("Canvas/PlayerNameText"));
        Restart();
        Assert.Equal(first, Show("Canvas/PlayerNameText"));
    }

    /// <summary>
    /// Gray marks the button of the mode not chosen. At first Switch is gray; after choosing
    /// Switch, Gaze is gray. After the restart Switch is white, and going back to Gaze makes Gaze
    /// white.
    /// </summary>
    [Fact]
    public void InputModeIsChosenShownSavedAndRestored()
    {
        Assert.Equal("Canvas/InputMode/SwitchModeButton: shown colour " + Color.gray, Show("Canvas/InputMode/SwitchModeButton"));
        Run("click Canvas/InputMode/SwitchModeButton");
        Assert.True(VariableScripts.isSwitchMode);
        Assert.Equal("Canvas/InputMode/GazeModeButton: shown colour " + Color.gray, Show("Canvas/InputMode/GazeModeButton"));
        Restart();
        Assert.True(VariableScripts.isSwitchMode);
        Assert.Equal("Canvas/InputMode/SwitchModeButton: shown colour " + Color.white, Show("Canvas/InputMode/SwitchModeButton"));
        Run("click Canvas/InputMode/GazeModeButton");
        Assert.False(VariableScripts.isSwitchMode);
        Assert.Equal("Canvas/InputMode/GazeModeButton: shown colour " + Color.white, Show("Canvas/InputMode/GazeModeButton"));
    }

    [Fact]
    public void MultiConnectsAndTheRoomListShowsPlayersModeAndState()
    {
        // Room colours follow how full a room is: Room01 has no room and is white, Room02 with one
        // player is yellow, Room03 with two is green, and Room06 with 20 is red and not
        // interactable. The login count of 24 is the 23 remote players (1 + 2 + 20) plus one more.
        RemoteRoom("Room02", 1, "Alice", "", 1);
        RemoteRoom("Room03", 3, "Alice", "Bob", 2);
        RemoteRoom("Room06", 2, "Carol", "Dave", 20);
        Run("click Canvas/MultiButton");
        Assert.Equal("Canvas/MultiButton: hidden colour " + Color.white, Show("Canvas/MultiButton"));
        Assert.Equal("Canvas/LoginPlayerNumText: shown text \"24\"", Show("Canvas/LoginPlayerNumText"));
        Assert.Equal("Canvas/Rooms/Room01: shown colour " + Color.white, Show("Canvas/Rooms/Room01"));
        Assert.Equal("Canvas/Rooms/Room02: shown colour " + Color.yellow, Show("Canvas/Rooms/Room02"));
        Assert.Equal("Canvas/Rooms/Room02/PlayerNameText_First: shown text \"Alice\"", Show("Canvas/Rooms/Room02/PlayerNameText_First"));
        Assert.Equal("Canvas/Rooms/Room03: shown colour " + Color.green, Show("Canvas/Rooms/Room03"));
        Assert.Equal("Canvas/Rooms/Room03/PlayerNameText_Second: shown text \"Bob\"", Show("Canvas/Rooms/Room03/PlayerNameText_Second"));
        // Scene code 3 makes the Shape mode image white and the Paint image gray.
        Assert.Equal("Canvas/Rooms/Room03/ModeImage_Shape: shown colour " + Color.white, Show("Canvas/Rooms/Room03/ModeImage_Shape"));
        Assert.Equal("Canvas/Rooms/Room03/ModeImage_Paint: shown colour " + Color.gray, Show("Canvas/Rooms/Room03/ModeImage_Paint"));
        Assert.Equal("Canvas/Rooms/Room06: shown colour " + Color.red + " not interactable", Show("Canvas/Rooms/Room06"));
        Assert.Equal("Canvas/RoomBackButton: shown colour " + Color.white, Show("Canvas/RoomBackButton"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AnEmptyRoomIsCreatedWithStringColourNamesAndLoadsTheBattleAsFirstPlayer()
    {
        // The spy must exist before the click, so that it is present when the room is created.
        var spy = new GameObject("RoomSpy").AddComponent<RoomSpy>();
        Run("click Canvas/MultiButton", "click Canvas/Rooms/Room04");
        Assert.Contains("scene 1 loaded", Log.ToString());
        Assert.Equal("Room04", PhotonNetwork.room.Name);
        Assert.True(PhotonNetwork.isMasterClient);
        Assert.Equal(VariableScripts.PLAYER_ATTRIBUTE_PLAYER, PhotonNetwork.playerName);
        Hashtable props = spy.Made;
        // Made holds the properties as created: the 1P name is this client's name, the scene code
        // is 1, repaint is on, and both ink-colour names are strings.
        Assert.Equal(VariableScripts.MyName, props[VariableScripts.KEY_PLAYERNAME_1P]);
        Assert.Equal(1, props[VariableScripts.KEY_SCENECODE]);
        Assert.Equal(true, props[VariableScripts.KEY_REPAINT_ENABLED]);
        Assert.IsType<string>(props[VariableScripts.PLAYER_INK_COLOR_NAME_1P]);
        Assert.IsType<string>(props[VariableScripts.PLAYER_INK_COLOR_NAME_2P]);
    }

    [Fact]
    public void AWaitingRoomIsJoinedAsSecondPlayer()
    {
        RemoteRoom("Room02", 1, "Alice", "", 1);
        Run("click Canvas/MultiButton", "click Canvas/Rooms/Room02");
        Assert.Equal("Canvas/WatchButton: shown colour " + Color.white, Show("Canvas/WatchButton"));
        // A join into a one-player room sets MyName as the 2P name, leaves this client as a player
        // rather than a watcher, and loads scene 1 without being master.
        Run("enter Canvas/JoinButton", "click Canvas/JoinButton");
        Assert.Contains("scene 1 loaded", Log.ToString());
        Assert.Equal("Room02", PhotonNetwork.room.Name);
        Assert.False(PhotonNetwork.isMasterClient);
        Assert.Equal(VariableScripts.PLAYER_ATTRIBUTE_PLAYER, PhotonNetwork.playerName);
        Assert.Equal(VariableScripts.MyName, PhotonNetwork.room.CustomProperties[VariableScripts.KEY_PLAYERNAME_2P]);
        Assert.False(VariableScripts.ImGarrely_bool);
    }

    [Fact]
    public void AFullPaintRoomIsWatchedAfterTheCheerChoice()
    {
        // A full scene-1 room has a gray Join button that is not interactable. Watching first
        // offers the cheer choice with both names, and picking 2P sets CheerStatus_GALLERY to 2
        // and joins as gallery.
        RemoteRoom("Room03", 1, "Alice", "Bob", 2);
        Run("click Canvas/MultiButton", "click Canvas/Rooms/Room03");
        Assert.Equal("Canvas/JoinButton: shown colour " + Color.gray + " not interactable", Show("Canvas/JoinButton"));
        Run("enter Canvas/WatchButton", "click Canvas/WatchButton");
        Assert.Equal("Canvas/Cheer1PButton/NameText: shown text \"Alice\"", Show("Canvas/Cheer1PButton/NameText"));
        Assert.Equal("Canvas/Cheer2PButton/NameText: shown text \"Bob\"", Show("Canvas/Cheer2PButton/NameText"));
        Run("click Canvas/Cheer2PButton");
        Assert.Contains("scene 1 loaded", Log.ToString());
        Assert.Equal(2, VariableScripts.CheerStatus_GALLERY);
        Assert.True(VariableScripts.ImGarrely_bool);
        Assert.Equal(VariableScripts.PLAYER_ATTRIBUTE_GALLERY, PhotonNetwork.playerName);
        Assert.Equal(VariableScripts.MyName, PhotonNetwork.room.CustomProperties[VariableScripts.KEY_PLAYERNAME_GALLERY]);
    }

    [Fact]
    public void ATraceLineRoomIsWatchedWithoutTheCheerChoice()
    {
        // A scene-2 room is watched straight away with no cheer choice, even with only one player
        // in it, and the watcher's name goes into the gallery slot.
        RemoteRoom("Room05", 2, "Alice", "", 1);
        Run("click Canvas/MultiButton", "click Canvas/Rooms/Room05", "enter Canvas/WatchButton", "click Canvas/WatchButton");
        Assert.Contains("scene 2 loaded", Log.ToString());
        Assert.Equal(VariableScripts.MyName, PhotonNetwork.room.CustomProperties[VariableScripts.KEY_PLAYERNAME_GALLERY]);
    }

    [Fact]
    public void LobbyErrorsShowForAMadeFullGoneOrClosedRoomAndNoConnection()
    {
        // With the server unreachable, the error text shows and the Multi button stays shown, so
        // the player can try again.
        PhotonServer.Unreachable = true;
        Run("click Canvas/MultiButton");
        Assert.Equal("Canvas/ErrorText_NotConnectServer: shown text \"Cannot connect to the server.\"", Show("Canvas/ErrorText_NotConnectServer"));
        Assert.Equal("Canvas/MultiButton: shown colour " + Color.white, Show("Canvas/MultiButton"));
        PhotonServer.Unreachable = false;
        Room waiting = RemoteRoom("Room02", 1, "Alice", "", 1);
        Run("click Canvas/MultiButton", "click Canvas/Rooms/Room02");
        // The mode buttons stay hidden in this build (an empty room is made for mode 1 at once); a scene file wires them.
        Host.Find("Canvas/ModeBtn1").GetComponent<Button>().onClick.Invoke();
        // Making a room that already exists is refused with the already-made text.
        Assert.Equal("Canvas/ErrorText_RoomCreated: shown text \"This room has already been made.\"", Show("Canvas/ErrorText_RoomCreated"));
        Run("click Canvas/Rooms/Room02");
        // The server-side 2P name is set after the room was selected. The join is refused as full,
        // and the room button turns green, so the list picks up the change.
        PhotonServer.SetRoomProperties("Room02", new Hashtable { [VariableScripts.KEY_PLAYERNAME_2P] = "Bob" });
        Run("click Canvas/JoinButton");
        Assert.Equal("Canvas/ErrorText_RoomFull: shown text \"This room is full.\"", Show("Canvas/ErrorText_RoomFull"));
        Assert.Equal("Canvas/Rooms/Room02: shown colour " + Color.green, Show("Canvas/Rooms/Room02"));
        PhotonServer.SetRoomProperties("Room02", new Hashtable { [VariableScripts.KEY_PLAYERNAME_2P] = "" });
        Run("click Canvas/Rooms/Room02");
        // A closed room and a removed room both give the same gone text, and neither leaves this
        // client in a room.
        waiting.IsOpen = false;
        Run("click Canvas/JoinButton");
        Assert.Equal("Canvas/ErrorText_RoomNotFound: shown text \"This room is gone.\"", Show("Canvas/ErrorText_RoomNotFound"));
        // The text is hidden by hand so that the next check sees it shown again by the second
        // failure.
        Host.Find("Canvas/ErrorText_RoomNotFound").SetActive(false);
        Run("click Canvas/Rooms/Room02");
        PhotonServer.Rooms.Remove(waiting);
        Run("click Canvas/JoinButton");
        Assert.Equal("Canvas/ErrorText_RoomNotFound: shown text \"This room is gone.\"", Show("Canvas/ErrorText_RoomNotFound"));
        Assert.Null(PhotonNetwork.room);
        // After a dropped connection, the room list is hidden and the Solo button is shown, so the
        // scene is back at the title.
        PhotonServer.DropConnection();
        Run("wait 0.1");
        Assert.Equal("Canvas/Rooms/Room01: hidden colour " + Color.white, Show("Canvas/Rooms/Room01"));
        Assert.Equal("Canvas/SoloButton: shown colour " + Color.white, Show("Canvas/SoloButton"));
        // After the failed join, an empty room is made as its first player.
        Run("click Canvas/MultiButton", "click Canvas/Rooms/Room01");
        Assert.Equal(VariableScripts.PLAYER_ATTRIBUTE_PLAYER, PhotonNetwork.playerName);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ARoomThatFillsWhileListedIsRefusedAsFull()
    {
        // The remote room fills between selection and the join click. The join is refused as full
        // and no room is entered.
        Run("remote room Room02 1 Alice", "click Canvas/MultiButton", "click Canvas/Rooms/Room02", "remote room Room02 1 Alice Bob",
            "enter Canvas/JoinButton", "click Canvas/JoinButton");
        Assert.Equal("Canvas/ErrorText_RoomFull: shown text \"This room is full.\"", Show("Canvas/ErrorText_RoomFull"));
        Assert.Null(PhotonNetwork.room);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void JoiningWithTheFirstPlayersColourShowsTheColourAttention()
    {
        // This client's colour is set to red and the waiting room's 1P ink is red (red: 1f). The
        // join stops at the colour-attention canvas, and OK closes it without entering a room.
        OptionManager.PlayerColorSelect = new OptionManager.ColorSelect { mode = "user_select", color = Color.red };
        RemoteRoom("Room02", 1, "Alice", "", 1, red: 1f);
        Run("click Canvas/MultiButton", "click Canvas/Rooms/Room02", "click Canvas/JoinButton");
        var attention = Host.Find("Canvas/ColorAttentionCanvas").GetComponent<Canvas>();
        Assert.True(attention.enabled);
        Assert.Null(PhotonNetwork.room);
        Run("click Canvas/ColorAttentionCanvas/OKButton");
        Assert.False(attention.enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BackButtonsAndEscapeStepBackToTheTitleAndQuitThere()
    {
        RemoteRoom("Room03", 1, "Alice", "Bob", 2);
        // Each Escape steps back one level: from the cheer choice to Watch/Join, from Watch/Join
        // to the room list, and from the list after Back to the title, which also disconnects.
        Run("click Canvas/MultiButton", "click Canvas/Rooms/Room03", "click Canvas/WatchButton", "key escape");
        Assert.Equal("Canvas/Cheer1PButton: hidden colour " + Color.white, Show("Canvas/Cheer1PButton"));
        Assert.Equal("Canvas/WatchButton: shown colour " + Color.white, Show("Canvas/WatchButton"));
        Run("click Canvas/WatchButton", "click Canvas/CheerBackButton", "key escape");
        Assert.Equal("Canvas/Rooms/Room03: shown colour " + Color.green, Show("Canvas/Rooms/Room03"));
        Assert.Equal("Canvas/WatchButton: hidden colour " + Color.white, Show("Canvas/WatchButton"));
        Run("click Canvas/Rooms/Room03", "click Canvas/BackButton", "key escape");
        Assert.False(PhotonNetwork.connected);
        Assert.Equal("Canvas/MultiButton: shown colour " + Color.white, Show("Canvas/MultiButton"));
        Run("click Canvas/MultiButton", "click Canvas/RoomBackButton");
        Assert.Equal("Canvas/RoomBackButton: hidden colour " + Color.white, Show("Canvas/RoomBackButton"));
        Assert.Empty(Engine.Errors);
        Run("key escape");
        // Escape at the title asks the engine to quit.
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void PinPadTypesClearsDeletesShowsAndUnlocksOnlyWithTheRightPin()
    {
        // What a locked room shows (TitleManager.Locked is empty in this build).
        var title = UnityEngine.Object.FindObjectOfType<TitleManager>();
        // The manager's unlocked field is set to false by name, so the panel starts in the locked
        // state.
        Builder.Set(title, "unlocked", false);
        Host.Find("Canvas/PasswordPanel").SetActive(true);
        const string Field = "Canvas/PasswordPanel/InputField/Text";
        // Five digits are clicked but four stars show, so input stops at four digits and stays
        // masked.
        Run("click Canvas/PasswordPanel/Num1", "click Canvas/PasswordPanel/Num2", "click Canvas/PasswordPanel/Num9", "click Canvas/PasswordPanel/Num9", "click Canvas/PasswordPanel/Num9");
        Assert.Equal(Field + ": shown text \"****\"", Show(Field));
        // Delete and Clear empty the field, and Show unmasks it, so the next 9 shows as "9".
        Run("click Canvas/PasswordPanel/DeleteButton", "click Canvas/PasswordPanel/ClearButton", "click Canvas/PasswordPanel/ShowButton", "click Canvas/PasswordPanel/Num9");
        Assert.Equal(Field + ": shown text \"9\"", Show(Field));
        // The typed text makes "9999", which is wrong: the failed sound plays, the panel stays
        // shown and unlocked stays false.
        Run("type 999", "click Canvas/PasswordPanel/OKButton");
        Assert.True(Host.Find("SoundObjects/FailedSE").GetComponent<AudioSource>().isPlaying);
        Assert.Equal("Canvas/PasswordPanel: shown colour " + Color.white, Show("Canvas/PasswordPanel"));
        Assert.False(Builder.Get<bool>(title, "unlocked"));
        // The right PIN, typed with the keyboard and entered with return, plays the correct sound,
        // hides the panel and sets unlocked.
        Run("click Canvas/PasswordPanel/ShowButton", "type 1234", "key return");
        Assert.True(Host.Find("SoundObjects/CorrectSE").GetComponent<AudioSource>().isPlaying);
        Assert.Equal("Canvas/PasswordPanel: hidden colour " + Color.white, Show("Canvas/PasswordPanel"));
        Assert.True(Builder.Get<bool>(title, "unlocked"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SoloLoadsSceneFourWithTheHumanAndTheCpuCube()
    {
        Run("click Canvas/SoloButton", "wait 0.1");
        Assert.Contains("scene 4 loaded", Log.ToString());
        Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
        // The cubes are sorted by PlayerID so the check does not depend on the order objects are
        // found in. IDs 1 and 2 are expected, and the first is the human.
        var cubes = UnityEngine.Object.FindObjectsOfType<Solo_PlayerStatus>().OrderBy(c => c.PlayerID).ToArray();
        Assert.Equal(new[] { 1, 2 }, cubes.Select(c => c.PlayerID));
        Assert.True(cubes[0].ImPlayer);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BTogglesMuteAndXOrTheGazeButtonTogglesTheEyeMouse()
    {
        // B flips the listener volume between 0 and 1.
        Run("key b");
        Assert.Equal(0f, AudioListener.volume);
        Run("key b");
        Assert.Equal(1f, AudioListener.volume);
        // X and a click on the gaze button each flip the eye-mouse state. After X the button is
        // white and the helper's "0" answers reach two. After the click it is gray and the "1"
        // answers go from the boot's one to two.
        Run("key x");
        Assert.Equal("Canvas/GazeButton: shown colour " + Color.white, Show("Canvas/GazeButton"));
        AwaitAnswers("0", 2);
        Run("click Canvas/GazeButton");
        Assert.Equal("Canvas/GazeButton: shown colour " + Color.gray, Show("Canvas/GazeButton"));
        AwaitAnswers("1", 2);
        Assert.Empty(Engine.Errors);
    }
}
