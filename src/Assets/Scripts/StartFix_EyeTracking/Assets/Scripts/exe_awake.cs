/*
 * Runs an external helper executable beside the game's data folder as a hidden child process and
 * steers it with text lines on its standard input. Start launches it, reads its output
 * asynchronously and turns its mouse mode on; ClickedGazeBtn toggles the mode and returns the new
 * flag, X_PushStates only reads the flag, and OnApplicationQuit asks the process to exit.
 */
using UnityEngine;
using System.Diagnostics;

public class exe_awake : MonoBehaviour
{
    Process cmdprocess;
    ProcessStartInfo samp;

    // Start is called before the first frame update
    void Start()
    {
        if (null == cmdprocess)
        {
            cmdprocess = new Process();

            //プロセス用プログラムを指定
            cmdprocess.StartInfo.FileName = Application.dataPath + "/../EyeMoTMouse\\EyeMoTMouse.exe";

            cmdprocess.StartInfo.Arguments = "30";

            //プロセス終了したイベントを発生
            cmdprocess.EnableRaisingEvents = true;

            cmdprocess.Exited += new System.EventHandler(cmdprocess_Exited);

            //ファイル読み込み指定
            cmdprocess.StartInfo.UseShellExecute = false;

            //プロセスの表示
            cmdprocess.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;

            //非同期で受けとるプロセス(To テキストファイル)
            cmdprocess.StartInfo.RedirectStandardOutput = true;

            //非同期で送るプロセス(From テキストファイル)
            cmdprocess.StartInfo.RedirectStandardInput = true;

            // Redirecting the streams requires UseShellExecute to be false; lines reach this
            // handler only after BeginOutputReadLine starts the asynchronous read.
            cmdprocess.OutputDataReceived += new System.Diagnostics.DataReceivedEventHandler(OutputHandler);

            //起動
            cmdprocess.Start();

            cmdprocess.BeginOutputReadLine();
        }

        //マウス使えます
        cmdprocess.StandardInput.WriteLine("mouse_on");
        // The flag begins false, so the first ClickedGazeBtn sends mouse_on and returns true.
        X_Push = false;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Raised on a thread-pool thread, not Unity's main thread; lines are trimmed, the two mode
    /// codes are only logged, and StartUp is answered with mouse_off.
    /// </summary>
    void OutputHandler(object sender, System.Diagnostics.DataReceivedEventArgs args)
    {
        if (!string.IsNullOrEmpty(args.Data))
        {
            UnityEngine.Debug.Log("args.Data: " + args.Data);

            receivedData = args.Data.Trim();

            switch (receivedData)
            {
                case MOUSE_ON:
                    UnityEngine.Debug.Log("Yes!");
                    break;

                case MOUSE_OFF:
                    UnityEngine.Debug.Log("No!");
                    break;

                case "StartUp":
                    cmdprocess.StandardInput.WriteLine("mouse_off");
                    break;
            }
        }
    }
    private void cmdprocess_Exited(object sender, System.EventArgs e)
    {
        cmdprocess.Dispose();
        cmdprocess = null;
    }

    void OnApplicationQuit()
    {
        if (null != cmdprocess)
        {
            // Unhooking Exited first keeps that handler from disposing the process while this
            // method still uses it; if it has not exited within 1500 ms it is killed.
            cmdprocess.Exited -= cmdprocess_Exited;
            cmdprocess.StandardInput.WriteLine("exit");

            if (!cmdprocess.WaitForExit(1500))
            {
                cmdprocess?.Kill();
            }

            cmdprocess?.Dispose();
            cmdprocess = null;
        }
    }

    public bool ClickedGazeBtn()
    {
        //ボタンを押したら、マウスでPCを操作できるかどうか(exeからの返信待ちなし) 
        if (X_Push == false)
        {
            // The flag flips even with no process running, so the returned value is the last
            // toggle, not a mode the process confirmed.
            cmdprocess?.StandardInput.WriteLine("mouse_on");
            X_Push = true;
        }

        else if (X_Push == true)
        {
            cmdprocess?.StandardInput.WriteLine("mouse_off");
            X_Push = false;
        }

        return X_Push;
    }

    public bool X_PushStates()
    {
        return X_Push;
    }

    private GameObject awaker;

    public GameObject awake_prefab;

    private bool X_Push;

    const string MOUSE_ON = "0";
    const string MOUSE_OFF = "1";

    private string receivedData;
}
