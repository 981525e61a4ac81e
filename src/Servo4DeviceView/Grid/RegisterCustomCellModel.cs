/*
 * Drop-down grid cell model that carries a fixed test-mode flag and gives each grid control a
 * RegisterCustomCellRenderer built from itself, and that renderer reads the flag from it.
 */
namespace Servo4DeviceView.Grid {
    using Syncfusion.Windows.Forms.Grid;
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class RegisterCustomCellModel : GridDropDownCellModel {
        readonly bool testMode;

        public RegisterCustomCellModel(GridModel grid): base(grid) {
            
        }

        public RegisterCustomCellModel(GridModel grid, bool testMode): base(grid) {
            this.testMode = testMode;
        }

        /// <summary>
        /// Deserialization constructor; testMode is not assigned here, so the readonly field stays
        /// false.
        /// </summary>
        protected RegisterCustomCellModel(SerializationInfo info, StreamingContext context): base(info, context) {

        }

        public bool TestMode {
            get { return testMode; }
        }

        public override GridCellRendererBase CreateRenderer(GridControlBase control) {
            return new RegisterCustomCellRenderer(control, this);
        }
    }
}
