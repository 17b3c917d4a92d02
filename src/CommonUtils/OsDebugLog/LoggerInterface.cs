/*
 * Log levels and a logging contract that takes either a text message or an exception.
 */
using System;

namespace CommonUtils.OsDebugLog
{
    public enum LogLevel
    {
        None,
        Standard,
        Verbose,
        Debug,
        Error,
    }

	public interface LoggerInterface
	{
		void Log(LogLevel level, string msg);
        void Log(LogLevel level, Exception ex);
	}
}
