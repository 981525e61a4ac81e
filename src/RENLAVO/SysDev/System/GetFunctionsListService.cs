/*
 * "GetFunctions" service: takes an XML string, reads its operationPhase attribute and returns the
 * function manager's list for that phase. The InputService pipeline calls DecodeParameters,
 * ExecuteService and EncodeResult in that order. When the attribute is missing, decoding returns
 * null, so the base class skips execution and returns the encoded {false}.
 */
using System;
using System.Xml;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Service GetFunctionsListService. Allows to get functions list
    /// </summary>
    [ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute(true)]
    internal class GetFunctionsListService : InputService
    {
        #region CONST

        private const string _SERVICE_SCHEMA_FILE = @".\data\Schemas\DtmFmk\Interface_DD_TL\DDTechnoInt\Services\Internal\App\GetFunctionsArgs.xsd";

        private const string _XpathOperationPhaseSelect = "./GetFunctionsArgs/@operationPhase";
        #endregion

        #region ATTRIBUTES

        private SystemDeviceBrick systemDevice;

        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// Initializes a new instance of the GetFunctionsListService
        /// </summary>
        /// <param name="serviceOwner">system device brick</param>  
        public GetFunctionsListService(SystemDeviceBrick serviceOwner)
			: base("GetFunctions", serviceOwner)
		{
            systemDevice = serviceOwner;
		}
		#endregion

		#region PROTECTED METHODS

        protected override object[] DecodeParameters(object[] parameters)
        {
            XmlDocument xmlDoc = new XmlDocument(); 
            // With no resolver, the document does not fetch external resources referenced by the
            // input XML.
            xmlDoc.XmlResolver = null;
            string inputXml = (string)parameters[0];

            xmlDoc.LoadXml(inputXml);

            object[] ret = null;

            // Schema validation runs only when the data folder is not zipped. Any validation error
            // reaches _OnSchemaValidationFailed, which throws, so no result is produced.
            if (this.systemDevice != null && !this.systemDevice.Kernel.FilesManager.DataFolderZipped)
            {
                xmlDoc.Schemas.Add(null, this.kernel.GetFullAbsoluteDataPath(null, _SERVICE_SCHEMA_FILE));
                xmlDoc.Validate(_OnSchemaValidationFailed);
            }

            //Get the attribute operationPhase
            XmlAttribute operationPhaseValue = xmlDoc.SelectSingleNode(_XpathOperationPhaseSelect) as XmlAttribute;
            // Without the attribute, ret stays null and the base class reports failure.
            if (operationPhaseValue != null)
            {
                ret = new object[] { operationPhaseValue.Value };
            }

            return ret;
        }

		protected override object[] ExecuteService(object[] parameters)
		{
            // parameters[0] is the operationPhase string produced by DecodeParameters.
            string functionsList = systemDevice.functionManager.GetFunctionsList((String)parameters[0]);



            return new object[] { functionsList };
        }



		/// <summary>
		/// Passes the array through, so callers get either {functionsList} or the base class's
		/// {false}.
		/// </summary>
		protected override object[] EncodeResult(object[] parameters)
		{
			return parameters;
		}
 
 		#endregion
    }
}
