using System.Xml;
using System.Text;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;

using RENLAVO.ProtMgr.Communication;
using Tools.Xml;

namespace RENLAVO.CANProt.Requests
{
	/// <summary>
	/// Request to disconnect from the device
	/// </summary>
	internal class DisconnectRequest : SimpleRequestForPhysical
	{
		#region Constants
		/// <summary>
		/// disconnectRequest identifier
		/// </summary>
		private const string REQUEST_ID = "CAN_DISCONNECT";
		#endregion // Constants

		#region Fields
		/// <summary>
		/// parent canopen protocol
		/// </summary>
		private readonly CANopenProtocol canOpenProtocol;
		#endregion // Fields

		#region Initialization
		/// <summary>
		/// initializes a new instance of the disconnect request
		/// </summary>
		/// <param name="kernel">the kernel</param>
		/// <param name="owner">the parent communication protocol</param>
		public DisconnectRequest(Protocol owner, IKernel kernel)
            : base(REQUEST_ID, kernel, owner)
		{
			// The cast throws if the owner is not a CANopenProtocol; decoding needs it to drop the
			// reference mapping.
			this.canOpenProtocol = (CANopenProtocol)owner;
		}
		#endregion // Initialization

		#region Request members

		/// <summary>
		/// Builds the request for ps3 and returns it
		/// </summary>
		/// <param name="arguments">arguments of the query:
		/// arguments[0] : the communication reference
		/// arguments[1] : the timeout</param>
		/// <returns>the request coded in ps3 format</returns>
		public override string EncodeInPS3Format(object[] arguments)
		{
			StringBuilder stringBuilder = new StringBuilder();
			XmlWriter xmlRequest = Writing.CreateXmlWriter(true, true, stringBuilder);
			Writing.StartBuffer(xmlRequest, "CANDisconnectRequest", null);

			// Expected order is reference then timeout, so arguments must hold two entries.
			string communicationReference = Utilities.ConvertIntoString(arguments[0]);
			xmlRequest.WriteAttributeString("communicationReference", communicationReference);

			int timeOut = Utilities.ConvertIntoInt(arguments[1]);
			xmlRequest.WriteStartAttribute("timeOut");
			xmlRequest.WriteValue(timeOut);
			xmlRequest.WriteEndAttribute();

			Writing.CloseBuffer(xmlRequest);

			return stringBuilder.ToString();
		}

		/// <summary>
		/// Parses the response and returns the communication reference
		/// </summary>
		/// <param name="response">The raw response</param>
		/// <returns>The response decoded :
		/// result[0] : the communication reference</returns>
		public override object[] DecodePS3Format(string response)
		{
			if (response == null || response.Length == 0)
			{
				return null;
			} 
			XmlReader requestXmlReader = Reading.CreateXmlReader(response, true, true, true);

			requestXmlReader.ReadToFollowing("CANDisconnectResponse");

			//Extracting connection reference value
			string communicationReference = requestXmlReader.GetAttribute("communicationReference");

			requestXmlReader.Close();

			//Remove the node id from the dictionary as no more needed.
			this.canOpenProtocol.RemoveCommunicationReference(communicationReference);

			return new object[] { communicationReference };
		}
		#endregion // Request members
	}
}
