// Builds scene 4, solo "Paint the Area" against the CPU, and the solo cube template that DontDestroyManager spawns there.
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using B = Builder;

public static class SoloScene
{
    // The stage is 16 x 9 world units round the origin with a 240 x 135 texture (135 / 30: a brush unit of 4 pixels,
    // so the five sizes paint five widths); the camera sees it whole, so a 1920 x 1080 screen pixel (x, y) is the
    // stage point ((x - 960) / 120, (y - 540) / 120) and texel (x / 8, y / 8).
    public const int TextureWidth = 240, TextureHeight = 135;
    /// <summary>
    /// Index i of BrushSizes goes with BrushNames[i], so the "2L" button passes 1.25f to
    /// ClickedBrushSizeBtn, and the name is also the last part of that button's path.
    /// </summary>
    static readonly float[] BrushSizes = { 0.5f, 0.75f, 1f, 1.25f, 1.5f };
    static readonly string[] BrushNames = { "S", "M", "L", "2L", "3L" };

    public static void Build()
    {
        // ScriptsObject comes first: Solo_PaintTheAreaManager's Start hides the heal areas before theirs runs.
        GameObject scripts = B.Make("ScriptsObject", typeof(VariableScripts), typeof(Solo_PaintTheAreaManager), typeof(Solo_TimeManager), typeof(SliderManager), typeof(GameSoundManager));
        var variables = scripts.GetComponent<VariableScripts>();
        var manager = scripts.GetComponent<Solo_PaintTheAreaManager>();
        var clock = scripts.GetComponent<Solo_TimeManager>();

        GameObject camera = B.Make("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";
        // With an orthographicSize of 4.5, the view is 9 units tall, the stage's depth; at a 16:9
        // aspect that makes it 16 wide, the stage's width.
        camera.transform.position = new Vector3(0, 10, 0);
        camera.GetComponent<Camera>().orthographicSize = 4.5f;
        B.Make("EventSystem", typeof(EventSystem));

        GameObject stage = B.Make("Stage", typeof(MeshRenderer), typeof(BoxCollider), typeof(ScratchCanvasStatus));
        stage.tag = "Stage";
        // The collider is 0.1 thick and centred at y -0.05, so the stage's top face lies at y 0,
        // the height the cubes and items stand on.
        stage.transform.position = new Vector3(0, -0.05f, 0);
        stage.GetComponent<BoxCollider>().size = new Vector3(16, 0.1f, 9);
        // The stage material and StageCreater's stageImages each get their own white texture of
        // the same 240 x 135 size.
        stage.GetComponent<MeshRenderer>().material.mainTexture = B.Texture(TextureWidth, TextureHeight, Color.white);
        B.Set(B.Add<StageCreater>("StageCreater"), "stageImages", new[] { B.Texture(TextureWidth, TextureHeight, Color.white) });

        // The heal areas at the start points (1P x 6, CPU x -6), where an empty cube refills; shown with limited ink only.
        // They, the repaint item and the cubes are on layer 2 (Ignore Raycast): the mouse's ray goes on to the stage.
        var heals = new GameObject[2];
        // i = 0 gives HealObject_1P at x 6 - 0 = 6; i = 1 gives HealObject_2P at x 6 - 12 = -6,
        // the CPU's side.
        for (int i = 0; i < 2; i++)
        {
            heals[i] = B.Make("HealObject_" + (i + 1) + "P", typeof(BoxCollider), typeof(HealingEffectStatus));
            heals[i].tag = "HealObject";
            heals[i].layer = 2;
            heals[i].transform.position = new Vector3(6 - 12 * i, 0.25f, 0.489f);
            // As a 2 x 1 x 2 trigger, the heal area reports a cube entering it but doesn't block
            // it.
            heals[i].GetComponent<BoxCollider>().isTrigger = true;
            heals[i].GetComponent<BoxCollider>().size = new Vector3(2, 1, 2);
            // This particle object is made at the root with the same name for both areas and only
            // copies the heal area's position.
            var reminder = new GameObject("HealingReminderEffectParticle");
            reminder.AddComponent<ParticleSystem>();
            reminder.transform.position = heals[i].transform.position;
        }
        GameObject item = B.Make("RePaintItem", typeof(BoxCollider));
        item.tag = "RePaintObject";
        item.layer = 2;
        // The repaint item sits on the centre line at z 3, between the two start points.
        item.transform.position = new Vector3(0, 0.25f, 3);
        item.GetComponent<BoxCollider>().size = new Vector3(0.6f, 0.5f, 0.6f);

        // This one SE source is also handed to VariableScripts, the brush size buttons and the
        // gimmick buttons as their selectSE.
        AudioSource se = B.Add<AudioSource>("SoundObjects/SEObject");
        AudioSource bgm = B.Add<AudioSource>("SoundObjects/BGMObject");
        bgm.loop = true;
        B.Set(scripts.GetComponent<GameSoundManager>(), "seObject", se);
        B.Set(scripts.GetComponent<GameSoundManager>(), "bgmObject", bgm);
        B.Set(scripts.GetComponent<GameSoundManager>(), "soundObjectList", new System.Collections.Generic.List<AudioSource> { se, bgm });

        // Ready, then the settings, then the match.
        B.Set(variables, "standByCanvas", B.Add<Canvas>("StandByCanvas"));
        B.Set(variables, "selectSE", se);
        Button("StandByCanvas/ReadyBtn", variables.ClickedOkBtn);
        B.Set(manager, "waitingText", Text("StandByCanvas/WaitingText"));

        Canvas options = B.Add<Canvas>("OptionCanvas");
        // The settings canvas starts hidden; the clock and the option timer are both given it
        // below.
        options.enabled = false;
        GameObject option = B.Make("OptionCanvas/Option", typeof(Solo_BrushSizeOptionBtn), typeof(GimicBtnManager));
        Button("OptionCanvas/Option/PlayerBtn", () => manager.ClickedPlayerColorBtn(false));
        Button("OptionCanvas/Option/CPUBtn", () => manager.ClickedPlayerColorBtn(true));
        // Only the CPU's "Selected" text starts hidden. The array lists the player's first and the
        // CPU's second, the same order as the false and true passed by the two colour buttons.
        GameObject cpuSelected = B.Make("OptionCanvas/Option/CPUBtn/Selected", typeof(TextMeshProUGUI));
        cpuSelected.SetActive(false);
        B.Set(manager, "selectedText_obj_arr", new[] { B.Make("OptionCanvas/Option/PlayerBtn/Selected", typeof(TextMeshProUGUI)), cpuSelected });
        var marks = new System.Collections.Generic.List<Image>();
        // Row 0 makes each size's button and its PlayerMark, and row 1 only adds the CPUMarks. The
        // list ends with 10 images: 0-4 for the player, 5-9 for the CPU.
        for (int row = 0; row < 2; row++)
        {
            for (int i = 0; i < BrushSizes.Length; i++)
            {
                // The size is copied into a local each pass because a lambda that captured the
                // loop's i would read it after the loop ends, when it is 5.
                float size = BrushSizes[i];
                if (row == 0)
                {
                    Button("OptionCanvas/Option/BrushSize/" + BrushNames[i], () => manager.ClickedBrushSizeBtn(size));
                }
                marks.Add(B.Add<Image>("OptionCanvas/Option/BrushSize/" + BrushNames[i] + (row == 0 ? "/PlayerMark" : "/CPUMark")));
            }
        }
        B.Set(option.GetComponent<Solo_BrushSizeOptionBtn>(), "btnImageList", marks);
        B.Set(option.GetComponent<Solo_BrushSizeOptionBtn>(), "selectSE", se);
        var gimmicks = option.GetComponent<GimicBtnManager>();
        B.Set(gimmicks, "solo_PaintTheAreaManager", manager);
        B.Set(gimmicks, "selectSE", se);
        // Each gimmick button's Image (which the Button helper ensures) is passed on together with
        // the button's click handler.
        B.Set(gimmicks, "repaintItemBtn_Image", Button("OptionCanvas/Option/RepaintItemBtn", gimmicks.ClickedRepaintItemEnableBtn).GetComponent<Image>());
        B.Set(gimmicks, "inkLimitedBtn_Image", Button("OptionCanvas/Option/InkLimitedBtn", gimmicks.ClickedInkLimitedBtn).GetComponent<Image>());
        B.Set(gimmicks, "playerCollisionBtn_Image", Button("OptionCanvas/Option/CollisionBtn", gimmicks.ClickedCollisionBtn).GetComponent<Image>());
        var levels = new Image[5];
        for (int i = 0; i < 5; i++)
        {
            // The level is copied for the same reason as size above, so the buttons pass 1 to 5.
            int level = i + 1;
            levels[i] = Button("OptionCanvas/Option/CPULevel/" + level, () => gimmicks.ClickedCPULevelBtn(level)).GetComponent<Image>();
        }
        B.Set(gimmicks, "CPULevelBtn_Image_arr", levels);
        // The OK button goes both to the manager's click handler and to the option timer.
        Button ok = Button("OptionCanvas/Option/OKBtn", manager.ClickedSettingOKBtn);
        var timer = B.Add<OptionSettingTime>("OptionCanvas/Option/TimeText");
        B.Ensure<TextMeshProUGUI>(timer.gameObject);
        B.Set(timer, "optionCanvas", options);
        B.Set(timer, "optionObj", option);
        B.Set(timer, "OKBtn", ok);
        B.Set(manager, "optionSettingTime", timer);
        B.Set(manager, "optionsObject", option);
        B.Set(clock, "optionCanvas", options);

        // The match's screen: clock, shares, gauges, ink warning.
        B.Add<Canvas>("Canvas");
        // The path is the field name with a capital first letter: "countdownText" becomes
        // "Canvas/CountdownText".
        foreach (string field in new[] { "countdownText", "GameTimeText", "paintTheAreaText", "colorRatioText_1P", "colorRatioText_2P" })
        {
            B.Set(clock, field, Text("Canvas/" + char.ToUpperInvariant(field[0]) + field.Substring(1)));
        }
        // The manager's texts use the same naming: "mineText_1P" becomes "Canvas/MineText_1P".
        foreach (string field in new[] { "mineText_1P", "mineText_2P", "colorName_1P", "colorName_2P" })
        {
            B.Set(manager, field, Text("Canvas/" + char.ToUpperInvariant(field[0]) + field.Substring(1)));
        }
        B.Set(scripts.GetComponent<SliderManager>(), "SliderObject_1P", B.Add<Slider>("Canvas/ShareGauge_1P"));
        B.Set(scripts.GetComponent<SliderManager>(), "SliderObject_2P", B.Add<Slider>("Canvas/ShareGauge_2P"));
        for (int id = 1; id <= 2; id++)
        {
            // id 1 gives "Canvas/InkGauge_1P", with its slider, fill, text and infinity image
            // under that path.
            string path = "Canvas/InkGauge_" + id + "P";
            var gauge = B.Add<InkGaugeController>(path);
            B.Set(gauge, "playerID", id);
            B.Set(gauge, "thisSlider", Slider(path));
            B.Set(gauge, "thisGaugeImage", B.Add<Image>(path + "/Fill"));
            B.Set(gauge, "thisText", Text(path + "/Text"));
            B.Set(gauge, "infinityImage", B.Add<Image>(path + "/Infinity"));
        }
        // The ink warning image starts fully transparent (alpha 0).
        B.Add<Image>("Canvas/InkSupplyRemindImage").color = new Color(1, 1, 1, 0);

        // The result: gauges, "YOU WIN!" and its effects, and the buttons.
        for (int id = 1; id <= 2; id++)
        {
            // Both result sliders start hidden and are passed to the clock as
            // resultSliderObject_1P and resultSliderObject_2P.
            GameObject slider = B.Make("Canvas/Result/ResultSlider_" + id + "P", typeof(Slider));
            slider.SetActive(false);
            B.Set(clock, "resultSliderObject_" + id + "P", slider);
            B.Set(clock, "resultcolorRatioText_" + id + "P", Text("Canvas/Result/ResultRatioText_" + id + "P"));
            B.Set(clock, "resultMineText_" + id + "P", Text("Canvas/Result/ResultMineText_" + id + "P"));
        }
        var effects = B.Add<ResultEffectManager>("Canvas/Result");
        // "win" gives the hidden object "Canvas/Result/Win" and the field "winObject"; lose and
        // draw follow the same pattern.
        foreach (string result in new[] { "win", "lose", "draw" })
        {
            GameObject shown = B.Make("Canvas/Result/" + char.ToUpperInvariant(result[0]) + result.Substring(1));
            shown.SetActive(false);
            B.Set(effects, result + "Object", shown);
        }
        B.Set(clock, "resultEffectManager", effects);
        // The reflection's path puts it under the Win object, and the clock gets it as
        // textReflection.
        var reflection = B.Add<TextReflection>("Canvas/Result/Win/Reflection");
        B.Set(reflection, "timeScale", 1f);
        B.Set(reflection, "thisTransform", reflection.transform);
        B.Set(clock, "textReflection", reflection);
        // The fade image is black with alpha 0, so it covers nothing at the start.
        B.Add<Image>("Canvas/FadeImage").color = new Color(0, 0, 0, 0);
        B.Add<Fade>("Canvas/FadeImage");
        B.Set(clock, "countDownSE", B.Add<AudioSource>("SoundObjects/CountDownSE"));
        B.Set(clock, "GaugeChargeSE", B.Add<AudioSource>("SoundObjects/GaugeChargeSE"));
        GameObject[] ends =
        {
            Button("Canvas/TitleBtn", manager.ClickedTitleBtn).gameObject,
            Button("Canvas/RetryBtn", manager.ClickedRetryBtn).gameObject,
            Button("Canvas/ExitBtn", manager.ClickedExitBtn).gameObject
        };
        string[] names = { "titleBtn", "retryBtn", "exitBtn" };
        // Each end button starts hidden and is given under the same field name to both the manager
        // and the clock.
        for (int i = 0; i < 3; i++)
        {
            ends[i].SetActive(false);
            B.Set(manager, names[i], ends[i]);
            B.Set(clock, names[i], ends[i]);
        }
        B.Set(manager, "RetryImage_F", B.Add<Image>("Canvas/RetryBtn/RetryImage_F"));
        B.Set(manager, "RetryImage_S", B.Add<Image>("Canvas/RetryBtn/RetryImage_S"));
        B.Set(manager, "healEffectObj_arr", heals);
        B.Fill();
    }

    // The solo cube: moved by the mouse (or the CPU), paints under itself, carries its ink gauge, name and picture.
    public static GameObject CubePrefab()
    {
        // Unlike the online cube, this template gets no PhotonView; its Rigidbody drag of 5 slows
        // it quickly once it stops being pushed.
        GameObject cube = Engine.Prefab("SoloPlayerCube");
        cube.tag = "Player";
        cube.layer = 2;
        cube.AddComponent<MeshRenderer>();
        cube.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        cube.AddComponent<Rigidbody>().drag = 5;
        cube.AddComponent<Solo_PlayerStatus>();
        var operation = cube.AddComponent<Solo_PlayerOperation>();
        var image = cube.AddComponent<PlayerCharaImage>();
        var name = cube.AddComponent<CharacterName>();
        B.Set(name, "playerNameText", Text(cube, "CubeCanvas/NameText"));
        B.Set(image, "charaImage", B.Add<Image>(cube, "CubeCanvas/CharaImage"));
        Slider power = Slider(cube, "CubeCanvas/PowerSlider");
        // The power slider starts full: 100 of the maxValue 100 that the Slider helper sets.
        power.value = 100;
        B.Set(operation, "thisPowerSlider", power);
        B.Set(operation, "thisPowerSliderFill_image", B.Add<Image>(cube, "CubeCanvas/PowerSlider/Fill"));
        B.Set(operation, "paintSE", cube.AddComponent<AudioSource>());
        GameObject mark = B.Make(cube, "RePaintMark");
        mark.SetActive(false);
        B.Set(operation, "rePaintMark_obj", mark);
        B.Set(operation, "healingEffectObject", Effect("HealingEffect"));
        B.Set(operation, "repaintEffectObject", Effect("RepaintEffect"));
        // At 44100 Hz, the two paint sounds last 0.2 s (8820 samples) and 0.3 s (13230 samples).
        B.Set(operation, "paintSEList", new[] { Clip(0.2f), Clip(0.3f) });
        B.Fill(cube);
        return cube;
    }

    static GameObject Effect(string name)
    {
        GameObject effect = Engine.Prefab(name);
        effect.AddComponent<ParticleSystem>();
        // This audio loops, while Prefabs.Effect leaves loop unset on the online cube's effects.
        effect.AddComponent<AudioSource>().loop = true;
        return effect;
    }

    /// <summary>
    /// The float is multiplied and then truncated: 0.3 * 44100 gives 13230 samples of silent mono
    /// sound.
    /// </summary>
    static AudioClip Clip(float seconds) => AudioClip.Create("PaintSE", (int)(seconds * 44100), 1, 44100, false);

    static Button Button(string path, UnityAction action)
    {
        var button = B.Add<Button>(path);
        // The helper ensures every button has an Image, which the gimmick and CPU level code reads
        // through GetComponent<Image>.
        B.Ensure<Image>(button.gameObject);
        button.onClick.AddPersistent(action);
        return button;
    }

    static TMP_Text Text(string path) => B.Add<TextMeshProUGUI>(path);

    static TMP_Text Text(GameObject under, string path) => B.Add<TextMeshProUGUI>(under, path);

    static Slider Slider(string path) => Slider(null, path);

    /// <summary>
    /// Every slider made here, including the ink gauges, gets a maxValue of 100; the overload
    /// without a parent passes null as the parent.
    /// </summary>
    static Slider Slider(GameObject under, string path)
    {
        var slider = B.Add<Slider>(under, path);
        slider.maxValue = 100;
        return slider;
    }
}
