// Stands in for Syncfusion's GridCellRendererBase: lays out, draws the buttons of, and edits the cells of one cell model in one grid control.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// In this stub, PerformInitialize sets the renderer on a cell: it stores the indices and the
    /// view style, and the base OnInitialize copies the cell text. PerformLayout asks OnLayout for
    /// the button rectangles and writes them to the buttons. StartEdit adds the editor, created on
    /// first use, to the grid if it is not already there, then sizes it, remembers its text so
    /// IsModified can compare, and shows and focuses it. StopEdit hides the editor and calls
    /// OnEndEdit only when saved is true. Enter or Escape in the editor ends or cancels the current
    /// cell's edit.
    /// </summary>
    public abstract class GridCellRendererBase
    {
        private readonly List<GridCellButton> buttons = new List<GridCellButton>();
        private Control control;
        private string controlText = string.Empty;
        private string textAtBeginEdit;

        protected GridCellRendererBase(GridControlBase grid, GridCellModelBase cellModel)
        {
            Grid = grid;
            Model = cellModel;
            CurrentStyle = new GridStyleInfo();
            RowIndex = -1;
            ColIndex = -1;
        }

        public GridControlBase Grid { get; }

        public GridCellModelBase Model { get; }

        /// <summary>The style of the cell the renderer was last initialized for.</summary>
        public GridStyleInfo CurrentStyle { get; private set; }

        public int RowIndex { get; private set; }

        public int ColIndex { get; private set; }

        public GridCurrentCell CurrentCell
        {
            get { return Grid.CurrentCell; }
        }

        public bool IsEditing { get; private set; }

        /// <summary>The control that edits the cell (null for cells that are not edited), created on first use.</summary>
        public Control Control
        {
            get
            {
                if (control == null)
                {
                    control = CreateInnerControl();
                    if (control != null)
                    {
                        control.Visible = false;
                        control.KeyDown += Control_KeyDown;
                    }
                }
                return control;
            }
        }

        public string ControlText
        {
            get { return control != null ? control.Text : controlText; }
            set
            {
                controlText = value ?? string.Empty;
                if (control != null)
                    control.Text = controlText;
            }
        }

        public void AddButton(GridCellButton button)
        {
            buttons.Add(button);
        }

        internal List<GridCellButton> Buttons
        {
            get { return buttons; }
        }

        protected virtual Control CreateInnerControl()
        {
            return null;
        }

        /// <summary>Called when the renderer is set on a cell; the base takes the cell text.</summary>
        protected virtual void OnInitialize(int rowIndex, int colIndex)
        {
            ControlText = CurrentStyle.Text;
        }

        protected virtual void OnBeginEdit()
        {
        }

        protected virtual void OnEndEdit()
        {
        }

        protected virtual bool OnQueryShowButtons(int rowIndex, int colIndex, GridStyleInfo style)
        {
            return buttons.Count > 0;
        }

        /// <summary>Places the buttons (the base puts them side by side at the right) and returns what is left for the text.</summary>
        protected virtual Rectangle OnLayout(int rowIndex, int colIndex, GridStyleInfo style, Rectangle innerBounds, Rectangle[] buttonsBounds)
        {
            if (!OnQueryShowButtons(rowIndex, colIndex, style))
                return innerBounds;
            int width = Model.ButtonBarSize.Width;
            for (int i = buttonsBounds.Length - 1; i >= 0; i--)
            {
                buttonsBounds[i] = new Rectangle(innerBounds.Right - width, innerBounds.Top, width, innerBounds.Height);
                innerBounds.Width -= width;
            }
            return innerBounds;
        }

        protected virtual void OnButtonClicked(int rowIndex, int colIndex, int button)
        {
        }

        /// <summary>Offered the mouse wheel while the cell is edited; true keeps the grid from scrolling.</summary>
        public virtual bool ProcessMouseWheel(MouseEventArgs e)
        {
            return false;
        }

        /// <summary>Whether the edited text may be saved.</summary>
        public virtual bool ValidateString(string text)
        {
            return true;
        }

        public bool IsReadOnly()
        {
            return CurrentStyle.ReadOnly;
        }

        internal void PerformInitialize(int rowIndex, int colIndex)
        {
            RowIndex = rowIndex;
            ColIndex = colIndex;
            CurrentStyle = Grid.GetViewStyleInfo(rowIndex, colIndex);
            OnInitialize(rowIndex, colIndex);
        }

        internal Rectangle PerformLayout(int rowIndex, int colIndex, GridStyleInfo style, Rectangle innerBounds)
        {
            Rectangle[] bounds = new Rectangle[buttons.Count];
            Rectangle result = OnLayout(rowIndex, colIndex, style, innerBounds, bounds);
            for (int i = 0; i < buttons.Count; i++)
                buttons[i].Bounds = bounds[i];
            return result;
        }

        internal void PerformButtonClicked(int rowIndex, int colIndex, int button)
        {
            OnButtonClicked(rowIndex, colIndex, button);
        }

        internal virtual bool CanEdit
        {
            get { return Control != null && !IsReadOnly(); }
        }

        internal bool IsModified
        {
            get { return IsEditing && ControlText != textAtBeginEdit; }
        }

        internal void StartEdit(Rectangle bounds)
        {
            IsEditing = true;
            Control editor = Control;
            if (editor.Parent != Grid)
                Grid.Controls.Add(editor);
            editor.Bounds = bounds;
            editor.Font = CurrentStyle.Font.ToFont(Grid.Font);
            OnBeginEdit();
            textAtBeginEdit = ControlText;
            editor.Visible = true;
            editor.BringToFront();
            editor.Focus();
        }

        /// <summary>Leaves edit mode; saved tells whether the edit is confirmed (OnEndEdit) or dropped.</summary>
        internal void StopEdit(bool saved)
        {
            if (!IsEditing)
                return;
            if (saved)
                OnEndEdit();
            IsEditing = false;
            if (control != null)
                control.Visible = false;
            if (control != null && control.ContainsFocus)
                Grid.Focus();
        }

        private void Control_KeyDown(object sender, KeyEventArgs e)
        {
            if (!IsEditing)
                return;
            if (e.KeyCode == Keys.Enter)
                CurrentCell.EndEdit();
            else if (e.KeyCode == Keys.Escape)
                CurrentCell.CancelEdit();
            else
                return;
            e.Handled = true;
            e.SuppressKeyPress = true;
        }
    }
}
