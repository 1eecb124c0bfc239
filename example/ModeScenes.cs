// Builds scene 2 "Trace Line" and scene 3 "Paint the Shape": the online two-player modes that
// TimeManager_NotPaintTheAreaMode and PaintShapeManager (TraceLineManager in scene 2) run on "ScriptsObject".
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class ModeScenes
{
    // The brush sizes of the option buttons (ScratchCanvasStatus's "S" to "3L"; the score's debuff goes by them).
    static readonly (string name, float size)[] BrushSizes = { ("S", 0.5f), ("M", 0.75f), ("L", 1f), ("2L", 1.25f), ("3L", 1.5f) };

    // The stage image lies turned a quarter (yaw 90): u runs to -z, v to +x, so its upper rows (1P's half for
    // the line painter) are on the right, where 1P starts, and its lower rows (2P's half) on the left. Black line
    // pixels (the line to trace, x = 6 and x = -6) on a white field; the goal line crosses both halves at z = -4.
    public static void BuildTraceLine()
    {
        Texture2D image = Builder.Texture(180, 320, Color.white);
        Fill(image, 0, 180, 32, 48, Color.black);
        Fill(image, 0, 180, 272, 288, Color.black);
        Common(typeof(TraceLineManager), image, 90f, new Vector3(9f, 0.1f, 16f));
        GameObject goal = Builder.Make("GoalLine", typeof(BoxCollider));
        goal.tag = "GoalLine";
        goal.layer = 2;
        goal.transform.position = new Vector3(0f, 0.25f, -4f);
        goal.GetComponent<BoxCollider>().size = new Vector3(16f, 1f, 0.5f);
        goal.GetComponent<BoxCollider>().isTrigger = true;
        Builder.Fill();
    }

    // The stage image lies as Unity's plane does (yaw 180): u runs to -x, so its left half (1P's) is on the right,
    // where 1P starts. In each half a black-framed shape on the white field and a magenta splash, which the stage
    // turns into the other's ink (random colours): painting over it costs points and flashes the damage image.
    public static void BuildPaintShape()
    {
        Texture2D image = Builder.Texture(160, 90, Color.white);
        foreach (int left in new[] { 10, 90 })
        {
            Fill(image, left, left + 60, 10, 12, Color.black);
            Fill(image, left, left + 60, 78, 80, Color.black);
            Fill(image, left, left + 2, 10, 80, Color.black);
            Fill(image, left + 58, left + 60, 10, 80, Color.black);
            Fill(image, left + 27, left + 33, 42, 48, new Color(1f, 0f, 1f));
        }
        Common(typeof(PaintShapeManager), image, 180f, new Vector3(16f, 0.1f, 9f));
        Builder.Fill();
    }

    static void Common(Type managerType, Texture2D image, float yaw, Vector3 stageSize)
    {
        Builder.Add<Canvas>("Canvas");
        GameObject camera = Builder.Make("Main Camera", typeof(Camera), typeof(AudioListener));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 10f, 0f);
        Builder.Make("EventSystem", typeof(EventSystem));

        GameObject stage = Builder.Make("Stage", typeof(MeshRenderer), typeof(BoxCollider), typeof(ScratchCanvasStatus), typeof(StageCreater));
        stage.tag = "Stage";
        stage.transform.eulerAngles = new Vector3(0f, yaw, 0f);
        stage.GetComponent<BoxCollider>().size = stageSize;
        stage.GetComponent<BoxCollider>().center = new Vector3(0f, -stageSize.y / 2f, 0f);
        Texture2D shown = Builder.Texture(image.width, image.height, Color.white);
        shown.SetPixels(image.GetPixels());
        stage.GetComponent<MeshRenderer>().material.mainTexture = shown;
        Builder.Set(stage.GetComponent<StageCreater>(), "stageImages", new[] { image });

        GameObject scripts = Builder.Make("ScriptsObject", typeof(PhotonView), typeof(VariableScripts), typeof(TimeManager_NotPaintTheAreaMode),
            typeof(SliderManager), typeof(GameSoundManager), managerType);
        PhotonView managerView = scripts.AddComponent<PhotonView>();
        var variables = scripts.GetComponent<VariableScripts>();
        var time = scripts.GetComponent<TimeManager_NotPaintTheAreaMode>();
        var manager = (PaintShapeManager)scripts.GetComponent(managerType);

        var sounds = new List<AudioSource>();
        foreach (string name in new[] { "SEObject", "DamageSEObject", "BGMObject", "CountDownSEObject", "GaugeSEObject", "CheerSEObject" })
        {
            sounds.Add(Builder.Add<AudioSource>("SoundObjects/" + name));
        }
        var sound = scripts.GetComponent<GameSoundManager>();
        Builder.Set(sound, "seObject", sounds[0]);
        Builder.Set(sound, "bgmObject", sounds[2]);
        Builder.Set(sound, "countDownObject", sounds[3]);
        Builder.Set(sound, "gaugeSEObject", sounds[4]);
        Builder.Set(sound, "soundObjectList", sounds);
        var cheer = Builder.Add<RandomSoundPlayer>("SoundObjects/CheerSEObject");
        Builder.Set(cheer, "audioSource", sounds[5]);

        // The Ready panel (VariableScripts), the settings panel with the brush buttons and OK (PaintShapeManager).
        var standBy = Builder.Add<Canvas>("StandByCanvas");
        standBy.enabled = false;
        Listen("StandByCanvas/ReadyBtn", variables.ClickedOkBtn);
        Builder.Set(variables, "standByCanvas", standBy);
        Builder.Set(variables, "selectSE", sounds[0]);
        Builder.Set(variables, "randomSoundPlayer", cheer);
        var options = Builder.Add<Canvas>("OptionCanvas");
        options.enabled = false;
        foreach (var (name, size) in BrushSizes)
        {
            Builder.Add<Button>("OptionCanvas/BrushBtn_" + name).onClick.AddPersistent<float>(manager.ClickedBrushSizeBtn, size);
        }
        Listen("OptionCanvas/OKBtn", manager.ClickedSettingOKBtn);

        // The play screen: mode label, countdown, clock, live scores and sliders, names, colours, brush sizes.
        Text("Canvas/ModeText", "");
        TMP_Text countdown = Text("Canvas/CountdownText", "");
        Text("Canvas/GameTimeText", "60.0s");
        Text("Canvas/WaitingText", "Waiting for Player...");
        Builder.Add<Image>("Canvas/DamageImage").color = new Color(1f, 1f, 1f, 0f);
        var reflection = Builder.Add<TextReflection>(countdown.gameObject, "Reflection");
        Builder.Set(reflection, "timeScale", 1f);
        Builder.Set(reflection, "thisTransform", reflection.transform);
        var sliders = scripts.GetComponent<SliderManager>();
        foreach (string p in new[] { "1P", "2P" })
        {
            Text("Canvas/ColorRatioText_" + p, "0.0P");
            Text("Canvas/MineText_" + p, "");
            Text("Canvas/ColorName_" + p, "");
            Text("Canvas/BrushSizeText_" + p, "");
            Builder.Set(sliders, "SliderObject_" + p, Builder.Add<Slider>("Canvas/Slider_" + p));
            Builder.Add<Image>("Canvas/RetryImage_" + p);
            Text("Canvas/ResultSlider_" + p + "/NameText", "");
            Text("Canvas/ResultSlider_" + p + "/RatioText", "");
            Builder.Make("Canvas/ResultSlider_" + p, typeof(Slider)).SetActive(false);
        }
        Text("Canvas/TotalDistanceText", "");
        var results = Builder.Add<ResultEffectManager>("ResultEffects");
        foreach (string result in new[] { "Win", "Lose", "Draw" })
        {
            GameObject effect = Builder.Make("ResultEffects/" + result);
            effect.SetActive(false);
            Builder.Set(results, result.ToLower() + "Object", effect);
        }

        // The result buttons and the setting-OK note, hidden until wanted.
        Listen("Canvas/TitleBtn", manager.ClickedTitleBtn);
        Listen("Canvas/RetryBtn", manager.ClickedRetryBtn);
        Listen("Canvas/ExitBtn", manager.ClickedExitBtn);
        Text("OptionCanvas/SettingOKText", "Waiting for the other player...");
        Builder.Add<Image>("OptionCanvas/SettingOKBackground");
        foreach (string hidden in new[] { "Canvas/TitleBtn", "Canvas/RetryBtn", "Canvas/ExitBtn", "OptionCanvas/SettingOKText", "OptionCanvas/SettingOKBackground" })
        {
            Builder.Make(hidden).SetActive(false);
        }

        // The fade panel and the matching note over everything.
        var fadeCanvas = Builder.Add<Canvas>("FadeCanvas");
        Builder.Make("FadeCanvas/FadeImage", typeof(Image), typeof(Fade)).GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
        Text("FadeCanvas/MatchingText", "Matching!");

        foreach (string p in new[] { "1P", "2P" })
        {
            Builder.Set(time, "colorRatioText_" + p, Find<TMP_Text>("Canvas/ColorRatioText_" + p));
            Builder.Set(time, "resultMineText_" + p, Find<TMP_Text>("Canvas/ResultSlider_" + p + "/NameText"));
            Builder.Set(time, "resultcolorRatioText_" + p, Find<TMP_Text>("Canvas/ResultSlider_" + p + "/RatioText"));
            Builder.Set(time, "resultSliderObject_" + p, Builder.Make("Canvas/ResultSlider_" + p));
            Builder.Set(manager, "mineText_" + p, Find<TMP_Text>("Canvas/MineText_" + p));
            Builder.Set(manager, "colorName_" + p, Find<TMP_Text>("Canvas/ColorName_" + p));
            Builder.Set(manager, "BrushSize_" + p + "_txt", Find<TMP_Text>("Canvas/BrushSizeText_" + p));
        }
        Builder.Set(time, "stageNum", 1);
        Builder.Set(time, "countdownText", countdown);
        Builder.Set(time, "traceLineText", Find<TMP_Text>("Canvas/ModeText"));
        Builder.Set(time, "GameTimeText", Find<TMP_Text>("Canvas/GameTimeText"));
        Builder.Set(time, "totalDistanceText", Find<TMP_Text>("Canvas/TotalDistanceText"));
        Builder.Set(time, "optionCanvas", options);
        Builder.Set(time, "fadeCanvas", fadeCanvas);
        Builder.Set(time, "FadeImage", Find<Image>("FadeCanvas/FadeImage"));
        Builder.Set(time, "fade", Find<Fade>("FadeCanvas/FadeImage"));
        Builder.Set(time, "matchingText", Find<TMP_Text>("FadeCanvas/MatchingText"));
        Builder.Set(time, "countDownSE", sounds[3]);
        Builder.Set(time, "GaugeChargeSE", sounds[4]);
        Builder.Set(time, "textReflection", reflection);
        Builder.Set(time, "resultEffectManager", results);
        foreach (string button in new[] { "Title", "Exit", "Retry" })
        {
            Builder.Set(time, button.ToLower() + "Btn", Builder.Make("Canvas/" + button + "Btn"));
            Builder.Set(manager, button.ToLower() + "Btn", Builder.Make("Canvas/" + button + "Btn"));
        }
        Builder.Set(manager, "waitingText", Find<TMP_Text>("Canvas/WaitingText"));
        Builder.Set(manager, "RetryImage_F", Find<Image>("Canvas/RetryImage_1P"));
        Builder.Set(manager, "RetryImage_S", Find<Image>("Canvas/RetryImage_2P"));
        Builder.Set(manager, "damageImage", Find<Image>("Canvas/DamageImage"));
        Builder.Set(manager, "variableScript_photonView", scripts.GetComponent<PhotonView>());
        Builder.Set(manager, "m_photonView", managerView);
        Builder.Set(manager, "optionsObject", options.gameObject);
        Builder.Set(manager, "settingOKText", Builder.Make("OptionCanvas/SettingOKText"));
        Builder.Set(manager, "settingOKBackground", Builder.Make("OptionCanvas/SettingOKBackground"));
    }

    static TMP_Text Text(string path, string text)
    {
        var shown = Builder.Add<TextMeshProUGUI>(path);
        shown.text = text;
        return shown;
    }

    static T Find<T>(string path) where T : Component => Builder.Make(path).GetComponent<T>();

    static void Listen(string path, UnityEngine.Events.UnityAction action)
    {
        Builder.Add<Button>(path).onClick.AddPersistent(action);
    }

    static void Fill(Texture2D image, int x0, int x1, int y0, int y1, Color color)
    {
        for (int x = x0; x < x1; x++)
        {
            for (int y = y0; y < y1; y++)
            {
                image.SetPixel(x, y, color);
            }
        }
    }
}
