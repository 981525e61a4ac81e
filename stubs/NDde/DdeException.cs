// Stands in for the NDde exception raised when a DDE conversation fails.
using System;

namespace NDde
{
    public class DdeException : Exception
    {
        public DdeException(string message) : base(message)
        {
        }
    }
}
