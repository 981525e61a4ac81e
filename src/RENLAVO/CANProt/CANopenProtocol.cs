using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;

using RENLAVO.ProtMgr.Communication;
using RENLAVO.ProtMgr.Architecture;

using Tools.Xml;

namespace RENLAVO.CANProt
{
	/// <summary>
	/// class handling the canopen communication
	/// </summary>
	public class CANopenProtocol : PhysicalProtocol
	{
		#region Constants
		/// <summary>
		/// community id of the canopen protocol.
		/// </summary>
		private const string CANOPEN_ID = "5acf9421-8950-4d76-845d-0dba019a4944";
		/// <summary>
		/// Community id of the ModBus protocol when embeded in canopen
		/// </summary>
		private const string MODBUS_SL_ID = "59629a40-285f-11db-a98b-0800200c9a66";
		#endregion // Constants

		#region Fields
		/// <summary>
		/// Default connection timeout.
		/// </summary>
		private int defaultTimeOut;

		/// <summary>
		/// Default connection reference.
		/// </summary>
		private string defaultCommunicationReference;

		/// <summary>
		/// Default node id of the connection.
		/// </summary>
		private byte defaultNodeID;

		/// <summary>
		/// dictionary id -> nodeID
		/// </summary>
		private Dictionary<string, byte> communicationReferenceNodeID;

		/// <summary>
		/// Lock object for the new action.
		/// </summary>
		private object newActionLocker = new object();

		/// <summary>
		/// indicates how many elements are added by the frame encapsulation.
		/// </summary>
		private byte numberOfElementAdded = 1;
		#endregion // Fields

		#region Initialization
		/// <summary>
		/// Constructor of the CanOpen communication manager.
		/// </summary>
		/// <param name="kernel">the kernel</param>
		/// <param name="protocolManager">the protocol manager brick</param>
		public CANopenProtocol(IKernel kernel, ProtocolsManagerBrick protocolManager)
			: base(CANOPEN_ID, kernel, protocolManager)
		{
			// No default connection exists until ConnectDefault succeeds; DisconnectDefault treats
			// null or empty as already closed.
			this.defaultCommunicationReference = null;
			this.defaultTimeOut = 30000;
			this.defaultNodeID = 1;
			this.communicationReferenceNodeID = new Dictionary<string, byte>();

			// ModBus frames tunnelled through CANopen use these three delegates to wrap, unwrap
			// and exchange frames.
			RegisterProtocolEncapsulation(
				MODBUS_SL_ID,
				new SendAndReceiveDelegate(SendAndReceiveModBus),
				new DecapsulateFrameDelegate(DecapsulateFrameModBus),
				new EncapsulateFrameDelegate(EncapsulateFrameModBus));

			Request connectRequest = new Requests.ConnectRequest(kernel, this);
			Request disconnectRequest = new Requests.DisconnectRequest(this, kernel);
			Request abortRequest = new Requests.AbortRequest(kernel, this);

			Request sdoDownloadRequest = new Requests.SDODownloadRequest(kernel, this);
			Request sdoUploadRequest = new Requests.SDOUploadRequest(kernel, this);

			RegisterConnectRequest(connectRequest);
			RegisterDisconnectRequest(disconnectRequest);
			RegisterAbortRequest(abortRequest);
			RegisterRequest(sdoDownloadRequest);
			RegisterRequest(sdoUploadRequest);
 
			// Runs last so values from the file override the defaults set above; a missing file
			// makes construction fail.
			ReadDefaultConnectionInfo();
		}
		#endregion // Initialization

		#region Methods

		#region CommunicationReference management
		/// <summary>
		/// adds a new communication reference associated to a nodeId
		/// </summary>
		/// <param name="communicationReference">the communication reference</param>
		/// <param name="nodeID">the node id</param>
		public void AddCommunicationReference(string communicationReference, byte nodeID)
		{
			// Throws on a duplicate reference; each live connection must have a distinct
			// reference.
			this.communicationReferenceNodeID.Add(communicationReference, nodeID);
		}

		/// <summary>
		/// removes a communication reference
		/// </summary>
		/// <param name="communicationReference">the communication reference</param>
		public void RemoveCommunicationReference(string communicationReference)
		{
			this.communicationReferenceNodeID.Remove(communicationReference);
		}

		/// <summary>
		/// Returns the corresponding node id.
		/// </summary>
		/// <param name="communicationReference">the communication reference</param>
		/// <returns>the corresponding node id</returns>
		public byte GetNodeID(string communicationReference)
		{
			// Throws KeyNotFoundException for a reference that was never connected or was already
			// removed.
			return this.communicationReferenceNodeID[communicationReference];
		}

		#endregion // CommunicationReference management

		#region ConnectionManagement

		#region DefaultConnection

		/// <summary>
		/// Connects using the default connection. 
		/// </summary>
		/// <returns>True if succeed</returns>
		protected override bool ConnectDefault()
		{
			bool result = false;

			// Null SDO and EMCY ids let the connect request omit those attributes and use
			// defaults.
			object[] connectionResult = Connect(this.defaultNodeID, null, null, null, this.defaultTimeOut);
			if (connectionResult != null && connectionResult[0] is string)
			{
				this.defaultCommunicationReference = (String)connectionResult[0];

				if (!string.IsNullOrEmpty(this.defaultCommunicationReference))
				{
					result = true;
				}
			}

			return result;
		}

		/// <summary>
		/// Close the default connection.
		/// </summary>
		/// <returns>Returns true if success</returns>
		protected override bool DisconnectDefault()
		{
			bool result = false;
			if (this.defaultCommunicationReference != null && this.defaultCommunicationReference != string.Empty)
			{
				object[] disconnectionResult = Disconnect(this.defaultCommunicationReference, this.defaultTimeOut);
				if (disconnectionResult != null && disconnectionResult[0] is string)
				{
					// The reference is replaced by the one echoed back, so success means the
					// response carried a non-empty reference.
					this.defaultCommunicationReference = (String)disconnectionResult[0];
				}

				if (!string.IsNullOrEmpty(this.defaultCommunicationReference))
				{
					result = true;
				}
			}
			else
			{
				result = true;
			}

			return result;

		}


		/// <summary>
		/// Standard disconnect from a device: parameters are casted and then
		///  the frame is sent
		/// </summary>
		/// <param name="arguments">the communcation reference</param>
		/// <returns>see return code of the function</returns>
		public override object[] Disconnect(params object[] arguments)
		{
			bool isDefaultConnection = false;
			// A leading bool true selects the shutdown path; any other first argument is a normal
			// per-reference disconnect.
			if (arguments.Length > 0 && (arguments[0] is bool))
			{
				isDefaultConnection = (bool)arguments[0];
			}

			if (isDefaultConnection)
			{
				// Shutdown uses 10000 ms unless an int timeout follows the flag, not the
				// configured default timeout.
				int timeOut = 10000;
				if (arguments.Length > 1 && (arguments[1] is int))
				{
					timeOut = (int)arguments[1];
				}

				CloseDefaultConnection();

				//Closing all connections
				Dictionary<string, byte> activeCommunications = new Dictionary<string, byte>(this.communicationReferenceNodeID);

				foreach (string currentCommunicationReference in activeCommunications.Keys)
				{
					base.Disconnect(currentCommunicationReference, timeOut);
				}

				// Set to empty rather than null; both mean no default connection for
				// DisconnectDefault.
				this.defaultCommunicationReference = "";
				return new object[] { true };
			}
			else
			{
				return base.Disconnect(arguments);
			}
		}

		/// <summary>
		/// Close the default connection.
		/// </summary>
		protected override void AbortDefault()
		{
			// Abort removes the mapping during encoding, then the default reference is forgotten
			// regardless of outcome.
			Abort(this.defaultCommunicationReference);
			this.defaultCommunicationReference = null;
		}

		#endregion //DefautConnection

		#region Import connection parameters
		/// <summary>
		/// Return an object of a type depending of the protocol with the connection info
		/// </summary>
		/// <param name="arguments">:
		/// arguments[X] : node ID</param>
		/// <returns>
		/// object[X] : a connection param object containg the node id</returns>
		protected override ConnectionParams CreateConnectionParams(params object[] arguments)
		{
			// Only the first argument is used and must fit in a byte.
			byte nodeId = Utilities.ConvertIntoByte(arguments[0]);
			return new CANConnectionParams(nodeId);
		}

		#endregion // Import connection parameters

		#region Connection notification
		/// <summary>
		/// Extract the connection id from the disconnect parameters
		/// </summary>
		/// <param name="arguments">all parameters between communictation and connection are passed without modification</param>
		/// <returns>the connection id</returns>
		protected override string GetConnectionIdFromDisconnect(params object[] arguments)
		{
			return Utilities.ConvertIntoString(arguments[0]);
		}

		/// <summary>
		/// Extract the connection id from the abort parameters
		/// </summary>
		/// <param name="arguments">all parameters between communictation and connection are passed without modification</param>
		/// <returns>the connection id</returns>
		protected override string GetConnectionIdFromAbort(params object[] arguments)
		{
			return Utilities.ConvertIntoString(arguments[0]);
		}

		#endregion // Connection notification
		#endregion // ConnectionManagement

		#region Default Connection Info
		/// <summary>
		/// Set the default connection info from the reader
		/// </summary>
		/// <param name="inputReader">The reader with the info</param>
		public override void SetUserConnectionInfo(XmlReader inputReader)
		{
			bool valueWasUpdated = false;
			if (inputReader.Name != "CANConnectionInfo")
			{
				inputReader.ReadToFollowing("CANConnectionInfo");
			}

			string connectionNodeID = inputReader.GetAttribute("nodeId");
			// A missing nodeId attribute yields null here, and Convert.ToByte(null, 10) returns 0,
			// so the node id is reset to 0 rather than left alone.
			byte nodeId = Convert.ToByte(connectionNodeID, 10);
			if (this.defaultNodeID != nodeId)
			{
				this.defaultNodeID = Convert.ToByte(connectionNodeID, 10);
				valueWasUpdated = true;
			}

			string timeOut = inputReader.GetAttribute("timeOut");
			// Timeout changes do not raise OnParameterChanged; only a node id change does.
			if (timeOut != null)
			{
				this.defaultTimeOut = Convert.ToInt32(timeOut, 10);
			}

			if (valueWasUpdated)
			{
				kernel.ServicesManager.NotifyEvent("OnParameterChanged", "<OnParameterChanged/>");
			}
		}

		/// <summary>
		/// gets default connection info
		/// </summary>
		private void ReadDefaultConnectionInfo()
		{
			string defaultConnectionInfoFileName = protocolsManager.LoadProtocolsFolder +
				 "/CANopenConnectionInfoFile.xml";

			XmlReader xmlReader = Reading.CreateXmlReaderFromFile(defaultConnectionInfoFileName, true, true);
			SetDefaultConnectionInfo(xmlReader);
			xmlReader.Close();
		}

		/// <summary>
		/// Set the default connection info from the reader
		/// </summary>
		/// <param name="inputReader">The reader with the info</param>
		private void SetDefaultConnectionInfo(XmlReader inputReader)
		{
			// When the reader is already on CANConnectionInfo nothing is read, so defaults stay
			// unchanged in that case.
			if (inputReader.Name != "CANConnectionInfo")
			{
				Reading.ReadToMandatoryElement(inputReader, "CANConnectionInfo");
				string connectionNodeId = inputReader.GetAttribute("nodeId");
				if (!string.IsNullOrEmpty(connectionNodeId))
				{
					// Byte.Parse throws FormatException or OverflowException for values outside 0
					// to 255.
					this.defaultNodeID = Byte.Parse(connectionNodeId);
				}

				string connectionTimeOut = inputReader.GetAttribute("timeOut");
				if (!string.IsNullOrEmpty(connectionTimeOut))
				{
					this.defaultTimeOut = Convert.ToInt32(connectionTimeOut, 10);
				}
			}
		}

		/// <summary>
		/// Gets a post processed object containing the connection info
		/// </summary>
		/// <returns>a xml string containing a processable post processed object</returns>
		public override string GetUserConnectionInfoAsXml()
		{
			StringBuilder stringBuilder = new StringBuilder();
			XmlWriter xmlWriter = Writing.CreateXmlWriter(true, true, stringBuilder);
			Writing.StartBuffer(xmlWriter, "CANConnectionInfo", null);

			// Only the node id is exported; the timeout is not part of the user connection info.
			xmlWriter.WriteAttributeString("nodeId", this.defaultNodeID.ToString());

			Writing.CloseBuffer(xmlWriter);
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Converts a post processed object into an object[]
		/// </summary>
		/// <returns>An object[] containing the connection info</returns>
		public override object[] GetUserConnectionInfoAsObjects()
		{
			return new object[] { this.defaultNodeID };
		}
		#endregion // Default Connection Info

		#region File encapsulation

		/// <summary>
		/// Encapsule the frame to be sent through the canopen.
		/// </summary>
		/// <param name="encapsulatedFrame">The frame to send.</param>
		/// <returns>The communication result.</returns>
		protected byte[] SendAndReceiveModBus(byte[] encapsulatedFrame)
		{
			byte[] result = null;
			// Serialises tunnelled exchanges; a download and its polling uploads must not
			// interleave with another frame.
			lock (this.newActionLocker)
			{
				Requests.SDOUploadRequest uploadReq = new Requests.SDOUploadRequest(kernel, this);
				Requests.SDODownloadRequest downloadReq = new Requests.SDODownloadRequest(kernel, this);

				// Fixed object index and sub-index 1 carry the tunnelled frame in both directions.
				ushort sdoTransmitId = 0x5FFD;
				byte subIndex = 1;
				string transferType = "segment";
				string nodeId = null;
				string content = Utilities.ConvertBytesTabToStringHex(encapsulatedFrame);

				object[] arguments = new object[] {
					this.defaultCommunicationReference,
					sdoTransmitId,
					subIndex,
					transferType,
					nodeId,
					content,
					this.defaultTimeOut
				};

				String query = downloadReq.EncodeInPS3Format(arguments);
				String response = null;
				// Send failures are swallowed; the response stays null and the method returns
				// null.
				try
				{
					response = SendComRequestToTK(query);
				}
				catch (Exception)
				{
				}

				// The reference echoed by the download must be non-empty before polling for the
				// reply.
				if (!ResponseIsError(response))
				{
					object[] downloadResult = downloadReq.DecodePS3Format(response);
					if (downloadResult != null && downloadResult[0] != null && (string)downloadResult[0] != "")
					{
						arguments = new object[] {
							this.defaultCommunicationReference,
							sdoTransmitId,
							subIndex,
							transferType,
							this.defaultTimeOut
						};

						query = uploadReq.EncodeInPS3Format(arguments);

						// Polls up to 35 times with a 1 ms sleep between tries; if no payload
						// arrives the result stays null.
						int i = 0;
						try
						{
							do
							{
								response = SendComRequestToTK(query);
								if (response != null && response.Length != 0)
								{
									if (ResponseIsError(response))
									{
										break;
									}
									else
									{
										downloadResult = uploadReq.DecodePS3Format(response);
										string res = downloadResult[2] as string;
										// Requires more than two hex characters, so a reply of one
										// byte or less keeps polling.
										if (res != null && res.Length > 2)
										{
											result = Utilities.ConvertStringHexToBytesTab(
												 (string)downloadResult[2]);
											break;
										}
									}
								}

								System.Threading.Thread.Sleep(1);
								i++;
							}
							while (i < 35);
						}
						catch (Exception)
						{
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Decapsulate the frame to be sent through the canopen.
		/// </summary>
		/// <param name="frameToDecapsulate">The frame to decapsule.</param>
		/// <returns>The frame decapsuled.</returns>
		protected byte[] DecapsulateFrameModBus(byte[] frameToDecapsulate)
		{
			// Strips the header added by the last EncapsulateFrameModBus call; a frame shorter
			// than that header throws OverflowException.
			byte[] result = new byte[frameToDecapsulate.Length - this.numberOfElementAdded];

			for (int index = 0; index < result.Length; index++)
			{
				result[index] = frameToDecapsulate[index + this.numberOfElementAdded];
			}

			return result;
		}

		/// <summary>
		/// Encapsule a frame to be sent through the modbus.
		/// </summary>
		/// <param name="connectionInfo">The connection info.</param>
		/// <param name="frameToEncapsulate">The frame to ecapsule.</param>
		/// <returns>Returns the frame encapsulated.</returns>
		protected byte[] EncapsulateFrameModBus(object[] connectionInfo, byte[] frameToEncapsulate)
		{
			byte[] resultFrame = null;
			// Without connection info the header is one zero byte; with it a zero byte plus the
			// server address, e.g. frame {3,4} with address 7 gives {0,7,3,4}.
			if (connectionInfo == null)
			{
				this.numberOfElementAdded = 1;
				resultFrame = new byte[this.numberOfElementAdded + frameToEncapsulate.Length];
				resultFrame[0] = 0;
				frameToEncapsulate.CopyTo(resultFrame, this.numberOfElementAdded);
			}
			else
			{
				// This header length is shared state that DecapsulateFrameModBus reads, so
				// encapsulate and decapsulate must pair up per frame.
				this.numberOfElementAdded = 2;
				resultFrame = new byte[this.numberOfElementAdded + frameToEncapsulate.Length];
				resultFrame[0] = 0;

				// Unboxing requires connectionInfo[0] to be a boxed byte exactly; an int throws
				// InvalidCastException.
				byte serverAdress = (byte)connectionInfo[0];

				resultFrame[1] = serverAdress;

				frameToEncapsulate.CopyTo(resultFrame, this.numberOfElementAdded);
			}

			return resultFrame;
		}
		#endregion // File encapsulation

		#region Connection restore

		/// <summary>
		/// Indicates if the device is ready to accept communication
		/// </summary>
		/// <returns>true if ready, false if not ready</returns>
		protected override bool CanAcceptRequest()
		{
			// Requests are accepted only while at least one connection reference is recorded.
			return this.communicationReferenceNodeID.Count > 0;
		}

		#endregion //Connection restore

		#region HandleObject
		/// <summary>
		/// Gets the value to save.
		/// </summary>
		public override string GetDataToSave()
		{
			return this.defaultNodeID.ToString();
		}

		/// <summary>
		/// Init the device based on the cached values.
		/// </summary>
		/// <param name="dataToLoad">Indicates the value to load.</param>
		public override void LoadSavedData(string dataToLoad)
		{
			// Throws on text that is not a number in 0 to 255.
			this.defaultNodeID = Byte.Parse(dataToLoad);
		}

		#endregion // HandleObject

		#endregion // Methods
	}
}
