using System;

namespace Servo4utils.Import
{
    /// <summary>
    /// A message of an import for the user.
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }
}
