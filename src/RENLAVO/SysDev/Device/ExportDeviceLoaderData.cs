using System.Xml;
using System.Text;
using System.Collections.Generic;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;

using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Architecture;		

namespace RENLAVO.SysDev.Device
{
	/// <summary>
	/// Export of all installation related data to a xml structure for the generation of a device loader file.
	/// </summary>
	[DefaultService(true)]
	public class ExportDeviceLoaderData : SynchronousService
	{
		private const string _ServiceId = "ExportDeviceLoaderData";
		private const string _ServiceId_GetDeviceConfiguration = "LoaderGetDeviceConfiguration";
		private const string _ServiceId_GetDeviceIdentification = "LoaderGetDeviceIdentification";

		/// <summary>
		/// Also used as the switch key in the writer helpers below; every other value takes the
		/// same default branch.
		/// </summary>
		protected const string _XmlFormatVersion = "http://schemas.vendor.example/ML/configuration/1.0";
		
		protected const string _XmlFormatVersionNamespace = "V1"; // for futur use only

		private const string _DeviceNode = "Device";
		private const string _DeviceNodeAttribute_DeviceSlot = "DeviceSlot";
		private const string _DeviceNodeAttribute_DeviceID = "DeviceID";
		
		private const string _DeviceCompatibilityData = "DeviceCompatibilityData";
		
		private const string _DeviceConfigurationSlot = "ConfigurationSlot";
		private const string _DeviceConfigurationSlotAttribute_SlotID = "ConfigurationSlotID";
		
		private const string _ConfigFile = "CfgFile"; 
		private const string _ConfigFileAttribute_DataSize = "DataSize";
		private const string _ConfigFileAttribute_FileID = "CfgFileID"; 
		private const string _ConfigFile_Data = "Data";

		private IDeviceBrick deviceBrick; // the brick associated with this service

		public ExportDeviceLoaderData(IArchitectureElement serviceOwner) : base(_ServiceId, (IServiceOwner)serviceOwner)
		{
			this.deviceBrick = (IDeviceBrick)serviceOwner;
		}
		
		/// <summary>
		/// Export all installation related data.
		/// </summary>
		/// <param name="arguments">
		///  Arg[0] (XmlWriter) = a xml writer to write the loader data
		///  Arg[1] (String) = device compatibility data
		/// </param>
		/// <returns>
		///  result[0] = true if serialization succeeded, false otherwise
		/// </returns>
		protected override object[] DoExecute(params object[] arguments)
		{			
			bool success = true;

			//
			// Gets Input and Output Parameters definitions.
			//
			XmlWriter writer = (XmlWriter)arguments[0];
			string compatibilityData = (string)arguments[1];
			
			// Element 0 of the result must be a list of config groups; an empty list writes no
			// configuration slots.
			List<LoaderConfigWrapper> configGroups = (List<LoaderConfigWrapper>)this.deviceBrick.ExecuteSynchronousDeviceService(ExportDeviceLoaderData._ServiceId_GetDeviceConfiguration)[0];
		 
			// Opens the Device element that stays open until the final WriteEndElement, so the
			// compatibility data and slots are nested inside it.
			this.StartWritingDeviceNode(writer, ExportDeviceLoaderData._XmlFormatVersion);
			this.WriteCompatibilityData(writer, ExportDeviceLoaderData._XmlFormatVersion, compatibilityData);
			
			// write the configurations : 1 config = multiple config file
			foreach(LoaderConfigWrapper wrapper in configGroups) {
				this.StartWritingConfigNode(writer, ExportDeviceLoaderData._XmlFormatVersion, wrapper.ConfigName);
				
				foreach(KeyValuePair<string, string> fileAndContent in wrapper.ConfigFiles) {
					this.WriteFileNode(writer, ExportDeviceLoaderData._XmlFormatVersion, fileAndContent.Key, fileAndContent.Value);
				}
				
				// Closes the ConfigurationSlot opened by StartWritingConfigNode for this group.
				writer.WriteEndElement();
			}
			
			// call sub devices 
			object[] results;
			// Each sub device runs this same service with the same writer and compatibility data; the result is true only if
			// every sub device reports true, and with no sub devices the result stays true.
			foreach(IDeviceBrick subDevice in deviceBrick.SubDevices.Values)
			{
				results = subDevice.ExecuteSynchronousDeviceService(ExportDeviceLoaderData._ServiceId, writer, compatibilityData);
				// Because of short-circuit evaluation, after one failure later results are not
				// read, but every sub device is still called.
				success = success && ((bool)results[0]);
			}
			// end the document.
			writer.WriteEndElement();

			return new object[] {success};
		}

		
		// --------------------------------------------------------------------------------------
		// Writing device A conf setting file
		// --------------------------------------------------------------------------------------

		/// <summary>
		/// Start the writing of a generic device A loader file. This subroutine contains the node hierarchy contining
		/// the node defined in the specified version, taking into account the device definition (MCLD / xSLC / ...).
		/// </summary>
		/// <param name="writer">The xml wirter to be used for the file generation</param>
		/// <param name="version">Version of the loader file to generate</param>
		protected void StartWritingDeviceNode(XmlWriter writer, string version)
		{
			switch(version)
			{   // ReMapping to PEV_V1 specifics : these nodes are tree formatted : hence dummy element are added
				case ExportDeviceLoaderData._XmlFormatVersion :
				default :
			       	writer.WriteStartElement(ExportDeviceLoaderData._DeviceNode);

				    // Expects result[0] to be the device id and result[1] the slot, both as
				    // strings.
				    object[] results = this.deviceBrick.ExecuteSynchronousDeviceService(ExportDeviceLoaderData._ServiceId_GetDeviceIdentification);   
					
					writer.WriteAttributeString(ExportDeviceLoaderData._DeviceNodeAttribute_DeviceID, (string)results[0]);			
					writer.WriteAttributeString(ExportDeviceLoaderData._DeviceNodeAttribute_DeviceSlot, (string)results[1]);
	
				break;
			}
		}
		
		protected void WriteCompatibilityData(XmlWriter writer, string version, string compatData)
		{
			switch(version)
			{   // ReMapping to PEV_V1 specifics : these nodes are tree formatted : hence dummy element are added
				case ExportDeviceLoaderData._XmlFormatVersion :
				default :
					writer.WriteElementString(ExportDeviceLoaderData._DeviceCompatibilityData, compatData);
				break;
			}
		}
		
		protected void StartWritingConfigNode(XmlWriter writer, string version, string confId)
		{
			switch(version)
			{   // ReMapping to PEV_V1 specifics : these nodes are tree formatted : hence dummy element are added
				case ExportDeviceLoaderData._XmlFormatVersion :
				default :
			       	writer.WriteStartElement(ExportDeviceLoaderData._DeviceConfigurationSlot);

				    writer.WriteAttributeString(ExportDeviceLoaderData._DeviceConfigurationSlotAttribute_SlotID, confId);
				break;
			}
		}

		protected void WriteFileNode(XmlWriter writer, string version, string fileId, string fileData)
		{
			switch(version)
			{   // ReMapping to PEV_V1 specifics : these nodes are tree formatted : hence dummy element are added
				case ExportDeviceLoaderData._XmlFormatVersion :
				default :
					
					// Each dot-separated part must parse as an integer or int.Parse throws; each
					// part is zero-padded to three digits, e.g. "1.12" becomes "001.012".
					string[] ids = fileId.Split('.');
						
					StringBuilder formattedFileId = new StringBuilder();
					
					for (int i=0 ; i < ids.Length; i++) {
						formattedFileId.Append(int.Parse(ids[i]).ToString("000"));
						if (i < ids.Length - 1) {
							formattedFileId.Append(".");
						}
					}
					
			       	writer.WriteStartElement(ExportDeviceLoaderData._ConfigFile);

				    writer.WriteAttributeString(ExportDeviceLoaderData._ConfigFileAttribute_FileID, formattedFileId.ToString());
				    // DataSize is the character count of the data string, not a byte count.
				    writer.WriteAttributeString(ExportDeviceLoaderData._ConfigFileAttribute_DataSize, fileData.Length.ToString());
				    writer.WriteElementString(ExportDeviceLoaderData._ConfigFile_Data, fileData);
				    
				    writer.WriteEndElement();
				break;
			}
		}
	}
}
