namespace RENLAVO.DefaultServicesModbus
{
	using System;
	using System.Globalization;
	using System.Xml;
	using ArchitectureLayer.Services;
	using RENLAVO.ProtMgr.Architecture;
	using RENLAVO.SysDev.Architecture;
	using RENLAVO.DefaultServicesModbus.Common;
	using ParametersManager.Valorizations.Attributes;
	using ParametersManager.Valorizations.Configurations;
	using ParametersManager.Valorizations.Groups;
	using ParametersManager.Valorizations.Model;
	using ParametersManager.Valorizations.Parameters;
	using ParametersManager.Descriptors.DataTypes;

	/// <summary>
	/// DefaultService for the online compare of the system: reads the upload group of each device from the device,
	/// without changing the project, and compares the project with these values as the instance compare does.
	/// </summary>
	[ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute(true)]
	public class SystemOnlineCompare : CommonSyncMBService
	{
		const string SERVICE_ID = "SystemOnlineCompare";
		const string COMPARE_SERVICE_ID = "CompareCurrentInstanceData";
		const string COMPARE_MODE = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#CompareMode";
		const string COMPARE_PROJECT_NAME = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ProjectCompareName";
		const int TIME_OUT = 30000; //used for connection and communications
		const string MODBUS_SL_ID = "59629a40-285f-11db-a98b-0800200c9a66";

		readonly IDeviceBrick systemDevice;

		/// <summary>
		/// Create a new instance of SystemOnlineCompare.
		/// </summary>
		/// <param name="serviceOwner">The system in which the service is declared.</param>
		public SystemOnlineCompare(IDeviceBrick serviceOwner) : base(SERVICE_ID, serviceOwner)
		{
			this.systemDevice = serviceOwner;
		}

		/// <summary>
		/// Gives the OnlineCompareResult document: its CompareResult is "equal" or "notEqual" (the compare marks each
		/// differing parameter and holds the device's value), or a CommunicationError when a device could not be read.
		/// </summary>
		protected override object[] DoExecute(params object[] arguments)
		{
			ReadTransferConfig(kernel);
			XmlDocument deviceData = new XmlDocument();
			XmlElement dtmElement = deviceData.CreateElement("DTM");
			dtmElement.SetAttribute("id", kernel.DomainId);
			deviceData.AppendChild(dtmElement);
			bool read = true;
			foreach(IDeviceBrick device in systemDevice.SubDevices.Values)
			{
				read &= ReadDevice(device, dtmElement);
			}

			XmlDocument result = new XmlDocument();
			XmlElement resultElement = result.CreateElement("OnlineCompareResult");
			result.AppendChild(resultElement);
			if(read)
			{
				IAttribute compareMode = systemDevice.ExtraDataParametersManager.GetAttribute(COMPARE_MODE);
				IAttribute projectName = systemDevice.ExtraDataParametersManager.GetAttribute(COMPARE_PROJECT_NAME);
				object[] same = kernel.ServicesManager.ExecuteInternalService(COMPARE_SERVICE_ID, deviceData.OuterXml,
					compareMode != null ? compareMode.AsString() : "", projectName != null ? projectName.AsString() : "", 0);
				XmlElement compareElement = result.CreateElement("CompareResult");
				compareElement.SetAttribute("result", (bool)same[0] ? "equal" : "notEqual");
				resultElement.AppendChild(compareElement);
			}
			else
			{
				XmlElement errorElement = result.CreateElement("CommunicationError");
				errorElement.SetAttribute("errorType", "abort");
				resultElement.AppendChild(errorElement);
			}
			return new object[]{result.OuterXml};
		}

		/// <summary>
		/// Adds the device's element to the instance data: the parameters of its upload group by configuration, each
		/// with the value read from the device. False when the device could not be read.
		/// </summary>
		private bool ReadDevice(IDeviceBrick device, XmlElement dtmElement)
		{
			IModel model = device.ParametersManager.GetModel("DeviceParameters");
			IGroup uploadGroup = (model != null) ? model.GetGroup("ModbusSL_UploadDevice") : null;
			if(uploadGroup == null)
			{
				return true;
			}
			IProtocolsManagerPort protocolsManager = device.ProtocolsManager;
			object[] connParams = protocolsManager.GetUserConnectionInfoAsObjects();
			byte slave = (protocolsManager.GetWorkingPhysicalProtocol() == MODBUS_SL_ID) ? (byte)connParams[0] : (byte)248;
			object[] connection = protocolsManager.Connect(new object[]{slave, TIME_OUT});
			if((connection == null) || (connection.Length == 0))
			{
				return false;
			}
			string connectionId = (string)connection[0];

			XmlElement deviceElement = dtmElement.OwnerDocument.CreateElement("device");
			deviceElement.SetAttribute("id", device.DeviceId);
			dtmElement.AppendChild(deviceElement);
			bool read = true;
			foreach(IParameter param in uploadGroup.GetParameters())
			{
				string value = ReadValue(protocolsManager, connectionId, param);
				IConfiguration configuration = param.Parent as IConfiguration;
				if(value == null || configuration == null)
				{
					read &= value != null;
					continue;
				}
				XmlElement configurationElement = deviceElement.SelectSingleNode("configuration[@id='" + configuration.Id + "']") as XmlElement;
				if(configurationElement == null)
				{
					configurationElement = dtmElement.OwnerDocument.CreateElement("configuration");
					configurationElement.SetAttribute("id", configuration.Id);
					deviceElement.AppendChild(configurationElement);
				}
				XmlElement paramElement = dtmElement.OwnerDocument.CreateElement("parameter");
				paramElement.SetAttribute("id", param.Id);
				paramElement.SetAttribute("value", value);
				configurationElement.AppendChild(paramElement);
			}
			protocolsManager.Disconnect(new object[]{connectionId, TIME_OUT});
			return read;
		}

		/// <summary>
		/// The value of the parameter in the device, in the form of its value attribute (the registers of its type,
		/// signed as its type is); null when it could not be read.
		/// </summary>
		private string ReadValue(IProtocolsManagerPort protocolsManager, string connectionId, IParameter param)
		{
			IDataType type = param.GetAttribute("Value").DataType;
			bool twoRegisters = (type is UInt32Type) || (type is Int32Type);
			TransferConfig theConfig = transferConfiguration ?? new TransferConfig{blockSize = 2, littleEndian = false};
			string hexValue = ReadAsHexString(protocolsManager, connectionId, UInt16.Parse(param.GetAttribute("mbAddress").AsString()),
				(UInt16)(twoRegisters ? 2 : 1), theConfig.littleEndian, theConfig.blockSize);
			if(hexValue == null)
			{
				return null;
			}
			UInt64 raw = Convert.ToUInt64(hexValue, 16);
			if(type is Int16Type)
			{
				return ((Int16)raw).ToString(CultureInfo.InvariantCulture);
			}
			if(type is Int32Type)
			{
				return ((Int32)raw).ToString(CultureInfo.InvariantCulture);
			}
			return raw.ToString(CultureInfo.InvariantCulture);
		}
	}
}
