/*
 * Registers a default synchronous service under the id ApplyMacroConfigurationsOnlineService.
 * ApplyMacroConfigurationsService runs it before the offline service when the device is online. It
 * declares the same Device, Hierarchy and Version argument positions as the offline service, but
 * its DoExecute reads none of its arguments and returns null.
 */
using System;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;

namespace DeviceDomain.MacroConfigurationsDefaultServices.Services
{
    [DefaultService(true)]
    public class ApplyMacroConfigurationsOnlineService : SynchronousService
    {
        #region Fields

        #region Service Constants

        /// <summary>
        /// Matches the string ApplyMacroConfigurationsService passes when the device is online.
        /// </summary>
        public const string _ServiceId = "ApplyMacroConfigurationsOnlineService";

        #endregion

        #endregion

        #region Constructors

        public ApplyMacroConfigurationsOnlineService(IArchitectureElement serviceOwner)
            : base(_ServiceId, serviceOwner)
        {
        }

        #endregion

        #region Enums

        public enum ServiceArg
        {
            Device,
            Hierarchy,
            Version,
        }

        #endregion

        #region SynchronousService Members

        #region Constants

        private const string _FunctionNameDoExecute = "DoExecute";

        private const string _ErrorMsgBadArgumentsCountForFunction = "{0}-{1} : Bad arguments count : found {2} and should be {3}.";

        #endregion

        protected override object[] DoExecute(params object[] arguments)
        {
            return null;
        }

        #endregion
    }
}
