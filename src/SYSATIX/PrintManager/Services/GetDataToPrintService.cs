#region Header
// Titre        :	GetDataToPrintService.cs
// Description  :   This service allows to get a printable xml string corresponding to data.
#endregion
#region Using directives

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using SYSATIX.PrintManager.Architecture;
#endregion
namespace SYSATIX.PrintManager.Services
{
    /// <summary>
    /// Implements GetDataToPrint service.
    /// </summary>
    [DefaultService(true)]
	internal class GetDataToPrintService : SynchronousService
    {
        #region Constants
        /// <summary>
        /// Function name
        /// </summary>
        protected const string _FunctionNameGetDataToPrintService = "GetDataToPrintService";
        /// <summary>
        /// PrintableDataSetManager parameter
        /// </summary>
        protected const string _ParameterNameMyPrintableDataSetManager = "myPrintableDataSetManager";
        /// <summary>
        /// ServiceOwner parameter
        /// </summary>
        protected const string _ParameterNameMyServiceOwner = "myServiceOwner";
        /// <summary>
        /// Message string for null parameter
        /// </summary>
        protected const string _ErrorMsgNullParameter = "{0}-{1} : null is not allowed for parameter : \"{2}\".";
        #endregion
        #region Attributes
        /// <summary>
        /// Manager of the printable data sets.
        /// </summary>
        protected readonly PrintableDataSetContextManager printableDataSetContextManager;
        #endregion
        #region Constructor & Initialization
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="myPrintableDataSetContextManager">Manager of the different sets of printable data.</param>
        /// <param name="myServiceOwner">Service owner.</param>
        public GetDataToPrintService(PrintableDataSetContextManager myPrintableDataSetContextManager, IServiceOwner myServiceOwner)
            : base("GetDocumentation", myServiceOwner)
        {
            // The manager is not checked for null, so a null argument only fails when DoExecute
            // runs.
            printableDataSetContextManager = myPrintableDataSetContextManager;
        }
        #endregion

        #region ArchitectureLayer.Services.SynchronousService Members
        /// <summary>
        /// Run job at once.
        /// </summary>
        /// <param name="arguments">Optional arguments.</param>
        /// <returns>Optional returned arguments.</returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            // The single returned element is the manager's GetDataToPrint result, passed through
            // unchanged. This service is registered under the identifier "GetDocumentation", given
            // to the base constructor, so callers must use that identifier to reach it.
            return new object[] { printableDataSetContextManager.GetDataToPrint() };
        }
        #endregion
    }
}
