/*
 * Builds a printable topology table as an ordered list of label/value rows: axis name, drive and
 * motor identification, then rated and derived figures. The rows are read from the drive and motor
 * identification parameters under m_topologyConfig and from the Drive device's parameters through
 * TopologyBase helpers. Rows appear in the order they are added, with shaded heading rows
 * separating the sections. The class also supplies the brand image file name and a drive image
 * file name derived from the kernel's domain ID.
 */
using System;
using System.Collections.Generic;
using System.Collections.Generic;
using System.Collections;
using System.Resources;

using ArchitectureLayer.Services;
using Servo4utils;

using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Files;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations;
using TestServices.MultiLoader;
using Servo4Topology;

namespace TestServices
{
	public class SystemGetTopologyTableToPrint : RENLAVO.SysDev.System.GetTopologyTableToPrint
	{
		#region Constructeur

		/// <summary>
		/// This is a direct cast, so an owner that is not a DeviceBrick throws InvalidCastException
		/// at construction.
		/// </summary>
		public SystemGetTopologyTableToPrint(RENLAVO.SysDev.Architecture.IDeviceBrick serviceOwner):base(serviceOwner)
		{
			systemBrick = (RENLAVO.SysDev.Architecture.DeviceBrick)serviceOwner;
		}

		#endregion

		#region Internal class

		/// <summary>
		/// Holds an immutable descriptor and unit pair set only by the constructor, with a single
		/// space as its separator constant.
		/// </summary>
		internal class ValueSetting
		{
			public ValueSetting(string descriptor, string unit)
			{
				Descriptor = descriptor;
				Unit = unit;
			}

			public string Descriptor { get; private set; }
			public string Unit { get; private set; }

			public const string UnitSeparator = " ";
		}

		#endregion

		#region Properties

		protected override IList<RENLAVO.SysDev.System.TopologyDescriptor> TopologyDescriptors
		{
			get
			{
				// With no kernel or no 'Drive' device, the port is null and is passed as null to
				// the TopologyBase helpers that take it.
				RENLAVO.SysDev.Architecture.DeviceBrick modbusDevice = this.kernel != null ? ServoUtils.GetDevice(this.kernel, "Drive") : null;
				ParametersManager.Architecture.IParametersManagerPort parametersManagerPort = (modbusDevice != null) ? modbusDevice.ParametersManager : null;
				
				List<RENLAVO.SysDev.System.TopologyDescriptor> descriptors = new List<RENLAVO.SysDev.System.TopologyDescriptor>();

				// With no configuration, an empty table is returned rather than a partial one.
				if (m_topologyConfig == null)
				{ 
					return descriptors; 
				}

				// Get the needed parameters
				ParametersManager.Valorizations.Parameters.IParameter driveIdentParameter = m_topologyConfig.GetSubConfiguration(@"Drive_Current").GetParameter(@"Drive_Identification");
				ParametersManager.Valorizations.Parameters.IParameter motorIdentParameter = m_topologyConfig.GetSubConfiguration(@"Motor_Current").GetParameter(@"Motor_Identification");

				// 1) Axis name
				descriptors.Add(new RENLAVO.SysDev.System.TopologyDescriptor("Axis Name :", TopologyBase.GetAxisName(parametersManagerPort)));
				// The third argument is a hex colour for the row: light grey marks the Structure
				// heading, and the lighter grey marks each Device heading.
				descriptors.Add(new RENLAVO.SysDev.System.TopologyDescriptor("Structure :", string.Empty, _COLOR_LIGHTGRAY));

				// 2) Drive info
				descriptors.Add(new RENLAVO.SysDev.System.TopologyDescriptor("Device", "Drive", _COLOR_LIGHTLIGHTGRAY));
				string driveRef = driveIdentParameter.GetAttribute("Drive_Reference").AsString();
				descriptors.Add(new RENLAVO.SysDev.System.TopologyDescriptor("Reference", driveRef));
				descriptors.Add(new RENLAVO.SysDev.System.TopologyDescriptor("SerialNumber", TopologyBase.GetDriveSerialNumber(this.systemBrick)));
				// Get the complete version (major => 1.4.1, or Minor => 1.4.1.10)
				string driveFwVers = driveIdentParameter.GetAttribute("Drive_Firmware version").AsString();
				string driveFwNumber = ServoUtils.GetFirmwareNumber(driveFwVers);
				// The major form is what the table shows; the fuller minor form is used only as a
				// lookup key for voltage and interface below.
				string driveFwVersMajor = ServoUtils.GetFirmwareVersion(driveFwVers, true);
				string driveFwVersMinor = ServoUtils.GetFirmwareVersion(driveFwVers, false);
				descriptors.Add(new RENLAVO.SysDev.System.TopologyDescriptor("FW-Number", driveFwNumber));
				descriptors.Add(new RENLAVO.SysDev.System.TopologyDescriptor("FW-Version", driveFwVersMajor));
				string vendorName = TopologyBase.GetDriveVendorName(this.systemBrick);
				descriptors.Add(new RENLAVO.SysDev.System.TopologyDescriptor("VendorName", vendorName));
				
				// 3) Motor info
				descriptors.Add(new RENLAVO.SysDev.System.TopologyDescriptor("Device", "Motor", _COLOR_LIGHTLIGHTGRAY));
				string motorRef = motorIdentParameter.GetAttribute("Motor_Reference").AsString();
				descriptors.Add(new RENLAVO.SysDev.System.TopologyDescriptor("Reference", motorRef));
				descriptors.Add(new RENLAVO.SysDev.System.TopologyDescriptor("SerialNumber", TopologyBase.GetMotorSerialNumber(parametersManagerPort)));
				// Process the Family name (3rdParty = >just keep 3rdParty)
				string motorFamily = motorIdentParameter.GetAttribute("Motor_Family").AsString();
				// Any family name that contains '3rdParty', even with other text around it, is
				// shortened to just '3rdParty'.
				if (motorFamily.Contains("3rdParty"))
					motorFamily = "3rdParty";
				// The motor section reuses the FW-Number label to show the family, and its
				// VendorName row is left empty.
				descriptors.Add(new RENLAVO.SysDev.System.TopologyDescriptor("FW-Number", motorFamily));
				// Process the FwVersion 
				descriptors.Add(new RENLAVO.SysDev.System.TopologyDescriptor("FW-Version", TopologyBase.GetMotorFirmwareVersion(parametersManagerPort, motorRef)));
				descriptors.Add(new RENLAVO.SysDev.System.TopologyDescriptor("VendorName", string.Empty));

				// 4) Other info
				descriptors.Add(new RENLAVO.SysDev.System.TopologyDescriptor("Voltage", TopologyBase.GetDriveVoltage(systemBrick.ParametersManager, driveRef, driveFwNumber, driveFwVersMinor)));
				descriptors.Add(new RENLAVO.SysDev.System.TopologyDescriptor("Rated Speed", TopologyBase.GetMotorRatedSpeed(parametersManagerPort)));
				descriptors.Add(new RENLAVO.SysDev.System.TopologyDescriptor("Rated torque", TopologyBase.GetMotorRatedTorque(parametersManagerPort)));
				descriptors.Add(new RENLAVO.SysDev.System.TopologyDescriptor("Maximum speed", TopologyBase.GetMotorMaximumSpeed(parametersManagerPort)));
				descriptors.Add(new RENLAVO.SysDev.System.TopologyDescriptor("Rated output power", TopologyBase.GetMotorRatedOutputPower(this.systemBrick, motorRef)));
				descriptors.Add(new RENLAVO.SysDev.System.TopologyDescriptor("Interface", TopologyBase.GetDisplayInterface(systemBrick.ParametersManager, driveRef, driveFwNumber, driveFwVersMinor)));
				descriptors.Add(new RENLAVO.SysDev.System.TopologyDescriptor("DTM Version :", TopologyBase.GetDTMVersion(this.kernel)));
				return descriptors;
			}
		}

		protected override string BrandImagePath
		{
			get
			{
				return _BRAND_IMAGE_PATH;
			}
		}

		protected override string DriveImagePath
		{
			get
			{
				// The literal removed by Replace is stripped from the domain ID, and the rest is
				// lowercased and put in place of %1; for example, that literal followed by 'AB12'
				// gives 'drive_lxmab12.png'.
				return _DRIVE_IMAGE_PATH.Replace("%1", this.kernel.DomainId.Replace("Lexium", string.Empty).ToLower());
			}
		}

		#endregion

		#region Private

		const string _BRAND_IMAGE_PATH = @"ManufacturerLogo.png";
		const string _DRIVE_IMAGE_PATH = @"drive_lxm%1.png"; 
		const string _COLOR_LIGHTLIGHTGRAY = "#F0F0F0";
		const string _COLOR_LIGHTGRAY = "#C0C0C0";
		private RENLAVO.SysDev.Architecture.DeviceBrick systemBrick;

		#endregion
	}
}
