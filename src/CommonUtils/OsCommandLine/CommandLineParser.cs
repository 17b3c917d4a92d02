/*
 * Registers named command-line options, parses an argument array against them and answers queries
 * about them by id. There are two kinds of option: switches, which take no argument, and values,
 * which take the next argument. Every option is stored in m_switchesValues under a unique id. Each
 * option has one or more aliases, and both Parse and the add methods find an option by scanning
 * all entries for an alias. The order of use is: add options first, then call Parse, then query
 * with IsSwitchSet, IsValueSet or GetValue. Failures come back as CommandLineParserReturnCode
 * values and are also logged; no exceptions are thrown.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;
using Debug = CommonUtils.OsDebugLog;

namespace CommonUtils.OsCommandLine
{
    public class CommandLineParser: CommandLineParserInterface
    {
        /// <summary>
        /// Added to "-/" in ParseParameters to form the set of characters an alias may not contain.
        /// Aliases are stored without a prefix, and Parse removes only the single leading '-' or
        /// '/'.
        /// </summary>
        const string WHITESPACE_CHARACTERS = " \t\n\r\f\v";
        /// <summary>
        /// Width of the option column in Help. Shorter option strings are padded with spaces to
        /// this width, and longer ones are cut to it.
        /// </summary>
        const int PARAMS_PLACEHOLDER_SIZE = 30; 

        /// <summary>
        /// One prefix character plus at least one name character, so a lone "-" or "/" is rejected
        /// as invalid.
        /// </summary>
        const int MIN_ARGUMENT_SIZE = 2;

        /// <summary>
        /// Maps each id to its CommandLineSwitch or CommandLineValue object. Parse sets IsSet and
        /// Value directly on these stored objects and never clears them, so a second Parse call
        /// builds on the results of the first.
        /// </summary>
        Dictionary<string, CommandLineParameter> m_switchesValues;

        /// <summary>
        /// Help needs ProgramName, ProgramDescription and ProgramVersion to be non-empty, and
        /// returns EMPTY otherwise.
        /// </summary>
        public string ProgramName { get; set; } = string.Empty;
        public string ProgramDescription { get; set; } = string.Empty;
        public string ProgramVersion { get; set; } = string.Empty;

        public CommandLineParser()
        {
            m_switchesValues = new Dictionary<string, CommandLineParameter>();
        }

        /// <summary>
        /// Scans every entry and matches the alias exactly and case-sensitively. It returns the
        /// first entry found; AddSwitchValue rejects aliases that are already used by another
        /// entry, so at most one entry can match. PARAM_NOT_SET here means that no entry has this
        /// alias.
        /// </summary>
        CommandLineParserReturnCode FindCommandLineParameter(string parameter, out CommandLineParameter commandLineParameter)
        {
            commandLineParameter = null;

            foreach (var swEntry in m_switchesValues)
            {
                if (swEntry.Value.Parameters.Contains(parameter)) 
                {
                    commandLineParameter = swEntry.Value;
                    return CommandLineParserReturnCode.SUCCESS;
                }
            }

            return CommandLineParserReturnCode.PARAM_NOT_SET;
        }

        /// <summary>
        /// Splits the alias string on '|' and trims each piece. For example, "o | output" becomes
        /// ["o", "output"]. Only the first piece is checked for emptiness, so an empty input string
        /// "" gives ERROR_PARSING.
        /// </summary>
        CommandLineParserReturnCode ParseParameters(string parametersStr, out string[] parameters)
        {
            parameters = parametersStr.Split('|');

            int numOfParameters = parameters.Length;

            if (numOfParameters == 0 || parameters[0] == string.Empty)
            {
                Debug.Logger.Instance.Log(Debug.LogLevel.Error, $"Failed to get parameters from \"{parametersStr}\"");
                return CommandLineParserReturnCode.ERROR_PARSING;
            }

            for (int i = 0; i < numOfParameters; i++)
            {
                parameters[i] = parameters[i].Trim();
                // Rejects an alias if it contains '-', '/' or whitespace anywhere, not only at the
                // start. So "-o" and "dry run" both fail; callers give bare names, and Parse
                // supplies the prefix.
                if (parameters[i].IndexOfAny(("-/" + WHITESPACE_CHARACTERS).ToCharArray()) != -1)
                {
                    Debug.Logger.Instance.Log(Debug.LogLevel.Error, $"parameter \"{parameters[i]}\" contains space");
                    return CommandLineParserReturnCode.ERROR_PARSING;
                }
            }

            return CommandLineParserReturnCode.SUCCESS;
        }

        /// <summary>
        /// Checks run in this order: the id is non-empty, the id is not yet taken, the aliases
        /// parse, and no alias belongs to another entry. The object is stored only if every check
        /// passes, so a failed add leaves the dictionary unchanged.
        /// </summary>
        CommandLineParserReturnCode AddSwitchValue(string parametersStr, CommandLineParameter commandLineParameter)
        {
            if (commandLineParameter.Id == string.Empty)
            {
                Debug.Logger.Instance.Log(Debug.LogLevel.Error, $"id cannot be empty");
                return CommandLineParserReturnCode.ID_EMPTY;
            }

            if (m_switchesValues.ContainsKey(commandLineParameter.Id))
            {
                Debug.Logger.Instance.Log(Debug.LogLevel.Error, $"Id \"{commandLineParameter.Id}\" already exist");
                return CommandLineParserReturnCode.ID_ALREADY_EXIST;
            }

            // Parameters is written through out, so it is filled in on the object even when a
            // later check fails and the object is discarded.
            var spRes = ParseParameters(parametersStr, out commandLineParameter.Parameters);
            if (spRes != CommandLineParserReturnCode.SUCCESS)
            {
                Debug.Logger.Instance.Log(Debug.LogLevel.Error, $"Failed to parse parameters, error code: {spRes}");
                return spRes;
            }

            // Each alias is compared only against entries that are already registered. An alias
            // repeated within the same string, such as "o|o", is not caught here.
            foreach (var param in commandLineParameter.Parameters)
            {
                var result = FindCommandLineParameter(param, out CommandLineParameter foundCommandLineParameter);
                if (result == CommandLineParserReturnCode.SUCCESS)
                {
                    Debug.Logger.Instance.Log(Debug.LogLevel.Error, $"Parameter \"{param}\" already exist");
                    return CommandLineParserReturnCode.PARAM_ALREADY_EXIST;
                }
            }

            m_switchesValues.Add(commandLineParameter.Id, commandLineParameter);

            return CommandLineParserReturnCode.SUCCESS;
        }

        /// <summary>
        /// Confirms the id exists and that its stored object is of runtime type T, so a switch id
        /// cannot be queried as a value or a value id as a switch. isSet stays false on every
        /// failure.
        /// </summary>
        CommandLineParserReturnCode IsParameterSet<T>(string id, out bool isSet) {
            isSet = false;
	
            if (m_switchesValues.ContainsKey(id)) {
                if ((m_switchesValues[id] is T) == false) {
                    Debug.Logger.Instance.Log(Debug.LogLevel.Error, $"Parameter is of wrong type");
                    return CommandLineParserReturnCode.PARAM_WRONG_TYPE;
                }

                isSet = m_switchesValues[id].IsSet;
            } else {
                Debug.Logger.Instance.Log(Debug.LogLevel.Error, $"Failed to find \"{id}\" in m_switchesValues");
                return CommandLineParserReturnCode.ID_NOT_EXIST;
            }

            return CommandLineParserReturnCode.SUCCESS;
        }

        /// <summary>
        /// On success, hands back the stored object itself, so any change the caller makes to it
        /// also changes the parser's state. On failure, the out parameter holds a new empty
        /// CommandLineParameter rather than null.
        /// </summary>
        CommandLineParserReturnCode GetParameterDetails<T>(string id, out CommandLineParameter commandLineParameter)
        {
            commandLineParameter = new CommandLineParameter();

            if (m_switchesValues.ContainsKey(id))
            {
                var cp = m_switchesValues[id];
                
                if (cp is T)
                    commandLineParameter = cp;
                else
                {
                    Debug.Logger.Instance.Log(Debug.LogLevel.Error, $"Parameter is of wrong type");
                    return CommandLineParserReturnCode.PARAM_WRONG_TYPE;
                }
            }
            else
            {
                Debug.Logger.Instance.Log(Debug.LogLevel.Error, $"ID \"{id}\" doesn't exist");
                return CommandLineParserReturnCode.ID_NOT_EXIST;
            }

            return CommandLineParserReturnCode.SUCCESS;
        }

        /// <summary>
        /// Fails with PARAM_WRONG_TYPE if the id belongs to a value option.
        /// </summary>
        public CommandLineParserReturnCode GetSwitchDetails(string id, out CommandLineParameter commandLineSwitch)
        {
            return GetParameterDetails<CommandLineSwitch>(id, out commandLineSwitch);
        }

        /// <summary>
        /// Fails with PARAM_WRONG_TYPE if the id belongs to a switch.
        /// </summary>
        public CommandLineParserReturnCode GetValueDetails(string id, out CommandLineParameter commandLineValue)
        {
            return GetParameterDetails<CommandLineValue>(id, out commandLineValue);
        }

        public void InitCommandLineParser(string programName, string programDescription, string programVersion)
        {
            ProgramName = programName;
            ProgramDescription = programDescription;
            ProgramVersion = programVersion;
        }

        /// <summary>
        /// On failure, returns the inner code unchanged and logs a second line; isSet stays false.
        /// </summary>
        public CommandLineParserReturnCode IsSwitchSet(string id, out bool isSet)
        {
            isSet = false;

            var retCode = IsParameterSet<CommandLineSwitch>(id, out isSet);

            if (retCode != CommandLineParserReturnCode.SUCCESS)
            {
                Debug.Logger.Instance.Log(Debug.LogLevel.Error, $"Failed to check if id \"{id}\" is set");
                return retCode;
            }

            return CommandLineParserReturnCode.SUCCESS;
        }

        public CommandLineParserReturnCode IsValueSet(string id, out bool isSet)
        {
            isSet = false;

            var retCode = IsParameterSet<CommandLineValue>(id, out isSet);

            if (retCode != CommandLineParserReturnCode.SUCCESS)
            {
                Debug.Logger.Instance.Log(Debug.LogLevel.Error, $"Failed to check if id \"{id}\" is set");
                return retCode;
            }

            return CommandLineParserReturnCode.SUCCESS;
        }


        /// <summary>
        /// parameters holds bare aliases separated by '|'. For example, AddSwitch("verbose",
        /// "v|verbose", ...) makes both "-v" and "/verbose" set this switch.
        /// </summary>
        public CommandLineParserReturnCode AddSwitch(string id, string parameters, string description)
        {
            CommandLineSwitch commandLineParameter = new CommandLineSwitch();
            commandLineParameter.Id = id;
            commandLineParameter.Description = description;
            var retCode = AddSwitchValue(parameters, commandLineParameter);
            if (retCode != CommandLineParserReturnCode.SUCCESS)
            {
                Debug.Logger.Instance.Log(Debug.LogLevel.Error, $"Failed to add switch, error code: {retCode}");
                return retCode;
            }

            return CommandLineParserReturnCode.SUCCESS;
        }

        /// <summary>
        /// Registered like a switch, but Parse also takes the following argument as the value. For
        /// example, "-o out.txt" stores "out.txt".
        /// </summary>
        public CommandLineParserReturnCode AddValue(string id, string parameters, string description)
        {
            CommandLineValue commandLineParameter = new CommandLineValue();
            commandLineParameter.Id = id;
            commandLineParameter.Description = description;
            var retCode = AddSwitchValue(parameters, commandLineParameter);
            if (retCode != CommandLineParserReturnCode.SUCCESS)
            {
                Debug.Logger.Instance.Log(Debug.LogLevel.Error, $"Failed to add value, error code: {retCode}");
                return retCode;
            }

            return CommandLineParserReturnCode.SUCCESS;
        }

        /// <summary>
        /// Failures from IsValueSet pass through as they are: ID_NOT_EXIST for an unknown id, and
        /// PARAM_WRONG_TYPE for a switch id. PARAM_NOT_SET means the option was registered but did
        /// not appear in the parsed arguments; value is then empty.
        /// </summary>
        public CommandLineParserReturnCode GetValue(string id, out string value)
        {
            bool isSet = false;
            value = string.Empty;

            var retCode = IsValueSet(id, out isSet);
            if (retCode != CommandLineParserReturnCode.SUCCESS)
            {
                Debug.Logger.Instance.Log(Debug.LogLevel.Error, $"Failed to check if id \"{id}\" is set");
                return retCode;
            }

            if (isSet)
            {
                CommandLineValue commandLineValue = m_switchesValues[id] as CommandLineValue;
                if (commandLineValue == null)
                {
                    Debug.Logger.Instance.Log(Debug.LogLevel.Error, $"Error converting to CommandLineValue");
                    return CommandLineParserReturnCode.ERROR;
                }

                value = commandLineValue.Value;
            }
            else
            {
                Debug.Logger.Instance.Log(Debug.LogLevel.Error, $"\"{id}\" is not set");
                return CommandLineParserReturnCode.PARAM_NOT_SET;
            }

            return CommandLineParserReturnCode.SUCCESS;
        }

        /// <summary>
        /// Reads the arguments from left to right. A switch uses up one argument and a value option
        /// uses up two. Trace with switch "v" and value "o" on ["-v", "/o", "out.txt"]: at i=0, "v"
        /// is set and i becomes 1; at i=1, "o" gets Value "out.txt" and i becomes 3; the loop ends
        /// with SUCCESS. An empty array also returns SUCCESS. Parsing stops at the first error, and
        /// options matched before that error stay set.
        /// </summary>
        public CommandLineParserReturnCode Parse(string[] cmdLineArgs)
        {
            int numOfParameters = cmdLineArgs.Length;
            for (int i = 0; i < numOfParameters;)
            {
                //check if valid parameter
                string cmdLineParam = cmdLineArgs[i];
                // The length check comes before the index, so an empty argument is rejected
                // instead of throwing. Positional arguments such as "file.txt" are rejected with
                // PARAM_INVALID.
                if (cmdLineParam.Length < MIN_ARGUMENT_SIZE || ((cmdLineParam[0] != '/') && (cmdLineParam[0] != '-')))
                {
                    Debug.Logger.Instance.Log(Debug.LogLevel.Error, $"Invalid parameter: \"{cmdLineParam}\"");
                    return CommandLineParserReturnCode.PARAM_INVALID;
                }

                // Removes exactly one prefix character, so "--verbose" becomes "-verbose". That
                // can never match an alias, because aliases cannot contain '-'.
                cmdLineParam = cmdLineParam.Substring(1);

                CommandLineParameter commandLineParameter = null;
                // An alias that is not registered ends the parse with PARAM_NOT_SET.
                var retCode = FindCommandLineParameter(cmdLineParam, out commandLineParameter);
                if (retCode != CommandLineParserReturnCode.SUCCESS)
                {
                    Debug.Logger.Instance.Log(Debug.LogLevel.Error, $"Failed to find parameter \"{cmdLineParam}\"");
                    return retCode;
                }

                if (commandLineParameter == null)
                {
                    Debug.Logger.Instance.Log(Debug.LogLevel.Error, $"commandLineParameter is null");
                    return CommandLineParserReturnCode.ERROR;
                }
                
                // This is set before the value is checked. A value option that has no usable
                // argument after it is therefore still marked as set when ERROR_PARSING is
                // returned.
                commandLineParameter.IsSet = true;

                if (commandLineParameter is CommandLineValue)
                {
                    // The next argument counts as the value only if it is not empty and does not start
                    // with '-' or '/'. Values such as "", "-5" or "/tmp" are therefore treated as missing.
                    if ((i + 1) < numOfParameters && cmdLineArgs[i + 1].Length > 0 && ((cmdLineArgs[i + 1][0] != '-') && (cmdLineArgs[i + 1][0] != '/')))
                    {
                        CommandLineValue commandLineValue = commandLineParameter as CommandLineValue;

                        if (commandLineValue == null)
                        {
                            Debug.Logger.Instance.Log(Debug.LogLevel.Error, $"Failed to convert to CommandLineValue");
                            return CommandLineParserReturnCode.ERROR;
                        }

                        commandLineValue.Value = cmdLineArgs[i + 1];
                        // Skips over both the option and the value it consumed.
                        i += 2;
                    }
                    else
                    {
                        Debug.Logger.Instance.Log(Debug.LogLevel.Error, $"There is no value for parameter: \"{cmdLineParam}\"");
                        return CommandLineParserReturnCode.ERROR_PARSING;
                    }
                }
                else
                {
                    i++;
                }
            }
            return CommandLineParserReturnCode.SUCCESS;
        }

        /// <summary>
        /// Prints a header made of name and version, then the description, then one line per option
        /// in the order the dictionary enumerates them. It prints nothing and returns EMPTY if any
        /// program field is empty or no options are registered.
        /// </summary>
        public CommandLineParserReturnCode Help()
        {
            StringBuilder strBuilder = new StringBuilder();
            if (ProgramName == string.Empty)
            {
                Debug.Logger.Instance.Log(Debug.LogLevel.Error, "Program name is empty");
                return CommandLineParserReturnCode.EMPTY;
            }

            if (ProgramDescription == string.Empty)
            {
                Debug.Logger.Instance.Log(Debug.LogLevel.Error, "Program description is empty");
                return CommandLineParserReturnCode.EMPTY;
            }

            if (ProgramVersion == string.Empty)
            {
                Debug.Logger.Instance.Log(Debug.LogLevel.Error, "Program version is empty");
                return CommandLineParserReturnCode.EMPTY;
            }

            if (m_switchesValues.Count == 0)
            {
                Debug.Logger.Instance.Log(Debug.LogLevel.Error, "No switches/values were configured");
                return CommandLineParserReturnCode.EMPTY;
            }

            strBuilder.Append($"{ProgramName} {ProgramVersion}\n\n");
            strBuilder.Append($"Description:\n{ProgramDescription}\n\n");
            strBuilder.Append($"Options:\n");
            foreach (var sw in m_switchesValues)
            {
                StringBuilder parametersString = new StringBuilder("  ");
                foreach (var p in sw.Value.Parameters)
                {
                    parametersString.Append($"-{p},");
                }

                // Drops the trailing comma. For example, "  -o,-output," becomes "  -o,-output".
                // Every stored option has at least one alias, so there is always a comma to
                // remove.
                parametersString = new StringBuilder(parametersString.ToString().Substring(0, parametersString.Length - 1));

                if (sw.Value is CommandLineValue)
                {
                    // Only value options are marked as taking an argument.
                    parametersString.Append($" <value>");
                }

                // The column is padded with spaces. For example, "
                // -o,-output <value>" is 20 characters, so it is followed by 10 spaces, a
                // tab and then the description.
                string placeHolder = new string(' ', PARAMS_PLACEHOLDER_SIZE);
                char[] placeHolderArr = placeHolder.ToCharArray();
                // Copies at most PARAMS_PLACEHOLDER_SIZE characters. A 35-character option string
                // keeps only its first 30, and only the tab then separates it from the
                // description.
                for (int i = 0; i < parametersString.Length && i < placeHolder.Length; i++) {
                    placeHolderArr[i] = parametersString[i];
                }

                placeHolder = new string(placeHolderArr);

                strBuilder.Append($"{placeHolder}\t{sw.Value.Description}\n");
            }

            // Writes to standard output; the text is not returned to the caller.
            Console.WriteLine(strBuilder);
            return CommandLineParserReturnCode.SUCCESS;
        }
    }
}
