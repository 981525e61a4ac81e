namespace DefaultServicesModbus.Connect
{
	using System.Collections.Generic;

	using ArchitectureLayer;
	using ArchitectureLayer.Architecture;
	using ArchitectureLayer.Services;
	
	using RENLAVO.ProtMgr.Architecture;
	using RENLAVO.SysDev.Architecture;
	
	using ParametersManager.Architecture;
	using ParametersManager.Valorizations.Model;

	using RENLAVO.DefaultServicesModbus.Common;

	using ParametersManager.Valorizations.Parameters;
	using ParametersManager.Valorizations.Attributes;
	using ParametersManager.Descriptors.DataTypes;
	using ParametersManager.Valorizations.Groups;

	using System;

	/// <summary>
	/// Default implementation of a service that try to synchronize a ModbusSL drive's group.
	/// </summary>
	public abstract class DefaultGroupSynchro : AsynchronousServiceLoop
	{
	
		#region Private and protected members

		
		const int TIME_OUT = 30000; //used for connection and communications
		const string MODBUS_SL_ID = "59629a40-285f-11db-a98b-0800200c9a66";

		/// <summary>
		/// All groups to update.
		/// </summary>
		List<UpdateGroup> updateGroups;

		/// <summary>
		/// The system in which the service sample is declared.
		/// </summary>
		readonly IDeviceBrick systemDevice;
		 
		/// <summary>
		/// The protocol manager of this device
		/// </summary>
		readonly IProtocolsManagerPort protocolsManager;
		
		/// <summary>
		/// The id that identifies the connection (used for "log on")
		/// </summary>
		string connectionId;
		
		/// <summary>
		/// The index of the current group to update (we do the parameters update in a polling manner.
		/// </summary>
		int currentGroupIndex;
		
		/// <summary>
		/// The MB configuration for transfert.
		/// </summary>
		TransferConfig transferConfiguration; 
		
		/// <summary>
		/// Flag that indicate if the configuration was read in the file.
		/// </summary>
		bool configFileRead;
		
		/// <summary>
		/// Get the group to update
		/// </summary>
		protected abstract string GetGroupToUpdate();
		
		#endregion

		#region Constructors

		/// <summary>
		/// Create a new instance of DefaultGroupSynchro.
		/// </summary>
		/// <param name="serviceId">Id of the service.</param>
		/// <param name="serviceOwner">The owner of the service.</param>
		public DefaultGroupSynchro(string serviceId, IDeviceBrick serviceOwner) : base(serviceId, serviceOwner)
		{
			connectionId = null;
			currentGroupIndex = 0;

			this.systemDevice = serviceOwner;
			this.protocolsManager = this.systemDevice.ProtocolsManager;
			updateGroups = new List<UpdateGroup>();

		}
		
		#endregion

		#region Private methods

		/// <summary>
		/// The file is read at most once per instance; if it is missing, transferConfiguration
		/// stays null and the next call tries again. Missing or badly formed blockSize or
		/// littleEndian attributes make Parse throw.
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
		
		#endregion

		#region AsynchronousServiceLoop implementation

		/// <summary>
		/// Round-robin polling: each step updates one parameter of the current group, and the index
		/// moves to the next group only when UpdateNextParameter returns false.
		/// </summary>
		protected override void DoOneStep()
		{
			if (updateGroups.Count != 0)
			{
				// The index can reach Count after the last group finishes, so it wraps to the
				// first group here rather than after the increment.
				if(updateGroups.Count == currentGroupIndex)
				{
					currentGroupIndex = 0;
				}
				bool res = updateGroups[currentGroupIndex].UpdateNextParameter(connectionId);
				if(res == false)
				{
					currentGroupIndex++;
				}
			} 
		}
		
		/// <summary>
		/// Method that perform the recursive search of the group(s) to synchronize.
		/// </summary>
		/// <param name="deviceBrick">The device that we must find to synchronize.</param>
		private void AddUpdateGroupRec(IDeviceBrick deviceBrick)
		{
		  // Every model of the device that holds the named group adds one UpdateGroup, then the
		  // search goes down into all sub-devices depth first.
		  IParametersManagerPort manager = deviceBrick.ParametersManager;
			IGroup groupFound = null;
			string toSynchronizeGroup = GetGroupToUpdate();
		  foreach(IModel model in manager.GetModels())
		  {
		  	groupFound = model.GetGroup(toSynchronizeGroup);
		  	if(groupFound != null)
		  	{
		  		// transferConfiguration may still be null here when no config file was found; it
		  		// is passed as is.
		  		updateGroups.Add(new UpdateGroup(deviceBrick, groupFound, protocolsManager, kernel.MessageExecutor, transferConfiguration));
		  	}
		  }
		  foreach (IDeviceBrick device in deviceBrick.SubDevices.Values)
		  {
		    AddUpdateGroupRec(device);
		  }
		}
		
		/// <summary>
		/// Method that check that the targeted component can be synchronized.
		/// </summary>
		/// <param name="arguments">The arguments of the service: timeToWait.</param>
		/// <returns>True if the connection to the device succeeded.</returns>
		public override bool BeforeRun(params object[] arguments)
		{
			#region Getting the config
			
			///////////////////////
			//Retrieving Modbus limitations and configurations
			ReadTransferConfig(kernel);
			
			
			#endregion
			
			#region Retrieve all the groups to synchronize
			///////////////////////
			//We retrieve all the group objects on the physical devices all over the subdevices of the drive
			foreach (IDeviceBrick device in systemDevice.SubDevices.Values)
			{
			  // Only sub-devices are searched; groups on the system device itself are never added.
			  AddUpdateGroupRec(device);
			}
			
			#endregion
			
			#region Check devices connections
			 
			// arguments[0] must be a boxed int, or the cast throws.
			base.ChangeWaitTime((int)arguments[0]);
			
			object[] result = null;
			
			////////////////////////
			//first we connect
			string workingProtocol = protocolsManager.GetWorkingPhysicalProtocol();
			// On the Modbus serial protocol the slave address comes from the user connection info;
			// on any other protocol the fixed address 248 is used.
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
			//otherwise we do not request the parameter synchronization
			if((result != null) && (result.Length > 0))
			{
				connectionId = (string)result[0];
			}
			else
			{
				connectionId = null;
			}
			// A failed connect stops the service before any polling; the groups found above stay
			// in the list until AfterRun clears them.
			if(connectionId == null)
			{
			  return false;
			}
			
			#endregion
			
			return true;
		}

		/// <summary>
		/// This method clears the groups and disconnects from the device.
		/// </summary>
		/// <param name="arguments">None.</param>
		/// <returns>An empty array.</returns>
		public override object[] AfterRun(bool interupted, params object[] arguments)
		{
			// Groups are cleared so a later BeforeRun rebuilds the list instead of adding
			// duplicates.
			updateGroups.Clear();
			//we disconnect all only if the service is not shared.
			if(connectionId != null)
			{ 
			  object[] result = protocolsManager.Disconnect(new object[]{connectionId, TIME_OUT});
			  
			  // When Disconnect answers with an id other than ours, the connection is aborted
			  // instead. A null result from Disconnect would throw here.
			  if((result.Length >= 1) && ((string)result[0] != connectionId))
			  {
			    protocolsManager.Abort(new object[]{connectionId});
			  }
			  connectionId = null;		  
			}

			return new object[0];
		}
		
		#endregion

	}
}
