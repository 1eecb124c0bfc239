// Builds the title scene (build index 0): title, name keyboard, input mode, PIN pad and online lobby.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using B = Builder;

public static class TitleScene
{
    public static void Build()
    {
        // The MainCamera tag lets Camera.main find this camera.
        B.Add<Camera>("Main Camera").tag = "MainCamera";
        B.Add<CursolManager>("CursolManager");
        // This one SE source is handed on twice: as the input mode changer's switch sound and as
        // the PIN pad's select sound.
        AudioSource se = B.Add<AudioSource>("SoundObjects/SEObject");
        B.Add<AudioSource>("SoundObjects/BGMObject").loop = true;
        // Five managers share one object. The title, name, pad and PIN managers are read back from
        // it with GetComponent below, while ColorPaletteManager is only added here.
        GameObject scripts = B.Make("ScriptsObject", typeof(TitleManager), typeof(PlayerNameManager), typeof(CreateWordPad),
            typeof(InputPasswordManager), typeof(ColorPaletteManager));
        var title = scripts.GetComponent<TitleManager>();
        B.Set(title, "eventSystem", B.Add<EventSystem>("EventSystem"));
        B.Set(title, "dontDestroyObject", DontDestroyObject());

        // Title: version, guide, Multi/Solo, eye-mouse and input mode buttons.
        B.Make("Canvas", typeof(Canvas));
        B.Set(title, "versionText", B.Text("Canvas/VersionText", ""));
        B.Set(title, "loginPlayerNumText", B.Text("Canvas/LoginPlayerNumText", ""));
        B.Set(B.Add<FlashingText>("Canvas/GuideText"), "this_text", B.Text("Canvas/GuideText", "Look at a button to choose it"));
        // The title buttons keep the default shown state. All lobby buttons below pass false and
        // start hidden.
        B.Set(title, "multiBtn", Button("Canvas/MultiButton", title.ClickedMultiBtn));
        B.Set(title, "soloBtn", Button("Canvas/SoloButton", title.ClickedSoloBtn));
        Button("Canvas/GazeButton", B.Add<GazeBtnManager>("Canvas/GazeButton").ClickedGazeBtn);
        var mode = B.Add<InputModeChanger>("Canvas/InputMode");
        // Both mode buttons call ActiveChange on the same changer, the gaze button with false and
        // the switch button with true. Each button's Image goes to the changer.
        B.Set(mode, "gazeImage", Button<bool>("Canvas/InputMode/GazeModeButton", mode.ActiveChange, false).GetComponent<Image>());
        B.Set(mode, "switchImage", Button<bool>("Canvas/InputMode/SwitchModeButton", mode.ActiveChange, true).GetComponent<Image>());
        B.Set(mode, "disabledColor", Color.gray);
        B.Set(mode, "SwitchPushSE", se);

        // Name keyboard, filled by CreateWordPad with its pads; the name button opens it with the settings canvas.
        GameObject keyboard = B.Make("Canvas/KeyBoardBackground", typeof(Image));
        var settings = B.Add<Canvas>("SettingCanvas");
        B.Ensure<AudioSetting_Canvas>(settings.gameObject);
        // The settings canvas starts switched off, and only the name button turns it on.
        settings.enabled = false;
        // The name button carries two listeners, each called with true: the first shows the
        // keyboard object and the second enables the settings canvas.
        Button<bool>("Canvas/NameButton", keyboard.SetActive, true).GetComponent<Button>().onClick.AddPersistent<bool>(on => settings.enabled = on, true);
        B.Make("Canvas/KeyBoardBackground/HoppinArrow", typeof(Image), typeof(HoppinArrow));
        var names = scripts.GetComponent<PlayerNameManager>();
        B.Set(names, "playerNameText", B.Text("Canvas/PlayerNameText", ""));
        B.Set(names, "InputNameText", B.Text("Canvas/KeyBoardBackground/InputNameText", ""));
        B.Set(names, "KeyBoradPanel", B.Hidden(keyboard));
        var pads = scripts.GetComponent<CreateWordPad>();
        B.Set(pads, "wordPadParent", B.Make("Canvas/KeyBoardBackground/WordPadParent"));
        // Pad builds each key template once. The lambda picks the click method of the new
        // controller, so WordPad's button calls its own WordPanelController.Clicked.
        GameObject word = Pad<WordPanelController>("WordPad", pad => pad.Clicked);
        B.Set(word.GetComponent<WordPanelController>(), "firstWordText", B.Add<TextMeshProUGUI>(word, "FirstWordText"));
        B.Set(word.GetComponent<WordPanelController>(), "secondWordText", B.Add<TextMeshProUGUI>(word, "SecondWordText"));
        B.Set(pads, "wordPad", word);
        GameObject arrow = Pad<SpetialPanelController>("SpetialPad", pad => pad.Clicked);
        B.Set(arrow.GetComponent<SpetialPanelController>(), "arrowImage", B.Add<Image>(arrow, "ArrowImage"));
        B.Set(arrow.GetComponent<SpetialPanelController>(), "thisWordText", B.Add<Text>(arrow, "WordText"));
        B.Set(pads, "spetialPad", arrow);
        GameObject enter = Pad<EnterPanelController>("EnterPad", pad => pad.Clicked);
        // The enter pad gets an ArrowImage child, but unlike the special pad, nothing hands that
        // image to its controller.
        B.Add<Image>(enter, "ArrowImage");
        B.Set(pads, "enterPad", enter);

        // Online lobby: six rooms, then join/watch, cheer and mode choices, back buttons and errors.
        var rooms = new GameObject[6];
        // Room names count from 1: i = 0 gives "Canvas/Rooms/Room01" and passes "Room01" to
        // ClickedRoomBtn, up to Room06 for i = 5.
        for (int i = 0; i < rooms.Length; i++)
        {
            rooms[i] = Button<string>("Canvas/Rooms/Room0" + (i + 1), title.ClickedRoomBtn, "Room0" + (i + 1), false);
            // Array.ForEach runs at once inside the loop, so the lambdas read the current i and
            // each room gets its own three texts and three mode images.
            Array.ForEach(new[] { "PlayerNameText_First", "PlayerNameText_Second", "RoomModeText" }, part => B.Add<TextMeshProUGUI>(rooms[i], part));
            Array.ForEach(new[] { "ModeImage_Paint", "ModeImage_Line", "ModeImage_Shape" }, part => B.Add<Image>(rooms[i], part));
        }
        B.Set(title, "roomBtnObjects", rooms);
        B.Make("Canvas/RoomListTab/LoadingImage", typeof(Image), typeof(GifAnimation));
        B.Set(title, "roomBtnTabObjects", new[] { B.Hidden(B.Make("Canvas/RoomListTab", typeof(Image))) });
        // The three mode buttons pass their own number, 1 to 3, to ClickedModeBtn and start
        // hidden.
        B.Set(title, "modeBtnObjects", new[] { 1, 2, 3 }.Select(i => Button<int>("Canvas/ModeBtn" + i, title.ClickedModeBtn, i, false)).ToArray());
        GameObject join = Button("Canvas/JoinButton", title.ClickedJoinRoomBtn, false);
        GameObject watch = Button("Canvas/WatchButton", title.ClickedWatchedRoomBtn, false);
        // The join and watch buttons differ only by their click method and by the "Join" or
        // "Watch" string given to their PlayerAttributeSettingBtn.
        B.Set(B.Ensure<PlayerAttributeSettingBtn>(join), "joinOrWatch_str", "Join");
        B.Set(B.Ensure<PlayerAttributeSettingBtn>(watch), "joinOrWatch_str", "Watch");
        B.Set(title, "joinBtnObjects", new[] { join, watch });
        // The cheer buttons are given in the order 1P, 2P, neutral, and the two name texts at the
        // next step follow the same 1P, 2P order.
        B.Set(title, "CheerBtnObjects", new[]
        {
            Button("Canvas/Cheer1PButton", title.ClickedCheer1PBtn, false),
            Button("Canvas/Cheer2PButton", title.ClickedCheer2PBtn, false),
            Button("Canvas/NeutralButton", title.ClickedNeutralBtn, false)
        });
        B.Set(title, "cheerPlsyerNameText", new[] { B.Text("Canvas/Cheer1PButton/NameText", ""), B.Text("Canvas/Cheer2PButton/NameText", "") });
        B.Set(title, "backBtn", Button("Canvas/BackButton", title.ClickedModeBackBtn, false));
        B.Set(title, "roomBackBtn", Button("Canvas/RoomBackButton", title.ClickedRoomBackBtn, false));
        B.Set(title, "cheerBackBtn", Button("Canvas/CheerBackButton", title.ClickedCheerBackBtn, false));
        B.Set(title, "BlurImage_obj", B.Hidden(B.Make("Canvas/BlurImage", typeof(Image))));
        B.Set(title, "RePaintExplainObj", B.Hidden(B.Text("Canvas/RePaintExplain", "Rooms 04-06: paint over, limited ink, cubes bump").gameObject));
        // Each error text sits at "Canvas/ErrorText_" plus its name, such as
        // "Canvas/ErrorText_RoomFull", and starts hidden.
        B.Set(title, "ErrorText_RoomCreated", Error("RoomCreated", "This room has already been made."));
        B.Set(title, "ErrorText_RoomFull", Error("RoomFull", "This room is full."));
        B.Set(title, "ErrorText_ForceExit", Error("ForceExit", "The room was closed."));
        B.Set(title, "ErrorText_RoomNotFound", Error("RoomNotFound", "This room is gone."));
        B.Set(title, "ErrorText_NotConnectServer", Error("NotConnectServer", "Cannot connect to the server."));
        var attention = B.Add<Canvas>("Canvas/ColorAttentionCanvas");
        B.Text("Canvas/ColorAttentionCanvas/Text", "The first player has this colour: choose another one.");
        // The OK button of the colour notice gets no click listener in this method.
        B.Make("Canvas/ColorAttentionCanvas/OKButton", typeof(Image), typeof(Button));
        // The notice canvas is switched off after its children are made, so it starts unseen.
        attention.enabled = false;
        B.Set(title, "colorAttentionCanvas", attention);

        // PIN pad of a locked room.
        var pin = scripts.GetComponent<InputPasswordManager>();
        var field = B.Add<TMP_InputField>("Canvas/PasswordPanel/InputField");
        field.textComponent = B.Text("Canvas/PasswordPanel/InputField/Text", "");
        // The Pin content type lets the field take digits only and shows them masked.
        field.contentType = TMP_InputField.ContentType.Pin;
        for (int i = 0; i < 10; i++)
        {
            // Each digit key passes its own digit as a string; for example, Num7 passes "7" to
            // ClickedNumber. The keys themselves are shown, inside a panel that is hidden next.
            Button<string>("Canvas/PasswordPanel/Num" + i, pin.ClickedNumber, i.ToString());
        }
        Button("Canvas/PasswordPanel/ClearButton", pin.ClearPassword);
        Button("Canvas/PasswordPanel/DeleteButton", pin.BackPassword);
        Button("Canvas/PasswordPanel/ShowButton", pin.ClickedPasswordVisualized);
        Button("Canvas/PasswordPanel/OKButton", pin.ClickedOKBtn);
        // The panel is made after its children at the paths below it. The same panel object goes
        // to both the PIN manager and the title manager.
        GameObject pinPanel = B.Hidden(B.Make("Canvas/PasswordPanel", typeof(Image)));
        B.Set(pin, "unlockedKey", "1234");
        B.Set(pin, "passwordInputField", field);
        // This text and its RectTransform belong to the field's own text component, set above.
        B.Set(pin, "inputPassword_text", field.textComponent);
        B.Set(pin, "inputPassword_rect", field.textComponent.GetComponent<RectTransform>());
        B.Set(pin, "selectSE", se);
        B.Set(pin, "correctedSE", B.Add<AudioSource>("SoundObjects/CorrectSE"));
        B.Set(pin, "failedSE", B.Add<AudioSource>("SoundObjects/FailedSE"));
        B.Set(pin, "titleManager", title);
        B.Set(pin, "passwordObj", pinPanel);
        B.Set(title, "passwordObj", pinPanel);
        B.Set(title, "inputPasswordManager", pin);
        B.Fill();
    }

    // The object kept across scenes (TitleManager makes it once): it puts the cubes in the play scenes and runs the
    // eye-mouse helper.
    static GameObject DontDestroyObject()
    {
        GameObject prefab = Engine.Prefab("DontDestroyObject");
        prefab.AddComponent<DontDestroyManager>();
        prefab.AddComponent<exe_awake>();
        // The cube the kept object places is the one built by SoloScene.CubePrefab.
        B.Set(prefab.GetComponent<DontDestroyManager>(), "playerCube_obj", SoloScene.CubePrefab());
        B.Fill(prefab);
        return prefab;
    }

    // A key of the name keyboard: a button calling its controller, with a hidden gaze circle.
    static GameObject Pad<T>(string name, Func<T, UnityAction> click) where T : MonoBehaviour
    {
        GameObject prefab = Engine.Prefab(name);
        // Adding a RectTransform replaces the prefab's Transform before the UI parts are added.
        prefab.AddComponent<RectTransform>();
        prefab.AddComponent<Image>();
        T pad = prefab.AddComponent<T>();
        // click(pad) is evaluated once here, so the listener is bound to this prefab's own
        // controller.
        prefab.AddComponent<Button>().onClick.AddPersistent(click(pad));
        Image circle = B.Add<Image>(prefab, "GazeCircle");
        // The gaze circle starts off and is handed to the controller as gazeCircle.
        circle.enabled = false;
        B.Set(pad, "gazeCircle", circle);
        return prefab;
    }

    static GameObject Error(string name, string text) => B.Hidden(B.Text("Canvas/ErrorText_" + name, text).gameObject);

    /// <summary>
    /// Makes a path with an Image and a Button, adds the click listener and sets the active state.
    /// shown defaults to true, so lobby buttons pass false to start hidden.
    /// </summary>
    static GameObject Button(string path, UnityAction click, bool shown = true)
    {
        GameObject go = B.Make(path, typeof(Image), typeof(Button));
        go.GetComponent<Button>().onClick.AddPersistent(click);
        go.SetActive(shown);
        return go;
    }

    /// <summary>
    /// Works the same way, but the listener is called with the fixed arg, as the room, mode, digit
    /// and name buttons use it.
    /// </summary>
    static GameObject Button<T>(string path, UnityAction<T> click, T arg, bool shown = true)
    {
        GameObject go = B.Make(path, typeof(Image), typeof(Button));
        go.GetComponent<Button>().onClick.AddPersistent(click, arg);
        go.SetActive(shown);
        return go;
    }
}
