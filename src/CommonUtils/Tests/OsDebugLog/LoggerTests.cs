/*
 * Tests the shared Logger singleton: a logged entry lands in the current log file with a
 * "[Standard] " prefix, and assigning LogFilePath moves the existing file, so the old path
 * disappears and the new file still holds the entry.
 */
using System;
using System.IO;
using CommonUtils.OsDebugLog;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace CommonUtils.Tests.OsDebugLog
{
    [TestClass]
    public class LoggerTests
    {
        [TestMethod]
        public void Log_WritesToLogFilePath_WhichMovesTheLog()
        {
            // A fresh GUID keeps the entry unique, so Contains cannot match text from earlier
            // runs.
            string entry = Guid.NewGuid().ToString();
            string oldPath = Logger.Instance.LogFilePath;
            string newPath = Path.Combine(Path.GetTempPath(), entry + ".log");
            Logger.Instance.Log(LogLevel.Standard, entry);
            Assert.Contains("[Standard] " + entry, File.ReadAllText(oldPath));

            Logger.Instance.LogFilePath = newPath;
            try
            {
                Assert.IsFalse(File.Exists(oldPath));
                Assert.Contains(entry, File.ReadAllText(newPath));
            }
            finally
            {
                // Logger.Instance is shared across tests, so the original path is restored even if
                // an assertion fails.
                Logger.Instance.LogFilePath = oldPath;
            }
        }
    }
}
