using System.Xml;
using System.Text;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;

using RENLAVO.ProtMgr.Communication;
using Tools.Xml;

namespace RENLAVO.CANProt.Requests
{
	/// <summary>
	/// request to write the device.
	/// </summary>
	internal class SDODownloadRequest : SimpleRequestForPhysical
	{
		#region Constants
		/// <summary>
		/// sdoDownloadRequest identifiter
		/// </summary>
		private const string REQUEST_ID = "CAN_SDO_DOWNLOAD";
		#endregion // Constants

		#region Initialization
		/// <summary>
		/// initializes a new instance of the sdo download request
		/// </summary>
		/// <param name="kernel">the kernel</param>
		/// <param name="owner">the parent communication protocol</param>
		public SDODownloadRequest(IKernel kernel, Protocol owner)
			: base(REQUEST_ID, kernel, owner)
		{
		} 
		#endregion // Initialization

		#region Request members

		/// <summary>
		/// builds the query of this request and returns it:
		/// </summary>
		/// <param name="arguments">:
		/// arguments[0] : the communication reference
		/// arguments[1] : the index
		/// arguments[2] : the sub index
		/// arguments[3] : the transfer type
		/// arguments[4] : the node id
		/// arguments[5] : the data to send as a string bytes hex
		/// arguments[6] : the timeout</param>
		/// <returns>string  : request, in ps3 format)</returns>
		public override string EncodeInPS3Format(object[] arguments)
		{
			StringBuilder stringBuilder = new StringBuilder();
			XmlWriter xmlRequest = Writing.CreateXmlWriter(true, true, stringBuilder);
			Writing.StartBuffer(xmlRequest, "CANSDODownloadRequest", null);

			// Argument layout is fixed at seven entries; index 4 and 5 feed the nested element,
			// index 6 the timeout.
			string communicationReference = Utilities.ConvertIntoString(arguments[0]);
			xmlRequest.WriteAttributeString("communicationReference", communicationReference);

			// The object index must fit in 16 bits; Convert.ToUInt16 throws OverflowException on
			// larger or negative values.
			ushort index = Utilities.ConvertIntoUShort(arguments[1]);
			xmlRequest.WriteStartAttribute("index");
			xmlRequest.WriteValue((int)index);
			xmlRequest.WriteEndAttribute();

			if (arguments[2] != null)
			{
				byte subIndex = Utilities.ConvertIntoByte(arguments[2]);
				xmlRequest.WriteStartAttribute("subIndex");
				xmlRequest.WriteValue((int)subIndex);
				xmlRequest.WriteEndAttribute();
			}
			if (arguments[3] != null)
			{
				string transferType = Utilities.ConvertIntoString(arguments[3]);
				xmlRequest.WriteAttributeString("transferType", transferType);
			}

			// Attributes must all be written before WriteStartElement below, since XmlWriter
			// cannot add attributes to the outer element once a child is open.
			int timeOut = Utilities.ConvertIntoInt(arguments[6]);
			xmlRequest.WriteStartAttribute("timeOut");
			xmlRequest.WriteValue(timeOut);
			xmlRequest.WriteEndAttribute();

			// Node id and payload go on a child element, not on the request element itself.
			xmlRequest.WriteStartElement("fdtCommunicationData");

			if (arguments[4] != null)
			{
				string nodeId = Utilities.ConvertIntoString(arguments[4]);
				xmlRequest.WriteAttributeString("nodeId", nodeId);
			}

			// The payload is passed through as a hex string without validation; a null argument
			// becomes an empty attribute.
			string byteArray = Utilities.ConvertIntoString(arguments[5]);
			xmlRequest.WriteAttributeString("byteArray", byteArray);

			xmlRequest.WriteEndElement();

			Writing.CloseBuffer(xmlRequest);

			return stringBuilder.ToString();
		}

		/// <summary>
		/// Extract the reponse and returns it
		/// </summary>
		/// <param name="response">the response in ps3 format</param>
		/// <returns>the communication reference</returns>
		public override object[] DecodePS3Format(string response)
		{
			if (response == null || response.Length == 0)
			{
				return null;
			} 
			XmlReader requestXmlReader = Reading.CreateXmlReader(response, true, true, true);

			// Only the reference is read back; a download response carries no data for the caller.
			requestXmlReader.ReadToFollowing("CANSDODownloadResponse");

			//Extracting connection reference value
			string communicationReference = requestXmlReader.GetAttribute("communicationReference");

			requestXmlReader.Close();

			return new object[] { communicationReference };
		}

		#endregion // Request members
	}
}
