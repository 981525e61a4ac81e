/*
 * Shows one capture parameter as a fixed-size row with a title built from the parameter's Id and
 * long label, a bordered value box and a shared tooltip. The constructor only stores the parameter
 * object. LoadParameterInfo or the CaptureParameterInfo setter reads it into the row and clears
 * the shown value, and SetLanguage and ChangeUICulture read it again later. A click on the row,
 * its title or its value box raises ParameterSelectionChanged. The owner then sets IsSelected,
 * which repaints the row with a khaki gradient instead of plain white. Captured values arrive
 * through CaptureValue.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using GUILibraryInterfaces.Architecture;
using System.Runtime.CompilerServices;
using ScopeGUI;

namespace ScopePanel.Widgets.CaptureData
{
    /// <summary>
    /// Represents a row of the Capture parameters list.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class CaptureRowControl : UserControl, IUICulture
    {
        #region Members --------------------------------------

        /// <summary>
        /// One ToolTip serves the row and its direct children; the Tooltip setter clears and
        /// refills it.
        /// </summary>
        readonly ToolTip tooltip = new ToolTip();
        /// <summary>
        /// Border colour drawn by OnPaint.
        /// </summary>
        readonly Color color = Color.LightGray;
        /// <summary>
        /// Source of Path, DeviceName, Id, LongLabel and tooltip text; it must be non-null before
        /// LoadParameterInfo, SetLanguage or ChangeUICulture run.
        /// </summary>
        CaptureDataParameterInfo captureParameterInfo;
        bool isSelected;
        string parameterDeviceName;
        string parameterPath;
        /// <summary>
        /// Last value written to the value box, starting as null; CaptureValue compares against it
        /// to skip redundant label updates.
        /// </summary>
        string captureValue;

        #endregion // Members

        private System.ComponentModel.IContainer components = null;
        private Syncfusion.Windows.Forms.Tools.GradientLabel glParameterValue;
        private System.Windows.Forms.Label lblTitle;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.glParameterValue = new Syncfusion.Windows.Forms.Tools.GradientLabel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // glParameterValue
            // 
            this.glParameterValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.glParameterValue.BackgroundColor = new Syncfusion.Drawing.BrushInfo();
            this.glParameterValue.BorderSides = ((System.Windows.Forms.Border3DSide)((((System.Windows.Forms.Border3DSide.Left | System.Windows.Forms.Border3DSide.Top)
            | System.Windows.Forms.Border3DSide.Right)
            | System.Windows.Forms.Border3DSide.Bottom)));
            this.glParameterValue.BorderStyle = System.Windows.Forms.Border3DStyle.Flat;
            this.glParameterValue.Location = new System.Drawing.Point(198, 3);
            this.glParameterValue.Name = "glParameterValue";
            this.glParameterValue.Size = new System.Drawing.Size(76, 22);
            this.glParameterValue.TabIndex = 2;
            this.glParameterValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.glParameterValue.Click += new System.EventHandler(this.alParameterValue_Click);
            // 
            // lblTitle
            // 
            this.lblTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lblTitle.AutoSize = true;
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.Location = new System.Drawing.Point(3, 8);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(23, 14);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "title";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle.Click += new System.EventHandler(this.lblShortName_Click);
            // 
            // CaptureRowControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Gainsboro;
            this.Controls.Add(this.glParameterValue);
            this.Controls.Add(this.lblTitle);
            this.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.Name = "CaptureRowControl";
            this.Size = new System.Drawing.Size(279, 28);
            this.Click += new System.EventHandler(this.CaptureRowUserControl_Click);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Starts as an empty delegate so OnParameterSelect can invoke it without a null check, and
        /// removing every subscriber still leaves that delegate in place.
        /// </summary>
        EventHandler ParameterSelectionChangedEventHandler = delegate { };

        #region Events

        public event EventHandler ParameterSelectionChanged
        {
            // Synchronized locks on the row instance, so concurrent subscribe and unsubscribe
            // calls cannot lose updates to the delegate field.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                ParameterSelectionChangedEventHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                ParameterSelectionChangedEventHandler -= value;
            }
        }

        #endregion // Events

        #region Constructor -----------------------------------

        /// <summary>
        /// Only stores the parameter; title, tooltip and value stay at their designer defaults
        /// until LoadParameterInfo is called or CaptureParameterInfo is set.
        /// </summary>
        public CaptureRowControl(CaptureDataParameterInfo parameter)
        {
            InitializeComponent();
            this.captureParameterInfo = parameter;
        }

        #endregion // Constructor

        #region Properties ------------------------------------

        public CaptureDataParameterInfo CaptureParameterInfo
        {
            get { return captureParameterInfo; }
            // Every assignment, even of the same object, reloads path, device name, title and
            // tooltip and clears the shown value.
            set
            {
                captureParameterInfo = value;
                LoadParameterInfo(); //Refresh parameter data to screen
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this row is selected.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                // Invalidate triggers OnPaint, so the background switches between the khaki
                // gradient and plain white.
                Invalidate();
            }
        }

        /// <summary>
        /// Gets device name for the parameter in this control.
        /// </summary>
        public string ParameterDeviceName
        {
            get { return parameterDeviceName; }
        }

        /// <summary>
        /// Gets the path for the parameter in this control.
        /// </summary>
        public string ParameterPath
        {
            get { return parameterPath; }
        }

        /// <summary>
        /// Sets the captured value label.
        /// </summary>
        public string CaptureValue
        {
            set
            {
                // The equality check avoids resetting the label text when the same value arrives
                // repeatedly.
                if (captureValue != value)
                {
                    captureValue = value;
                    glParameterValue.Text = value;
                }
            }
        }

        /// <summary>
        /// Sets the tool tip of the widget.
        /// </summary>
        public string Tooltip
        {
            set
            {
                // RemoveAll drops earlier tooltip text first; the new text is then set on the row
                // and each direct child, and controls nested deeper get none.
                tooltip.RemoveAll();
                tooltip.SetToolTip(this, value);
                foreach (Control c in Controls)
                {
                    tooltip.SetToolTip(c, value);
                }
            }
        }
        #endregion // Properties

        #region Methods ---------------------------------------

        #region IUICulture Members

        /// <summary>
        /// Changes the state of the controls according to the new culture.
        /// </summary>
        /// <param name="newCulture">The new culture to apply.</param>
        public void ChangeUICulture(CultureInfo newCulture)
        {
            // Title and tooltip are rebuilt from the parameter first; then each child gets its
            // resources for the new culture by Name, and children implementing IUICulture are
            // asked to update themselves.
            SetLanguage();

            ComponentResourceManager res = new ComponentResourceManager(GetType());
            foreach (Control ctl in Controls)
            {
                res.ApplyResources(ctl, ctl.Name, newCulture);
                if (ctl is IUICulture)
                {
                    (ctl as IUICulture).ChangeUICulture(newCulture);
                }
            }
        }

        /// <summary>
        /// Pairs with SuspendUI; ResumeLayout without arguments also performs any layout held back
        /// while suspended.
        /// </summary>
        public void ResumeUI()
        {
            //Resume layout logic of the items fisicaly on the dgrid
            ResumeLayout();
        }

        public void SuspendUI()
        {
            SuspendLayout();
        }

        #endregion

        //This method dynamically loads parameters from the info object.
        internal void LoadParameterInfo()
        {
            parameterPath = captureParameterInfo.Path;
            parameterDeviceName = captureParameterInfo.DeviceName;

            // Clears the value box. On the first load captureValue is null, so the empty string
            // differs from it and the label is set to empty.
            CaptureValue = string.Empty;

            SetLanguage();
        }

        #region Overriden Control methods

        /// <summary>
        /// Draws the layout of this control according to the data in
        /// the parameter and the control items value.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {

            base.OnPaint(e);
            Graphics graphics = e.Graphics;

            // With angle 90 the gradient runs top to bottom, from white to khaki; the unselected
            // case uses white at both ends, which gives a plain fill.
            if (isSelected)
                using (LinearGradientBrush brush =
                    new LinearGradientBrush(ClientRectangle, Color.White, Color.Khaki, 90, true))
                {
                    graphics.FillRectangle(brush, ClientRectangle);
                }
            else
                using (LinearGradientBrush brush =
                    new LinearGradientBrush(ClientRectangle, Color.White, Color.White, 90, true))
                {
                    graphics.FillRectangle(brush, ClientRectangle);
                }

            // paint our border
            using (Pen borderPen = new Pen(color, 0.1F))
            {
                // The lines sit one pixel in from the top and left edges and at Width - 1 and
                // Height - 1; at the designer size of 279 by 28 they are x = 1, x = 278, y = 1 and
                // y = 27.
                graphics.DrawLine(borderPen, 1, 1, 1, Height - 1);
                graphics.DrawLine(borderPen, Width - 1, 1, Width - 1, Height - 1);
                graphics.DrawLine(borderPen, 1, 1, Width - 1, 1);
                graphics.DrawLine(borderPen, 1, Height - 1, Width - 1, Height - 1);
            }
        }

        #endregion

        /// <summary>
        /// Fires the ParameterSelectionChanged event.
        /// </summary>
        void OnParameterSelect()
        {
            // Passes the row as sender so the owner can tell which row was clicked; IsSelected is
            // not changed here.
            ParameterSelectionChangedEventHandler(this, EventArgs.Empty);
        }

        void SetLanguage()
        {
            // The title is the Id alone when LongLabel is null or empty, otherwise Id, " : " and
            // LongLabel; for example, Id A with LongLabel B gives "A : B".
            lblTitle.Text = captureParameterInfo.Id + (string.IsNullOrEmpty(captureParameterInfo.LongLabel) ? "" : " : " + captureParameterInfo.LongLabel);
            Tooltip = captureParameterInfo.GetTooltip();
        }

        /// <summary>
        /// The value box, the title label and the row background all route to the same selection
        /// event.
        /// </summary>
        void alParameterValue_Click(object sender, EventArgs e)
        {
            OnParameterSelect();
        }

        void CaptureRowUserControl_Click(object sender, EventArgs e)
        {
            OnParameterSelect();
        }

        void lblShortName_Click(object sender, EventArgs e)
        {
            OnParameterSelect();
        }

        #endregion // Methods

    }
}
