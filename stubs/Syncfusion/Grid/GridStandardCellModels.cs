// Stands in for Syncfusion's standard cell models: static, text box, combo box, drop-down, numeric up-down and check box cells.
using System;
using System.Runtime.Serialization;

namespace Syncfusion.Windows.Forms.Grid
{
    [Serializable]
    public class GridStaticCellModel : GridCellModelBase
    {
        public GridStaticCellModel(GridModel grid) : base(grid) { }

        protected GridStaticCellModel(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public override GridCellRendererBase CreateRenderer(GridControlBase control)
        {
            return new GridStaticCellRenderer(control, this);
        }
    }

    [Serializable]
    public class GridTextBoxCellModel : GridCellModelBase
    {
        public GridTextBoxCellModel(GridModel grid) : base(grid) { }

        protected GridTextBoxCellModel(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public override GridCellRendererBase CreateRenderer(GridControlBase control)
        {
            return new GridTextBoxCellRenderer(control, this);
        }
    }

    [Serializable]
    public class GridComboBoxCellModel : GridCellModelBase
    {
        public GridComboBoxCellModel(GridModel grid) : base(grid) { }

        protected GridComboBoxCellModel(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public override GridCellRendererBase CreateRenderer(GridControlBase control)
        {
            return new GridComboBoxCellRenderer(control, this);
        }
    }

    [Serializable]
    public class GridDropDownCellModel : GridCellModelBase
    {
        public GridDropDownCellModel(GridModel grid) : base(grid) { }

        protected GridDropDownCellModel(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public override GridCellRendererBase CreateRenderer(GridControlBase control)
        {
            return new GridDropDownCellRenderer(control, this);
        }
    }

    /// <summary>
    /// No CreateRenderer override here, so a numeric up-down cell gets the plain text box renderer
    /// with no spin buttons, unlike Syncfusion, whose numeric up-down cell draws up and down
    /// buttons that step the value.
    /// </summary>
    [Serializable]
    public class GridNumericUpDownCellModel : GridTextBoxCellModel
    {
        public GridNumericUpDownCellModel(GridModel grid) : base(grid) { }

        protected GridNumericUpDownCellModel(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>When false, the text may hold digits only.</summary>
        public bool AcceptAlphaKeys { get; set; } = true;
    }

    [Serializable]
    public class GridCheckBoxCellModel : GridCellModelBase
    {
        public GridCheckBoxCellModel(GridModel grid) : base(grid) { }

        protected GridCheckBoxCellModel(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public override GridCellRendererBase CreateRenderer(GridControlBase control)
        {
            return new GridCheckBoxCellRenderer(control, this);
        }
    }
}
