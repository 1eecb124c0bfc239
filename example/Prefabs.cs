// Registers the prefabs that Resources.Load finds: the online player cube, its voice object and the effects that
// PhotonNetwork.Instantiate puts in the play scenes.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Prefabs
{
    public static void Register()
    {
        Resources.Register("PlayerCube", PlayerCube());
        Resources.Register("VoiceObject", VoiceObject());
        Resources.Register("SwitchParticle", Particle("SwitchParticle"));
        Resources.Register("SparkParticle", Particle("SparkParticle"));
    }

    // The cube a player moves and paints with: tagged "Player" and kept out of the rays (layer 2) so that the
    // camera's ray finds the stage under it; its ink slider, face picture and name ride on it. A paint sound lasts
    // 0.3 s: each one started spends ink.
    static GameObject PlayerCube()
    {
        GameObject cube = Engine.Prefab("PlayerCube");
        cube.tag = "Player";
        cube.layer = 2;
        var view = cube.AddComponent<PhotonView>();
        cube.AddComponent<MeshRenderer>();
        cube.AddComponent<Rigidbody>();
        cube.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        var operation = cube.AddComponent<PlayerOperation>();
        cube.AddComponent<PlayerStatus>();
        var image = cube.AddComponent<PlayerCharaImage>();
        var name = cube.AddComponent<CharacterName>();

        var slider = Builder.Add<Slider>(cube, "InkSlider");
        slider.maxValue = 100f;
        Builder.Set(operation, "m_photonView", view);
        Builder.Set(operation, "thisPowerSlider", slider);
        Builder.Set(operation, "thisPowerSliderFill_image", Builder.Add<Image>(cube, "InkSlider/Fill"));
        Builder.Set(operation, "paintSE", Builder.Add<AudioSource>(cube, "PaintSE"));
        Builder.Set(operation, "paintSEList", new[] { AudioClip.Create("PaintSE1", 13230, 1, 44100, false), AudioClip.Create("PaintSE2", 13230, 1, 44100, false) });
        Builder.Set(operation, "healingEffectObject", Effect("HealingEffect"));
        Builder.Set(operation, "repaintEffectObject", Effect("RepaintEffect"));
        GameObject mark = Builder.Make(cube, "RePaintMark");
        mark.SetActive(false);
        Builder.Set(operation, "rePaintMark_obj", mark);
        Builder.Set(image, "charaImage", Builder.Add<Image>(cube, "CharaImage"));
        Builder.Set(name, "playerNameText", Builder.Add<TextMeshProUGUI>(cube, "NameText"));
        Builder.Set(name, "m_PhotonView", view);
        Builder.Fill(cube);
        return cube;
    }

    // The voice chat object a player with a microphone puts in the scene.
    static GameObject VoiceObject()
    {
        GameObject voice = Engine.Prefab("VoiceObject");
        voice.tag = "VoiceObject";
        var view = voice.AddComponent<PhotonView>();
        voice.AddComponent<AudioSource>();
        var info = voice.AddComponent<VoiceChatInfomation>();
        Builder.Set(info, "photonVoiceSpeaker", voice.AddComponent<PhotonVoiceSpeaker>());
        Builder.Set(info, "m_photonView", view);
        return voice;
    }

    static GameObject Particle(string name)
    {
        GameObject particle = Engine.Prefab(name);
        particle.AddComponent<PhotonView>();
        particle.AddComponent<ParticleSystem>().loop = false;
        return particle;
    }

    // An effect the cube puts on itself (its particles and sound).
    static GameObject Effect(string name)
    {
        GameObject effect = Engine.Prefab(name);
        effect.AddComponent<ParticleSystem>();
        effect.AddComponent<AudioSource>();
        return effect;
    }
}
