using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using CommonTools.IO;


using Tools.Xml;

using TechnologicalKernel.Shared;

namespace TechnologicalKernel.Communication
{
	/// <summary>
	/// The Communication Dtm Data Convertor class.
	/// </summary>
	internal class CommunicationDataConvertor : FdtDtmDataConvertor
	{
		/// <summary>
		/// this is map that stores communication managed protocol convertors
		/// </summary>
		private readonly Dictionary<string, IProtocolConvertor> protocolConvertors;
		/// <summary>
		/// this is the current Protocol convertor
		/// </summary>
		private IProtocolConvertor currentConvertor;
		/// <summary>
		/// This variable store the current comdtm tag
		/// </summary>
		private string currentTag;

		/// <summary>
		/// Initializes a new instance of the <see cref="CommunicationDataConvertor"/> class with communication
		/// </summary>
		/// <param name="filesManager">The files manager.</param>
		/// <param name="systemTag">The system tag.</param>
		public CommunicationDataConvertor(FilesManager filesManager, string systemTag)
			: base(filesManager, systemTag)
		{
			// Maps a managed protocol id to the convertor that handles it; filled only through
			// AddProtocolConvertor, and ids must be unique.
			protocolConvertors = new Dictionary<string, IProtocolConvertor>();
			//fdt
			fdtFormatsToDelegates.Add(CommunicationFormatId.GetSupportedDevicesArgs, ToGetSupportedDevicesArgs);
			fdtFormatsToDelegates.Add(CommunicationFormatId.SetSupportedProtocolsArgs, ToPS3ActiveProtocol);
			fdtFormatsToDelegates.Add(CommunicationFormatId.ReleaseCurrentProtocolArgs, ToCommunicationDtmReleasedArg);
			fdtFormatsToDelegates.Add(CommunicationFormatId.PrepareToReleaseCurrentProtocolArgs, ToPrepareToReleaseComArg);
			fdtFormatsToDelegates.Add(CommunicationFormatId.ConnectResponse, ConvertConnectionResponse);
			fdtFormatsToDelegates.Add(CommunicationFormatId.DisconnectResponse, ConvertDisconnectionResponse);
			fdtFormatsToDelegates.Add(CommunicationFormatId.TransactionResponse, ConvertTransactionResponse);
			fdtFormatsToDelegates.Add(CommunicationFormatId.UploadRequest, ConvertUploadArgs);
			fdtFormatsToDelegates.Add(CommunicationFormatId.DownloadRequest, ConvertDownloadArgs);
			fdtFormatsToDelegates.Add(CommunicationFormatId.OnAbortedConnection, ToOnAbortEventArg);
			//PS3
			ps3FormatsToDelegates.Add(CommunicationFormatId.SupportedDevices, SupportedDevicesToPS3Format);
			ps3FormatsToDelegates.Add(CommunicationFormatId.ConnectRequest, ConvertConnectionRequest);
			ps3FormatsToDelegates.Add(CommunicationFormatId.DisconnectRequest, ConvertDisconnectionRequest);
			ps3FormatsToDelegates.Add(CommunicationFormatId.TransactionRequest, ConvertTransactionRequest);
			ps3FormatsToDelegates.Add(CommunicationFormatId.AbortRequest, ConvertAbortRequest);
			ps3FormatsToDelegates.Add(CommunicationFormatId.CompareOnline, ConvertOnlineCompareRes);
		}

		/// <summary>
		/// Adds the protocol convertor.
		/// </summary>
		/// <param name="convertor">The convertor.</param>
		public void AddProtocolConvertor(IProtocolConvertor convertor)
		{
			// Throws if a convertor for the same managed protocol id has already been added, so
			// each protocol has exactly one convertor.
			protocolConvertors.Add(convertor.GetManagedProtocolId(), convertor);
		}

		/// <summary>
		/// Sets the current protocol.
		/// </summary>
		/// <param name="protocolId">The protocol id.</param>
		public void SetCurrentProtocol(string protocolId)
		{
			// Throws KeyNotFoundException for an id that was never added, and leaves the previous
			// current convertor in place. Every connect, disconnect, transaction and abort
			// conversion below goes through the convertor chosen here, so this call must come
			// first.
			currentConvertor = protocolConvertors[protocolId];
		}


		/// <summary>
		/// to the get supported devices.
		/// </summary>
		/// <param name="inputData">The input data.</param>
		/// <returns></returns>
		/// <exception cref="ArgumentException">if input data is invalid.</exception>
		private string ToGetSupportedDevicesArgs(IList<string> inputData)
		{
			// Only the first element is read; any further elements are ignored, and an empty list
			// is rejected.
			var iter = inputData.GetEnumerator();
			if (!iter.MoveNext())
			{
				throw new ArgumentException("Input must contain only one element.");
			}

			var sb = new StringBuilder();
			XmlWriter xmlWriter = sb.CreateXmlWriter(true);
			xmlWriter.WriteStartElement("GetSupportedDevicesArgs");
			xmlWriter.WriteAttributeString("protocolId", iter.Current);
			xmlWriter.WriteEndElement();

			xmlWriter.Flush();
			xmlWriter.Close();
			return sb.ToString();
		}

		/// <summary>
		/// to the FDT format.
		/// </summary>
		/// <param name="inputData">The input data.</param>
		/// <returns></returns>
		private string SupportedDevicesToPS3Format(IList<string> inputData)
		{
			// Element 0 is the protocol id and element 1 is the kernel device identification; both
			// are required.
			if (inputData.Count != 2)
			{
				throw new ArgumentException("Input data must contain 2 elements.");
			}

			// Checked before the lookup so that an unknown protocol produces an ArgumentException
			// with a clear message instead of KeyNotFoundException.
			if (!protocolConvertors.ContainsKey(inputData[0]))
			{
				throw new ArgumentException("The protocolId given in the first element of input data is not managed.");
			}

			IProtocolConvertor convertor = protocolConvertors[inputData[0]];
			return convertor.FromPS3DeviceIdentificationToFdt(inputData[1]);
		}

		/// <summary>
		///Sets the new tag
		/// </summary>
		/// <param name="newTag">This is the new tag in comdtm</param>
		/// <returns></returns>
		public bool SetNewTag(string newTag)
		{
			// Returns true only when the tag actually changes, which lets the caller skip work
			// when the same tag is set again. A null tag followed by a null tag counts as no
			// change.
			var bRes = false;
			if (currentTag != newTag)
			{
				bRes = true;
			}
			currentTag = newTag;
			return bRes;
		}

		/// <summary>
		/// Appends the needed connection info.
		/// </summary>
		/// <param name="outputWriter">The output writer</param>
		/// <param name="dtmName">This is the dtm name.</param>
		/// <param name="ps3ConnectionInfo">The ps3 connection info.</param>
		public void AppendNeededConnectionInfo(XmlWriter outputWriter, string dtmName, string ps3ConnectionInfo)
		{
			outputWriter.WriteStartElement("DtmDevice");
			// The DTM name serves as the tag only until SetNewTag supplies a value, and the
			// fallback is stored so that later calls keep the same tag.
			if (currentTag == null)
			{
				currentTag = dtmName;
			}

			outputWriter.WriteAttributeString("tag", _NS_FDT_DATATYPES_SCHEMA, currentTag);

			outputWriter.WriteAttributeString("readAccess", _NS_FDT_DATATYPES_SCHEMA, "1");
			outputWriter.WriteAttributeString("writeAccess", _NS_FDT_DATATYPES_SCHEMA, "1");
			// communication references
			XmlReader protocolsList = ps3ConnectionInfo.CreateXmlReader(true, true, true);
			string protocolId = null;
			var writtenChannel = false;

			// Protocols whose id has no registered convertor are skipped in all three passes.
			while (protocolsList.ReadToFollowing("Protocol"))
			{
				protocolId = protocolsList.GetAttribute("id");
				protocolsList.Read();
				// Moves past whitespace and end tags to the first child element of the Protocol.
				// The third pass depends on this, because ReadSubtree is called on that element.
				while (!protocolsList.IsStartElement())
				{
					protocolsList.Read();
				}
				if (protocolConvertors.ContainsKey(protocolId))
				{
					writtenChannel |= protocolConvertors[protocolId].SupportsProcessChannel();
				}
			}
			// The ChannelReferences element is written only when at least one known protocol
			// supports a process channel, so an empty wrapper element is never produced.
			if (writtenChannel)
			{
				outputWriter.WriteStartElement("ChannelReferences", _NS_FDT_DATATYPES_SCHEMA);
				protocolId = null;
				protocolsList = ps3ConnectionInfo.CreateXmlReader(true, true, true);
				while (protocolsList.ReadToFollowing("Protocol"))
				{
					protocolId = protocolsList.GetAttribute("id");
					protocolsList.Read();
					while (!protocolsList.IsStartElement())
					{
						protocolsList.Read();
					}
					if (protocolConvertors.ContainsKey(protocolId))
					{
						protocolConvertors[protocolId].AppendChannelReference(outputWriter);
					}
				}
				outputWriter.WriteEndElement();
			}

			// communication informations
			protocolsList = ps3ConnectionInfo.CreateXmlReader(true, true, true);
			while (protocolsList.ReadToFollowing("Protocol"))
			{
				protocolId = protocolsList.GetAttribute("id");
				protocolsList.Read();
				while (!protocolsList.IsStartElement())
				{
					protocolsList.Read();
				}
				if (protocolConvertors.ContainsKey(protocolId))
				{
					protocolConvertors[protocolId].AppendConnectionInfo(outputWriter, protocolsList.ReadSubtree());
				}
			}
			// Closes the DtmDevice element opened at the top of this method.
			outputWriter.WriteEndElement();
		}

		/// <summary>
		/// Converts the connection request.
		/// </summary>
		/// <param name="arguments">The arguments.</param>
		/// <returns></returns>
		private string ConvertConnectionRequest(IList<string> arguments)
		{
			// Only the first argument is used; an empty list throws. If SetCurrentProtocol has not
			// run yet, currentConvertor is null and the call fails.
			XmlReader input = arguments[0].CreateXmlReader(true, true, true);
			string rc = currentConvertor.ToFdtConnectionRequest(input);
			input.Close();
			return rc;
		}

		/// <summary>
		/// Converts the connection response.
		/// </summary>
		/// <param name="arguments">The arguments.</param>
		/// <returns></returns>
		private string ConvertConnectionResponse(IList<string> arguments)
		{
			XmlReader input = arguments[0].CreateXmlReader(true, true, true);
			string rc = currentConvertor.ToPs3ConnectionResponse(input);
			input.Close();
			return rc;
		}

		/// <summary>
		/// Converts the disconnection request.
		/// </summary>
		/// <param name="arguments">The arguments.</param>
		/// <returns></returns>
		private string ConvertDisconnectionRequest(IList<string> arguments)
		{
			XmlReader input = arguments[0].CreateXmlReader(true, true, true);
			string rc = currentConvertor.ToFdtDisconnectionRequest(input);
			input.Close();
			return rc;
		}

		/// <summary>
		/// Converts the disconnection response.
		/// </summary>
		/// <param name="arguments">The arguments.</param>
		/// <returns></returns>
		private string ConvertDisconnectionResponse(IList<string> arguments)
		{
			XmlReader input = arguments[0].CreateXmlReader(true, true, true);
			string rc = currentConvertor.ToPs3DisconnectionResponse(input);
			input.Close();
			return rc;
		}

		/// <summary>
		/// Converts the transaction request.
		/// </summary>
		/// <param name="arguments">The arguments.</param>
		/// <returns></returns>
		private string ConvertTransactionRequest(IList<string> arguments)
		{
			XmlReader input = arguments[0].CreateXmlReader(true, true, true);
			// Transactions move the reader onto its first node before handing it over, while
			// connect, disconnect and abort pass the reader unread. Each convertor method expects
			// the reader in that particular state.
			input.Read();
			string rc = currentConvertor.ToFdtTransactionRequest(input);
			input.Close();
			return rc;
		}

		/// <summary>
		/// Converts the transaction response.
		/// </summary>
		/// <param name="arguments">The arguments.</param>
		/// <returns></returns>
		private string ConvertTransactionResponse(IList<string> arguments)
		{
			XmlReader input = arguments[0].CreateXmlReader(true, true, true);
			input.Read();
			string rc = currentConvertor.ToPs3TransactionResponse(input);
			input.Close();
			return rc;
		}

		/// <summary>
		/// Converts the abort request.
		/// </summary>
		/// <param name="arguments">The arguments.</param>
		/// <returns></returns>
		private string ConvertAbortRequest(IList<string> arguments)
		{
			XmlReader input = arguments[0].CreateXmlReader(true, true, true);
			string rc = currentConvertor.ToAbortRequest(input);
			input.Close();
			return rc;
		}

		/// <summary>
		///  Converts the online compare request.
		/// </summary>
		/// <param name="arguments">The arguments.</param>
		/// <returns></returns>
		private string ConvertOnlineCompareRes(IList<string> arguments)
		{
			XmlReader input = arguments[0].CreateXmlReader(true, true, true);
			var bld = new StringBuilder();
			// If no OnlineCompareResult element is found, the result is an empty string rather
			// than an FDT document.
			bool checkRead = input.ReadToFollowing("OnlineCompareResult");
			if (checkRead)
			{
				// Steps inside OnlineCompareResult so that input.Name below refers to its first
				// child.
				input.ReadStartElement();
				XmlWriter output = Writing.CreateXmlWriter(true, true, bld);

				Writing.StartBuffer(
					   output,
					   "FDT",
					   "x-schema:DTMOnlineCompareSchema.xml",
					   new KeyValuePair<string, string>(_NS_FDT_PREFIX, _NS_FDT_DATATYPES_SCHEMA));

				// Renames attributes while copying: result becomes statusFlag and errorType
				// becomes communicationError. Any other child element yields an FDT envelope with
				// no content.
				switch (input.Name)
				{
					case "CompareResult":
						output.WriteStartElement("CompareResult");
						Writing.CopyAnAttribute(input, output, "result", "statusFlag");
						output.WriteEndElement();
						break;
					case "CommunicationError":
						output.WriteStartElement("CommunicationError", _NS_FDT_DATATYPES_SCHEMA);
						Writing.CopyAnAttribute(input, output, "errorType", "communicationError");
						output.WriteEndElement();
						break;
					default:
						break;
				}

				Writing.CloseBuffer(output);
			}

			return bld.ToString();
		}

		/// <summary>
		/// it converts the input data into string to set the active protocol
		/// </summary>
		/// <param name="arguments">input data</param>
		/// <returns>the converted input</returns>
		private string ToPS3ActiveProtocol(IList<string> arguments)
		{
			var res = new StringBuilder();
			XmlWriter xmlWriter = res.CreateXmlWriter(true);
			string protocolId = arguments[0];
			xmlWriter.WriteStartElement("SetCurrentProtocolArgs");
			xmlWriter.WriteAttributeString("protocolId", protocolId);
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndDocument();

			xmlWriter.Flush();
			xmlWriter.Close();

			return res.ToString();
		}

		/// <summary>
		/// to the communication dtm released arg.
		/// </summary>
		/// <param name="arguments">The arguments.</param>
		/// <returns></returns>
		private string ToCommunicationDtmReleasedArg(IList<string> arguments)
		{
			// The output is fixed and does not depend on the arguments.
			return "<ReleaseCurrentProtocolArgs />";
		}

		/// <summary>
		/// to the prepare to release com arg.
		/// </summary>
		/// <param name="arguments">The arguments.</param>
		/// <returns></returns>
		private string ToPrepareToReleaseComArg(IList<string> arguments)
		{
			return "<PrepareToReleaseCurrentProtocol />";
		}

		/// <summary>
		/// Converts the upload request.
		/// </summary>
		/// <param name="arguments">The arguments.</param>
		/// <returns></returns>
		private string ConvertUploadArgs(IList<string> arguments)
		{
			string invokeId = "invokeId";
			var temp = new StringBuilder();
			temp.Append("<UploadArgs ");
			temp.Append(invokeId);
			temp.Append("=\"");
			// The argument is inserted without any XML escaping, so an invokeId containing a quote
			// or an ampersand produces malformed XML.
			temp.Append(arguments[0]);
			temp.Append("\"/>");
			return temp.ToString();
		}

		/// <summary>
		/// Converts the download request.
		/// </summary>
		/// <param name="arguments">The arguments.</param>
		/// <returns></returns>
		private string ConvertDownloadArgs(IList<string> arguments)
		{
			string invokeId = "invokeId";
			var temp = new StringBuilder();
			temp.Append("<DownloadArgs ");
			temp.Append(invokeId);
			temp.Append("=\"");
			temp.Append(arguments[0]);
			temp.Append("\"/>");
			return temp.ToString();
		}

		/// <summary>
		/// Froms the PS3 to FDT format.
		/// </summary>
		/// <param name="arguments">The arguments.</param>
		/// <returns></returns>
		private string ToOnAbortEventArg(IList<string> arguments)
		{
			string connectionId = arguments[0];
			StringBuilder outputData = new StringBuilder(100);
			XmlWriter output = Writing.CreateXmlWriter(true, true, outputData);

			Writing.StartBuffer(output, "OnConnectionAbortedArgs", null, new KeyValuePair<string, string>[] { });
			// The attribute is written on the root element that StartBuffer opens, which has no
			// namespace mappings.
			output.WriteAttributeString("connectionId", connectionId);
			Writing.CloseBuffer(output);

			return outputData.ToString();
		}
	}
}
