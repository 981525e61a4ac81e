/*
 * Exports the owning device's loader configuration as one XML text. DoExecute asks the device for
 * a protocol ID and for a DeviceStructure tree. It writes a root element carrying the protocol ID
 * as its transfer-mode attribute, then a comment element, then one nested Device element per node
 * of the tree. The Start* helpers open an element and leave it open. WriteDeviceNode writes the
 * children and then closes what they opened, so the order of calls decides how elements nest. The
 * result is {true, xml text}.
 */
using System;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using System.Xml;
using Tools.Xml;
using System.Collections.Generic;
using System.Text;
using RENLAVO.SysDev.Properties;

namespace RENLAVO.SysDev.System
{
	#region ExportLoaderData
	[DefaultService(true)]
	public class ExportLoaderData : SynchronousService
	{
		#region Constants
		private const String _ServiceID = "ExportLoaderData";
		private const String _SubDevice_ExportLoaderData = "ExportDeviceLoaderData";
		private const String _Device_GetProtocolID = "LoaderGetProtocolID";
		private const String _GetExportData = "GetDataToExport";

		/// <summary>
		/// Namespace URI of the root element; the helpers also receive it as their version argument
		/// but use none of those values.
		/// </summary>
		protected const String _XmlFormatVersion = "http://schemas.zallanex-electric.com/ML/configuration/1.0";
		/// <summary>
		/// Prefix given to the root element.
		/// </summary>
		protected const String _XmlFormatVersionNamespace = "n1";
 
		private const String _SystemConfigFile = "SystemConfigurationFile";
		private const String _SystemConfigFileAttribute_TransferMode = "SystemCfgTransferMode";
		private const String _SystemConfigFileComment = "SystemConfigurationFilecomment";

		private const String _DeviceNode = "Device";
		private const String _DeviceNodeAttribute_DeviceSlot = "DeviceSlot";
		private const String _DeviceNodeAttribute_DeviceID = "DeviceID";

		private const String _DeviceCompatibilityData = "DeviceCompatibilityData";

		private const String _DeviceConfigurationSlot = "ConfigurationSlot";
		private const String _DeviceConfigurationSlotAttribute_SlotID = "ConfigurationSlotID";

		private const String _ConfigFile = "CfgFile";
		private const String _ConfigFileAttribute_DataSize = "DataSize";
		private const String _ConfigFileAttribute_FileID = "CfgFileID";

		private const String _ConfigFile_Data = "Data";
		#endregion

		#region Private members declaration
		/// <summary>
		/// Null if the owner does not implement IDeviceBrick, in which case DoExecute throws on its
		/// first device call.
		/// </summary>
		private readonly IDeviceBrick systemDevice;
		#endregion

		#region Constructors
		public ExportLoaderData(IArchitectureElement serviceOwner)
			: base(_ServiceID, serviceOwner as IServiceOwner)
		{
			systemDevice = serviceOwner as IDeviceBrick;
		}
		#endregion

		#region Methods

		#region DoExecute
		protected override object[] DoExecute(params object[] arguments)
		{
			// Nothing in the method sets this to false; a failing device call ends in an
			// exception, not in a false status.
			Boolean exportStatus = true;
			StringBuilder sb = new StringBuilder();
			XmlWriter xmlWriter = Tools.Xml.Writing.CreateXmlWriter(true, string.Empty, true, sb);
			// The first returned element becomes the transfer-mode attribute; "as" gives null if
			// it is not a string.
			Object[] protocolIdRet = systemDevice.ExecuteSynchronousDeviceService(_Device_GetProtocolID, new Object[0]);
			WriteConfigFileHeader(xmlWriter, _XmlFormatVersion, protocolIdRet[0] as String);

			// With no kernel, an empty domain ID goes into the formatted comment text.
			WriteConfigFileComment(xmlWriter, _XmlFormatVersion, String.Format(Resources.MULTILOADER_EXPORT_SYSTEMCONFIGURATIONFILECOMMENT_Text, (kernel == null ? String.Empty : kernel.DomainId)));

			// The first returned element must be a DeviceStructure, or the cast throws
			// InvalidCastException.
			DeviceStructure ds = (DeviceStructure)systemDevice.ExecuteSynchronousDeviceService(_GetExportData, new object[] { })[0];
                                  
			WriteDeviceNode(xmlWriter, _XmlFormatVersion, ds);

			// sb is read only after this call, so any output the XmlWriter still holds is written
			// out before the text is returned.
			Tools.Xml.Writing.CloseBuffer(xmlWriter);

			return new Object[] { exportStatus, sb.ToString() };
		}
		#endregion

		#region WriteConfigFileHeader
		/// <summary>
		/// Opens the document and the prefixed root element and leaves the root open; the device
		/// and comment elements written afterwards become its children.
		/// </summary>
		protected void WriteConfigFileHeader(XmlWriter writer, String version, String transfertMode)
		{
			writer.WriteStartDocument();
			writer.WriteStartElement(_XmlFormatVersionNamespace, _SystemConfigFile, _XmlFormatVersion);
			writer.WriteAttributeString(_SystemConfigFileAttribute_TransferMode, transfertMode);

			// Adds an xsi:schemaLocation attribute that pairs the configuration namespace with the
			// LoaderConfig.xsd schema file.
			writer.WriteAttributeString("xsi", "schemaLocation", "http://www.w3.org/2001/XMLSchema-instance", "http://schemas.zallanex-electric.com/ML/configuration/1.0 LoaderConfig.xsd");
		}
		#endregion

		#region WriteConfigFileComment
		protected void WriteConfigFileComment(XmlWriter writer, String version, String comment)
		{
			// The comment text is surrounded by newlines, so it sits on its own lines inside the
			// element.
			writer.WriteElementString(_SystemConfigFileComment, Environment.NewLine + comment + Environment.NewLine);
		}
		#endregion

		#region WriteDeviceNode
		/// <summary>
		/// Recursive: a device with two configurations and one sub-device gives Device &gt;
		/// CompatibilityData, two ConfigurationSlot elements, then a nested Device built by the
		/// same method. Attributes must be written first, before any child content.
		/// </summary>
		protected void WriteDeviceNode(XmlWriter writer, String version, DeviceStructure ds)
		{

			StartWritingDeviceNode(writer, _XmlFormatVersion, ds);
			WriteCompatibilityData(writer, _XmlFormatVersion, ds.CompatibilityData);
			foreach (LoaderConfigWrapper configTuple in ds.Configuration)
			{

				StartWritingConfigNode(writer, _XmlFormatVersion, configTuple.ConfigName);
				foreach (KeyValuePair<String, String> fileTuple in configTuple.ConfigFiles)
				{

					WriteFileNode(writer, _XmlFormatVersion, fileTuple.Key, fileTuple.Value);
				}

				// Closes the ConfigurationSlot element opened by StartWritingConfigNode.
				writer.WriteEndElement();
			}

			foreach (DeviceStructure subDeviceDs in ds.SubDevices)
			{

				WriteDeviceNode(writer, _XmlFormatVersion, subDeviceDs);
			}

			// Closes this Device element after all its sub-devices, which makes them nested
			// children of it.
			writer.WriteEndElement();
		}
		#endregion

		#region StartWritingDeviceNode
		/// <summary>
		/// The element is left open so that WriteDeviceNode can add children to it.
		/// </summary>
		protected void StartWritingDeviceNode(XmlWriter writer, String version, DeviceStructure ds)
		{
			writer.WriteStartElement(_DeviceNode);

			writer.WriteAttributeString(_DeviceNodeAttribute_DeviceSlot, ds.Slot);
			writer.WriteAttributeString(_DeviceNodeAttribute_DeviceID, ds.DeviceID);
		}
		#endregion

		#region WriteCompatibilityData
		protected void WriteCompatibilityData(XmlWriter writer, String version, String compatData)
		{
			// A null compatData gives an element holding just two newlines, because string
			// concatenation treats null as empty.
			writer.WriteElementString(_DeviceCompatibilityData, Environment.NewLine + compatData + Environment.NewLine);
		}
		#endregion

		#region StartWritingConfigNode
		protected void StartWritingConfigNode(XmlWriter writer, String version, String confId)
		{
			writer.WriteStartElement(_DeviceConfigurationSlot);
			writer.WriteAttributeString(_DeviceConfigurationSlotAttribute_SlotID, confId);
		}
		#endregion

		#region WriteFileNode
		protected void WriteFileNode(XmlWriter writer, String version, String fileId, String fileData)
		{
			writer.WriteStartElement(_ConfigFile);
			// DataSize counts characters, not encoded bytes: "ABC" gives "3". A null fileData
			// throws here.
			writer.WriteAttributeString(_ConfigFileAttribute_DataSize, fileData.Length.ToString());
			writer.WriteAttributeString(_ConfigFileAttribute_FileID, fileId);

			// The leading newline is not counted: for "ABC" the Data text is a newline plus ABC,
			// while DataSize stays 3.
			writer.WriteElementString(_ConfigFile_Data, Environment.NewLine + fileData);
			writer.WriteEndElement();
		}
		#endregion

		#endregion
	}
	#endregion
}
