/*
 * Owner-drawn value display that shows Value as right-aligned text inside a frame coloured by
 * Forced and Forceable. A double click or BeginEdit replaces the drawn text with a hidden TextBox,
 * which EditModeValueNeeded fills. Enter ends the edit through NewValueEntered. Escape, losing
 * focus, turning Forceable off or turning ReadOnly on end it through DisplayModeValueNeeded.
 * Editing is simply the text box's visibility, and both OnPaint and EndEdit rely on it; the owner
 * decides what Value becomes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Servo4GraphicControls.Display
{
    /// <summary>
    /// Framed text display of an analog value. While forceable and not read-only, a double click
    /// opens an edit box filled with the edit mode value; Enter raises NewValueEntered with the
    /// typed text, Escape or leaving the box goes back to the display mode value.
    /// </summary>
    public class AnalogDisplay : UserControl
    {
        #region FIELDS

        private readonly TextBox editBox;
        /// <summary>
        /// Text drawn in display mode. It is replaced from DisplayModeValueNeeded when an edit is
        /// discarded, but not when one is accepted.
        /// </summary>
        private string value;
        private bool forced;
        private bool forceable;
        private bool readOnly;
        private int borderThickness = 1;
        private Font selectedFont;

        #endregion
        #region DELEGATE

        public delegate void NewValueEnteredEvent(NewValueEnteredArgs newEnteredValue);
        public delegate void ValueNeededEvent(ValueNeededArgs valueNeededArgs);

        #endregion
        #region EVENT

        public event NewValueEnteredEvent NewValueEntered;
        public event ValueNeededEvent DisplayModeValueNeeded;
        public event ValueNeededEvent EditModeValueNeeded;

        #endregion
        #region CLASS CONSTRUCTION

        public AnalogDisplay()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            // Hidden until BeginEdit. It has no border and is right-aligned so it sits inside the
            // frame like the drawn text.
            editBox = new TextBox { Visible = false, BorderStyle = BorderStyle.None, TextAlign = HorizontalAlignment.Right };
            editBox.KeyDown += editBox_KeyDown;
            // Losing focus discards the edit, as Escape does.
            editBox.Leave += (sender, e) => EndEdit(false);
            Controls.Add(editBox);
        }

        #endregion
        #region PROPERTY

        [DefaultValue(1)]
        public int BorderThickness
        {
            get { return borderThickness; }
            // A negative thickness becomes 0, which draws no frame.
            set { borderThickness = Math.Max(0, value); Invalidate(); }
        }

        /// <summary>
        /// Font of the value text; the control's Font is used when none is set.
        /// </summary>
        public Font SelectedFont
        {
            get { return selectedFont ?? Font; }
            // Reads SelectedFont back, so a null value gives the edit box the control's Font.
            set { selectedFont = value; editBox.Font = SelectedFont; Invalidate(); }
        }

        [DefaultValue(null)]
        public string Value
        {
            get { return value; }
            set { this.value = value; Invalidate(); }
        }

        public bool Forced
        {
            get { return forced; }
            set { forced = value; Invalidate(); }
        }

        public bool Forceable
        {
            get { return forceable; }
            // Clearing it closes an open edit without raising NewValueEntered.
            set { forceable = value; if (!value) EndEdit(false); Invalidate(); }
        }

        public bool ReadOnly
        {
            get { return readOnly; }
            // Turning it on discards an open edit.
            set { readOnly = value; if (value) EndEdit(false); }
        }

        [Browsable(false)]
        public bool Editing
        {
            get { return editBox.Visible; }
        }

        #endregion
        #region METHODS

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Forced takes precedence over forceable: orange when forced, steel blue when
            // forceable, otherwise gray.
            Color frameColor = forced ? Color.Orange : (forceable ? Color.SteelBlue : Color.Gray);
            if (borderThickness > 0)
            {
                using (Pen pen = new Pen(frameColor, borderThickness))
                {
                    // The pen is centred on the rectangle, so the rectangle is inset by half the
                    // thickness: with thickness 3 and width 100 it spans 1.5 to 98.5, and the
                    // stroke covers 0 to 100.
                    float half = borderThickness / 2f;
                    e.Graphics.DrawRectangle(pen, half, half, Width - borderThickness, Height - borderThickness);
                }
            }
            // The text is hidden while the edit box is shown, and an empty or null value draws
            // nothing.
            if (!Editing && !string.IsNullOrEmpty(value))
            {
                // With thickness 1 on a 100 by 20 control, the text area is x 3, width 94, y 1,
                // height 18.
                Rectangle textArea = Rectangle.Inflate(ClientRectangle, -borderThickness - 2, -borderThickness);
                TextRenderer.DrawText(e.Graphics, value, SelectedFont, textArea, ForeColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            BeginEdit();
        }

        /// <summary>
        /// Opens the edit box with the edit mode value that the owner supplies.
        /// </summary>
        public void BeginEdit()
        {
            // Does nothing when read-only, not forceable, or already editing.
            if (readOnly || !forceable || Editing)
                return;
            // Pre-filled with the displayed value, so without an EditModeValueNeeded handler the
            // box starts from it.
            ValueNeededArgs args = new ValueNeededArgs(value);
            if (EditModeValueNeeded != null)
                EditModeValueNeeded(args);
            editBox.Font = SelectedFont;
            // Inset 2 pixels more than the frame on every side.
            editBox.Bounds = Rectangle.Inflate(ClientRectangle, -borderThickness - 2, -borderThickness - 2);
            editBox.Text = args.value;
            editBox.Visible = true;
            editBox.Focus();
            editBox.SelectAll();
            Invalidate();
        }

        private void EndEdit(bool accept)
        {
            // A second call, such as Leave after Enter has already closed the box, returns here.
            if (!Editing)
                return;
            string entered = editBox.Text;
            // Hidden before any event is raised, so a handler that reads Editing sees false and a
            // re-entrant call returns at once.
            editBox.Visible = false;
            if (accept)
            {
                // Value is not changed here; the owner must set it from the entered text.
                if (NewValueEntered != null)
                    NewValueEntered(new NewValueEnteredArgs(entered));
            }
            else if (DisplayModeValueNeeded != null)
            {
                // Only runs with a DisplayModeValueNeeded handler. The handler may replace the
                // text, which becomes the displayed value.
                ValueNeededArgs args = new ValueNeededArgs(value);
                DisplayModeValueNeeded(args);
                value = args.value;
            }
            Invalidate();
        }

        private void editBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
            {
                // Keeps the key from reaching the text box as input.
                e.SuppressKeyPress = true;
                EndEdit(e.KeyCode == Keys.Enter);
            }
        }

        #endregion
        #region NESTED TYPES

        /// <summary>
        /// Text typed by the user, handed to the owner unchanged.
        /// </summary>
        public class NewValueEnteredArgs : EventArgs
        {
            public readonly string value;

            public NewValueEnteredArgs(string value)
            {
                this.value = value;
            }
        }

        /// <summary>
        /// Filled by the owner with the text to show.
        /// </summary>
        public class ValueNeededArgs : EventArgs
        {
            /// <summary>
            /// Writable so the handler can hand back the text, which is read after the event
            /// returns.
            /// </summary>
            public string value;

            public ValueNeededArgs(string value)
            {
                this.value = value;
            }
        }

        #endregion
    }
}
