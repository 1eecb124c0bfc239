/*
 * Opens a file logger for DebugLog.txt once per run, guarded by a static flag, and closes it when
 * the creating component is destroyed; later instances keep a null logger.
 */
using UnityEngine;

public class DebugLogExport : MonoBehaviour
{

    private ILogger logger;

    // Use this for initialization
    static bool onlyAwake = false;
    void Start()
    {
        if (!onlyAwake)
        {
            logger = FileAppender.Create("DebugLog.txt", true);
            onlyAwake = true; ;
        }
    }

    void OnDestroy()
    {
        if (logger != null && logger.logHandler is FileAppender)
        {
            ((FileAppender)logger.logHandler).Close();
        }
    }

    void Update()
    {
    }
}
