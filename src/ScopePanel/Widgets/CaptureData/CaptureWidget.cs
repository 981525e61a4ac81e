/*
 * Lists capture parameters as CaptureRowControl rows stacked top-down in the workspace. The
 * parameter list itself belongs to the CaptureDataController presenter: add, edit and delete ask
 * the presenter first and change a row only when it accepts. LoadData rebuilds the rows from the
 * active scope's capture settings and keeps the capture data, whose ScopeMaxParameters caps how
 * many rows Add may create. Every handler ends by recomputing which buttons are enabled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using ScopeGUI;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.IView;
using ScopePanel.Properties;

namespace ScopePanel.Widgets.CaptureData
{
    /// <summary>
    /// The parameters captured with the trace: one row per parameter with its captured value.
    /// </summary>
    public sealed class CaptureWidget : WidgetBase, ICaptureView
    {
        private CaptureDataController presenter;
        private ScopeGUI.ScopeData.CaptureData captureData;

        public CaptureWidget(IKernel kernel)
            : base(kernel)
        {
            TitleText = Resources.Title_Capture_Data;
            WidgetIcon = Resources.capturedata1;
            flpWorkspace.FlowDirection = FlowDirection.TopDown;
            flpWorkspace.WrapContents = false;
        }

        public CaptureDataController Presenter
        {
            get { return presenter; }
            set
            {
                presenter = value;
                // Registers this widget as the presenter's view. The presenter must be set before
                // AddItem, EditItem or DeleteItem run, because they call it directly.
                presenter.View = this;
            }
        }

        public void LoadData(ScopeGUI.ScopeData.CaptureData captureData, IScopeConfiguration iScopeConfiguration)
        {
            if (InvokeRequired)
            {
                // A call from a worker thread is posted to the UI thread and this call returns at
                // once, so the rows are built later and not before LoadData returns.
                BeginInvoke(new MethodInvoker(() => LoadData(captureData, iScopeConfiguration)));
                return;
            }

            // Stored before the rows are built so that the final UpdateButtonStatus sees the new
            // capture support and maximum.
            this.captureData = captureData;
            flpWorkspace.Controls.Clear();
            ScopeGUI.Architecture.ScopeModel.CaptureData capture = iScopeConfiguration.ActiveScope.Capture;
            for (int i = 0; i < capture.ParametersList.Count; i++)
            {
                CaptureRowControl row = AddRow((CaptureDataParameterInfo)capture.ParametersList[i]);
                // Values are matched to parameters by position. With 3 parameters and 2 values,
                // for example, the third row gets no captured value.
                if (i < capture.ParametersValues.Count)
                {
                    row.CaptureValue = capture.ParametersValues[i];
                }
            }
            UpdateButtonStatus();
        }

        public override void AddItem()
        {
            // The dialog receives the full list, the current selection and the maximum count. A
            // chosen parameter gets a row only if the presenter adds it. This relies on LoadData
            // having set captureData.
            foreach (CaptureDataParameterInfo parameter in SelectParameters(presenter.GetParameterList(), presenter.GetSelectedParameters(), WidgetType.CaptureData, captureData.ScopeMaxParameters))
            {
                if (presenter.AddParameter(parameter))
                {
                    AddRow(parameter);
                }
            }
            UpdateButtonStatus();
        }

        public override void EditItem()
        {
            CaptureRowControl row = SelectedRow();
            if (row == null)
            {
                return;
            }
            // Exactly one parameter may be picked. The selected row keeps its place and only its
            // parameter is swapped, after the presenter accepts the change.
            List<ParameterInfo> selected = SelectParameters(presenter.GetParameterList(), null, WidgetType.CaptureData, 1);
            if (selected.Count > 0 && presenter.ModifyParameter(row.CaptureParameterInfo, (CaptureDataParameterInfo)selected[0]))
            {
                row.CaptureParameterInfo = (CaptureDataParameterInfo)selected[0];
            }
        }

        public override void DeleteItem()
        {
            CaptureRowControl row = SelectedRow();
            if (row != null && presenter.RemoveParameter(row.CaptureParameterInfo))
            {
                flpWorkspace.Controls.Remove(row);
                row.Dispose();
            }
            UpdateButtonStatus();
        }

        private CaptureRowControl AddRow(CaptureDataParameterInfo parameter)
        {
            CaptureRowControl row = new CaptureRowControl(parameter);
            row.CaptureParameterInfo = parameter;
            row.Width = flpWorkspace.ClientSize.Width - 6;
            // Selecting a row clears the flag on every other row, so at most one row is selected
            // and SelectedRow returns it.
            row.ParameterSelectionChanged += delegate
            {
                // Every control in the workspace is cast to CaptureRowControl, so the panel must
                // hold only such rows.
                foreach (CaptureRowControl other in flpWorkspace.Controls)
                {
                    other.IsSelected = other == row;
                }
                UpdateButtonStatus();
            };
            flpWorkspace.Controls.Add(row);
            return row;
        }

        private CaptureRowControl SelectedRow()
        {
            foreach (CaptureRowControl row in flpWorkspace.Controls)
            {
                if (row.IsSelected)
                {
                    return row;
                }
            }
            return null;
        }

        private void UpdateButtonStatus()
        {
            // Add requires loaded data that supports capture and fewer rows than the maximum. With
            // a maximum of 4 and 4 rows, for example, Add is disabled.
            btnAdd.Enabled = captureData != null && captureData.CaptureDataSupported && flpWorkspace.Controls.Count < captureData.ScopeMaxParameters;
            btnEdit.Enabled = SelectedRow() != null;
            btnDelete.Enabled = SelectedRow() != null;
        }
    }
}
