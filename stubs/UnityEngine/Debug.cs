// Stand-in for the Unity engine API: Debug, writing to the console and keeping what was logged
// for the host (Host.Logs). DrawRay draws nothing.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Host.AddLog(LogType.Log, message);
        }

        public static void LogWarning(object message)
        {
            Host.AddLog(LogType.Warning, message);
        }

        public static void LogError(object message)
        {
            Host.AddLog(LogType.Error, message);
        }

        public static void LogException(Exception exception)
        {
            Host.AddLog(LogType.Exception, exception);
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }
}
