// Stand-in for Unity's Debug and its logger (ILogger, ILogHandler, Logger, LogType): messages go to standard output.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Error and Assert are absent here; the values that are kept match Unity's.
    /// </summary>
    public enum LogType
    {
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }

    public interface ILogger : ILogHandler
    {
        ILogHandler logHandler { get; set; }
        void Log(LogType logType, object message);
    }

    public class Logger : ILogger
    {
        public ILogHandler logHandler { get; set; }

        public Logger(ILogHandler logHandler)
        {
            this.logHandler = logHandler;
        }

        public void Log(LogType logType, object message)
        {
            // Nothing is filtered here, whereas Unity's Logger drops messages when logEnabled is
            // off or the log type is filtered out.
            logHandler.LogFormat(logType, null, "{0}", Text(message));
        }

        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            logHandler.LogFormat(logType, context, format, args);
        }

        public void LogException(Exception exception, Object context)
        {
            logHandler.LogException(exception, context);
        }

        static string Text(object message) =>
            message == null ? "Null" : message is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : message.ToString();
    }

    public static class Debug
    {
        class ConsoleHandler : ILogHandler
        {
            public void LogFormat(LogType logType, Object context, string format, params object[] args)
            {
                Console.Out.WriteLine(string.Format(format, args));
            }

            public void LogException(Exception exception, Object context)
            {
                Console.Out.WriteLine(exception);
            }
        }

        static readonly ConsoleHandler console = new ConsoleHandler();

        public static ILogger unityLogger { get; } = new Logger(console);

        static Debug()
        {
            Engine.Resetting += () => unityLogger.logHandler = console;
        }

        public static void Log(object message)
        {
            unityLogger.Log(LogType.Log, message);
        }
    }
}
