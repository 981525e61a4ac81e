// Stands in for Syncfusion's TraceUtil: writes a caught exception to the .NET trace listeners.
using System;
using System.Diagnostics;

namespace Syncfusion.Diagnostics
{
    public static class TraceUtil
    {
        public static void TraceExceptionCatched(Exception ex)
        {
            Trace.WriteLine("Exception caught: " + ex);
        }
    }
}
