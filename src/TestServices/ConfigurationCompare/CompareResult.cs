/*
 * Compare result panel that shows, per device, the parameters flagged as different by the
 * configuration compare. BuildLayout scans every parameters manager brick and keeps the system
 * device one for tab captions. It also records each device module manager whose DeviceParameters
 * model has a ModbusSL_DownloadDevice group. With more than one such device it builds one tab per
 * device, and the tab change handler moves the base tree view into the chosen tab and points it at
 * that device's data. Otherwise tabs are hidden and the Drive manager is shown directly; either
 * way the view is filtered to IsDifferentFromValue equal to True.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using System.Windows.Forms;
using GUIDeviceLibrary.Compare;
using static GUILibraryInterfaces.Common.PropertyModel;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.SysDev.Architecture;
using TestServices.Properties;
using ParametersManager.Services;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Model;
using Servo4utils;


namespace TestServices.ConfigurationCompare
{
    /// <summary>
    /// Controller class of the Servo4 CompareResult panel
    /// </summary>
    public class CompareResult : GUIDeviceLibrary.Compare.CompareResult
    {
        /// <summary>
        /// Substring that identifies device module parameter managers within a PMId.
        /// </summary>
        private const String PMPortPath = "#DeviceModule.CD.ParameterModel";
        /// <summary>
        /// {0} is replaced by the device key, so key K reads
        /// MDL#Topology|CFG#K_Temp|PRM#K_Identification|ATB#K_Reference from the system device
        /// manager for the tab caption.
        /// </summary>
        private const String TEMP_REFERENCE_PATH = "MDL#Topology|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_Reference";

        private ParametersManagerBrick systemDevicePMBrick = null;

        private System.ComponentModel.IContainer components = null;
        private TabControl tabControl1;
        private Label MyNameSpace;

        private String PMDataSourceID = "ModbusSL_DownloadDevice";

        /// <summary>
        /// Maps the third '#'-separated segment of a manager's PMId to that manager. The keys
        /// double as tab page names, so the tab handler relies on every tab having an entry here.
        /// </summary>
        private Dictionary<string, IParametersManagerPort> pmPortIdByDeviceId = new Dictionary<string, IParametersManagerPort>();

        #region ctors, destroy and init
        public CompareResult()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Detaches the tab handler that BuildLayout attaches.
        /// </summary>
        public override void Unload()
        {
            base.Unload();
            if (tabControl1 != null)
            {
                tabControl1.SelectedIndexChanged -= new EventHandler(this.tabControl1_SelectedIndexChanged);
            }
        }

        public override void BuildLayout(String context)
        {
            base.BuildLayout(context);
            // Cleared on every build. The handler below is subscribed on each build, and Unload
            // removes one subscription.
            pmPortIdByDeviceId.Clear();

            tabControl1.SelectedIndexChanged += new EventHandler(this.tabControl1_SelectedIndexChanged);

            if (kernel != null)
            {
                IEnumerable<ParametersManagerBrick> ParametersManagers = kernel.ElementsProvider.GetElements<ParametersManagerBrick>();
                foreach (ParametersManagerBrick pmBrick in ParametersManagers)
                {
                    // If several bricks match, the one enumerated last is kept as the system
                    // device manager.
                    if (pmBrick.parameterManagerPort.PMId.Contains("SystemDeviceModule#SystemDeviceModule.CD.ParameterModel"))
                    {
                        systemDevicePMBrick = pmBrick;
                    }
                    IParametersManagerPort pm = null;
                    if (pmBrick.parameterManagerPort.PMId.Contains(PMPortPath))
                    {
                        pm = pmBrick.parameterManagerPort;

                        //check if model 'DeviceParameters' contains group 'ModbusSL_DownloadDevice'
                        IModel model = pm.GetModel("DeviceParameters");

                        if (model != null)
                        {
                            IGroup group = model.GetGroup(PMDataSourceID);
                            if (group != null)
                            {
                                //get deviceId from portKey, e.g. Plugin#IoScanning#IOScanningBrick1.CD.DataSourcesPm[0]
                                string[] portKeyParts = pmBrick.parameterManagerPort.PMId.Split('#');
                                // A PMId such as A#B#C gives key C. Dictionary.Add throws if two
                                // managers yield the same segment.
                                if (portKeyParts != null && portKeyParts.Length >= 3)
                                {
                                    pmPortIdByDeviceId.Add(portKeyParts[2], pm);
                                }
                            }
                        }
                    }
                }

                // Tabs are used only with two or more devices. With one or none, the else branch
                // expects a Drive entry, and the indexer throws when it is absent.
                if (pmPortIdByDeviceId.Count > 1)
                {
                    tabControl1.Visible = true;

                    //for every device with portKey add tab
                    foreach (string key in pmPortIdByDeviceId.Keys)
                    {
                        // Tab pages are looked up by name, so a rebuild does not add a second page
                        // for a key already shown.
                        if (!tabControl1.TabPages.ContainsKey(key))
                        {
                            TabPage newTab = new TabPage();
                            newTab.Name = key;

                            String referenceAttributePath = String.Format(TEMP_REFERENCE_PATH, key);
                            Object reference = systemDevicePMBrick.GetElement(referenceAttributePath);
                            IAttribute refAtt = reference as IAttribute;
                            // The Drive tab, and any device without a readable reference
                            // attribute, shows the raw key; others show the reference attribute's
                            // string.
                            newTab.Text = (key.Equals("Drive")) || (refAtt == null) ? key : refAtt.AsString();

                            tabControl1.TabPages.Add(newTab);
                        }
                    }

                    // The handler is called directly so the first tab receives the tree view and
                    // data even when the selection did not change and no event fires.
                    tabControl1.SelectedTab = tabControl1.TabPages[0];
                    tabControl1_SelectedIndexChanged(tabControl1, new EventArgs());
                }
                else
                {
                    //hide tabs
                    tabControl1.Visible = false;

                    String key = "Drive";
                    SetDataSourcePM(pmPortIdByDeviceId[key], "DeviceParameters");
                    SelectDisplayedData(PMDataSourceID);
                    //filter compared parameters
                    Dictionary<string, string> filterDataDic = (new Dictionary<string, string>() { { "IsDifferentFromValue", "True" } });
                    SetFilterData(filterDataDic);
                }
            }
        }



        /// <summary>
        /// changed the current TabPage
        /// sets the datasource of the current TreeViewPanel to the PM referenced in the TabPage
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            //insert TreeViewPanel of the base class into selected TabPage
            tabControl1.SelectedTab.Controls.Add(this.TreeViewParentPanel);
            // A control has one parent, so adding the shared panel to this tab removes it from the
            // previously selected tab. Fill makes it occupy the whole page.
            TreeViewParentPanel.Dock = DockStyle.Fill;

            //get the TabPage.Name because is contains the 'id' of the devices
            String selectedTabPageName = tabControl1.SelectedTab.Name;
            // The tab name is a device key from pmPortIdByDeviceId, so this lookup depends on tabs
            // having been created from that map.
            SetDataSourcePM(pmPortIdByDeviceId[selectedTabPageName], "DeviceParameters");
            SelectDisplayedData(PMDataSourceID);

            Dictionary<string, string> filterDataDic = (new Dictionary<string, string>() { { "IsDifferentFromValue", "True" } });
            // Shows only rows whose IsDifferentFromValue attribute is True, the flag set by the
            // compare service.
            SetFilterData(filterDataDic);
        }

      

        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompareResult));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.MyNameSpace = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // MyNameSpace
            // 
            resources.ApplyResources(this.MyNameSpace, "MyNameSpace");
            this.MyNameSpace.Name = "MyNameSpace";
            // 
            // CompareResult
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.MyNameSpace);
            this.Controls.Add(this.tabControl1);
            this.Name = "CompareResult";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = default(OperationValue);
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = default(OperationValue);
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = default(OperationValue);
            this.Controls.SetChildIndex(this.tabControl1, 0);
            this.Controls.SetChildIndex(this.MyNameSpace, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion



        /// Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }



    }
}
