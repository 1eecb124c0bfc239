// The game's build settings: the scene builders by build index and the prefabs that Resources.Load finds.
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        Prefabs.Register();
        Engine.RegisterScene(0, "Title", TitleScene.Build);
        Engine.RegisterScene(1, "PaintTheArea", BattleScene.Build);
        Engine.RegisterScene(2, "TraceLine", ModeScenes.BuildTraceLine);
        Engine.RegisterScene(3, "PaintTheShape", ModeScenes.BuildPaintShape);
        Engine.RegisterScene(4, "Solo", SoloScene.Build);
        Engine.RegisterScene(5, "ScriptTests", MiscScene.Build);
    }
}
