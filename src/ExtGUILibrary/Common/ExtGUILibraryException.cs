using System;

namespace ExtGUILibrary.Common
{
    /// <summary>
    /// Error of the ExtGUILibrary settings and controls. The message template holds %1, %2...,
    /// replaced in order by the arguments; Source names the method that raised it.
    /// </summary>
    public class ExtGUILibraryException : Exception
    {
        public ExtGUILibraryException(string methodName, string messageTemplate, params string[] arguments)
            : base(FormatMessage(messageTemplate, arguments))
        {
            Source = methodName;
        }

        private static string FormatMessage(string messageTemplate, string[] arguments)
        {
            string message = messageTemplate ?? string.Empty;
            if (arguments != null)
            {
                // From the last to the first, so that %1 does not eat the start of %10
                for (int i = arguments.Length; i > 0; i--)
                {
                    message = message.Replace("%" + i, arguments[i - 1]);
                }
            }
            return message;
        }
    }
}
