/*
 * Base class for each auto-tune screen loaded by the tab. It binds two drive attributes: a command
 * attribute whose path a subclass supplies through vATMODEID_PATH, and the drive's ATMODE
 * parameter at a fixed path. Handlers are attached in InitializeFromConf and detached in Destroy.
 * Subclasses react through the two virtual handlers, which do nothing here. SetParent gives the
 * screen its loader so it can ask for a screen change.
 */
using ParametersManager.Valorizations.Attributes;
using GUILibraryInterfaces.BaseClassContainer;
using Servo4CommandServices;
using Servo4utils.Services;
using System.Runtime.CompilerServices;
using Servo4.OpModes;

namespace Servo4.TabPanel
{
    public class AutoTuneTabSubPanel : OpModePanel, IDownloadFinishedHandler, IServiceLauncher
    {
        #region Protected Fields

        protected const string ATMODE_PATH = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P2_32|ATB#Value";
        /// <summary>
        /// Set by SetParent before the screen's layout is built; it stays null until then.
        /// </summary>
        protected IAutoTuneTabPanelLoader autoTuneTabPanelLoader;
        protected IAttribute cmdATModeAtb;
        protected IAttribute driveATModeAtb;

        #endregion Protected Fields

        /// <summary>
        /// Writes the requested mode to the command attribute with this panel as the change source.
        /// Nothing happens if the attribute was not resolved.
        /// </summary>
        public Servo4.OpModes.AutoTune.AutoTuneEasyPanel.ATMODE valueATMODE
        {
            set
            {
                if (null != this.cmdATModeAtb)
                {
                    this.cmdATModeAtb.ChangeFrom(this, value);
                }
            }
        }
        #region Public Methods

        public AutoTuneTabSubPanel()
        {
            InitializeComponent();
        }

        public override void InitializeFromConf(ParametersManager.Valorizations.Configurations.IConfiguration opModeConf, ICommandPanel cmdPanel, ICommandManager cmdManager)
        {
            base.InitializeFromConf(opModeConf, cmdPanel, cmdManager);

            // Both attributes are bound only when a subclass supplies a non-empty command path.
            // The base class returns null, so it binds nothing.
            if (null != cmdManager && false == string.IsNullOrEmpty(vATMODEID_PATH))
            {
                // The null checks keep a repeated initialisation from subscribing a handler twice.
                if (null == this.cmdATModeAtb)
                {
                    this.cmdATModeAtb = cmdManager.DriveDevicePM.GetAttribute(vATMODEID_PATH);

                    if (null != this.cmdATModeAtb)
                    {
                        this.cmdATModeAtb.ValueChanged += cmdATModeAtb_ValueChanged;
                    }
                }

                if (null == this.driveATModeAtb)
                {
                    this.driveATModeAtb = cmdManager.DriveDevicePM.GetAttribute(ATMODE_PATH);

                    if (null != this.driveATModeAtb)
                    {
                        this.driveATModeAtb.ValueChanged += driveATModeAtb_ValueChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Detaches both handlers before dropping the attributes, so later value changes no longer
        /// reach this panel.
        /// </summary>
        public override void Destroy()
        {
            if (null != this.cmdATModeAtb)
            {
                this.cmdATModeAtb.ValueChanged -= cmdATModeAtb_ValueChanged;
                this.cmdATModeAtb = null;
            }

            if (null != this.driveATModeAtb)
            {
                this.driveATModeAtb.ValueChanged -= driveATModeAtb_ValueChanged;
                this.driveATModeAtb = null;
            }

            base.Destroy();
        }

        protected virtual void cmdATModeAtb_ValueChanged(object sender, IAttribute attribute)
        {
        }

        protected virtual void driveATModeAtb_ValueChanged(object sender, IAttribute attribute)
        {
        }

        #endregion Public Methods

        #region Protected Properties

        /// <summary>
        /// Subclasses override this to name their command attribute; null or empty disables all
        /// attribute binding in InitializeFromConf.
        /// </summary>
        protected virtual string vATMODEID_PATH
        {
            get
            {
                return null;
            }
        }

        #endregion Protected Properties


        #region Loader

        /// <summary>
        /// Called by the tab's LoadScreen just before the screen's layout is built.
        /// </summary>
        public void SetParent(IAutoTuneTabPanelLoader autoTuneTabPanelLoader)
        {
            this.autoTuneTabPanelLoader = autoTuneTabPanelLoader;
        }

        #endregion Loader

        #region IDownloadFinishedHandler interface

        public void NotifyDownloadFinished(IAttribute localAttribute, bool downloadSuccessful)
        {
            // Nothing to do
        }

        #endregion IDownloadFinishedHandler interface

        #region IServiceLauncher Members

        public void NotifyServiceFinished(string serviceId, ExecutionResult executionResult)
        {

        }

        #endregion IServiceLauncher Members


        #region Components

        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion Components
    }
}
