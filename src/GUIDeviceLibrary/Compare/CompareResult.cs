/*
 * Shows a comparison result as a dialog box whose grid is bound to a model held by a parameters
 * manager. SetConfiguration reads the XML configuration for a parameters manager id and a Model
 * element. It finds the parameters manager with that id among the kernel's elements, loads the
 * model from that XML when the manager doesn't have it yet, and hands the manager and model id to
 * the grid. The other public methods pass the data source, the displayed data set and the column
 * filters straight to the grid. Clicking OK stores "OK" in the dialog result and then closes the
 * dialog.
 */
namespace GUIDeviceLibrary.Compare
{
    using System;
    using System.Collections;
	using System.Collections.Generic;
    using System.Xml;
    using ArchitectureLayer.Architecture;
	using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;
	using static GUILibraryInterfaces.Common.PropertyModel;
    using GUILibraryInterfaces.DialogBox;
    using ParametersManager.Architecture;
    using Syncfusion.Windows.Forms;
    using Syncfusion.Windows.Forms.Grid.Grouping;

    /// <summary>
    /// This class manages the dialog box that displays a comparison result in a grid
    /// </summary>
    public class CompareResult : PSDialogBoxGeneric
    {
        #region Variables

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.ExtPSGridGrouping grid;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.Label lblAction;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Panel panel1;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the CompareResult class
        /// </summary>
        public CompareResult()
        {
            // Builds the label, button, panel and grid controls; every grid call below relies on
            // this having run.
            InitializeComponent();
        }
        #endregion

        #region Synchronizing methods


        /// <summary>
        /// Set the kernel of current Widget
        /// </summary>
        /// <param name="kernel"></param>
        public override void SetKernel(IKernel kernel)
        {
            base.SetKernel(kernel);
            // The grid gets the same kernel as the dialog, so it works with the same elements.
            grid.SetKernel(kernel);
        }

        #endregion

        #region Configuration

        /// <summary>
        /// Method which permits to set the configuration of widget.
        /// </summary>
        /// <param name="buffer">string which contains the XML definition of the widget's configuration.</param>
        public override void SetConfiguration(string buffer)
        {
            string parameterManagerId = null;
            string modelId = null;
            string modelResource = null;

            XmlDocument xmlDocument = new XmlDocument();
            // With no resolver, parsing does not fetch external DTDs or entities.
            xmlDocument.XmlResolver = null;
            if (!string.IsNullOrEmpty(buffer) && !xmlDocument.Equals(string.Empty))
            {
                // Assigning InnerXml parses the buffer, so malformed XML throws here.
                xmlDocument.InnerXml = buffer;
                // GetElementsByTagName searches the whole document at any depth, and only the
                // first match of each tag is used below.
                XmlNodeList parameterManagerPortNodeList = xmlDocument.GetElementsByTagName("ParameterManagerPortId");
                XmlNodeList modelNodeList = xmlDocument.GetElementsByTagName("Model");
                XmlAttribute xmlAttribute;
                if (parameterManagerPortNodeList.Count > 0)
                {
                    xmlAttribute = parameterManagerPortNodeList[0].Attributes["value"];
                    if (xmlAttribute != null)
                        parameterManagerId = xmlAttribute.Value;
                }


                if (modelNodeList.Count > 0)
                {
                    xmlAttribute = modelNodeList[0].Attributes["id"];
                    if (xmlAttribute != null)
                        modelId = xmlAttribute.Value;
                    // The whole Model element, including its tag, is kept so it can be loaded as a
                    // model resource later.
                    modelResource = modelNodeList[0].OuterXml;
                }
            }
            

            // If any of the three values was not found, the method does nothing and raises no
            // error.
            if ((parameterManagerId != null) && (modelId != null) && (modelResource != null))
            {
                IParametersManagerPort parametersManagerPort = null;
                {
                    IEnumerable<ParametersManagerBrick> items = kernel.ElementsProvider.GetElements<ParametersManagerBrick>();
                    // The first brick whose port id equals the configured id wins, and the string
                    // comparison is case-sensitive.
                    foreach (ParametersManagerBrick pm in items)
                    {
                        if (pm.parameterManagerPort.PMId == parameterManagerId)
                        {
                            parametersManagerPort = pm.parameterManagerPort;
                            break;
                        }
                    }
				}
                if (parametersManagerPort != null)
                {
                    // The model is loaded only when the port does not already hold it, so
                    // configuring the dialog again does not load it a second time.
                    if (parametersManagerPort.GetModel(modelId) == null)
                        parametersManagerPort.LoadModelFromResource(modelResource, null);
                    SetConfigurationPM(parametersManagerPort, modelId);
                }
            }
        }
        #endregion

        #region Override Methods

        /// <summary>
        /// Sets the information text of the dialog
        /// </summary>
        protected string INFO_Text
        {
            // These two properties are write-only and let derived dialogs set the text of the two
            // labels.
            set { lblInfo.Text = value; }
        }
        protected string ACTION_Text
        {
            set { lblAction.Text = value; }
        }

        #endregion
        protected void SetConfigurationPM(IParametersManagerPort paramManagerPort, string modelId)
        {
            grid.SetConfigurationPM(paramManagerPort, modelId);
        }


        public void SetDataSourcePM(IParametersManagerPort port, string modelId)
        {
            grid.SetDataSourcePM(port, modelId);
        }

        public void SelectDisplayedData(string dataSetId)
        {
            grid.SelectDisplayedData(dataSetId);
        }

        /// <summary>
        /// The columns are resized after the filters are applied.
        /// </summary>
        public void SetFilterData(Dictionary<string, string> filters)
        {
            grid.SetColumnFilters(filters);
            grid.ResizeAllColumns();
        }
        /// <summary>
        /// The result is written before the dialog closes, so anything that reads Result after
        /// closing sees "OK".
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
			ValidateDialog();
			CloseDialogBox();
			
		}
		
		protected void ValidateDialog()
		{
			// The first index of the tab is the "OK_CANCEL" button --> validate its the OK button
			this.Result[0] = new object[] { "OK" };
		}

        /// <summary>
        /// Gives derived dialogs the panel that hosts the grid.
        /// </summary>
        protected System.Windows.Forms.Panel TreeViewParentPanel
        {
            get { return this.panel1; }
        }

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the base class handles the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompareResult));
            this.grid = new ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.ExtPSGridGrouping();
            this.lblInfo = new System.Windows.Forms.Label();
            this.lblAction = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.grid, "grid");
            this.grid.GridVisualStyles = Syncfusion.Windows.Forms.GridVisualStyles.Office2007Silver;
            this.grid.InvalidateAllWhenListChanged = false;
            this.grid.Name = "grid";
            this.grid.PropertyObjectType = null;
            this.grid.PSText.AttributeName = "";
            this.grid.PSText.AttributeType = "";
            this.grid.PSText.Operation = default(OperationValue);
            this.grid.ReadOnlyCellBackColor = System.Drawing.Color.FromArgb(217, 217, 217);
            this.grid.ReadOnlyColumnBackColor = System.Drawing.Color.FromArgb(217, 217, 217);
            this.grid.UseDefaultsForFasterDrawing = true;
            // 
            // lblInfo
            // 
            resources.ApplyResources(this.lblInfo, "lblInfo");
            this.lblInfo.Name = "lblInfo";
            // 
            // lblAction
            // 
            resources.ApplyResources(this.lblAction, "lblAction");
            this.lblAction.Name = "lblAction";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.grid);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // CompareResult
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblAction);
            this.Controls.Add(this.lblInfo);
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
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
