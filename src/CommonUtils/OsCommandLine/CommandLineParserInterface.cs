/*
 * Defines the return codes for every parser operation, where SUCCESS is 0 and every other value is
 * a failure. Also defines the internal interface listing the parser's main operations.
 */
namespace CommonUtils.OsCommandLine
{
    public enum CommandLineParserReturnCode
    {
        SUCCESS = 0,
        ERROR = 1,

        PARAM_ALREADY_EXIST = 2,
        /// <summary>
        /// Parse also returns this when an argument names an alias that is not registered.
        /// </summary>
        PARAM_NOT_SET = 3,
        PARAM_WRONG_TYPE = 4,
        PARAM_INVALID = 5,

        ID_ALREADY_EXIST = 6,
        ID_EMPTY = 7,
        ID_NOT_EXIST = 8,

        ERROR_PARSING = 9,

        /// <summary>
        /// Help returns this when program details or registered options are missing.
        /// </summary>
        EMPTY = 10,
    }

    internal interface CommandLineParserInterface
    {
        void InitCommandLineParser(string programName, string programDescription, string programVersion);
        CommandLineParserReturnCode AddSwitch(string id, string parameters, string description);
        CommandLineParserReturnCode AddValue(string id, string parameters, string description);
        CommandLineParserReturnCode GetValue(string id, out string value);
        CommandLineParserReturnCode IsSwitchSet(string id, out bool isSet);
        
        
        CommandLineParserReturnCode Parse(string[] cmdLineArgs);

        CommandLineParserReturnCode Help();
    }
}
