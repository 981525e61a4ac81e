/*
 * Holds string constants for CAN request and response XML messages: schema file paths, root
 * element names, attribute names and element names. Each schema path constant has a root element
 * constant with the same suffix, covering abort, connect, disconnect, SDO download and SDO upload
 * messages.
 */
namespace RENLAVO.CANProt
{
	using RENLAVO.CANProt;

	/// <summary>
	/// All members are const, so their values are compiled into each caller, and changing one means
	/// rebuilding those callers.
	/// </summary>
	internal class XmlConstant
	{
		#region constants XSD

		//XSD
		public const string _SCHEMA_PATH_TK_CAN_ABORT_REQUEST = @".\data\Schemas\DtmFmk\Interface_DD_TL\MireNo\Services\External\Comm\5acf9421-8950-4d76-845d-0dba019a4944\CANAbort.xsd";
		/// <summary>
		/// Like the path above, this starts with .\ and so resolves against the process's current
		/// working directory, which need not be the executable's folder; every schema sits in the
		/// same directory.
		/// </summary>
		public const string _SCHEMA_PATH_TK_CAN_CONNECT_REQUEST = @".\data\Schemas\DtmFmk\Interface_DD_TL\MireNo\Services\External\Comm\5acf9421-8950-4d76-845d-0dba019a4944\CANConnectRequest.xsd";
		public const string _SCHEMA_PATH_TK_CAN_CONNECT_RESPONSE = @".\data\Schemas\DtmFmk\Interface_DD_TL\MireNo\Services\External\Comm\5acf9421-8950-4d76-845d-0dba019a4944\CANConnectResponse.xsd";
		public const string _SCHEMA_PATH_TK_CAN_DISCONNECT_REQUEST = @".\data\Schemas\DtmFmk\Interface_DD_TL\MireNo\Services\External\Comm\5acf9421-8950-4d76-845d-0dba019a4944\CANDisconnectRequest.xsd";
		public const string _SCHEMA_PATH_TK_CAN_DISCONNECT_RESPONSE = @".\data\Schemas\DtmFmk\Interface_DD_TL\MireNo\Services\External\Comm\5acf9421-8950-4d76-845d-0dba019a4944\CANDisconnectResponse.xsd";
		public const string _SCHEMA_PATH_TK_CAN_SDO_DOWNLOAD_REQUEST = @".\data\Schemas\DtmFmk\Interface_DD_TL\MireNo\Services\External\Comm\5acf9421-8950-4d76-845d-0dba019a4944\CANSDODownloadRequest.xsd";
		public const string _SCHEMA_PATH_TK_CAN_SDO_DOWNLOAD_RESPONSE = @".\data\Schemas\DtmFmk\Interface_DD_TL\MireNo\Services\External\Comm\5acf9421-8950-4d76-845d-0dba019a4944\CANSDODownloadResponse.xsd";
		public const string _SCHEMA_PATH_TK_CAN_SDO_UPLOAD_REQUEST = @".\data\Schemas\DtmFmk\Interface_DD_TL\MireNo\Services\External\Comm\5acf9421-8950-4d76-845d-0dba019a4944\CANSDOUploadRequest.xsd";
		public const string _SCHEMA_PATH_TK_CAN_SDO_UPLOAD_RESPONSE = @".\data\Schemas\DtmFmk\Interface_DD_TL\MireNo\Services\External\Comm\5acf9421-8950-4d76-845d-0dba019a4944\CANSDOUploadResponse.xsd";

		//ROOT ELEMENT
		public const string _ROOT_XML_CAN_ABORT_REQUEST = "CANAbortRequest";
		/// <summary>
		/// Each root name equals its schema file name without .xsd, except abort, whose schema is
		/// CANAbort.xsd while its root is CANAbortRequest.
		/// </summary>
		public const string _ROOT_XML_CAN_CONNECT_REQUEST = "CANConnectRequest";
		public const string _ROOT_XML_CAN_CONNECT_RESPONSE = "CANConnectResponse";
		public const string _ROOT_XML_CAN_DISCONNECT_REQUEST = "CANDisconnectRequest";
		public const string _ROOT_XML_CAN_DISCONNECT_RESPONSE = "CANDisconnectResponse";
		public const string _ROOT_XML_CAN_SDO_DOWNLOAD_REQUEST = "CANSDODownloadRequest";
		public const string _ROOT_XML_CAN_SDO_DOWNLOAD_RESPONSE = "CANSDODownloadResponse";
		public const string _ROOT_XML_CAN_SDO_UPLOAD_REQUEST = "CANSDOUploadRequest";
		public const string _ROOT_XML_CAN_SDO_UPLOAD_RESPONSE = "CANSDOUploadResponse";

		//XML ATTRIBUTE

		public const string _ATTRIBUTE_XML_COMMUNICATION_REFERENCE = "communicationReference";
		public const string _ATTRIBUTE_XML_NODE_ID = "nodeID";
		public const string _ATTRIBUTE_XML_SDO_TRANSMIT_ID = "sdoTransmitId";
		/// <summary>
		/// The string is sdoReceiveId, so lookups must use this exact spelling rather than the
		/// constant's RECEIVED wording.
		/// </summary>
		public const string _ATTRIBUTE_XML_SDO_RECEIVED_ID = "sdoReceiveId";
		public const string _ATTRIBUTE_XML_EMCY_CAN_ID = "emcyCANId";
		public const string _ATTRIBUTE_XML_TIMEOUT = "timeOut";
		public const string _ATTRIBUTE_XML_INDEX = "index";
		public const string _ATTRIBUTE_XML_SUBINDEX = "subIndex";
		public const string _ATTRIBUTE_XML_TRANSFER_TYPE = "transferType";

		//XML ELEMENT
		public const string _NODE_XML_FDT_COMMUNICATION_DATA = "fdtCommunicationData";
		/// <summary>
		/// XML names are case-sensitive, so nodeId here and nodeID in _ATTRIBUTE_XML_NODE_ID are
		/// different attribute names.
		/// </summary>
		public const string _ATTRIBUTE_XML_FDT_NODE_ID = "nodeId";
		public const string _ATTRIBUTE_XML_FDT_BYTE_ARRAY = "byteArray";

		#endregion 
	}
}
