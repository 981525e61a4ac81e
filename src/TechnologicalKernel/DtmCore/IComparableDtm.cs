using System.Runtime.InteropServices;

namespace TechnologicalKernel.DtmCore
{
    /// <summary>
    ///   DTM whose data can be compared.
    /// </summary>
    [ComVisible(true)]
    public interface IComparableDtm
    {
        /// <summary>
        /// Data from GetDataToCompare is meant to be passed to CompareData.
        /// </summary>
        string GetDataToCompare();

        bool CompareData(string dataToCompare);
    }
}
