/*
 * A Windows Forms user control that lets the user pick a trigger mode, a trigger delay and a
 * trigger filter from three drop-down lists, each filled by assigning a list to its matching
 * Supported property. Selections are read and written through the Selected properties. The mode is
 * cached in a field, while delay and filter are read straight from their combo boxes and matched
 * by numeric value. When the user commits a choice in any list, the matching public event is
 * raised and the control redraws. Culture changes reapply localized resources to every nested
 * child control.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ParametersManager;
using GUILibraryInterfaces.Architecture;
using System.Globalization;
using System.ComponentModel;

namespace ScopePanel.Widgets.Trigger
{
    [ToolboxItem(false)]
    public sealed class ModeDelay : UserControl, IUICulture
    {
        /// <summary>
        /// The caller's list is kept here, but the combo box is bound to a copy, so later edits to
        /// this list show only after it is assigned again.
        /// </summary>
        private List<EnumDataObject> supportedModes;
        /// <summary>
        /// Cached mode selection, updated on rebinding, on a user commit, and by the setter only
        /// when the item is in the list.
        /// </summary>
        private EnumDataObject selectedTriggerMode;
        private bool showDelay;
        private List<RateDuration> supportedTriggerDelay;
        private List<RateDuration> supportedTriggerFilters;
        private Boolean loading;

        private IContainer components;
        private Label lblMode;
        private Label lblDelay;
        private ScopePanel.CommonControls.ComboBox cmbMode;
        private ScopePanel.CommonControls.ComboBox cmbDelay;
        private Label lblFilter;
        private ScopePanel.CommonControls.ComboBox cmbFilter;

        /// <summary>
        /// This event is raised when the trigger Mode changes
        /// </summary>
        public event EventHandler TriggerModeChanged;

        /// <summary>
        /// This event is raised whent the trigger delay changed
        /// </summary>
        public event EventHandler TriggerDelayChanged;

        /// <summary>
        /// This event is raised when the trigger filter value changes.
        /// </summary>
        public event EventHandler TriggerFilterChanged;

        /// <summary>
        /// SelectionChangeCommitted fires for user choices rather than programmatic selection, so
        /// the setters and rebinding below do not raise the public events.
        /// </summary>
        public ModeDelay()
        {
            InitializeComponent();

            cmbMode.SelectionChangeCommitted += cmbMode_SelectionChangeCommitted;
            cmbDelay.SelectionChangeCommitted += cmbDelay_SelectionChangeCommitted;
            cmbFilter.SelectionChangeCommitted += cmbFilter_SelectionChangeCommitted;
        }

        public bool ShowDelay
        {
            get { return showDelay; }
            set 
            { 
                showDelay = value;
                cmbDelay.Visible = showDelay;
                cmbFilter.Visible = showDelay;
                lblFilter.Visible = showDelay;
                lblDelay.Visible = showDelay;
                // The control is 55 pixels tall with the delay and filter rows shown and 27 with
                // only the mode row.
                this.Height = showDelay ? 55 : 27;
                Refresh();
            }
        }

        public List<EnumDataObject> SupportedTriggerModes
        {
            get { return supportedModes; }
            set
            {
                supportedModes = value;
                // Clearing the source before binding a new copy drops the old items; a null value
                // makes the List copy constructor throw after the field is already set.
                cmbMode.DataSource = null;
                cmbMode.DataSource = new List<EnumDataObject>(supportedModes);
                cmbMode.DisplayMember = "Label";
                cmbMode.ValueMember = "Id";
                // Reads back whatever selection the new binding produced, so the cache is null
                // when the list is empty.
                selectedTriggerMode = cmbMode.SelectedItem as EnumDataObject;

                Refresh();
            }
        }

        public List<RateDuration> SupportedTriggerDelay
        {
            get { return supportedTriggerDelay; }
            set
            {
                supportedTriggerDelay = value;
                cmbDelay.DataSource = null;
                cmbDelay.DataSource = new List<RateDuration>(supportedTriggerDelay);
                cmbDelay.DisplayMember = "Label";
                cmbDelay.ValueMember = "Value";
                Refresh();
            }
        }

        public List<RateDuration> SupportedTriggerFilter
        {
            get { return this.supportedTriggerFilters;}
            set
            {
                this.supportedTriggerFilters = value;
                this.cmbFilter.DataSource = null;
                this.cmbFilter.DataSource = new List<RateDuration>(this.supportedTriggerFilters);
                this.cmbFilter.DisplayMember = "Label";
                this.cmbFilter.ValueMember = "Value";
                this.Refresh();
            }
        }

        public EnumDataObject SelectedTriggerMode
        {
            get
            {
                return selectedTriggerMode;
            }
            set
            {
                // A value not among the items is ignored and the previous selection stays;
                // Contains compares with Equals.
                if (cmbMode.Items.Contains(value))
                {
                    selectedTriggerMode = value;
                    cmbMode.SelectedItem = selectedTriggerMode;
                }
            }
        }

        /// <summary>
        /// Returns 0 when nothing is selected, which a caller cannot tell apart from an entry whose
        /// Value is 0.
        /// </summary>
        public double SelectedTriggerDelay
        {
            get
            {
                var rateDuration = cmbDelay.SelectedItem as RateDuration;
                if (rateDuration == null)
                {
                    return 0;
                }

                return rateDuration.Value;
            }
            set
            {
                // Uses exact double equality, and the first match wins: setting 0.1 selects only
                // an item whose Value is exactly 0.1, and no match leaves the selection unchanged.
                foreach (object item in cmbDelay.Items)
                {
                    var rateDuration = item as RateDuration;
                    if (rateDuration != null)
                    {
                        if (rateDuration.Value == value)
                        {
                            cmbDelay.SelectedItem = item;
                            break;
                        }
                    }
                }
                Refresh();
            }
        }

        /// <summary>
        /// Same rules as SelectedTriggerDelay: 0 when nothing is selected, and exact-value matching
        /// in the setter.
        /// </summary>
        public double SelectedTriggerFilter
        {
            get
            {
                var rd = this.cmbFilter.SelectedItem as RateDuration;
                if (rd == null)
                {
                    return 0;
                }

                return rd.Value;
            }
            set
            {
                foreach (var item in this.cmbFilter.Items)
                {
                    var rateDuration = item as RateDuration;
                    if (rateDuration != null)
                    {
                        if (rateDuration.Value == value)
                        {
                            this.cmbFilter.SelectedItem = item;
                            break;
                        }
                    }
                }
                this.Refresh();
            }
        }

        void cmbDelay_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The sender passed on is the combo box, not this control.
            if (this.TriggerDelayChanged != null)
                this.TriggerDelayChanged(sender, e);
            Refresh();
        }

        void cmbMode_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The cache is updated before the event is raised so that handlers reading
            // SelectedTriggerMode see the new choice.
            this.selectedTriggerMode = cmbMode.SelectedItem as EnumDataObject;
            if (this.TriggerModeChanged != null)
                this.TriggerModeChanged(sender, e);
            Refresh();
        }

        /// <summary>
        /// This method raised when the user selects to change trigger filter.
        /// </summary>
        void cmbFilter_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (this.TriggerFilterChanged != null)
                this.TriggerFilterChanged(sender, e);
            this.Refresh();
        }

        #region IUICulture Members

        /// <summary>
        /// Each direct child gets resources by its Name, then its own descendants are walked; the
        /// control itself is localized last under the "$this" key.
        /// </summary>
        public void ChangeUICulture(CultureInfo newCulture)
        {
            ComponentResourceManager resources = new ComponentResourceManager(GetType());
            
            foreach (Control control in Controls)
            {
                resources.ApplyResources(control, control.Name, newCulture);
                // A child that localizes itself still has its nested controls walked by
                // ChangeCulture below.
                if (control is IUICulture)
                    (control as IUICulture).ChangeUICulture(newCulture);

                ChangeCulture(control, resources, newCulture);
            }

            resources.ApplyResources(this, "$this", newCulture);
        }

        /// <summary>
        /// Depth-first walk: IUICulture controls localize themselves, others get resources by Name,
        /// and both kinds are descended into.
        /// </summary>
        private void ChangeCulture(Control control1, ComponentResourceManager resources, CultureInfo newCulture)
        {
            foreach (Control control in control1.Controls)
            {
                if (control is IUICulture)
                {
                    (control as IUICulture).ChangeUICulture(newCulture);
                }
                else
                {
                    try
                    {

                        // Any exception from one nested control is swallowed so that the rest of
                        // the tree is still localized.
                        resources.ApplyResources(control, control.Name, newCulture);
                    }
                    catch { }
                }
                ChangeCulture(control, resources, newCulture);
            }
        }

        #endregion

        /// <summary>
        /// Must be paired with ResumeUI, since layout stays suspended until ResumeLayout is called.
        /// </summary>
        public void SuspendUI()
        {
            base.SuspendLayout();
        }

        public void ResumeUI()
        {
            base.ResumeLayout();
        }

        /// <summary>
        /// Disposes the designer component container only during explicit disposal, not from a
        /// finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the labels and combo boxes, applying their layout and text from this type's
        /// resources; DropDownList style lets the user choose only listed items.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ModeDelay));
            this.lblMode = new Label();
            this.lblDelay = new Label();
            this.lblFilter = new Label();
            this.cmbFilter = new ScopePanel.CommonControls.ComboBox();
            this.cmbDelay = new ScopePanel.CommonControls.ComboBox();
            this.cmbMode = new ScopePanel.CommonControls.ComboBox();
            this.SuspendLayout();
            // 
            // lblMode
            // 
            resources.ApplyResources(this.lblMode, "lblMode");
            this.lblMode.Name = "lblMode";
            // 
            // lblDelay
            // 
            resources.ApplyResources(this.lblDelay, "lblDelay");
            this.lblDelay.Name = "lblDelay";
            // 
            // lblFilter
            // 
            resources.ApplyResources(this.lblFilter, "lblFilter");
            this.lblFilter.Name = "lblFilter";
            // 
            // cmbFilter
            // 
            this.cmbFilter.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbFilter.FormattingEnabled = true;
            resources.ApplyResources(this.cmbFilter, "cmbFilter");
            this.cmbFilter.Name = "cmbFilter";
            // 
            // cmbDelay
            // 
            this.cmbDelay.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbDelay.FormattingEnabled = true;
            resources.ApplyResources(this.cmbDelay, "cmbDelay");
            this.cmbDelay.Name = "cmbDelay";
            // 
            // cmbMode
            // 
            this.cmbMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbMode.FormattingEnabled = true;
            resources.ApplyResources(this.cmbMode, "cmbMode");
            this.cmbMode.Name = "cmbMode";
            // 
            // ModeDelay
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.cmbFilter);
            this.Controls.Add(this.cmbDelay);
            this.Controls.Add(this.lblFilter);
            this.Controls.Add(this.cmbMode);
            this.Controls.Add(this.lblDelay);
            this.Controls.Add(this.lblMode);
            this.Name = "ModeDelay";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
