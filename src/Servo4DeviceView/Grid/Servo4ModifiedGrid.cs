/*
 * Keeps a device-parameter group filled with the parameters found under the element at
 * PATH_TO_MONITOR whose Value attribute has its ModifiedFS property set, for display in a grid.
 * Setting KERNEL resolves the device brick. Setting DATA_SOURCE_DATASET picks the group path,
 * walks the monitored tree, subscribes to each ModifiedFS property and adds flagged parameters to
 * the group, then starts a cyclic refresh service with that path. The subscription list is shared:
 * BuildLayout repeats the walk only when it is empty, and DestroyLayout unsubscribes and clears
 * it. KERNEL must be set first, because every later path dereferences the device brick.
 */
using ArchitectureLayer.Services;
using ExtGUILibrary;
using ExtGUILibrary.Panels;
using GUILibraryInterfaces;
using GUILibraryInterfaces.BaseClassContainer;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using Servo4Debug;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Servo4utils;

namespace Servo4DeviceView.Grid
{
    /// <summary>
    /// Implements IAsynchronousServiceLauncher so it can pass itself as owner when it launches the
    /// refresh service.
    /// </summary>
    internal class Servo4ModifiedGrid : GridPanel, IAsynchronousServiceLauncher
    {
        public const string GRP_PREFIX = "MDL#DeviceParameters|GRP#";

        public const string PATH_TO_MONITOR = "MDL#DeviceParameters|CFG#EEPROM";

        /// <summary>
        /// Stays null until KERNEL is set with a non-null kernel.
        /// </summary>
        private RENLAVO.SysDev.Architecture.DeviceBrick deviceBrick;

        protected string CurrentModelId { get; set; }

        protected string CurrentDataset { get; set; }

        /// <summary>
        /// Example: "Axis1" gives "MDL#DeviceParameters|GRP#Axis1"; null gives the bare prefix, so
        /// a lookup still happens before any dataset is chosen.
        /// </summary>
        public static string PathFromDataset(string dataset)
        {
            return GRP_PREFIX + (dataset ?? string.Empty);
        }

        protected string CurrentDatasetPath => PathFromDataset(CurrentDataset);

        /// <summary>
        /// Resolved again on every read, so it follows the current dataset; it is null when the
        /// path is missing or is not an IGroup.
        /// </summary>
        protected IGroup CurrentModifiedGroup => deviceBrick.ParametersManager.GetElement(CurrentDatasetPath) as IGroup;

        /// <summary>
        /// Holds every ModifiedFS property subscribed to; the Contains check on it stops a repeated
        /// walk from attaching a second handler.
        /// </summary>
        private List<IAttribute> trackModifiedFSProperty = new List<IAttribute>();

        public Servo4ModifiedGrid()
        {
            // Registers the custom cell model under the name Servo4Register so grid cells can
            // refer to it.
            Grid.RegisterCustomCellModel("Servo4Register", typeof(RegisterCustomCellModel));
        }

        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);

            // Skips the walk when subscriptions already exist, for example after a dataset change
            // has already made them.
            if (trackModifiedFSProperty.Count == 0)
            {
                InitializeAllParameterModifiedFSMonitoring();
            }

            LaunchDelayedRemoval();
        }

        public override void DestroyLayout()
        {
            // Unsubscribes before clearing, so a torn-down layout gets no more events; the next
            // BuildLayout finds the list empty and walks again.
            foreach (IAttribute property in trackModifiedFSProperty)
            {
                property.ValueChanged -= OnModifiedFSProperty;
            }

            trackModifiedFSProperty.Clear();

            base.DestroyLayout();
        }

        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            base.SetPropertyValue(propertyName, propertyValue);

            switch (propertyName)
            {
                case "KERNEL":
                    if (this.kernel != null)
                    {
                        deviceBrick = kernel.ElementsProvider.GetElement(kernel.DomainId + "#DEV#Drive#DeviceModule.DD.Device")
                            as RENLAVO.SysDev.Architecture.DeviceBrick;
                    }
                    break;
                default:
                    break;
            }
        }

        public override bool UpdatePropertyValue(string propertyName, object propertyValue)
        {
            // The work below runs only when the base reports that the value actually changed.
            bool updated = base.UpdatePropertyValue(propertyName, propertyValue);

            if (updated)
            {
                switch (propertyName)
                {
                    case "DATA_SOURCE_PMPORT_MODELID":
                        // The value must be this pair type or the cast throws; Key supplies the
                        // port id for the log, Value the model id.
                        var source = (KeyValuePair<ParametersManager.Architecture.IParametersManagerPort, string>)propertyValue;
                        DebugOutput.WriteInfo("Servo4ModifiedGrid.SetDataSourcePM(" + source.Key.PMId + " / " + source.Value + ")");
                        this.CurrentModelId = source.Value;
                        break;

                    case "DATA_SOURCE_DATASET":
                        DebugOutput.WriteInfo("Servo4ModifiedGrid.SelectDisplayedData(" + (string)propertyValue + ")");
                        this.CurrentDataset = (string)propertyValue;

                        InitializeAllParameterModifiedFSMonitoring();
                        // The refresh service starts here too, once the dataset's group is known.
                        LaunchDelayedRemoval();
                        break;

                    default:
                        break;
                }
            }

            return updated;
        }

        protected void InitializeAllParameterModifiedFSMonitoring()
        {
            // Both lookups must succeed; otherwise nothing is subscribed, the list stays empty,
            // and the next BuildLayout retries.
            IGroup modifiedGroup = CurrentModifiedGroup;
            IElement elementToMonitor = deviceBrick.ParametersManager.GetElement(PATH_TO_MONITOR);

            if (modifiedGroup != null)
            {
                if (elementToMonitor != null)
                {
                    InitializeElementModifiedFSMonitoring(modifiedGroup, elementToMonitor);
                }
            }
        }

        /// <summary>
        /// Groups and configurations visit their own parameters, then recurse into subgroups or
        /// subconfigurations; a lone parameter is handled directly; other element types are
        /// ignored.
        /// </summary>
        protected void InitializeElementModifiedFSMonitoring(IGroup modifiedGroup, IElement elementToMonitor)
        {
            if (elementToMonitor is IGroup)
            {
                var group = (IGroup)elementToMonitor;

                foreach (var parameter in group.GetParameters())
                {
                    InitializeParameterModifiedFSMonitoring(modifiedGroup, parameter);
                }

                foreach (var subgroup in group.GetSubgroups())
                {
                    InitializeElementModifiedFSMonitoring(modifiedGroup, subgroup);
                }
            }
            else if (elementToMonitor is IConfiguration)
            {
                var configuration = (IConfiguration)elementToMonitor;

                foreach (var parameter in configuration.GetParameters())
                {
                    InitializeParameterModifiedFSMonitoring(modifiedGroup, parameter);
                }

                foreach (var subconfiguration in configuration.GetSubConfigurations())
                {
                    InitializeElementModifiedFSMonitoring(modifiedGroup, subconfiguration);
                }
            }
            else if (elementToMonitor is IParameter)
            {
                InitializeParameterModifiedFSMonitoring(modifiedGroup, (IParameter)elementToMonitor);
            }
        }

        protected void InitializeParameterModifiedFSMonitoring(IGroup modifiedGroup, IParameter parameterToMonitor)
        {
            var valueAttribute = parameterToMonitor.GetAttribute("Value");
            if (valueAttribute != null)
            {
                // Parameters without a Value attribute or without a ModifiedFS property are
                // skipped.
                var modifiedFSProperty = valueAttribute.GetProperty("ModifiedFS");
                if (modifiedFSProperty != null && !trackModifiedFSProperty.Contains(modifiedFSProperty))
                {
                    modifiedFSProperty.ValueChanged += OnModifiedFSProperty;
                    trackModifiedFSProperty.Add(modifiedFSProperty);

                    // Applies the flag's current state at once instead of waiting for its first
                    // change.
                    UpdatePropertyInModifiedGroup(modifiedGroup, parameterToMonitor, modifiedFSProperty);
                }
            }
        }

        /// <summary>
        /// Climbs two levels, from the property to the Value attribute to the parameter; it returns
        /// null when a level is missing or the top is not an IParameter.
        /// </summary>
        public static IParameter GetParameterFromProperty(IAttribute property)
        {
            IParameter parameter = null;

            if (property != null)
            {
                IElement paramValue = property.Parent;
                if (paramValue != null)
                {
                    parameter = paramValue.Parent as IParameter;
                }
            }

            return parameter;
        }

        protected void OnModifiedFSProperty(object sender, IAttribute modifiedFSProperty)
        {
            IParameter parameter = GetParameterFromProperty(modifiedFSProperty);

            if (parameter != null)
            {
                // Uses the group current at event time, not at subscription, so after a dataset
                // switch changes go to the new group.
                UpdatePropertyInModifiedGroup(CurrentModifiedGroup, parameter, modifiedFSProperty);
            }
        }

        protected static bool UpdatePropertyInModifiedGroup(IGroup modifiedGroup, IParameter parameter,
            IAttribute modifiedFSProperty)
        {
            bool valueChanged = false;

            if (modifiedGroup != null)
            {
                // A flagged parameter is added under its Id; a parameter whose flag is false is
                // not removed here.
                if (modifiedFSProperty.AsBoolean())
                {
                    valueChanged = modifiedGroup.AddParameter(parameter, parameter.Id);
                }
                else
                {
                    valueChanged = false;
                }
                valueChanged = true;
            }

            return valueChanged;
        }

        protected void LaunchDelayedRemoval()
        {
            // Launches only when no instance is running, so repeated layouts or dataset changes do
            // not start a second one; a later dataset path is not passed to an instance already
            // running.
            if (!deviceBrick.IsServiceRunning("RefreshModifiedParametersCyclicService"))
            {
                deviceBrick.ExecuteAsynchronousDeviceService("RefreshModifiedParametersCyclicService", this, new object[] { CurrentDatasetPath });
            }
        }

        /// <summary>
        /// The service's completion result is ignored.
        /// </summary>
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
        }
    }
}
