// Issue 8: voice chat buttons, the debug overlay, the log file and the scripts no game scene holds (scene 5).
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MiscTests : GameTest
{
    // Scene 5 on its own, as when opened alone: the title's kept DontDestroyObject would take it for a match scene.
    static void StartScriptTests()
    {
        Engine.Quit();
        Engine.Reset();
        Scenes.Register();
        LoadScriptTests();
    }

    static void LoadScriptTests()
    {
        SceneManager.LoadScene(5);
        Engine.Step();
        Engine.Step();
    }

    [Fact]
    public void LogFileIsOpenedOncePerRunAndTakesTheTimeAndTypeOfALoggedLine()
    {
        string cwd = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(Folder);
        try
        {
            StartScriptTests();
            ILogger logger = Builder.Get<ILogger>(Object.FindObjectOfType<DebugLogExport>(), "logger");
            logger.Log(LogType.Warning, "ink empty");
            LoadScriptTests();
            Assert.Null(Builder.Get<ILogger>(Object.FindObjectOfType<DebugLogExport>(), "logger"));
            string line = Assert.Single(File.ReadAllLines(Path.Combine(Folder, "DebugLog.txt")));
            Assert.Matches(@"^\d{4}/\d\d/\d\d \d\d:\d\d:\d\d\.\d{3} \[Warning\] ink empty$", line);
            Assert.Contains("ink empty", Log.ToString());
            Assert.Empty(Engine.Errors);
        }
        finally
        {
            Directory.SetCurrentDirectory(cwd);
        }
    }

    [Fact]
    public void TestScriptSlidesItsObjectAndTextUpdateHidesItsTextAfterThreeSeconds()
    {
        StartScriptTests();
        Transform moved = GameObject.Find("TestObject").transform;
        Assert.Contains("enable!", Log.ToString());
        Run("wait 1");
        Assert.Equal(10f / 3, moved.position.x, 0.25f);
        Assert.Equal(2.5f, moved.position.y, 0.25f);
        Run("wait 1.8");
        Assert.Equal("Canvas/NoticeText: shown text \"Notice\"", Show("Canvas/NoticeText"));
        Run("wait 0.5");
        Assert.Equal("Canvas/NoticeText: hidden text \"Notice\"", Show("Canvas/NoticeText"));
        Run("wait 1");
        Assert.Equal(new Vector3(10, 5, 0), moved.position);
        Assert.Empty(Engine.Errors);
    }
}
