namespace RENLAVO.DefaultServicesModbus
{
	using System.Collections.Generic;
	using ArchitectureLayer.Services;
	using RENLAVO.ProtMgr.Architecture;
	using ParametersManager.Valorizations.Attributes;
	using ParametersManager.Valorizations.Parameters;
	using ParametersManager.Architecture;
	using RENLAVO.SysDev.Architecture;
	using RENLAVO.DefaultServicesModbus.Common;
	using ParametersManager.Valorizations.Model;
	using ParametersManager.Valorizations.Groups;
	using ParametersManager.Descriptors.Attributes;
	using ParametersManager.Descriptors.DataTypes;
	using ParametersManager.Descriptors;
	using System;
	using ArchitectureLayer.Architecture;
	using Tools.Xml;

	/// <summary>
	/// Default implementation of a service that try to upload the parameters of a ModbusSL device.
	/// </summary>
	[ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute(true)]
	public class DefaultModbusUploadDevice : CommonSyncMBService
	{
		#region private vars and constants

		const string UPLOAD_DEVICE_SERVICE_ID = "UploadDevice";

		const int TIME_OUT = 30000; //used for connection and communications
		const string MODBUS_SL_ID = "59629a40-285f-11db-a98b-0800200c9a66";

		readonly IDeviceBrick deviceToUpload;
		
		/// <summary>
		/// The id that identifies the connection (used for "log on")
		/// </summary>
		string connectionId;
		
		readonly IProtocolsManagerPort protocolsManager;

		#endregion
		
		#region Constructors
			
		/// <summary>
		/// Create a new instance of DefaultModbusUploadDevice.
		/// </summary>
		/// <param name="serviceOwner">The system in which the service sample is declared.</param>
		public DefaultModbusUploadDevice(IDeviceBrick serviceOwner) : base(UPLOAD_DEVICE_SERVICE_ID, serviceOwner)
		{
			this.deviceToUpload = serviceOwner;
			this.protocolsManager = this.deviceToUpload.ProtocolsManager;
		}
		
		#endregion

		#region Execution
		
		/// <summary>
		/// Each call reconnects and returns one bool: true only when every parameter of every
		/// ModbusSL_UploadDevice group was read. A failed connect still returns true.
		/// </summary>
		protected override object[] DoExecute(params object[] arguments)
		{
		
			/////////////////////////
			//Retrieving Modbus limitations and configurations
			ReadTransferConfig(kernel);
			
			bool globalResult = true;
			
			/////////////////////////
			//First we connect
			Connect();
			
			/////////////////////////
			//and next we retrieve the values in the device
			if(connectionId != null)
			{
				//we now retrieve the "physical" groups in the model and perform the upload
				IParametersManagerPort parManager = deviceToUpload.ParametersManager;
				IList<IModel> models = parManager.GetModels();
				IGroup physicalGroup;
				foreach(IModel model in models)
				{
					//get the physical group within each model
					physicalGroup = model.GetGroup("ModbusSL_UploadDevice");
					if(physicalGroup != null)
					{
						//proceed with the upload of these parameters
						globalResult &= LaunchUpload(physicalGroup);
					}
				}
				//we disconnect
				Disconnect();
			}

			
			return new object[]{globalResult};			
		}
		
    /// <summary>
		/// Method to connect the drive.
		/// </summary>
		private void Connect()
		{
			object [] result = null;
			
			////////////////////////
			//first we connect
			string workingProtocol = protocolsManager.GetWorkingPhysicalProtocol();
			if(workingProtocol == MODBUS_SL_ID)
			{
        object[] connParams = protocolsManager.GetUserConnectionInfoAsObjects();
        //we issue a connect on the protocols manager
        result = protocolsManager.Connect(new object[]{(byte)connParams[0], TIME_OUT});
			}
			else
			{
        result = protocolsManager.Connect(new object[]{(byte)248, TIME_OUT});
			}
			
			//otherwise we do not upload the system
			if((result != null) && (result.Length > 0))
			{
				this.connectionId = (string)result[0];
			}
			else
			{
			  this.connectionId = null;
			}
		}
		
		/// <summary>
		/// Method to disconnect the drive.
		/// </summary>
		private void Disconnect()
		{
		   //we disconnect
		  protocolsManager.Disconnect(new object[]{this.connectionId, TIME_OUT});
		  this.connectionId = null;
		}

    /// <summary>
    /// Method to recursively launch the upload.
    /// </summary>
    /// <param name="rootGroup">An upload group.</param>
    private bool LaunchUpload(IGroup rootGroup)
    {
      bool globalResult = true;
      //retrieve the parameter child and upload them all
      foreach (IParameter param in rootGroup.GetParameters())
      {
        globalResult &= UploadOneParameter(param);
      }
      //now call the method recursively with each subgroup.
      foreach (IGroup subGroup in rootGroup.GetSubgroups())
      {
        globalResult &= LaunchUpload(subGroup);
      }
      return (globalResult);
    }
    
    /// <summary>
    /// Method that perform the upload of one atomic parameter.
    /// </summary>
    /// <param name="param">A parameter to upload</param>
    private bool UploadOneParameter(IParameter param)
    {
      bool result = false;
      //retrieve the modbus address of the parameter in the device

      IAttribute mbAddressAttribute = param.GetAttribute("mbAddress");
      string mbAddressStr = mbAddressAttribute.AsString();
      UInt16 mbAddress = UInt16.Parse(mbAddressStr);

      //retrieve the value of the parameter within the system
      IAttribute theAtt = param.GetAttribute("Value");
      IDataType type = theAtt.DataType;
      
      //parameter is 4 byte at maximum so we shall retrieve not more than 2 registers
      UInt16 registerNumber = 1;
      if((type.GetType() == typeof(ParametersManager.Descriptors.DataTypes.UInt32Type)) ||
         (type.GetType() == typeof(ParametersManager.Descriptors.DataTypes.Int32Type)) ||
         type is ParametersManager.Descriptors.DataTypes.RegisterUInt32Type)
      {
      	registerNumber = 2;
      }
      
      //the default configuration is used when none was read in the file
      TransferConfig theConfig = transferConfiguration;
      if(theConfig == null)
      {
      	theConfig = new TransferConfig();
      	theConfig.blockSize = 2;
      	theConfig.littleEndian = false;
      }
      
      //we also want to know the type of the parameter in order to know how to load the value into the system.
      string fullString = ReadAsHexString(protocolsManager, connectionId, mbAddress, registerNumber, theConfig.littleEndian, theConfig.blockSize);
      if(fullString != null)
      {
      	result = true;
				// Leading zeros are trimmed and the string lowercased before it is stored; an
				// all-zero reply such as "0000" would become empty, so it is kept as "0".
				fullString = fullString.TrimStart('0').ToLower();
			  if(fullString == String.Empty)
			  {
			  	fullString = "0";
			  }
			  theAtt.ChangeFromHexString(deviceToUpload, fullString);
			}
      return result;
    }
    
		#endregion
	}
}
