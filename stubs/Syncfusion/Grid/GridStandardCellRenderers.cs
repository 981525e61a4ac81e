// Stands in for Syncfusion's standard cell renderers: static, text box, combo box, drop-down (with a popup container) and check box cells.
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridStaticCellRenderer : GridCellRendererBase
    {
        public GridStaticCellRenderer(GridControlBase grid, GridCellModelBase cellModel)
            : base(grid, cellModel)
        {
        }
    }

    public class GridTextBoxCellRenderer : GridCellRendererBase
    {
        public GridTextBoxCellRenderer(GridControlBase grid, GridCellModelBase cellModel)
            : base(grid, cellModel)
        {
        }

        protected override Control CreateInnerControl()
        {
            return new TextBox { BorderStyle = BorderStyle.None };
        }

        /// <summary>The text of the edit box.</summary>
        public string TextBoxText
        {
            get { return ControlText; }
            set { ControlText = value; }
        }

        protected override void OnBeginEdit()
        {
            base.OnBeginEdit();
            ((TextBox)Control).SelectAll();
        }
    }

    public class GridComboBoxCellRenderer : GridCellRendererBase
    {
        public GridComboBoxCellRenderer(GridControlBase grid, GridCellModelBase cellModel)
            : base(grid, cellModel)
        {
            AddButton(new GridCellComboBoxButton(this));
        }

        protected override Control CreateInnerControl()
        {
            return new ComboBox { FlatStyle = FlatStyle.Flat };
        }

        /// <summary>Fills the list with the cell's choices.</summary>
        protected override void OnInitialize(int rowIndex, int colIndex)
        {
            ComboBox combo = (ComboBox)Control;
            combo.Items.Clear();
            // The list is filled only from ChoiceList, unlike Syncfusion's combo box cell, which
            // can also take its items from the style's DataSource with DisplayMember and
            // ValueMember.
            if (CurrentStyle.ChoiceList != null)
            {
                foreach (string choice in CurrentStyle.ChoiceList)
                    combo.Items.Add(choice);
            }
            base.OnInitialize(rowIndex, colIndex);
        }

        protected override void OnButtonClicked(int rowIndex, int colIndex, int button)
        {
            base.OnButtonClicked(rowIndex, colIndex, button);
            if (CurrentCell.RowIndex == rowIndex && CurrentCell.ColIndex == colIndex && (IsEditing || CurrentCell.BeginEdit()))
                ((ComboBox)Control).DroppedDown = true;
        }
    }

    public class GridDropDownCellRenderer : GridCellRendererBase
    {
        private PopupControlContainer dropDownContainer;
        private GridCellButton dropDownButton;

        public GridDropDownCellRenderer(GridControlBase grid, GridCellModelBase cellModel)
            : base(grid, cellModel)
        {
        }

        protected override Control CreateInnerControl()
        {
            return new TextBox { BorderStyle = BorderStyle.None };
        }

        /// <summary>When true the text cannot be typed, only chosen in the drop-down.</summary>
        public bool DisableTextBox { get; set; }

        /// <summary>The button that opens the drop-down container.</summary>
        public GridCellButton DropDownButton
        {
            get { return dropDownButton; }
            set
            {
                if (dropDownButton != null)
                    Buttons.Remove(dropDownButton);
                dropDownButton = value;
                if (value != null)
                    AddButton(value);
            }
        }

        /// <summary>The popup that holds the drop-down controls.</summary>
        public PopupControlContainer DropDownContainer
        {
            get
            {
                if (dropDownContainer == null)
                    dropDownContainer = new PopupControlContainer();
                return dropDownContainer;
            }
        }

        /// <summary>Makes a fresh drop-down container; called when the previous one was disposed.</summary>
        protected virtual void InitializeDropDownContainer()
        {
            dropDownContainer = new PopupControlContainer();
        }

        protected override void OnInitialize(int rowIndex, int colIndex)
        {
            base.OnInitialize(rowIndex, colIndex);
            ((TextBox)Control).ReadOnly = DisableTextBox;
        }

        /// <summary>Opens the drop-down container below the cell.</summary>
        protected override void OnButtonClicked(int rowIndex, int colIndex, int button)
        {
            base.OnButtonClicked(rowIndex, colIndex, button);
            if (dropDownContainer != null && dropDownContainer.IsDisposed)
                InitializeDropDownContainer();
            Rectangle cell = Grid.GetCellBounds(rowIndex, colIndex);
            DropDownContainer.ShowPopup(Grid.PointToScreen(new Point(cell.Left, cell.Bottom)));
        }
    }

    public class GridCheckBoxCellRenderer : GridCellRendererBase
    {
        public GridCheckBoxCellRenderer(GridControlBase grid, GridCellModelBase cellModel)
            : base(grid, cellModel)
        {
        }

        internal override bool CanEdit
        {
            get { return false; }
        }

        internal static bool IsChecked(GridStyleInfo style)
        {
            bool value;
            // Only a bool value, or text that parses as true, counts as checked in this stub.
            // Syncfusion's check box cell instead compares the value with the style's
            // CheckBoxOptions.CheckedValue, so a custom checked value such as 1 or Y is not seen
            // as checked here.
            return style.CellValue is bool ? (bool)style.CellValue : bool.TryParse(style.Text, out value) && value;
        }
    }
}
