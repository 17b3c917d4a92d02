/*
 * Starts a program without a shell or window, with the program's own folder as working directory,
 * waits for it to end and returns its exit code. Any failure to start or wait is logged as an
 * error and gives -1.
 */
using System;
using System.Diagnostics;
using System.IO;
using CommonUtils.OsDebugLog;

namespace CommonUtils.OsExecute
{
    public class OsExecute : OsExecuteInterface
    {
        public int Run(string openFile, string args)
        {
            int exitCode = -1;
            Process process = null;
            try
            {
                // Path.GetDirectoryName of a bare file name such as "setup.exe" is empty, so the
                // process then runs in the current directory.
                ProcessStartInfo processStartInfo = new ProcessStartInfo(openFile) {WorkingDirectory = Path.GetDirectoryName(openFile)};
                if (!String.IsNullOrEmpty(args))
                {
                    processStartInfo.Arguments = args;
                }
                processStartInfo.UseShellExecute = false;
                processStartInfo.CreateNoWindow = true; 

                process = Process.Start(processStartInfo);
                // Blocks with no timeout until the child ends.
                process.WaitForExit();

                // When process exit normally
                if (process.HasExited)
                {
                    exitCode = process.ExitCode;
                    process.Close();
                }
                else
                {
                    if (process.Responding)
                    {
                        process.Close();
                    }
                    else
                    {
                        process.Kill();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogLevel.Error, ex.Message);
            }
            finally
            {
                // Disposed in finally so the process handle is released whether the run succeeded
                // or threw.
                if (process != null)
                {
                    process.Dispose();
                }
            }

            return exitCode;
        }
    }
}
