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
    /// configuration names a PanelId (the auto-tune tab) are initialised too, but not shown here.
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

            IConfiguration zonesConf = drive.ParametersManager.GetElement(ZONES_PATH) as IConfiguration;
            if (zonesConf != null)
            {
                int width = 0;
                foreach (IConfiguration zoneConf in zonesConf.GetSubConfigurations())
                {
                    IConfigurable zone = this.Initialize(zoneConf.Id, zoneConf, context);
                    if (zone != null)
                    {
                        this.zones[zoneConf.Id] = zone;
                        this.zonesLayout.Controls.Add((Control)zone);
                        width += ((Control)zone).Width + ((Control)zone).Margin.Horizontal;
                    }
                }
                this.SetPropertyValue(SAFETY_WIDTH_PROPERTY, width);
            }

            IConfiguration panelsConf = drive.ParametersManager.GetElement(ADDITIONAL_PANELS_PATH) as IConfiguration;
            if (panelsConf != null)
            {
                foreach (IConfiguration panelConf in panelsConf.GetSubConfigurations())
                {
                    IExtendedAttribute panelId = panelConf.GetAttribute("PanelId");
                    IConfigurable panel = panelId != null ? this.Initialize(panelId.AsString(), panelConf, null) : null;
                    if (panel != null)
                    {
                        this.additionalPanels.Add(panel);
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
        /// Gets the panel, builds its layout when a context is given (the zones shown here), and
        /// initialises it from its configuration. A panel that fails is logged and left out.
        /// </summary>
        private IConfigurable Initialize(string panelId, IConfiguration conf, string context)
        {
            IConfigurable panel = this.GetPanel(panelId) as IConfigurable;
            if (panel == null)
            {
                DebugOutput.WriteWarning("COMMAND : no configurable panel " + panelId);
                return null;
            }

            try
            {
                if (context != null)
                {
                    ((FunctionalPanel)panel).BuildLayout(context);
                }
                panel.InitializeFromConf(conf, this, this.commandManager);
                return panel;
            }
            catch (Exception exception)
            {
                DebugOutput.WriteException(exception);
                return null;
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
