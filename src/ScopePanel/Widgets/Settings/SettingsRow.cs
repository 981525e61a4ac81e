/*
 * Builds one editable settings row, with a caption label on the left and a two-column table on the
 * right holding an editor made by DynamicControl plus an optional keep trace label. The
 * constructor and the SettingsParameterInfo setter run LoadParameterInfo. It replaces the
 * DynamicControl, rewires its ValueChanged to the row's ParameterValueChanged and swaps the new
 * child control into table cell 0,0. Clicks raise ParameterSelectionChanged, and the owner sets
 * IsSelected to repaint the highlight. Keep trace values are converted to display form by the
 * parameter manager service and copied into the editor by ApplyKeepTrace.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using GUILibraryInterfaces.Architecture;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.Dictionaries;
using ScopePanel.CommonControls;
using ScopeGUI;
using ScopeGUI.Services;
using ScopeGUI.Architecture.ScopeModel;

namespace ScopePanel.Widgets.Settings
{
    /// <summary>
    /// This control is used in the panel widgets, this control is a container for a dynamic control
    /// (adapted to the info about a parameter to be displayed), a lable for the parameter and
    /// another text lable for an intermediate displayed value like keep traces.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class SettingsRow : UserControl, IUICulture
    {
        #region Members
        readonly ToolTip tooltip = new ToolTip();
        /// <summary>
        /// Border colour drawn by OnPaint and changed through BorderColor.
        /// </summary>
        Color color = Color.LightGray;
        private const int CONTROL_WIDTH = 65;
        /// <summary>
        /// Supplies EditParamAttribName, the attribute read for keep trace and displayed values.
        /// </summary>
        readonly ScopeGUI.Architecture.ScopeModel.DeviceScopeAttributeMapping scopeAttributeMapping;
        /// <summary>
        /// Control currently in table cell 0,0; LoadParameterInfo needs the old one to remove it
        /// when swapping.
        /// </summary>
        Control editingControl;
        /// <summary>
        /// Created once per row and passed to every DynamicControl the row builds, so reloads share
        /// it.
        /// </summary>
        readonly EditionWidgetDictionary EditionWidgetSettings = new EditionWidgetDictionary();
        bool isSelected;
        /// <summary>
        /// True only until the first LoadParameterInfo, telling it that there is no earlier editor
        /// to remove.
        /// </summary>
        bool newControl;
        private SettingParameterInfo settingsParameterInfo;
        private readonly IKernel kernel; // microkernel
        /// <summary>
        /// Current editor wrapper; the row listens to ValueChanged only on this instance, and the
        /// previous one is unhooked before replacement.
        /// </summary>
        DynamicControl dynamicControl;
        readonly ScopeParameterManagerService parameterManagerService;
        /// <summary>
        /// Row width taken right after the first load and exposed unchanged through DefaultWidth.
        /// </summary>
        int defaultWidth;
        bool loading;
        /// <summary>
        /// Minimum table width, applied only while the keep trace label is shown.
        /// </summary>
        int editingMinimuWidth;
        /// <summary>
        /// Both delegates start empty so they can be invoked with no subscribers; OnDispose sets
        /// them to null.
        /// </summary>
        EventHandler<EventArgs> ParameterSelectionChangedEventHandler = delegate { };
        EventHandler<EventArgs> ValueChangedEventHandler = delegate { };
        #endregion // Members

        #region C'tor
        /// <summary>
        /// Fields must be assigned before LoadParameterInfo, which reads the parameter, mapping and
        /// service; defaultWidth is captured only after the editor has been added.
        /// </summary>
        public SettingsRow(IKernel kernel, SettingParameterInfo parameter, ScopeGUI.Architecture.ScopeModel.DeviceScopeAttributeMapping scopeAttributeMapping, ScopeParameterManagerService parameterManagerService)
        {
            InitializeComponent();

            this.scopeAttributeMapping = scopeAttributeMapping;
            this.kernel = kernel;
            settingsParameterInfo = parameter;
            this.parameterManagerService = parameterManagerService;

            this.Dock = DockStyle.Fill;
            newControl = true;
            LoadParameterInfo();
            defaultWidth = Width;

            // InitializeComponent never creates components, so a Container is made here; the
            // Disposer wrapping OnDispose goes into it, and Dispose(true) disposes that container.
            if (components == null)
                components = new System.ComponentModel.Container();
            components.Add(new Disposer(OnDispose));

        }

        /// <summary>
        /// Unhooks the editor from this row, then drops all subscribers; OnParameterSelect checks
        /// for the resulting null.
        /// </summary>
        void OnDispose(bool disposing)
        {
            if (dynamicControl != null)
            {
                dynamicControl.ValueChanged -= dynamicControl_ValueChanged;
            }

            ValueChangedEventHandler = null;
            ParameterSelectionChangedEventHandler = null;
        }

        public int DefaultWidth { get { return defaultWidth; } }

        /// <summary>
        /// Loads the data of the parameter info object into the components of this control.
        /// </summary>
        void LoadParameterInfo()
        {
            // Update the lable with the caption of the parameter.
            SetLanguage();

            // Saved before editingControl is overwritten so the old control can be taken out of
            // the table.
            Control previousControl = editingControl;

            // Unhooking first stops a replaced DynamicControl from raising this row's
            // ParameterValueChanged.
            if (dynamicControl != null)
            {
                dynamicControl.ValueChanged -= dynamicControl_ValueChanged;
            }

            // Reads the SettingsParameterInfo property, so the parameter info must be non-null
            // here.
            dynamicControl = new DynamicControl(SettingsParameterInfo.Parameter, scopeAttributeMapping, EditionWidgetSettings, parameterManagerService);

            dynamicControl.ValueChanged += dynamicControl_ValueChanged;

            editingControl = dynamicControl.ChildControl;

            // txtValue is only a designer placeholder for cell 0,0; it is hidden and removed on
            // every load, and removing it again has no effect once it is gone.
            txtValue.Visible = false;
            dbTableLayout1.Controls.Remove(txtValue);

            // The first load has no earlier editor to remove; later loads remove the previous
            // control before adding the new one at column 0, row 0.
            if (newControl)
                dbTableLayout1.Controls.Add(editingControl, 0, 0);
            else
            {
                dbTableLayout1.Controls.Remove(previousControl);
                dbTableLayout1.Controls.Add(editingControl, 0, 0);
            }

            editingControl.BringToFront();

            newControl = false;
            }

        /// <summary>
        /// Re-raises the editor's change with the row as sender, so subscribers see which row
        /// changed.
        /// </summary>
        void dynamicControl_ValueChanged(object sender, EventArgs e)
        {
            ValueChangedEventHandler(this, EventArgs.Empty);
        }

        #endregion // C'tor

        #region Events

        public event EventHandler<EventArgs> ParameterSelectionChanged
        {
            // The Synchronized accessors lock on the row instance while the delegate field is
            // updated.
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

        public event EventHandler<EventArgs> ParameterValueChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                ValueChangedEventHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                ValueChangedEventHandler -= value;
            }
        }

        #endregion //Events

        #region Properties

        [Browsable(true)]
        public Color BorderColor
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
                Invalidate(Bounds);
            }
        }

        public string DeviceName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this row is selected.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether visibility status of
        /// the keep trace lable control.
        /// </summary>
        public bool KeepTraceLabelVisible
        {
            get { return lblKeepTrace.Visible; }
            set
            {
                lblKeepTrace.Visible = value;
                // Showing the label undocks the table and places it at Left 200; hiding it docks
                // the table to the right edge.
                dbTableLayout1.Left = 200;
                dbTableLayout1.Dock = lblKeepTrace.Visible ? DockStyle.None : DockStyle.Right;

                // The stored editing minimum width applies only while the label is visible;
                // otherwise the minimum is cleared to zero.
                if (KeepTraceLabelVisible)
                {
                    dbTableLayout1.MinimumSize = new Size(editingMinimuWidth, 0);
                }
                else
                    dbTableLayout1.MinimumSize = new Size(0, 0);

                Invalidate();
                }
            }
        /// <summary>
        /// Gets or sets the value in the control that displays the keep trace value.
        /// </summary>
        public string KeepTraceParameterValue
        {
            get
            {
                return lblKeepTrace.Text;
            }
            set
            {
                IExtendedAttribute extendedAttrib = SettingsParameterInfo.Parameter.GetAttribute(scopeAttributeMapping.EditParamAttribName);
                string rawValue = value;

                // Null or empty input skips conversion and is shown as it is.
                if (!string.IsNullOrEmpty(value))
                {
                    value = parameterManagerService.GetDisplayModeValueFromRawValue(extendedAttrib,
                        rawValue, value);
                }

                lblKeepTrace.Text = value;
            }
        }

        public int EditingMinimumWidth
        {
            get
            {
                // The getter reports the table's current width; the setter only stores the minimum
                // that KeepTraceLabelVisible applies.
                return dbTableLayout1.Width;
            }
            set
            {
                editingMinimuWidth = value;
            }
        }

        public bool EnableEditingControl
        {
            get
            {
                // editingControl is set by the constructor's LoadParameterInfo, so it is available
                // after construction.
                return editingControl.Enabled;
            }
            set
            {
                editingControl.Enabled = value;
            }
        }

        public bool Loading
        {
            get { return loading; }
            set { loading = value; }
        }

        /// <summary>
        /// Gets or sets the path string of the parameter.
        /// </summary>
        public string ParameterPath { get; set; }

        /// <summary>
        /// Gets or sets the parameter for this row.<br />
        /// NOTE: Use ParameterValue to set the value of the parameter.
        /// </summary>
        public SettingParameterInfo SettingsParameterInfo
        {
            get { return settingsParameterInfo; }
            set
            {
                // Because newControl is already false after the constructor, a new parameter
                // rebuilds the editor and swaps it into the table.
                settingsParameterInfo = value;
                LoadParameterInfo(); //Refresh parameter data to screen
            }
        }

        /// <summary>
        /// Sets the tool tip of the widget.
        /// </summary>
        public string Tooltip
        {
            set
            {
                // Only the row and its direct children, the table and the caption label, get the
                // text; the editor and keep trace label inside the table are not set individually.
                tooltip.RemoveAll();
                tooltip.SetToolTip(this, value);
                foreach (Control c in Controls)
                {
                    tooltip.SetToolTip(c, value);
                }
            }
        }

        public string DisplayValue { get { return dynamicControl.DisplayValue; } }
        #endregion // Properties

        #region Methods

        #region IUICulture Members

        /// <summary>
        /// Changes the state of the controls according to the new culture.
        /// </summary>
        /// <param name="newCulture">The new culture to apply.</param>
        public void ChangeUICulture(CultureInfo newCulture)
        {
            // Caption and tooltip come from the parameter first. Each direct child then gets its
            // culture resources by Name, IUICulture children update themselves, and ChangeCulture
            // walks every descendant.
            SetLanguage();

            ComponentResourceManager res = new ComponentResourceManager(GetType());
            foreach (Control ctl in Controls)
            {
                res.ApplyResources(ctl, ctl.Name, newCulture);
                if (ctl is IUICulture)
                {
                    (ctl as IUICulture).ChangeUICulture(newCulture);
                }
                ChangeCulture(ctl, res, newCulture);
            }


            // Resources stored under "$this" are applied to the row itself, after all its
            // children.
            res.ApplyResources(this, "$this", newCulture);
        }

        /// <summary>
        /// Pairs with SuspendUI; ResumeLayout without arguments also performs any pending layout.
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

            // The gradient runs top to bottom from white to khaki when selected; white at both
            // ends gives a plain fill otherwise.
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
                // At the designer size of 370 by 28 these lines fall at x = 1, x = 369, y = 1 and
                // y = 27.
                graphics.DrawLine(borderPen, 1, 1, 1, Height - 1);
                graphics.DrawLine(borderPen, Width - 1, 1, Width - 1, Height - 1);
                graphics.DrawLine(borderPen, 1, 1, Width - 1, 1);
                graphics.DrawLine(borderPen, 1, Height - 1, Width - 1, Height - 1);
            }
        }

        #endregion

        /// <summary>
        /// Changes culture for all the controls that compose this control.
        /// </summary>
        /// <param name="control1"> control to change</param>
        /// <param name="resources">The resources.</param>
        /// <param name="newCulture">The new culture to apply.</param>
        void ChangeCulture(Control control1, ComponentResourceManager resources, CultureInfo newCulture)
        {
            // Recurses through every descendant. IUICulture controls update themselves, others get
            // resources by Name, and the walk continues into the children of both kinds.
            foreach (Control ctl in control1.Controls)
            {
                if (ctl is IUICulture)
                {
                    (ctl as IUICulture).ChangeUICulture(newCulture);
                }
                else
                {
                    // Any exception from applying resources is ignored, so one control cannot stop
                    // the walk over the rest.
                    try
                    {
                        resources.ApplyResources(ctl, ctl.Name, newCulture);
                    }
                    catch{}
                }
                ChangeCulture(ctl, resources, newCulture);
            }
        }

        void SettingsRowUserControl_Click(object sender, EventArgs e)
        {
            OnParameterSelect();
        }

        /// <summary>
        /// Fires the ParameterSelectionChanged event.
        /// </summary>
        void OnParameterSelect()
        {
            // The delegate is null after OnDispose, and this check keeps it from being invoked
            // then.
            if (ParameterSelectionChangedEventHandler != null)
                ParameterSelectionChangedEventHandler(this, EventArgs.Empty);
        }

        void SetLanguage()
        {
            // A null parameter info leaves caption and tooltip unchanged.
            if (settingsParameterInfo != null)
            {
                // Caption 0 stands alone when caption 1 is empty; otherwise both are joined, so A
                // and B give "A : B".
                lblTitle.Text = settingsParameterInfo.ParameterCaption(0) +
                    (string.IsNullOrEmpty(settingsParameterInfo.ParameterCaption(1))
                    ? "" : " : " + settingsParameterInfo.ParameterCaption(1));
                Tooltip = settingsParameterInfo.GetTooltip();
            }
        }

        /// <summary>
        /// Applies the keep trace changes
        /// </summary>
        public void ApplyKeepTrace()
        {
            // Copies the keep trace label's text, already in display form, into the editor.
            dynamicControl.EditValue = KeepTraceParameterValue;
        }

        public void SetDisplayedValue(string value)
        {
            // The shown text comes from the parameter's edit attribute via AsString; for enum
            // attributes that code is mapped to its displayed text before it becomes RawValue.
            IAttribute extendedAttrib = settingsParameterInfo.Parameter.GetAttribute(scopeAttributeMapping.EditParamAttribName);

            value = extendedAttrib.AsString();

            if (extendedAttrib is AbstractEnumAttribute)
            {
                IEnumerableAttribute enumerableAttribute = (IEnumerableAttribute)extendedAttrib;
                value = enumerableAttribute.GetDisplayedValueFromCode(value);
            }

            dynamicControl.RawValue = value;


            // Reassigning EditValue to itself makes its setter run again after RawValue has
            // changed.
            dynamicControl.EditValue = dynamicControl.EditValue;
        }
        #endregion // Methods

        protected override void Dispose(bool disposing)
        {
            // Disposing components includes the Disposer the constructor added around OnDispose,
            // and this happens only on the disposing path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Placeholder in cell 0,0 that LoadParameterInfo replaces with the DynamicControl's child
        /// control.
        /// </summary>
        private System.Windows.Forms.TextBox txtValue;
        private System.Windows.Forms.Label lblTitle;
        private Syncfusion.Windows.Forms.Tools.GradientLabel lblKeepTrace;
        /// <summary>
        /// Two-column, one-row table: column 0 holds the editor and column 1 the keep trace label.
        /// </summary>
        private ScopePanel.CommonControls.DBTableLayout dbTableLayout1;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.dbTableLayout1 = new ScopePanel.CommonControls.DBTableLayout();
            this.txtValue = new System.Windows.Forms.TextBox();
            this.lblKeepTrace = new Syncfusion.Windows.Forms.Tools.GradientLabel();
            this.dbTableLayout1.SuspendLayout();
            this.SuspendLayout();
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
            this.lblTitle.TabIndex = 3;
            this.lblTitle.Text = "title";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle.Click += new System.EventHandler(this.SettingsRowUserControl_Click);
            // 
            // dbTableLayout1
            // 
            this.dbTableLayout1.AutoSize = true;
            this.dbTableLayout1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.dbTableLayout1.BackColor = System.Drawing.Color.Transparent;
            this.dbTableLayout1.ColumnCount = 2;
            this.dbTableLayout1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.dbTableLayout1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.dbTableLayout1.Controls.Add(this.txtValue, 0, 0);
            this.dbTableLayout1.Controls.Add(this.lblKeepTrace, 1, 0);
            this.dbTableLayout1.Location = new System.Drawing.Point(205, 0);
            this.dbTableLayout1.Name = "dbTableLayout1";
            this.dbTableLayout1.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.dbTableLayout1.RowCount = 1;
            this.dbTableLayout1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.dbTableLayout1.Size = new System.Drawing.Size(172, 29);
            this.dbTableLayout1.TabIndex = 6;
            // 
            // txtValue
            // 
            this.txtValue.BackColor = System.Drawing.SystemColors.Control;
            this.txtValue.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtValue.Location = new System.Drawing.Point(3, 6);
            this.txtValue.Name = "txtValue";
            this.txtValue.Size = new System.Drawing.Size(80, 20);
            this.txtValue.TabIndex = 2;
            this.txtValue.Click += new System.EventHandler(this.SettingsRowUserControl_Click);
            this.txtValue.Enter += new System.EventHandler(this.SettingsRowUserControl_Click);
            // 
            // lblKeepTrace
            // 
            this.lblKeepTrace.AutoSize = true;
            this.lblKeepTrace.BackgroundColor = new Syncfusion.Drawing.BrushInfo();
            this.lblKeepTrace.BorderSides = ((System.Windows.Forms.Border3DSide)((((System.Windows.Forms.Border3DSide.Left | System.Windows.Forms.Border3DSide.Top)
            | System.Windows.Forms.Border3DSide.Right)
            | System.Windows.Forms.Border3DSide.Bottom)));
            this.lblKeepTrace.BorderStyle = System.Windows.Forms.Border3DStyle.Flat;
            this.lblKeepTrace.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblKeepTrace.Location = new System.Drawing.Point(89, 6);
            this.lblKeepTrace.Margin = new System.Windows.Forms.Padding(3);
            this.lblKeepTrace.MinimumSize = new System.Drawing.Size(80, 0);
            this.lblKeepTrace.Name = "lblKeepTrace";
            this.lblKeepTrace.Padding = new System.Windows.Forms.Padding(3);
            this.lblKeepTrace.Size = new System.Drawing.Size(80, 20);
            this.lblKeepTrace.TabIndex = 5;
            this.lblKeepTrace.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblKeepTrace.Visible = false;
            // 
            // SettingsRow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.dbTableLayout1);
            this.Controls.Add(this.lblTitle);
            this.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.MinimumSize = new System.Drawing.Size(370, 0);
            this.Name = "SettingsRow";
            this.Size = new System.Drawing.Size(370, 28);
            this.Click += new System.EventHandler(this.SettingsRowUserControl_Click);
            this.dbTableLayout1.ResumeLayout(false);
            this.dbTableLayout1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
