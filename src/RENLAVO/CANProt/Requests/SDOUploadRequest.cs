using System.Text;
using System.Xml;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;

using RENLAVO.ProtMgr.Communication;
using Tools.Xml;

namespace RENLAVO.CANProt.Requests
{
	/// <summary>
	/// request to read the device.
	/// </summary>
	internal class SDOUploadRequest : SimpleRequestForPhysical
	{
		#region Constants
		/// <summary>
		/// sdoUploadRequest identifier.
		/// </summary>
		private const string REQUEST_ID = "CAN_SDO_UPLOAD";
		#endregion // Constants

		#region Initialization
		/// <summary>
		/// initializes a new instance of the sdo upload request
		/// </summary>
		/// <param name="kernel">the kernel</param>
		/// <param name="owner">the parent communication protocol</param>
		public SDOUploadRequest(IKernel kernel, Protocol owner)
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
		/// arguments[4] : the timeout</param>
		/// <returns>string  : request, in ps3 format)</returns>
		public override string EncodeInPS3Format(object[] arguments)
		{
			StringBuilder stringBuilder = new StringBuilder();
			XmlWriter xmlRequest = Writing.CreateXmlWriter(true, true, stringBuilder);
			Writing.StartBuffer(xmlRequest, "CANSDOUploadRequest", null);

			string communicationReference = Utilities.ConvertIntoString(arguments[0]);
			xmlRequest.WriteAttributeString("communicationReference", communicationReference);

			// Same layout as the download request minus node id and payload, so the timeout sits
			// at index 4 here.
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


			int timeOut = Utilities.ConvertIntoInt(arguments[4]);
			xmlRequest.WriteStartAttribute("timeOut");
			xmlRequest.WriteValue(timeOut);
			xmlRequest.WriteEndAttribute();

			Writing.CloseBuffer(xmlRequest);

			return stringBuilder.ToString();
		}

		/// <summary>
		/// Extract the reponse and returns it
		/// </summary>
		/// <param name="response">in ps3 format</param>
		/// <returns>the communication reference, the node id and the data read as a string bytes hex</returns>
		public override object[] DecodePS3Format(string response)
		{
			if (response == null || response.Length == 0)
			{
				return null;
			} 
			XmlReader requestXmlReader = Reading.CreateXmlReader(response, true, true, true);

			requestXmlReader.ReadToFollowing("CANSDOUploadResponse");

			//Extracting connection reference value
			string communicationReference = requestXmlReader.GetAttribute("communicationReference");

			// Payload lives on a child element; if it is absent, nodeId and byteArray come back
			// null.
			requestXmlReader.ReadToFollowing("fdtCommunicationData");

			string nodeId = requestXmlReader.GetAttribute("nodeId");

			string byteAsString = requestXmlReader.GetAttribute("byteArray");


			requestXmlReader.Close();

			// Result order is reference, node id, hex payload; SendAndReceiveModBus reads the
			// payload at index 2.
			return new object[] { communicationReference, nodeId, byteAsString };
		}
		#endregion // Request members
	}
}
