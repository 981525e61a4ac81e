/*
 * Reads and clears the ProcessParameterModified flag. The call returns the attribute's current
 * string value, or "false" when the attribute is missing, and then sets the attribute to "false",
 * so the next call reports only modifications made since this one.
 */
using System;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// OutPut parameters : 
    ///     string : value of "ProcessParameterModified" attribute
    /// </summary>
    [DefaultService(false)]
    internal class IsProcessDataModified : SynchronousService
    {
        #region Constancies

        private const string serviceId = "IsProcessDataModified";

        #endregion

        private readonly IDeviceBrick deviceBrick;

        public IsProcessDataModified(IServiceOwner serviceOwner)
            : base("IsProcessDataModified", serviceOwner)
        {
            deviceBrick = (IDeviceBrick) serviceOwner;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            IAttribute slaveProcessModifiedAtt = deviceBrick.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ProcessParameterModified");

            // The value is captured before the reset below, so the caller sees the state from
            // before this call.
            object[] result = slaveProcessModifiedAtt != null ? new object[] { slaveProcessModifiedAtt.AsString() } : new object[] { "false" };

            if (slaveProcessModifiedAtt != null)
            {
                slaveProcessModifiedAtt.ChangeFrom(this, "false");
            }

            return result;
        }

    }
}
