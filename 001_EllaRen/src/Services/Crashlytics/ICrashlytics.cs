/*
 * Declares a single method that logs an exception for crash reporting.
 */
using System;

namespace EllaRen.Services.Crashlytics
{
    public interface ICrashlytics
    {
        void LogException(Exception ex);
    }
}
