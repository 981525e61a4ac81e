// Stands in for Syncfusion's ExceptionManager: reports whether a caught exception was handled elsewhere.
using System;

namespace Syncfusion.Diagnostics
{
    public static class ExceptionManager
    {
        /// <summary>True when a handler took the exception; this program registers none, so the caller rethrows.</summary>
        public static bool RaiseExceptionCatched(object sender, Exception ex)
        {
            return false;
        }
    }
}
