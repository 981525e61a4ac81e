/*
 * A tuning sub-panel that shows one hint label and, once configured, fixes the auto-tune mode to
 * easy tuning. The base class initializes from the op-mode configuration first, and then
 * InitializeFromConf calls UpdateATMode, which sets valueATMODE. vATMODEID_PATH overrides a
 * base-class member with a fixed configuration path. Apart from the designer layout, the panel
 * keeps no state of its own.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RENLAVO.SysDev.Architecture;


using ParametersManager;

using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Configurations;

using Servo4.OpModes.AutoTune;

using Servo4CommandServices;

using Servo4GraphicControls.Base;

using Servo4utils;
namespace Servo4.TabPanel
{
    /// <summary>
    /// Description of AutoTuneTabPanelEasy.
    /// </summary>
    public class AutoTuneTabPanelEasy : AutoTuneTabSubPanel
    {
        private IContainer components;
        private Label lblHint;

        /// <summary>
        /// The path ends in an ATB segment, so it names an attribute of the ID_ATUNE parameter, not
        /// the parameter itself.
        /// </summary>
        protected override string vATMODEID_PATH {
            get {
                // Segments are separated by '|', and each has a type prefix before '#'. The path
                // must match the configuration tree exactly, so renaming any level breaks the
                // lookup.
                return "MDL#DeviceParameters|CFG#Main|CFG#CommandPanel|CFG#Zones|CFG#OpModeZone|CFG#OpModeManualTuning|CFG#OpModeManualTuningEasy|PRM#ID_ATUNE|ATB#AtModeId";
            }
        }

        public AutoTuneTabPanelEasy()
        {
            InitializeComponent();
        }

        public override void InitializeFromConf(IConfiguration opModeConf, ICommandPanel cmdPanel, ICommandManager cmdManager) {
            base.InitializeFromConf(opModeConf, cmdPanel, cmdManager);
            // This is called directly rather than from an event, so sender and args are null and
            // unused. It runs after base initialization.
            UpdateATMode(null, null);
        }

        private void UpdateATMode(object sender, EventArgs e) {
            // This panel only ever selects easy tuning; no other mode is set anywhere in it.
            valueATMODE = AutoTuneEasyPanel.ATMODE.EASYTUNING;
        }

        /// <summary>
        /// The designer container is released only on an explicit dispose, and the base class then
        /// always releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (null != components)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only one label is created. It is docked to the top with AutoSize on, so it spans the
        /// panel width and its height follows the text.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblHint = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // lblHint
            //
            this.lblHint.AutoSize = true;
            this.lblHint.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblHint.Location = new System.Drawing.Point(0, 0);
            this.lblHint.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblHint.Name = "lblHint";
            this.lblHint.Size = new System.Drawing.Size(541, 24);
            this.lblHint.TabIndex = 0;
            this.lblHint.Tag = "ATB#Label4";
            this.lblHint.Text = "$$Click Start button in the command panel to activate the tuning.";
            this.lblHint.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // AutoTuneTabPanelEasy
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblHint);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F);
            this.Margin = new System.Windows.Forms.Padding(6);
            this.Name = "AutoTuneTabPanelEasy";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.SET_VALUE;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.SET_VALUE;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.SET_VALUE;
            this.Size = new System.Drawing.Size(843, 296);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
