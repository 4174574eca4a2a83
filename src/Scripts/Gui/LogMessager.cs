/*
 * Logger for the ILogMessager and net logger listener interfaces. It keeps a set of enabled
 * message types, which starts as Test, StateMachine and GameplayCore, and Log returns early for
 * any type outside that set. Arguments are formatted into one comma-separated string, and of the
 * listener callbacks only an init failure writes to the Unity console.
 */
namespace GameLogic
{
    using System.Collections.Generic;
    using UnityEngine;
    using NetLoggerLib;

    public class LogMessager : ILogMessager, NetLoggerClient.IListener
    {
        private HashSet<LogMessageType> LogFlag;
        private readonly NetLoggerClient NetLoggerClient;
        private Vector2 Scroll;

        public LogMessager()
        {
            this.LogFlag = new HashSet<LogMessageType>();
            this.LogFlag.Add(LogMessageType.Test);
            this.LogFlag.Add(LogMessageType.StateMachine);
            this.LogFlag.Add(LogMessageType.GameplayCore);
        }

        public void OnUpdate()
        {
        }
        
        public void NewFrame()
        {
        }

        public void LogFrame(LogMessageType type, params object[] log)
        {
        }

        public void Log(LogMessageType logType, params object[] log)
        {
            if (!this.LogFlag.Contains(logType))
            {
                return;
            }

            var text = logType + ": " + this.ToString(log);
        }

        public void Error(params object[] log)
        {
            var text = this.ToString(log);
        }

        private string ToString(params object[] log)
        {
            // Each argument is followed by ", ", so (1, "a") becomes "1, a, " with a trailing
            // separator, and a null argument adds only the separator.
            string s = string.Empty;
            foreach (var o in log)
            {
                s += o + ", ";
            }

            return s;
        }

        public void Log(int offset, string text)
        {
        }

        public void OnInit(int clientId)
        {
        }

        public void OnInitError()
        {
            Debug.Log("Net logger init fail");
        }

        public void OnApplicationQuit()
        {
        }
    }
}
