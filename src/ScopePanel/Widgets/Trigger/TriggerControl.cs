/*
 * Shows and edits one trigger condition. The layout is a label row above a row of combo boxes and
 * level boxes, and every editor reads from and writes into the same TriggerParameterInfo object.
 * The owner fills the choice lists through the Supported* setters, which then reselect the
 * parameter's current values. LoadParameterInfo copies the parameter's type, link and levels back
 * into the editors. Each editor handler first writes the new value into the parameter and then
 * raises TriggerDataChanged or the delay or filter event, and all of these are suppressed while
 * IsLoading is true. Clicks on the control's surface raise TriggerSelected, while selection and
 * the condition line only change drawing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using ParametersManager.Descriptors.DataTypes;
using ScopeGUI;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.Services;

namespace ScopePanel.Widgets.Trigger
{
    /// <summary>
    /// One trigger condition: the parameter watched, the condition type with its high and low
    /// levels, the link with the next condition and, where shown, the delay and filter. Each
    /// change the user makes is written to the trigger parameter and reported by
    /// TriggerDataChanged; delay and filter changes are reported by their own events.
    /// </summary>
    public class TriggerControl : UserControl
    {
        /// <summary>
        /// Height in pixels of the label row and of the editor row.
        /// </summary>
        private const int ROW_HEIGHT = 24;

        private readonly Label lblParameter;
        private readonly System.Windows.Forms.ComboBox cmbType;
        private readonly TextBox txtHighLevel;
        private readonly TextBox txtLowLevel;
        private readonly System.Windows.Forms.ComboBox cmbLink;
        private readonly System.Windows.Forms.ComboBox cmbDelay;
        private readonly System.Windows.Forms.ComboBox cmbFilter;
        private readonly FlowLayoutPanel pnlRow;

        /// <summary>
        /// Shared with the owner, so an edit is already visible in this object before any event
        /// fires. It must not be null once editor events or the Supported* setters run, because
        /// those paths dereference it without a check.
        /// </summary>
        private TriggerParameterInfo triggerParameter;
        private bool isSelected;
        private bool drawConditionLine;
        private bool enable = true;

        public event EventHandler TriggerSelected = delegate { };
        public event EventHandler<TriggerInfoUpdatedEventArgs> TriggerDataChanged = delegate { };
        public event EventHandler TriggerControlDelayChanged = delegate { };
        public event EventHandler TriggerControlFilterChanged = delegate { };

        public TriggerControl(IKernel kernel, TriggerParameterInfo parameter, DeviceScopeAttributeMapping scopeAttributeMapping, ScopeParameterManagerService parameterManagerService)
        {
            triggerParameter = parameter;
            ScopeAttributeMapping = scopeAttributeMapping;
            Name = "TriggerControl";
            // Two rows plus padding: 2 * 24 + 8 = 56 pixels.
            Height = 2 * ROW_HEIGHT + 8;
            Padding = new Padding(2);

            lblParameter = new Label { Dock = DockStyle.Top, Height = ROW_HEIGHT, TextAlign = ContentAlignment.MiddleLeft };
            cmbType = NewCombo(110);
            txtHighLevel = new TextBox { Width = 60 };
            txtLowLevel = new TextBox { Width = 60 };
            cmbLink = NewCombo(60);
            cmbDelay = NewCombo(70);
            cmbFilter = NewCombo(70);
            pnlRow = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };
            pnlRow.Controls.AddRange(new Control[] { cmbType, txtHighLevel, txtLowLevel, cmbLink, cmbDelay, cmbFilter });
            // WinForms docks the last-added control first, so the label, added after the row,
            // takes the top strip and the Fill row takes what remains; reversing these two adds
            // would let the row cover the label.
            Controls.Add(pnlRow);
            Controls.Add(lblParameter);

            // The type is stored before the low level box is shown or hidden, and both happen
            // before the event, so handlers already see the new type and layout.
            cmbType.SelectionChangeCommitted += delegate
            {
                triggerParameter.Type = cmbType.SelectedItem as EnumDataObject;
                UpdateLevelsVisibility();
                RaiseDataChanged();
            };
            cmbLink.SelectionChangeCommitted += delegate
            {
                triggerParameter.ConditionLinkWithNext = cmbLink.SelectedItem as EnumDataObject;
                RaiseDataChanged();
            };
            // Levels are copied as raw text only when focus leaves a box and validation passes,
            // not on each keystroke; no number parsing happens here.
            txtHighLevel.Validated += delegate
            {
                triggerParameter.HighLevel = txtHighLevel.Text;
                RaiseDataChanged();
            };
            txtLowLevel.Validated += delegate
            {
                triggerParameter.LowLevel = txtLowLevel.Text;
                RaiseDataChanged();
            };
            // Delay and filter bypass RaiseDataChanged and raise their own events, but are
            // likewise silent while IsLoading is true.
            cmbDelay.SelectionChangeCommitted += delegate
            {
                // If no RateDuration is selected, SelectedDelay falls back to the stored delay, so
                // the parameter keeps its value.
                triggerParameter.Delay = SelectedDelay;
                if (!IsLoading)
                {
                    TriggerControlDelayChanged(this, EventArgs.Empty);
                }
            };
            cmbFilter.SelectionChangeCommitted += delegate
            {
                triggerParameter.Filter = SelectedFilter;
                if (!IsLoading)
                {
                    TriggerControlFilterChanged(this, EventArgs.Empty);
                }
            };
            // Only the control's background, the label and the row panel's empty space are wired,
            // so clicks that land on an editor do not select the condition.
            foreach (Control control in new Control[] { this, lblParameter, pnlRow })
            {
                control.Click += delegate { TriggerSelected(this, EventArgs.Empty); };
            }

            // Link, delay and filter start hidden, and the owner shows them where needed. The type
            // and link lists are still empty here, so their selection only takes effect once the
            // Supported* setters fill them.
            ShowDelay = false;
            ShowCondition = false;
            LoadParameterInfo();
        }

        public DeviceScopeAttributeMapping ScopeAttributeMapping { get; set; }

        /// <summary>
        /// While true, the changes made to the control are not reported.
        /// </summary>
        public bool IsLoading { get; set; }

        public TriggerType TrigView { get; set; }

        public IDataType DataType { get; set; }

        /// <summary>
        /// Replacing the parameter reloads the label, type, link and levels, but not delay and
        /// filter, which keep their selection until SelectedDelay, SelectedFilter or the Supported*
        /// setters are set.
        /// </summary>
        public TriggerParameterInfo TriggerParameter
        {
            get { return triggerParameter; }
            set
            {
                triggerParameter = value;
                LoadParameterInfo();
            }
        }

        public string ParameterPath
        {
            get { return triggerParameter.Path; }
        }

        public string DeviceName
        {
            get { return triggerParameter.DeviceName; }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                // Selection only changes the background colour; it is the owner that decides which
                // control is selected.
                BackColor = isSelected ? SystemColors.GradientInactiveCaption : SystemColors.Control;
            }
        }

        public bool Enable
        {
            get { return enable; }
            set
            {
                enable = value;
                // Only the editor row is disabled, so the label and background still take clicks
                // and can raise TriggerSelected.
                pnlRow.Enabled = value;
            }
        }

        /// <summary>
        /// The link with the next condition is shown only where another condition follows.
        /// </summary>
        public bool ShowCondition
        {
            get { return cmbLink.Visible; }
            set { cmbLink.Visible = value; }
        }

        public bool ShowConditionPanel
        {
            get { return ShowCondition; }
            set { ShowCondition = value; }
        }

        public bool ShowDelay
        {
            get { return cmbDelay.Visible; }
            set
            {
                // The filter box is tied to the delay box: both are shown or hidden together, and
                // the getter reports the delay box only.
                cmbDelay.Visible = value;
                cmbFilter.Visible = value;
            }
        }

        /// <summary>
        /// Whether a line to the neighbouring conditions is drawn at the left edge.
        /// </summary>
        public bool DrawConditionLine
        {
            get { return drawConditionLine; }
            set
            {
                drawConditionLine = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The condition line leaves this control downwards.
        /// </summary>
        public bool Source { get; set; }

        /// <summary>
        /// The condition line reaches this control from above.
        /// </summary>
        public bool Destination { get; set; }

        /// <summary>
        /// Write-only: replaces the items and reselects the parameter's current type, so the
        /// parameter must be set before this is assigned.
        /// </summary>
        public List<EnumDataObject> SupportedTriggerTypes
        {
            set { Fill(cmbType, value, triggerParameter.Type); }
        }

        public List<EnumDataObject> SupportedTriggerLinks
        {
            set { Fill(cmbLink, value, triggerParameter.ConditionLinkWithNext); }
        }

        public List<RateDuration> SupportedTriggerDelay
        {
            set { FillRates(cmbDelay, value, triggerParameter.Delay); }
        }

        public List<RateDuration> SupportedTriggerFilter
        {
            set { FillRates(cmbFilter, value, triggerParameter.Filter); }
        }

        /// <summary>
        /// Setting only moves the selection, which does not raise SelectionChangeCommitted, so the
        /// parameter's Delay and the change event are left untouched by the setter.
        /// </summary>
        public double SelectedDelay
        {
            get
            {
                RateDuration rate = cmbDelay.SelectedItem as RateDuration;
                return rate != null ? rate.Value : triggerParameter.Delay;
            }
            set { SelectRate(cmbDelay, value); }
        }

        public double SelectedTriggerDelay
        {
            get { return SelectedDelay; }
        }

        public double SelectedFilter
        {
            get
            {
                RateDuration rate = cmbFilter.SelectedItem as RateDuration;
                return rate != null ? rate.Value : triggerParameter.Filter;
            }
            set { SelectRate(cmbFilter, value); }
        }

        /// <summary>
        /// Shows the trigger parameter: its label, condition type and levels.
        /// </summary>
        public void LoadParameterInfo()
        {
            // With no parameter the editors keep whatever they showed before.
            if (triggerParameter == null)
            {
                return;
            }
            // Shows the device name, then " : ", then the parameter's long label.
            lblParameter.Text = triggerParameter.DeviceName + " : " + triggerParameter.LongLabel;
            // A null type or link leaves the combo's previous selection in place rather than
            // clearing it, while the levels are always overwritten.
            if (triggerParameter.Type != null)
            {
                cmbType.SelectedItem = triggerParameter.Type;
            }
            if (triggerParameter.ConditionLinkWithNext != null)
            {
                cmbLink.SelectedItem = triggerParameter.ConditionLinkWithNext;
            }
            txtHighLevel.Text = triggerParameter.HighLevel;
            txtLowLevel.Text = triggerParameter.LowLevel;
            UpdateLevelsVisibility();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!drawConditionLine)
            {
                return;
            }
            // For a 56-pixel control the line runs 0 to 56 when both Source and Destination are
            // set, 0 to 28 for Destination only, and 28 to 56 for Source only. With neither it has
            // zero length, and it is always drawn at x = 1.
            int top = Destination ? 0 : Height / 2;
            int bottom = Source ? Height : Height / 2;
            e.Graphics.DrawLine(SystemPens.ControlDarkDark, 1, top, 1, bottom);
        }

        /// <summary>
        /// The low level is used by the window conditions only.
        /// </summary>
        private void UpdateLevelsVisibility()
        {
            string type = triggerParameter.Type != null ? triggerParameter.Type.Id : string.Empty;
            // The type Id is compared exactly, so a null type or any other type hides the low
            // level box. A hidden LowLevel value still stays in the parameter, and the high level
            // box is never hidden.
            txtLowLevel.Visible = type == "WindowsIn" || type == "WindowsOut";
        }

        /// <summary>
        /// Every type, link and level change reaches the owner through this one check of IsLoading.
        /// </summary>
        private void RaiseDataChanged()
        {
            if (!IsLoading)
            {
                TriggerDataChanged(this, new TriggerInfoUpdatedEventArgs(triggerParameter));
            }
        }

        private static System.Windows.Forms.ComboBox NewCombo(int width)
        {
            // DropDownList lets the user pick only listed items, so SelectedItem is one of the
            // filled objects or null.
            return new System.Windows.Forms.ComboBox { Width = width, DropDownStyle = ComboBoxStyle.DropDownList };
        }

        /// <summary>
        /// Clearing the items also drops the selection. If selected is null or not found by the
        /// list's equality lookup, the combo ends with no selection.
        /// </summary>
        private static void Fill(System.Windows.Forms.ComboBox combo, List<EnumDataObject> items, EnumDataObject selected)
        {
            combo.DisplayMember = "Label";
            combo.Items.Clear();
            if (items != null)
            {
                combo.Items.AddRange(items.ToArray());
            }
            if (selected != null)
            {
                combo.SelectedItem = selected;
            }
        }

        private static void FillRates(System.Windows.Forms.ComboBox combo, List<RateDuration> items, double selected)
        {
            combo.DisplayMember = "Label";
            combo.Items.Clear();
            if (items != null)
            {
                combo.Items.AddRange(items.ToArray());
            }
            SelectRate(combo, selected);
        }

        /// <summary>
        /// Matches by exact double equality and the first match wins; if nothing matches, the
        /// current selection is kept, which is none right after FillRates has cleared the list.
        /// </summary>
        private static void SelectRate(System.Windows.Forms.ComboBox combo, double value)
        {
            foreach (object item in combo.Items)
            {
                RateDuration rate = item as RateDuration;
                if (rate != null && rate.Value == value)
                {
                    combo.SelectedItem = rate;
                    return;
                }
            }
        }
    }
}
