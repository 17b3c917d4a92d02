/*
 * Exception that carries only a message, which is passed on to Exception.
 */
using System;

namespace CommonUtils.OsCommandLine
{
    public class MissingArgumentException : Exception
    {
        public MissingArgumentException(string message) : base(message) {}
    }
}
