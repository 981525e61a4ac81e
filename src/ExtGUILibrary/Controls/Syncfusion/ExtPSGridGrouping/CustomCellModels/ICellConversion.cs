/*
 * Contract through which a cell reads an edition attribute in edit and display forms, lists its
 * possible values, steps it up or down from an old value, checks a value's range and writes a new
 * value, and reads a display attribute's display form.
 */
using System.Collections.Specialized;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels
{
    public interface ICellConversion
    {
        StringCollection GetPossibleValuesOfEditionAttribute();
        string GetEditModeValueOfEditionAttribute();
        string GetDisplayModeValueOfEditionAttribute();
        string GetDisplayModeValueOfDisplayAttribute();
        string GetEditModeIncrementedValueOfEditionAttribute(string oldValue);
        string GetEditModeDecrementedValueOfEditionAttribute(string oldValue);
        bool IsValueInRangeOfEditionAttribute(string value);
        bool WriteEditModeValueOfEditionAttribute(string newValue);
    }
}
