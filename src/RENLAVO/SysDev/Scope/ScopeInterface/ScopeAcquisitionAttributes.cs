/*
 * Resolves the attributes of the "ScopeAcquisition" configuration from the ScopeModel inherited
 * from ScopeAttributes and keeps typed references to them in private fields, each exposed through
 * a get-only property. The constructor only hands the parameters-manager port to the base, so
 * every field stays null until GetAttributes runs. GetAttributes has to be called, and should
 * return true, before the properties are used. A call that finds the configuration reassigns all
 * fourteen fields; a call that does not find it leaves them as they were.
 */
using System;

using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Configurations;
using ArchitectureLayer.Architecture;
using KernelInterfaces;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using RENLAVO.FM;
using ParametersManager.Architecture;

namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    /// <summary>
    /// Holds the capture control and status attributes from the ScopeAcquisition configuration.
    /// </summary>
    public class ScopeAcquisitionAttributes : ScopeAttributes
    {
        /// <summary>
        /// Reference to the "Run" attribute; null until GetAttributes finds it typed as
        /// BooleanAttribute.
        /// </summary>
        private BooleanAttribute runAttr;

        public BooleanAttribute RunAttr
        {
            get { return runAttr; }
        }

        /// <summary>
        /// The two recording-time attributes are held as DoubleAttribute; a same-named attribute of
        /// any other type is not accepted and leaves the field null.
        /// </summary>
        private DoubleAttribute remainingRecordingTimeAttr;

        public DoubleAttribute RemainingRecordingTimeAttr
        {
            get { return remainingRecordingTimeAttr; }
        }

        private DoubleAttribute startRecordingTimeAttr;

        public DoubleAttribute StartRecordingTimeAttr
        {
            get { return startRecordingTimeAttr; }
        }

        private BooleanAttribute startEnableAttr;

        public BooleanAttribute StartEnableAttr
        {
            get { return startEnableAttr; }
        }

        private BooleanAttribute stopEnableAttr;

        public BooleanAttribute StopEnableAttr
        {
            get { return stopEnableAttr; }
        }

        private BooleanAttribute keepTraceActivatedAttr;

        public BooleanAttribute KeepTraceActivatedAttr
        {
            get { return keepTraceActivatedAttr; }
        }

        /// <summary>
        /// Because this field is outside the success check, a caller that uses NextActiveTraceAttr
        /// has to test it for null itself, even after GetAttributes returned true.
        /// </summary>
        private Int32Attribute nextActiveTraceAttr;

        public Int32Attribute NextActiveTraceAttr
        {
            get { return nextActiveTraceAttr; }
        }

        /// <summary>
        /// Status and the two last-error fields are StringAttribute references; GetAttributes only
        /// resolves them and never writes their values.
        /// </summary>
        private StringAttribute statusAttr;

        public StringAttribute StatusAttr
        {
            get { return statusAttr; }
        }

        private StringAttribute lastErrorServiceAttr;

        public StringAttribute LastErrorServiceAttr
        {
            get { return lastErrorServiceAttr; }
        }

        private StringAttribute lastErrorMessageAttr;

        public StringAttribute LastErrorMessageAttr
        {
            get { return lastErrorMessageAttr; }
        }
        
        /// <summary>
        /// SystemConfigureScope calls ChangeFromString(this, "STOPPED") on this attribute when a
        /// device has no sub-devices, so it relies on GetAttributes having set it.
        /// </summary>
        private Int32EnumAttribute scopeStateNewAttr;

        public Int32EnumAttribute ScopeStateNewAttr
        {
            get { return scopeStateNewAttr; }
        }

        /// <summary>
        /// Current and last states use the same Int32EnumAttribute type as the new state; all three
        /// are required for GetAttributes to succeed.
        /// </summary>
        private Int32EnumAttribute scopeStateCurrentAttr;

        public Int32EnumAttribute ScopeStateCurrentAttr
        {
            get { return scopeStateCurrentAttr; }
        }

        private Int32EnumAttribute scopeStateLastAttr;

        public Int32EnumAttribute ScopeStateLastAttr
        {
            get { return scopeStateLastAttr; }
        }

        /// <summary>
        /// Required by the success check like the state attributes; this class only reads the
        /// reference and never changes its value.
        /// </summary>
        private BooleanAttribute scopeConfigChangedAttr;

        public BooleanAttribute ScopeConfigChangedAttr
        {
            get { return scopeConfigChangedAttr; }
        }
                
        /// <summary>
        /// Does no lookup of its own; all fields stay null until GetAttributes.
        /// </summary>
        public ScopeAcquisitionAttributes(IParametersManagerPort scopeIntPM) : base(scopeIntPM)
        {
        }

        /// <summary>
        /// Returns true only when every listed attribute is present with the expected type; a
        /// mismatched type reads as null because of the as cast.
        /// </summary>
        public override bool GetAttributes()
        {
            // Stays false when ScopeModel or the configuration is null; in that case no field is
            // assigned, so references from an earlier successful call remain.
            Boolean toReturn = false;

            if (this.ScopeModel != null)
            {
                // A null here skips every assignment below, unlike a single missing attribute,
                // which nulls only its own field.
                IConfiguration scopeAcquisitionConfiguration = this.ScopeModel.GetConfiguration("ScopeAcquisition");

                if (scopeAcquisitionConfiguration != null)
                {
                    // All fourteen lookups run before any check, so a partial result is possible:
                    // for example, if only "Status" is missing, statusAttr is null and the method
                    // returns false, yet the other thirteen fields are set.
                    runAttr = scopeAcquisitionConfiguration.GetAttribute("Run") as BooleanAttribute;
                    remainingRecordingTimeAttr = scopeAcquisitionConfiguration.GetAttribute("RemainingRecordingTime") as DoubleAttribute;
                    startRecordingTimeAttr = scopeAcquisitionConfiguration.GetAttribute("StartRecordingTime") as DoubleAttribute;
                    startEnableAttr = scopeAcquisitionConfiguration.GetAttribute("StartEnable") as BooleanAttribute;
                    stopEnableAttr = scopeAcquisitionConfiguration.GetAttribute("StopEnable") as BooleanAttribute;
                    keepTraceActivatedAttr = scopeAcquisitionConfiguration.GetAttribute("KeepTraceActivated") as BooleanAttribute;
                    nextActiveTraceAttr = scopeAcquisitionConfiguration.GetAttribute("NextActiveTrace") as Int32Attribute;
                    statusAttr = scopeAcquisitionConfiguration.GetAttribute("Status") as StringAttribute;
                    lastErrorServiceAttr = scopeAcquisitionConfiguration.GetAttribute("LastErrorService") as StringAttribute;
                    lastErrorMessageAttr = scopeAcquisitionConfiguration.GetAttribute("LastErrorMessage") as StringAttribute;
                    scopeStateNewAttr = scopeAcquisitionConfiguration.GetAttribute("ScopeStateNew") as Int32EnumAttribute;
                    scopeStateCurrentAttr = scopeAcquisitionConfiguration.GetAttribute("ScopeStateCurrent") as Int32EnumAttribute;
                    scopeStateLastAttr = scopeAcquisitionConfiguration.GetAttribute("ScopeStateLast") as Int32EnumAttribute;
                    scopeConfigChangedAttr = scopeAcquisitionConfiguration.GetAttribute("ScopeConfigChanged") as BooleanAttribute;
                    
                    // NextActiveTrace is not in this check, so it may be null even when the method
                    // returns true.
                    if (runAttr != null && remainingRecordingTimeAttr != null && startRecordingTimeAttr != null 
                        && startEnableAttr != null && stopEnableAttr != null && keepTraceActivatedAttr != null
                        && statusAttr != null && lastErrorServiceAttr != null && lastErrorMessageAttr != null
                        && scopeStateNewAttr!=null && scopeStateCurrentAttr != null && scopeStateLastAttr != null
                        && scopeConfigChangedAttr != null)
                    {
                        // Reached only when all thirteen checked fields are non-null.
                        toReturn = true;
                    }
                }
            }

            return toReturn;
        }
    }
}
