/*
 * Logging contract for info, warnings and errors; errors take a message, an exception, or both.
 */
using System;

namespace Mivoza.Runtime.Logging
{
    public interface ILogger
    {
        void LogInfo(string sInfo);
        void LogWarn(string sWarn);
        void LogError(string sError, Exception ex);
        void LogError(Exception ex);
        void LogError(string sError);
    }
}
