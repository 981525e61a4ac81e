// Stands in for Syncfusion's XlsIO workbook objects: each hands its work on to an NPOI workbook in the Excel 97-2003 (.xls) format.
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Syncfusion.XlsIO
{
    internal class NpoiApplication : IApplication, IWorkbooks
    {
        public IWorkbooks Workbooks
        {
            get { return this; }
        }

        public IWorkbook Create(int worksheetCount)
        {
            return new NpoiWorkbook(worksheetCount);
        }
    }

    internal class NpoiWorkbook : IWorkbook, IWorksheets
    {
        private readonly HSSFWorkbook workbook = new HSSFWorkbook();

        public NpoiWorkbook(int worksheetCount)
        {
            for (int i = 0; i < worksheetCount; i++)
                workbook.CreateSheet("Sheet" + (i + 1));
        }

        public IWorksheets Worksheets
        {
            get { return this; }
        }

        public IWorksheet this[int index]
        {
            get { return new NpoiWorksheet(workbook, index); }
        }

        public void SaveAs(string fileName)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                workbook.Write(stream);
        }

        public void Close()
        {
            workbook.Close();
        }
    }

    internal class NpoiWorksheet : IWorksheet
    {
        private readonly HSSFWorkbook workbook;
        private readonly int index;

        public NpoiWorksheet(HSSFWorkbook workbook, int index)
        {
            this.workbook = workbook;
            this.index = index;
            Range = new NpoiRange(workbook.GetSheetAt(index), 0, 0);
        }

        public string Name
        {
            get { return workbook.GetSheetName(index); }
            set { workbook.SetSheetName(index, value); }
        }

        public IRange Range { get; }
    }

    internal class NpoiRange : IRange
    {
        private readonly ISheet sheet;
        private readonly int row, column;

        public NpoiRange(ISheet sheet, int row, int column)
        {
            this.sheet = sheet;
            this.row = row;
            this.column = column;
        }

        public IRange this[int row, int column]
        {
            get { return new NpoiRange(sheet, row - 1, column - 1); }
        }

        public string Text
        {
            get
            {
                ICell cell = sheet.GetRow(row)?.GetCell(column);
                return cell == null ? string.Empty : cell.ToString();
            }
            set
            {
                IRow r = sheet.GetRow(row) ?? sheet.CreateRow(row);
                (r.GetCell(column) ?? r.CreateCell(column)).SetCellValue(value);
            }
        }

        public void AutofitColumns()
        {
            sheet.AutoSizeColumn(column);
        }
    }
}
