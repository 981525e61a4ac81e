/*
 * Reads, from the "DeviceScopeAttributeMapping" configuration of the "ExtraDataPM" model, the
 * names of the attributes that scope code should read for the maximum, minimum, unit, labels,
 * displayed and edited values, and the two parameter captions. Everything is resolved once, in the
 * constructor. ScopeSettings looks this object up in ServiceManager by type. If none is registered
 * there, it receives null and passes null on to its settings and parameter infos.
 */
using ParametersManager.Valorizations.Attributes;

namespace ScopeGUI.Architecture.ScopeModel
{
    public class DeviceScopeAttributeMapping
    {
        /// <summary>
        /// These are the configuration name and model name that the mapping is read from.
        /// </summary>
        private const string CONFIG_NAME_DEVICE_SCOPE_MAPPING = "DeviceScopeAttributeMapping";
        private const string SCOPE_MODEL_NAME = "ExtraDataPM";

        public string MaximumValue
        {
            get;
            set;
        }
        public string MinimumValue
        {
            get;
            set;
        }
        public string UnitLabel
        {
            get;
            set;
        }
        public string ShortLabel
        {
            get;
            set;
        }
        public string LongLabel
        {
            get;
            set;
        }
        public string DisplayParamAttribName
        {
            get;
            set;
        }
        public string EditParamAttribName
        {
            get;
            set;
        }
        public string ReadOnlyAttributeName
        {
            get;
            set;
        }
        public string[] ParameterCaption
        {
            get;
            set;
        }
        /// <summary>
        /// If the model is missing, every property stays null. Once the model exists, its mapping
        /// configuration and all nine attributes are required. Because of the "as" casts, a missing
        /// attribute, or one that is not a StringAttribute, becomes null, and its .Value read then
        /// throws NullReferenceException.
        /// </summary>
        public DeviceScopeAttributeMapping( ScopeGUIBrick scopeGUIBrick )
        {
            var deviceScopeModel = scopeGUIBrick.scopeParametersManagerPort.GetModel( SCOPE_MODEL_NAME );
            if ( deviceScopeModel != null )
            {
                var deviceScopeConfig = deviceScopeModel.GetConfiguration( CONFIG_NAME_DEVICE_SCOPE_MAPPING );

                StringAttribute maximumValueAttribute = deviceScopeConfig.GetAttribute( "MappedMaximumValue" ) as StringAttribute;
                StringAttribute minimumValueAttribute = deviceScopeConfig.GetAttribute( "MappedMinimumValue" ) as StringAttribute;
                StringAttribute unitLabelAttribute = deviceScopeConfig.GetAttribute( "MappedUnitLabel" ) as StringAttribute;
                StringAttribute editValueAttribute = deviceScopeConfig.GetAttribute( "MappedEditValue" ) as StringAttribute;
                StringAttribute displayValueAttribute = deviceScopeConfig.GetAttribute( "MappedDisplayedValue" ) as StringAttribute;
                StringAttribute longLabelAttribute = deviceScopeConfig.GetAttribute( "MappedLongLabel" ) as StringAttribute;
                StringAttribute shortLabelAttribute = deviceScopeConfig.GetAttribute( "MappedShortLabel" ) as StringAttribute;
                StringAttribute channelCaption1Attribute = deviceScopeConfig.GetAttribute( "MappedParameterCaption_Item1" ) as StringAttribute;
                StringAttribute channelCaption2Attribute = deviceScopeConfig.GetAttribute( "MappedParameterCaption_Item2" ) as StringAttribute;

                MaximumValue = maximumValueAttribute.Value;
                MinimumValue = minimumValueAttribute.Value;
                UnitLabel = unitLabelAttribute.Value;
                EditParamAttribName = editValueAttribute.Value;
                DisplayParamAttribName = displayValueAttribute.Value;
                ShortLabel = shortLabelAttribute.Value;
                LongLabel = longLabelAttribute.Value;
                // Index 0 holds the first caption item and index 1 holds the second.
                ParameterCaption = new string[] {channelCaption1Attribute.Value, channelCaption2Attribute.Value};
            }
        }
    }
}
