namespace DefaultServicesModbus.Connect
{
	using System;
	using System.Collections.Generic;

	using ArchitectureLayer.Services;

	using RENLAVO.ProtMgr.Architecture;
	
	using ParametersManager.Valorizations.Attributes;
	using ParametersManager.Valorizations.Model;
	using ParametersManager.Valorizations.Parameters;

	using RENLAVO.SysDev.Architecture;
	using RENLAVO.DefaultServicesModbus.Common;

	using ParametersManager.Valorizations.Groups;

	/// <summary>
	/// Default implementation of a synchronous service.
	/// </summary>
	[ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute(true)]
	public class WriteParamInDevice : CommonSyncMBService
	{
		#region private vars and constants

		const string SERVICE_ID = "WriteSynchronizedParameter";

		const int TIME_OUT = 30000; //used for connection and communications
		const string MODBUS_SL_ID = "59629a40-285f-11db-a98b-0800200c9a66";
		
		readonly IDeviceBrick device;
		
		readonly IProtocolsManagerPort protocolManager;
		
    /// <summary>
    /// Only parameters of the ModbusSL_DownloadDevice group can be written; a duplicate id across
    /// models makes the constructor throw.
    /// </summary>
    readonly Dictionary<string, IParameter> toUploadDownload;
    
    string connectionId;

		#endregion
		
		#region Constructors

			
		/// <summary>
		/// Create a new instance of WriteParamInDevice.
		/// </summary>
		/// <param name="serviceOwner">The system in which the service is declared.</param>
		public WriteParamInDevice(IDeviceBrick serviceOwner) : base(SERVICE_ID, serviceOwner)
		{
		  //we also use this service in order to download the system. So we update the list
		  //with the parameters used for download.
      toUploadDownload = new Dictionary<string, IParameter>();
      this.device = serviceOwner;
		  IList<IModel> models = device.ParametersManager.GetModels();
		  IGroup group;
		  foreach(IModel model in models)
		  {
		  	group = model.GetGroup("ModbusSL_DownloadDevice");
		  	if(group != null)
		  	{
		  		foreach(IParameter param in group.GetParameters())
		  		{
		  			toUploadDownload.Add(param.Id, param);
		  		}
		  	}
		  }
		  protocolManager = device.ProtocolsManager;
		}
		
		#endregion

    /// <summary>
    /// arguments[0] must be an IParameter. The result is false when the parameter is not in the
    /// download group or the connect fails.
    /// </summary>
    protected override object[] DoExecute(params object[] arguments)
    {
		IParameter param = (IParameter)arguments[0];
		bool result = false;
		//retrieve the transfert configuration
		ReadTransferConfig(kernel);

		// Connecting only for known parameters avoids opening a link that would never be used.
		if(toUploadDownload.ContainsKey(param.Id) == true)
		{	
			//we connect to have access to device modbus info
			Connect();
			if(connectionId != null)
			{
				//retrieve the modbus address of the parameter in the device
				IAttribute mbAddressAttribute = param.GetAttribute("mbAddress");

				string mbAddressStr = mbAddressAttribute.AsString();
				// mbAddress must be a decimal string in the UInt16 range, or Parse throws.
				UInt16 mbAddress = UInt16.Parse(mbAddressStr);
				//retrieve the value of the parameter
				IAttribute valueAttribute = param.GetAttribute("Value");
				//modbus transmission

				result = WriteOneAttribute(protocolManager, valueAttribute, mbAddress, connectionId);
				//we disconnect
				Disconnect();
			}
		}
		return new object[]{result};
    }
    
    /// <summary>
		/// Method to connect the drive.
		/// </summary>
		private void Connect()
		{
			////////////////////////
			//first we connect
			object [] result = null;
		
			////////////////////////
			//first we connect
			string workingProtocol = protocolManager.GetWorkingPhysicalProtocol();
			if(workingProtocol == MODBUS_SL_ID)
			{
        object[] connParams = protocolManager.GetUserConnectionInfoAsObjects();
        //we issue a connect on the protocols manager
        result = protocolManager.Connect(new object[]{(byte)connParams[0], TIME_OUT});
			}
			else
			{
        // Fixed slave address used when the working protocol is not Modbus serial.
        result = protocolManager.Connect(new object[]{(byte)248, TIME_OUT});
			}
			
			//otherwise we do not download the system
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
		  protocolManager.Disconnect(new object[]{this.connectionId, TIME_OUT});
		  // Cleared so the next DoExecute can only use a connection it opened itself.
		  this.connectionId = null;
		}
    
	}
}
