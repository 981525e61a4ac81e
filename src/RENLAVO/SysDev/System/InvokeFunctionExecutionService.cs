/*
 * Turns an InvokeFunctionArgs XML request into a call to the device's function manager.
 * DecodeParameters parses the XML and validates it against the schema file when the data folder is
 * not zipped. It then extracts functionId as an int and operationPhase as an optional string.
 * ExecuteService passes these to RequestFunctionExecution, and EncodeResult returns the resulting
 * status string unchanged.
 */
using System;
using System.Xml;
using System.Globalization;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture;

namespace RENLAVO.SysDev.System
{
	///<summary>
	/// Class InvokeFunctionExecutionService : Service to manage the user action requests
	///</summary>
	[ArchitectureLayer.Architecture.Attributes.DefaultService(true)]
	internal class InvokeFunctionExecutionService : InputService
	{
        #region Constants

        /// <summary>
        /// Relative data path that the kernel turns into an absolute path before the schema is
        /// added.
        /// </summary>
        private const string _SERVICE_SCHEMA_FILE = ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\Internal\\App\\InvokeFunctionArgs.xsd";
        /// <summary>
        /// XPath expressions that select attributes on the root InvokeFunctionArgs element.
        /// </summary>
        private const string _InvokeFunctionArgsFunctionIdAttribute = "./InvokeFunctionArgs/@functionId";
        private const string _InvokeFunctionArgsOperationPhaseAttribute = "./InvokeFunctionArgs/@operationPhase";
        private const int _INDEX_OPERATION_PHASE = 2;
        #endregion //Constants

        #region Members
        private SystemDeviceBrick systemDevice;
        #endregion //Members

        ///<summary>
        /// Create a new instance of the class.</summary>
        ///<param name="serviceOwner">Service owner</param>
        public InvokeFunctionExecutionService(SystemDeviceBrick serviceOwner)
			:
			base("InvokeFunctionRequest", serviceOwner)
		{
            this.systemDevice = serviceOwner;
		}


        ///<summary>
        /// Decode the parameters of the service</summary>
        ///<param name="parameters">List of the parameters</param>
        ///<returns>Decoded parameters</returns>
        protected override object[] DecodeParameters(object[] parameters)
		{ 
			XmlDocument doc = new XmlDocument();
			// With a null XmlResolver, LoadXml does not fetch external resources referenced by the
			// message, such as DTDs.
			doc.XmlResolver = null;
			string message = (string)parameters[0];
			doc.LoadXml(message);
            // Validation runs only when systemDevice is set and the data folder is not zipped.
            // Otherwise the attributes are read without validation.
            if ((this.systemDevice != null) && (!this.systemDevice.Kernel.FilesManager.DataFolderZipped))
            {
                doc.Schemas.Add(null, this.systemDevice.Kernel.GetFullAbsoluteDataPath(null, _SERVICE_SCHEMA_FILE));
                // Validation problems are reported to _OnSchemaValidationFailed.
                doc.Validate(new global::System.Xml.Schema.ValidationEventHandler(_OnSchemaValidationFailed));
            }
			object[]buildedParameters;
			XmlAttribute xmlFunctionIdAttribute = doc.SelectSingleNode(_InvokeFunctionArgsFunctionIdAttribute) as XmlAttribute;
			XmlAttribute xmlOperationPhaseAttribute = doc.SelectSingleNode(_InvokeFunctionArgsOperationPhaseAttribute) as XmlAttribute;
			if (xmlFunctionIdAttribute != null)
			{
				// Parsed with the invariant culture, so a non-numeric or out-of-range value throws
				// FormatException or OverflowException. Example: functionId="12"
				// operationPhase="Start" gives {12, "Start"}, and without operationPhase it gives
				// {12, null}.
				int functionId = Convert.ToInt32(xmlFunctionIdAttribute.Value, CultureInfo.InvariantCulture);
				if (xmlOperationPhaseAttribute == null)
				{
					buildedParameters = new object[] { functionId, null };
				}
				else
				{
					buildedParameters = new object[] { functionId, xmlOperationPhaseAttribute.Value};
				}
			}
			else
			{
				// Without a functionId attribute, the decoded parameters are null.
				buildedParameters = null;
			}
			return buildedParameters;
		}


        ///<summary>
        /// Method to execute the service
        ///</summary>
        ///<param name="parameters">Parameters of the execution</param>
        ///<returns>Result of the command</returns>
        protected override object[] ExecuteService(object[] parameters)
		{
            // parameters[0] must be the boxed int produced by DecodeParameters. A missing
            // operation phase is passed on as an empty string.
            int functionIdToExecute = (int)parameters[0];
            string operationPhaseToExecute = String.Empty;
            if (parameters[1] != null)
            {
                operationPhaseToExecute = (string)parameters[1];
            }
            string status = this.systemDevice.functionManager.RequestFunctionExecution(functionIdToExecute, operationPhaseToExecute);

			return new object[]{status};
		}


        ///<summary>
        /// Encode the result of the service</summary>
        ///<param name="parameters">Result of the serice execution</param>
        ///<returns>Encoded result</returns>
        protected override object[] EncodeResult(object[] parameters)
		{
			return parameters;
		}
	}
}
