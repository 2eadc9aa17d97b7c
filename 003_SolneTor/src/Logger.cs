/*
 * Each log call forwards the message to Plugin.Logging's Logging class and also appends a
 * timestamped line to the in-memory LogLines list. Overloads without a tag pass the Tag property.
 * Both exception overloads fold the exception text into the message before reaching the plain
 * Error path.
 */
using Plugin.Logging;

namespace SolneTor
{
    using System;
    using System.Collections.Generic;

    public class Logger : ILogger
    {
        /// <summary>
        /// The default tag is SolneTor.Logger; it can be changed at any time and affects only later
        /// untagged calls.
        /// </summary>
        public string Tag { get; set; } = nameof(SolneTor) + "." + nameof(Logger);

        /// <summary>
        /// Starts with room for 250 lines, which is a capacity and not a limit.
        /// </summary>
        public List<string> LogLines { get; } = new List<string>(250);

        /// <summary>
        /// Lock object for LogLines.
        /// </summary>
        private readonly object syncRoot = new object();

        public void Debug(string message)
        {
            Debug(message, Tag);
        }

        public void Debug(string message, string tag)
        {
            Logging.Debug(message, tag);
            AppendDebugLine("DBG", tag, message);
        }

        public void Info(string message)
        {
            Info(message, Tag);
        }

        public void Info(string message, string tag)
        {
            Logging.Info(message, tag);
            AppendDebugLine("INF", tag, message);
        }

        public void Warn(string message)
        {
            Warn(message, Tag);
        }

        public void Warn(string message, string tag)
        {
            Logging.Warning(message, tag);
            AppendDebugLine("WRN", tag, message);
        }

        public void Error(string message)
        {
            Error(message, Tag);
        }

        public void Error(string message, string tag)
        {
            Logging.Error(message, tag);
            AppendDebugLine("ERR", tag, message);
        }

        public void Error(string message, Exception exception)
        {
            Error(message, exception, Tag);
        }

        public void Error(string message, Exception exception, string tag)
        {
            // A null exception leaves the message as given. Otherwise "Save failed" with an
            // IOException becomes "Save failed: " followed by the exception's ToString text, and
            // an empty or null message yields the exception text alone.
            if (exception != null)
            {
                if (!string.IsNullOrEmpty(message))
                {
                    message = $"{message}: {exception}";
                }
                else
                {
                    message = exception.ToString();
                }
            }

            Error(message, tag);
        }

        /// <summary>
        /// The level is one of DBG, INF, WRN or ERR.
        /// </summary>
        private void AppendDebugLine(string level, string tag, string message)
        {
            lock (syncRoot)
            {
                // Produces lines like "14:03:07.250 WRN SolneTor.Logger: disk low"; the lock keeps
                // concurrent callers from adding to the list at the same time.
                LogLines.Add($"{DateTime.Now:HH:mm:ss.fff} {level} {tag}: {message}");
            }
        }
    }
}
