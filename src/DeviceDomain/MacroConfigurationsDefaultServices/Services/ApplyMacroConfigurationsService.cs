/*
 * Chooses how macro configurations are applied to a device based on its online state. DoExecute
 * checks for four arguments, unpacks them by the ServiceArg positions, and runs internal services
 * by id through the kernel's services manager. When online, it runs the online service and then
 * the offline one; otherwise it runs the offline service alone.
 */
using System;
using System.Globalization;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using CommonTools.IO;
using RENLAVO.SysDev.Architecture;
using Tools.Xml;

namespace DeviceDomain.MacroConfigurationsDefaultServices.Services
{
    [DefaultService(true)]
    public class ApplyMacroConfigurationsService : SynchronousService
    {
        #region Fields

        #region Service Constants

        public const string _ServiceId = "ApplyMacroConfigurationsService";
        /// <summary>
        /// These strings must equal the _ServiceId constants of the two dispatched services.
        /// </summary>
        private const string _ApplyMacroConfigurationsOfflineServiceId = "ApplyMacroConfigurationsOfflineService";
        private const string _ApplyMacroConfigurationsOnlineServiceId = "ApplyMacroConfigurationsOnlineService";

        #endregion

        #endregion

        #region Constructors

        public ApplyMacroConfigurationsService(IArchitectureElement serviceOwner)
            : base(_ServiceId, serviceOwner)
        {
        }

        #endregion

        #region Enums

        /// <summary>
        /// Argument positions for DoExecute: Device at 0, OnlineState at 1, Hierarchy at 2, Version
        /// at 3.
        /// </summary>
        public enum ServiceArg
        {
            Device,
            OnlineState,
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
            const int argumentsCount = 4;

            if (arguments.Length != argumentsCount)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, _ErrorMsgBadArgumentsCountForFunction, Id, _FunctionNameDoExecute, arguments.Length, argumentsCount));
            }

            IDeviceBrick myDevice = (IDeviceBrick)arguments[(int)ServiceArg.Device];
            // OnlineState must be a boxed bool; null or any other type makes this cast throw.
            bool isOnline = (bool)arguments[(int)ServiceArg.OnlineState];
            string hierarchy = (string)arguments[(int)ServiceArg.Hierarchy];
            Version version = (Version)arguments[(int)ServiceArg.Version];

            // Online runs both steps in order, online first and then offline; offline runs only
            // the offline step. The return value is null in both cases.
            if (isOnline)
            {
                kernel.ServicesManager.ExecuteInternalService(_ApplyMacroConfigurationsOnlineServiceId, myDevice, myDevice, hierarchy, version);
                kernel.ServicesManager.ExecuteInternalService(_ApplyMacroConfigurationsOfflineServiceId, myDevice, myDevice, hierarchy, version);
            }
            else
            {
                kernel.ServicesManager.ExecuteInternalService(_ApplyMacroConfigurationsOfflineServiceId, myDevice, myDevice, hierarchy, version);
            }

            return null;
        }

        #endregion
    }
}
