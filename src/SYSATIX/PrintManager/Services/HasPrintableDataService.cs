#region Header
// Titre        :	HasPrintableDataService.cs
// Description  :   This service allows know if there are printable datas in the whole hierarchy.
#endregion
#region Using directives
using System;
using System.Collections.Generic;
using System.Globalization;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using SYSATIX.PrintManager.Architecture;
#endregion
namespace SYSATIX.PrintManager.Services
{
    /// <summary>
    /// Implements HasPrintableData service.
    /// </summary>
    [DefaultService(true)]
	internal class HasPrintableDataService : AsynchronousService
    {
        #region Constants
        /// <summary>
        /// Service identifier
        /// </summary>
        public const string _ServiceId = "HasPrintableDataAsynchronousService";
        private const string _ReturnedXmlStringFormat = "<HasPrintableDatasRet hasPrintableDatas=\"{0}\"/>";
        private const string _FunctionNameHasPrintableDataService = "HasPrintableDataService";
        private const string _ParameterNameMyPrintableDataSetManager = "myPrintableDataSetManager";
        private const string _ParameterNameMyServiceOwner = "myServiceOwner";
        private const string _ErrorMsgNullParameter = "{0}-{1} : null is not allowed for parameter : \"{2}\".";
        #endregion
        #region Attributes
        /// <summary>
        /// Manager of the printable data sets.
        /// </summary>
        private readonly PrintableDataSetContextManager printableDataSetContextManager;
        /// <summary>
        /// Catches HasPrintableData flag
        /// </summary>
        bool hasPrintableDatas;
        #endregion
        #region Constructor & Initialization
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="myPrintableDataSetContextManager">Manager of the different sets of printable data.</param>
        /// <param name="myServiceOwner">Service owner.</param>
        public HasPrintableDataService(PrintableDataSetContextManager myPrintableDataSetContextManager, IServiceOwner myServiceOwner) : base(_ServiceId, myServiceOwner)
        {
            // The manager is not checked for null here, so a null argument only fails later, when
            // OnRun reads ActivatedContext.
            printableDataSetContextManager = myPrintableDataSetContextManager;
        }
		#endregion
		#region Methods
        /// <summary>
        /// Called after the service is run : returns the result xml string.
        /// </summary>
        /// <param name="interupted">Was the service interrupted ?</param>
        /// <param name="arguments">Optional arguments.</param>
        /// <returns>Xml string telling whether printable data exists.</returns>
       public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // The flag is formatted with the invariant culture, so the attribute reads "True" or
            // "False" whatever the user's locale is. Only the flag value is collected by OnRun, so
            // an interrupted run reports whatever it had found so far.
            return new object[] { String.Format(CultureInfo.InvariantCulture, _ReturnedXmlStringFormat, 
                                        hasPrintableDatas) };
        }

       /// <summary>
       /// Called before the service is run : resets the flag.
       /// </summary>
       /// <param name="arguments">Optional arguments.</param>
       /// <returns>Always true.</returns>
       public override bool BeforeRun(params object[] arguments)
       {
           //  Reset catcher
           hasPrintableDatas = false;
           // Returning true lets the run proceed. The reset above is needed because the same
           // instance can run many times, and a stale true would otherwise survive a later check.
           return true;
       }

		protected override void OnRun(params object[] arguments)
        {
            //  Get current context
            PrintableDataSetContext currentContext = printableDataSetContextManager.ActivatedContext;
            // With no activated context, the flag keeps the false value set by BeforeRun, and the
            // service reports no printable data.
            if (currentContext != null)
            {
                //  If current context, check top level printable data sets
                IList<PrintableDataSet> printableDataSets = currentContext.RootPrintableDataSetList;
                // Only the root data sets are checked here, so each root's HasPrintableDatas has
                // to cover the data sets beneath it.
                for (int _indexList = 0, _max = printableDataSets.Count;
                    _indexList < _max; ++_indexList)
                {
                    if (printableDataSets[_indexList].HasPrintableDatas == true)
                    {
                        // One printable root is enough for the answer. Stopping early leaves the
                        // other roots unchecked.
                        hasPrintableDatas = true;
                        break;
                    }
                } //  End for each
            }
         }
		#endregion
	}
}
