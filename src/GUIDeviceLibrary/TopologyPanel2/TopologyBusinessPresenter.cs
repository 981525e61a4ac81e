/*
 * Presents the topology editing panel: at its first initialization it reads the system device, the
 * topology parameters manager and whether the mode is creation, then prepares the device for
 * topology editing. It also watches an OK-button state attribute in the device's extra-data
 * parameter model and pushes its boolean to the HMI as an "Enabled" event, both at start and on
 * every change. HMI requests are dispatched by exact message type: info queries, the
 * "ApplyTopology" action and set-info requests, the last of which returns null. ReleasePresenter
 * detaches the state handler and clears the device references.
 */
#region Using directives

using System;
using RENLAVO.SysDev.Architecture;
using GUILibraryInterfaces;
using static GUILibraryInterfaces.Common.PropertyModel;
using GUILibraryInterfaces.UIPresenter;
using KernelInterfaces.Techno;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using UIMessagesLibrary.UISpecificMessages;

#endregion

namespace GUIDeviceLibrary.TopologyPanel2
{
    public class TopologyBusinessPresenter : FunctionalBusinessPresenter
    {
        /// <summary>
        /// Read once from the "TOPOLOGY_PM" property and exposed through TopologyPM.
        /// </summary>
        protected IParametersManagerPort topologyPM;
        protected ISystemDevice systemDevice;

        /// <summary>
        /// Element id of the extra-data parameter model, rebuilt from the kernel domain on each
        /// initialization.
        /// </summary>
        private string extraDataPM = "";

        /// <summary>
        /// Path, inside the extra-data model, of the attribute that decides whether the OK button
        /// is enabled.
        /// </summary>
        private const string TOPOLOGY_OK_BUTTON_STATE_VALUE_ATT_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Topology_OK_Button_State|ATB#value";

        private ParametersManagerBrick envPM;
        private IAttribute topology_OK_Button_State_ValueAtt;

        /// <summary>
        /// True only when the "MODE" property is exactly "Create"; passed to both
        /// PrepareForEditTopology and ApplyTopology.
        /// </summary>
        protected bool creationModeActivated;
        
        #region BusinessPresenter Members

        public override bool InitializePresenter(string panelId)
        {
            this.panelId = panelId;
            // Properties are read only while no device is held, so a second initialization keeps
            // the first device, port and mode.
            if (this.systemDevice == null)
            {
                this.systemDevice = (ISystemDevice)GetPropertyValue("SYSTEM_DEVICE");
                this.topologyPM = (IParametersManagerPort)GetPropertyValue("TOPOLOGY_PM");
                this.creationModeActivated = ((string)GetPropertyValue("MODE") == "Create");
            }

            this.extraDataPM = kernel.DomainId + "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";

            envPM = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(extraDataPM);
            // If the model or the attribute is missing, no "Enabled" event is sent and the button
            // state is left to the HMI.
            if (envPM != null)
            {
                topology_OK_Button_State_ValueAtt = (IAttribute)envPM.GetElement(TOPOLOGY_OK_BUTTON_STATE_VALUE_ATT_PATH);
                if (topology_OK_Button_State_ValueAtt != null)
                {
                    topology_OK_Button_State_ValueAtt.ValueChanged += Topology_OK_Button_State_ValueChanged;

                    // Sends the current state at once so the HMI matches the attribute before any
                    // change event arrives.
                    NotifyHMIEventOccured(new HMIEventMessage(panelId, "Enabled", topology_OK_Button_State_ValueAtt.AsBoolean()));
                }
            }

            // Runs on every initialization, whether or not the properties were read again.
            systemDevice.PrepareForEditTopology(creationModeActivated);

            return true;
        }

        public override bool ReleasePresenter()
        {
            // The handler is only detached when initialization found the attribute; the attribute
            // reference itself is kept.
            if (topology_OK_Button_State_ValueAtt != null)
            {
                topology_OK_Button_State_ValueAtt.ValueChanged -= Topology_OK_Button_State_ValueChanged;
            }                

            this.topologyPM = null;
            this.systemDevice = null;

            return true;
        }

        /// <summary>
        /// Get the parameters manager of the topology.
        /// </summary>
        public IParametersManagerPort TopologyPM
        {
            get { return topologyPM; }
        }

        /// <summary>
        /// Treat request from the HMI.
        /// </summary>
        /// <param name="request">Request.</param>
        public override KernelInterfaces.Techno.UiResponseMessage TreatCurrentRequest(KernelInterfaces.Techno.UiRequestMessage request)
        {
            // Stays null for request types not handled below, and for SetInfoRqst.
            UiResponseMessage resp = null;

            // Get info
            if (request.GetType() == typeof(GetInfoRqst))
            {
                string infoId = ((GetInfoRqst)request).InfoId;
                resp = GetInfoIdValue(infoId);
            }

            // Perform action.
            if (request.GetType() == typeof(PerformActionRqst))
            {
                string actionid = ((PerformActionRqst)request).ActionId;
                object arg = ((PerformActionRqst)request).Arguments;
                resp = PerformAction(actionid, arg);
            }

            // Set info
            if (request.GetType() == typeof(SetInfoRqst))
            {
                string infoId = ((SetInfoRqst)request).InfoId;
                object newValue = ((SetInfoRqst)request).Value;
                resp = SetInfoIdValue(infoId, newValue);
            }

            return resp;
        }

        protected virtual UiResponseMessage PerformAction(string actionId, object args)
        {
            // The response is always addressed to "CreateTopologyDialog", not to panelId, and
            // Success stays at its default for unknown actions.
            PerformActionRsp response = new PerformActionRsp("CreateTopologyDialog");

            switch (actionId)
            {
                case "ApplyTopology":
                    this.systemDevice.ApplyTopology(this.creationModeActivated);
                    response.Success = true;
                    break;
                default:
                    break;
            }

            return response;
        }

        /// <summary>
        /// Allow the linker component to asking the IBusinessPresenter
        /// the values of an infoId .
        /// </summary>
        /// <param name="infoId">Info identifier.</param>
        protected virtual UiResponseMessage GetInfoIdValue(string infoId)
        {
            // An unknown infoId returns a response with neither Value nor InfoId set.
            GetInfoRsp response = new GetInfoRsp(this.panelId);

            switch (infoId)
            {
                case "IsPS3FDT":
                    response.Value = systemDevice.IsPS3FDT();
                    response.InfoId = "IsPS3FDT";
                    break;
                case "CreationModeActivated":
                    response.Value = creationModeActivated;
                    response.InfoId = "CreationModeActivated";
                    break;
            }

            return response;
        }

        /// <summary>
        /// Set an infoId new value.
        /// </summary>
        /// <param name="infoId">Info identifier.</param>
        /// <param name="newValue">New value.</param>
        protected virtual UiResponseMessage SetInfoIdValue(string infoId, object newValue)
        {
            // Set-info requests are accepted but produce no response.
            return null;
        }
        #endregion

        private void Topology_OK_Button_State_ValueChanged(object sender, IAttribute attribute)
        {
            // The attribute must be a BooleanAttribute; any other type throws
            // InvalidCastException.
            BooleanAttribute att = (BooleanAttribute)attribute;

            UiEventMessage[] messages = new UiEventMessage[1];
            messages[0] = new HMIEventMessage(this.panelId, "Enabled", att.AsBoolean());

            NotifyHMIEventOccured(messages);
        }
    }
}
