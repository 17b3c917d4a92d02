/*
 * Plain data holders for command-line options: a base with an identifier, a description, accepted
 * parameter strings and an IsSet flag, a value subtype whose string starts empty, and a switch
 * subtype.
 */
using System;

namespace CommonUtils.OsCommandLine
{
    public class CommandLineParameter
    {
        public String Id;
        public String Description;
        public String[] Parameters;
        public bool IsSet = false;

        public CommandLineParameter() { }
    }

    public class CommandLineValue : CommandLineParameter
    {
        public String Value = String.Empty;

        public CommandLineValue() { }
    }

    public class CommandLineSwitch : CommandLineParameter
    {
        public CommandLineSwitch() { }
    }

    public class AddParameterException : System.Exception
    {
        public AddParameterException(string message) : base(message) { }
    }
}
