using System;
using System.Collections.Generic;
using System.ComponentModel;
using ArchitectureLayer.Architecture;
using static GUILibraryInterfaces.Common.PropertyModel;
using GUILibraryInterfaces.FunctionalPanel;
using DeviceView.ControlPanel.Common;
using ParametersManager.Architecture;
using System.Windows.Forms;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations;

namespace DeviceView.ControlPanel.BaseZone
{
    /// <summary>
    /// Base for panel zones: each zone lists the states and commands it uses and reads and writes
    /// them through the extra-data parameter model.
    /// </summary>
    public abstract class ZoneBase : FunctionalPanel
    {
        /// <summary>
        /// Stays null until the "KERNEL" property is set; the retrieve and write helpers below
        /// dereference it.
        /// </summary>
        private ParametersManagerBrick extraDataSystemDevice = null;

        /// <summary>
        /// Enabled is true only when the zone is both enabled and allowed; these two flags hold
        /// each input so either one can change later.
        /// </summary>
        private bool zoneEnabled = false;
        private bool zoneAllowed = true;

        /// <summary>
        /// List of state of the zone
        /// </summary>
        /// <returns></returns>
        protected abstract List<State> StatesPathToRegister();

        /// <summary>
        /// List of command of the zone
        /// </summary>
        /// <returns></returns>
        protected abstract List<Command> CommandsPathToRegister();

        /// <summary>
        /// Resolves the extra-data parameter model as soon as the kernel is supplied, then lets the
        /// base class store the property.
        /// </summary>
        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            // The path is built from the incoming kernel's DomainId, yet the lookup goes through
            // the kernel field.
            if (propertyName == "KERNEL")
            {
                //Creation de la description du Path
                String path = ((IKernel)propertyValue).DomainId + "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";

                //Recuperation de la racine du parameterExtradata(
                extraDataSystemDevice = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(path);
            }
            // Runs for every property, KERNEL included, so the base class keeps its own handling.
            base.SetPropertyValue(propertyName, propertyValue);
        }

        #region Public members
        /// <summary>
        /// Called by the owner after construction; each zone sets up its own controls here.
        /// </summary>
        public abstract void Initialize();

        /// <summary>
        /// Function to get the list of States State to register(
        /// </summary>
        /// <returns></returns>
        public List<State> RegisterStates()
        {
            // The list is built again on every call.
            return StatesPathToRegister();
        }

        /// <summary>
        /// Function to get the list of Commands State to register(
        /// </summary>
        /// <returns></returns>
        public List<Command> RegisterCommands()
        {
            // The list is built again on every call.
            return CommandsPathToRegister();
        }
        #endregion

        #region Protected members
        /// <summary>
        /// Fonction to retreive the state from a specific path
        /// </summary>
        /// <param name="statePath">path prefix (if using extradata the prefix is MDL#Environment|CFG#States|CFG#ApplicativeStates|)</param>
        /// <returns></returns>
        protected State RetreiveStateFromPath(string statePath)
        {
            // Null is returned when the path does not resolve, so callers must check before
            // registering.
            State currenState = null;
            // Throws if called before KERNEL has been set.
            IAttribute attributeToRegister = (IAttribute)extraDataSystemDevice.GetElement(statePath);
            if (attributeToRegister != null)
            {
                //recuperation du chemin du parent pour recupere les parametres initiaux (MIN, MAX)
                string parentPath = attributeToRegister.Parent.Id;


                // The parent path is kept so the state can reach sibling parameters of the same
                // node.
                currenState = new State(parentPath, attributeToRegister, statePath, null);
            }
            return currenState;
        }

        /// <summary>
        /// Fonction to retreive the commande from a specific path
        /// </summary>
        /// <param name="commanddPath">path prefix (if using extradata the prefix is MDL#Environment|CFG#States|CFG#ApplicativeStates|)</param>
        /// <returns></returns>
        protected Command RetreiveCommandFromPath(string commanddPath)
        {
            // Null is returned when the path does not resolve, so callers must check before
            // registering.
            Command currenCommand = null;
            IAttribute attributeToRegister = (IAttribute)extraDataSystemDevice.GetElement(commanddPath);
            if (attributeToRegister != null)
            {
                //recuperation du chemin du parent pour recupere les parametres initiaux (MIN, MAX)
                string parentPath = attributeToRegister.Parent.Id;


                // The parent path is kept so the command can reach sibling parameters of the same
                // node.
                currenCommand = new Command(parentPath, attributeToRegister, commanddPath, null);
            }
            return currenCommand;
        }

        /// <summary>
        /// Fonction to write command state in extraData Parameter
        /// </summary>
        /// <param name="attributeToWritePath"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        protected bool WriteCommand_StateInExtraPM(string attributeToWritePath, object value)
        {
            // Throws if called before KERNEL has been set.
            IAttribute attributeToWrite = (IAttribute)extraDataSystemDevice.GetElement(attributeToWritePath);

            if (attributeToWrite != null)
            {
                // The value is written as text; for example a bool true becomes "True" and the
                // attribute parses it. A null value throws here.
                attributeToWrite.ChangeFromString(this, value.ToString());
            }
            // Returns true even when the path did not resolve and nothing was written.
            return true;
        }

        /// <summary>
        /// Function to activate or not the zone
        /// </summary>
        /// <param name="activated"></param>
        protected void EnabledZone(bool activated)
        {
            // The requested state is kept even when the zone is not allowed, so it takes effect
            // once allowed again.
            zoneEnabled = activated;
            // Example: EnabledZone(true) while not allowed keeps Enabled false; a later
            // AllowedZone(true) sets it true.
            if(zoneAllowed)
                Enabled = activated;
            else
                Enabled = false;
        }

        /// <summary>
        /// Function to allow or not the zone
        /// </summary>
        /// <param name="allowed"></param>
        protected void AllowedZone(bool allowed)
        {
            // The allowed flag is kept even while the zone is disabled, so a later
            // EnabledZone(true) still respects it.
            zoneAllowed = allowed;
            // Mirror of EnabledZone: the control is enabled only when both flags are true.
            if (zoneEnabled)
                Enabled = allowed;
            else
                Enabled = false;
            
        }
        #endregion

        /// <summary>
        /// Designer setup for the base panel; nothing in ZoneBase calls it.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ZoneBase));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.Name = "ZoneBase";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = OperationValue.None;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = OperationValue.None;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = OperationValue.None;
            this.ResumeLayout(false);
        }
    }
}
