using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using DependenciesEngine;
using static GUILibraryInterfaces.Common.PropertyModel;
using GUILibraryInterfaces.FunctionalPanel;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
// @cond
namespace DeviceViewStatusBarPanel
{
  /// <summary>
  /// A functional panel whose status strip areas are each bound to attributes of the Environment
  /// model's DTMStatusBar configuration. Each area repaints when its attribute changes.
  /// </summary>
  public class DeviceStatusBarPanel : FunctionalPanel
  {
  
  #region Properties types definition

    /// <summary>
    /// Pairs a strip item with the name of the configuration attribute that drives it, so that a
    /// changed attribute can be routed to the right item and property.
    /// </summary>
    public struct ToolStripItemProperty
    {


    #region Attributes

      private readonly string propertyName;
      private readonly ToolStripItem toolStripItem;

    #endregion


    #region Constructors

      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="toolStripConrol">tool strip item obj</param>
      /// <param name="graphicPropertyName">graphic property Name</param>
      public ToolStripItemProperty(ToolStripItem toolStripConrol, string graphicPropertyName)
      {
        toolStripItem = toolStripConrol;
        propertyName = graphicPropertyName;
      }

    #endregion


    #region Properties

      /// <summary>
      /// Get the tool trip item object.
      /// </summary>
      /// <value>
      /// The toolStripItem.
      /// </value>
      public ToolStripItem ToolStripItem
      {
        get { return toolStripItem; }
      }

      /// <summary>
      /// Get the property name.
      /// </summary>
      /// <value>
      /// The PropertyName.
      /// </value>
      public string PropertyName
      {
        get { return propertyName; }
      }

    #endregion
    }

  #endregion


  #region Constants

    /// <summary>
    /// the name of the "Environment PM" ref linked to the  control
    /// </summary>
    private const string PM_PROPERTY_NAME = "ENVIRONMENT_PM";

    /// <summary>
    /// the name of the "Kernel" ref linked to the  control
    /// </summary>
    private const string KERNEL_PROPERTY_NAME = "KERNEL";

    /// <summary>
    /// the name of the "Dependencies engine" ref linked to the  control
    /// </summary>
    private const string DEPENDENCIES_ENGINE_PROPERTY_NAME = "DEPENDENCIES_ENGINE";

    /// <summary>
    /// the name of the "Dependencies file path" ref linked to the  control
    /// </summary>
    private const string DEPENDENCIES_FILE_PROPERTY_NAME = "DEPENDENCIES_FILE";

    /// <summary>
    /// Environment model
    /// </summary>
    private const string PM_ENVIRONMENT_MODEL = "Environment";

    /// <summary>
    /// DTM Status Bar configuration
    /// </summary>
    private const string CONFIG_DTM_STATUS_BAR = "DTMStatusBar";

    /// <summary>
    /// DataSource_Area name
    /// </summary>
    private const string PARAM_DATA_SOURCE_AREA = "DataSource_Area";

    /// <summary>
    /// DataSetState_Area name
    /// </summary>
    private const string PARAM_DATA_SET_STATE_AREA = "DataSetState_Area";

    /// <summary>
    /// ProgressAction_Area name
    /// </summary>
    private const string PARAM_PROGRESS_ACTION_AREA = "ProgressAction_Area";

    /// <summary>
    /// CurrentOperation_Area
    /// </summary>
    private const string PARAM_CURRENT_OPERATION_AREA = "CurrentOperation_Area";

    /// <summary>
    /// DeviceStatus_Area
    /// </summary>
    private const string PARAM_DEVICE_STATUS_AREA = "DeviceStatus_Area";

    /// <summary>
    /// WarningMessage_Area
    /// </summary>
    private const string PARAM_WARNING_MESSAGE_AREA = "WarningMessage_Area";

    /// <summary>
    /// ConnexionState_Area
    /// </summary>
    private const string PARAM_CONNEXION_STATE_AREA = "ConnexionState_Area";

    /// <summary>
    /// DirectMode_Area
    /// </summary>
    private const string PARAM_DIRECT_MODE_AREA = "DirectMode_Area";

    /// <summary>
    /// InstanceDatasetState_Area
    /// </summary>
    private const string PARAM_INSTANCE_DATASET_STATE_AREA = "InstanceDatasetState_Area";

    /// <summary>
    /// CommInProgress_Area
    /// </summary>
    private const string PARAM_COMM_IN_PROGRESS_AREA = "CommInProgress_Area";

    /// <summary>
    /// Label_Text_Property name
    /// </summary>
    private const string ATB_LABEL_TEXT_PROPERTY = "label.Text";

    /// <summary>
    /// Label_Font_Color_Property name
    /// </summary>
    private const string ATB_LABEL_FONT_COLOR_PROPERTY = "label.Font.Color";

    /// <summary>
    /// Icon_Path_Property name
    /// </summary>
    private const string ATB_ICON_PATH_PROPERTY = "icon.Path";

    /// <summary>
    /// Tooltip_Text_Property name
    /// </summary>
    private const string ATB_TOOLTIP_TEXT_PROPERTY = "tooltip.Text";

    /// <summary>
    /// ProgressBar_Min_Property name
    /// </summary>
    private const string ATB_PROGRESS_BAR_MIN_PROPERTY = "progressBar.Min";

    /// <summary>
    /// ProgressBar_Max_Property name
    /// </summary>
    private const string ATB_PROGRESS_BAR_MAX_PROPERTY = "progressBar.Max";

    /// <summary>
    /// ProgressBar_Value_Property name
    /// </summary>
    private const string ATB_PROGRESS_BAR_VALUE_PROPERTY = "progressBar.Value";

    /// <summary>
    /// ProgressBar_Step_Property name
    /// </summary>
    private const string ATB_PROGRESS_BAR_STEP_PROPERTY = "progressBar.Step";

    /// <summary>
    /// ProgressBar_Rolling_Mode_Property name
    /// </summary>
    private const string ATB_PROGRESS_BAR_ROLLING_MODE_PROPERTY = "progressBar.UseRollingMode";

    /// <summary>
    /// The ARGS color count.
    /// </summary>
    private const int ARGS_COLOR_COUNT = 3;

    /// <summary>
    /// Absolute Path tag of the parameter manager
    /// </summary>
    private const string ABSOLUTE_PATH_PM_TAG = "{AbsoluteRootPath}";

  #endregion


  #region Attributes

    private System.ComponentModel.IContainer components = null;
    private StatusStrip statusStrip;
    private ToolStripStatusLabel dataSourceArea;
    private ToolStripStatusLabel dataSetStateArea;
    private ToolStripProgressBar progressBarArea;
    private ToolStripStatusLabel currentOperationArea;
    private ToolStripStatusLabel deviceStatusArea;
    private ToolStripStatusLabel warningMessageArea;
    private ToolStripStatusLabel connexionStateArea;
    private ToolStripStatusLabel emptyProgressArea;
    private ToolStripStatusLabel directMode;
    private ToolStripStatusLabel instanceDatasetState;
    private ToolStripStatusLabel commInProgress;
    private ToolStripStatusLabel dummy;

    /// <summary>
    /// The status tools dictionary.
    /// </summary>
    private readonly Dictionary<IAttribute, ToolStripItemProperty> statusToolsDictionary;

    /// <summary>
    /// The parameters manager.
    /// </summary>
    private IParametersManagerPort parametersManager;

    /// <summary>
    /// The kernel.
    /// </summary>
    private IKernel kernel;

    /// <summary>
    /// The dependencies engine.
    /// </summary>
    private IDependenciesEngine dependenciesEngine;

    /// <summary>
    /// The dependencies file path.
    /// </summary>
    private string dependenciesFilePath;

    /// <summary>
    /// flag for process only one time
    /// </summary>
    private bool isStatusPanelInitialized;

  #endregion


    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceViewStatusBarPanel.DeviceStatusBarPanel));
      this.statusStrip = new System.Windows.Forms.StatusStrip();
      this.connexionStateArea = new System.Windows.Forms.ToolStripStatusLabel();
      this.commInProgress = new System.Windows.Forms.ToolStripStatusLabel();
      this.dataSourceArea = new System.Windows.Forms.ToolStripStatusLabel();
      this.instanceDatasetState = new System.Windows.Forms.ToolStripStatusLabel();
      this.dataSetStateArea = new System.Windows.Forms.ToolStripStatusLabel();
      this.directMode = new System.Windows.Forms.ToolStripStatusLabel();
      this.deviceStatusArea = new System.Windows.Forms.ToolStripStatusLabel();
      this.currentOperationArea = new System.Windows.Forms.ToolStripStatusLabel();
      this.emptyProgressArea = new System.Windows.Forms.ToolStripStatusLabel();
      this.progressBarArea = new System.Windows.Forms.ToolStripProgressBar();
      this.warningMessageArea = new System.Windows.Forms.ToolStripStatusLabel();
      this.dummy = new System.Windows.Forms.ToolStripStatusLabel();
      this.statusStrip.SuspendLayout();
      this.SuspendLayout();
      // 
      // statusStrip
      // 
      resources.ApplyResources(this.statusStrip, "statusStrip");
      this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.connexionStateArea,
            this.commInProgress,
            this.dataSourceArea,
            this.instanceDatasetState,
            this.dataSetStateArea,
            this.directMode,
            this.deviceStatusArea,
            this.currentOperationArea,
            this.emptyProgressArea,
            this.progressBarArea,
            this.warningMessageArea,
            this.dummy});
      this.statusStrip.Name = "statusStrip";
      this.statusStrip.ShowItemToolTips = true;
      this.statusStrip.Stretch = false;
      // 
      // connexionStateArea
      // 
      resources.ApplyResources(this.connexionStateArea, "connexionStateArea");
      this.connexionStateArea.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)));
      this.connexionStateArea.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedOuter;
      this.connexionStateArea.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
      this.connexionStateArea.Name = "connexionStateArea";
      // 
      // commInProgress
      // 
      resources.ApplyResources(this.commInProgress, "commInProgress");
      this.commInProgress.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
      this.commInProgress.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedOuter;
      this.commInProgress.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.commInProgress.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
      this.commInProgress.Name = "commInProgress";
      // 
      // dataSourceArea
      // 
      resources.ApplyResources(this.dataSourceArea, "dataSourceArea");
      this.dataSourceArea.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)));
      this.dataSourceArea.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedOuter;
      this.dataSourceArea.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
      this.dataSourceArea.Name = "dataSourceArea";
      // 
      // instanceDatasetState
      // 
      resources.ApplyResources(this.instanceDatasetState, "instanceDatasetState");
      this.instanceDatasetState.BackColor = System.Drawing.SystemColors.Control;
      this.instanceDatasetState.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
      this.instanceDatasetState.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedOuter;
      this.instanceDatasetState.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.instanceDatasetState.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
      this.instanceDatasetState.Name = "instanceDatasetState";
      // 
      // dataSetStateArea
      // 
      resources.ApplyResources(this.dataSetStateArea, "dataSetStateArea");
      this.dataSetStateArea.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)));
      this.dataSetStateArea.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedOuter;
      this.dataSetStateArea.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.dataSetStateArea.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
      this.dataSetStateArea.Name = "dataSetStateArea";
      // 
      // directMode
      // 
      resources.ApplyResources(this.directMode, "directMode");
      this.directMode.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
      this.directMode.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedOuter;
      this.directMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.directMode.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
      this.directMode.Name = "directMode";
      // 
      // deviceStatusArea
      // 
      resources.ApplyResources(this.deviceStatusArea, "deviceStatusArea");
      this.deviceStatusArea.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
      this.deviceStatusArea.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedOuter;
      this.deviceStatusArea.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
      this.deviceStatusArea.Name = "deviceStatusArea";
      this.deviceStatusArea.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
      // 
      // currentOperationArea
      // 
      resources.ApplyResources(this.currentOperationArea, "currentOperationArea");
      this.currentOperationArea.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)));
      this.currentOperationArea.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedOuter;
      this.currentOperationArea.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
      this.currentOperationArea.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
      this.currentOperationArea.Name = "currentOperationArea";
      // 
      // emptyProgressArea
      // 
      resources.ApplyResources(this.emptyProgressArea, "emptyProgressArea");
      this.emptyProgressArea.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
      this.emptyProgressArea.Name = "emptyProgressArea";
      // 
      // progressBarArea
      // 
      this.progressBarArea.Margin = new System.Windows.Forms.Padding(1, 4, 1, 4);
      this.progressBarArea.Name = "progressBarArea";
      resources.ApplyResources(this.progressBarArea, "progressBarArea");
      this.progressBarArea.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
      // 
      // warningMessageArea
      // 
      resources.ApplyResources(this.warningMessageArea, "warningMessageArea");
      this.warningMessageArea.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
      this.warningMessageArea.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedOuter;
      this.warningMessageArea.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
      this.warningMessageArea.Name = "warningMessageArea";
      this.warningMessageArea.Spring = true;
      // 
      // dummy
      // 
      resources.ApplyResources(this.dummy, "dummy");
      this.dummy.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
      this.dummy.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedOuter;
      this.dummy.Name = "dummy";
      // 
      // $this
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.statusStrip);
      this.Name = "DeviceStatusBarPanel";
      this.PSBackColor.AttributeName = "";
      this.PSBackColor.AttributeType = "";
      this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
      this.PSVisible.AttributeName = "";
      this.PSVisible.AttributeType = "";
      this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
      this.PSWidgetIdentifer.AttributeName = "";
      this.PSWidgetIdentifer.AttributeType = "";
      this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
      this.statusStrip.ResumeLayout(false);
      this.statusStrip.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #region Constructors

    /// <summary>
    /// Constructor.
    /// </summary>
    public DeviceStatusBarPanel()
    {
      InitializeComponent();

      // initialize status tools dictionary
      statusToolsDictionary = new Dictionary<IAttribute, ToolStripItemProperty>();
    }

    #endregion


    #region Implementation of IFunctionalPanel

    /// <summary>
    /// Builds the layout of the panel.
    /// </summary>
    /// <param name="context">circunstancial information on how to build the layout</param>
    public override void BuildLayout(string context)
    {
      // Execute base class code
      base.BuildLayout(context);

      // Get the kernel, parameters manager and dependencies engine from the references
      parametersManager = (IParametersManagerPort) this.GetPropertyValue(PM_PROPERTY_NAME);
      // These references are read again on every BuildLayout call, even when the strip has already
      // been initialized.
      kernel = (IKernel) GetPropertyValue(KERNEL_PROPERTY_NAME);
      dependenciesEngine = (IDependenciesEngine) GetPropertyValue(DEPENDENCIES_ENGINE_PROPERTY_NAME);
      dependenciesFilePath = (string) GetPropertyValue(DEPENDENCIES_FILE_PROPERTY_NAME);


      // initialize the status strip only one time
      if (!isStatusPanelInitialized)
      {
        // The attributes are looked up, subscribed and stored only once per layout. A second pass
        // would subscribe twice and throw on Dictionary.Add.
        InitializeStatusStrip();
        isStatusPanelInitialized = true;
      }

      // Link the status data to their tools
      LinkStatusDataToStatusBar();
    }

    /// <summary>
    /// Link the status data to their tools
    /// </summary>
    protected virtual void LinkStatusDataToStatusBar()
    {
      // Check the file path
      if (string.IsNullOrEmpty(dependenciesFilePath))
      {
        // Without a dependencies file, no dependencies are loaded for the status bar.
        return;
      }

      // Load the file content into the buffer
      string content = null;
      if (kernel != null)
      {
        // When there is no kernel, content stays null and is passed as null to LoadDependencies.
        content = kernel.FilesManager.BuildStringReader(dependenciesFilePath);
      }

      // Load the dependencies Engine with parameter manager and DBdata for the Device Panel Status Bar
      dependenciesEngine.LoadDependencies(content, true);
    }

    /// <summary>
    /// UnLink the status data to their tools
    /// </summary>
    protected virtual void UnLinkStatusDataToStatusBar()
    {
      // Unload the the dependencies of the Device Panel Status Bar
      dependenciesEngine.UnloadDependenciesFromGroup("DeviceStatusBar");
    }

    /// <summary>
    /// Destroys the layout of the panel.
    /// </summary>
    public override void DestroyLayout()
    {
      // unassign event of status tools
      foreach (KeyValuePair<IAttribute, ToolStripItemProperty> pair in statusToolsDictionary)
      {
        // The handlers must be detached before the dictionary is cleared, because the cleared
        // dictionary can no longer reach the attributes.
        pair.Key.ValueChanged -= OnAttributeValueChanged;
      }

      // clear the dictionary
      statusToolsDictionary.Clear();

      // Resetting the flag lets the next BuildLayout look up and subscribe the attributes again.
      isStatusPanelInitialized = false;
    }

    #endregion

    #region Methods

    /// <summary>
    /// method to initialize status strip 
    /// </summary>
    private void InitializeStatusStrip()
    {
      // get parameters of the <ICP> configuration 
      if (parametersManager != null)
      {
        // get connexion state area status
        InitializeIconLabelTool(PARAM_CONNEXION_STATE_AREA, connexionStateArea);

        // get comm in progress status
        InitializeIconLabelTool(PARAM_COMM_IN_PROGRESS_AREA, commInProgress);

        // get data source area status
        InitializeIconLabelTool(PARAM_DATA_SOURCE_AREA, dataSourceArea);

        // get instance dataset state status
        InitializeIconLabelTool(PARAM_INSTANCE_DATASET_STATE_AREA, instanceDatasetState);

        // get data set state area status
        InitializeIconLabelTool(PARAM_DATA_SET_STATE_AREA, dataSetStateArea);

        // get direct mode status
        InitializeIconLabelTool(PARAM_DIRECT_MODE_AREA, directMode);

        // get device status area status
        InitializeIconLabelTool(PARAM_DEVICE_STATUS_AREA, deviceStatusArea);

        // get current operation area status
        InitializeIconLabelTool(PARAM_CURRENT_OPERATION_AREA, currentOperationArea);

        // get progress bar area status
        InitializeProgressBarTool(PARAM_PROGRESS_ACTION_AREA, progressBarArea);

        // get warning message area status
        InitializeIconLabelTool(PARAM_WARNING_MESSAGE_AREA, warningMessageArea);
      }
    }

    /// <summary>
    /// Initialize a tool icon label.
    /// </summary>
    /// <param name="areaName">the area name</param>
    /// <param name="toolStripLabel">the tool strip label</param>
    private void InitializeIconLabelTool(string areaName, ToolStripLabel toolStripLabel)
    {
      // get label text from dtm status bar configuration
      IAttribute currentAttribute = GetAndStoreAttribute(toolStripLabel, areaName, ATB_LABEL_TEXT_PROPERTY);

      // update ToolStripLabel 
      UpdateToolIconLabel(currentAttribute, new ToolStripItemProperty(toolStripLabel, ATB_LABEL_TEXT_PROPERTY));


      // get text color from dtm status bar configuration
      currentAttribute = GetAndStoreAttribute(toolStripLabel, areaName, ATB_LABEL_FONT_COLOR_PROPERTY);

      // update ToolStripLabel 
      UpdateToolIconLabel(currentAttribute, new ToolStripItemProperty(toolStripLabel, ATB_LABEL_FONT_COLOR_PROPERTY));


      // get tooltip text from dtm status bar configuration
      currentAttribute = GetAndStoreAttribute(toolStripLabel, areaName, ATB_TOOLTIP_TEXT_PROPERTY);

      // update ToolStripLabel 
      UpdateToolIconLabel(currentAttribute, new ToolStripItemProperty(toolStripLabel, ATB_TOOLTIP_TEXT_PROPERTY));


      // get icon path from dtm status bar configuration
      currentAttribute = GetAndStoreAttribute(toolStripLabel, areaName, ATB_ICON_PATH_PROPERTY);

      // update ToolStripLabel 
      UpdateToolIconLabel(currentAttribute, new ToolStripItemProperty(toolStripLabel, ATB_ICON_PATH_PROPERTY));
    }

    /// <summary>
    /// Initialize a tool progress bar.
    /// </summary>
    /// <param name="areaName">the area name</param>
    /// <param name="toolStripProgressBar">the tool strip progress bar</param>
    private void InitializeProgressBarTool(string areaName, ToolStripProgressBar toolStripProgressBar)
    {
      // get progressBar max from dtm status bar configuration
      IAttribute currentAttribute = GetAndStoreAttribute(toolStripProgressBar, areaName, ATB_PROGRESS_BAR_MAX_PROPERTY);

      // update ToolStripProgressBar 
      UpdateToolProgressBar(currentAttribute, new ToolStripItemProperty(toolStripProgressBar, ATB_PROGRESS_BAR_MAX_PROPERTY));


      // get progressBar min from dtm status bar configuration
      currentAttribute = GetAndStoreAttribute(toolStripProgressBar, areaName, ATB_PROGRESS_BAR_MIN_PROPERTY);

      // update ToolStripProgressBar 
      UpdateToolProgressBar(currentAttribute, new ToolStripItemProperty(toolStripProgressBar, ATB_PROGRESS_BAR_MIN_PROPERTY));


      // get progressBar value from dtm status bar configuration
      currentAttribute = GetAndStoreAttribute(toolStripProgressBar, areaName, ATB_PROGRESS_BAR_VALUE_PROPERTY);

      // update ToolStripProgressBar 
      UpdateToolProgressBar(currentAttribute, new ToolStripItemProperty(toolStripProgressBar, ATB_PROGRESS_BAR_VALUE_PROPERTY));


      // get progressBar step from dtm status bar configuration
      currentAttribute = GetAndStoreAttribute(toolStripProgressBar, areaName, ATB_PROGRESS_BAR_STEP_PROPERTY);

      // update ToolStripProgressBar 
      UpdateToolProgressBar(currentAttribute, new ToolStripItemProperty(toolStripProgressBar, ATB_PROGRESS_BAR_STEP_PROPERTY));


      // get progressBar rolling mode from dtm status bar configuration
      currentAttribute = GetAndStoreAttribute(toolStripProgressBar, areaName, ATB_PROGRESS_BAR_ROLLING_MODE_PROPERTY);

      // update ToolStripProgressBar 
      UpdateToolProgressBar(currentAttribute, new ToolStripItemProperty(toolStripProgressBar, ATB_PROGRESS_BAR_ROLLING_MODE_PROPERTY));
    }

    /// <summary>
    /// Gets the and store attribute.
    /// </summary>
    /// <param name="toolStrip">the tools trip</param>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <param name="attributeName">Name of the attribute.</param>
    /// <returns>corresponding IAttribute</returns>
    private IAttribute GetAndStoreAttribute(ToolStripItem toolStrip, string parameterName, string attributeName)
    {
      IAttribute currentAttribute;

      // Get the current attribute
      string pathName = "MDL#" + PM_ENVIRONMENT_MODEL + "|CFG#" + CONFIG_DTM_STATUS_BAR + "|PRM#" + parameterName + "|ATB#" + attributeName;
      // The path has the form "MDL#Environment|CFG#DTMStatusBar|PRM#<area>|ATB#<property>", for
      // example "...|PRM#DataSource_Area|ATB#label.Text".
      currentAttribute = parametersManager.GetAttribute(pathName);

      if (currentAttribute != null)
      {
        // The handler is detached in DestroyLayout only for attributes stored in the dictionary.
        // That is why subscribing and storing always happen together here.
        currentAttribute.ValueChanged += OnAttributeValueChanged;

        // store attribute in the dictionary
        statusToolsDictionary.Add(currentAttribute, new ToolStripItemProperty(toolStrip, attributeName));
      }

      return currentAttribute;
    }

    /// <summary>
    /// Raised when [attribute value changed].
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="attribute">The attribute.</param>
    private void OnAttributeValueChanged(object sender, IAttribute attribute)
    {
      // used to invoke a update on UI event
      UpdateStatusBarDelegate method = UpdateStatusBar;

      // Create the icon absolute path linked to the icon relative path in the dtmStatusBar
      bool mustReturnFromFunction = false;

      // Only relative icon paths set by someone other than this panel and not starting with the
      // root-path tag are rewritten. The rewrite is raised with this panel as sender, so the nested ValueChanged
      // call skips this branch and goes on to refresh the icon; the outer call then returns so the
      // label is not refreshed twice.
      if((!ReferenceEquals(sender, this)) && ATB_ICON_PATH_PROPERTY.Equals(attribute.Id) && !(attribute.AsString().StartsWith(kernel.GetFullAbsoluteBinPath(".")))
        && !attribute.AsString().StartsWith(ABSOLUTE_PATH_PM_TAG) && !System.IO.Path.IsPathRooted(attribute.AsString()))
      {
        // The rewritten value is the bin folder, a backslash, then the old value. For example
        // "icons\\ok.png" becomes "<bin>\\icons\\ok.png". A value that already starts with the bin
        // folder is left alone, so it is never prefixed twice.
        attribute.ChangeFromString(this, kernel.GetFullAbsoluteBinPath(".") + "\\" + attribute.AsString());
        mustReturnFromFunction = true;
      }

      if (mustReturnFromFunction == false)
      {
        // Test here to check if attribute change is occured during database loading.
        // In this case, UI thread is not the thread of Status Bar panel and can't change UI content directly.
        // So the delegate method pointer (method) will be used as parameter of control BeginInvoke()
        // that will call UpdateStatusBar() in the UI thread.
        if (InvokeRequired)
        {
          // BeginInvoke queues the update on the UI thread and returns at once. The attribute is
          // read again when the update runs, not when the change was raised.
          BeginInvoke(method, attribute);
        }
        else
        {
          UpdateStatusBar(attribute);
        }
      }
    }

    /// <summary>
    /// The UpdateStatusBar Delegate.
    /// </summary>
    public delegate void UpdateStatusBarDelegate(IAttribute attribute);

    /// <summary>
    /// Updates the status bar.
    /// </summary>
    /// <param name="attribute">The attribute.</param>
    private void UpdateStatusBar(IAttribute attribute)
    {
      // Changes to attributes that are not registered, including ones that arrive after
      // DestroyLayout has cleared the dictionary, are ignored.
      if (statusToolsDictionary.ContainsKey(attribute))
      {
        ToolStripItemProperty toolStrip = statusToolsDictionary[attribute];
        // Labels and the progress bar are told apart by the item type, and each is then updated
        // through the property name stored with it.
        if (toolStrip.ToolStripItem is ToolStripLabel)
        {
          UpdateToolIconLabel(attribute, statusToolsDictionary[attribute]);
        }
        else if (statusToolsDictionary[attribute].ToolStripItem is ToolStripProgressBar)
        {
          UpdateToolProgressBar(attribute, statusToolsDictionary[attribute]);
        }
      }
    }

    /// <summary>
    /// Updates the tool icon label.
    /// </summary>
    /// <param name="attribute">The PM attribute.</param>
    /// <param name="toolStripLabel">The tool strip label.</param>
    private void UpdateToolIconLabel(IAttribute attribute, ToolStripItemProperty toolStripLabel)
    {
      ToolStripLabel iconLabel = toolStripLabel.ToolStripItem as ToolStripLabel;

      // A null attribute means the parameter was not found in the configuration, and the label
      // keeps its designer value.
      if (attribute != null)
      {
        switch (toolStripLabel.PropertyName)
        {
          case ATB_LABEL_TEXT_PROPERTY:
            iconLabel.Text = attribute.AsDisplayedValue();
            break;
          case ATB_LABEL_FONT_COLOR_PROPERTY:
            iconLabel.ForeColor = ConvertStringToColor(attribute.AsString());
            break;
          case ATB_ICON_PATH_PROPERTY:
            iconLabel.Image = ImageFromFile(attribute.AsString());
            break;
          case ATB_TOOLTIP_TEXT_PROPERTY:
            string text = attribute.AsString();
            // if the text is blank (no big white square) assign an empty string
            if (text.Trim().Length == 0)
            {
              text = string.Empty;
            }
            iconLabel.ToolTipText = text;
            break;
        }
      }
    }

    /// <summary>
    /// Updates the tool progress bar.
    /// </summary>
    /// <param name="attribute">The PM attribute.</param>
    /// <param name="toolStripProgressBar">The tool strip progress bar.</param>
    private void UpdateToolProgressBar(IAttribute attribute, ToolStripItemProperty toolStripProgressBar)
    {
      ToolStripProgressBar progressBar = toolStripProgressBar.ToolStripItem as ToolStripProgressBar;

      if (attribute != null)
      {
        switch (toolStripProgressBar.PropertyName)
        {
          case ATB_PROGRESS_BAR_MAX_PROPERTY:
            // The attribute is expected to box a short. Any other boxed type makes the unboxing
            // cast throw InvalidCastException, so the value must be unboxed as short before it is
            // widened to int.
            progressBar.Maximum = (short)attribute.AsObject();
            break;
          case ATB_PROGRESS_BAR_MIN_PROPERTY:
            progressBar.Minimum = (short)attribute.AsObject();
            break;
          case ATB_PROGRESS_BAR_VALUE_PROPERTY:
            // ProgressBar throws ArgumentOutOfRangeException for a value outside Minimum..Maximum.
            // The initial order Max, Min, Value keeps the range set before the value is applied.
            progressBar.Value = (short)attribute.AsObject();
            break;
          case ATB_PROGRESS_BAR_STEP_PROPERTY:
            progressBar.Step = (short)attribute.AsObject();
            break;
          case ATB_PROGRESS_BAR_ROLLING_MODE_PROPERTY:
            // The attribute is expected to box a bool. True selects Marquee, so the bar animates
            // with no value. False selects Blocks, not the Continuous style set in
            // InitializeComponent.
            bool rollingMode = (bool)attribute.AsObject();
            if (rollingMode)
            {
              progressBar.Style = ProgressBarStyle.Marquee;
              break;
            }

            progressBar.Style = ProgressBarStyle.Blocks;
            break;
        }

        // Suspend StatusStrip layout calculations
        statusStrip.SuspendLayout();

        // Test if value is infererior to minimum becasue the widget has a inversion by equal bug when 
        // you assign the value to the minimum. Bug with level in reading...
        if ((progressBar.Value <= progressBar.Minimum) && (progressBar.Style == ProgressBarStyle.Blocks))
        {
          progressBar.Visible = false;
          // Only the visibility is switched while the strip layout is suspended, so the two items
          // do not flicker as they trade places.
          emptyProgressArea.Visible = true;
        }
        else
        {
          emptyProgressArea.Visible = false;
          progressBar.Visible = true;
        }

        // Resume StatusStrip layout calculations
        statusStrip.ResumeLayout();
      }
    }

    /// <summary>
    /// Converts the string to color.
    /// </summary>
    /// <param name="stringRGBColor">Color of the STRING RGB.</param>
    /// <returns>The Color</returns>
    private Color ConvertStringToColor(string stringRGBColor)
    {
      // set RGB to black before assigned the values given by the attribute
      int Red = 0;
      int Green = 0;
      int Blue = 0;

      // The color must be "R,G,B" with exactly three parts, for example "255,0,0" for red. Any
      // other part count leaves black. A part that is not a number makes int.Parse throw, and a
      // part outside 0..255 makes Color.FromArgb throw ArgumentException.
      string[] arrayRGBValue = stringRGBColor.Split(',');

      if (arrayRGBValue.Length == ARGS_COLOR_COUNT)
      {
        Red = int.Parse(arrayRGBValue[0]);
        Green = int.Parse(arrayRGBValue[1]);
        Blue = int.Parse(arrayRGBValue[2]);
      }

      return Color.FromArgb(Red, Green, Blue);
    }

    /// <summary>
    /// Creates an Image object from the specified file.
    /// </summary>
    /// <param name="filename">The filename.</param>
    /// <returns>The <see cref="System.Drawing.Image"/>.</returns>
    private Image ImageFromFile(string filename)
    {
      Image outputImage = null;

      // Test if absolute path works
      bool pathExist = System.IO.File.Exists(filename);

      // Try with Absolute Path tag of the parameter manager
      if (!pathExist)
      {
        // This runs only when the path does not exist as given. The {AbsoluteRootPath} tag is then
        // replaced by the bin folder before the path is checked a second time.
        filename = filename.Replace(ABSOLUTE_PATH_PM_TAG, kernel.GetFullAbsoluteBinPath("."));
      }

      // Test the new path
      pathExist = System.IO.File.Exists(filename);

      // Test if icon path is defined in attribute
      if (pathExist)
      {
        // prevent boost image resource exception in case where we change the file path too quickly
        try
        {
          // return the image
          outputImage = Image.FromFile(filename.Replace('\\', System.IO.Path.DirectorySeparatorChar));
        }
        catch (System.OutOfMemoryException)
        {
        }
      }

      // Null when the file is missing or could not be loaded, and assigning it clears the label's
      // previous image.
      return outputImage;
    }

    #endregion
  }
}
// @endcond
