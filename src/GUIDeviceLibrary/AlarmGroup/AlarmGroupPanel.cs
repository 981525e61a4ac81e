/*
 * Colors alarm grid rows and warning column headers red and bold while their boolean trigger
 * attributes are true, and black and regular otherwise. When a parameters-manager model arrives
 * through UpdatePropertyValue, SubscribeTriggers collects the ConditionTrigger boolean attribute
 * of each parameter in the grid's root group, keyed by a row id, plus the attributes of the
 * WarningStatus parameter, keyed by name, and listens to their changes. Any change refreshes the
 * grid so that QueryCellStyleInfo runs again; that handler looks the cell's row id or column
 * setting id up in the two dictionaries and applies UpdateStyle. Unload detaches every handler and
 * drops the model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using ExtGUILibrary.Controls.Syncfusion;
using ExtGUILibrary.Panels;
using GUILibrary.Controls.Syncfusion;
using GUILibraryInterfaces;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace GUIDeviceLibrary.AlarmGroup
{
    /// <summary>
    /// Grid panel displaying the device alarms and highlighting the triggered ones.
    /// </summary>
    public class AlarmGroupPanel : GridPanel
    {
        #region Constants

        /// <summary>
        /// Property name that SetPropertyValue maps onto Enabled; its value must be a bool.
        /// </summary>
        private const string _EDITING_MODE = "EDITING_MODE";
        /// <summary>
        /// Name of the per-parameter attribute whose boolean value marks an alarm row as triggered.
        /// </summary>
        private const string CONDITION_TRIGGER_ATB_NAME = "ConditionTrigger";
        /// <summary>
        /// Parameter that is hidden as a grid row but whose attributes drive the styling of the
        /// warning column headers.
        /// </summary>
        private const string WARNING_STATUS_PARAMETER = "WarningStatus";

        #endregion

        #region Members

        private IContainer components;
        /// <summary>
        /// True once triggers are subscribed, so a later model change unsubscribes the old ones
        /// before subscribing again.
        /// </summary>
        private bool initializationDone;
        private IModel devicePM;
        private string alarmGridPath;
        /// <summary>
        /// Row-trigger attributes keyed by the row id built in SubscribeTriggers, matched against
        /// CellDescriptor.RowId.
        /// </summary>
        private Dictionary<string, IExtendedAttribute> triggerAttributes = new Dictionary<string, IExtendedAttribute>();
        /// <summary>
        /// WarningStatus attributes keyed by attribute name, matched against the ColumnSettings Id
        /// of a header cell.
        /// </summary>
        private Dictionary<string, IExtendedAttribute> warningStatusAttributes = new Dictionary<string, IExtendedAttribute>();

        #endregion

        #region Construction / Destruction

        /// <summary>
        /// Class constructor.
        /// </summary>
        public AlarmGroupPanel()
        {
            this.InitializeComponent();
            // The style handler is attached for the panel's whole life and only removed in Unload.
            this.Grid.QueryCellStyleInfo += this.Grid_QueryCellStyleInfo;
        }

        /// <summary>
        /// Disposes resources.
        /// </summary>
        /// <param name="disposing">Indicator used to know if some managed resources have to dispose.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes component.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.psGrid1)).BeginInit();
            this.SuspendLayout();
            //
            // psGrid1
            //
            this.psGrid1.PSText.AttributeName = "";
            this.psGrid1.PSText.AttributeType = "";
            this.psGrid1.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            base.psGrid1.Size = new System.Drawing.Size(1329, 593);
            //
            // AlarmGroupPanel
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "AlarmGroupPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.Size = new System.Drawing.Size(1329, 593);
            ((System.ComponentModel.ISupportInitialize)(this.psGrid1)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Releases resources.
        /// </summary>
        public override void Unload()
        {
            // Unsubscribe events.
            this.Grid.QueryCellStyleInfo -= this.Grid_QueryCellStyleInfo;
            // Detaches handlers while both dictionaries still hold the attributes; after they are
            // set to null the attributes cannot be reached.
            this.UnsubscribeTriggers();

            this.initializationDone = false;
            this.triggerAttributes.Clear();
            this.warningStatusAttributes.Clear();
            this.triggerAttributes = null;
            this.warningStatusAttributes = null;
            this.devicePM = null;

            base.Unload();
        }

        #endregion

        #region Protected members

        /// <summary>
        /// Sets the properties of the object.
        /// </summary>
        /// <param name="propertyName">property name</param>
        /// <param name="propertyValue">property value</param>
        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            // Base handling runs first, so the panel only adds the Enabled mapping on top of it.
            base.SetPropertyValue(propertyName, propertyValue);

            switch (propertyName)
            {
                case _EDITING_MODE:
                    // A non-bool value throws InvalidCastException here.
                    this.Enabled = (bool)propertyValue;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Update the properties of the object.
        /// </summary>
        /// <param name="propertyName">property name</param>
        /// <param name="propertyValue">property value</param>
        /// <returns></returns>
        public override bool UpdatePropertyValue(string propertyName, object propertyValue)
        {
            if (
                propertyName == "DATA_SOURCE_PMPORT_MODELID")
            {
                KeyValuePair<ParametersManager.Architecture.IParametersManagerPort,
                        string> pmPortModelId =
                            (KeyValuePair<ParametersManager.Architecture.IParametersManagerPort,
                                      string>)propertyValue;
                // Both a port and a model id are needed; otherwise the current model and
                // subscriptions stay as they are.
                if (!(pmPortModelId.Key == null) &&
                        !String.IsNullOrEmpty(pmPortModelId.Value))
                {
                    this.devicePM = pmPortModelId.Key.GetModel(pmPortModelId.Value);
                    if (this.initializationDone)
                    {
                        // Unsubscribing also clears both dictionaries, so the Add calls in
                        // SubscribeTriggers do not meet keys left from the previous model.
                        this.UnsubscribeTriggers();
                    }
                    this.SubscribeTriggers(this.devicePM);
                    this.initializationDone = true;
                }
            }

            // The base update runs after subscription, so the trigger dictionaries are already
            // filled when the grid asks for cell styles.
            bool result = base.UpdatePropertyValue(propertyName, propertyValue);

            // Applied after the base update so that the row hiding and sort option act on the grid
            // as the new dataset leaves it.
            if (propertyName == "DATA_SOURCE_DATASET")
            {
                // Do not display Warning Status
                base.Grid.HideRow(WARNING_STATUS_PARAMETER);

                // Button to sort columns do not have to be displayed
                this.Grid.TableOptions.AllowSortColumns = false;
            }

            return result;
        }

        /// <summary>
        /// Subscribes trigger events.
        /// </summary>
        /// <param name="devicePM">device parameters manage model</param>
        protected virtual void SubscribeTriggers(IModel devicePM)
        {
            // The group read is the grid's root data source, so trigger keys line up with the rows
            // the grid shows.
            IGroup group = devicePM.GetGroup(base.Grid.GridSetting.OptimizedRootDataSourceId);
            this.alarmGridPath = group.Path;
            foreach (KeyValuePair<string, IParameter> parameter in group.GetParametersByLocalId())
            {
                BooleanAttribute attribute = parameter.Value.GetAttribute(CONDITION_TRIGGER_ATB_NAME) as BooleanAttribute;
                if (attribute != null)
                {
                    // Builds the row id as path, "|PRM#", parameter key; for path "G" and key "A1"
                    // the key is "G|PRM#A1", which must equal the grid's RowId for styling to
                    // apply.
                    StringBuilder sb = new StringBuilder();
                    sb.Append(group.Path);
                    sb.Append("|");
                    sb.Append("PRM");
                    sb.Append("#");
                    sb.Append(parameter.Key);

                    attribute.ValueChanged += this.OnTrigger_ValueChanged;

                    // Dictionary.Add throws if two parameters give the same key.
                    this.triggerAttributes.Add(sb.ToString(), attribute);
                }
            }

            {
                // The WarningStatus parameter is read from the same group whose row is hidden
                // after the dataset loads.
                IParameter parameter = group.GetParameter(WARNING_STATUS_PARAMETER);
                {
                    Dictionary<string, IExtendedAttribute> attributes = parameter.GetAttributes();
                    if (attributes != null)
                    {
                        foreach (KeyValuePair<string, IExtendedAttribute> attribute in attributes)
                        {
                            this.warningStatusAttributes.Add(attribute.Key, attribute.Value);
                            // Warning attributes share the trigger handler, so any of them
                            // refreshes the whole grid.
                            attribute.Value.ValueChanged += this.OnTrigger_ValueChanged;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribes trigger events.
        /// </summary>
        protected virtual void UnsubscribeTriggers()
        {
            foreach (KeyValuePair<string, IExtendedAttribute> attribute in this.triggerAttributes)
            {
                attribute.Value.ValueChanged -= this.OnTrigger_ValueChanged;
            }
            // Clearing here keeps the dictionaries empty between two subscriptions.
            this.triggerAttributes.Clear();

            foreach (KeyValuePair<string, IExtendedAttribute> attribute in this.warningStatusAttributes)
            {
                attribute.Value.ValueChanged -= this.OnTrigger_ValueChanged;
            }
            this.warningStatusAttributes.Clear();
        }

        /// <summary>
        /// Handles QueryCellStyleInfo event.
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">event arguments</param>
        protected virtual void Grid_QueryCellStyleInfo(object sender, GridTableCellStyleInfoEventArgs e)
        {
            try
            {
                ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CellDescriptor cellDescriptor = this.Grid.GetCell(e.TableCellIdentity);
                // Data cells are styled by their row's trigger; cells whose row has no trigger
                // keep the grid's default style.
                if (cellDescriptor != null && this.triggerAttributes.ContainsKey(cellDescriptor.RowId))
                {
                    this.UpdateStyle(this.triggerAttributes[cellDescriptor.RowId].AsBoolean(), e.Style);
                }
                else if (cellDescriptor == null && this.IsWarningStatusColumnHeader(e.TableCellIdentity))
                {
                    // When an alarm is created, the alarm and warning columns change.
                    // 'GridSetting.ColumnSettings' may already hold the new columns whereas
                    // the other columns are not yet updated.
                    // The code must not fail when this happens.
                    if (e.TableCellIdentity.ColIndex - 1 >= 0 &&
                        e.TableCellIdentity.ColIndex - 1 < this.Grid.GridSetting.ColumnSettings.Count)
                    {
                        // Header column indices start one past the ColumnSettings index, so column
                        // 7 reads ColumnSettings[6].
                        string id = this.Grid.GridSetting.ColumnSettings[e.TableCellIdentity.ColIndex - 1].Id;
                        if (this.warningStatusAttributes.ContainsKey(id))
                        {
                            this.UpdateStyle(this.warningStatusAttributes[id].AsBoolean(), e.Style);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Nothing to do in case of exception
            }
        }

        /// <summary>
        /// Gets a boolean indicating if current cell is a header row.
        /// </summary>
        /// <param name="cell">grid cell</param>
        /// <returns></returns>
        protected virtual bool IsWarningStatusColumnHeader(GridTableCellStyleInfoIdentity cell)
        {
            bool result = false;
            // Only row 1 counts, and only the last columns, one per warning attribute: with 10
            // column settings and 3 attributes, columns 7 to 10 match.
            if (cell.RowIndex == 1 &&
                cell.ColIndex >= this.Grid.GridSetting.ColumnSettings.Count - this.warningStatusAttributes.Count &&
                cell.ColIndex <= this.Grid.GridSetting.ColumnSettings.Count)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Update style depending on state.
        /// </summary>
        /// <param name="state">trigger state</param>
        /// <param name="style">style information</param>
        protected virtual void UpdateStyle(bool state, GridTableCellStyleInfo style)
        {
            // Both branches set color and font, so a style that was red before goes back to black
            // once its trigger clears.
            if (state)
            {
                style.TextColor = Color.Red;
                style.Font.FontStyle = FontStyle.Bold;
            }
            else
            {
                style.TextColor = Color.Black;
                style.Font.FontStyle = FontStyle.Regular;
            }
        }

        /// <summary>
        /// Handles trigger's value changed event event.
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="attribute">attribute</param>
        protected virtual void OnTrigger_ValueChanged(object sender, IAttribute attribute)
        {
            // Refresh lines containing triggers
            this.Grid.Visible = false;
            // Refresh repaints the grid, raising QueryCellStyleInfo again so each cell picks up
            // the new trigger values.
            this.Grid.Refresh();
            this.Grid.Visible = true;
        }

        #endregion
    }
}
