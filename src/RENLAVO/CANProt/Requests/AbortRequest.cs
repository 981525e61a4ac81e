using System.Text;
using System.Xml;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;

using RENLAVO.ProtMgr.Communication;
using Tools.Xml;

namespace RENLAVO.CANProt.Requests
{
	/// <summary>
	/// request to abort the transaction of the current request.
	/// </summary>
	internal class AbortRequest : SimpleRequestForPhysical
	{
		#region Constants
		/// <summary>
		/// abortRequest identifier
		/// </summary>
		private const string REQUEST_ID = "CAN_ABORT";
		#endregion Constants

		#region Fields
		/// <summary>
		/// parent canopen protocol
		/// </summary>
		private readonly CANopenProtocol canOpenProtocol;
		#endregion Fields

		#region Initialization
		/// <summary>
		/// initializes a new instance of the abort request
		/// </summary>
		/// <param name="kernel">the kernel</param>
		/// <param name="protocolOwner"> The parent communication protocol </param>
		public AbortRequest(IKernel kernel, Protocol protocolOwner)
            : base(REQUEST_ID, kernel, protocolOwner)
		{
			// The cast throws if the owner is not a CANopenProtocol.
			this.canOpenProtocol = (CANopenProtocol)protocolOwner;
		}
		#endregion Initialization

		#region Request members
		/// <summary>
		/// Build and returns the abortpackage
		/// </summary>
		/// <param name="arguments">the arguments: the communication reference</param>
		/// <returns>the package as a string (in ps3 format)</returns>
		public override string EncodeInPS3Format(object[] arguments)
		{
			StringBuilder stringBuilder = new StringBuilder();
			XmlWriter xmlRequest = Writing.CreateXmlWriter(true, true, stringBuilder);
			Writing.StartBuffer(xmlRequest, "CANAbortRequest", null);

			string communicationReference = Utilities.ConvertIntoString(arguments[0]);
			xmlRequest.WriteAttributeString("communicationReference", communicationReference);

			Writing.CloseBuffer(xmlRequest);

			// The mapping is dropped while encoding, before any reply, since DecodePS3Format does
			// nothing for an abort.
			this.canOpenProtocol.RemoveCommunicationReference(communicationReference);

			return stringBuilder.ToString();
		}

		/// <summary>
		/// Returns null
		/// </summary>
		/// <param name="response">the response of the query</param>
		/// <returns>null</returns>
		public override object[] DecodePS3Format(string response)
		{
			// An abort has no response to decode.
			return null;
		}
		#endregion // Request members
	}
}
