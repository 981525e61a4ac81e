// Stands in for Syncfusion's XlsIO interfaces that the export walks: application, workbooks, worksheets and cell ranges.
namespace Syncfusion.XlsIO
{
    public interface IApplication
    {
        IWorkbooks Workbooks { get; }
    }

    public interface IWorkbooks
    {
        /// <summary>A new workbook holding the given number of empty worksheets.</summary>
        IWorkbook Create(int worksheetCount);
    }

    public interface IWorkbook
    {
        IWorksheets Worksheets { get; }

        void SaveAs(string fileName);

        void Close();
    }

    public interface IWorksheets
    {
        IWorksheet this[int index] { get; }
    }

    public interface IWorksheet
    {
        string Name { get; set; }

        /// <summary>The cells of the sheet; Range[row, column] is one cell, both counted from 1.</summary>
        IRange Range { get; }
    }

    public interface IRange
    {
        IRange this[int row, int column] { get; }

        string Text { get; set; }

        /// <summary>Widens the range's column to fit its contents.</summary>
        void AutofitColumns();
    }
}
