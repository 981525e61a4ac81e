/*
 * Gives the second machine-cycle auto-tune tab panel, which keeps the base panel's layout and only
 * points ATModeServo4ComboControl at its own parameter entry, ID_ATUNE_MACHINECYCLE2.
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
    /// Description of AutoTuneTabPanelMachineCycle2.
    /// </summary>
    public class AutoTuneTabPanelMachineCycle2 : AutoTuneTabPanelMachineCycle
    {
        private IContainer components;

        public AutoTuneTabPanelMachineCycle2() {
            InitializeComponent();
            // This path is the same as the first panel's except for the PRM# segment. It is
            // assigned after InitializeComponent so that it sits on the control the base panel
            // already built.
            ATModeServo4ComboControl.Tag = "MDL#DeviceParameters|CFG#Main|CFG#CommandPanel|CFG#Zones|CFG#OpModeZone|CFG#OpModeManualTuning|CFG#OpModeManualTuningMachineCycle|PRM#ID_ATUNE_MACHINECYCLE2";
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
