/*
 * Declares the logging contract: debug, info, warning and error messages, each with an optional
 * tag, errors optionally with an exception, and a LogLines list of recorded lines.
 */
using Plugin.Logging;

namespace SolneTor
{
	using System;
	using System.Collections.Generic;

	public interface ILogger
    {
        List<string> LogLines { get; }

        void Debug(string message);

        void Debug(string message, string tag);

		void Info(string message);

		void Info(string message, string tag);

        void Warn(string message);

        void Warn(string message, string tag);

        void Error(string message);

        void Error(string message, string tag);

        void Error(string message, Exception exception);

        void Error(string message, Exception exception, string tag);
    }
}
