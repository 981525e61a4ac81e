using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GUILibraryInterfaces.FunctionalPanel;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using RENLAVO.SysDev.Architecture;
using Servo4CommandServices;
using Servo4Debug;

namespace Servo4.CommandPanel
{
    /// <summary>
    /// The drive's command panel ("Servo4CommandPanel"), loaded by Servo4SystemCommandPanel with
    /// the drive in its "Drive" property. It builds the drive's CommandManager and, from the
    /// drive's CFG#CommandPanel configuration, one zone per sub-configuration of CFG#Zones (the
    /// panel whose id is the configuration's id), shown side by side. The additional panels whose
    /// configuration names a PanelId (the auto-tune tab and its screens) are initialised too, after
    /// the zones, but not shown here.
    /// </summary>
    public class Servo4CommandPanel : FunctionalPanel, ICommandPanel
    {
        private const string DRIVE_PROPERTY = "Drive";
        private const string SAFETY_WIDTH_PROPERTY = "SafetyWidth";
        private const string ZONES_PATH = "MDL#DeviceParameters|CFG#Main|CFG#CommandPanel|CFG#Zones";
        private const string ADDITIONAL_PANELS_PATH = "MDL#DeviceParameters|CFG#Main|CFG#CommandPanel|CFG#Additional panels";

        private readonly Dictionary<string, IConfigurable> zones = new Dictionary<string, IConfigurable>();
        private readonly List<IConfigurable> additionalPanels = new List<IConfigurable>();
        private CommandManager commandManager;
        private FlowLayoutPanel zonesLayout;

        public Servo4CommandPanel()
        {
            this.zonesLayout = new FlowLayoutPanel();
            this.zonesLayout.Dock = DockStyle.Fill;
            this.zonesLayout.WrapContents = false;
            this.zonesLayout.Name = "zonesLayout";
            this.Controls.Add(this.zonesLayout);
            this.Name = "Servo4CommandPanel";
        }

        public ICommandZone GetZone(string zoneId)
        {
            IConfigurable zone;
            return this.zones.TryGetValue(zoneId, out zone) ? zone as ICommandZone : null;
        }

        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);

            DeviceBrick drive = this.GetPropertyValue(DRIVE_PROPERTY) as DeviceBrick;
            if (drive == null || this.commandManager != null)
            {
                return;
            }

            this.commandManager = new CommandManager();
            this.commandManager.Initialize(drive);

            // Every zone is there before any is initialised, so that a zone or an operating-mode
            // panel finds the others through GetZone.
            IConfiguration zonesConf = drive.ParametersManager.GetElement(ZONES_PATH) as IConfiguration;
            IList<IConfiguration> zoneConfs = zonesConf != null ? zonesConf.GetSubConfigurations() : new List<IConfiguration>();
            int width = 0;
            foreach (IConfiguration zoneConf in zoneConfs)
            {
                FunctionalPanel zone = this.GetPanel(zoneConf.Id) as FunctionalPanel;
                if (zone is IConfigurable)
                {
                    zone.BuildLayout(context);
                    this.zones[zoneConf.Id] = (IConfigurable)zone;
                    this.zonesLayout.Controls.Add(zone);
                    width += zone.Width + zone.Margin.Horizontal;
                }
            }
            this.SetPropertyValue(SAFETY_WIDTH_PROPERTY, width);
            foreach (IConfiguration zoneConf in zoneConfs)
            {
                if (this.zones.ContainsKey(zoneConf.Id))
                {
                    this.Initialize(this.zones[zoneConf.Id], zoneConf);
                }
            }

            IConfiguration panelsConf = drive.ParametersManager.GetElement(ADDITIONAL_PANELS_PATH) as IConfiguration;
            if (panelsConf != null)
            {
                foreach (IConfiguration panelConf in panelsConf.GetSubConfigurations())
                {
                    IExtendedAttribute panelId = panelConf.GetAttribute("PanelId");
                    IConfigurable panel = panelId != null ? this.GetPanel(panelId.AsString()) as IConfigurable : null;
                    if (panel != null)
                    {
                        this.additionalPanels.Add(panel);
                        this.Initialize(panel, panelConf);
                    }
                }
            }
        }

        public override void DestroyLayout()
        {
            foreach (IConfigurable panel in this.additionalPanels)
            {
                this.Destroy(panel);
            }
            this.additionalPanels.Clear();

            foreach (IConfigurable zone in this.zones.Values)
            {
                this.Destroy(zone);
                ((FunctionalPanel)zone).DestroyLayout();
            }
            this.zones.Clear();
            this.zonesLayout.Controls.Clear();

            if (this.commandManager != null)
            {
                this.commandManager.Release();
                this.commandManager = null;
            }

            base.DestroyLayout();
        }

        /// <summary>
        /// A panel that fails to initialise is logged; it is still destroyed with the others.
        /// </summary>
        private void Initialize(IConfigurable panel, IConfiguration conf)
        {
            try
            {
                panel.InitializeFromConf(conf, this, this.commandManager);
            }
            catch (Exception exception)
            {
                DebugOutput.WriteException(exception);
            }
        }

        private void Destroy(IConfigurable panel)
        {
            try
            {
                panel.Destroy();
            }
            catch (Exception exception)
            {
                DebugOutput.WriteException(exception);
            }
        }
    }
}
