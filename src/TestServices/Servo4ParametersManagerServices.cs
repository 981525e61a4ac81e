/*
 * Extends the base parameters-manager service so that four value attributes of each parameter
 * (Value, FactoryValue, MaxValue, MinValue) are mirrored into sibling Displayed and Edited string
 * attributes, formatted by the grid's raw display mode. Conversions between raw, display-mode and
 * edit-mode text go through ParametersUtils, except for register attributes, which are kept as
 * plain unsigned decimal text. Change notifications flow through OnAttributeValueChanged, which
 * refreshes the mirrors, updates the ModifiedFS and ModifiedSave flags, maps the Synchronized
 * state onto the connection status, and otherwise forwards the change to the drive service across
 * the device tree. Writes are checked against a table of reset-group parameter values, filled on
 * the first write that touches that group, so that two of those parameters cannot hold the same
 * non-disabled value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Files;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;
using Servo4utils;

namespace TestServices
{
	public class Servo4ParametersManagerServices : ParametersManager.Services.ParametersManagerServices
	{
		#region Overriden base methods

		/// <summary>
		/// The owner is kept only if it is a system device brick; otherwise systemDevice stays null
		/// and the connection status property yields null.
		/// </summary>
		public Servo4ParametersManagerServices(ArchitectureLayer.Services.IServiceOwner serviceOwner)
			: base(serviceOwner)
		{
			systemDevice = serviceOwner as RENLAVO.SysDev.Architecture.SystemDeviceBrick;
		}

		protected override object[] DoExecute(params object[] arguments)
		{
			object[] returnValue;
			ParametersManager.Valorizations.Configurations.IConfiguration configuration = null;
			string action = "";

			// The custom action runs only with at least two arguments, the first being exactly the
			// action name and the second an IConfiguration; any other call, including the right
			// name with a wrong second argument, falls through to the base service unchanged.
			if (arguments.Length > 1)
			{
				action = arguments[0] as string;
				configuration = arguments[1] as ParametersManager.Valorizations.Configurations.IConfiguration;
				if (configuration == null || action != "Servo4InitializeDisplayedValues")
				{
					action = "";
				}
			}

			if (action == "Servo4InitializeDisplayedValues")
			{
				// Displayed values are filled before edited values, and the action returns a
				// single true without checking the individual updates.
				InitializeDisplayedValues(configuration);
				InitializeEditedValues(configuration);
				returnValue = new object[] {true};
			}
			else
			{
				returnValue = base.DoExecute(arguments);
			}

			return returnValue;
		}


		/// <summary>
		/// Initializes displayed values for members of specified configuration (and its sub-configurations).
		/// </summary>
		/// <param name="configuration">Configuration to initialize displayed values in.</param>
		private void InitializeDisplayedValues(ParametersManager.Valorizations.Configurations.IConfiguration configuration)
		{
			// Each parameter is handled for each of the four value IDs; missing attributes are
			// skipped, so a parameter with only a Value gets a single mirror.
			foreach (ParametersManager.Valorizations.Parameters.IParameter parameter in configuration.GetParameters())
			{
				foreach (string valueAttributeId in valueAttributeIds) // Do for each value attribute of the parameter
				{
					ParametersManager.Valorizations.Attributes.IExtendedAttribute valueAttribute =
						parameter.GetAttribute(valueAttributeId);
					if (valueAttribute != null)
					{
						// Update the displayed value
						UpdateDisplayedValue(valueAttribute, this);
					}
				}
			}

			// Recursion is depth-first, so sub-configurations at any depth are covered after their
			// parent's own parameters.
			foreach (ParametersManager.Valorizations.Configurations.IConfiguration subConfiguration in configuration.GetSubConfigurations())
			{
				InitializeDisplayedValues(subConfiguration);
			}
		}

		/// <summary>
		/// Follows the same walk as InitializeDisplayedValues but fills the Edited mirrors through
		/// UpdateEditedValue.
		/// </summary>
		private void InitializeEditedValues(ParametersManager.Valorizations.Configurations.IConfiguration configuration)
		{
			foreach (ParametersManager.Valorizations.Parameters.IParameter parameter in configuration.GetParameters())
			{
				foreach (string valueAttributeId in valueAttributeIds) // Do for each value attribute of the parameter
				{
					ParametersManager.Valorizations.Attributes.IExtendedAttribute valueAttribute =
						parameter.GetAttribute(valueAttributeId);
					if (valueAttribute != null)
					{
						// Update the edited value
						UpdateEditedValue(valueAttribute, this);
					}
				}
			}

			foreach (ParametersManager.Valorizations.Configurations.IConfiguration subConfiguration in configuration.GetSubConfigurations())
			{
				InitializeEditedValues(subConfiguration);
			}
		}

		/// <summary>
		/// Only when the sender implements IRowId with a row ID containing the editor group marker,
		/// and the attribute is one of the four value IDs, is the parent parameter's
		/// RawEditorDisplayMode text parsed as a FormatType, ignoring case. A missing or unparsable
		/// mode is logged and falls through to Default, as does every other sender or attribute.
		/// </summary>
		public static ParametersUtils.FormatType FormatToUse(object sender, ParametersManager.Valorizations.Attributes.IAttribute relatedAttribute)
		{
			if (sender != null && relatedAttribute != null)
			{
				// The check is specific to parameters displayed in TS ExtPSGridGrouping grid and with ID "Value", "MaxValue", "MinValue" or "FactoryValue".
				IRowId grid = sender as IRowId;
				if (grid != null &&
					grid.RowId.Contains("GRP#PM.Group.EDITOR") &&
					valueAttributeIds.Contains(relatedAttribute.Id))
				{
					ParametersManager.Valorizations.Parameters.IParameter parameter = relatedAttribute.Parent as ParametersManager.Valorizations.Parameters.IParameter;
					if (parameter != null)
					{
						ParametersManager.Valorizations.Attributes.IExtendedAttribute rawEditorDisplayModeAttribute = parameter.GetAttribute("RawEditorDisplayMode");
						if (rawEditorDisplayModeAttribute != null)
						{
							try
							{
								// For example, a RawEditorDisplayMode of 'default' in any letter
								// case parses to FormatType.Default; a parse failure goes to the
								// catch and then to the Default return below.
								return (ParametersUtils.FormatType)Enum.Parse(typeof(ParametersUtils.FormatType), rawEditorDisplayModeAttribute.AsString(), true);
							}
							catch (Exception ex)
							{
								Servo4Debug.DebugOutput.WriteError("RawEditorDisplayMode attribute is not invalid => Parameter " + relatedAttribute.Parent.Path);
								Servo4Debug.DebugOutput.WriteException(ex);
							}
						}
						else
						{
							Servo4Debug.DebugOutput.WriteError("RawEditorDisplayMode attribute is not defined => Parameter " + relatedAttribute.Parent.Path);
						}
					}
				}
			}

			// Otherwise return default format.
			return ParametersUtils.FormatType.Default;
		}

		/// <summary>
		/// The four conversions below all use FormatToUse, so the same attribute can show in a grid
		/// editor row in another format than elsewhere.
		/// </summary>
		protected override string GetDisplayModeValueOfAttribute(object sender, ParametersManager.Valorizations.Attributes.IAttribute relatedAttribute)
		{
			ParametersUtils.FormatType format = FormatToUse(sender, relatedAttribute);
			// Culture is fixed to invariant, so the decimal separator is always a dot whatever the
			// user's locale.
			return ParametersUtils.GetDisplayModeValue(relatedAttribute, null, CultureInfo.InvariantCulture, format);
		}

		protected override string GetEditModeValueOfAttribute(object sender, ParametersManager.Valorizations.Attributes.IAttribute relatedAttribute)
		{
			ParametersUtils.FormatType format = FormatToUse(sender, relatedAttribute);
			return ParametersUtils.GetEditModeValue(relatedAttribute, null, CultureInfo.InvariantCulture, format);
		}

		protected override string GetEditModeIncrementedValue(object sender, ParametersManager.Valorizations.Attributes.IAttribute relatedAttribute, string oldEditModeValue)
		{
			ParametersUtils.FormatType format = FormatToUse(sender, relatedAttribute);
			// Steps by one from the edit text currently shown, in the chosen format.
			return ParametersUtils.GetEditModeIncrementedValue(relatedAttribute, null, oldEditModeValue, CultureInfo.InvariantCulture, 1, format);
		}

		protected override string GetEditModeDecrementedValue(object sender, ParametersManager.Valorizations.Attributes.IAttribute relatedAttribute, string oldEditModeValue)
		{
			ParametersUtils.FormatType format = FormatToUse(sender, relatedAttribute);
			return ParametersUtils.GetEditModeDecrementedValue(relatedAttribute, null, oldEditModeValue, CultureInfo.InvariantCulture, 1, format);
		}

		/// <summary>
		/// Register attributes accept any text that parses as an unsigned 32-bit integer, with no
		/// range check: '4294967295' passes, while '-1' or '1.5' go on to the normal check. Other
		/// text is converted to a raw string first; a null conversion means out of range, otherwise
		/// the base class checks the raw value.
		/// </summary>
		protected override bool IsValueInRangeOfAttribute(object sender, ParametersManager.Valorizations.Attributes.IAttribute relatedAttribute, string editModeValueToCheck)
		{
			if (relatedAttribute is ParametersManager.Valorizations.Attributes.RegisterBaseAttribute &&
				uint.TryParse(editModeValueToCheck, out uint v ))
			{
				return true;
			}

			// Convert editMode value into raw-string value.
			bool inRange = false;
			string rawValue = ParametersUtils.GetRawStringValue(relatedAttribute, editModeValueToCheck, System.Globalization.CultureInfo.InvariantCulture);
			if (rawValue != null)
			{
				inRange = base.IsValueInRangeOfAttribute(sender, relatedAttribute, rawValue);
			}

			return inRange;
		}

		/// <summary>
		/// Writes EditMode value into attribute, without checking if it's different from current (DisplayMode value will be eventually calculated, and may be different).
		/// </summary>
		/// <param name="sender"> Optional sender object to use for new value assignement.</param>
		/// <param name="relatedAttribute">Attribute whose value is to be modified.</param>
		/// <param name="newEditModeValue">EditMode value to change for attribute.</param>
		/// <returns>true if no error (or exception) occurs.</returns>
		protected override bool WriteEditModeValueToAttribute(object sender, ParametersManager.Valorizations.Attributes.IAttribute relatedAttribute, string newEditModeValue)
		{
			bool result = false;
			try
			{
				// Until the reset-group table is filled, each write checks whether its parameter
				// belongs to the reset group of the DeviceParameters model; if so, every parameter
				// of that group is recorded with its Value's displayed text and initialLoad
				// becomes true, so later writes skip this lookup. Writes outside the group leave
				// the table empty and the check repeats next time.
				if (!initialLoad)
				{
					ParametersManager.Architecture.ParametersManagerBrick pmBrick = this.kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>(relatedAttribute.PMId);
					ParametersManager.Valorizations.Model.IModel model = pmBrick.GetModel("DeviceParameters");
					ParametersManager.Valorizations.Groups.IGroup group = model.GetGroup(RESET_GROUP_ID);

					if (group != null)
					{
						foreach (ParametersManager.Valorizations.Parameters.IParameter parameter in group.GetParameters())
						{
							// This lookup depends only on the written parameter, not on the loop
							// variable, so in one pass either every group parameter is recorded or
							// none is.
							ParametersManager.Valorizations.Parameters.IParameter resetGroupParameter = group.GetParameter(relatedAttribute.Parent.Id);
							// if the parameter is found in the reset group
							if (resetGroupParameter != null)
							{
								// get the "value" attribute
								string displayedValue = parameter.GetAttribute(Servo4ParametersManagerServices.ATTRIBUTE_VALUE).AsDisplayedValue();
								// initialize them both
								InitParameterValues(parameter.Id, displayedValue.ToString());
								initialLoad = true;
							}
						}
					}
				}

				// This must match the edit-mode text exactly, character for character, to be
				// treated as the shared disabled entry.
				string defaultVal = "(0x00) Disabled";

				// A duplicate is rejected only when the written parameter is one of the recorded
				// reset parameters, the new value already belongs to some other recorded parameter, and
				// the value is not the disabled entry, which any number of them may share.
				if (parameterValues.ContainsValue(newEditModeValue) && parameterValues.ContainsKey(relatedAttribute.Parent.Id) && parameterValues[relatedAttribute.Parent.Id] != newEditModeValue && newEditModeValue != defaultVal)
				{
					// If several recorded parameters hold the value, the loop leaves the last one
					// in dictionary enumeration order as the one named in the message.
					string parameter = "";
					foreach (KeyValuePair<string, string> x in parameterValues)
					{
						if (x.Value == newEditModeValue)
						{
							parameter = x.Key;
						}
					}
					string linkedParameter = "Value of " + parameter + " and " + relatedAttribute.Parent.Id + " should be different.";
					List<string> messages = new List<string> { linkedParameter };

					// The warning is shown before the attribute is rewritten.
					DisplayMessageBox(messages);

					ParametersUtils.FormatType format = FormatToUse(sender, relatedAttribute);
					// The attribute is rewritten with its previously recorded value, so the edit
					// is reverted; the table is left unchanged and result reflects this rewrite.
					// Example: with P1 holding 'A' and P2 holding 'B', writing 'A' to P2 warns and
					// writes 'B' back.
					result = ParametersUtils.WriteEditModeValue(sender, relatedAttribute, null, parameterValues[relatedAttribute.Parent.Id], CultureInfo.InvariantCulture, format);
				}

				else
				{
					// Only recorded reset-group parameters are tracked; writes to any other
					// parameter pass straight through without touching the table.
					if (parameterValues.ContainsKey(relatedAttribute.Parent.Id))
					{
						parameterValues[relatedAttribute.Parent.Id] = newEditModeValue;
					}

					ParametersUtils.FormatType format = FormatToUse(sender, relatedAttribute);
					result = ParametersUtils.WriteEditModeValue(sender, relatedAttribute, null, newEditModeValue, CultureInfo.InvariantCulture, format);
				}
			}
			catch (Exception e)
			{
				// Any exception, including one from the model lookup, is logged and reported as
				// false rather than rethrown.
				Servo4Debug.DebugOutput.WriteException(e);
			}
			return result;
		}

		/// <summary>
		/// Method to display messages in a message box.
		/// </summary>
		/// <param name="messages">List of messagesto be displayed</param>
		private void DisplayMessageBox(List<string> messages)
		{
			string title = "Error";
			// Builds a warning-styled dialog with a single OK button and no icon, titled Error; it
			// dereferences systemDevice, which must be set.
			RENLAVO.FM.MsgConf msgConfIn = new RENLAVO.FM.MsgConf(RENLAVO.FM.MsgIco.MsgIco_None, RENLAVO.FM.MsgStyle.MsgStyle_Warning, RENLAVO.FM.MsgBt.MsgBt_OK, title);

			this.systemDevice.FunctionManager.DisplayMessageDialogBox(msgConfIn, messages);
		}

		/// <summary>
		/// Records a parameter's value once; when the ID is already present, Dictionary.Add throws
		/// ArgumentException, which is logged, and false is returned.
		/// </summary>
		private bool InitParameterValues(string parameter, string value)
		{
			bool result = false;
			try
			{
				parameterValues.Add(parameter, value);

				result = true;
			}
			catch (ArgumentException e)
			{
				Servo4Debug.DebugOutput.WriteException(e);
			}

			return result;
		}

		/// <summary>
		/// Register attributes keep the raw text as their display text; other attributes are
		/// formatted by ParametersUtils in display mode (true), while the edit-mode twin below
		/// passes false.
		/// </summary>
		protected override string GetDisplayModeValueFromRawValue(object sender, ParametersManager.Valorizations.Attributes.IAttribute relatedAttribute, string rawValue)
		{
			string valueToConvert;

			if (relatedAttribute is ParametersManager.Valorizations.Attributes.RegisterBaseAttribute)
			{
				valueToConvert = rawValue;
			}
			else
			{
				valueToConvert = ParametersUtils.GetDisplayedValue(relatedAttribute, true, rawValue, null, CultureInfo.InvariantCulture, null);
			}

			return valueToConvert;
		}

		protected override string GetEditModeValueFromRawValue(object sender, ParametersManager.Valorizations.Attributes.IAttribute relatedAttribute, string rawValue)
		{
			string valueToConvert;

			if (relatedAttribute is ParametersManager.Valorizations.Attributes.RegisterBaseAttribute)
			{
				valueToConvert = rawValue;
			}
			else
			{
				valueToConvert = ParametersUtils.GetDisplayedValue(relatedAttribute, false, rawValue, null, CultureInfo.InvariantCulture, null);
			}

			return valueToConvert;
		}

		/// <summary>
		/// The unit label of the parent parameter, when it has one, is removed from the text, and
		/// conversion is typed by the parameter's Value attribute even when a sibling such as
		/// MinValue is converted. Example: '1500 rpm' with unit 'rpm' becomes '1500 ' before
		/// conversion. With no parent parameter or no Value attribute, the text is returned
		/// unchanged, unit included.
		/// </summary>
		protected override string GetRawValueFromDisplayModeValue(object sender, ParametersManager.Valorizations.Attributes.IAttribute relatedAttribute, string displayModeValue)
		{
			string value;
			string valueToConvert = displayModeValue;
			ParametersManager.Valorizations.Attributes.IAttribute refValueAttribute = null;

			if (relatedAttribute != null)
			{
				ParametersManager.Valorizations.Parameters.IParameter parameter = relatedAttribute.Parent as ParametersManager.Valorizations.Parameters.IParameter;
				if (parameter != null)
				{
					if (relatedAttribute.Id != ATTRIBUTE_VALUE)
					{
						refValueAttribute = parameter.GetAttribute(ATTRIBUTE_VALUE);
					}
					else
					{
						refValueAttribute = relatedAttribute;
					}

					ParametersManager.Valorizations.Attributes.IAttribute unitLabel = parameter.GetAttribute(PROPERTY_UNITLABEL);
					if (unitLabel != null && !string.IsNullOrEmpty(unitLabel.AsString()))
					{
						valueToConvert = displayModeValue.Replace(unitLabel.AsString(), string.Empty);
					}
				}
			}

			if (refValueAttribute != null)
			{
				value = ParametersUtils.GetRawStringValue(refValueAttribute, valueToConvert, System.Globalization.CultureInfo.InvariantCulture);
			}
			else
			{
				value = displayModeValue;
			}

			// Register attributes override everything above and are parsed from the original text
			// with no unit stripped, so any text that is not a plain unsigned integer yields '0'.
			if (relatedAttribute is ParametersManager.Valorizations.Attributes.RegisterBaseAttribute)
			{
				value = FakeTheRawValueForRegisterParameters(displayModeValue);
			}

			return value;
		}

		/// <summary>
		/// Register attributes are normalised to unsigned decimal text; all other attributes are
		/// converted by ParametersUtils.
		/// </summary>
		protected override string GetRawValueFromEditModeValue(object sender, ParametersManager.Valorizations.Attributes.IAttribute relatedAttribute, string editModeValue)
		{
			string valueToConvert;

			if (relatedAttribute is ParametersManager.Valorizations.Attributes.RegisterBaseAttribute)
			{
				valueToConvert = FakeTheRawValueForRegisterParameters(editModeValue);
			}
			else
			{
				valueToConvert = ParametersUtils.GetRawStringValue(relatedAttribute, editModeValue, System.Globalization.CultureInfo.InvariantCulture);
			}

			return valueToConvert;
		}

		/// <summary>
		/// Normalises text to an unsigned 32-bit decimal string: '42' stays '42', '007' becomes
		/// '7', and ' 7' becomes '7'. Anything that does not parse, such as '-1', '3.5' or a value
		/// above 4294967295, becomes '0'.
		/// </summary>
		private string FakeTheRawValueForRegisterParameters(string decimalValue)
		{
			uint value;
			string correctValue = "0";

			if (uint.TryParse(decimalValue, out value))
			{
				correctValue = value.ToString();
			}

			return correctValue;
		}

		#endregion

		#region Local methods

		/// <summary>
		/// Event handler for value change of specified attribute.
		/// </summary>
		protected override void OnAttributeValueChanged(object sender, ParametersManager.Valorizations.Attributes.IAttribute relatedAttribute)
		{
			// Specific to Modbus.
			string path = relatedAttribute.Path;

			// The Synchronized state maps onto the connection status: exactly 'YES' gives ONLINE,
			// and any other text gives OFFLINE. The early return means this change triggers no
			// mirror updates and no drive services.
			if (path == @"MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value")
			{
				if (relatedAttribute.AsString() == "YES")
				{
					ConnectionStatusAttribute.ChangeFromString(sender, "ONLINE");
				}
				else
				{
					ConnectionStatusAttribute.ChangeFromString(sender, "OFFLINE");
				}
				return;
			}

			// The steps below run in order: displayed mirror, then the unit-driven refresh of all
			// four mirrors, then the edited mirror, then the modified flags for Value only, and
			// last the drive service on each device; one attribute may go through several of
			// these.
			string id = relatedAttribute.Id;

			// If raw-value has changed, update displayed value.
			if (valueAttributeIds.Contains(id))
			{
				// Update displayed value to reflect new raw-value, using displayed unit.
				UpdateDisplayedValue(relatedAttribute, sender);
			}

			// If unit attribute has changed, update displayed values of all value attributes of parent parameter.
			if (id == PROPERTY_UNITLABEL)
			{
				// UnitLabel is not a value ID, so its change refreshes the displayed mirrors of
				// all four value attributes of its parameter; the edited mirrors are not refreshed
				// here.
				UpdateDisplayedValuesFromUnit(relatedAttribute, sender);
			}

			// If value has changed, update currently edited value.
			if (valueAttributeIds.Contains(id))
			{
				// Update edited value to reflect new raw-value, using displayed unit.
				UpdateEditedValue(relatedAttribute, sender);
			}

			// If value of extended attribute changed, update modified flags.
			if (id == ATTRIBUTE_VALUE)
			{
				// if change on AttributeValue (attributeName is the Default Value) parent type is extendedAttribute
				ParametersManager.Valorizations.Attributes.IExtendedAttribute valueAttribute = relatedAttribute as ParametersManager.Valorizations.Attributes.IExtendedAttribute;

				// Both flags need an extended attribute with a parent; the factory-difference flag
				// is computed before ModifiedSave is set.
				if (valueAttribute != null && valueAttribute.Parent != null)
				{
					UpdateModifiedFSFlag(valueAttribute, sender);
				}

				if (valueAttribute != null && valueAttribute.Parent != null)
				{
					UpdateModifiedSaveFlag(sender, valueAttribute);
				}
			}

			// Execute the drive PM services to have additionnal computings
			ExecutePMServicesOnSubDevices(sender, systemDevice, relatedAttribute);
		}

		/// <summary>
		/// Refreshes the displayed mirrors of the parameter that owns the changed unit label, and
		/// does nothing when the label's parent is not a parameter.
		/// </summary>
		private void UpdateDisplayedValuesFromUnit(ParametersManager.Valorizations.Attributes.IAttribute relatedAttribute, object sender)
		{
			ParametersManager.Valorizations.Parameters.IParameter parameter = relatedAttribute.Parent as ParametersManager.Valorizations.Parameters.IParameter;
			if (parameter != null)
			{
				foreach (string valueAttributeId in valueAttributeIds)
				{
					ParametersManager.Valorizations.Attributes.IAttribute valueAttribute = parameter.GetAttribute(valueAttributeId);
					if (valueAttribute != null)
					{
						// Update the displayed value
						UpdateDisplayedValue(valueAttribute, sender);
					}
				}
			}
		}

		/// <summary>
		/// Executes your services according to parameters modification
		/// </summary>
		private void ExecutePMServicesOnSubDevices(object sender, RENLAVO.SysDev.Architecture.IDeviceBrick device, ParametersManager.Valorizations.Attributes.IAttribute relatedAttribute)
		{
			// Walks the device tree depth-first from the given device: a device that offers the
			// drive service runs it with the same sender and attribute before its sub-devices are
			// visited, and a device without it is passed over while its children are still
			// visited.
			if (device.SynchronousServiceExists("Servo4DrivePMService"))
			{
				device.ExecuteSynchronousDeviceService("Servo4DrivePMService", sender, relatedAttribute);
			}

			foreach (RENLAVO.SysDev.Architecture.IDeviceBrick subDevice in device.SubDevices.Values)
			{
				ExecutePMServicesOnSubDevices(sender, subDevice, relatedAttribute);
			}
		}

		/// <summary>
		/// Marks the Value attribute and its DisplayedValue sibling as modified since save; this
		/// only ever sets the flag to true and never clears it, and either property is skipped if
		/// it is absent.
		/// </summary>
		private static void UpdateModifiedSaveFlag(object sender, ParametersManager.Valorizations.Attributes.IExtendedAttribute valueAttribute)
		{
			ParametersManager.Valorizations.IElement valueParent = valueAttribute.Parent;
				
			// DisplayedValue Attribute under Value
			ParametersManager.Valorizations.Attributes.StringAttribute displayAttribute = valueParent.GetChild(ATTRIBUTE_PATH_PREFIX + ATTRIBUTE_DISPLAYEDVALUE) as ParametersManager.Valorizations.Attributes.StringAttribute;
				
			ParametersManager.Valorizations.Attributes.IAttribute modifiedSaveExtAttrib = valueAttribute.GetProperty(PROPERTY_MODIFIEDSAVE);
			ParametersManager.Valorizations.Attributes.IAttribute modifiedSaveAttrib = null;
			if (displayAttribute != null)
			{
				modifiedSaveAttrib = displayAttribute.GetProperty(PROPERTY_MODIFIEDSAVE);
			}

			if (modifiedSaveExtAttrib != null)
			{
				modifiedSaveExtAttrib.ChangeFrom(sender, true);
			}

			if (modifiedSaveAttrib != null)
			{
				modifiedSaveAttrib.ChangeFrom(sender, true);
			}
		}


		/// <summary>
		/// Formats the current value in display mode and writes it to the sibling whose ID is
		/// 'Displayed' plus the attribute ID, for example ATB#DisplayedMaxValue for MaxValue.
		/// Nothing is written when that sibling is missing or is not a StringAttribute, and null
		/// input is ignored.
		/// </summary>
		private static void UpdateDisplayedValue(ParametersManager.Valorizations.Attributes.IAttribute relatedAttribute, object sender)
		{
			string displayedValue = string.Empty;
			if (relatedAttribute != null)
			{
				// Update displayed value to reflect new value, using displayed unit.
				displayedValue = ParametersUtils.GetDisplayedValue(relatedAttribute, true, relatedAttribute.AsDisplayedValue(), relatedAttribute.AsObject(), CultureInfo.InvariantCulture, null);
				ParametersManager.Valorizations.IElement valueParent = relatedAttribute.Parent;
				string displayIdPath = ATTRIBUTE_PREFIX_DISPLAYED + relatedAttribute.Id;

				ParametersManager.Valorizations.Attributes.StringAttribute displayAttribute = valueParent.GetChild(ATTRIBUTE_PATH_PREFIX + displayIdPath) as ParametersManager.Valorizations.Attributes.StringAttribute;
				if (displayAttribute != null)
				{
					displayAttribute.ChangeFromString(sender, displayedValue); 
				}
			}
		}

		/// <summary>
		/// Edit-mode counterpart of UpdateDisplayedValue that writes to 'Edited' plus the ID, for
		/// example ATB#EditedValue; unlike it, this method has no null check, so the attribute must
		/// not be null.
		/// </summary>
		private static void UpdateEditedValue(ParametersManager.Valorizations.Attributes.IAttribute relatedAttribute, object sender)
		{
			// Update edited value to reflect new raw-value, using displayed unit.
			string editedValue = ParametersUtils.GetDisplayedValue(relatedAttribute, false, relatedAttribute.AsDisplayedValue(), relatedAttribute.AsObject(), CultureInfo.InvariantCulture, null);
			ParametersManager.Valorizations.IElement valueParent = relatedAttribute.Parent;
			string editedIdPath = ATTRIBUTE_PREFIX_EDITED + relatedAttribute.Id;

			ParametersManager.Valorizations.Attributes.StringAttribute editedAttribute = valueParent.GetChild(ATTRIBUTE_PATH_PREFIX + editedIdPath) as ParametersManager.Valorizations.Attributes.StringAttribute;
			if (editedAttribute != null)
			{
				editedAttribute.ChangeFromString(sender, editedValue);
			}
		}


		/// <summary>
		/// Sets ModifiedFS on the Value attribute and on its DisplayedValue sibling to whether
		/// Value differs from FactoryValue as plain strings. Value '12' with factory '10' gives
		/// true, '10' with '10' gives false, '10' with '10.0' gives true, and a parameter without
		/// FactoryValue always gives false.
		/// </summary>
		private static void UpdateModifiedFSFlag(ParametersManager.Valorizations.Attributes.IExtendedAttribute valueAttribute, object sender)
		{
			ParametersManager.Valorizations.IElement valueParent = valueAttribute.Parent;

			// DisplayedValue Attribute under Value
			ParametersManager.Valorizations.Attributes.StringAttribute displayAttribute = valueParent.GetChild(ATTRIBUTE_PATH_PREFIX + ATTRIBUTE_DISPLAYEDVALUE) as ParametersManager.Valorizations.Attributes.StringAttribute;
			// FactoryValue Attribute under Value
			ParametersManager.Valorizations.Attributes.IAttribute factoryValAttrib = valueParent.GetChild(ATTRIBUTE_PATH_PREFIX + ATTRIBUTE_FACTORYVALUE) as ParametersManager.Valorizations.Attributes.IAttribute;
			
			// ModifiedFS Property under Value
			ParametersManager.Valorizations.Attributes.IAttribute modifiedFSExtAttrib = valueAttribute.GetProperty(PROPERTY_MODIFIEDFS);

			//ModifiedFS Property under DisplayedValue
			ParametersManager.Valorizations.Attributes.IAttribute modifiedFSAttrib = null;
			if (displayAttribute != null)
			{
				modifiedFSAttrib = displayAttribute.GetProperty(PROPERTY_MODIFIEDFS);
			}
						

			bool isModified = false;
			if (factoryValAttrib != null)
			{
				isModified = (valueAttribute.AsString() != factoryValAttrib.AsString());
			}

			if (modifiedFSExtAttrib != null)
            {
                modifiedFSExtAttrib.ChangeFrom(sender, isModified);
            }

			if (modifiedFSAttrib != null)
			{
				modifiedFSAttrib.ChangeFrom(sender, isModified);
			}		
		}
		#endregion

		#region Variables

		 
		/// <summary>
		/// Stays false until a write to one of the reset-group parameters fills the table, and is
		/// never reset afterwards.
		/// </summary>
		private bool initialLoad;
		private RENLAVO.SysDev.Architecture.SystemDeviceBrick systemDevice;
		/// <summary>
		/// These are the attribute IDs treated as values: they get Displayed and Edited mirrors and
		/// grid formatting.
		/// </summary>
		private static readonly List<string> valueAttributeIds = new List<string> {"Value", "FactoryValue", "MaxValue", "MinValue"};
		/// <summary>
		/// Holds the recorded edit-mode value for each reset-group parameter ID and is used to keep
		/// those parameters' values distinct.
		/// </summary>
		private Dictionary<string, string> parameterValues = new Dictionary<string, string>();

        private ParametersManager.Valorizations.Attributes.IAttribute connexionStatusAttribute = null;
        /// <summary>
        /// Looked up lazily from the extra-data parameters manager and cached; while systemDevice
        /// is null or the lookup finds nothing, it returns null and retries on the next access.
        /// </summary>
        private ParametersManager.Valorizations.Attributes.IAttribute ConnectionStatusAttribute
        {
            get
            {
                if (systemDevice != null && connexionStatusAttribute == null)
                {
                    connexionStatusAttribute = systemDevice.ExtraDataParametersManager.GetAttribute(@"MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value");
                }
                return (connexionStatusAttribute);
            }
        }

		private const string ATTRIBUTE_DISPLAYEDVALUE = "DisplayedValue";
		private const string ATTRIBUTE_FACTORYVALUE = "FactoryValue";
		private const string ATTRIBUTE_MAXVALUE = "MaxValue";
		private const string ATTRIBUTE_MINVALUE = "MinValue";
		/// <summary>
		/// This prefix turns an attribute ID into a child path for GetChild, for example 'ATB#'
		/// plus 'DisplayedValue'.
		/// </summary>
		private const string ATTRIBUTE_PATH_PREFIX = "ATB#";
		private const string ATTRIBUTE_PREFIX_DISPLAYED = "Displayed";
		private const string ATTRIBUTE_PREFIX_EDITED = "Edited";
		private const string ATTRIBUTE_VALUE = "Value";
		private const string PROPERTY_MODIFIEDFS = "ModifiedFS";
		private const string PROPERTY_MODIFIEDSAVE = "ModifiedSave";
		private const string PROPERTY_UNITLABEL = "UnitLabel";
		/// <summary>
		/// Names the group in the DeviceParameters model whose parameters must hold distinct
		/// values.
		/// </summary>
		private const string RESET_GROUP_ID = "ModbusSL_ResetDIParameters";

		#endregion
	}
}
