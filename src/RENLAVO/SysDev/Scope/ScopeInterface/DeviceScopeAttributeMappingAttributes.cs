/*
 * Loads nine string attributes from the "DeviceScopeAttributeMapping" configuration of the scope
 * model that the ScopeAttributes base gets from the parameters manager, and exposes them through
 * read-only properties. The fields stay null until GetAttributes runs, so it must be called,
 * directly or through the base overload that first stores RootConfig, before the accessors are
 * used. Its single bool tells whether all nine resolved. SystemGetScopeData reads
 * MappedDisplayedValueAttr.Value as the name of the parameter attribute whose value it copies into
 * trace settings.
 */
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Attributes;


namespace RENLAVO.SysDev.Scope.ScopeInterface
{
	/// <summary>
	/// Holds the string attributes of the DeviceScopeAttributeMapping configuration of the scope
	/// model.
	/// </summary>
	public class DeviceScopeAttributeMappingAttributes : ScopeAttributes
	{
		#region Attributes declaration
		private StringAttribute mappedUnitLabelAttr;
		private StringAttribute mappedLongLabelAttr;
		private StringAttribute mappedMinimumValueAttr;
		private StringAttribute mappedDisplayedValueAttr;
		private StringAttribute mappedEditValueAttr;
		private StringAttribute mappedShortLabelAttr;
		private StringAttribute mappedMaximumValueAttr;
		private StringAttribute mappedDisplayedMaxValueAttr;
		private StringAttribute mappedDisplayedMinValueAttr;
		#endregion

		#region Attributes accessors
		/// <summary>
		/// Accessors return whatever the last GetAttributes call stored; after a false result some
		/// may be set and others null, so check that result before use.
		/// </summary>
		public StringAttribute MappedUnitLabelAttr { get { return mappedUnitLabelAttr; } }
		public StringAttribute MappedLongLabelAttr { get { return mappedLongLabelAttr; } }
		public StringAttribute MappedMinimumValueAttr { get { return mappedMinimumValueAttr; } }
		public StringAttribute MappedDisplayedValueAttr { get { return mappedDisplayedValueAttr; } }
		public StringAttribute MappedEditValueAttr { get { return mappedEditValueAttr; } }
		public StringAttribute MappedShortLabelAttr { get { return mappedShortLabelAttr; } }
		public StringAttribute MappedMaximumValueAttr { get { return mappedMaximumValueAttr; } }
		public StringAttribute MappedDisplayedMaxValueAttr { get { return mappedDisplayedMaxValueAttr; } }
		public StringAttribute MappedDisplayedMinValueAttr { get { return mappedDisplayedMinValueAttr; } }
		#endregion

		/// <summary>
		/// Nothing is read here; the attributes load only when GetAttributes is called.
		/// </summary>
		public DeviceScopeAttributeMappingAttributes(IParametersManagerPort scopeIntPM)
			: base(scopeIntPM)
		{
		}

		#region Attributes Callback functions

		#region 'GetAttributes' Callback function
        /// <summary>
        /// Attributes initialization
        /// </summary>
		public override bool GetAttributes()
		{
			// This stays false when the model or its configuration is missing, or when any of the
			// nine attributes is absent or not a StringAttribute.
			bool attrsValidity = false;
			if (ScopeModel != null)
			{
				// When the configuration is absent, the fields are not reassigned, so values from
				// an earlier successful call remain readable even though this call returns false.
				IConfiguration confModelDeviceScopeAttributeMapping = ScopeModel.GetConfiguration("DeviceScopeAttributeMapping");
				if (confModelDeviceScopeAttributeMapping != null)
				{
					// The "as" cast turns an attribute of another type into null instead of
					// throwing, and the check below then rejects the whole set.
					this.mappedUnitLabelAttr = confModelDeviceScopeAttributeMapping.GetAttribute("MappedUnitLabel") as StringAttribute;
					this.mappedLongLabelAttr = confModelDeviceScopeAttributeMapping.GetAttribute("MappedLongLabel")as StringAttribute;
					this.mappedMinimumValueAttr = confModelDeviceScopeAttributeMapping.GetAttribute("MappedMinimumValue") as StringAttribute;
					this.mappedDisplayedValueAttr = confModelDeviceScopeAttributeMapping.GetAttribute("MappedDisplayedValue") as StringAttribute;
					this.mappedEditValueAttr = confModelDeviceScopeAttributeMapping.GetAttribute("MappedEditValue") as StringAttribute;
					this.mappedShortLabelAttr = confModelDeviceScopeAttributeMapping.GetAttribute("MappedShortLabel") as StringAttribute;
					// The MappedMaximumValue field is loaded from "MappedMaximumValue", and
					// the displayed max field is loaded from "MappedDisplayedMaxValue".
					this.mappedMaximumValueAttr = confModelDeviceScopeAttributeMapping.GetAttribute("MappedMaximumValue") as StringAttribute;
					this.mappedDisplayedMaxValueAttr = confModelDeviceScopeAttributeMapping.GetAttribute("MappedDisplayedMaxValue") as StringAttribute;
					this.mappedDisplayedMinValueAttr = confModelDeviceScopeAttributeMapping.GetAttribute("MappedDisplayedMinValue") as StringAttribute;

					// All nine attributes must resolve for the mapping to count as valid; a single
					// missing one invalidates the whole set.
					if (mappedUnitLabelAttr != null && mappedLongLabelAttr != null && mappedMinimumValueAttr != null && mappedDisplayedValueAttr!= null &&
						mappedEditValueAttr != null && mappedShortLabelAttr != null && mappedMaximumValueAttr != null && mappedDisplayedMaxValueAttr != null &&
						mappedDisplayedMinValueAttr != null)
					{
						attrsValidity = true;
					}
				}
			}

			// RootConfig is not used here, so the overload taking a root configuration gives the
			// same result as this one.
			return attrsValidity;
		}
		#endregion
		
		#endregion
	}
}
