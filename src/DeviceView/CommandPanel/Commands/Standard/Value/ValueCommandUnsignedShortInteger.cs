using System;
using System.Globalization;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;

using DeviceView.CommandPanel.Commands.Generic;
using DeviceView.CommandPanel.Commands.Generic.InterfaceComponent;
using DeviceView.CommandPanel.Commands.Generic.Value;
using DeviceView.CommandPanel.Commands.Generic.Value.GraphicalInterface;

namespace DeviceView.CommandPanel.Commands.Standard.Value
	{
	#region ValueCommandUnsignedShortInteger

	/// <summary>
	/// Class ValueCommand. Reprensents a  standard "Value" command providing simple way to modify a value for an application of a device on a network.
	/// The command is an unsigned short integer value type.
	/// </summary>
	public class ValueCommandUnsignedShortInteger : ValueCommandBase<UInt16>
		{
		#region constants

		private const String  _FunctionNameGetValueFromStringValue  = "GetValueFromStringValue";
		private const String  _FunctionNameConfigurationXsdFilePath  = "ConfigurationXsdFilePath";
		private const String  _ErrorMsgCanNotGetValueFromStringValue  = "{0}-{1} : can not get value of type \"{2}\" from string value \"{3}\".";
		private const String  _ErrorMsgNoTool  = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";
		protected const String _ValueCommandStandardConfigurationXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Commands\Standard\Value\ValueCommandStandardConfigurationSchema.xsd";
		private const String _RootXmlNodeName = "ValueCommandStandardConfiguration";
		#endregion constants
		#region fields
		private CommandValueUnsignedShortIntegerInterfaceComponentDefault valueInterfaceComponent;
		#endregion fields

		#region constructors

		/// <summary>
		/// Create a ValueCommandUnsignedShortInteger instance.
		/// </summary>
		/// <param name="commandId">The identifier of the command.</param>
		/// <param name="kernel">The application kernel to which the command is bound.</param>
		public ValueCommandUnsignedShortInteger (String commandId, IKernel kernel)
			: base (commandId, kernel)
		{
				// Created before Initialize runs, because Initialize registers this component with
				// InternalSenderTool.
				valueInterfaceComponent = new CommandValueUnsignedShortIntegerInterfaceComponentDefault(kernel);
				ConfigurationRootNodeName = _RootXmlNodeName;
                // Cleared after construction so this command's value is not updated from the
                // component's no-attribute path.
                this.valueInterfaceComponent.UpdateValueFromNoAttributeAllowed = false;
		}
		#endregion constructors

		#region properties

		protected CommandValueUnsignedShortIntegerInterfaceComponentDefault  ValueCommandInterfaceComponent
			{
				get { return valueInterfaceComponent; }
			}
		#endregion properties
		#region protected functions

		/// <summary>
		/// Get the interface component that holds the value of the command.
		/// </summary>
		/// <returns>The interface component of the command.</returns>
		protected override CommandValueInterfaceComponentBase<UInt16> GetValueCommandInterfaceComponent ()
		{
			return ValueCommandInterfaceComponent;
		}

		/// <summary>
		/// Check if the text value represents a valid value for the UInt16 value that is associated to the command.
		/// </summary>
		/// <param name="textValue">The string value to check.</param>
		/// <returns><b>True</b> if the textValue is valid and the corresponding "real" value can be created, otherwise <b>false</b>.</returns>
		protected override bool StringValueIsValid (String textValue)
			{
				// TryParse uses the current culture, while GetValueFromStringValue parses with the
				// invariant culture, so the two can disagree on text with group separators.
				UInt16  value;
				return UInt16.TryParse (textValue, out value);
			}

		/// <summary>
		/// Convert a string value into a short integer value. Fire an error if the string is not valid.
		/// </summary>
		/// <param name="textValue">The string value to convert.</param>
		/// <returns>The converted value in case of valid string, otherwise 0.</returns>
		protected override UInt16 GetValueFromStringValue (String textValue)
		{
            // Stays 0 when the text is null or empty, or when parsing fails and the error is
            // reported through the tool, so callers cannot tell a parsed "0" from a rejected
            // input.
            UInt16  value = 0;

			if (!String.IsNullOrEmpty (textValue))
				{
				try
					{
                        // Invariant culture matches GetStringValueFromValue, so a value written
                        // out parses back the same whatever the user's locale; "65536" or "-1"
                        // raises OverflowException, "12a" FormatException.
                        value = UInt16.Parse (textValue, CultureInfo.InvariantCulture);
					}
				catch (FormatException format)
					{
					// With a tool the error is only reported and 0 is returned; without one the
					// exception is rethrown to the caller.
					if (Tool != null)
						Tool.Kernel.ServicesManager.NotifyError (ErrorLevel.Error, format.Message);
					else
						throw format;
					}
				catch (OverflowException over)
					{
					if (Tool != null)
						Tool.Kernel.ServicesManager.NotifyError (ErrorLevel.Error, over.Message);
					else
						throw over;
					}
				}
			else
				{
				// Null or empty text is reported only when a tool exists; without one the method
				// returns 0 silently, unlike the parse failures above.
				String	errorMsg = String.Format (CultureInfo.InvariantCulture, _ErrorMsgCanNotGetValueFromStringValue, GetType ().FullName, _FunctionNameGetValueFromStringValue, typeof (UInt16).FullName, textValue);
                
				if (Tool != null)
					Tool.Kernel.ServicesManager.NotifyError (ErrorLevel.Error, errorMsg);
				}

				return  value;
			}


		/// <summary>
		/// Compute the command text value that corresponds to a given value.
		/// </summary>
		/// <param name="value">The value for which the corresponding command text value is returned.</param>
		/// <returns>The command text value that corresponds to <param name="value"></param>.</returns>
		protected override String GetStringValueFromValue (UInt16 value)
			{
				return value.ToString (CultureInfo.InvariantCulture);
			}

		/// <summary>
		/// The path to the data file that constains the XSD schema used to validate the configuration if required. Null when no tool has been provided.
		/// </summary>
		protected override String  ConfigurationXsdFilePath
			{
			get
				{
				String  fullPath = null;

				// The relative schema path is resolved through the tool, so the property is null
				// until a tool is provided.
				if (Tool != null)
					fullPath = Tool.GetFullAbsoluteDataPath (null, _ValueCommandStandardConfigurationXsdPath);

				return fullPath;
				}
			}

		/// <summary>
		/// Create the <see href="DeviceView.CommandPanel.Commands.Generic.ICommandBaseGraphicalInterface">ICommandBaseGraphicalInterface</see> that is associated to this command instance.
		/// </summary>
		/// <returns>A new graphical interface for this command.</returns>
		protected override ICommandBaseGraphicalInterface  CreateGraphicalInterface ()
			{ 
			// A new interface is returned on each call; the base class decides when to call it and
			// which instance to keep.
			return new ValueCommandUnsignedShortIntegerDefaultGraphicalInterface ();
			}

		#endregion protected functions

		#region public functions
		/// <summary>
		/// Do what's necessary to initialize the command when its parent array has become fully operationnal (e.g. : its graphicalInterface has be created).
		/// </summary>
		public override void Initialize ()
		{
			// The base runs first so the graphical interface and tool exist before registration
			// and the title picture settings below.
			base.Initialize ();
			InternalSenderTool.RegisterInternalSender (this.ValueCommandInterfaceComponent);

			// The interface may still be absent here, so the title picture settings are applied
			// only when it exists.
			if (this.GraphicalInterface != null)
				{
				// the title picture is automatically updated on the connection status of the command -> it can't be used directly for a command that can be commanded, so auto update is forced to false.
				this.GraphicalInterface.TitlePictureAutoUpdate = false;
				// Auto update stays off, but the picture is kept visible.
				this.GraphicalInterface.TitlePictureVisible = true;
				}
		}

		#endregion public functions
		}
	// Class ValueCommandUnsignedShortInteger
	#endregion ValueCommandUnsignedShortInteger
	}
