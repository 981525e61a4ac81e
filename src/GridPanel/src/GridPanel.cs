using System;
using System.Collections.Generic;
using System.Windows.Forms;

using GUILibraryInterfaces;
using GUILibraryInterfaces.Attributes;
using GUILibraryInterfaces.PSTypes;
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.FunctionalPanel;
using GUILibraryInterfaces.WidgetContainer;

using GUILibrary.Controls;
using GUILibrary.Controls.Syncfusion;

using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;

using ParametersManager.Architecture;
using ParametersManager.Types;
using System.Drawing;
using Syncfusion.Windows.Forms;

namespace GridPanel.src
{
    public class GridPanel : FunctionalPanel
    {
        // Constants
        private const string _GRID_CONFIG_PMPORT_MODELID = @"GRID_CONFIG_PMPORT_MODELID";
        private const string _DATA_SOURCE_PMPORT_MODELID = @"DATA_SOURCE_PMPORT_MODELID";
        private const string _DATA_SOURCE_DATASET = @"DATA_SOURCE_DATASET";
        private const string _ENVIRONMENT_PMPORT_MODELID = @"ENVIRONMENT_PMPORT_MODELID";
        private const string _EXPAND_ALL = @"EXPAND_ALL";
        private const string _EXPAND_SUPPORTED = @"EXPAND_SUPPORTED";
        private const string _COLORS = @"COLORS";


        private IParametersManagerPort configPMPort;
        private string configModelId;

        private ExtPSGridGrouping psGrid1;

        // Constructors 
        public GridPanel()
        {
            // Must run before the SetPropertyValue calls below, because they call into psGrid1.
            InitializeComponent();

            // An empty pair has a null port and a null model id, and it is passed straight to the
            // grid.
            SetPropertyValue(_DATA_SOURCE_PMPORT_MODELID, new KeyValuePair<IParametersManagerPort, string>());
            SetPropertyValue(_DATA_SOURCE_DATASET, "");
            // SetPropertyValue has no _EXPAND_ALL case, so this false only seeds the stored value
            // and does not collapse the groups.
            SetPropertyValue(_EXPAND_ALL, false);
            // This snapshot of the grid's ability is stored, but GetPropertyValue asks the grid
            // again on every read, so the stored value is never returned.
            SetPropertyValue(_EXPAND_SUPPORTED, ExpandCollapseSupported()); // Test whether expand-collapse supported properly.
            // The colours start as null but SetPropertyValue has no _COLORS case, so nothing is
            // recoloured at construction; only UpdatePropertyValue applies colours.
            SetPropertyValue(_COLORS, null);
        }

        private void InitializeComponent()
        {
            this.psGrid1 = new ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.ExtPSGridGrouping();
            ((System.ComponentModel.ISupportInitialize)(this.psGrid1)).BeginInit();
            base.SuspendLayout();
            // 
            // psGrid1
            // 
            this.psGrid1.BackColor = System.Drawing.SystemColors.Window;
            this.psGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.psGrid1.Location = new System.Drawing.Point(0, 0);
            this.psGrid1.Name = "psGrid1";
            this.psGrid1.PropertyObjectType = null;
            this.psGrid1.PSText.AttributeName = "";
            this.psGrid1.PSText.AttributeType = "";
            this.psGrid1.Size = new System.Drawing.Size(910, 403);
            this.psGrid1.TabIndex = 0;
            this.psGrid1.Text = "psGrid1";
            this.psGrid1.VersionInfo = "1.0.0.0";
            // 
            // GridPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.psGrid1);
            this.Name = "GridPanel";
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.Size = new System.Drawing.Size(910, 403);
            ((System.ComponentModel.ISupportInitialize)(this.psGrid1)).EndInit();
            base.ResumeLayout(false);
        }


        public override bool UpdatePropertyValue(string propertyName, object propertyValue)
        {
            bool bFlag = base.UpdatePropertyValue(propertyName, propertyValue);

            // Nothing reaches the grid unless base.UpdatePropertyValue accepted the change, so a
            // rejected update leaves the grid on its previous data source, configuration and data
            // set.
            if (bFlag)
                switch (propertyName)
                {
                    case _DATA_SOURCE_PMPORT_MODELID:
                        {
                            // The cast throws InvalidCastException for anything other than a
                            // KeyValuePair of port and model id; this case and SetPropertyValue
                            // share the same rule.
                            KeyValuePair<IParametersManagerPort, string> kvPair = (KeyValuePair<IParametersManagerPort, string>)(propertyValue);
                            psGrid1.SetDataSourcePM(kvPair.Key, kvPair.Value);
                            break;
                        }
                    case _GRID_CONFIG_PMPORT_MODELID:
                        {
                            KeyValuePair<IParametersManagerPort, string> kvPair = (KeyValuePair<IParametersManagerPort, string>)(propertyValue);
                            psGrid1.SetConfigurationPM(kvPair.Key, kvPair.Value);
                            break;
                        }
                    case _DATA_SOURCE_DATASET:
                        {
                            // The cast accepts null, which is then handed to the grid as the data
                            // set id.
                            psGrid1.SelectDisplayedData((string)propertyValue);
                            break;
                        }
                    case _EXPAND_ALL:
                        {
                            ExpandCollapseAll((bool)propertyValue);
                            bFlag = true;
                            break;
                        }
                    case _COLORS:
                        {
                            // Expects at least two entries, main colour first and dark colour
                            // second; a null or shorter array throws here and SetColors is never
                            // reached.
                            Color[] colors = (Color[])propertyValue;
                            Color mainColor = colors[0];
                            Color darkColor = colors[1];

                            SetColors(mainColor, darkColor);
                            bFlag = true;

                            break;
                        }
                }

            // The result is true only when base accepted the name; the _EXPAND_ALL and _COLORS
            // cases force true again, which only restates the value base already returned.
            return bFlag;
        }

        public void SetColors(Color mainColor, Color darkColor)
        {
            // The visual style and colour scheme are fixed; only the two bar colours vary.
            this.psGrid1.SetBarsColors(GridVisualStyles.Office2007Black, Office2007ColorScheme.Silver, mainColor, darkColor);
        }

        /// <summary>
        /// Set a value to the property propertyName.
        /// </summary>
        /// <param name="propertyName">String containing the name of the property.</param>
        /// <param name="propertyValue">Object containing the value to save it in the property.</param>
        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            // Base stores the value first, then the data source, configuration and data set names
            // are also pushed to the grid; other names are only stored.
            base.SetPropertyValue(propertyName, propertyValue);

            switch (propertyName)
            {
                case _DATA_SOURCE_PMPORT_MODELID:
                    {
                        KeyValuePair<IParametersManagerPort, string> kvPair = (KeyValuePair<IParametersManagerPort, string>)(propertyValue);
                        psGrid1.SetDataSourcePM(kvPair.Key, kvPair.Value);
                        break;
                    }
                case _GRID_CONFIG_PMPORT_MODELID:
                    {
                        KeyValuePair<IParametersManagerPort, string> kvPair = (KeyValuePair<IParametersManagerPort, string>)(propertyValue);
                        psGrid1.SetConfigurationPM(kvPair.Key, kvPair.Value);
                        break;
                    }
                case _DATA_SOURCE_DATASET:
                    {
                        psGrid1.SelectDisplayedData((string)propertyValue);
                        break;
                    }
            }
        }

        /// <summary>
        /// This function returns the desired property value if it exists.
        /// </summary>
        /// <param name="propertyName">String containing the name of the property.</param>
        /// <returns>Object containing the value of the property.</returns>
        public override object GetPropertyValue(string propertyName)
        {
            object val = null;

            // A null name returns null without asking base.
            if(propertyName != null)
            {
                switch(propertyName)
                {
                    // Read live from the grid so a change in the grid's capability is always
                    // reflected.
                    case _EXPAND_SUPPORTED:
                        val = ExpandCollapseSupported();
                        break;
                    default:
                        val = base.GetPropertyValue(propertyName);
                        break;
                }
            }

            return val;
        }

        /// <summary>
        /// true expands every group and false collapses every group; there is no partial state.
        /// </summary>
        private void ExpandCollapseAll(bool bExpand)
        {
            if (bExpand)
                psGrid1.ExpandAllGroups();
            else
                psGrid1.CollapseAllGroups();

        }

        private bool ExpandCollapseSupported()
        {
            bool bSupported = true;
            // The grid's flag always decides the result; the true above is overwritten before use.
            bSupported = psGrid1.CanExpandAndCollapse;

            return bSupported;
        }

        /// <summary>
        /// Initialize the panel layout.
        /// </summary>
        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);
        }

        /// <summary>
        /// Destroy the panel layout.
        /// </summary>
        public override void DestroyLayout()
        {
            base.DestroyLayout();
        }

        /// <summary>
        /// Unload the panel resources.
        /// </summary>
        public override void Unload()
        {
            base.Unload();
        }

        #region user-defined methods

        /// <summary>
        /// This function assigns the ParametersManager port for the grid configurations. This ParametersManager 
        /// port should have a mapped module.
        /// </summary>
        /// <param name="paramManagerPort">IParametersManagerPort; ParametersManager port that has been mapped to the grid 
        /// configurations. </param>
        /// <returns>boolean; true - if SetConfigurationPM function succeeds; 
        /// false - if it fails. </returns>
        public bool SetConfigurationPM(IParametersManagerPort paramManagerPort)
        {
            // Forwards to the grid unchanged; the port should already have a mapped module, as
            // this overload passes no model id.
            return (psGrid1.SetConfigurationPM(paramManagerPort));
        }

        /// <summary>
        /// This function assigns the ParametersManager port for the grid configurations.
        /// </summary>
        /// <param name="paramManagerPort">IParametersManagerPort; ParametersManager port that will have a
        /// loaded/unloaded module whose data is the grid configuration. </param>
        /// <param name="modelId">string; This is the Id to the loaded module data, whose data
        /// is the grid configuration.</param>
        /// <returns>boolean; true - if SetConfigurationPM function succeeds; false - if it fails.</returns>
        public bool SetConfigurationPM(IParametersManagerPort paramManagerPort, string modelId)
        {
            // The panel does not record this call in its property store, so
            // GetPropertyValue(_GRID_CONFIG_PMPORT_MODELID) does not reflect it.
            return (psGrid1.SetConfigurationPM(paramManagerPort, modelId));
        }

        /// <summary>
        /// This function assigns the ParametersManager port for the grid data source.
        /// </summary>
        /// <param name="paramManagerPort">IParametersManagerPort; ParametersManager port that has the parameters data for
        /// the grid control.</param>
        /// <param name="modelId">string; The Id of the model holding the parameters data.</param>
        /// <returns>boolean; true - if SetDataSourcePM function succeeds; false - if it fails.</returns>
        public bool SetDataSourcePM(IParametersManagerPort paramManagerPort, string modelId)
        {
            // Like the configuration call, this bypasses the property store and only sets the
            // grid.
            return (psGrid1.SetDataSourcePM(paramManagerPort, modelId));
        }

        /// <summary>
        /// This function sets the data set to be displayed in the grid.
        /// </summary>
        /// <param name="dataSetId">string; The data set Id within the loaded model which has the parameters
        /// to be displayed.</param>
        /// <returns>boolean; true - if the data is loaded properly and displayed; false - if it fails.</returns>
        public bool SelectDisplayedData(string dataSetId)
        {
            // Returns the grid's own result; false means the data set was not loaded and
            // displayed.
            return (psGrid1.SelectDisplayedData(dataSetId));
        }

        #endregion
    }
}
