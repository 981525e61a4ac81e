#region Header
// Titre        :	IDataToPrintProvider.cs
// Description  :	Datatype providing data to print source code.
#endregion
#region Using Directives
using System.Collections.Generic;
#endregion
namespace SYSATIX.PrintManager.Services
{
    /// <summary>
    /// Datatype providing data to print source code.
    /// </summary>
    public interface IDataToPrintProvider
    {
        #region Methods
        /// <summary>
        /// Returns a printable xml string corresponding to data ids.
        /// </summary>
        /// <param name="dataIds">Data to print identifiers and keys.</param>
        /// <returns>Printable objects xml string.</returns>
        string GetDataToPrint(IDictionary<string, PrintableData> dataIds);
        /// <summary>
        /// Returns a printable document title corresponding to a data to print id and a title id.
        /// </summary>
        /// <param name="titleId">Title id.</param>
        /// <returns>Printable objects xml string.</returns>
        string GetDataToPrintTitle(string titleId);
        #endregion
    }
}
