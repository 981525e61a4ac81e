using System;
using System.Text;
using ArchitectureLayer.Services;
using RENLAVO.ProtMgr.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Descriptors.DataTypes;
using System.IO;
using System.Xml;
using ArchitectureLayer.Architecture;
using Tools.Xml;

namespace RENLAVO.DefaultServicesModbus.Common
{
	/// <summary>
	/// Default implementation of a synchronous service.
	/// </summary>
	public abstract class CommonSyncMBService : SynchronousService
	{

		#region private members

		/// <summary>
		/// The MB configuration for transfert.
		/// </summary>
		protected TransferConfig transferConfiguration; 
		
		/// <summary>
		/// Flag that indicate if the configuration was read in the file.
		/// </summary>
		bool configFileRead;
		
		#endregion
		
		#region Constructor

		/// <summary>
		/// Base for synchronous Modbus services that share the transfer configuration and the
		/// register read and write helpers.
		/// </summary>
		protected CommonSyncMBService(string serviceId, IServiceOwner serviceOwner) :
			base(serviceId, serviceOwner)
		{
			configFileRead = false;
		}

		#endregion
		
		#region PrivateMethod

		/// <summary>
		/// Read at most once per instance; when the file is missing the field stays null and
		/// callers fall back to 2-byte blocks, big endian.
		/// </summary>
		protected void ReadTransferConfig(IKernel kernel)
		{
			if(!configFileRead)
			{
				//we retrieve the transfert configuration
				string configFileAbsPath = kernel.GetFullAbsoluteBinPath("./protocols/ModbusProtocol.config");
				if(System.IO.File.Exists(configFileAbsPath))
				{
					System.Xml.XmlReader reader = Tools.Xml.Reading.CreateXmlReaderFromFile(configFileAbsPath, true, true);
					reader.ReadToFollowing("ModbusTransferConfig");
					string blockSizeStr = reader.GetAttribute("blockSize");
					string littleEndianStr = reader.GetAttribute("littleEndian");
					transferConfiguration = new TransferConfig();
					transferConfiguration.blockSize = UInt16.Parse(blockSizeStr);
					transferConfiguration.littleEndian = bool.Parse(littleEndianStr);
					configFileRead = true;
					reader.Close();
				}
			}
		}
	
	    /// <summary>
	    /// Write one attribute of a parameter and takes in account the little or big endian mode and
	    /// the modbus blocks size.
	    /// </summary>
	    /// <param name="protocolManager">The protocol manager port.</param>
	    /// <param name="toWriteInDevice">An attribute that we shall fill in the device.</param>
	    /// <param name="address">The ModBus address on which is located the attribute in the device.</param>
	    /// <param name="connectionId">The id returned by the connect request to the protocol.</param>
		protected bool WriteOneAttribute(IProtocolsManagerPort protocolManager, IAttribute toWriteInDevice, UInt16 address, string connectionId)
		{
			TransferConfig theConfig;
			if(transferConfiguration == null)
			{
				//the value is the default one !
				theConfig = new TransferConfig();
				theConfig.blockSize = 2;
				theConfig.littleEndian = false;
			}
			else
			{
  				theConfig = transferConfiguration;
			}
			return WriteOneAttribute(protocolManager, toWriteInDevice, address, connectionId, theConfig);
		}
		
	    /// <summary>
	    /// Write one attribute of a parameter and takes in account the little or big endian mode and
	    /// the modbus blocks size.
	    /// </summary>
	    /// <param name="protocolManager">The protocol manager port.</param>
	    /// <param name="toWriteInDevice">An attribute that we shall fill in the device.</param>
	    /// <param name="address">The ModBus address on which is located the attribute in the device.</param>
	    /// <param name="connectionId">The id returned by the connect request to the protocol.</param>
	    /// <param name="config">The little or big endian mode and the modbus blocks size.</param>
		private bool WriteOneAttribute(IProtocolsManagerPort protocolManager, IAttribute toWriteInDevice, UInt16 address, string connectionId, TransferConfig config)
		{
			//parameter is 4 bytes long at maximum so it can be stored in an Int32
			//we retrieve and convert the Int32 into 8 
			string hexString = null;
			IDataType type = toWriteInDevice.DataType;
			bool result = true;
      // The value goes through its string form into a long and keeps its low 32 bits, so
      // large UInt32 values keep their bit pattern.
      int valueInDevice = unchecked((int)long.Parse(toWriteInDevice.AsObject().ToString()));
      // 32-bit types give 8 hex digits, two registers; every other type gives 4 digits, one
      // register. Negative 16-bit values keep their low 16 bits, for example -1 gives
      // "FFFF", which is one register write.
      if((type.GetType() == typeof(ParametersManager.Descriptors.DataTypes.UInt32Type)) ||
         (type.GetType() == typeof(ParametersManager.Descriptors.DataTypes.Int32Type)) ||
         type is ParametersManager.Descriptors.DataTypes.RegisterUInt32Type)
      {
        hexString = valueInDevice.ToString("X8");
      }
      else
      {
        hexString = unchecked((UInt16)valueInDevice).ToString("X4");
      }
			
			string toTransfer = null;
			if(config.littleEndian)
			{				
				toTransfer = FromBigToLittleEndian(hexString, config.blockSize);
			}
			else
			{
				toTransfer = hexString;
			}			
			result = Transfer(toTransfer, protocolManager, connectionId, address);
			return (result);
		}

		/// <summary>
		/// Reverses the order of blocks of blockByteSize bytes. With blockSize 2, "12345678"
		/// becomes "56781234". If the length is not a multiple of the block, leading digits are
		/// dropped.
		/// </summary>
		private string FromBigToLittleEndian(string bigHexValue, UInt16 blockByteSize)
		{
			//we retrieve the length in char
			int blockHexLength = Math.Min(blockByteSize * 2, bigHexValue.Length);
			
			StringBuilder result = new StringBuilder( bigHexValue.Length );
			int index = bigHexValue.Length - blockHexLength;
			while (index >= 0)
			{
				result.Append( bigHexValue.Substring(index, blockHexLength) );
				index -= blockHexLength;
			}
			return result.ToString();
		}
		
		private bool Transfer(string toTransfer, IProtocolsManagerPort protocolManager, string connectionId, UInt16 startAddress)
		{
			bool transferOk = true;
			string toTransferValue = null;
			// Each register holds 4 hex digits and is written to the next address; the first
			// failed write stops the loop, and registers already written stay written.
			for(int i = 0; i < toTransfer.Length; i = i+4)
			{
				toTransferValue = toTransfer.Substring(i, 4);
				object [] result = protocolManager.ExecuteCommunicationService("WRITE_PARAMETER", 
				                                             new object[]{connectionId, startAddress, toTransferValue, 30000}); 
				startAddress++;
				if((result == null) || (result.Length != 1))
				{
					transferOk = false;
					break;
				}
			}
			return (transferOk);
		}
		
		/// <summary>
		/// Bytes are inserted in reverse, so the last array byte comes first; one byte is padded to
		/// a full register, so {0x1A} gives "001A".
		/// </summary>
		internal static string ConvertBytesTabToStringHex(byte[] tab)
		{
			StringBuilder result = new StringBuilder(tab.Length*2);
			foreach(byte toTransform in tab)
			{
				result.Insert(0, toTransform.ToString("X2"));
			}
			if(result.Length == 2)
			{
				result.Insert(0, "00");
			}
			return (result.ToString());
		}
	
		public static string ReadAsHexString(IProtocolsManagerPort protocolManager, string connectionId, UInt16 startAdd, UInt16 registersNumber, bool littleEndian, UInt16 atomicBytesLength)
		{
			string result = null;
			
      object [] resultExec = protocolManager.ExecuteCommunicationService("READ_PARAMETER", 
                                                                         new object[]{connectionId,
													  										                                     startAdd,
																		                                                 registersNumber, 
																														                         30000}); 

      // A good reply has two items, the second being the hex string; any other reply gives null.
      if((resultExec != null) && (resultExec.Length == 2))
      {
        string returnValue = (string)resultExec[1];
        //now we can put the value in the parameter
        if(littleEndian)
        {
          //we shall retrieve the number of intance that we have in the received buffer :
          int numberOfInstance = 0;
          // Example: 2 registers with 2-byte blocks give 2 instances of 4 hex digits, put back in
          // reverse block order. A reply longer than registersNumber*2 bytes makes the index go
          // negative.
          numberOfInstance = (registersNumber*2)/atomicBytesLength;
          string [] values = new string[numberOfInstance];
          int startIndex = 0;
		  int paramSize = atomicBytesLength*2;
		  
          for(int i = numberOfInstance-1; startIndex < returnValue.Length; i--)
          {
            values[i] = returnValue.Substring(startIndex, paramSize);
            startIndex += paramSize;
          }            
          result = String.Concat(values);
        }
        else
        { 
          result = returnValue;
        }            
      }
      return result;			
		}	
	
	#endregion

	
	}
}
