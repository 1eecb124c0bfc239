// Builds scene 5 "ScriptTests": a place to run the scripts no game scene holds (TestScript, TextUpdate,
// CreateObjects) and the log file (DebugLogExport).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using B = Builder;

public static class MiscScene
{
    public static void Build()
    {
        GameObject camera = B.Make("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 10, 0);
        camera.GetComponent<Camera>().orthographicSize = 4.5f;
        B.Make("EventSystem", typeof(EventSystem));

        // CreateObjects puts a player cube on the stage; the cube looks up "Stage" and "ScriptsObject".
        GameObject scripts = B.Make("ScriptsObject", typeof(CreateObjects), typeof(GameSoundManager), typeof(PhotonView), typeof(DebugLogExport));
        B.Set(scripts.GetComponent<CreateObjects>(), "playerObject", (GameObject)Resources.Load("PlayerCube"));
        AudioSource se = B.Add<AudioSource>("SoundObjects/SEObject");
        B.Set(scripts.GetComponent<GameSoundManager>(), "seObject", se);
        B.Set(scripts.GetComponent<GameSoundManager>(), "soundObjectList", new System.Collections.Generic.List<AudioSource> { se });
        GameObject stage = B.Make("Stage", typeof(BoxCollider));
        stage.tag = "Stage";
        stage.transform.position = new Vector3(0, -0.05f, 0);
        stage.GetComponent<BoxCollider>().size = new Vector3(16, 0.1f, 9);

        // TestScript slides its object with iTween; TextUpdate hides its text 3 s after it is shown.
        B.Add<TestScript>("TestObject");
        B.Make("Canvas", typeof(Canvas));
        B.Add<Text>("Canvas/NoticeText").text = "Notice";
        B.Add<TextUpdate>("Canvas/NoticeText");
        B.Fill();
    }
}
