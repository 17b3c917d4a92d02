/*
 * Logger for unit tests that writes the same timestamped line format as the file logger to an
 * MSTest TestContext, through one lazily created instance.
 */
using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace CommonUtils.Tests.OsDebugLog
{
    public class LoggerTestContext : CommonUtils.OsDebugLog.LoggerInterface
    {
        private static readonly Lazy<LoggerTestContext> m_lazyInstance = new Lazy<LoggerTestContext>(() => new LoggerTestContext());
        public static LoggerTestContext Instance
        {
            get
            {
                return m_lazyInstance.Value;
            }
        }

        private LoggerTestContext()
        {

        }

        /// <summary>
        /// Must run before any Log call, since Log writes through this context and throws
        /// NullReferenceException while it is unset; each call replaces the previous context.
        /// </summary>
        public void Init(TestContext testContextInstance)
        {
            this.m_testContextInstance = testContextInstance;
        }

        public void Log(CommonUtils.OsDebugLog.LogLevel level, String msg)
        {
            String logString = DateTime.Now + " : [" + level + "] " + msg;
            m_testContextInstance.WriteLine(logString);
        }

        public void Log(CommonUtils.OsDebugLog.LogLevel level, Exception ex)
        {
            Log(level, ex.ToString());
        }

        private TestContext m_testContextInstance;
    }
}
