/*
 * Entry point that logs its arguments, builds the self-extractor on the real logger, file system,
 * process runner and ZIP wrapper, and returns the launched program's exit code; args are rejoined
 * with single spaces, unquoted. Any exception becomes ReturnCodes.ERROR.
 */
using System;
using CommonUtils.OsDebugLog;
using CommonUtils.OsFiles;
using CommonUtils.OsExecute;

namespace SFX
{
    internal class Program
    {
        private static int Main(string[] args)
        {
            try
            {
                Logger.Instance.Log(LogLevel.Debug, "Main()");
                Logger.Instance.Log(LogLevel.Debug, "args = " + string.Join(", ", args));
                SFX sfx = new SFX(Logger.Instance, new FileSystem(new DirectoryInfoWrapper()), new OsExecute(), new ZipFileWrapper());
                return sfx.RunSFX(string.Join(" ", args));
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogLevel.Error, ex);
                return (int)ReturnCodes.ERROR;
            }
        }
    }
}
