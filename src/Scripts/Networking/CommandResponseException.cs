/*
 * Exception carrying the failed command's code and its response status; its message is left as the
 * default.
 */
using System;

namespace Networking
{
    public class CommandResponseException : Exception
    {
        public CommandResponseException(CommandsCodes commandCode, ResponseStatus code)
        {
            CommandCode = commandCode;
            ResponseStatus = code;
        }

        public CommandsCodes CommandCode { get; private set; }
        public ResponseStatus ResponseStatus { get; private set; }
    }
}
