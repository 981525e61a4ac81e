/*
 * A context menu strip whose four items and their localized resource text are built by the
 * designer partial when constructed.
 */
using System.Windows.Forms;

namespace Servo4.SketchViews.CodedViews.Operate.Servo4OperateHMIControls
{
    public partial class ContextMenuControl : ContextMenuStrip
    {
        public ContextMenuControl()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so this null check is what keeps
            // disposal from throwing.
            if (disposing && (components != null))//Dispose resource components
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
