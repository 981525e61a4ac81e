/*
 * Reports whether a forced trigger start is accepted for the scope type selected in the
 * configuration. The scope attributes are captured from the first argument on the first call and
 * reused on every later call, so later arguments are not read. The reply is a two-element array
 * holding a success flag and a message.
 */
using System;
using ArchitectureLayer.Architecture.Attributes;
using ParametersManager.Valorizations.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Scope.ScopeInterface;
using RENLAVO.SysDev.Properties;

namespace RENLAVO.SysDev.Scope.Device
{
    /// <summary>
    /// DeviceForceTriggerStart
    /// </summary>
    [ArchitectureLayer.Architecture.Attributes.DefaultService(true)]
    public class DeviceForceTriggerStart : SynchronousService
    {
        #region const
        private const string SERVICE_ID = "DeviceForceTriggerStart";
        #endregion

        #region Member(s)
        //Scope Interface Attributes
        private ScopeInterfaceAttributes scopeInterfaceAttrs = null;
        public ScopeInterfaceAttributes ScopeInterfaceAttrs
        {
            get { return scopeInterfaceAttrs; }
        }

        private readonly DeviceBrick deviceBrick;
        protected bool bInitialized = false;

        #endregion

        public DeviceForceTriggerStart(DeviceBrick serviceOwner)
            :
            base("DeviceForceTriggerStart", serviceOwner)
        {
            this.deviceBrick = serviceOwner;
        }

        protected override object[] DoExecute(params object[] arguments)
        {

            if (!bInitialized)
            {
                // Only the first call's argument is stored. Later calls skip this block and reuse
                // whatever was captured here.
                this.scopeInterfaceAttrs = arguments[0] as ScopeInterfaceAttributes;
                bInitialized = true;
            }

            object[] result = null;
            
            // Only SlowScope succeeds. FastScope and any other value return false with a message.
            // The comparison is ordinal and case-sensitive.
            if (this.scopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString().Equals("SlowScope"))
            {
                result = new object[] { true, string.Empty };
            }
            else if (this.scopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString().Equals("FastScope"))
            {
                result = new object[] { false, "Fast Scope Not Supported" };
            }
            else
            {
                string msg = "DeviceForceTriggerStart: Unknown Scope Type";
                result = new object[] { false, msg };
            }
 
            return result;

        }
    }
}
