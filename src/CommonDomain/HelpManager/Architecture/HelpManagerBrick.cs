/*
 * A brick with one provided port, a HelpManagerPort built around this brick, and one consumed
 * port, the parameters manager. The port is created when the brick is loaded and dropped when it
 * is released. Every other lifecycle, port, domain and context hook is empty, so the brick keeps
 * no data of its own and saves nothing.
 */
using System.Collections.Generic;
using System.Xml;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using CommonDomain.HelpManager.Common;
using ParametersManager.Architecture;

namespace CommonDomain.HelpManager.Architecture
{
    /// <summary>
    /// Help manager brick: provides the "HelpManagerPort" through which the device bricks register
    /// their help model and the GUI manager finds the help file of a screen element.
    /// </summary>
    public class HelpManagerBrick : Brick
    {
        /// <summary>
        /// This class never assigns the field; the ConsumedPort attribute marks it as the slot for
        /// the parameters manager port.
        /// </summary>
        [ConsumedPort(Constants._PARAMETER_MANAGER_PORT_ID)]
        public IParametersManagerPort parametersManager;

        [ProvidedPort(Constants._HELP_MANAGER_PORT_ID)]
        public HelpManagerPort helpManagerPort;

        protected override void Loading(XmlDocument architectureElementConfiguration)
        {
            // The provided port is created in Loading, not in a constructor, and is given this
            // brick.
            helpManagerPort = new HelpManagerPort(this);
        }

        protected override void Initializing()
        {
        }

        protected override void LoadingData(XmlElement dataElement)
        {
        }

        protected override void Releasing()
        {
            // After release the brick no longer holds the port it created in Loading.
            helpManagerPort = null;
        }

        protected override void Saving(XmlElement savedDataElement)
        {
        }

        protected override void PortReleasing(string consumedPortId, IFunctionalPort releasingFunctionalPort)
        {
        }

        protected override void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort)
        {
        }

        protected override void OnLoadContext(XmlElement elementContext)
        {
        }

        protected override void DomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations)
        {
        }

        protected override void RemoteDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList)
        {
        }

        protected override void RemoteDomainRemoved(string removedRemoteDomainId)
        {
        }

        public override void BeforeRelease()
        {
        }

        public override void Start()
        {
        }

        public override void Stop()
        {
        }
    }
}
