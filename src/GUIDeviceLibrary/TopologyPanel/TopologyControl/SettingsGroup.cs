/*
 * Builds a titled group box holding a two-column table, 30% labels and 70% editors, from a list of
 * ParameterItems and nested SettingsGroups. Display fills the table with one fixed-height row per
 * item and one full-width row per subgroup, after laying out that subgroup first, and hooks
 * combo-box selection changes to TopologySettingsModified. SetTopolgyMode passes the editing mode
 * to the subgroups' items, and UpdatesSettingsGroupSelection enables or disables items and passes
 * the outcome down to subgroups. Lists and options are exposed for designer serialization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GUILibrary.Controls.WindowsForms;

namespace GUIDeviceLibrary.TopologyPanel.TopologyControl
{
    [TypeConverter(typeof(SettingsGroupPropertyConverter))]
    public class SettingsGroup
    {
        /// <summary>
        /// Items in display order; each becomes one table row.
        /// </summary>
        protected List<ParameterItem> parameterItemsList;
        protected List<SettingsGroup> subSettingsGroupsCollection;
        private GroupBoxSettings groupBoxSettings;
        private PSGroupBox groupBoxControl;
        PSTableLayout tableLayout;

        private EventHandler parameterItemAdded;
        public event EventHandler ParameterItemAdded
        {
            add { parameterItemAdded += value; }
            remove { parameterItemAdded -= value; }
        }

        private EventHandler parameterItemRemoved;
        public event EventHandler ParameterItemRemoved
        {
            add { parameterItemRemoved += value; }
            remove { parameterItemRemoved -= value; }
        }

        private ComponentResourceManager resources = new ComponentResourceManager(typeof(ParameterItem));

        /// <summary>
        /// Raised with no arguments whenever a combo-box selection in this group changes.
        /// </summary>
        public delegate void TopologySettingsModifiedEvent();
        public TopologySettingsModifiedEvent TopologySettingsModified;

        /// <summary>
        /// Options for the group box; Display reads GroupLabel as the title and LabelBackColor for
        /// the labels.
        /// </summary>
        public class GroupBoxSettings
        {
            private string groupLabel = "SettingsGroupName";
            public string GroupLabel
            {
                get { return groupLabel; }
                set { groupLabel = value; }
            }

            private int groupBoxWidthColumns;
            public int GroupBoxWidthColumns
            {
                get { return groupBoxWidthColumns; }
                set { groupBoxWidthColumns = value; }
            }

            private Color labelBackColor = Color.SkyBlue;
            public Color LabelBackColor
            {
                get { return labelBackColor; }
                set { labelBackColor = value; }
            }

            private PSTableLayout tableLayout;
            public PSTableLayout TableLayout
            {
                get { return tableLayout; }
                set { tableLayout = value; }
            }
        }


        public SettingsGroup()
        {
            groupBoxControl = new PSGroupBox();
            groupBoxControl.Name = "groupBoxControl";
            groupBoxSettings = new GroupBoxSettings();
            parameterItemsList = new List<ParameterItem>();
            subSettingsGroupsCollection = new List<SettingsGroup>();
            tableLayout = new PSTableLayout();
            // AddRows lets the table gain rows as Display places cells beyond its current row
            // count.
            tableLayout.GrowStyle = TableLayoutPanelGrowStyle.AddRows;
            tableLayout.Dock = DockStyle.Fill;
            tableLayout.AutoSize = true;
            groupBoxControl.Controls.Add(tableLayout);

            // Declare two columns.
            tableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
            tableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 70F));

            // Shows the default label "SettingsGroupName" until GroupBoxOptions is replaced.
            groupBoxControl.Text = GroupBoxOptions.GroupLabel;
            groupBoxControl.Dock = DockStyle.Fill;
            groupBoxControl.AutoSize = true;
            
            
        }

        /// <summary>
        /// Each call appends row styles and hooks selection handlers again, so calling it twice
        /// duplicates both.
        /// </summary>
        public void Display()
        {
            int row = 0;

            int tableLayoutRowHeight = 35;
            Color backColor = this.GroupBoxOptions.LabelBackColor;

            foreach (ParameterItem parameter in ParameterItemsList)
            {
                tableLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, tableLayoutRowHeight));
                parameter.LabelControl.Dock = DockStyle.None;
                // Example: a label 15 pixels high gets y = (35 − 15) / 2 − 20 = −10.
                parameter.LabelControl.Location = new Point(0, (tableLayoutRowHeight - parameter.LabelControl.Height) / 2 - 20);
                parameter.LabelControl.BackColor = backColor;
                parameter.EditControl.Dock = DockStyle.Top;
                
                // Only combo-box editors are hooked; other kinds never raise
                // TopologySettingsModified.
                RegisterTopologySettingsModifiedEvent(parameter.EditControl);
               
                tableLayout.Controls.Add(parameter.LabelControl, 0, row);
                // Postfix increment keeps label and editor on the same row before moving on; with
                // three items the first subgroup lands on row 3.
                tableLayout.Controls.Add(parameter.EditControl, 1, row++);
                tableLayout.SetColumnSpan(parameter.LabelControl, 1);
                tableLayout.SetColumnSpan(parameter.EditControl, 1);
            }


            foreach (SettingsGroup settingsGroup in SubSettingsGroupsCollection)
            {
                // The subgroup is laid out first so its group box height is known when sizing its
                // row, at that height plus 10 pixels.
                settingsGroup.Display();
                PSGroupBox groupBox = settingsGroup.GroupBoxControl;
                tableLayout.Controls.Add(groupBox, 0, row);
                tableLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, settingsGroup.GroupBoxControl.Height + 10));
                // Subgroups span both columns instead of sitting in the label or editor column.
                tableLayout.SetColumnSpan(groupBox, 2);
                row++;
            }

            tableLayout.AutoSize = true;

        }

        private void RegisterTopologySettingsModifiedEvent(Control editControl)
        {
            if (editControl is PSComboBoxAdv)
            {
                PSComboBoxAdv comboBox = editControl as PSComboBoxAdv;
                comboBox.SelectedIndexChanged += OnTopologySettingsModified;
            }
        }


        private void OnTopologySettingsModified(object sender, EventArgs e)
        {
            // Null check lets the event fire with no subscribers.
            if (TopologySettingsModified != null)
                TopologySettingsModified();
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public List<ParameterItem> ParameterItemsList
        {
            get { return parameterItemsList; }
            set
            {
                parameterItemsList = value;
            }
        }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GroupBoxSettings GroupBoxOptions
        {
            get { return groupBoxSettings; }
            set
            {
                groupBoxSettings = value;
                // The title is copied only here; changing GroupLabel on the existing options
                // object afterwards does not update it.
                groupBoxControl.Text = groupBoxSettings.GroupLabel;

            }
        }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public List<SettingsGroup> SubSettingsGroupsCollection
        {
            get { return subSettingsGroupsCollection; }
            set
            {
                subSettingsGroupsCollection = value;
            }
        }

        public virtual ParameterItem this[int index]
        {
            // Bad indexes throw ArgumentOutOfRangeException from the underlying List.
            get { return parameterItemsList[index]; }
            set { parameterItemsList[index] = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PSGroupBox GroupBoxControl
        {
            get { return groupBoxControl; }
        }

        public void SetTopolgyMode(TopologyEditionMode currentTopologyMode)
        {
            // Reaches only the direct subgroups' items, neither this group's own items nor deeper
            // levels.
            foreach (SettingsGroup subSettingsGroup in this.subSettingsGroupsCollection)
            {
                foreach (ParameterItem parameter in subSettingsGroup.parameterItemsList)
                {
                    parameter.SetTopolgyMode(currentTopologyMode);
                }
            }
        }

        /// <summary>
        /// With stateSelection false, every item is disabled and false goes down to subgroups. With
        /// true, items are checked in order and enabled; the first without a selection stops the
        /// loop, leaving it and later items unchanged. Example: items A (index 2), B (index 0), C:
        /// A enabled, B and C untouched, subgroups disabled, false returned.
        /// </summary>
        public bool UpdatesSettingsGroupSelection(SettingsGroup settingsGroup, bool stateSelection)
        {
            bool selectionValid = true;
            foreach (ParameterItem parameter in this.parameterItemsList)
            {
                if (stateSelection == true)
                {
                    selectionValid = parameter.IsValueSelected();
                    if (selectionValid == false)
                        break;
                }
                parameter.UpdateSelectionState(stateSelection);
            }

            if (selectionValid && (stateSelection != false))// enable only if selection is not canceled
                stateSelection = true;
            else
                stateSelection = false;

            
            foreach (SettingsGroup subSettingsGroup in this.subSettingsGroupsCollection)
            {
                    // Subgroup results are not combined into this group's result.
                    subSettingsGroup.UpdatesSettingsGroupSelection(subSettingsGroup, stateSelection);
            }

            // True only when enabling was requested and every item had a selection.
            return stateSelection;
        }
    }
}
