// Builds scene 1, the online "Paint the Area" battle: "ScriptsObject" with the rules, clock and managers, the "Stage"
// the cubes paint, the heal areas and repaint items, the Ready, settings and result screens, sounds and the camera.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class BattleScene
{
    // The option panel's brush sizes, as BrushSizeOptionBtn and ScratchCanvasStatus know them.
    internal static readonly (string name, float size)[] BrushSizes = { ("S", 0.5f), ("M", 0.75f), ("L", 1f), ("2L", 1.25f), ("3L", 1.5f) };

    /// <summary>
    /// Everything is made in one pass by path, so an object built under one path is the one later
    /// looked up by that same path: for example, "Canvas/WaitingText" is made here and read back by
    /// Find for the manager.
    /// </summary>
    public static void Build()
    {
        GameObject camera = Builder.Make("Main Camera", typeof(Camera), typeof(AudioListener));
        camera.tag = "MainCamera";
        // The camera sits 10 units straight above the stage centre, so it looks down on the top
        // face that begins at y = 0.
        camera.transform.position = new Vector3(0f, 10f, 0f);
        Builder.Make("EventSystem", typeof(EventSystem));
        Builder.Make("Canvas", typeof(Canvas));

        // The stage: a white field 16 x 9 whose top is y = 0 (the texture lies along x and z), 224 x 126 pixels: a brush
        // unit of 126 / 30 = 4 pixels, so the five brush sizes paint five widths.
        Texture2D image = Builder.Texture(224, 126, Color.white);
        GameObject stage = Builder.Make("Stage", typeof(MeshRenderer), typeof(BoxCollider), typeof(ScratchCanvasStatus), typeof(StageCreater));
        stage.tag = "Stage";
        stage.GetComponent<BoxCollider>().size = new Vector3(16f, 0.1f, 9f);
        // A box 0.1 high centred at y = -0.05 spans -0.1 to 0, so its top face lies at y = 0 and
        // the cubes stand on it.
        stage.GetComponent<BoxCollider>().center = new Vector3(0f, -0.05f, 0f);
        stage.GetComponent<MeshRenderer>().material.mainTexture = Builder.Texture(224, 126, Color.white);
        Builder.Set(stage.GetComponent<StageCreater>(), "stageImages", new[] { image });

        // The order of the type list does not matter to the lookups below, which go by type; the
        // second PhotonView is added separately on the next lines.
        GameObject scripts = Builder.Make("ScriptsObject", typeof(PhotonView), typeof(VariableScripts), typeof(MainBattleSceneManager), typeof(TimeManager),
            typeof(SliderManager), typeof(GameSoundManager), typeof(VoiceChatManager), typeof(VoiceChatBtn), typeof(DebugManager), typeof(DestroyUnknownObjects));
        // This is the PhotonView made with the object; it goes to the brush panel, the manager's
        // "variableScript_photonView" and the voice button.
        PhotonView view = scripts.GetComponent<PhotonView>();
        PhotonView managerView = scripts.AddComponent<PhotonView>();
        var variables = scripts.GetComponent<VariableScripts>();
        var manager = scripts.GetComponent<MainBattleSceneManager>();
        var time = scripts.GetComponent<TimeManager>();
        var voice = scripts.GetComponent<VoiceChatBtn>();

        // Sounds: SE, BGM, countdown, gauge and the cheers.
        var sounds = new[] { "SEObject", "BGMObject", "CountDownSEObject", "GaugeSEObject", "CheerSEObject" }
            .Select(name => Builder.Add<AudioSource>("SoundObjects/" + name)).ToList();
        // The BGM object plays the waiting BGM from the start; MainBattleSceneManager switches the two.
        AudioClip waiting = AudioClip.Create("waitingBGM", 44100, 2, 44100, false);
        sounds[1].clip = waiting;
        sounds[1].loop = true;
        sounds[1].Play();
        Builder.Set(manager, "waitingBGM", waiting);
        Builder.Set(manager, "playingBGM", AudioClip.Create("playingBGM", 44100, 2, 44100, false));
        var sound = scripts.GetComponent<GameSoundManager>();
        Builder.Set(sound, "seObject", sounds[0]);
        Builder.Set(sound, "bgmObject", sounds[1]);
        Builder.Set(sound, "countDownObject", sounds[2]);
        Builder.Set(sound, "gaugeSEObject", sounds[3]);
        // All five sources go into the list, the cheer source included, although GameSoundManager
        // gets no named field for it.
        Builder.Set(sound, "soundObjectList", new List<AudioSource>(sounds));
        // RandomSoundPlayer sits on the cheer object itself and plays through that object's own
        // AudioSource (sounds[4]).
        var cheerSound = Builder.Add<RandomSoundPlayer>("SoundObjects/CheerSEObject");
        Builder.Set(cheerSound, "audioSource", sounds[4]);

        // The Ready panel, the cheer particles and the spark of a bump.
        var standBy = Builder.Add<Canvas>("StandByCanvas");
        standBy.enabled = false;
        // The Ready button is made shown, but it is not seen until its canvas, disabled just
        // above, is enabled.
        Button("StandByCanvas/ReadyBtn", variables.ClickedOkBtn, true);
        Builder.Set(variables, "standByCanvas", standBy);
        Builder.Set(variables, "selectSE", sounds[0]);
        Builder.Set(variables, "randomSoundPlayer", cheerSound);
        Builder.Set(variables, "sparkEffect", (GameObject)Resources.Load("SparkParticle"));
        // The array order is 1P then 2P.
        Builder.Set(variables, "cheeringPerticle", new[] { CheerParticle("1P"), CheerParticle("2P") });

        // The settings panel: brush size buttons, each player's size marks, OK and its 30 s clock.
        var options = Builder.Add<Canvas>("OptionCanvas");
        options.enabled = false;
        GameObject panel = Builder.Make("OptionCanvas/Options", typeof(BrushSizeOptionBtn));
        var brush = panel.GetComponent<BrushSizeOptionBtn>();
        var marks = new List<Image>();
        foreach (string player in new[] { "1P", "2P" })
        {
            // The marks run through all of 1P's sizes and then all of 2P's, ten images in all, so
            // player k (0 or 1) and size i sit at k * 5 + i: 2P's "L" is 5 + 2 = 7.
            marks.AddRange(BrushSizes.Select(b => Builder.Add<Image>("OptionCanvas/Options/BrushMarks_" + player + "/" + b.name)));
        }
        Builder.Set(brush, "btnImageList", marks);
        // The handlers must follow the order of BrushSizes, since button i is wired to clicks[i]
        // with BrushSizes[i].size: i = 3 gives "BrushBtn_2L" calling ClickedBrushSizeBtn_2L(1.25).
        var clicks = new UnityAction<float>[] { brush.ClickedBrushSizeBtn_S, brush.ClickedBrushSizeBtn_M, brush.ClickedBrushSizeBtn_L, brush.ClickedBrushSizeBtn_2L, brush.ClickedBrushSizeBtn_3L };
        var brushButtons = new Button[BrushSizes.Length];
        for (int i = 0; i < BrushSizes.Length; i++)
        {
            // The float third argument picks the overload that keeps the button shown and passes
            // the size to the handler.
            GameObject button = Button("OptionCanvas/Options/BrushBtn_" + BrushSizes[i].name, clicks[i], BrushSizes[i].size);
            // The field name is built from the size name, for example "BrushSizeImage_3L".
            Builder.Set(brush, "BrushSizeImage_" + BrushSizes[i].name, button.GetComponent<Image>());
            brushButtons[i] = button.GetComponent<Button>();
        }
        Builder.Set(brush, "brushSizeBtn_arr", brushButtons);
        Builder.Set(brush, "variableScript_photonView", view);
        Builder.Set(brush, "selectSE", sounds[0]);
        // The bool third argument picks the other overload, which returns the Button and sets
        // whether it is shown.
        Button ok = Button("OptionCanvas/Options/OKBtn", manager.ClickedSettingOKBtn, true);
        var clock = Builder.Make("OptionCanvas/Options/TimeText", typeof(TextMeshProUGUI), typeof(OptionSettingTime)).GetComponent<OptionSettingTime>();
        Builder.Set(clock, "optionCanvas", options);
        Builder.Set(clock, "optionObj", panel);
        Builder.Set(clock, "OKBtn", ok);
        Builder.Text("OptionCanvas/SettingOKText", "Waiting for the other player...").gameObject.SetActive(false);
        Builder.Make("OptionCanvas/SettingOKBackground", typeof(Image)).SetActive(false);

        // The play screen: waiting note, countdown, clock, shares, names, colours, brush sizes, ink gauges, win lamps.
        Builder.Text("Canvas/WaitingText", "Waiting for Player...");
        Builder.Text("Canvas/WatchingText", "Watching").gameObject.SetActive(false);
        TMP_Text countdown = Builder.Text("Canvas/CountdownText", "");
        Builder.Text("Canvas/PaintTheAreaText", "");
        Builder.Text("Canvas/RoundText", "");
        Builder.Text("Canvas/RoundAllTimeText", "Round 1");
        Builder.Text("Canvas/GameTimeText", "60.0s");
        Builder.Text("Canvas/TotalDistanceText", "");
        // An alpha of 0 leaves the reminder image invisible at the start.
        Builder.Add<Image>("Canvas/InkSupplyRemindImage").color = new Color(1f, 1f, 1f, 0f);
        // TextReflection is hung under the countdown's object, and its "thisTransform" is its own
        // transform.
        var reflection = Builder.Add<TextReflection>(countdown.gameObject, "Reflection");
        Builder.Set(reflection, "timeScale", 1f);
        Builder.Set(reflection, "thisTransform", reflection.transform);
        var sliders = scripts.GetComponent<SliderManager>();
        var colourImages = new List<Image>[] { new List<Image>(), new List<Image>() };
        var cheerButtons = new List<GameObject>();
        // n (1 or 2) indexes colourImages as n - 1 and picks the "F" or "S" field suffixes for 1P
        // and 2P.
        foreach (var (p, n) in new[] { ("1P", 1), ("2P", 2) })
        {
            Builder.Text("Canvas/ColorRatioText_" + p, "0.0%");
            Builder.Set(manager, "mineText_" + p, Builder.Text("Canvas/MineText_" + p, ""));
            Builder.Set(manager, "colorName_" + p, Builder.Text("Canvas/ColorName_" + p, ""));
            Builder.Set(manager, "BrushSize_" + p + "_txt", Builder.Text("Canvas/BrushSizeText_" + p, ""));
            Slider share = Builder.Add<Slider>("Canvas/Slider_" + p);
            Builder.Set(sliders, "SliderObject_" + p, share);
            // The same share slider goes to both SliderManager and TimeManager.
            Builder.Set(time, "SliderObject_" + p, share);
            colourImages[n - 1].Add(Builder.Add<Image>("Canvas/PlayerColor_" + p));
            Builder.Set(manager, "RetryImage_" + (n == 1 ? "F" : "S"), Builder.Add<Image>("Canvas/RetryImage_" + p));
            Builder.Set(time, "resultMineText_" + p, Builder.Text("Canvas/ResultSlider_" + p + "/NameText", ""));
            Builder.Set(time, "resultcolorRatioText_" + p, Builder.Text("Canvas/ResultSlider_" + p + "/RatioText", ""));
            GameObject result = Builder.Make("Canvas/ResultSlider_" + p, typeof(Slider));
            // Hiding the result slider also hides its NameText and RatioText children, because
            // Unity counts a child as shown only when all its parents are active.
            result.SetActive(false);
            Builder.Set(time, "resultSliderObject_" + p, result);
            // Two lamps per player, "_1" and "_2"; Builder.Get reads back the very array just set,
            // so each one can be greyed.
            Builder.Set(time, "winLump_" + p + "_arr", new[] { 1, 2 }.Select(i => Builder.Add<Image>("Canvas/WinLamp_" + p + "_" + i)).ToArray());
            foreach (Image lamp in Builder.Get<Image[]>(time, "winLump_" + p + "_arr"))
            {
                lamp.color = Color.gray;
            }
            // One particle system under each lamp, in the same order as the lamps.
            Builder.Set(time, "winLumpParticle_" + p + "_arr", new[] { 1, 2 }.Select(i => Builder.Add<ParticleSystem>("Canvas/WinLamp_" + p + "_" + i + "/Particle")).ToArray());
            GameObject cheer = Builder.Make("Canvas/CheerBtn_" + p, typeof(Image), typeof(Button), typeof(Animator));
            colourImages[n - 1].Add(Builder.Add<Image>("Canvas/CheerBtn_" + p + "/TopImage"));
            // Cheer buttons start hidden; the manager receives them as an array in 1P, 2P order.
            cheer.SetActive(false);
            cheerButtons.Add(cheer);
            Builder.Text("Canvas/CheerCount_" + p, "0");
            InkGauge(p, n);
            VoiceButton(voice, p, n);
        }
        Builder.Set(manager, "cheeringBtns_obj", cheerButtons.ToArray());
        Builder.Set(manager, "cheerCountText_txt", new[] { Find<TMP_Text>("Canvas/CheerCount_1P"), Find<TMP_Text>("Canvas/CheerCount_2P") });
        var colours = Builder.Add<PlayerColorOmnibus>("ScriptsObject");
        Builder.Set(colours, "playerColor_F", colourImages[0].ToArray());
        Builder.Set(colours, "playerColor_S", colourImages[1].ToArray());

        // The result: effects, title/retry/exit, fade panel and matching note.
        var results = Builder.Add<ResultEffectManager>("ResultEffects");
        // The field names are lowercased, giving "winObject", "loseObject" and "drawObject"; each
        // effect starts hidden.
        foreach (string result in new[] { "Win", "Lose", "Draw" })
        {
            GameObject effect = Builder.Make("ResultEffects/" + result);
            effect.SetActive(false);
            Builder.Set(results, result.ToLower() + "Object", effect);
        }
        foreach (var (name, click) in new (string, UnityAction)[] { ("Title", manager.ClickedTitleBtn), ("Retry", manager.ClickedRetryBtn), ("Exit", manager.ClickedExitBtn) })
        {
            // Title, Retry and Exit start hidden, and the same object is set on both TimeManager
            // and the manager under one name, for example "titleBtn".
            GameObject shown = Button("Canvas/" + name + "Btn", click, false).gameObject;
            Builder.Set(time, name.ToLower() + "Btn", shown);
            Builder.Set(manager, name.ToLower() + "Btn", shown);
        }
        Builder.Make("FadeCanvas", typeof(Canvas));
        var fade = Builder.Make("FadeCanvas/FadeImage", typeof(Image), typeof(Fade));
        // The fade image is black with alpha 0, so it covers nothing at the start.
        fade.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);

        // The links between the scripts and the texts they write.
        Builder.Set(time, "stageNum", 1);
        Builder.Set(time, "countdownText", countdown);
        Builder.Set(time, "paintTheAreaText", Find<TMP_Text>("Canvas/PaintTheAreaText"));
        Builder.Set(time, "roundText", Find<TMP_Text>("Canvas/RoundText"));
        Builder.Set(time, "roundAllTimeText", Find<TMP_Text>("Canvas/RoundAllTimeText"));
        Builder.Set(time, "GameTimeText", Find<TMP_Text>("Canvas/GameTimeText"));
        Builder.Set(time, "totalDistanceText", Find<TMP_Text>("Canvas/TotalDistanceText"));
        Builder.Set(time, "colorRatioText_1P", Find<TMP_Text>("Canvas/ColorRatioText_1P"));
        Builder.Set(time, "colorRatioText_2P", Find<TMP_Text>("Canvas/ColorRatioText_2P"));
        Builder.Set(time, "matchingText", Builder.Text("FadeCanvas/MatchingText", "Matching!"));
        Builder.Set(time, "optionCanvas", options);
        Builder.Set(time, "fade", fade.GetComponent<Fade>());
        Builder.Set(time, "sliderManager", sliders);
        Builder.Set(time, "textReflection", reflection);
        Builder.Set(time, "resultEffectManager", results);
        Builder.Set(time, "countDownSE", sounds[2]);
        Builder.Set(time, "GaugeChargeSE", sounds[3]);
        Builder.Set(manager, "waitingText", Find<TMP_Text>("Canvas/WaitingText"));
        Builder.Set(manager, "watchingText_obj", Builder.Make("Canvas/WatchingText"));
        Builder.Set(manager, "variableScript_photonView", view);
        Builder.Set(manager, "m_photonView", managerView);
        Builder.Set(manager, "optionsObject", panel);
        Builder.Set(manager, "settingOKText", Builder.Make("OptionCanvas/SettingOKText"));
        Builder.Set(manager, "settingOKBackground", Builder.Make("OptionCanvas/SettingOKBackground"));
        Builder.Set(manager, "optionSettingTime", clock);

        // The heal areas at the starts (ink refills there; gone when ink is unlimited), their effects and the ink
        // reminders, and the repaint items a bumping cube picks up.
        var heals = new List<GameObject>();
        // 1P's heal area sits at x = 6 and 2P's at x = -6; the z of 0.489 is the same for both.
        foreach (var (p, x) in new[] { ("1P", 6f), ("2P", -6f) })
        {
            GameObject heal = Builder.Make("HealArea_" + p, typeof(BoxCollider), typeof(HealingEffectStatus));
            heal.tag = "HealObject";
            // Layer 2 is Unity's Ignore Raycast layer, so rays pass through the area.
            heal.layer = 2;
            heal.transform.position = new Vector3(x, 0.25f, 0.489f);
            // The trigger box is 0.5 high and centred at y = 0.25, so it spans y = 0 to 0.5, just
            // above the stage top.
            heal.GetComponent<BoxCollider>().size = new Vector3(1.5f, 0.5f, 1.5f);
            heal.GetComponent<BoxCollider>().isTrigger = true;
            // The heals list holds the effects, not the areas; each effect is placed at its area's
            // position and is passed on in 1P, 2P order.
            heals.Add(Builder.Make("HealEffect_" + p, typeof(ParticleSystem)));
            heals[heals.Count - 1].transform.position = heal.transform.position;
            Builder.Make("HealingReminderEffectParticle", typeof(ParticleSystem));
        }
        Builder.Set(manager, "healEffectObj_arr", heals.ToArray());
        // The item at z = 2.5 is named "RePaintItem_1" and the one at -2.5 is "RePaintItem_2";
        // both sit at x = 0.
        foreach (float z in new[] { 2.5f, -2.5f })
        {
            GameObject item = Builder.Make("RePaintItem_" + (z > 0 ? 1 : 2), typeof(PhotonView), typeof(BoxCollider), typeof(RePaintItem));
            item.tag = "RePaintObject";
            item.layer = 2;
            item.transform.position = new Vector3(0f, 0.25f, z);
            // A 0.5 cube centred at y = 0.25 rests on the stage top at y = 0; unlike the heal
            // areas, its collider is not set as a trigger.
            item.GetComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        }

        // Voice chat and the debug panel (right Ctrl + D).
        Builder.Set(voice, "voiceChatManager", scripts.GetComponent<VoiceChatManager>());
        Builder.Set(voice, "m_photonView", view);
        var debug = scripts.GetComponent<DebugManager>();
        var debugCanvas = Builder.Add<Canvas>("DebugCanvas");
        // The debug canvas starts disabled.
        debugCanvas.enabled = false;
        Builder.Set(debug, "debugCanvas", debugCanvas);
        Builder.Set(debug, "debugText", Builder.Text("DebugCanvas/DebugText", ""));
        Builder.Set(debug, "voiceChatManager", scripts.GetComponent<VoiceChatManager>());
        Builder.Set(debug, "BGM", sounds[1]);

        // What a watcher may not press.
        foreach (string path in new[] { "StandByCanvas/ReadyBtn", "OptionCanvas/Options/OKBtn", "Canvas/VoiceChatBtn_1P", "Canvas/VoiceChatBtn_2P" }
            .Concat(BrushSizes.Select(b => "OptionCanvas/Options/BrushBtn_" + b.name)))
        {
            Builder.Set(Builder.Add<ForGallerySetting>(path), "thisBtn", Find<Button>(path));
        }
        // This runs last, once every object and link above has been made.
        Builder.Fill();
    }

    // A player's ink gauge: slider, gauge image in the player's colour, amount, and the infinity mark of unlimited ink.
    static void InkGauge(string p, int id)
    {
        // Every part of the gauge lies under "Canvas/InkGauge_1P" or "Canvas/InkGauge_2P".
        string path = "Canvas/InkGauge_" + p;
        var gauge = Builder.Add<InkGaugeController>(path);
        Slider slider = Builder.Add<Slider>(path + "/Slider");
        // The slider runs from 0 to 100.
        slider.maxValue = 100f;
        Builder.Set(gauge, "thisSlider", slider);
        Builder.Set(gauge, "thisGaugeImage", Builder.Add<Image>(path + "/Gauge"));
        Builder.Set(gauge, "thisText", Builder.Text(path + "/Text", ""));
        Builder.Set(gauge, "infinityImage", Builder.Add<Image>(path + "/Infinity"));
        // The id is 1 for 1P and 2 for 2P, as the loop in Build passes n.
        Builder.Set(gauge, "playerID", id);
    }

    // A player's voice chat button (on the play screen and the settings panel) and its speaker picture.
    static void VoiceButton(VoiceChatBtn voice, string p, int n)
    {
        // The button is made shown with an Image, and the next line reads that Image back by the
        // same path.
        Button("Canvas/VoiceChatBtn_" + p, voice.ClickedVoiceChatBtn, true);
        Builder.Set(voice, "voiceChatBtn_" + p, Find<Image>("Canvas/VoiceChatBtn_" + p));
        Builder.Set(voice, "voiceChatBtn_" + p + "_OptionCanvs", Builder.Add<Image>("OptionCanvas/Options/VoiceChatImage_" + p));
        Builder.Set(voice, "voicechatYourImage_" + p, Builder.Add<Image>("Canvas/VoiceChatBtn_" + p + "/SpeakerImage"));
        Builder.Set(voice, "mineText_" + p, Builder.Text("Canvas/VoiceChatBtn_" + p + "/MineText", ""));
    }

    static GameObject CheerParticle(string p)
    {
        GameObject particle = Engine.Prefab("CheerParticle_" + p);
        // The particle system is added to the prefab object with looping turned off.
        particle.AddComponent<ParticleSystem>().loop = false;
        return particle;
    }

    /// <summary>
    /// Looks an object up through Builder.Make by its path and takes its component of type T.
    /// </summary>
    static T Find<T>(string path) where T : Component => Builder.Make(path).GetComponent<T>();

    static Button Button(string path, UnityAction click, bool shown)
    {
        var button = Builder.Make(path, typeof(Image), typeof(Button)).GetComponent<Button>();
        // The click is added as a persistent listener with no argument.
        button.onClick.AddPersistent(click);
        // The shown flag sets the button object's own active state; a parent canvas can still keep
        // it out of view.
        button.gameObject.SetActive(shown);
        return button;
    }

    static GameObject Button(string path, UnityAction<float> click, float size)
    {
        GameObject go = Builder.Make(path, typeof(Image), typeof(Button));
        // The size is stored with the listener, so each click passes that same value to the
        // handler; the button's active state is left unchanged.
        go.GetComponent<Button>().onClick.AddPersistent(click, size);
        return go;
    }
}
