/*
 * Base for services that rebuild the system topology from the physical devices. DoExecute reads a
 * match flag from the first element of the nested array in arguments[0]. When there is no match,
 * it prepares the system for editing, lets the subclass's UpdateTopologyData fill in the data,
 * then applies the topology or shows an error. When there is a match, the subclass still runs but
 * the result is always {true}.
 */
using System;
using System.Collections.Generic;

using FM = RENLAVO.FM;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Properties;
using RENLAVO.ProtMgr.Architecture;

using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.System
{
    public abstract class UpdateTopologyFromPhysical : SynchronousService
    {
        protected const String SERVICE_ID = "UpdateTopologyFromPhysical";

        #region ATTRIBUTES

        protected readonly SystemDeviceBrick systemDevice;

        /// <summary>
        /// Parameters manager interface
        /// </summary>
        protected readonly ParametersManager.Architecture.IParametersManagerPort parametersManager;

        /// <summary>
        /// Protocols manager interface
        /// </summary>
        protected readonly IProtocolsManagerPort protocolsManager;

        /// <summary>
        /// Kept across calls. If a call's arguments do not carry the flag, the value from the
        /// previous call is used, and it is false before any call sets it.
        /// </summary>
        private bool topologyMatch;

        #endregion


        #region CONSTRUCTORS

        protected UpdateTopologyFromPhysical(string serviceId, IServiceOwner serviceOwner)
            : base(serviceId, serviceOwner)
        {
            systemDevice = (SystemDeviceBrick)serviceOwner;

            protocolsManager = systemDevice.protocolsManager;
            parametersManager = systemDevice.ParametersManager;
        }

        #endregion

        #region METHODES

        public bool IsTopologyMatch
        {
            get { return this.topologyMatch; }
        }

        public abstract bool UpdateTopologyData(object[] updateTopoArguments);

        protected override object[] DoExecute(params object[] arguments)
        {

            if ((arguments != null) && (arguments.Length >= 1))
            {
                // Casts directly, so a first argument that is not an object array throws.
                object[] utArgs = (object[])arguments[0];
                if ((utArgs != null) && (utArgs.Length >= 1))
                {
                    this.topologyMatch = (bool)utArgs[0];
                }
                
            }
            if (!topologyMatch)
            {
                PrepareBeforeUpdateTopology();
            }

            // The subclass receives the full arguments array, not the nested one.
            bool bUpdateTopologyDataResult = this.UpdateTopologyData(arguments);

            if (!topologyMatch)
            {
                // On failure the identification error dialog is shown and {false} is returned
                // without applying anything.
                if (!bUpdateTopologyDataResult)
                {                    
                    systemDevice.functionManager.DisplayMessageDialogBox(new FM.MsgConf(FM.MsgIco.Error, FM.MsgStyle.Modal, FM.MsgBt.OK, Resources.MESSAGE_IDENTIFICATION_TITLE), new List<string> { Resources.MESSAGE_IDENTIFICATION_ERROR });
                    return new object[] { false };
                }
                else
                {
                    return ApplyTopology();
                }
            }

            return new object[] { true };

        }




        protected virtual bool PrepareBeforeUpdateTopology()
        {
            // Testing if the topology is created to prepare him
            if (!systemDevice.TopologyCreated)
            {
                systemDevice.PrepareForEditTopology(true);
            }
            else
            {
                systemDevice.PrepareForEditTopology(false);
            }

            return true;
        }

        protected virtual object[] ApplyTopology()
        {
            systemDevice.ApplyTopology(true);

            // After applying, a system with no sub-devices is treated as an inconsistent topology
            // and reported as failure.
            if (systemDevice.SubDevices.Count == 0)
            {
                systemDevice.functionManager.DisplayMessageDialogBox(new FM.MsgConf(FM.MsgIco.Error, FM.MsgStyle.Modal, FM.MsgBt.OK, Resources.MESSAGE_IDENTIFICATION_TITLE), new List<string> { Resources.MESSAGE_TOPOLOGY_IS_NOT_CONSTISTENT });
                return new object[] { false };
            }
            else
            {
                return new object[] { true };
            }

        }

        #endregion
    }
}
