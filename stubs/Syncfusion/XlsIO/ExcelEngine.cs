// Stands in for Syncfusion's ExcelEngine: the entry to the Excel export; the workbooks it makes are written by NPOI.
using System;

namespace Syncfusion.XlsIO
{
    public class ExcelEngine : IDisposable
    {
        public ExcelEngine()
        {
            Excel = new NpoiApplication();
        }

        public IApplication Excel { get; }

        public void Dispose()
        {
        }
    }
}
