/*
 * Resolves the "ScopeServices" configuration from the ScopeModel inherited from ScopeAttributes
 * and keeps typed references to five command attributes and to Boolean properties read from those
 * commands. Lookup happens in two stages inside GetAttributes: the five commands by name, then,
 * only when all five were found, an Enable property on each plus ProcessKeepTrace on the
 * start-acquisition command. The constructor only passes the parameters-manager port to the base,
 * so every field is null until GetAttributes runs, and callers should check its result before
 * using the properties.
 */
using System;

using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Configurations;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Attributes.Enum;
using KernelInterfaces;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.FM;
using ParametersManager.Architecture;

namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    /// <summary>
    /// Holds the scope service commands and their Enable and ProcessKeepTrace properties from the
    /// ScopeServices configuration.
    /// </summary>
    public class ScopeServicesAttributes : ScopeAttributes
    {
        /// <summary>
        /// Command attribute resolved as UInt32EnumAttribute; another type under the same name
        /// leaves it null and makes GetAttributes return false.
        /// </summary>
        private UInt32EnumAttribute systemStartAcquisitionAttr;

        public UInt32EnumAttribute SystemStartAcquisitionAttr
        {
            get { return systemStartAcquisitionAttr; }
        }
        
        private UInt32EnumAttribute systemStopAcquisitionAttr;

        public UInt32EnumAttribute SystemStopAcquisitionAttr
        {
            get { return systemStopAcquisitionAttr; }
        }
        
        private UInt32EnumAttribute systemConfigureScopeAttr;

        public UInt32EnumAttribute SystemConfigureScopeAttr
        {
            get { return systemConfigureScopeAttr; }
        }

        /// <summary>
        /// The two force-trigger commands are required by the first-stage check just like the
        /// start, stop and configure commands.
        /// </summary>
        private UInt32EnumAttribute systemForceTriggerStartAttr;

        public UInt32EnumAttribute SystemForceTriggerStartAttr
        {
            get { return systemForceTriggerStartAttr; }
        }

        private UInt32EnumAttribute systemForceTriggerStopAttr;

        public UInt32EnumAttribute SystemForceTriggerStopAttr
        {
            get { return systemForceTriggerStopAttr; }
        }

        /// <summary>
        /// Enable property read from the start-acquisition command itself, not from the
        /// configuration; the other four Enable fields follow the same pattern with their own
        /// command.
        /// </summary>
        private BooleanAttribute systemStartAcquisitionEnablePrt;

        public BooleanAttribute SystemStartAcquisitionEnablePrt
        {
            get { return systemStartAcquisitionEnablePrt; }
        }

        private BooleanAttribute systemStopAcquisitionEnablePrt;

        public BooleanAttribute SystemStopAcquisitionEnablePrt
        {
            get { return systemStopAcquisitionEnablePrt; }
        }

        private BooleanAttribute systemConfigureScopeEnablePrt;

        public BooleanAttribute SystemConfigureScopeEnablePrt
        {
            get { return systemConfigureScopeEnablePrt; }
        }

        private BooleanAttribute systemForceTriggerStartEnablePrt;

        public BooleanAttribute SystemForceTriggerStartEnablePrt
        {
            get { return systemForceTriggerStartEnablePrt; }
        }

        private BooleanAttribute systemForceTriggerStopEnablePrt;

        public BooleanAttribute SystemForceTriggerStopEnablePrt
        {
            get { return systemForceTriggerStopEnablePrt; }
        }

        /// <summary>
        /// Read only from the start-acquisition command; no other command's ProcessKeepTrace is
        /// kept.
        /// </summary>
        private BooleanAttribute systemStartAcquisitionProcessKeepTracePrt;

        public BooleanAttribute SystemStartAcquisitionProcessKeepTracePrt
        {
            get { return systemStartAcquisitionProcessKeepTracePrt; }
        }
                
        /// <summary>
        /// Performs no lookup; the base receives the port and every field remains null until
        /// GetAttributes.
        /// </summary>
        public ScopeServicesAttributes(IParametersManagerPort scopeIntPM):base(scopeIntPM)
        {
        }
        
        /// <summary>
        /// Returns true only when all five commands and their five Enable properties are found with
        /// the expected types; fields that were found stay set even when the result is false.
        /// </summary>
        public override Boolean GetAttributes()
        {
            // Stays false when ScopeModel or the configuration is null; nothing is reassigned
            // then, so references from an earlier call remain.
            Boolean toReturn = false;

            if (this.ScopeModel != null)
            {
                IConfiguration scopeServicesConfiguration = this.ScopeModel.GetConfiguration("ScopeServices");

                if (scopeServicesConfiguration != null)
                {
                    // If one command is missing, the second stage is skipped: the command fields
                    // are already updated, but the Enable and ProcessKeepTrace fields keep
                    // whatever an earlier call stored, or null on a first call.
                    systemStartAcquisitionAttr = scopeServicesConfiguration.GetAttribute("SystemStartAcquisition") as UInt32EnumAttribute;
                    systemStopAcquisitionAttr = scopeServicesConfiguration.GetAttribute("SystemStopAcquisition") as UInt32EnumAttribute;
                    systemConfigureScopeAttr = scopeServicesConfiguration.GetAttribute("SystemConfigureScope") as UInt32EnumAttribute;
                    systemForceTriggerStartAttr = scopeServicesConfiguration.GetAttribute("SystemForceTriggerStart") as UInt32EnumAttribute;
                    systemForceTriggerStopAttr = scopeServicesConfiguration.GetAttribute("SystemForceTriggerStop") as UInt32EnumAttribute;
                    
                    // Properties are read only after every command has been found, so none of the
                    // GetProperty calls runs on null.
                    if (systemStartAcquisitionAttr != null && systemStopAcquisitionAttr != null && systemConfigureScopeAttr != null
                        && systemForceTriggerStartAttr != null && systemForceTriggerStopAttr!=null)
                    {
                        // Each property lookup uses as, so an Enable stored with a non-Boolean
                        // type reads as null; for example, a missing Enable on
                        // SystemStopAcquisition leaves systemStopAcquisitionEnablePrt null and the
                        // method returns false.
                        systemStartAcquisitionEnablePrt = systemStartAcquisitionAttr.GetProperty("Enable") as BooleanAttribute;
                        systemStartAcquisitionProcessKeepTracePrt = systemStartAcquisitionAttr.GetProperty("ProcessKeepTrace") as BooleanAttribute;
                        systemStopAcquisitionEnablePrt = systemStopAcquisitionAttr.GetProperty("Enable") as BooleanAttribute;
                        systemConfigureScopeEnablePrt = systemConfigureScopeAttr.GetProperty("Enable") as BooleanAttribute;
                        systemForceTriggerStartEnablePrt = systemForceTriggerStartAttr.GetProperty("Enable") as BooleanAttribute;
                        systemForceTriggerStopEnablePrt = systemForceTriggerStopAttr.GetProperty("Enable") as BooleanAttribute;
                        
                        // ProcessKeepTrace is left out of this check, so it can be null even when
                        // the method returns true.
                        if (systemStartAcquisitionEnablePrt != null && systemStopAcquisitionEnablePrt != null 
                            && systemConfigureScopeEnablePrt != null && systemForceTriggerStartEnablePrt!=null && systemForceTriggerStopEnablePrt!=null)
                        {
                            // Reached only when the five commands and their five Enable properties
                            // are non-null.
                            toReturn = true;
                        }
                    }
                }
            }

            return toReturn;
        }
    }
}
