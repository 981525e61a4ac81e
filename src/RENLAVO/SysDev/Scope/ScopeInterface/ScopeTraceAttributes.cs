/*
 * Binds a scope trace's eleven attributes from the parameters manager so other code can read them
 * through the read-only properties. The constructor only stores the trace identifier, so
 * GetAttributes must run first. It looks up the ScopeTraces configuration on the inherited
 * ScopeModel, then the parameter named by that identifier, and casts each attribute to its
 * expected type. It returns true only when all eleven are found with the right type.
 */
using System;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;

namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    public class ScopeTraceAttributes : ScopeAttributes
    {
        #region Protected Members
        /// <summary>
        /// Name of the parameter within the ScopeTraces configuration that holds this trace's
        /// attributes.
        /// </summary>
        private String scopeTraceIdentifier;

        /// <summary>
        /// These fields are null until GetAttributes finds the trace parameter, and are overwritten
        /// on every later call that gets that far.
        /// </summary>
        private StringAttribute parameterDeviceNameAttr;
        private StringAttribute parameterPathAttr;
        private CircularQueueOfPairDoubleAttribute traceAttr;
        private UInt32EnumAttribute traceTypeAttr;
        private StringAttribute commentAttr;
        private StringAttribute configDescriptionAttr;
        private ListOfStringsAttribute parametersSettingsDeviceNamesAttr;
        private ListOfStringsAttribute parametersSettingsValuesAttr;
        private ListOfStringsAttribute parametersSettingsPathsAttr;
        private StringAttribute unitXLabelAttr;
        private StringAttribute unitYLabelAttr;
        #endregion Protected Members

        #region Public Members
        // Read only accessors
        public StringAttribute ParameterDeviceNameAttr { get { return parameterDeviceNameAttr; } }
        public StringAttribute ParameterPathAttr { get { return parameterPathAttr; } }
        public CircularQueueOfPairDoubleAttribute TraceAttr { get { return traceAttr; } }
        public UInt32EnumAttribute TraceTypeAttr { get { return traceTypeAttr; } }
        public StringAttribute CommentAttr { get { return commentAttr; } }
        public StringAttribute ConfigDescriptionAttr { get { return configDescriptionAttr; } }
        public ListOfStringsAttribute ParametersSettingsDeviceNamesAttr { get { return parametersSettingsDeviceNamesAttr; } }
        public ListOfStringsAttribute ParametersSettingsValuesAttr { get { return parametersSettingsValuesAttr; } }
        public ListOfStringsAttribute ParametersSettingsPathsAttr { get { return parametersSettingsPathsAttr; } }
        public StringAttribute UnitXLabelAttr { get { return unitXLabelAttr; } }
        public StringAttribute UnitYLabelAttr { get { return unitYLabelAttr; } }
        #endregion Public Members

        #region Public methodes
        /// <summary>
        /// No lookup happens here, so every accessor returns null until GetAttributes has been
        /// called.
        /// </summary>
        public ScopeTraceAttributes(IParametersManagerPort scopeIntPM, String scpTraceIdentifier)
            : base(scopeIntPM)
        {
            scopeTraceIdentifier = scpTraceIdentifier;
        }

        /// <summary>
        /// Get all data used in this service. Returns false if a missing parameter or attribute is detected
        /// </summary>
        /// <returns>True if everything is ok</returns>
        public override bool GetAttributes()
        {
            // Stays false when ScopeModel, the ScopeTraces configuration or the named parameter is
            // missing; in those cases the fields keep whatever an earlier call set.
            bool allAttributesFounded = false;

            // Get ScopeTraces configuration zone
            if (null != ScopeModel)
            {
                IConfiguration scopeTraces = ScopeModel.GetConfiguration("ScopeTraces");

                if (null != scopeTraces)
                {
                    IParameter parammeter = scopeTraces.GetParameter(scopeTraceIdentifier);
                    if (null != parammeter)
                    {
                        // The as casts give null both for an absent attribute and for one of
                        // another type, so both cases fail the check below.
                        parameterDeviceNameAttr = parammeter.GetAttribute("ParameterDeviceName") as StringAttribute;
                        parameterPathAttr = parammeter.GetAttribute("ParameterPath") as StringAttribute;
                        traceAttr = parammeter.GetAttribute("Trace") as CircularQueueOfPairDoubleAttribute;
                        traceTypeAttr = parammeter.GetAttribute("TraceType") as UInt32EnumAttribute;
                        commentAttr = parammeter.GetAttribute("Comment") as StringAttribute;
                        configDescriptionAttr = parammeter.GetAttribute("ConfigDescription") as StringAttribute;
                        parametersSettingsDeviceNamesAttr = parammeter.GetAttribute("ParametersSettingsDeviceNames") as ListOfStringsAttribute;
                        parametersSettingsValuesAttr = parammeter.GetAttribute("ParametersSettingsValues") as ListOfStringsAttribute;
                        // Looked up under the key "ParametersSettingsPath", without a trailing s.
                        parametersSettingsPathsAttr = parammeter.GetAttribute("ParametersSettingsPath") as ListOfStringsAttribute;
                        unitXLabelAttr = parammeter.GetAttribute("UnitXLabel") as StringAttribute;
                        unitYLabelAttr = parammeter.GetAttribute("UnitYLabel") as StringAttribute;

                        // All eleven must be present. When only some are found the method returns
                        // false, but the ones found stay assigned and readable through the
                        // properties.
                        if (null != parameterDeviceNameAttr && null != parameterPathAttr && null != traceAttr
                            && null != traceTypeAttr && null != commentAttr && null != configDescriptionAttr
                            && null != parametersSettingsDeviceNamesAttr && null != parametersSettingsValuesAttr
                            && null != parametersSettingsPathsAttr && null != unitXLabelAttr && null != unitYLabelAttr)
                        {
                            allAttributesFounded = true;
                        }
                    }
                }
            }
            return allAttributesFounded;
        }
        #endregion Public methodes

    }
}
