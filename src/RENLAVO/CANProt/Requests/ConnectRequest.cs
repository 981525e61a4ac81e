using System.Xml;
using System.Text;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;

using RENLAVO.ProtMgr.Communication;
using Tools.Xml;

namespace RENLAVO.CANProt.Requests
{
	/// <summary>
	/// request to connect to the device.
	/// </summary>
	internal class ConnectRequest : SimpleRequestForPhysical
	{
		#region Constants

		/// <summary>
		/// ConnectRequest identifier.
		/// </summary>
		private const string REQUEST_ID = "CAN_CONNECT";

		#endregion // Constants

		#region Fields

		/// <summary>
		/// parent protocol.
		/// </summary>
		private readonly CANopenProtocol canOpenProtocol;

		/// <summary>
		/// current nodeID
		/// </summary>
		private byte currentNodeID;

		#endregion //Fields

		#region Initialization

		/// <summary>
		/// initializes a new instance of the connect request
		/// </summary>
		/// <param name="kernel">the kernel</param>
		/// <param name="owner">The communication protocol to which the request belong</param> 
		public ConnectRequest(IKernel kernel, Protocol owner)
			: base(REQUEST_ID, kernel, owner)
		{
			// The cast throws InvalidCastException if the owner is any other protocol type;
			// DecodePS3Format relies on it to record the node id.
			this.canOpenProtocol = (CANopenProtocol)owner;
		}

		#endregion // Initialization

		#region Request members

		/// <summary>
		/// Build the PS3 query and return it using fdt rules
		/// </summary>
		/// <param name="arguments">arguments for the query
		/// for a connect request, thoses are the node id, the sdotransmitid, the sdoreceiveid, the emcynid and the timeout of the request</param>
		/// <returns>the request coded</returns>
		public override string EncodeInPS3Format(object[] arguments)
		{
			StringBuilder stringBuilder = new StringBuilder();
			XmlWriter xmlRequest = Writing.CreateXmlWriter(true, true, stringBuilder);
			Writing.StartBuffer(xmlRequest, "CANConnectRequest", null);

			// The node id is mandatory and must fit in a byte; Convert.ToByte throws
			// OverflowException above 255 and on null it yields 0.
			byte value = Utilities.ConvertIntoByte(arguments[0]);
			// Kept on the instance so DecodePS3Format can pair it with the returned reference; a
			// second encode before the decode would overwrite it.
			this.currentNodeID = value;
			xmlRequest.WriteStartAttribute("nodeID");
			xmlRequest.WriteValue((int)value);
			xmlRequest.WriteEndAttribute();

			// A null SDO or EMCY id leaves the attribute out entirely rather than writing 0;
			// ConnectDefault passes all three as null.
			if (arguments[1] != null)
			{
				ushort transmitId = Utilities.ConvertIntoUShort(arguments[1]);
				xmlRequest.WriteStartAttribute("sdoTransmitId");
				xmlRequest.WriteValue((int)transmitId);
				xmlRequest.WriteEndAttribute();
			}

			if (arguments[2] != null)
			{
				ushort receiveId = Utilities.ConvertIntoUShort(arguments[2]);
				xmlRequest.WriteStartAttribute("sdoReceiveId");
				xmlRequest.WriteValue((int)receiveId);
				xmlRequest.WriteEndAttribute();
			}

			if (arguments[3] != null)
			{
				ushort emcyCANId = Utilities.ConvertIntoUShort(arguments[3]);
				xmlRequest.WriteStartAttribute("emcyCANId");
				xmlRequest.WriteValue((int)emcyCANId);
				xmlRequest.WriteEndAttribute();
			}

			// The timeout is always written; arguments must hold at least five entries or indexing
			// throws.
			int timeOut = Utilities.ConvertIntoInt(arguments[4]);
			xmlRequest.WriteStartAttribute("timeOut");
			xmlRequest.WriteValue(timeOut);
			xmlRequest.WriteEndAttribute();

			Writing.CloseBuffer(xmlRequest);

			return stringBuilder.ToString();
		}

		/// <summary>
		/// Analyse the message received from PS3
		/// </summary>
		/// <param name="response">The raw response</param>
		/// <returns>an object array containing the communication reference</returns>
		public override object[] DecodePS3Format(string response)
		{
			// An empty or null response yields null, and no reference is recorded for the node.
			if (response == null || response.Length == 0)
			{
				return null;
			} 
			XmlReader requestXmlReader = Reading.CreateXmlReader(response, true, true, true);

			requestXmlReader.ReadToFollowing("CANConnectResponse");

			//Extracting connection reference value
			string communicationReference = requestXmlReader.GetAttribute("communicationReference");

			requestXmlReader.Close();

			//Store the node id to be able to reconnect after a bus off
			this.canOpenProtocol.AddCommunicationReference(communicationReference, this.currentNodeID);

			return new object[] { communicationReference };
		}
		#endregion // Request members
	}
}
