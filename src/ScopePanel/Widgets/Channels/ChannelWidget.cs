/*
 * Shows each active-scope channel that has a parameter as a check-box row, with three drop-down
 * lists below for sampling points, rate and duration. Every user action goes to the
 * ChannelController presenter: enabling, colour, trace selection, sampling, and add, edit or
 * delete. Rows change only when the presenter accepts. LoadData rebuilds the rows and lists from
 * the configuration. A row counts as selected only by its highlight back colour. Colours for added
 * channels come from a TraceColorManager kept by this widget.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using ScopeGUI;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.IView;
using ScopePanel.CommonControls;
using ScopePanel.Properties;

namespace ScopePanel.Widgets.Channels
{
    /// <summary>
    /// The channels of the scope: one row per parameter on a channel, with its colour and
    /// whether its trace is shown, and the sampling (number of points, rate, duration) below.
    /// </summary>
    public sealed class ChannelWidget : WidgetBase, IChannelView
    {
        private readonly System.Windows.Forms.ComboBox cmbNbOfPoints;
        private readonly System.Windows.Forms.ComboBox cmbRate;
        private readonly System.Windows.Forms.ComboBox cmbDuration;
        private ChannelController presenter;
        private ScopeGUI.ScopeData.ChannelData channelData;
        /// <summary>
        /// True while LoadData rebuilds the rows, so a row's CheckedChanged does not call
        /// SetChannelEnable back into the presenter.
        /// </summary>
        private bool loading;
        /// <summary>
        /// Colours are marked as used when AddItem assigns them and freed by a row's ForeColor in
        /// DeleteItem.
        /// </summary>
        private readonly TraceColorManager colors = new TraceColorManager();

        public ChannelWidget(IKernel kernel)
            : base(kernel)
        {
            TitleText = Resources.Title_Channels;
            WidgetIcon = Resources.channel;
            flpWorkspace.FlowDirection = FlowDirection.TopDown;
            flpWorkspace.WrapContents = false;

            cmbNbOfPoints = AddSampling("Points");
            cmbRate = AddSampling("Rate");
            cmbDuration = AddSampling("Duration");
            // SelectionChangeCommitted is raised only by a user's pick, so setting SelectedItem in
            // FillSampling does not call the presenter back. No selection sends 0.
            cmbNbOfPoints.SelectionChangeCommitted += delegate { presenter.SetSamplingNbOfPoints(SelectedValue(cmbNbOfPoints)); };
            cmbRate.SelectionChangeCommitted += delegate { presenter.SetSamplingRate(SelectedValue(cmbRate)); };
            cmbDuration.SelectionChangeCommitted += delegate { presenter.SetSamplingDuration(SelectedValue(cmbDuration)); };
        }

        public ChannelController Presenter
        {
            get { return presenter; }
            set
            {
                presenter = value;
                // Registers this widget as the presenter's view. The presenter must be set before
                // any row or list handler fires, because they call it directly.
                presenter.View = this;
            }
        }

        public void LoadData(ScopeGUI.ScopeData.ChannelData channelData, IScopeConfiguration iScopeConfiguration)
        {
            if (InvokeRequired)
            {
                // A call from a worker thread is posted to the UI thread and this call returns at
                // once, so the rows are built later and not before LoadData returns.
                BeginInvoke(new MethodInvoker(() => LoadData(channelData, iScopeConfiguration)));
                return;
            }

            loading = true;
            this.channelData = channelData;
            flpWorkspace.Controls.Clear();
            foreach (ChannelInfo channel in iScopeConfiguration.ActiveScope.Channels)
            {
                // A channel without a parameter gets no row, so there can be fewer rows than
                // channels.
                if (channel.ChannelParamInfo != null)
                {
                    flpWorkspace.Controls.Add(NewRow(channel.ChannelParamInfo));
                }
            }

            SamplingData sampling = iScopeConfiguration.ActiveScope.Sampling;
            // Each list is filled from the values the channel data supports and preselects the
            // configuration's current value.
            FillSampling(cmbNbOfPoints, channelData.SupportedNbOfPoints, sampling.NbOfPoints);
            FillSampling(cmbRate, channelData.SupportedRates, sampling.Rate);
            FillSampling(cmbDuration, channelData.SupportedDurations, sampling.Duration);
            loading = false;
            UpdateButtonStatus();
        }

        public void SelectTrace(string parameterPath, string deviceName, string traceId)
        {
            // Highlights the one row whose path and device name both match and clears the
            // highlight on all others. If nothing matches, no row stays selected.
            foreach (CheckBox row in flpWorkspace.Controls)
            {
                ChannelParameterInfo parameter = (ChannelParameterInfo)row.Tag;
                SetSelected(row, parameter.Path == parameterPath && parameter.DeviceName == deviceName);
            }
            UpdateButtonStatus();
        }

        public void UnSelectChannels()
        {
            foreach (CheckBox row in flpWorkspace.Controls)
            {
                SetSelected(row, false);
            }
            UpdateButtonStatus();
        }

        public override void AddItem()
        {
            foreach (ChannelParameterInfo parameter in SelectParameters(presenter.GetParameterList(), presenter.GetSelectedParameters(), WidgetType.Channel, channelData.ScopeMaxParameters))
            {
                // Each new channel's trace gets a colour of its own.
                parameter.ChannelColor = colors.GetUnUsedColor();
                // Marking the colour before the next GetUnUsedColor call gives two parameters
                // added in one pick two different colours.
                colors.SetColorAsUsed(parameter.ChannelColor);
                if (presenter.AddParameter(parameter))
                {
                    flpWorkspace.Controls.Add(NewRow(parameter));
                }
            }
            UpdateButtonStatus();
        }

        public override void EditItem()
        {
            CheckBox row = SelectedRow();
            if (row == null)
            {
                return;
            }
            List<ParameterInfo> selected = SelectParameters(presenter.GetParameterList(), null, WidgetType.Channel, 1);
            if (selected.Count > 0 && presenter.ModifyParameter((ChannelParameterInfo)row.Tag, (ChannelParameterInfo)selected[0]))
            {
                // After an accepted change the rows are not edited in place. The presenter reloads
                // the data instead.
                presenter.ReloadData();
            }
        }

        public override void DeleteItem()
        {
            CheckBox row = SelectedRow();
            if (row != null && presenter.RemoveParameter((ChannelParameterInfo)row.Tag))
            {
                // The row's ForeColor is the colour to free, because a colour change through the
                // dialog also updates ForeColor.
                colors.SetColorAsUnUsed(row.ForeColor);
                flpWorkspace.Controls.Remove(row);
                row.Dispose();
            }
            UpdateButtonStatus();
        }

        /// <summary>
        /// A row: the check box shows or hides the channel's trace, a double click picks its
        /// colour and a click selects it.
        /// </summary>
        private CheckBox NewRow(ChannelParameterInfo parameter)
        {
            CheckBox row = new CheckBox
            {
                Tag = parameter,
                Text = parameter.DeviceName + " : " + parameter.LongLabel,
                Checked = parameter.ChannelEnabled,
                ForeColor = parameter.ChannelColor,
                AutoSize = true
            };
            row.CheckedChanged += delegate
            {
                if (!loading)
                {
                    // The enable state is sent keyed by path and device name. Changes made during
                    // loading are not sent.
                    presenter.SetChannelEnable(parameter.Path, parameter.DeviceName, row.Checked);
                }
            };
            row.MouseDown += delegate
            {
                // The row is highlighted here and the presenter is told that the trace is
                // selected. MouseDown fires before DoubleClick, so a double click also selects the
                // row.
                SelectTrace(parameter.Path, parameter.DeviceName, null);
                presenter.ChangeTraceSelection(parameter.Path, parameter.DeviceName, true);
            };
            row.DoubleClick += delegate
            {
                // The dialog opens on the current colour. Only OK passes the new colour to the
                // presenter and repaints the row's text.
                using (ColorDialog colorDialog = new ColorDialog { Color = parameter.ChannelColor })
                {
                    if (colorDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        presenter.SetChannelColor(parameter, colorDialog.Color);
                        row.ForeColor = colorDialog.Color;
                    }
                }
            };
            return row;
        }

        private CheckBox SelectedRow()
        {
            foreach (CheckBox row in flpWorkspace.Controls)
            {
                // Selection exists only as this highlight colour. If more than one row were
                // highlighted, the first one found wins.
                if (row.BackColor == SystemColors.Highlight)
                {
                    return row;
                }
            }
            return null;
        }

        private static void SetSelected(CheckBox row, bool selected)
        {
            row.BackColor = selected ? SystemColors.Highlight : SystemColors.Control;
        }

        private void UpdateButtonStatus()
        {
            // Add is allowed only with loaded data and fewer rows than the maximum. With a maximum
            // of 8 and 8 rows, for example, Add is disabled.
            btnAdd.Enabled = channelData != null && flpWorkspace.Controls.Count < channelData.ScopeMaxParameters;
            btnEdit.Enabled = SelectedRow() != null;
            btnDelete.Enabled = SelectedRow() != null;
        }

        private System.Windows.Forms.ComboBox AddSampling(string label)
        {
            // The label beside its list, so that the sampling leaves the channels' list its room.
            System.Windows.Forms.ComboBox comboBox = new System.Windows.Forms.ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill, DisplayMember = "Label" };
            Panel row = new Panel { Dock = DockStyle.Top, Height = comboBox.Height };
            // The fill-docked list is added before the left-docked label, so the label is docked
            // first and the list takes the width left beside it.
            row.Controls.Add(comboBox);
            row.Controls.Add(new Label { Text = label, Dock = DockStyle.Left, Width = 70, TextAlign = ContentAlignment.MiddleLeft });
            pnlWidgetSpecificControls.Controls.Add(row);
            // The specific-controls panel grows by each row's height, so the three sampling rows
            // fit without clipping.
            pnlWidgetSpecificControls.Height += row.Height;
            return comboBox;
        }

        /// <summary>
        /// A sampling list that the device does not support stays hidden.
        /// </summary>
        private static void FillSampling(System.Windows.Forms.ComboBox comboBox, List<RateDuration> values, double selected)
        {
            comboBox.Items.Clear();
            // A list is shown only when it has at least one value. With a null list it is cleared
            // and hidden, and the method returns.
            comboBox.Visible = values != null && values.Count > 0;
            if (values == null)
            {
                return;
            }
            comboBox.Items.AddRange(values.ToArray());
            foreach (RateDuration value in values)
            {
                // The match uses exact double equality. If the saved value is 1000 and the values
                // are 500 and 2000, nothing is selected and SelectedValue later gives 0.
                if (value.Value == selected)
                {
                    comboBox.SelectedItem = value;
                }
            }
        }

        private static double SelectedValue(System.Windows.Forms.ComboBox comboBox)
        {
            RateDuration value = comboBox.SelectedItem as RateDuration;
            // 0 stands for no selection, or for an item that is not a RateDuration.
            return value != null ? value.Value : 0;
        }
    }
}
