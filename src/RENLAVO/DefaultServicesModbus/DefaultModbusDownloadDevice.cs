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
	using ParametersManager.Descriptors;
	using System;
	using ArchitectureLayer.Architecture;
	using Tools.Xml;

	/// <summary>
	/// Default implementation of a service that try to download the parameters of a modbusSL device.
	/// </summary>
	[ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute(true)]
	public class DefaultModbusDownloadDevice : CommonSyncMBService
	{
		#region private vars and constants

		const string DOWNLOAD_DEVICE_SERVICE_ID = "DownloadDevice";

		const int TIME_OUT = 30000; //used for connection and communications
		const string MODBUS_SL_ID = "59629a40-285f-11db-a98b-0800200c9a66";
		
		readonly IDeviceBrick deviceToDownload;
		
		/// <summary>
		/// The id that identifies the connection (used for "log on")
		/// </summary>
		string connectionId;
		
		readonly IProtocolsManagerPort protocolsManager;

		#endregion
		
		#region Constructors
			
		/// <summary>
		/// Create a new instance of DefaultModbusDownloadDevice.
		/// </summary>
		/// <param name="serviceOwner">The system in which the service sample is declared.</param>
		public DefaultModbusDownloadDevice(IDeviceBrick serviceOwner) : base(DOWNLOAD_DEVICE_SERVICE_ID, serviceOwner)
		{
			this.deviceToDownload = serviceOwner;
			this.protocolsManager = this.deviceToDownload.ProtocolsManager;
		}
		
		#endregion

		#region Execution
		
		/// <summary>
		/// Same flow as the upload, in the other direction: every parameter of each
		/// ModbusSL_DownloadDevice group is written. A failed connect still returns true.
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
			
			if(connectionId != null)
			{
				//we now retrieve the "physical" groups in the model and perform the download
				IParametersManagerPort parManager = deviceToDownload.ParametersManager;
				IList<IModel> models = parManager.GetModels();
				IGroup physicalGroup;
				foreach(IModel model in models)
				{
					//get the physical group within each model
					physicalGroup = model.GetGroup("ModbusSL_DownloadDevice");
					if(physicalGroup != null)
					{
						//proceed with the download of these parameters
						globalResult &= LaunchDownload(physicalGroup);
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
		  protocolsManager.Disconnect(new object[]{this.connectionId, TIME_OUT});
		  this.connectionId = null;
		}
  
    /// <summary>
    /// Method to recursively launch the download.
    /// </summary>
    /// <param name="rootGroup">A download group.</param>
    private bool LaunchDownload(IGroup rootGroup)
    {
      bool globalResult = true;
      //retrieve the parameter child and download them all
      foreach (IParameter param in rootGroup.GetParameters())
      {
        globalResult &= DownloadOneParameter(param);
      }
      //now call the method recursively with each subgroup.
      foreach (IGroup subGroup in rootGroup.GetSubgroups())
      {
        globalResult &= LaunchDownload(subGroup);
      }
      return (globalResult);
    }
    
    /// <summary>
    /// Method that perform the transfert of one atomic parameter.
    /// </summary>
    /// <param name="param">A parameter to download</param>
    private bool DownloadOneParameter(IParameter param)
    {
      bool result = false;
      //retrieve the modbus address of the parameter in the device
      IAttribute mbAddressAttribute = param.GetAttribute("mbAddress");
      string mbAddressStr = mbAddressAttribute.AsString();
      UInt16 mbAddress = UInt16.Parse(mbAddressStr);

      //retrieve the value of the parameter within the system
      IAttribute theAtt = param.GetAttribute("Value");

      // Uses the file configuration, or 2-byte big endian blocks when none was read.
      result = WriteOneAttribute(protocolsManager, theAtt, mbAddress, connectionId);
      return result;
    }
    #endregion
	}
}
