/*
 * Unit tests for the command line parser, checking the return codes (imported statically) of
 * registration, parsing, queries and help output. Most tests start from NewParser, which registers
 * one switch and one value option and asserts that both registrations succeed. Each test then
 * drives Parse, the IsSwitchSet and GetValue queries, or Help. The Help test swaps Console.Out for
 * a StringWriter to capture the printed text.
 */
using System;
using System.IO;
using CommonUtils.OsCommandLine;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using static CommonUtils.OsCommandLine.CommandLineParserReturnCode;

namespace CommonUtils.Tests.OsCommandLine
{
    [TestClass]
    public class CommandLineParserTests
    {
        private static CommandLineParser NewParser()
        {
            CommandLineParser parser = new CommandLineParser();
            // Names are pipe-separated aliases: "v" and "verbose" both map to the id "verbose",
            // which the queries use.
            Assert.AreEqual(SUCCESS, parser.AddSwitch("verbose", "v|verbose", "Verbose output"));
            // The padded names must be trimmed, since the Help test expects "-o,-output" with no
            // spaces.
            Assert.AreEqual(SUCCESS, parser.AddValue("output", " o | output ", "Output file"));
            return parser;
        }

        [TestMethod]
        public void Parse_SetsSwitchAndValue()
        {
            CommandLineParser parser = NewParser();
            // Options are written with a leading dash, and a value option takes the next argument
            // as its value.
            Assert.AreEqual(SUCCESS, parser.Parse(new[] { "-v", "-o", "out.txt" }));
            Assert.AreEqual(SUCCESS, parser.IsSwitchSet("verbose", out bool isSet));
            Assert.IsTrue(isSet);
            Assert.AreEqual(SUCCESS, parser.GetValue("output", out string value));
            Assert.AreEqual("out.txt", value);
        }

        [TestMethod]
        public void Help_PrintsProgramAndOptions()
        {
            CommandLineParser parser = NewParser();
            parser.InitCommandLineParser("Tool", "Does things", "1.2");
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            // Console.Out is process-wide, so the finally block restores it even when Help or an
            // assertion throws; otherwise later output would keep going into this writer.
            Console.SetOut(output);
            try
            {
                Assert.AreEqual(SUCCESS, parser.Help());
            }
            finally
            {
                Console.SetOut(console);
            }
            // Help prints "name version", the description, each option's aliases dash-prefixed and
            // comma-joined, "<value>" after value options, and each option's description.
            foreach (string expected in new[] { "Tool 1.2", "Does things", "-v,-verbose", "Verbose output", "-o,-output <value>", "Output file" })
            {
                Assert.Contains(expected, output.ToString());
            }
        }

        [TestMethod]
        public void Help_ReturnsEmptyBeforeInitAndWithoutOptions()
        {
            // Help returns EMPTY when InitCommandLineParser was never called, even with options
            // registered, and when it was called but no options exist.
            Assert.AreEqual(EMPTY, NewParser().Help());
            CommandLineParser parser = new CommandLineParser();
            parser.InitCommandLineParser("Tool", "Does things", "1.2");
            Assert.AreEqual(EMPTY, parser.Help());
        }

        [TestMethod]
        public void AddSwitchAndAddValue_RefuseBadIdsAndNames()
        {
            CommandLineParser parser = NewParser();
            Assert.AreEqual(ID_EMPTY, parser.AddSwitch("", "x", "d"));
            Assert.AreEqual(ID_ALREADY_EXIST, parser.AddValue("verbose", "x", "d"));
            // The id "other" is new, but the alias "output" is already taken, so registration is
            // refused.
            Assert.AreEqual(PARAM_ALREADY_EXIST, parser.AddSwitch("other", "x|output", "d"));
            // Names containing a dash, slash or space are rejected as parse errors.
            foreach (string names in new[] { "x-y", "x/y", "x y" })
            {
                Assert.AreEqual(ERROR_PARSING, parser.AddValue("other", names, "d"));
            }
            // This succeeds only because none of the refused calls above registered the id
            // "other".
            Assert.AreEqual(SUCCESS, parser.AddSwitch("other", "x", "d"));
        }

        [TestMethod]
        public void Parse_RefusesBadArguments()
        {
            // A fresh parser per case keeps state from one Parse from leaking into the next: a
            // missing dash gives PARAM_INVALID, an unknown name PARAM_NOT_SET, and a value option
            // with no or empty value ERROR_PARSING.
            Assert.AreEqual(PARAM_INVALID, NewParser().Parse(new[] { "v" }));
            Assert.AreEqual(PARAM_NOT_SET, NewParser().Parse(new[] { "-x" }));
            Assert.AreEqual(ERROR_PARSING, NewParser().Parse(new[] { "-o" }));
            Assert.AreEqual(ERROR_PARSING, NewParser().Parse(new[] { "-o", "" }));
        }

        [TestMethod]
        public void Queries_ReportNotSetWrongTypeAndUnknownId()
        {
            CommandLineParser parser = NewParser();
            Assert.AreEqual(SUCCESS, parser.Parse(new[] { "-v" }));
            // A registered value that was not given is PARAM_NOT_SET, a switch query on a value
            // option is PARAM_WRONG_TYPE, and an unregistered id is ID_NOT_EXIST.
            Assert.AreEqual(PARAM_NOT_SET, parser.GetValue("output", out _));
            Assert.AreEqual(PARAM_WRONG_TYPE, parser.IsSwitchSet("output", out _));
            Assert.AreEqual(ID_NOT_EXIST, parser.GetValue("missing", out _));
        }
    }
}
