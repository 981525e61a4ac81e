using System;
using System.Xml;
using System.Windows.Forms;

using Tools;
using Tools.Xml;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;

using ParametersManager.Valorizations.Attributes;
using ParametersManager.Services;

namespace DeviceView.CommandPanel.Commands.Generic.InterfaceComponent
{
	/// <summary>
	/// Derived classes supply the comparisons ValuesAreEquals, ValueIsGreater and ValueIsLower.
	/// They may override the empty Update...Interface hooks to push values into their controls, and
	/// the Convert... methods to adapt values exchanged with the main value attribute. Everything
	/// else here is shared bookkeeping that derived classes reach through the Set methods and the
	/// attribute properties.
	/// </summary>
	public abstract class CommandValueInterfaceComponentBase<CommandValueType>
		: CommandInterfaceComponentBase
	{
		#region Internal services

		/// <summary>
		/// Created once in the constructor with this component as owner. Each attribute is
		/// registered with it while bound and unregistered when replaced, and its
		/// GetSenderForOutside is applied to the sender before most events here are raised and
		/// before most attribute writes.
		/// </summary>
		InternalSenderTool internalSenderTool;
		protected InternalSenderTool InternalSenderTool
		{
			get
			{
				return internalSenderTool;
			}
		}

		#endregion

		#region Accessors

		#region Value

		// Value internal data

		// Default value
		CommandValueType valueTypeDefaultValue;
		/// <summary>
		/// Holds default(CommandValueType) unless a derived class assigns it. It is the reset value
		/// used when a bound value, minimum or maximum attribute is detached by assigning null.
		/// </summary>
		protected CommandValueType ValueTypeDefaultValue
		{
			get
			{
				return valueTypeDefaultValue;
			}
			set
			{
				valueTypeDefaultValue = value;
			}
		}

		// Access

		CommandValueType value;

		// Fields
		private bool valueInterfaceUpdateAllowed = true;
		public bool ValueInterfaceUpdateAllowed
		{
			get
			{
				return valueInterfaceUpdateAllowed;
			}
			set
			{
				valueInterfaceUpdateAllowed = value;
			}
		}

		// Attribute
		ParametersManager.Valorizations.Attributes.IAttribute valueAttribute;
		/// <summary>
		/// False until ValueAttribute is first assigned. This makes the first assignment run the
		/// full binding logic even when it assigns null or the same reference the field already
		/// holds.
		/// </summary>
		bool valueAttributeInitialized;

		/// <summary>
		/// Gates UpdateValueAttribute. When false, local value changes are no longer written back
		/// to the bound value attribute, while reading from that attribute still works.
		/// </summary>
		bool valueAttributeUpdateAllowed = true;
		/// <summary>
		/// Gates reading the attribute's value, both when ValueAttribute is assigned and when the
		/// bound attribute raises ValueChanged. When false the component keeps its own value and
		/// ignores the attribute's.
		/// </summary>
		bool updateValueFromAttributeAllowed = true;
		/// <summary>
		/// Gates the reset to ValueTypeDefaultValue when a previously bound value attribute is
		/// replaced by null.
		/// </summary>
		bool updateValueFromNoAttributeAllowed = true;

		// ValueCommandDataId

		// Field
		string valueCommandDataId;
		/// <summary>
		/// Starts false, so no CommandData entry is written until a caller turns it on. Turning it
		/// on through the property immediately tries to write the current value.
		/// </summary>
		bool updateValueCommandDataAllowed;

		// Accessors
		public bool ValueAttributeInitialized
		{
			get
			{
				return valueAttributeInitialized;
			}
		}

		public bool ValueAttributeUpdateAllowed
		{
			get
			{
				return valueAttributeUpdateAllowed;
			}
			set
			{
				valueAttributeUpdateAllowed = value;
			}
		}

		public bool UpdateValueFromAttributeAllowed
		{
			get
			{
				return updateValueFromAttributeAllowed;
			}
			set
			{
				updateValueFromAttributeAllowed = value;
			}
		}

		public bool UpdateValueFromNoAttributeAllowed
		{
			get
			{
				return updateValueFromNoAttributeAllowed;
			}
			set
			{
				updateValueFromNoAttributeAllowed = value;
			}
		}

		public string ValueCommandDataId
		{
			get
			{
				return valueCommandDataId;
			}
			set
			{
				// A change is detected when a non-null id differs from the current one, or when
				// null replaces a non-empty id. Example: current "" and new null counts as no
				// change, so the empty id stays. Current "A" and new null removes entry "A" (when
				// allowed and a Tool exists) and stores null, after which UpdateValueCommandData
				// has no id to write under.
				if (((value != null) && (!value.Equals(ValueCommandDataId)))
					|| ((value == null) && (!string.IsNullOrEmpty(ValueCommandDataId))))
				{
					// Remove current value command data
					if ((UpdateValueCommandDataAllowed)
						&& (ValueCommandDataId != null)
						&& (Tool != null))
					{
						// The old key is removed before the id changes because nothing refers to
						// it afterwards. UpdateValueCommandData then writes under the new id only.
						bool containsValueCommandDataId = Tool.CommandData.ContainsKey(ValueCommandDataId);

						if (containsValueCommandDataId)
						{
							Tool.CommandData.Remove(ValueCommandDataId);
						}
					}

					// Modify value
					valueCommandDataId = value;

					// Create new value command data
					UpdateValueCommandData();
				}
			}
		}

		public bool UpdateValueCommandDataAllowed
		{
			get
			{
				return updateValueCommandDataAllowed;
			}
			set
			{
				// Only a real change triggers the resync. Switching on writes the current value
				// under ValueCommandDataId if the component is enabled, and switching off removes
				// the entry.
				if (value != updateValueCommandDataAllowed)
				{
					// Modify value
					updateValueCommandDataAllowed = value;

					// Update value command data
					UpdateValueCommandData();
				}
			}
		}

		/// <summary>
		/// Makes CommandData reflect the component state. When updates are allowed and the
		/// component is enabled, the current value is stored under ValueCommandDataId, overwriting
		/// or adding. Otherwise any existing entry for that id is removed. Nothing happens without
		/// an id or a Tool. It runs on each value change, on enable changes, and whenever the id or
		/// the permission changes.
		/// </summary>
		protected void UpdateValueCommandData()
		{
			bool isEnabled = GetEnabled();

			if ((UpdateValueCommandDataAllowed) && (isEnabled != false))
			{
				// Update or add value command data if possible
				if ((ValueCommandDataId != null)
					&& (Tool != null))
				{
					bool containsValueCommandDataId = Tool.CommandData.ContainsKey(ValueCommandDataId);

					if (containsValueCommandDataId)
					{
						// Overwriting through the indexer keeps a single entry per id across
						// repeated value changes.
						Tool.CommandData[ValueCommandDataId] = GetValue();
					}
					else
					{
						Tool.CommandData.Add(ValueCommandDataId, GetValue());
					}
				}
			}
			else
			{
				// Remove value command data if possible
				if ((ValueCommandDataId != null)
					&& (Tool != null))
				{
					// Disabling the component or disallowing updates takes the value out of
					// CommandData rather than leaving the last one in place, so other readers of
					// CommandData find no value for this component.
					bool containsValueCommandDataId = Tool.CommandData.ContainsKey(ValueCommandDataId);

					if (containsValueCommandDataId)
					{
						Tool.CommandData.Remove(ValueCommandDataId);
					}
				}
			}
		}

		// Methods
		public abstract bool ValuesAreEquals(CommandValueType value1, CommandValueType value2);

		// Getting
		public CommandValueType GetValue()
		{
			return value;
		}

		// Setting
		public void SetValue(object sender, CommandValueType newValue)
		{
			// Public entry point. It passes fromAttribute as false, so a bound value attribute
			// receives the new value unless the sender is that attribute.
			SetValue(sender, newValue, false);
		}
		/// <summary>
		/// Common setter for local and attribute-driven changes. A change requested by the
		/// component itself is ignored, and a value equal by ValuesAreEquals raises nothing.
		/// Otherwise the field is stored before OnValueChanged runs, so handlers that call GetValue
		/// already see the new value. fromAttribute tells OnValueChanged not to write the value
		/// back to its source.
		/// </summary>
		protected void SetValue(object sender, CommandValueType newValue, bool fromAttribute)
		{
			if (sender != this)
			{
				bool sameValues = ValuesAreEquals(GetValue(), newValue);

				if (false == sameValues)
				{
					// Update value
					this.value = newValue;

					// Notify value change
					OnValueChanged(sender, GetValue(), fromAttribute);
				}
			}
		}

		/// <summary>
		/// Raised last in OnValueChanged, after the interface, attribute, CommandData and service
		/// steps, with the sender mapped by InternalSenderTool.
		/// </summary>
		public event ValueEventHandler ValueChanged;

		// Attribute
		public ParametersManager.Valorizations.Attributes.IAttribute ValueAttribute
		{
			get
			{
				return valueAttribute;
			}
			set
			{
				// After the first assignment, assigning the same attribute again does nothing, so
				// an unchanged binding is neither re-read nor re-announced. The other attribute
				// properties have no such shortcut.
				bool newValue = (this.ValueAttribute != value) || (ValueAttributeInitialized == false);
				valueAttributeInitialized = true;

				if (newValue)
				{
					// Release formerly observed attribute
					if (valueAttribute != null)
					{
						// The old attribute is unregistered and its handler removed before the new
						// one is attached, so at most one value attribute feeds this component.
						InternalSenderTool.UnregisterInternalSender(valueAttribute);
						valueAttribute.ValueChanged -= ValueAttributeValueChanged;
					}

					// Register new observed attribute
					if (value != null)
					{
						// Update attribute
						valueAttribute = value;

						// Registration with InternalSenderTool happens before the first read,
						// whose sender is this attribute. The subscription routes later attribute
						// changes into SetValue.
						InternalSenderTool.RegisterInternalSender(valueAttribute);
						valueAttribute.ValueChanged += ValueAttributeValueChanged;
					}

					// Notify attribute change
					if (ValueAttributeChanged != null)
					{
						// Observers learn of the new binding before the value is read from it, so
						// any ValueChanged caused by that read arrives after
						// ValueAttributeChanged.
						ValueAttributeChanged(this.InternalSenderTool.GetSenderForOutside(this), valueAttribute);
					}

					// Update value
					if (value != null)
					{
						try
						{
							if (UpdateValueFromAttributeAllowed)
							{
								// The attribute itself is the sender and fromAttribute is true, so
								// the value read is not written back. An unchanged value raises no
								// ValueChanged.
								CommandValueType castValue = ReadValueFromAttribute(this.ValueAttribute);
								SetValue(valueAttribute, castValue, true);
							}
						}
						catch (InvalidCastException e)
						{
							// A value that cannot be cast is reported through the kernel's error
							// service at medium level when a Tool exists. Without a Tool the
							// exception propagates to whoever assigned the property.
							if (Tool != null)
							{
								// Inform
								Tool.Kernel.ServicesManager.NotifyError(ErrorLevel.Medium, e.Message);
							}
							else
							{
								throw e;
							}
						}
					}
					else
					{
						// Assigning null resets the value only if an attribute was bound and
						// UpdateValueFromNoAttributeAllowed is set. The reset uses
						// InternalSenderTool as sender; the constructor registered it, and it is
						// not this component, so the sender check in SetValue lets it through.
						if ((valueAttribute != null) && (UpdateValueFromNoAttributeAllowed))
						{
							SetValue(InternalSenderTool, ValueTypeDefaultValue);
						}

						// Update attribute
						valueAttribute = null;
					}
				}
			}
		}

		// Update
		protected virtual void UpdateValueAttribute(object sender, CommandValueType newValue)
		{
			// Writes a local change back to the bound attribute through WriteValueToAttribute. It
			// is skipped for changes from the component itself, when write-back is disabled, when
			// nothing is bound, and when the change came from this very attribute, which keeps an
			// attribute event from echoing into the same attribute.
			if ((sender != this)
				&& (false != valueAttributeUpdateAllowed)
				&& (this.valueAttribute != null)
				&& (sender != this.valueAttribute))
			{
				// Update attribute
				WriteValueToAttribute(newValue, this.ValueAttribute, InternalSenderTool.GetSenderForOutside(sender));
			}
		}

		/// <summary>
		/// Empty hook for derived classes to show the new value in their controls. It runs first in
		/// OnValueChanged, before the attribute is written.
		/// </summary>
		protected virtual void UpdateValueInterface(object sender, CommandValueType newValue)
		{
		}

		/// <summary>
		/// Overridable step of OnValueChanged. The default ignores its arguments and resyncs
		/// CommandData from the stored value.
		/// </summary>
		protected virtual void UpdateValueCommandData(object sender, CommandValueType newValue)
		{
			UpdateValueCommandData();
		}

		// Event
		public event AttributeEventHandler ValueAttributeChanged;

		/// <summary>
		/// Fixed order of side effects after the stored value changes: interface hook, write-back
		/// (skipped for attribute-driven changes), CommandData, value change service, then the
		/// ValueChanged event. Because CommandData is updated before the service runs, the service
		/// receives CommandData already holding the new value when mirroring is active.
		/// </summary>
		protected virtual void OnValueChanged(object sender, CommandValueType newValue, bool fromAttribute)
		{
			// Update interface
			UpdateValueInterface(sender, newValue);

			// Update attribute
			if (!fromAttribute)
			{
				UpdateValueAttribute(sender, newValue);
			}

			// Update value command data
			UpdateValueCommandData(sender, newValue);

			// Launch service
			LaunchValueChangeService();

			// Notify value change to observers
			if (ValueChanged != null)
			{
				// Subscribers receive the mapped sender, not necessarily the object that called
				// SetValue.
				ValueChanged(
					this.InternalSenderTool.GetSenderForOutside(sender),
					newValue);
			}
		}

		// Update from attribute
		void ValueAttributeValueChanged(object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute)
		{
			// Handler for the bound attribute's ValueChanged. The event sender becomes the
			// SetValue sender, so a change whose sender is this component is dropped.
			// fromAttribute true keeps the value from being written back.
			if (sender != this)
			{
				try
				{
					if (UpdateValueFromAttributeAllowed)
					{
						CommandValueType castValue = ReadValueFromAttribute(attribute);
						SetValue(sender, castValue, true);
					}
				}
				catch (InvalidCastException e)
				{
					// Same reporting rule as in the ValueAttribute setter: notify through the
					// Tool's kernel when possible, otherwise rethrow out of the attribute's event.
					if (Tool != null)
					{
						// Inform
						Tool.Kernel.ServicesManager.NotifyError(ErrorLevel.Medium, e.Message);
					}
					else
					{
						throw e;
					}
				}
			}
		}
		/// <summary>
		/// The default conversion is a plain cast. For a value type this needs the boxed object to
		/// hold exactly that type: a boxed int read by a double component throws
		/// InvalidCastException, which the callers report or rethrow. Override it to convert
		/// between types.
		/// </summary>
		protected virtual CommandValueType ConvertValueFromAttributeValue(object attributeValue)
		{
			return (CommandValueType)attributeValue;
		}
		/// <summary>
		/// Used for the main value only. The minimum and maximum cast AsObject() directly, so they
		/// bypass any override of ConvertValueFromAttributeValue.
		/// </summary>
		protected virtual CommandValueType ReadValueFromAttribute(ParametersManager.Valorizations.Attributes.IAttribute attribute)
		{
			// Get object value
			object attributeValue = attribute.AsObject();

			// convert attribute value into value
			return ConvertValueFromAttributeValue(attributeValue);
		}

		// Update attribute
		protected virtual object ConvertValueToAttributeValue(CommandValueType value)
		{
			// Identity by default. Override it together with ConvertValueFromAttributeValue when
			// the attribute stores a different type than CommandValueType.
			return value;
		}
		protected virtual void WriteValueToAttribute(CommandValueType value, ParametersManager.Valorizations.Attributes.IAttribute attribute, object sender)
		{
			// Used for the main value only. The minimum and maximum write their raw value with
			// ChangeFrom and bypass ConvertValueToAttributeValue.
			object attributeValue = ConvertValueToAttributeValue(value);

			attribute.ChangeFrom(sender, attributeValue);
		}

		#endregion

		#region MinimumValue

		// Access

		CommandValueType minimumValue;

		// Fields
		private bool minimumValueInterfaceUpdateAllowed = true;
		public bool MinimumValueInterfaceUpdateAllowed
		{
			get
			{
				return minimumValueInterfaceUpdateAllowed;
			}
			set
			{
				minimumValueInterfaceUpdateAllowed = value;
			}
		}

		ParametersManager.Valorizations.Attributes.IAttribute minimumValueAttribute;
		private bool minimumValueAttributeUpdateAllowed = true;
		public bool MinimumValueAttributeUpdateAllowed
		{
			get
			{
				return minimumValueAttributeUpdateAllowed;
			}
			set
			{
				minimumValueAttributeUpdateAllowed = value;
			}
		}

		// Getting
		public CommandValueType GetMinimumValue()
		{
			return minimumValue;
		}

		// Setting
		public void SetMinimumValue(object sender, CommandValueType newValue)
		{
			SetMinimumValue(sender, newValue, false);
		}
		/// <summary>
		/// Same pattern as SetValue: ignores the component as sender and ignores equal values,
		/// stores, then notifies. OnMinimumValueChanged may then clamp the main value.
		/// </summary>
		protected void SetMinimumValue(object sender, CommandValueType newValue, bool fromAttribute)
		{
			if (sender != this)
			{
				// Equality uses the same derived ValuesAreEquals as the main value.
				bool sameValues = ValuesAreEquals(GetMinimumValue(), newValue);

				if (false == sameValues)
				{
					// Update value
					this.minimumValue = newValue;

					// Notify value change
					OnMinimumValueChanged(sender, GetMinimumValue(), fromAttribute);
				}
			}
		}

		// Attribute
		public ParametersManager.Valorizations.Attributes.IAttribute MinimumValueAttribute
		{
			get
			{
				return minimumValueAttribute;
			}
			// There is no same-attribute shortcut here. Assigning the bound attribute again
			// unsubscribes, resubscribes and re-reads it, which keeps exactly one handler and
			// raises nothing if the value is unchanged.
			set
			{
				// Release formerly observed attribute
				if (minimumValueAttribute != null)
				{
					InternalSenderTool.UnregisterInternalSender(minimumValueAttribute);
					minimumValueAttribute.ValueChanged -= MinimumValueAttributeValueChanged;
				}

				// Register new observed attribute
				if (value != null)
				{
					// Update attribute
					minimumValueAttribute = value;

					InternalSenderTool.RegisterInternalSender(minimumValueAttribute);
					minimumValueAttribute.ValueChanged += MinimumValueAttributeValueChanged;

					// Update minimum value
					try
					{
						// The attribute is the sender and fromAttribute is true, so the value is
						// not written back. The direct cast skips ConvertValueFromAttributeValue.
						SetMinimumValue(minimumValueAttribute, (CommandValueType)minimumValueAttribute.AsObject(), true);
					}
					catch (InvalidCastException e)
					{
						if (Tool != null)
						{
							// Inform
							Tool.Kernel.ServicesManager.NotifyError(ErrorLevel.Medium, e.Message);
						}
						else
						{
							throw e;
						}
					}
				}
				else
				{
					// Update minimum value
					if (minimumValueAttribute != null)
					{
						// Resets the minimum to ValueTypeDefaultValue when a bound attribute is
						// detached. Through the range check this can in turn move the main value.
						SetMinimumValue(InternalSenderTool, ValueTypeDefaultValue);
					}

					// Update attribute
					minimumValueAttribute = null;
				}
			}
		}

		/// <summary>
		/// Writes newValue unconverted through ChangeFrom, with the same echo guards as
		/// UpdateValueAttribute.
		/// </summary>
		protected virtual void UpdateMinimumValueAttribute(object sender, CommandValueType newValue)
		{
			if ((sender != this)
				&& (minimumValueAttributeUpdateAllowed)
				&& (minimumValueAttribute != null)
				&& (sender != minimumValueAttribute))
			{
				// Update minimum attribute
				minimumValueAttribute.ChangeFrom(this.InternalSenderTool.GetSenderForOutside(sender), newValue);
			}
		}

		protected virtual void UpdateMinimumValueInterface(object sender, CommandValueType newValue)
		{
		}

		public event ValueEventHandler MinimumValueChanged;

		/// <summary>
		/// The interface hook, write-back and MinimumValueChanged event all run before the range
		/// check. Observers therefore see the new minimum before any ValueChanged that results from
		/// clamping.
		/// </summary>
		protected virtual void OnMinimumValueChanged(object sender, CommandValueType newValue,
			bool fromAttribute)
		{
			// Update interface
			UpdateMinimumValueInterface(sender, newValue);

			// Update attribute
			if (false == fromAttribute)
			{
				UpdateMinimumValueAttribute(sender, newValue);
			}

			// Notify value change to observers
			if (MinimumValueChanged != null)
			{
				MinimumValueChanged(this.InternalSenderTool.GetSenderForOutside(sender), newValue);
			}

			// Control value
			if (HasToCheckValueIsInRangeAndUpdate)
			{
				// The sender of the minimum change becomes the sender of the clamping SetValue.
				// The clamped value is therefore written to the value attribute unless that sender
				// is the value attribute itself.
				CheckValueIsInRangeAndUpdate(sender);
			}
		}

		// Update from attribute
		void MinimumValueAttributeValueChanged(object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute)
		{
			if (sender != this)
			{
				try
				{
					// Attribute-driven update: the event sender is passed on and fromAttribute is
					// true, so the minimum attribute is not rewritten.
					SetMinimumValue(sender, (CommandValueType)attribute.AsObject(), true);
				}
				catch (InvalidCastException e)
				{
					if (Tool != null)
					{
						// Inform
						Tool.Kernel.ServicesManager.NotifyError(ErrorLevel.Medium, e.Message);
					}
					else
					{
						throw e;
					}
				}
			}
		}

		#endregion

		#region MaximumValue

		// Access

		CommandValueType maximumValue;

		// Fields
		private bool maximumValueInterfaceUpdateAllowed = true;
		public bool MaximumValueInterfaceUpdateAllowed
		{
			get
			{
				return maximumValueInterfaceUpdateAllowed;
			}
			set
			{
				maximumValueInterfaceUpdateAllowed = value;
			}
		}

		ParametersManager.Valorizations.Attributes.IAttribute maximumValueAttribute;
		private bool maximumValueAttributeUpdateAllowed = true;
		public bool MaximumValueAttributeUpdateAllowed
		{
			get
			{
				return maximumValueAttributeUpdateAllowed;
			}
			set
			{
				maximumValueAttributeUpdateAllowed = value;
			}
		}

		// Getting
		public CommandValueType GetMaximumValue()
		{
			return maximumValue;
		}

		// Setting
		public void SetMaximumValue(object sender, CommandValueType newValue)
		{
			SetMaximumValue(sender, newValue, false);
		}
		/// <summary>
		/// Mirror of the minimum setter for the upper limit. A real change ends in
		/// OnMaximumValueChanged and possibly a clamp.
		/// </summary>
		protected void SetMaximumValue(object sender, CommandValueType newValue, bool fromAttribute)
		{
			if (sender != this)
			{
				bool sameValues = ValuesAreEquals(GetMaximumValue(), newValue);

				if (false == sameValues)
				{
					// Update value
					this.maximumValue = newValue;

					// Notify value change
					OnMaximumValueChanged(sender, GetMaximumValue(), fromAttribute);
				}
			}
		}

		// Attribute
		public ParametersManager.Valorizations.Attributes.IAttribute MaximumValueAttribute
		{
			get
			{
				return maximumValueAttribute;
			}
			// Same binding steps as MinimumValueAttribute, applied to the maximum: release the old
			// attribute, register and subscribe the new one, read its value, or reset to
			// ValueTypeDefaultValue on detach.
			set
			{
				// Release formerly observed attribute
				if (maximumValueAttribute != null)
				{
					InternalSenderTool.UnregisterInternalSender(maximumValueAttribute);
					maximumValueAttribute.ValueChanged -= MaximumValueAttributeValueChanged;
				}

				// Register new observed attribute
				if (value != null)
				{
					// Update attribute
					maximumValueAttribute = value;

					InternalSenderTool.RegisterInternalSender(maximumValueAttribute);
					maximumValueAttribute.ValueChanged += MaximumValueAttributeValueChanged;

					// Update maximum value
					try
					{
						// The cast bypasses ConvertValueFromAttributeValue, and a cast failure
						// follows the usual report-or-rethrow rule.
						SetMaximumValue(maximumValueAttribute, (CommandValueType)maximumValueAttribute.AsObject(), true);
					}
					catch (InvalidCastException e)
					{
						if (Tool != null)
						{
							// Inform
							Tool.Kernel.ServicesManager.NotifyError(ErrorLevel.Medium, e.Message);
						}
						else
						{
							throw e;
						}
					}
				}
				else
				{
					// Update maximum value
					if (maximumValueAttribute != null)
					{
						// Detaching resets the maximum, which can clamp the main value down to
						// ValueTypeDefaultValue while the range check is on.
						SetMaximumValue(InternalSenderTool, ValueTypeDefaultValue);
					}

					// Update attribute
					maximumValueAttribute = null;
				}
			}
		}

		/// <summary>
		/// Writes newValue unconverted with the same guards as the minimum, passing the sender to
		/// ChangeFrom as received.
		/// </summary>
		protected virtual void UpdateMaximumValueAttribute(object sender, CommandValueType newValue)
		{
			if ((sender != this)
				&& (maximumValueAttributeUpdateAllowed)
				&& (maximumValueAttribute != null)
				&& (sender != maximumValueAttribute))
			{
				// Update maximum attribute
				maximumValueAttribute.ChangeFrom(sender, newValue);
			}
		}

		protected virtual void UpdateMaximumValueInterface(object sender, CommandValueType newValue)
		{
		}

		public event ValueEventHandler MaximumValueChanged;

		/// <summary>
		/// Same order as OnMinimumValueChanged. MaximumValueChanged receives the sender as passed
		/// in.
		/// </summary>
		protected virtual void OnMaximumValueChanged(object sender, CommandValueType newValue,
			bool fromAttribute)
		{
			// Update interface
			UpdateMaximumValueInterface(sender, newValue);

			// Update attribute
			if (false == fromAttribute)
			{
				UpdateMaximumValueAttribute(sender, newValue);
			}

			// Notify value change to observers
			if (MaximumValueChanged != null)
			{
				MaximumValueChanged(sender, newValue);
			}

			// Control value
			if (HasToCheckValueIsInRangeAndUpdate)
			{
				// Clamping after a maximum change uses the same CheckValueIsInRangeAndUpdate, so
				// the minimum is re-checked too.
				CheckValueIsInRangeAndUpdate(sender);
			}
		}

		// Update from attribute
		void MaximumValueAttributeValueChanged(object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute)
		{
			if (sender != this)
			{
				try
				{
					// Attribute-driven maximum update. fromAttribute true keeps it from being
					// written back to the attribute.
					SetMaximumValue(sender, (CommandValueType)attribute.AsObject(), true);
				}
				catch (InvalidCastException e)
				{
					if (Tool != null)
					{
						// Inform
						Tool.Kernel.ServicesManager.NotifyError(ErrorLevel.Medium, e.Message);
					}
					else
					{
						throw e;
					}
				}
			}
		}

		#endregion

		#region DisplayedValue

		// Access

		string displayedValue;

		// Fields
		private bool displayedValueInterfaceUpdateAllowed = true;
		public bool DisplayedValueInterfaceUpdateAllowed
		{
			get
			{
				return displayedValueInterfaceUpdateAllowed;
			}
			set
			{
				displayedValueInterfaceUpdateAllowed = value;
			}
		}

		// Attribute
		ParametersManager.Valorizations.Attributes.IAttribute displayedValueAttribute;
		private bool displayedValueAttributeUpdateAllowed = true;
		public bool DisplayedValueAttributeUpdateAllowed
		{
			get
			{
				return displayedValueAttributeUpdateAllowed;
			}
			set
			{
				displayedValueAttributeUpdateAllowed = value;
			}
		}

		// Methods
		protected void SetAttributeDisplayedValue(object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute, string displayedValue)
		{
			// Asks the ParametersManagerServices internal service to store a displayed text for an
			// attribute. Nothing is sent without a services manager, and any exception from the
			// service is swallowed, so callers get no signal of failure.
			if ((displayedMinimumValueAttributeUpdateAllowed)
				&& (attribute != null)
				&& (displayedValue != null))
			{

				IServicesManager servicesManager = Kernel.ServicesManager;

				if (servicesManager != null)
				{
					// Argument layout: the request kind first, then the attribute and the text.
					// GetAttributeDisplayedValue uses the same layout without the text.
					object[] args = new object[] {
							PMServicesType.SetAttributeDisplayedValue,
							attribute,
							displayedValue};

					try
					{
						servicesManager.ExecuteInternalService(_ParametersManagerServicesServiceId, args);
					}
					catch (Exception)
					{
					}
				}
			}
		}
		/// <summary>
		/// Reads an attribute's displayed text through the same internal service. It returns
		/// string.Empty when there is no services manager, when the service throws, or when it
		/// returns null, an empty array or a null first element. Otherwise it returns the first
		/// element's ToString().
		/// </summary>
		protected string GetAttributeDisplayedValue(ParametersManager.Valorizations.Attributes.IAttribute attribute)
		{
			// Init result
			string result = string.Empty;

			// Get value
			IServicesManager servicesManager = Kernel.ServicesManager;

			if (servicesManager != null)
			{
				object[] args = new object[]
					{
						PMServicesType.GetAttributeDisplayedValue,
						attribute
					};

				object[] serviceResult = null;

				try
				{
					serviceResult = servicesManager.ExecuteInternalService(_ParametersManagerServicesServiceId, args);
				}
				catch (Exception)
				{
					// No displayed value
					serviceResult = null;
				}

				// The length check guards the index below, so an empty result array falls back to
				// string.Empty.
				if ((serviceResult != null) && (serviceResult.Length > 0))
				{
					object attributeDisplayedValue = serviceResult[_GetDisplayModeValueOfAttributeResultValueIndex];

					if (attributeDisplayedValue != null)
					{
						result = attributeDisplayedValue.ToString();
					}
				}
			}

			return result;
		}

		// Getting
		public string GetDisplayedValue()
		{
			return displayedValue;
		}

		// Setting
		public void SetDisplayedValue(object sender, string newValue)
		{
			SetDisplayedValue(sender, newValue, false);
		}
		/// <summary>
		/// Strings are compared with Equals, and null counts as equal to an empty or null current
		/// text. Example: current "" and new null raises nothing, while current null and new ""
		/// stores "" and raises DisplayedValueChanged.
		/// </summary>
		protected void SetDisplayedValue(object sender, string newValue, bool fromAttribute)
		{
			if (sender != this)
			{
				// Control value
				bool sameValues = true;

				if (newValue != null)
				{
					sameValues = newValue.Equals(GetDisplayedValue());
				}
				else
				{
					sameValues = string.IsNullOrEmpty(GetDisplayedValue());
				}

				if (false == sameValues)
				{
					// Update value
					this.displayedValue = newValue;

					// Notify value change
					OnDisplayedValueChanged(sender, GetDisplayedValue(), fromAttribute);
				}
			}
		}

		// Attribute
		public ParametersManager.Valorizations.Attributes.IAttribute DisplayedValueAttribute
		{
			get
			{
				return displayedValueAttribute;
			}
			// Binding reads the attribute's displayed text through the service rather than its raw
			// value. Detaching resets the text to empty, but only if an attribute had been bound.
			set
			{
				// Release formerly observed attribute
				if (displayedValueAttribute != null)
				{
					InternalSenderTool.UnregisterInternalSender(displayedValueAttribute);
					displayedValueAttribute.ValueChanged -= DisplayedValueAttributeValueChanged;
				}

				// Register new observed attribute
				if (value != null)
				{
					// Update attribute
					displayedValueAttribute = value;

					InternalSenderTool.RegisterInternalSender(displayedValueAttribute);
					displayedValueAttribute.ValueChanged += DisplayedValueAttributeValueChanged;

					// Update displayed value
					string attributeDisplayedValue = GetAttributeDisplayedValue(displayedValueAttribute);
					// The attribute is the sender and fromAttribute is true, so the fetched text
					// is not pushed back to the service.
					SetDisplayedValue(displayedValueAttribute, attributeDisplayedValue, true);
				}
				else
				{
					// Update displayed value
					if (displayedValueAttribute != null)
					{
						// InternalSenderTool as sender passes the sender check in
						// SetDisplayedValue, so the reset to empty takes effect.
						SetDisplayedValue(InternalSenderTool, string.Empty);
					}

					// Update attribute
					displayedValueAttribute = null;
				}
			}
		}

		/// <summary>
		/// Also requires a non-null text, so a null displayed value is never passed on for writing.
		/// </summary>
		protected virtual void UpdateDisplayedValueAttribute(object sender, string newValue)
		{
			if ((sender != this)
				&& (displayedValueAttributeUpdateAllowed)
				&& (DisplayedValueAttribute != null)
				&& (sender != DisplayedValueAttribute)
				&& (newValue != null))
			{
				// Update displayed value attribute
				SetAttributeDisplayedValue(this.InternalSenderTool.GetSenderForOutside(sender), DisplayedValueAttribute, newValue);
			}
		}

		protected virtual void UpdateDisplayedValueInterface(object sender, string newValue)
		{
		}

		public event DisplayedValueEventHandler DisplayedValueChanged;

		/// <summary>
		/// Same shape as the value path without the CommandData and service steps: hook, write-back
		/// unless the change came from the attribute, then the event.
		/// </summary>
		protected virtual void OnDisplayedValueChanged(object sender, string newValue,
			bool fromAttribute)
		{
			// Update interface
			UpdateDisplayedValueInterface(sender, newValue);

			// Update attribute
			if (false == fromAttribute)
			{
				UpdateDisplayedValueAttribute(sender, newValue);
			}

			// Notify value change to observers
			if (DisplayedValueChanged != null)
			{
				DisplayedValueChanged(this.InternalSenderTool.GetSenderForOutside(sender), newValue);
			}
		}

		// Update from attribute
		void DisplayedValueAttributeValueChanged(object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute)
		{
			// The attribute event only signals a change. The displayed text is fetched again
			// through the service each time it fires.
			if (sender != this)
			{
				string attributeDisplayedValue = GetAttributeDisplayedValue(attribute);
				SetDisplayedValue(sender, attributeDisplayedValue, true);
			}
		}
		#endregion

		#region DisplayedMinimumValue

		// Access

		string displayedMinimumValue;

		// Fields
		private bool displayedMinimumValueInterfaceUpdateAllowed = true;
		public bool DisplayedMinimumValueInterfaceUpdateAllowed
		{
			get
			{
				return displayedMinimumValueInterfaceUpdateAllowed;
			}
			set
			{
				displayedMinimumValueInterfaceUpdateAllowed = value;
			}
		}

		ParametersManager.Valorizations.Attributes.IAttribute displayedMinimumValueAttribute;
		private bool displayedMinimumValueAttributeUpdateAllowed = true;
		public bool DisplayedMinimumValueAttributeUpdateAllowed
		{
			get
			{
				return displayedMinimumValueAttributeUpdateAllowed;
			}
			set
			{
				displayedMinimumValueAttributeUpdateAllowed = value;
			}
		}

		// Getting
		public string GetDisplayedMinimumValue()
		{
			return displayedMinimumValue;
		}

		// Setting
		public void SetDisplayedMinimumValue(object sender, string newValue)
		{
			SetDisplayedMinimumValue(sender, newValue, false);
		}
		/// <summary>
		/// Same null and empty comparison rule as SetDisplayedValue, applied to the displayed
		/// minimum.
		/// </summary>
		protected void SetDisplayedMinimumValue(object sender, string newValue, bool fromAttribute)
		{
			if (sender != this)
			{
				// Control value
				bool sameValues = true;

				if (newValue != null)
				{
					sameValues = newValue.Equals(GetDisplayedMinimumValue());
				}
				else
				{
					sameValues = string.IsNullOrEmpty(GetDisplayedMinimumValue());
				}

				if (false == sameValues)
				{
					// Update value
					this.displayedMinimumValue = newValue;

					// Notify value change
					OnDisplayedMinimumValueChanged(sender, GetDisplayedMinimumValue(), fromAttribute);
				}
			}
		}

		// Attribute
		public ParametersManager.Valorizations.Attributes.IAttribute DisplayedMinimumValueAttribute
		{
			get
			{
				return displayedMinimumValueAttribute;
			}
			// Same binding steps as DisplayedValueAttribute for the displayed minimum: the text is
			// fetched through the service on bind and reset to empty on detach.
			set
			{
				// Release formerly observed attribute
				if (displayedMinimumValueAttribute != null)
				{
					InternalSenderTool.UnregisterInternalSender(displayedMinimumValueAttribute);
					displayedMinimumValueAttribute.ValueChanged -= DisplayedMinimumValueAttributeValueChanged;
				}

				// Register new observed attribute
				if (value != null)
				{
					// Update attribute
					displayedMinimumValueAttribute = value;

					InternalSenderTool.RegisterInternalSender(displayedMinimumValueAttribute);
					displayedMinimumValueAttribute.ValueChanged += DisplayedMinimumValueAttributeValueChanged;

					// Update displayed value
					string attributeDisplayedValue = GetAttributeDisplayedValue(displayedMinimumValueAttribute);
					SetDisplayedMinimumValue(displayedMinimumValueAttribute, attributeDisplayedValue, true);
				}
				else
				{
					// Update displayed value
					if (displayedMinimumValueAttribute != null)
					{
						SetDisplayedMinimumValue(InternalSenderTool, string.Empty);
					}

					// Update attribute
					displayedMinimumValueAttribute = null;
				}
			}
		}

		/// <summary>
		/// Sends the text through SetAttributeDisplayedValue, which itself skips a null text.
		/// </summary>
		protected virtual void UpdateDisplayedMinimumValueAttribute(object sender, string newValue)
		{
			if ((sender != this)
				&& (displayedMinimumValueAttributeUpdateAllowed)
				&& (DisplayedMinimumValueAttribute != null)
				&& (sender != DisplayedMinimumValueAttribute))
			{
				// Update minimum attribute
				SetAttributeDisplayedValue(this.InternalSenderTool.GetSenderForOutside(sender), DisplayedMinimumValueAttribute, newValue);
			}
		}

		protected virtual void UpdateDisplayedMinimumValueInterface(object sender, string newValue)
		{
		}

		public event DisplayedValueEventHandler DisplayedMinimumValueChanged;

		/// <summary>
		/// Hook, write-back unless the change came from the attribute, then
		/// DisplayedMinimumValueChanged with the mapped sender.
		/// </summary>
		protected virtual void OnDisplayedMinimumValueChanged(object sender, string newValue,
			bool fromAttribute)
		{
			// Update interface
			UpdateDisplayedMinimumValueInterface(sender, newValue);

			// Update attribute
			if (false == fromAttribute)
			{
				UpdateDisplayedMinimumValueAttribute(sender, newValue);
			}

			// Notify value change to observers
			if (DisplayedMinimumValueChanged != null)
			{
				DisplayedMinimumValueChanged(this.InternalSenderTool.GetSenderForOutside(sender), newValue);
			}
		}

		// Update from attribute
		void DisplayedMinimumValueAttributeValueChanged(object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute)
		{
			if (sender != this)
			{
				string attributeDisplayedValue = GetAttributeDisplayedValue(attribute);
				// The event sender is forwarded, so a change the component itself caused is
				// dropped by SetDisplayedMinimumValue.
				SetDisplayedMinimumValue(sender, attributeDisplayedValue, true);
			}
		}
		#endregion

		#region DisplayedMaximumValue

		// Access

		string displayedMaximumValue;

		// Fields
		private bool displayedMaximumValueInterfaceUpdateAllowed = true;
		public bool DisplayedMaximumValueInterfaceUpdateAllowed
		{
			get
			{
				return displayedMaximumValueInterfaceUpdateAllowed;
			}
			set
			{
				displayedMaximumValueInterfaceUpdateAllowed = value;
			}
		}

		ParametersManager.Valorizations.Attributes.IAttribute displayedMaximumValueAttribute;
		private bool displayedMaximumValueAttributeUpdateAllowed = true;
		public bool DisplayedMaximumValueAttributeUpdateAllowed
		{
			get
			{
				return displayedMaximumValueAttributeUpdateAllowed;
			}
			set
			{
				displayedMaximumValueAttributeUpdateAllowed = value;
			}
		}

		// Getting
		public string GetDisplayedMaximumValue()
		{
			return displayedMaximumValue;
		}

		// Setting
		public void SetDisplayedMaximumValue(object sender, string newValue)
		{
			SetDisplayedMaximumValue(sender, newValue, false);
		}
		/// <summary>
		/// Same null and empty comparison rule as SetDisplayedValue, applied to the displayed
		/// maximum.
		/// </summary>
		protected void SetDisplayedMaximumValue(object sender, string newValue, bool fromAttribute)
		{
			if (sender != this)
			{
				// Control value
				bool sameValues = true;

				if (newValue != null)
				{
					sameValues = newValue.Equals(GetDisplayedMaximumValue());
				}
				else
				{
					sameValues = string.IsNullOrEmpty(GetDisplayedMaximumValue());
				}

				if (false == sameValues)
				{
					// Update value
					this.displayedMaximumValue = newValue;

					// Notify value change
					OnDisplayedMaximumValueChanged(sender, GetDisplayedMaximumValue(), fromAttribute);
				}
			}
		}

		// Attribute
		public ParametersManager.Valorizations.Attributes.IAttribute DisplayedMaximumValueAttribute
		{
			get
			{
				return displayedMaximumValueAttribute;
			}
			// Same binding steps as DisplayedValueAttribute for the displayed maximum.
			set
			{
				// Release formerly observed attribute
				if (displayedMaximumValueAttribute != null)
				{
					InternalSenderTool.UnregisterInternalSender(displayedMaximumValueAttribute);
					displayedMaximumValueAttribute.ValueChanged -= DisplayedMaximumValueAttributeValueChanged;
				}

				// Register new observed attribute
				if (value != null)
				{
					// Update attribute
					displayedMaximumValueAttribute = value;

					InternalSenderTool.RegisterInternalSender(displayedMaximumValueAttribute);
					displayedMaximumValueAttribute.ValueChanged += DisplayedMaximumValueAttributeValueChanged;

					// Update displayed value
					string attributeDisplayedValue = GetAttributeDisplayedValue(DisplayedMaximumValueAttribute);
					SetDisplayedMaximumValue(displayedMaximumValueAttribute, attributeDisplayedValue, true);
				}
				else
				{
					// Update displayed value
					if (displayedMaximumValueAttribute != null)
					{
						SetDisplayedMaximumValue(InternalSenderTool, string.Empty);
					}

					// Update attribute
					displayedMaximumValueAttribute = null;
				}
			}
		}

		/// <summary>
		/// Sends the text through SetAttributeDisplayedValue, guarded against self and
		/// same-attribute senders.
		/// </summary>
		protected virtual void UpdateDisplayedMaximumValueAttribute(object sender, string newValue)
		{
			if ((sender != this)
				&& (displayedMaximumValueAttributeUpdateAllowed)
				&& (DisplayedMaximumValueAttribute != null)
				&& (sender != DisplayedMaximumValueAttribute))
			{
				// Update maximum attribute
				SetAttributeDisplayedValue(this.InternalSenderTool.GetSenderForOutside(sender), DisplayedMaximumValueAttribute, newValue);
			}
		}

		protected virtual void UpdateDisplayedMaximumValueInterface(object sender, string newValue)
		{
		}

		public event DisplayedValueEventHandler DisplayedMaximumValueChanged;

		/// <summary>
		/// Hook, write-back unless the change came from the attribute, then
		/// DisplayedMaximumValueChanged with the mapped sender.
		/// </summary>
		protected virtual void OnDisplayedMaximumValueChanged(object sender, string newValue,
			bool fromAttribute)
		{
			// Update interface
			UpdateDisplayedMaximumValueInterface(sender, newValue);

			// Update attribute
			if (false == fromAttribute)
			{
				UpdateDisplayedMaximumValueAttribute(sender, newValue);
			}

			// Notify value change to observers
			if (DisplayedMaximumValueChanged != null)
			{
				DisplayedMaximumValueChanged(this.InternalSenderTool.GetSenderForOutside(sender), newValue);
			}
		}

		// Update from attribute
		void DisplayedMaximumValueAttributeValueChanged(object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute)
		{
			if (sender != this)
			{
				string attributeDisplayedValue = GetAttributeDisplayedValue(attribute);
				// The text is re-read through the service rather than taken from the event.
				SetDisplayedMaximumValue(sender, attributeDisplayedValue, true);
			}
		}
		#endregion

		#region ValueLabel

		// Access

		string valueLabel;

		// Fields
		private bool valueLabelInterfaceUpdateAllowed = true;
		public bool ValueLabelInterfaceUpdateAllowed
		{
			get
			{
				return valueLabelInterfaceUpdateAllowed;
			}
			set
			{
				valueLabelInterfaceUpdateAllowed = value;
			}
		}

		ParametersManager.Valorizations.Attributes.IAttribute valueLabelAttribute;
		private bool valueLabelAttributeUpdateAllowed = true;
		public bool ValueLabelAttributeUpdateAllowed
		{
			get
			{
				return valueLabelAttributeUpdateAllowed;
			}
			set
			{
				valueLabelAttributeUpdateAllowed = value;
			}
		}

		// Getting
		public string GetValueLabel()
		{
			return valueLabel;
		}

		// Setting
		public void SetValueLabel(object sender, string newValue)
		{
			// Labels have no fromAttribute flag. Equality follows the displayed-text rule, where
			// null equals an empty or null current label.
			if (sender != this)
			{
				// Control value
				bool sameValues = true;

				if (newValue != null)
				{
					sameValues = newValue.Equals(GetValueLabel());
				}
				else
				{
					sameValues = string.IsNullOrEmpty(GetValueLabel());
				}

				if (false == sameValues)
				{
					// Update value
					this.valueLabel = newValue;

					// Notify value change
					OnValueLabelChanged(sender, GetValueLabel());
				}
			}
		}

		// Attribute
		public ParametersManager.Valorizations.Attributes.IAttribute ValueLabelAttribute
		{
			get
			{
				return valueLabelAttribute;
			}
			// Labels are read with AsString and, when a bound attribute is detached, reset to an
			// empty string.
			set
			{
				// Release formerly observed attribute
				if (valueLabelAttribute != null)
				{
					InternalSenderTool.UnregisterInternalSender(valueLabelAttribute);
					valueLabelAttribute.ValueChanged -= ValueLabelAttributeValueChanged;
				}

				// Register new observed attribute
				if (value != null)
				{
					// Update attribute
					valueLabelAttribute = value;

					InternalSenderTool.RegisterInternalSender(valueLabelAttribute);
					valueLabelAttribute.ValueChanged += ValueLabelAttributeValueChanged;

					// The attribute is the sender, so the guard in UpdateValueLabelAttribute skips
					// writing the label straight back.
					SetValueLabel(valueLabelAttribute, valueLabelAttribute.AsString());
				}
				else
				{
					// Update value label
					if (valueLabelAttribute != null)
					{
						SetValueLabel(InternalSenderTool, string.Empty);
					}

					// Update attribute
					valueLabelAttribute = null;
				}
			}
		}

		/// <summary>
		/// Writes the label as text with ChangeFromString. The sender checks are the only thing
		/// preventing an echo.
		/// </summary>
		protected virtual void UpdateValueLabelAttribute(object sender, string newValue)
		{
			if ((sender != this)
				&& (valueLabelAttributeUpdateAllowed)
				&& (valueLabelAttribute != null)
				&& (sender != valueLabelAttribute))
			{
				// Update value label attribute
				valueLabelAttribute.ChangeFromString(this.InternalSenderTool.GetSenderForOutside(sender), newValue);
			}
		}

		protected virtual void UpdateValueLabelInterface(object sender, string newValue)
		{
		}

		public event ValueLabelEventHandler ValueLabelChanged;

		/// <summary>
		/// Always attempts the write-back. Echo is prevented only by the sender checks in
		/// UpdateValueLabelAttribute, so the sender passed in matters here.
		/// </summary>
		protected virtual void OnValueLabelChanged(object sender, string newValue)
		{
			// Update interface
			UpdateValueLabelInterface(sender, newValue);

			// Update attribute
			UpdateValueLabelAttribute(sender, newValue);

			// Notify value change to observers
			if (ValueLabelChanged != null)
			{
				ValueLabelChanged(this.InternalSenderTool.GetSenderForOutside(sender), newValue);
			}
		}

		// Update from attribute
		void ValueLabelAttributeValueChanged(object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute)
		{
			// Forwards the attribute's sender, so a label change whose sender is this attribute is
			// not written back to it.
			if (sender != this)
			{
				SetValueLabel(sender, attribute.AsString());
			}
		}
		#endregion

		#region MinimumValueLabel

		// Access

		string minimumValueLabel;

		// Fields
		private bool minimumValueLabelInterfaceUpdateAllowed = true;
		public bool MinimumValueLabelInterfaceUpdateAllowed
		{
			get
			{
				return minimumValueLabelInterfaceUpdateAllowed;
			}
			set
			{
				minimumValueLabelInterfaceUpdateAllowed = value;
			}
		}

		ParametersManager.Valorizations.Attributes.IAttribute minimumValueLabelAttribute;
		private bool minimumValueLabelAttributeUpdateAllowed = true;
		public bool MinimumValueLabelAttributeUpdateAllowed
		{
			get
			{
				return minimumValueLabelAttributeUpdateAllowed;
			}
			set
			{
				minimumValueLabelAttributeUpdateAllowed = value;
			}
		}

		// Getting
		public string GetMinimumValueLabel()
		{
			return minimumValueLabel;
		}

		// Setting
		public void SetMinimumValueLabel(object sender, string newValue)
		{
			// Same comparison and notification pattern as SetValueLabel, for the minimum label.
			if (sender != this)
			{
				// Control value
				bool sameValues = true;

				if (newValue != null)
				{
					sameValues = newValue.Equals(GetMinimumValueLabel());
				}
				else
				{
					sameValues = string.IsNullOrEmpty(GetMinimumValueLabel());
				}

				if (false == sameValues)
				{
					// Update value
					this.minimumValueLabel = newValue;

					// Notify value change
					OnMinimumValueLabelChanged(sender, GetMinimumValueLabel());
				}
			}
		}

		// Attribute
		public ParametersManager.Valorizations.Attributes.IAttribute MinimumValueLabelAttribute
		{
			get
			{
				return minimumValueLabelAttribute;
			}
			// Same binding steps as ValueLabelAttribute for the minimum label.
			set
			{
				// Release formerly observed attribute
				if (minimumValueLabelAttribute != null)
				{
					InternalSenderTool.UnregisterInternalSender(minimumValueLabelAttribute);
					minimumValueLabelAttribute.ValueChanged -= MinimumValueLabelAttributeValueChanged;
				}

				// Register new observed attribute
				if (value != null)
				{
					// Update attribute
					minimumValueLabelAttribute = value;

					InternalSenderTool.RegisterInternalSender(minimumValueLabelAttribute);
					minimumValueLabelAttribute.ValueChanged += MinimumValueLabelAttributeValueChanged;

					SetMinimumValueLabel(minimumValueLabelAttribute, minimumValueLabelAttribute.AsString());
				}
				else
				{
					// Update minimum value label
					if (minimumValueLabelAttribute != null)
					{
						SetMinimumValueLabel(InternalSenderTool, string.Empty);
					}

					// Update attribute
					minimumValueLabelAttribute = null;
				}
			}
		}

		/// <summary>
		/// Writes with ChangeFromString under the usual self and same-attribute guards.
		/// </summary>
		protected virtual void UpdateMinimumValueLabelAttribute(object sender, string newValue)
		{
			if ((sender != this)
				&& (minimumValueLabelAttributeUpdateAllowed)
				&& (minimumValueLabelAttribute != null)
				&& (sender != minimumValueLabelAttribute))
			{
				// Update minimum attribute
				minimumValueLabelAttribute.ChangeFromString(this.InternalSenderTool.GetSenderForOutside(sender), newValue);
			}
		}

		protected virtual void UpdateMinimumValueLabelInterface(object sender, string newValue)
		{
		}

		public event ValueLabelEventHandler MinimumValueLabelChanged;

		/// <summary>
		/// Always attempts the write-back; the guards in UpdateMinimumValueLabelAttribute stop an
		/// echo.
		/// </summary>
		protected virtual void OnMinimumValueLabelChanged(object sender, string newValue)
		{
			// Update interface
			UpdateMinimumValueLabelInterface(sender, newValue);

			// Update attribute
			UpdateMinimumValueLabelAttribute(sender, newValue);

			// Notify value change to observers
			if (MinimumValueLabelChanged != null)
			{
				MinimumValueLabelChanged(this.InternalSenderTool.GetSenderForOutside(sender), newValue);
			}
		}

		// Update from attribute
		void MinimumValueLabelAttributeValueChanged(object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute)
		{
			if (sender != this)
			{
				// Reads the new label text with AsString.
				SetMinimumValueLabel(sender, attribute.AsString());
			}
		}
		#endregion

		#region MaximumValueLabel

		// Access

		string maximumValueLabel;

		// Fields
		private bool maximumValueLabelInterfaceUpdateAllowed = true;
		public bool MaximumValueLabelInterfaceUpdateAllowed
		{
			get
			{
				return maximumValueLabelInterfaceUpdateAllowed;
			}
			set
			{
				maximumValueLabelInterfaceUpdateAllowed = value;
			}
		}

		ParametersManager.Valorizations.Attributes.IAttribute maximumValueLabelAttribute;
		private bool maximumValueLabelAttributeUpdateAllowed = true;
		public bool MaximumValueLabelAttributeUpdateAllowed
		{
			get
			{
				return maximumValueLabelAttributeUpdateAllowed;
			}
			set
			{
				maximumValueLabelAttributeUpdateAllowed = value;
			}
		}
		// Getting
		public string GetMaximumValueLabel()
		{
			return maximumValueLabel;
		}

		// Setting
		public void SetMaximumValueLabel(object sender, string newValue)
		{
			// Same comparison and notification pattern as SetValueLabel, for the maximum label.
			if (sender != this)
			{
				// Control value
				bool sameValues = true;

				if (newValue != null)
				{
					sameValues = newValue.Equals(GetMaximumValueLabel());
				}
				else
				{
					sameValues = string.IsNullOrEmpty(GetMaximumValueLabel());
				}

				if (false == sameValues)
				{
					// Update value
					this.maximumValueLabel = newValue;

					// Notify value change
					OnMaximumValueLabelChanged(sender, GetMaximumValueLabel());
				}
			}
		}

		// Attribute
		public ParametersManager.Valorizations.Attributes.IAttribute MaximumValueLabelAttribute
		{
			get
			{
				return maximumValueLabelAttribute;
			}
			// Same binding steps as ValueLabelAttribute for the maximum label.
			set
			{
				// Release formerly observed attribute
				if (maximumValueLabelAttribute != null)
				{
					InternalSenderTool.UnregisterInternalSender(maximumValueLabelAttribute);
					maximumValueLabelAttribute.ValueChanged -= MaximumValueLabelAttributeValueChanged;
				}

				// Register new observed attribute
				if (value != null)
				{
					// Update attribute
					maximumValueLabelAttribute = value;

					InternalSenderTool.RegisterInternalSender(maximumValueLabelAttribute);
					maximumValueLabelAttribute.ValueChanged += MaximumValueLabelAttributeValueChanged;

					SetMaximumValueLabel(maximumValueLabelAttribute, maximumValueLabelAttribute.AsString());
				}
				else
				{
					// Update maximum value label
					if (maximumValueLabelAttribute != null)
					{
						SetMaximumValueLabel(InternalSenderTool, string.Empty);
					}

					// Update attribute
					maximumValueLabelAttribute = null;
				}
			}
		}

		/// <summary>
		/// Writes with ChangeFromString under the usual self and same-attribute guards.
		/// </summary>
		protected virtual void UpdateMaximumValueLabelAttribute(object sender, string newValue)
		{
			if ((sender != this)
				&& (maximumValueLabelAttributeUpdateAllowed)
				&& (maximumValueLabelAttribute != null)
				&& (sender != maximumValueLabelAttribute))
			{
				// Update maximum attribute
				maximumValueLabelAttribute.ChangeFromString(this.InternalSenderTool.GetSenderForOutside(sender), newValue);
			}
		}

		protected virtual void UpdateMaximumValueLabelInterface(object sender, string newValue)
		{
		}

		public event ValueLabelEventHandler MaximumValueLabelChanged;

		/// <summary>
		/// Always attempts the write-back; the guards in UpdateMaximumValueLabelAttribute stop an
		/// echo.
		/// </summary>
		protected virtual void OnMaximumValueLabelChanged(object sender, string newValue)
		{
			// Update interface
			UpdateMaximumValueLabelInterface(sender, newValue);

			// Update attribute
			UpdateMaximumValueLabelAttribute(sender, newValue);

			// Notify value change to observers
			if (MaximumValueLabelChanged != null)
			{
				MaximumValueLabelChanged(this.InternalSenderTool.GetSenderForOutside(sender), newValue);
			}
		}

		// Update from attribute
		void MaximumValueLabelAttributeValueChanged(object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute)
		{
			if (sender != this)
			{
				// Reads the new label text with AsString.
				SetMaximumValueLabel(sender, attribute.AsString());
			}
		}
        #endregion

        #region Value change service

        /// <summary>
        /// Id of the internal service launched after each value change. It is set from the
        /// ServiceData configuration node and ignored while null or empty.
        /// </summary>
        private string valueChangeServiceId;
        private bool valueChangeServiceLaunchAllowed = true;
        public bool ValueChangeServiceLaunchAllowed
        {
            get
            {
                // True only when launching is allowed and the component is enabled, so a disabled
                // component never launches the service even if the flag is set.
                return (valueChangeServiceLaunchAllowed && GetEnabled());
            }
            set
            {
                valueChangeServiceLaunchAllowed = value;
            }
        }

        public string ValueChangeServiceId
        {
            get
            {
                return valueChangeServiceId;
            }
            set
            {
                valueChangeServiceId = value;
            }
        }

        /// <summary>
        /// Launches the configured service with two arguments, CommandData and the current value.
        /// Nothing happens without an id or a Tool. Exceptions from the service are not caught
        /// here, so they leave OnValueChanged before ValueChanged is raised.
        /// </summary>
        protected virtual void LaunchValueChangeService()
        {
            if (ValueChangeServiceLaunchAllowed)
            {
                bool isValueChangeService = (!string.IsNullOrEmpty(ValueChangeServiceId));
                if ((isValueChangeService) && (Tool != null))
                {
                    Tool.Kernel.ServicesManager.ExecuteInternalService(
                        ValueChangeServiceId,
                        new object[] { Tool.CommandData, GetValue() });
                }
            }
        }

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Sets the configuration root node name, creates the sender tool, then wires the XML
        /// configuration. Handlers are hooked to the four leaf readers, providers pair each reader
        /// with its node name, and the providers are registered as children: BehaviourData holds
        /// ValueData and ServiceData under the root reader, and the interface data reader holds
        /// ValueData and ValueLabelData.
        /// </summary>
        protected CommandValueInterfaceComponentBase(ArchitectureLayer.Architecture.IKernel kernel)
            : base(kernel)
        {
            ConfigurationRootNodeName = _RootXmlNodeName;
			// Must exist before any attribute is assigned, since each attribute setter registers
			// with it. It registers itself right after creation and is later the sender used when
			// bound attributes are detached.
			internalSenderTool = new InternalSenderTool(this);

			#region Internal services
			// Register internal sender
			InternalSenderTool.RegisterInternalSender(InternalSenderTool);
			#endregion

            #region User configuration loading

            // Configuration file settings
            BehaviourDataValueDataXmlReader.RootRead += new CustomNodeReader.RootReadEventHandler(LoadBehaviourDataValueDataConfiguration);
            BehaviourDataServiceDataXmlReader.RootRead += new CustomNodeReader.RootReadEventHandler(LoadBehaviourDataServiceDataConfiguration);

            // Interface data handlers bind the displayed texts and labels; the behaviour data
            // handlers above bind the value, its limits and the service id.
            interfaceDataValueDataXmlReader.RootRead += new CustomNodeReader.RootReadEventHandler(LoadInterfaceDataValueDataConfiguration);
            interfaceDataValueLabelDataXmlReader.RootRead += new CustomNodeReader.RootReadEventHandler(LoadInterfaceDataValueLabelDataConfiguration);
            
            // XmlReaderProvider
            behaviourDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(
                BehaviourDataXmlReader,
                _BehaviourDataXmlNodeName);
            behaviourDataValueDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(
                BehaviourDataValueDataXmlReader,
                _InterfaceDataValueDataXmlNodeName);
            serviceDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(
                BehaviourDataServiceDataXmlReader,
                _BehaviourDataServiceDataXmlNodeName);
            interfaceDataValueDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(
                InterfaceDataValueDataXmlReader,
                _InterfaceDataValueDataXmlNodeName);
            interfaceDataValueLabelDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(
                InterfaceDataValueLabelDataXmlReader,
                _InterfaceDataValueLabelDataXmlNodeName);

            // Register xml reader providers to custom node reader
            BehaviourDataXmlReader.RegisterChildReader(behaviourDataValueDataXmlReaderProvider);
            // Both children are registered with BehaviourData, and its provider is then attached
            // to the inherited root reader.
            BehaviourDataXmlReader.RegisterChildReader(serviceDataXmlReaderProvider);
            RootXmlReader.RegisterChildReader(BehaviourDataXmlReaderProvider);

            // The interface data reader is inherited. These two providers give it its ValueData
            // and ValueLabelData children.
            InterfaceDataXmlReader.RegisterChildReader(interfaceDataValueDataXmlReaderProvider);
            InterfaceDataXmlReader.RegisterChildReader(interfaceDataValueLabelDataXmlReaderProvider);

            #endregion

        }

        #endregion

        #region Destructors

        /// <summary>
        /// The finalizer releases the bindings and removes the reader handlers. Removing a freshly
        /// created delegate works because delegates compare equal when target and method match.
        /// </summary>
        ~CommandValueInterfaceComponentBase()
        {
            // Release all
            Release();

            // Configuration file settings
            interfaceDataValueDataXmlReader.RootRead -= new CustomNodeReader.RootReadEventHandler(LoadInterfaceDataValueDataConfiguration);
            interfaceDataValueLabelDataXmlReader.RootRead -= new CustomNodeReader.RootReadEventHandler(LoadInterfaceDataValueLabelDataConfiguration);
            BehaviourDataValueDataXmlReader.RootRead -= new CustomNodeReader.RootReadEventHandler(LoadBehaviourDataValueDataConfiguration);
            BehaviourDataServiceDataXmlReader.RootRead -= new CustomNodeReader.RootReadEventHandler(LoadBehaviourDataServiceDataConfiguration);
        }

		#endregion

		#region Methods

		#region Value limit control

		// Fields
		private bool hasToCheckValueInRangeAndUpdate = true;
		/// <summary>
		/// Defaults to true, so each minimum or maximum change clamps the main value into range
		/// unless a caller turns this off.
		/// </summary>
		public bool HasToCheckValueIsInRangeAndUpdate
		{
			get
			{
				return hasToCheckValueInRangeAndUpdate;
			}
			set
			{
				hasToCheckValueInRangeAndUpdate = value;
			}
		}

		// Methods
		protected void CheckValueIsInRangeAndUpdate(object sender)
		{
			// Clamps the current value into the range from minimum to maximum using the derived
			// comparisons. Example with minimum 10 and maximum 20: value 5 becomes 10, value 25
			// becomes 20, and value 15 is kept. Each clamp goes through the public SetValue, so it
			// runs the full OnValueChanged chain.
			CommandValueType actualValue;
			CommandValueType limitValue;
			bool ok;

			// Control value min
			actualValue = GetValue();
			limitValue = GetMinimumValue();
			// The value is in range at the bottom when it equals the minimum or is greater than
			// it.
			ok = ((ValuesAreEquals(actualValue, limitValue)) || (ValueIsGreater(actualValue, limitValue)));

			if (false == ok)
			{
				// Out of range

				// Update actual value
				SetValue(sender, limitValue);
			}


			// Control value max
			limitValue = GetMaximumValue();
			// Compared against the value read at the start, not against a value already clamped to
			// the minimum.
			ok = ((ValuesAreEquals(actualValue, limitValue)) || (ValueIsLower(actualValue, limitValue)));

			if (false == ok)
			{
				// Out of range

				// Update actual value
				SetValue(sender, limitValue);
			}
		}
		/// <summary>
		/// Used by the range check as "value1 above value2". Equal values are accepted through
		/// ValuesAreEquals before this is consulted.
		/// </summary>
		public abstract bool ValueIsGreater(CommandValueType value1, CommandValueType value2);
		/// <summary>
		/// Used by the range check as "value1 below value2", with equality handled separately.
		/// </summary>
		public abstract bool ValueIsLower(CommandValueType value1, CommandValueType value2);

		#endregion

		#region Override

		/// <summary>
		/// Handler for InterfaceData/ValueData. Each non-empty path is registered with a callback
		/// that binds the displayed value, displayed minimum or displayed maximum attribute. A
		/// missing or empty XML attribute leaves that binding untouched.
		/// </summary>
		public virtual void LoadInterfaceDataValueDataConfiguration(XmlReader configurationReader)
		{
			#region Value data

			#region Value attribute

			// Value attribute
			string valueAttributeFullPathAttribute = configurationReader[_InterfaceDataValueDataValueAttributeFullPathXmlAttributeName];
			bool valueAttributeFullPathIsDefinitionAttribute = !string.IsNullOrEmpty(valueAttributeFullPathAttribute);

			if (valueAttributeFullPathIsDefinitionAttribute)
			{
				RegisterUpdatableAttribute(valueAttributeFullPathAttribute, UpdateDisplayedValueAttributeObject);
			}

			#endregion
			#region Minimum value attribute

			// Minimum value attribute
			string minimumValueAttributeFullPathAttribute = configurationReader[_InterfaceDataValueDataMinimumValueAttributeFullPathXmlAttributeName];
			bool minimumValueAttributeFullPathIsDefinitionAttribute = !string.IsNullOrEmpty(minimumValueAttributeFullPathAttribute);

			if (minimumValueAttributeFullPathIsDefinitionAttribute)
			{
				RegisterUpdatableAttribute(minimumValueAttributeFullPathAttribute, UpdateDisplayedMinimumValueAttributeObject);
			}

			#endregion
			#region Maximum value attribute

			// Maximum value attribute
			string maximumValueAttributeFullPathAttribute = configurationReader[_InterfaceDataValueDataMaximumValueAttributeFullPathXmlAttributeName];
			bool maximumValueAttributeFullPathIsDefinitionAttribute = !string.IsNullOrEmpty(maximumValueAttributeFullPathAttribute);

			if (maximumValueAttributeFullPathIsDefinitionAttribute)
			{
				RegisterUpdatableAttribute(maximumValueAttributeFullPathAttribute, UpdateDisplayedMaximumValueAttributeObject);
			}

			#endregion

			#endregion
		}
		/// <summary>
		/// Handler for InterfaceData/ValueLabelData. The same pattern binds the value, minimum and
		/// maximum label attributes.
		/// </summary>
		public virtual void LoadInterfaceDataValueLabelDataConfiguration(XmlReader configurationReader)
		{
			#region Value label
			// Value label attribute
			string valueLabelAttributeFullPathAttribute = configurationReader[_InterfaceDataValueLabelDataValueLabelAttributeFullPathXmlAttributeName];
			bool valueLabelAttributeFullPathIsDefinitionAttribute = !string.IsNullOrEmpty(valueLabelAttributeFullPathAttribute);

			if (valueLabelAttributeFullPathIsDefinitionAttribute)
			{
				// Register attributes update
				RegisterUpdatableAttribute(valueLabelAttributeFullPathAttribute, UpdateValueLabelAttributeObject);
			}
			#endregion

			#region Minimum value label

			// Minimum value label attribute
			string minimumValueLabelAttributeFullPathAttribute = configurationReader[_InterfaceDataValueLabelDataMinimumValueLabelAttributeFullPathXmlAttributeName];
			bool minimumValueLabelAttributeFullPathIsDefinitionAttribute = !string.IsNullOrEmpty(minimumValueLabelAttributeFullPathAttribute);

			if (minimumValueLabelAttributeFullPathIsDefinitionAttribute)
			{
				// Register value interface update
				RegisterUpdatableAttribute(minimumValueLabelAttributeFullPathAttribute, UpdateMinimumValueLabelAttributeObject);
			}
			#endregion

			#region Maximum value label

			// Maximum value label attribute
			string maximumValueLabelAttributeFullPathAttribute = configurationReader[_InterfaceDataValueLabelDataMaximumValueLabelAttributeFullPathXmlAttributeName];
			bool maximumValueLabelAttributeFullPathIsDefinitionAttribute = !string.IsNullOrEmpty(maximumValueLabelAttributeFullPathAttribute);

			if (maximumValueLabelAttributeFullPathIsDefinitionAttribute)
			{
				// Register value interface update
				RegisterUpdatableAttribute(maximumValueLabelAttributeFullPathAttribute, UpdateMaximumValueLabelAttributeObject);
			}
			#endregion
		}
		/// <summary>
		/// Handler for BehaviourData/ValueData. It binds the typed value, minimum and maximum
		/// attributes, using the same XML attribute names as the interface ValueData node.
		/// </summary>
		public virtual void LoadBehaviourDataValueDataConfiguration(XmlReader configurationReader)
		{
			#region Value
			
			// Value attribute
			
			string valueAttributeFullPathAttribute = configurationReader[_BehaviourDataValueDataValueAttributeFullPathXmlAttributeName];
			bool valueAttributeFullPathIsDefinitionAttribute = !string.IsNullOrEmpty(valueAttributeFullPathAttribute);

			if (valueAttributeFullPathIsDefinitionAttribute)
			{
				// Register attributes update
				RegisterUpdatableAttribute(valueAttributeFullPathAttribute, UpdateValueAttributeObject);
			}

			#endregion
			#region Minimum value

			// Minimum value attribute
			string minimumValueAttributeFullPathAttribute = configurationReader[_BehaviourDataValueDataMinimumValueAttributeFullPathXmlAttributeName];
			bool minimumValueAttributeFullPathIsDefinitionAttribute = !string.IsNullOrEmpty(minimumValueAttributeFullPathAttribute);

			if (minimumValueAttributeFullPathIsDefinitionAttribute)
			{
				// Register values update
				RegisterUpdatableAttribute(minimumValueAttributeFullPathAttribute, UpdateMinimumValueAttributeObject);
			}
			#endregion
			#region Maximum value

			// Maximum value attribute
			string maximumValueAttributeFullPathAttribute = configurationReader[_BehaviourDataValueDataMaximumValueAttributeFullPathXmlAttributeName];
			bool maximumValueAttributeFullPathIsDefinitionAttribute = !string.IsNullOrEmpty(maximumValueAttributeFullPathAttribute);

			if (maximumValueAttributeFullPathIsDefinitionAttribute)
			{
				// Register values update
				RegisterUpdatableAttribute(maximumValueAttributeFullPathAttribute, UpdateMaximumValueAttributeObject);
			}
			#endregion
		}

		public virtual void LoadBehaviourDataServiceDataConfiguration(XmlReader configurationReader)
		{
			// Service id
			string serviceIdAttribute = configurationReader[_BehaviourDataServiceDataServiceIdXmlAttributeName];

			// Only a missing XML attribute is ignored, because the XmlReader indexer returns null
			// for it. An empty one still overwrites the id, which LaunchValueChangeService then
			// treats as no service.
			if (serviceIdAttribute != null)
			{
				ValueChangeServiceId = serviceIdAttribute;
			}
		}

		/// <summary>
		/// After the base reacts, CommandData is resynced, so enabling adds the value entry and
		/// disabling removes it.
		/// </summary>
		protected override void OnEnabledChanged(object sender, bool enabled)
		{
			base.OnEnabledChanged(sender, enabled);

			#region Value command data

			UpdateValueCommandData();

			#endregion
		}
		// To control the destruction
		public override void Release()
		{
			// Detaches every attribute through its property setter, which removes the handlers and
			// unregisters the attributes from InternalSenderTool. Previously bound quantities may
			// be reset and raise their change events while this runs.
			base.Release();

			#region Value definition attribute

			this.ValueAttribute = null;

			#endregion
			#region Minimum value definition attribute

			this.MinimumValueAttribute = null;

			#endregion
			#region Maximum value definition attribute

			this.MaximumValueAttribute = null;

			#endregion
			#region Displayed Value definition attribute

			this.DisplayedValueAttribute = null;

			#endregion
			#region Displayed minimum value definition attribute

			this.DisplayedMinimumValueAttribute = null;

			#endregion
			#region Displayed maximum value definition attribute

			this.DisplayedMaximumValueAttribute = null;

			#endregion
			#region Value label definition attribute

			this.ValueLabelAttribute = null;

			#endregion
			#region Minimum value label definition attribute

			this.MinimumValueLabelAttribute = null;

			#endregion
			#region Maximum value label definition attribute

			this.MaximumValueLabelAttribute = null;

			#endregion
		}

		#endregion

		#region Xml readers

		// Behaviour data
		readonly CustomNodeReader behaviourDataXmlReader = new CustomNodeReader("BehaviourData");
		/// <summary>
		/// Reader for the BehaviourData node. The constructor attaches its provider to the root
		/// reader.
		/// </summary>
		protected CustomNodeReader BehaviourDataXmlReader
		{
			get
			{
				return behaviourDataXmlReader;
			}
		}

		CustomNodeReader.StaticReaderProviderFromName behaviourDataXmlReaderProvider;
		protected CustomNodeReader.StaticReaderProviderFromName BehaviourDataXmlReaderProvider
		{
			get
			{
				return behaviourDataXmlReaderProvider;
			}
		}

		CustomNodeReader.StaticReaderProviderFromName behaviourDataValueDataXmlReaderProvider;
		CustomNodeReader.StaticReaderProviderFromName serviceDataXmlReaderProvider;
		CustomNodeReader.StaticReaderProviderFromName interfaceDataValueDataXmlReaderProvider;
		CustomNodeReader.StaticReaderProviderFromName interfaceDataValueLabelDataXmlReaderProvider;

		/// <summary>
		/// Two readers share the node name ValueData but sit under different parents, BehaviourData
		/// and the interface data reader.
		/// </summary>
		readonly CustomNodeReader behavourDataValueDataXmlReader = new CustomNodeReader("ValueData");
		protected CustomNodeReader BehaviourDataValueDataXmlReader
		{
			get
			{
				return behavourDataValueDataXmlReader;
			}
		}

		readonly CustomNodeReader behaviourDataServiceDataXmlReader = new CustomNodeReader("ServiceData");
		protected CustomNodeReader BehaviourDataServiceDataXmlReader
		{
			get
			{
				return behaviourDataServiceDataXmlReader;
			}
		}

		// Interface data
		readonly CustomNodeReader interfaceDataValueDataXmlReader = new CustomNodeReader("ValueData");
		protected CustomNodeReader InterfaceDataValueDataXmlReader
		{
			get
			{
				return interfaceDataValueDataXmlReader;
			}
		}

		readonly CustomNodeReader interfaceDataValueLabelDataXmlReader = new CustomNodeReader("ValueLabelData");
		protected CustomNodeReader InterfaceDataValueLabelDataXmlReader
		{
			get
			{
				return interfaceDataValueLabelDataXmlReader;
			}
		}

		#endregion

		#region Update attribute functions

		#region Value

		/// <summary>
		/// Callbacks handed to RegisterUpdatableAttribute. Each one just assigns the matching
		/// property, so all binding logic stays in the setters.
		/// </summary>
		private void UpdateValueAttributeObject(ParametersManager.Valorizations.Attributes.IAttribute attribute)
		{
			this.ValueAttribute = attribute;
		}
		private void UpdateMinimumValueAttributeObject(ParametersManager.Valorizations.Attributes.IAttribute attribute)
		{
			this.MinimumValueAttribute = attribute;
		}
		private void UpdateMaximumValueAttributeObject(ParametersManager.Valorizations.Attributes.IAttribute attribute)
		{
			this.MaximumValueAttribute = attribute;
		}

		#endregion
		#region Displayed value

		/// <summary>
		/// Callbacks for the displayed-text attributes, registered from the interface ValueData
		/// node.
		/// </summary>
		private void UpdateDisplayedValueAttributeObject(ParametersManager.Valorizations.Attributes.IAttribute attribute)
		{
			this.DisplayedValueAttribute = attribute;
		}
		private void UpdateDisplayedMinimumValueAttributeObject(ParametersManager.Valorizations.Attributes.IAttribute attribute)
		{
			this.DisplayedMinimumValueAttribute = attribute;
		}
		private void UpdateDisplayedMaximumValueAttributeObject(ParametersManager.Valorizations.Attributes.IAttribute attribute)
		{
			this.DisplayedMaximumValueAttribute = attribute;
		}
		#endregion
		#region Value label

		/// <summary>
		/// Callbacks for the label attributes, registered from the ValueLabelData node.
		/// </summary>
		private void UpdateValueLabelAttributeObject(ParametersManager.Valorizations.Attributes.IAttribute attribute)
		{
			this.ValueLabelAttribute = attribute;
		}
		private void UpdateMinimumValueLabelAttributeObject(ParametersManager.Valorizations.Attributes.IAttribute attribute)
		{
			this.MinimumValueLabelAttribute = attribute;
		}
		private void UpdateMaximumValueLabelAttributeObject(ParametersManager.Valorizations.Attributes.IAttribute attribute)
		{
			this.MaximumValueLabelAttribute = attribute;
		}
		#endregion

		#endregion
		#region Constantes, attributes and children constantes and attributes

		// Functions
		private const string _FunctionNameValueAttribute = "ValueAttribute";
		private const string _FunctionNameMinimumValueAttribute = "MinimumValueAttribute";
		private const string _FunctionNameMaximumValueAttribute = "MaximumValueAttribute";
		private const string _FunctionNameValueAttributeValueChanged = "ValueAttributeValueChanged";
		private const string _FunctionNameMinimumValueAttributeValueChanged = "MinimumValueAttributeValueChanged";
		private const string _FunctionNameMaximumValueAttributeValueChanged = "MaximumValueAttributeValueChanged";
		private const string _FunctionNameLaunchValueChangeService = "LaunchValueChangeService";

		// Error messages
		private const string _ErrorMsgCanNotConvertValueFromAttribute = "{0}-{1} : can not convert the value from the attribute \"{2}\" to the type \"{3}\".";
		// No ICommandTool
		private const string _ErrorMsgNoTool = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";

		// Constants
		private const string _ParametersManagerServicesServiceId = "ParametersManagerServices";
		/// <summary>
		/// Position of the displayed text in the array returned by the ParametersManagerServices
		/// service.
		/// </summary>
		private const int _GetDisplayModeValueOfAttributeResultValueIndex = 0;

		// ConfigurationRootNodeName
		private const string _RootXmlNodeName = "CommandValueInterfaceComponentBaseConfiguration";

		// BehaviourData
		private const string _BehaviourDataXmlNodeName = "BehaviourData";
			// InterfaceDataValueData
			private const string _InterfaceDataValueDataXmlNodeName = "ValueData";

				/// <summary>
				/// XML attribute names read from the interface ValueData node. Each holds a full
				/// attribute path.
				/// </summary>
				private const string _InterfaceDataValueDataValueAttributeFullPathXmlAttributeName = "valueAttributeFullPath";
				private const string _InterfaceDataValueDataMinimumValueAttributeFullPathXmlAttributeName = "minimumValueAttributeFullPath";
				private const string _InterfaceDataValueDataMaximumValueAttributeFullPathXmlAttributeName = "maximumValueAttributeFullPath";
		
			// InterfaceDataValueLabelData
			private const string _InterfaceDataValueLabelDataXmlNodeName = "ValueLabelData";

				private const string _InterfaceDataValueLabelDataValueLabelAttributeFullPathXmlAttributeName = "valueLabelAttributeFullPath";
				private const string _InterfaceDataValueLabelDataMinimumValueLabelAttributeFullPathXmlAttributeName = "minimumValueLabelAttributeFullPath";
				private const string _InterfaceDataValueLabelDataMaximumValueLabelAttributeFullPathXmlAttributeName = "maximumValueLabelAttributeFullPath";
			
			// BehaviourDataValueData
			private const string _BehaviourDataValueDataXmlNodeName = "ValueData";
				/// <summary>
				/// Same names as the interface set, read from the BehaviourData ValueData node,
				/// where they bind the typed value and its limits.
				/// </summary>
				private const string _BehaviourDataValueDataValueAttributeFullPathXmlAttributeName = "valueAttributeFullPath";
				private const string _BehaviourDataValueDataMinimumValueAttributeFullPathXmlAttributeName = "minimumValueAttributeFullPath";
				private const string _BehaviourDataValueDataMaximumValueAttributeFullPathXmlAttributeName = "maximumValueAttributeFullPath";

			// BehaviourDataServiceData
			private const string _BehaviourDataServiceDataXmlNodeName = "ServiceData";
				/// <summary>
				/// Read by LoadBehaviourDataServiceDataConfiguration into ValueChangeServiceId.
				/// </summary>
				private const string _BehaviourDataServiceDataServiceIdXmlAttributeName = "valueChangeServiceId";

		#endregion

		#endregion

		#region Types

		// Event delegate
		public delegate void ValueEventHandler(object sender, CommandValueType value);
		/// <summary>
		/// Signature of ValueAttributeChanged, raised when the ValueAttribute binding is
		/// reassigned.
		/// </summary>
		public delegate void AttributeEventHandler(object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute);
		public delegate void DisplayedValueEventHandler(object sender, string value);
		public delegate void ValueLabelEventHandler(object sender, string value);

		#endregion

	}
}
