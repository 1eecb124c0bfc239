// Builds the scene (not yet written).
using UnityEngine;

public static class MiscScene
{
    public static void Build()
    {
        Debug.Log("this scene is not built yet");
    }
}
