/*
 * Sends Unity log calls to a text file opened for appending, optionally echoing each one to the
 * Unity console first. Create is the only way to build one and wraps the handler in a Logger, so
 * callers log through that ILogger and call Close on the handler when they are done.
 */
using UnityEngine;
using System.IO;
using System;
using System.Text;

// ファイル保存用ロガー
public class FileAppender : ILogHandler
{
    private StreamWriter writer;    // ファイルへの書き込み用
    private bool outputConsole;         // Unityコンソールへのログ出力の有無

    public static ILogger Create(string logFile, bool outputConsole)
    {
        var handler = new FileAppender(logFile, outputConsole);
        return new Logger(handler);
    }

    private FileAppender(string logFile, bool outputConsole)
    {
        // Creates the file if it is missing; StreamWriter buffers its output, so Close is what
        // guarantees the lines reach the file.
        this.writer = File.AppendText(logFile);
        this.outputConsole = outputConsole;
    }

    public void Close()
    {
        writer.Close();
    }

    // 以下インターフェースの実装

    public void LogFormat(LogType logType, UnityEngine.Object context, string format, params object[] args)
    {
        if (outputConsole)
        {
            Debug.unityLogger.LogFormat(logType, context, format, args);
        }

        var sb = new StringBuilder();
        // Each line is a local timestamp with milliseconds, the log type in brackets, then the
        // formatted message.
        sb.Append(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff"));
        sb.Append(" [");
        sb.Append(logType.ToString());
        sb.Append("] ");
        sb.Append(string.Format(format, args));
        writer.WriteLine(sb.ToString());
    }

    public void LogException(Exception exception, UnityEngine.Object context)
    {
        if (outputConsole)
        {
            Debug.unityLogger.LogException(exception, context);
        }

        var sb = new StringBuilder();
        sb.Append(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff"));
        sb.Append(" [");
        sb.Append(LogType.Exception.ToString());
        sb.Append("] ");
        sb.Append(exception.Message);
        sb.AppendLine();
        sb.Append(exception.StackTrace);
        writer.WriteLine(sb.ToString());
    }
}
