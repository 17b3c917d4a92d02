/*
 * Process-wide logger with one lazily built instance that appends timestamped lines to a file and
 * can echo them to the console. Appends and path changes take the same lock on the instance.
 * Failures while logging are printed to the console and never thrown to callers.
 */
using System;
using System.IO;

namespace CommonUtils.OsDebugLog
{
    public class Logger : LoggerInterface
    {
        private static readonly Lazy<Logger> m_lazyInstance = new Lazy<Logger>(() => new Logger());
        public bool WriteToConsole { get; set; } = false;
        /// <summary>
        /// Default path is in the folder named by the TEMP environment variable, built from the app
        /// domain's friendly name and a timestamp down to ten-thousandths of a second.
        /// </summary>
        private string m_logFilePath = System.IO.Path.Combine(System.Environment.GetEnvironmentVariable("TEMP"), AppDomain.CurrentDomain.FriendlyName + "_" + GetTimestamp(DateTime.Now) + ".log");
        public string LogFilePath
        {
            get
            {
                return m_logFilePath;
            }
            set
            {
                // Moving under the same lock as Log keeps every line written so far in the renamed
                // file; File.Move throws if the target already exists, and that exception reaches
                // the setter's caller.
                lock (this)
                {
                    if (File.Exists(m_logFilePath))
                    {
                        File.Move(m_logFilePath, value);
                    }
                    m_logFilePath = value;
                }
            }
        }

        public static Logger Instance
        {
            get
            {
                return m_lazyInstance.Value;
            }
        }

        private Logger()
        {
            // Clears any existing file at the default path, so each process starts with an empty
            // log.
            if (File.Exists(LogFilePath)) File.Delete(LogFilePath);
        }
        private static String GetTimestamp(DateTime value)
        {
            return value.ToString("yyyyMMddHHmmssffff");
        }

        public void Log(LogLevel level, String msg)
        {
            try
            {
                // A null message is dropped without output.
                if (msg != null)
                {
                    String logString = DateTime.Now + " : [" + level + "] " + msg;

                    if (!String.IsNullOrEmpty(LogFilePath))
                    {
                        lock (this)
                        {
                            File.AppendAllText(LogFilePath, logString + "\r\n");
                        }
                    }

                    if (WriteToConsole)
                    {
                        Console.WriteLine(logString);
                    }
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public void Log(LogLevel level, Exception ex)
        {
            try
            { 
                // A null exception makes ex.ToString() throw, and that is caught and printed to
                // the console below.
                Log(level, ex.ToString());
            }
            catch(Exception e)
            {
                Console.WriteLine(e);
            }
        }
    }
}
