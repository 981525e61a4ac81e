/*
 * Template for synchronous services: DoExecute always runs DecodeParameters, then ExecuteService,
 * then EncodeResult. If decoding or execution returns null, EncodeResult is called with {false}
 * instead, so subclasses must accept that array as input. The shared schema-validation callback
 * turns any validation problem into an exception.
 */
using System;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using System.Xml.Schema;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.System
{
	public abstract class InputService : SynchronousService
	{
        private const String _XML_SCHEMA_ERROR = "XML_SCHEMA_ERROR";

        protected DeviceBrick serviceOwner;

        #region CONSTRUCTOR

        /// <summary>
        /// Constructor
        /// </summary>
        protected InputService(String serviceId, DeviceBrick serviceOwner)
			: base(serviceId, serviceOwner)
		{
            this.serviceOwner = serviceOwner;
        }
        #endregion

        #region METHODS

        protected override object[] DoExecute(params object[] arguments)
		{
            object[] decodedLocalParams;
            object[] remoteServiceResult;

            decodedLocalParams = DecodeParameters(arguments);

            if (decodedLocalParams != null)
            {
                remoteServiceResult = ExecuteService(decodedLocalParams);

                if (remoteServiceResult != null)
                {
                    // If encoding the real result gives null, encoding is retried with {false}.
                    // That second result is returned even if it is also null.
                    return (EncodeResult(remoteServiceResult) 
							    ?? EncodeResult(new Object[] { false })
						   );
                }
                else
                {
                    return EncodeResult(new Object[] { false });
                }
            }
            else
            {
                return EncodeResult(new Object[] { false });
            }
		}

        protected static void _OnSchemaValidationFailed(object sender, ValidationEventArgs e)
        {
            // The exception message is the constant followed directly by the text of the
            // validation exception.
            throw new XmlSchemaValidationException(_XML_SCHEMA_ERROR + e.Exception);
        }

        #region VIRTUAL METHODS

        protected abstract object[] DecodeParameters(object[] parameters);

        protected abstract object[] ExecuteService(object[] parameters);

        protected abstract object[] EncodeResult(object[] parameters);
        #endregion

        #endregion 
    }
}
