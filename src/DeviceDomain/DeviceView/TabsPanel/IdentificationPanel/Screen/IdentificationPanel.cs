/*
 * A functional panel that shows the device frame, a referenced topology information panel and an
 * edit-topology button. BuildLayout reads the kernel and functions manager from panel properties
 * before anything else uses them. On the first build it fetches the referenced panel into cell
 * (0,0) and registers a "DeviceBitmap" link. When the linked value changes, the panel builds a
 * file path and passes it to the frame control. The button runs the "EditTopologyDialog" function
 * once a "CheckOperationAllowed" service call allows it. Unload removes the link and releases the
 * referenced panel.
 */
using System;
using System.Windows.Forms;
using GUILibraryInterfaces.FunctionalPanel;
using KernelInterfaces.Techno;
using GUILibraryInterfaces.BaseClassContainer;
using static GUILibraryInterfaces.Common.PropertyModel;
using GUILibrary.Controls.Syncfusion;
using ArchitectureLayer.Architecture;

using GUILibraryInterfaces;


using ArchitectureLayer.Services;


namespace DeviceDomain.DeviceView.TabsPanel.IdentificationPanel.Screen
{
    public partial class IdentificationPanel : FunctionalPanel, IScreenContainer,IAsynchronousServiceLauncher
    {
        #region members
        private const string _FunctionsManagerGuiPropertyId = "FUNCTIONS_MANAGER";
        private const string _EDITING_MODE = "EDITING_MODE";
        private const string _TopologyInformationPanelGuiId = "DeviceView.TabsPanel.TopologyPanel.TopologyInformationPanel";
        public const string _EditTopologyServiceId = "EditTopologyService";
        /// <summary>
        /// Cell for the referenced panel. The designer puts the edit button in row 1 of the same
        /// column.
        /// </summary>
        const int _TopologyInformationPanelColumnIndex = 0;
        const int _TopologyInformationPanelRowIndex = 0;

        protected const string _FunctionNameGetFunctionalPanelProperties = "GetFunctionalPanelProperties";
        protected const string _ErrorMsgNullFunctionalPanelProperty = "{0}-{1} : functional panel property \"{2}\" has no value or is null.";
        protected const string _ErrorMsgFunctionalPanelPropertyBadType = "{0}-{1} : functional panel property \"{2}\" has type \"{3}\", expect type \"{4}\".";

        /// <summary>
        /// Has no domain token. GetExternalComponents prefixes kernel.DomainId to it, which is why
        /// it begins with '#'.
        /// </summary>
        const string deviceBitmapAttributePath = "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel|MDL#LocalizableDatas|CFG#DeviceView.TabsPanel.TopologyPanel|ATB#topologyTabPage.DeviceLogo.bitmapPath";
        /// <summary>
        /// Unlike the bitmap path, these two contain a {domainId} token and are given to the button
        /// as is.
        /// </summary>
        const string enabledStateOfModifyButtonAttributePath = "{domainId}#FunctionModule#FunctionModule.CD.ParameterModel|MDL#SystemFunctions|CFG#EditTopologyDialog|PRM#Status|ATB#enabled";
        const string visibleStateOfModifyButtonAttributePath = "{domainId}#FunctionModule#FunctionModule.CD.ParameterModel|MDL#SystemFunctions|CFG#EditTopologyDialog|PRM#Status|ATB#hidden";

        private RENLAVO.FM.Architecture.IFunctionsProvider functionsManager;
        private IKernel kernel;
        private ReferencedPanelContainer topologyInformationPanel;
        string deviceBitmapFilePath;
        #endregion

        #region Constructor an Initialisation
        public IdentificationPanel()
            : base()
        {
            this.InitializeComponent();
            this.editTopologyButton.PSEnabled.AttributeName = IdentificationPanel.enabledStateOfModifyButtonAttributePath;
            this.editTopologyButton.PSVisible.AttributeName = IdentificationPanel.visibleStateOfModifyButtonAttributePath;
            // Visibility uses the attribute ending in "hidden" with the NOT operation, while the
            // enabled state uses its attribute unchanged.
            editTopologyButton.PSVisible.Operation = OperationValue.NOT;

            this.editTopologyButton.Click += new EventHandler(this.editTopologyButton_Click);

            // Starts empty. BuildLayout uses HasChild to decide whether the referenced panel still
            // has to be fetched.
            this.topologyInformationPanel = new ReferencedPanelContainer();
        }
        #endregion

        #region IScreenContainer implementation

        public void OnReadyToRelease()
        {
        }

        public bool RequestToReleaseScreen()
        {
            // Always allows release.
            return true;
        }
        #endregion

        #region FunctionalPanel overiden functions

        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);

            // Must run before GetExternalComponents, which reads kernel.DomainId.
            this.GetFunctionalPanelProperties();

            //call children build layout
            this.SuspendLayout();

            if (!this.topologyInformationPanel.HasChild())
            {
                this.GetExternalComponents();
            }

            this.topologyInformationPanel.BuildLayout("");

            this.ResumeLayout();
        }
        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            base.SetPropertyValue(propertyName, propertyValue);

            switch (propertyName)
            {
                case _EDITING_MODE:
                // The value is unboxed to bool, so a null or non-bool value throws. Disabling the
                // panel also disables its child controls.
                this.Enabled = (bool)propertyValue;
                break;
         
                default:
                    break;
            }
        }

        public override void DestroyLayout()
        {
            //call children destroy layout
            this.SuspendLayout();

            this.topologyInformationPanel.DestroyLayout();

            this.ResumeLayout();

            //the next instruction must be executed after this.ResumeLayout() !
            base.DestroyLayout();
        }

        public override void Unload()
        {
            // The link and the referenced panel are released before the base unload.
            this.ReleaseExternalComponents();

            base.Unload();
        }

        private void GetFunctionalPanelProperties()
        {
     
            // The kernel is reread on every build, but the functions manager is only read while
            // still null.
            this.kernel = (IKernel)this.GetPropertyValue("KERNEL");

            if (this.functionsManager == null)
            {
                this.functionsManager = (RENLAVO.FM.Architecture.IFunctionsProvider)this.GetPropertyValue(_FunctionsManagerGuiPropertyId);
            }
        }

        private void GetExternalComponents()
        {
            string ownerId = (string)this.GetPropertyValue("UI_OWNER_ID_NAME_PROPERTY");

            // Gets topology information panel
            this.topologyInformationPanel.PSReferencedPanelId.identifierPanel = IdentificationPanel._TopologyInformationPanelGuiId;
            this.topologyInformationPanel.Dock = DockStyle.Fill;

            GetReferencedPanel(ownerId, this.topologyInformationPanel);

            // The "DeviceBitmap" name registered here is the id matched in
            // NotificationLinkedDataHasChanged.
            this.Linker.RegisterLink("DeviceBitmap", kernel.DomainId +deviceBitmapAttributePath);



            if (this.topologyInformationPanel != null)
            {
                //Form Layout
                this.topologyInformationPanel.AutoSize = true;
                this.tableLayoutPanel.Controls.Add(this.topologyInformationPanel, _TopologyInformationPanelColumnIndex, _TopologyInformationPanelRowIndex);
            }


        }

        private void ReleaseExternalComponents()
        {
            string ownerId = (string)this.GetPropertyValue("UI_OWNER_ID_NAME_PROPERTY");
            // The link is removed before the referenced panel is released.
            this.Linker.UnRegisterLink("DeviceBitmap");
            if (this.topologyInformationPanel != null)
            {
                this.ReleaseReferencedPanel(ownerId, this.topologyInformationPanel);
            }
        }
        #endregion

        #region events
        private void editTopologyButton_Click(object sender, EventArgs eventArgs)
        {
            // Uses the kernel set in BuildLayout. Editing goes ahead only when the result array is
            // non-empty and its first element is true.
            object[] operationAllowedResults = kernel.ServicesManager.ExecuteInternalService("CheckOperationAllowed", new object[] { "EditTopology" });
            if ((operationAllowedResults.Length > 0) && ((bool)operationAllowedResults[0]))
            {
                this.functionsManager.ExecuteFunctionId("EditTopologyDialog",this);
            }
        }
        #endregion


        public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            if ((string)objectId == "DeviceBitmap")
            {
                // The bin path and the linked value are joined with a backslash.
                // FrameIdentification converts backslashes to the platform separator when it loads
                // the file. Ids other than "DeviceBitmap" are ignored.
                this.deviceBitmapFilePath = this.kernel.GetFullAbsoluteBinPath(".") + @"\"+newValue.ToString();
                this.identificationPanelContainer.SetDeviceBitmap(this.deviceBitmapFilePath);
            }
        }

        #region IAsynchronousServiceLauncher Members

        /// <summary>
        /// Asynchronous service results are ignored.
        /// </summary>
        void IAsynchronousServiceLauncher.NotifyAsynchronousServiceExecutionFinished(string serviceId, ArchitectureLayer.Services.IServiceOwner owner, object[] result)
        {

        }

        #endregion
    }
}
