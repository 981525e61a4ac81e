/*
 * Gives the first machine-cycle auto-tune tab panel, which keeps the base panel's layout and only
 * points ATModeServo4ComboControl at its own parameter entry, ID_ATUNE_MACHINECYCLE1.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RENLAVO.SysDev.Architecture;

using Servo4.OpModes.AutoTune;

using Servo4utils;

namespace Servo4.TabPanel
{
    /// <summary>
    /// Description of AutoTuneTabPanelMachineCycle1.
    /// </summary>
    public class AutoTuneTabPanelMachineCycle1 : AutoTuneTabPanelMachineCycle
    {
        private IContainer components;

        public AutoTuneTabPanelMachineCycle1() {
            InitializeComponent();
            // The Tag is set only after InitializeComponent has run. Its value is a chain of MDL#,
            // CFG# and PRM# segments separated by '|', and only the final PRM# segment differs
            // between the machine-cycle panels.
            ATModeServo4ComboControl.Tag = "MDL#DeviceParameters|CFG#Main|CFG#CommandPanel|CFG#Zones|CFG#OpModeZone|CFG#OpModeManualTuning|CFG#OpModeManualTuningMachineCycle|PRM#ID_ATUNE_MACHINECYCLE1";
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (null != components)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
