/*
 * Keeps the checkbox switch behaviour, events and title pictures of the base class, and only
 * restyles its two checkboxes as toggle buttons with centred text.
 */
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Tools;
using ParametersManager;

namespace DeviceView.CommandPanel.Commands.Generic.Switch.GraphicalInterface
{
    public class PushButtonsGenericSwitchCommandGraphicalInterface : DeviceView.CommandPanel.Commands.Generic.Switch.GraphicalInterface.CheckBoxesGenericSwitchCommandGraphicalInterface
    {
        private System.ComponentModel.IContainer                                components;

        public                                                                  PushButtonsGenericSwitchCommandGraphicalInterface()
            : base()
        {
            InitializeComponent();
        }

        protected override void                                                 Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs after base() has built the checkboxes, reaching them through the protected
        /// accessors. Appearance.Button draws each checkbox as a button that stays pressed while
        /// checked.
        /// </summary>
        private void                                                            InitializeComponent()
        {
            this.FirstStateCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
            this.FirstStateCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.SecondStateCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
            this.SecondStateCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        }
    }
}
