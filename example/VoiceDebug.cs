// What scene 1 adds for the debug overlay (right Ctrl + D): the BGM source holds the waiting tune from the start, as
// the scene file's AudioSource did; the overlay names the clip playing.
using UnityEngine;

public static class VoiceDebug
{
    // Called in BattleScene.Build (before or after Builder.Fill).
    public static void AddTo()
    {
        var manager = Builder.Make("ScriptsObject").GetComponent<MainBattleSceneManager>();
        AudioClip waiting = Builder.Get<AudioClip>(manager, "waitingBGM") ?? AudioClip.Create("waitingBGM", 0, 2, 44100, false);
        Builder.Set(manager, "waitingBGM", waiting);
        Builder.Make("SoundObjects/BGMObject").GetComponent<AudioSource>().clip = waiting;
    }
}
