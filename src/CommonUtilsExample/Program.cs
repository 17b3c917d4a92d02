/*
 * Sets up a command line with a help switch and two value options, parses it, then acts on
 * whichever options were given. The inf value drives two INF reads through a FileSystem. The
 * device value drives a PnPDevice lookup, and each result is printed.
 */
using System;
using CommonUtils;
using CommonUtils.OsCommandLine;
using CommonUtils.OsFiles;

namespace CommonUtilsExample
{
    /// <summary>
    /// Example start for CommonUtils: parses its command line, prints the help, reads an INF
    /// file's DriverVer version and ExtensionId, and looks up an Intel PnP device.
    /// </summary>
    internal class Program
    {
        private static int Main(string[] args)
        {
            CommandLineParser parser = new CommandLineParser();
            parser.InitCommandLineParser("CommonUtilsExample", "Reads an INF file and looks up an Intel PnP device.", "1.0");
            parser.AddSwitch("help", "h|help", "Show this help");
            parser.AddValue("inf", "i|inf", "INF file to read DriverVer and ExtensionId from");
            parser.AddValue("device", "d|device", "Device ID to look for among the Intel PnP devices");

            // Any parse failure prints the help and exits with code 1 before the switch or the
            // values are read.
            if (parser.Parse(args) != CommandLineParserReturnCode.SUCCESS)
            {
                parser.Help();
                return 1;
            }

            // The return code is ignored and only the out flag decides. Help exits with 0 without
            // acting on the inf or device options.
            parser.IsSwitchSet("help", out bool help);
            if (help)
            {
                parser.Help();
                return 0;
            }

            if (parser.GetValue("inf", out string inf) == CommandLineParserReturnCode.SUCCESS)
            {
                FileSystem fileSystem = new FileSystem(new DirectoryInfoWrapper());
                // Each read is wrapped on its own, so an entry missing from the INF prints
                // "(missing)" without stopping the other read.
                Console.WriteLine("DriverVer version: " + ReadEntry(() => fileSystem.GetVersionFromINF(inf)));
                Console.WriteLine("ExtensionId: " + ReadEntry(() => fileSystem.GetExtensionIDFromINF(inf)));
            }

            // This is checked independently of inf, so one call can both read an INF and look up a
            // device.
            if (parser.GetValue("device", out string device) == CommandLineParserReturnCode.SUCCESS)
            {
                Console.WriteLine("Device " + device + " found: " + PnPDevice.Instance.IsPnPDeviceExists(device));
            }

            return 0;
        }

        /// <summary>
        /// The INF readers throw ArgumentNullException when the file lacks the entry.
        /// </summary>
        private static string ReadEntry(Func<string> reader)
        {
            try
            {
                // The read runs inside the try so its ArgumentNullException is caught here. Any
                // other exception type propagates out of Main.
                return reader();
            }
            catch (ArgumentNullException)
            {
                return "(missing)";
            }
        }
    }
}
