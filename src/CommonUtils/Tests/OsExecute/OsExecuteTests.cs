/*
 * Checks that OsExecute.Run returns the exit code of the process it starts, and -1 when the file
 * does not exist. It writes a shell script that exits with its first argument. The test is marked
 * unsupported on Windows because it needs sh and Unix file modes.
 */
using System.IO;
using System.Runtime.Versioning;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace CommonUtils.Tests.OsExecute
{
    [TestClass]
    public class OsExecuteTests
    {
        [TestMethod]
        [UnsupportedOSPlatform("windows")]
        public void Run_ReturnsTheExitCode_OrMinusOneForAMissingFile()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            string script = Path.Combine(folder, "exit.sh");
            File.WriteAllText(script, "#!/bin/sh\nexit $1\n");
            // Sets the owner execute bit so the script can be run directly as a program.
            File.SetUnixFileMode(script, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            CommonUtils.OsExecute.OsExecute osExecute = new CommonUtils.OsExecute.OsExecute();
            try
            {
                // The argument "7" becomes $1, so the script exits with 7.
                Assert.AreEqual(7, osExecute.Run(script, "7"));
                Assert.AreEqual(-1, osExecute.Run(Path.Combine(folder, "missing.sh"), "7"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
