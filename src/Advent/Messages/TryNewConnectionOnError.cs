using System;

namespace Advent.Messages
{
    /// <summary>
    /// The question put to the user when the database server cannot be reached.
    /// </summary>
    public class TryNewConnectionOnError
    {
        private readonly Exception _error;

        public TryNewConnectionOnError(Exception error)
        {
            _error = error;
        }

        public override string ToString()
        {
            return string.Format("Unable to connect to the database server:{0}{0}{1}{0}{0}Do you want to try another connection?",
                Environment.NewLine, _error.Message);
        }
    }
}
