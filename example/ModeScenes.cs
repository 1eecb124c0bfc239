// Builds scene 2 "Trace Line" and scene 3 "Paint the Shape": the online two-player modes that
// TimeManager_NotPaintTheAreaMode and PaintShapeManager (TraceLineManager in scene 2) run on "ScriptsObject".
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class ModeScenes
{
    // The brush sizes of the option buttons (ScratchCanvasStatus's "S" to "3L"; the score's debuff goes by them).

    // The stage image lies turned a quarter (yaw 90): u runs to -z, v to +x, so its upper rows (1P's half for
    // the line painter) are on the right, where 1P starts, and its lower rows (2P's half) on the left. Black line
    // pixels (the line to trace, x = 6 and x = -6) on a white field; the goal line crosses both halves at z = -4.
    // 30 pixels a unit: the score takes 2000 off the black pixels of a half, so the lines are long enough that
    // 100 P needs most of the line rather than a short trace.
    public static void BuildTraceLine()
    {
        Texture2D image = Builder.Texture(270, 480, Color.white);
        Paint(image, 0, 270, 48, 72, Color.black);
        Paint(image, 0, 270, 408, 432, Color.black);
        Common(typeof(TraceLineManager), image, 90f, new Vector3(9f, 0.1f, 16f));
        // A trigger the rays pass through (layer 2), so the cube over it still stands and paints on the stage.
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
    // 224 x 126 pixels: a brush unit of 126 / 30 = 4 pixels, so the five brush sizes paint five widths.
    public static void BuildPaintShape()
    {
        Texture2D image = Builder.Texture(224, 126, Color.white);
        foreach (int left in new[] { 14, 126 })
        {
            Paint(image, left, left + 84, 14, 17, Color.black);
            Paint(image, left, left + 84, 109, 112, Color.black);
            Paint(image, left, left + 3, 14, 112, Color.black);
            Paint(image, left + 81, left + 84, 14, 112, Color.black);
            Paint(image, left + 38, left + 46, 59, 67, new Color(1f, 0f, 1f));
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

        // The stage shows a copy of the image, which StageCreater puts back when the stage is made again.
        GameObject stage = Builder.Make("Stage", typeof(MeshRenderer), typeof(BoxCollider), typeof(ScratchCanvasStatus), typeof(StageCreater));
        stage.tag = "Stage";
        stage.transform.eulerAngles = new Vector3(0f, yaw, 0f);
        stage.GetComponent<BoxCollider>().size = stageSize;
        stage.GetComponent<BoxCollider>().center = new Vector3(0f, -stageSize.y / 2f, 0f);
        Texture2D shown = Builder.Texture(image.width, image.height, Color.white);
        shown.SetPixels(image.GetPixels());
        stage.GetComponent<MeshRenderer>().material.mainTexture = shown;
        Builder.Set(stage.GetComponent<StageCreater>(), "stageImages", new[] { image });

        // The mode's scripts; the manager has a PhotonView of its own for its RPC and stream.
        GameObject scripts = Builder.Make("ScriptsObject", typeof(PhotonView), typeof(VariableScripts), typeof(TimeManager_NotPaintTheAreaMode),
            typeof(SliderManager), typeof(GameSoundManager), managerType);
        var variables = scripts.GetComponent<VariableScripts>();
        var time = scripts.GetComponent<TimeManager_NotPaintTheAreaMode>();
        var manager = (PaintShapeManager)scripts.GetComponent(managerType);
        var sliders = scripts.GetComponent<SliderManager>();
        Builder.Set(manager, "m_photonView", scripts.AddComponent<PhotonView>());
        Builder.Set(manager, "variableScript_photonView", scripts.GetComponent<PhotonView>());
        Builder.Set(time, "stageNum", 1);

        List<AudioSource> sounds = new[] { "SEObject", "DamageSEObject", "BGMObject", "CountDownSEObject", "GaugeSEObject", "CheerSEObject" }
            .Select(name => Builder.Add<AudioSource>("SoundObjects/" + name)).ToList();
        var sound = scripts.GetComponent<GameSoundManager>();
        Builder.Set(sound, "seObject", sounds[0]);
        Builder.Set(sound, "bgmObject", sounds[2]);
        Builder.Set(sound, "countDownObject", sounds[3]);
        Builder.Set(sound, "gaugeSEObject", sounds[4]);
        Builder.Set(sound, "soundObjectList", sounds);
        Builder.Set(time, "countDownSE", sounds[3]);
        Builder.Set(time, "GaugeChargeSE", sounds[4]);
        var cheer = Builder.Add<RandomSoundPlayer>("SoundObjects/CheerSEObject");
        Builder.Set(cheer, "audioSource", sounds[5]);
        Builder.Set(variables, "randomSoundPlayer", cheer);
        Builder.Set(variables, "selectSE", sounds[0]);

        // The Ready panel (VariableScripts); the settings panel with the brush buttons and OK, which a watcher may not press.
        var standBy = Builder.Add<Canvas>("StandByCanvas");
        standBy.enabled = false;
        Builder.Set(variables, "standByCanvas", standBy);
        Button("StandByCanvas/ReadyBtn", variables.ClickedOkBtn);
        var options = Builder.Add<Canvas>("OptionCanvas");
        options.enabled = false;
        Builder.Set(time, "optionCanvas", options);
        Builder.Set(manager, "optionsObject", Builder.Make("OptionCanvas/Options"));
        foreach (var (name, size) in BattleScene.BrushSizes)
        {
            Builder.Add<Button>("OptionCanvas/Options/BrushBtn_" + name).onClick.AddPersistent<float>(manager.ClickedBrushSizeBtn, size);
        }
        Button("OptionCanvas/Options/OKBtn", manager.ClickedSettingOKBtn);
        foreach (string path in BattleScene.BrushSizes.Select(b => "OptionCanvas/Options/BrushBtn_" + b.name).Append("OptionCanvas/Options/OKBtn").Append("StandByCanvas/ReadyBtn"))
        {
            Builder.Set(Builder.Add<ForGallerySetting>(path), "thisBtn", Builder.Make(path).GetComponent<Button>());
        }
        Builder.Set(manager, "settingOKText", Builder.Hidden(Builder.Text("OptionCanvas/SettingOKText", "Waiting for the other player...").gameObject));
        Builder.Set(manager, "settingOKBackground", Builder.Hidden(Builder.Make("OptionCanvas/SettingOKBackground", typeof(Image))));

        // The play screen: mode label, countdown, clock, waiting note, damage flash, live scores, names, colours, brush sizes.
        Builder.Set(time, "traceLineText", Builder.Text("Canvas/ModeText", ""));
        TMP_Text countdown = Builder.Text("Canvas/CountdownText", "");
        Builder.Set(time, "countdownText", countdown);
        var reflection = Builder.Add<TextReflection>(countdown.gameObject, "Reflection");
        Builder.Set(reflection, "timeScale", 1f);
        Builder.Set(reflection, "thisTransform", reflection.transform);
        Builder.Set(time, "textReflection", reflection);
        Builder.Set(time, "GameTimeText", Builder.Text("Canvas/GameTimeText", "60.0s"));
        Builder.Set(manager, "waitingText", Builder.Text("Canvas/WaitingText", "Waiting for Player..."));
        var damage = Builder.Add<Image>("Canvas/DamageImage");
        damage.color = new Color(1f, 1f, 1f, 0f);
        Builder.Set(manager, "damageImage", damage);
        foreach (string p in new[] { "1P", "2P" })
        {
            Builder.Set(time, "colorRatioText_" + p, Builder.Text("Canvas/ColorRatioText_" + p, "0.0P"));
            Builder.Set(sliders, "SliderObject_" + p, Builder.Add<Slider>("Canvas/Slider_" + p));
            Builder.Set(manager, "mineText_" + p, Builder.Text("Canvas/MineText_" + p, ""));
            Builder.Set(manager, "colorName_" + p, Builder.Text("Canvas/ColorName_" + p, ""));
            Builder.Set(manager, "BrushSize_" + p + "_txt", Builder.Text("Canvas/BrushSizeText_" + p, ""));
            Builder.Set(manager, "RetryImage_" + (p == "1P" ? "F" : "S"), Builder.Add<Image>("Canvas/RetryImage_" + p));
            Builder.Set(time, "resultMineText_" + p, Builder.Text("Canvas/ResultSlider_" + p + "/NameText", ""));
            Builder.Set(time, "resultcolorRatioText_" + p, Builder.Text("Canvas/ResultSlider_" + p + "/RatioText", ""));
            Builder.Set(time, "resultSliderObject_" + p, Builder.Hidden(Builder.Make("Canvas/ResultSlider_" + p, typeof(Slider))));
        }

        // The result: gaze distance, win/lose/draw effects, and the title/retry/exit buttons hidden until then.
        Builder.Set(time, "totalDistanceText", Builder.Text("Canvas/TotalDistanceText", ""));
        var results = Builder.Add<ResultEffectManager>("ResultEffects");
        Builder.Set(time, "resultEffectManager", results);
        foreach (string result in new[] { "Win", "Lose", "Draw" })
        {
            Builder.Set(results, result.ToLower() + "Object", Builder.Hidden(Builder.Make("ResultEffects/" + result)));
        }
        foreach (var (name, click) in new (string, UnityAction)[] { ("Title", manager.ClickedTitleBtn), ("Retry", manager.ClickedRetryBtn), ("Exit", manager.ClickedExitBtn) })
        {
            GameObject button = Builder.Hidden(Button("Canvas/" + name + "Btn", click));
            Builder.Set(time, name.ToLower() + "Btn", button);
            Builder.Set(manager, name.ToLower() + "Btn", button);
        }

        // The fade panel and the matching note over everything.
        Builder.Set(time, "fadeCanvas", Builder.Add<Canvas>("FadeCanvas"));
        GameObject fade = Builder.Make("FadeCanvas/FadeImage", typeof(Image), typeof(Fade));
        fade.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
        Builder.Set(time, "FadeImage", fade.GetComponent<Image>());
        Builder.Set(time, "fade", fade.GetComponent<Fade>());
        Builder.Set(time, "matchingText", Builder.Text("FadeCanvas/MatchingText", "Matching!"));
    }

    static GameObject Button(string path, UnityAction click)
    {
        Builder.Add<Button>(path).onClick.AddPersistent(click);
        return Builder.Make(path);
    }

    static void Paint(Texture2D image, int x0, int x1, int y0, int y1, Color color)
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
