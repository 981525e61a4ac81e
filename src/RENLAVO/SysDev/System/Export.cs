/*
 * Runs the "Export" request, which arrives as an XML string, and answers with XML.
 * DecodeParameters reads the formatId attribute of the root element. ExecuteService forwards
 * "Loader" to the owner's "ExportLoaderData" synchronous service. EncodeResult wraps the resulting
 * flag and payload in an ExportRet element.
 */
using System.Text;
using System.Xml;

using RENLAVO.SysDev.Architecture;
using Tools.Xml;

using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Architecture;

using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace RENLAVO.SysDev.System
{
	// --------------
	// owner class : SystemDevice
	// --------------

	[DefaultService(true)]
	internal class Export : InputService
	{
        private readonly SystemDeviceBrick systemDevice;

		public Export(
			SystemDeviceBrick serviceOwner)
			: base(
			"Export",
			serviceOwner)
		{
			this.systemDevice = serviceOwner;
        }

		protected override object[] DecodeParameters(
			object[] parameters)
		{
			object[] results;
			// Anything other than exactly one parameter decodes to null.
			if (parameters.Length == 1)
			{
                results = new object[1];

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml((string)parameters[0]);

                // A root without formatId makes the indexer return null, and reading Value then
                // throws NullReferenceException.
                string formatId = xmlDoc.DocumentElement.Attributes["formatId"].Value;

                results[0] = formatId;
			}
			else
			{
				results = null;
			}
			return results;
		}

		protected override object[] ExecuteService(
			object[] parameters)
		{
			object[] results = null;

            string formatId = parameters[0].ToString();

            // Only "Loader" is handled; any other format answers with a failed, empty result.
            switch (formatId)
            {
                case "Loader":
                    {
                        // The owner's answer is used as is; EncodeResult needs at least two
                        // elements in it.
                        results = systemDevice.ExecuteSynchronousDeviceService("ExportLoaderData");
                        break;
                    }
                default:
                    {
                        results = new object[] { false, string.Empty };
                        break;
                    }
            }

			return results;
		}

		protected override object[] EncodeResult(
			object[] parameters)
		{
			object[] result = new object[1];
            // bool.ToString yields "True"/"False"; for example, the default branch writes
            // success="False" and an empty body.
            string success = parameters[0].ToString();
			string preferenceBuffer = parameters[1].ToString();

			StringBuilder bufferReturn = new StringBuilder();
			XmlWriter w_Stream = Writing.CreateXmlWriter(true, string.Empty, false, bufferReturn);
			
			Writing.StartBuffer(w_Stream, "ExportRet", null);

            w_Stream.WriteAttributeString("success", success);

            // The second element is inserted unescaped, so it must be a well-formed XML fragment
            // or empty.
            w_Stream.WriteRaw(preferenceBuffer);

			Writing.CloseBuffer(w_Stream);

			result[0] = bufferReturn.ToString();

			return result;
		}
	}
}
