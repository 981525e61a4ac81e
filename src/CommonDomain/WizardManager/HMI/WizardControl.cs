using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GUILibraryInterfaces;
using CommonDomain.WizardManager.Common;
using CommonDomain.WizardManager.Architecture;
using ArchitectureLayer.Architecture;
using CommonDomain.WizardManager.Resources;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Configurations;
using CommonDomain.WizardManager.Attributes;
using GUILibraryInterfaces.FunctionalPanel;
using GUILibraryInterfaces.DialogBox;
using Syncfusion.Windows.Forms.Tools;

namespace CommonDomain.WizardManager.HMI
{
    #region INTERFACE

    /// <summary>
    /// Wizard dialog box used by the GUILibrary to host the wizard pages.
    /// </summary>
    public partial class WizardControl : PSDialogBoxGeneric, IWizardControl, IWizardData
    {

        #region __Constant______________________________________________________


        /// <summary>
        /// When a Button Is Clicked on the WizardControl the Result object is set
        /// with this fixed index and the ButtonIndex is the indicator 
        /// of the button that was pressed. This index can be used by the consumer of the WizardControl
        /// to figure out which button was pressed.
        /// </summary>
        public const int BUTTON_DIALOG_CLICKED_INDEX = 0;
        #endregion 

        #region PrivateVariablesandObjects_____________________________________

        #region  IWizzardControl Methods

        /// <summary>
        /// Initializes the wizard control.
        /// </summary>
        /// <param name="configuration">Unused; the configuration is read from the control's properties.</param>
        /// <param name="iWizardProvider">Unused; the wizard provider is read from the control's properties.</param>
        [Obsolete("Use InitializeWizardControl()")]
        public void InitializeWizardControl(IConfiguration configuration, IWizardProvider iWizardProvider)
        {
            // Calls from a worker thread are re-entered on the UI thread. Invoke blocks until the
            // work finishes there.
            if (InvokeRequired)
            {
                InvokeInitializeWizardControl invoke = new InvokeInitializeWizardControl(this.InitializeWizardControl);
                Invoke(invoke, new object[] { configuration, iWizardProvider });
            }
            else
            {
                if (objWizardController == null)
                {
                    objWizardController = new WizardController();
                }

                // The parameters passed in are always replaced by the control's own properties;
                // they are kept only for the older signature.
                configuration = GetPropertyValue("iConfig") as IConfiguration;
                iWizardProvider = GetPropertyValue("iWizardProvider") as IWizardProvider;

                objWizardController.InitializeWizardInfo(iWizardProvider);
                IKernel iKernel = (IKernel)GetPropertyValue("KERNEL");
                if (iKernel != null)
                {
                    objWizardController.InitializeWizardParameters(configuration, new WizardController.KernelGetFullAbsoluteBitmapsPath(iKernel.GetFullAbsoluteBitmapsPath));
                }
                else
                {
                    objWizardController.InitializeWizardParameters(configuration, null);
                }
                SetWizardIcon(null);
            }
        }

        /// <summary>
        /// Load the Wizard panels
        /// </summary>
        /// <param name="wizardScreenCollection">Dictionary of wizard screens</param>
        public void LoadWizardPanel(Dictionary<string, FunctionalPanel> wizardScreenCollection)
        {
            if (InvokeRequired)
            {
                InvokeLoadWizardPanel invoke = new InvokeLoadWizardPanel(this.LoadWizardPanel);
                Invoke(invoke, new object[] { wizardScreenCollection });
            }
            else
            {
                // An empty collection loads nothing. The page dictionary stays null, and
                // OnWizardBuildLayout then does nothing.
                if (wizardScreenCollection.Count > 0)
                {
                    LoadWizardControl(wizardScreenCollection);
                }
            }
        }

        /// <summary>
        /// This method returns the Wizard Screen ID and path to the wizard screen.
        /// This method returns a list of all the Wizard Screens ids and its path
        /// </summary>
        /// <returns>List of all the wizard screens as given in the xml.
        /// <example>
        /// <code>
        /// Dictionary[] - key page id
        ///              - value path of the file (XML or FUSION)         
        /// </code>
        /// </example>
        /// </returns>
        public Dictionary<string, string> GetWizardScreens()
        {
            // This is valid only after InitializeWizardControl has created the controller.
            return objWizardController.GetWizardScreensList();
        }

        /// <summary>
        /// UnLoad the Wizard control from memory.
        /// </summary>
        /// <param name="configuration">Configuration object used to store and retreive
        /// user data from previous wizard sessions. NULL can be passed in to disable this feature.</param>
        [Obsolete("Use UnLoadWizardControl()")]
        public void UnLoadWizardControl(IConfiguration configuration)
        {
            if (InvokeRequired)
            {
                InvokeUnLoadWizardControl invoke = new InvokeUnLoadWizardControl(this.UnLoadWizardControl);
                Invoke(invoke, new object[] { configuration });
            }
            else
            {
                // Unlike the parameterless overload, this one uses the configuration passed in
                // rather than the "iConfig" property.
                objWizardController.UnInitializeWizardParameters(configuration);

                if (WizardPageCollection != null)
                    WizardPageCollection.Clear();

                foreach (WizardControlPage wPage in this.syncFusionWizardControl.WizardPages)
                {
                    this.syncFusionWizardControl.RemovePage(wPage);
                }

                pageSequenceControl1.UnloadSequence();
            }
        }

        #endregion

        /// <summary>
        /// Wizard parameters of the loaded wizard.
        /// </summary>
        private IWizardParameters iParams;

        /// <summary>
        /// Controller handling the wizard logic.
        /// </summary>
        private WizardController objWizardController;

        /// <summary>
        /// Dictionary for keeping track of names
        /// </summary>
        private Dictionary<string, WizardControlPage> WizardPageCollection = null;
        #endregion

        #region DelegateMethods_________________________________________________

        private delegate void InvokeInitializeWizardControl(IConfiguration configuration, IWizardProvider iWizardProvider);
        private delegate void InvokeLoadWizardPanel(Dictionary<string, FunctionalPanel> wizardScreenCollection);
        private delegate void InvokeUnLoadWizardControl(IConfiguration configuration);
        #endregion 
        #endregion //END Private variables and Objects

        #region Constructor_____________________________________________________

        /// <summary>
        /// Wizard Control Constructor.
        /// </summary>
        public WizardControl()
        {
            InitializeComponent();
        }

        #endregion 

        #region Properties
        /// <summary>
        /// This function is used to return the wizard info object
        /// to map it back to the consumer app.
        /// </summary>
        public virtual object[] UserData
        {
            get
            {
                // Result must hold at least one element: slot BUTTON_DIALOG_CLICKED_INDEX carries
                // the button code and the rest is user data. For example, Result {1, a, b} yields
                // {a, b}, and a one-element Result yields an empty array.
                object[] o = new object[Result.Length - 1];
                if (Result.Length > 1)
                {
                    System.Array.Copy(Result, 1, o, 0, Result.Length - 1);
                }


                return o;
            }
        }
        #endregion //END Properties

        #region MethodsInherits_________________________________________________
        # region IWizardData
        /// <summary>
        /// Return user data
        /// </summary>
        /// <returns></returns>
        public object[] GetUserData()
        {
            return this.UserData;
            
        }
        #endregion
        # region  PSDialogBoxGeneric
        /// <summary>
        /// Build Layout for Control
        /// </summary>
        /// <param name="context"></param>
        public override void BuildLayout(string context)
        {            
            // The base layout is built before the pages are loaded into it. The initial page is
            // selected only after loading.
            base.BuildLayout(context);
            InitializeWizardControl();
            OnWizardBuildLayout();
        }

        /// <summary>
        /// Unload from GUILibrary
        /// </summary>
        public override void Unload()
        {
            // Pages and parameters are released before the base class unloads the dialog.
            UnLoadWizardControl();
            base.Unload();
        }
        #endregion

        #endregion //END Methods

        #region MethodPrivate___________________________________________________

        /// <summary>
        /// Initializes the internal parameters and the wizard icon,
        /// then loads the wizard pages and sizes the control.
        /// </summary>
        public void InitializeWizardControl()
        {
            // The work is marshalled onto the UI thread and the caller waits. Everything below
            // runs on the UI thread only.
            if (this.InvokeRequired)
            {
                MethodInvoker invokeMethod = delegate { InitializeWizardControl(); };
                this.Invoke(invokeMethod);
                return;
            }

            if (objWizardController == null)
            {
                objWizardController = new WizardController();
            }         

            IConfiguration configuration = GetPropertyValue("iConfig") as IConfiguration;
            IWizardProvider iWizardProvider = GetPropertyValue("iWizardProvider") as IWizardProvider;

            objWizardController.InitializeWizardInfo(iWizardProvider);

            IKernel iKernel = (IKernel)GetPropertyValue("KERNEL");
            if (iKernel != null)
            {
                objWizardController.InitializeWizardParameters(configuration, new WizardController.KernelGetFullAbsoluteBitmapsPath(iKernel.GetFullAbsoluteBitmapsPath));
            }
            else
            {
                objWizardController.InitializeWizardParameters(configuration, null);                
            }
            
            SetWizardIcon(null);

            //Needed for sizing
            int width  = Constants._WIZARD_BANNERS_MINIMUM_WIDTH;
            int height = 0 ;

            //load the wizard pages
            Dictionary<string, string> wizardScreens = GetWizardScreens();
            Dictionary<string, FunctionalPanel > wizardPanelCollection = new Dictionary<string,FunctionalPanel>();

            foreach (string key in wizardScreens.Keys)
            {
                // Screens whose path does not yield a FunctionalPanel are skipped and never become
                // wizard pages.
                FunctionalPanel functionalPanel = GetPanel(wizardScreens[key]) as FunctionalPanel;
                WizardPage wizardPage = functionalPanel as WizardPage;

                if (functionalPanel != null)
                {
                    // Each panel builds its layout first, so its MinimumSize is final before it
                    // takes part in sizing the wizard.
                    functionalPanel.BuildLayout(string.Empty);
                    width = Math.Max(width, functionalPanel.MinimumSize.Width);
                    height = Math.Max(height, functionalPanel.MinimumSize.Height);
                    wizardPanelCollection.Add(@key, functionalPanel);

                    // The page receives the configuration under its own page id.
                    functionalPanel.SetPropertyValue(key, configuration);
                }

                if (wizardPage != null)
                {
                    // This gives each page a way back to the wizard's current user data through
                    // IWizardData.
                    wizardPage.WizardData = this; 
                }
            }              

            LoadWizardPanel(wizardPanelCollection);

            //AUTOSIZE THE WIZARD CONTROL.
            width = Math.Max(this.Size.Width, width);
            // 137 is the height the wizard adds around a page in the designer layout: a 96 pixel
            // banner plus the 41 pixels left below the 463 pixel page container (600 - 96 - 463).
            // A tallest page minimum height of 500 gives 637. The control only ever grows here and
            // never shrinks below its current size.
            height = Math.Max(this.Size.Height, (height + Constants._WIZARD_BANNERS_TOTAL_HEIGHT));
            this.Size = new Size(width, height);
        }

        /// <summary>
        /// Unloads the wizard parameters and removes the wizard pages.
        /// </summary>
        public void UnLoadWizardControl()
        {
            if (this.InvokeRequired)
            {
                MethodInvoker invokeMethod = delegate { UnLoadWizardControl(); };
                this.Invoke(invokeMethod);
                return;
            }

            // The configuration is read from the same "iConfig" property used at initialisation,
            // so saved user choices go back to the same place.
            IConfiguration configuration = GetPropertyValue("iConfig") as IConfiguration;
            objWizardController.UnInitializeWizardParameters(configuration);

            if (WizardPageCollection != null)
                WizardPageCollection.Clear();

            foreach (WizardControlPage wPage in this.syncFusionWizardControl.WizardPages)
            {
                this.syncFusionWizardControl.RemovePage(wPage);
            }

            pageSequenceControl1.UnloadSequence();
        }
        #region LoadingMethods

        /// <summary>
        /// This function loads the wizardscreens and sets the wizard parameters.
        /// </summary>
        /// <param name="wizardScreenCollection">A dictionary containing the wizard panels to load</param>
        private void LoadWizardControl(Dictionary<string, FunctionalPanel> wizardScreenCollection)
        {
            //Validate
            if (wizardScreenCollection == null)
            {
                return;
            }

            if (WizardPageCollection == null)
            {
                WizardPageCollection = new Dictionary<string, WizardControlPage>();
            }

            // Banner styling is applied even if the parameters below turn out to be missing.
            LoadBannerSettings();

            //load the parameters
            iParams = objWizardController.GetWizardParameterInstance();
            // Without parameters no page can be configured, so pages, labels and selection are all
            // left untouched.
            if (iParams == null)
            {
                //DON'T CONTINUE
                return;
            }

            this.syncFusionWizardControl.BackButton.Text = iParams.BackLabel;
            this.syncFusionWizardControl.NextButton.Text = iParams.NextLabel;
            this.syncFusionWizardControl.CancelButton.Text = iParams.CancelLabel;
            this.syncFusionWizardControl.FinishButton.Text = iParams.FinishLabel;
            this.syncFusionWizardControl.HelpButton.Text = iParams.HelpLabel;

            IWizardAttributes wizardAttributes;

            //Load wizard board.
            Dictionary<string, string> sequenceLabel = new Dictionary<string, string>();
            WizardControlPage wizardControlPage;
            foreach (KeyValuePair<string, FunctionalPanel> keyValue in wizardScreenCollection)
            {
                if (keyValue.Value != null)
                {
                    #region Create Wizard Page
                    //Attach panel to Tab Page

                    keyValue.Value.Dock = System.Windows.Forms.DockStyle.Fill;
                    wizardControlPage = new WizardControlPage();
                    wizardControlPage.Controls.Add(keyValue.Value);
                    wizardControlPage.Name = keyValue.Key;
                    #endregion

                    #region Page and Sequence tag properties
                    //Find out the WizardAttribute for this cooresponding page in the iParams.WizardPageParameterCollection
                    wizardAttributes = iParams.WizardPageParamterCollection[wizardControlPage.Name];

                    sequenceLabel.Add(keyValue.Key, wizardAttributes.SequenceLabel);
                    #endregion

                    #region NextBackCancelFinish Buttons
                    wizardControlPage.BackVisible = wizardAttributes.BackButton;
                    wizardControlPage.NextVisible = wizardAttributes.NextButton;
                    wizardControlPage.CancelVisible = wizardAttributes.CancelButton;
                    wizardControlPage.FinishVisible = wizardAttributes.FinishButton;

					// On pages that show Finish, Cancel is not laid over the Finish button, so
					// both stay usable.
					if (wizardAttributes.FinishButton)
					{
							wizardControlPage.CancelOverFinish = false;
					}


                    #endregion

                    this.syncFusionWizardControl.AddPage(wizardControlPage);
                    // Add throws on a page id already present. A second load therefore needs
                    // UnLoadWizardControl first, which clears this dictionary.
                    WizardPageCollection.Add(@keyValue.Key, wizardControlPage);
                }
            }

            //Select the initial page
            this.syncFusionWizardControl.SelectedWizardPage = WizardPageCollection[iParams.InitialPage];

            SetSelectedPageProperties(iParams.InitialPage);
            ReSetSyncFusionWizardProperties(iParams.InitialPage);

            pageSequenceControl1.LoadSequence(sequenceLabel);

            pageSequenceControl1.SetCurrentPage(((WizardControlPage)this.syncFusionWizardControl.SelectedPage).Name);
        }

        /// <summary>
        /// Selects the initial page once the layout has been built.
        /// </summary>
        private void OnWizardBuildLayout()
        {
            // This runs after InitializeWizardControl, so the initial page is selected again. Only
            // here is the controller told about the Init action, once the pages exist.
            if (WizardPageCollection != null  )
            {
                //Select the initial page
                this.syncFusionWizardControl.SelectedWizardPage = WizardPageCollection[iParams.InitialPage];

                SetSelectedPageProperties(iParams.InitialPage);
                ReSetSyncFusionWizardProperties(iParams.InitialPage);

                pageSequenceControl1.SetCurrentPage(((WizardControlPage)this.syncFusionWizardControl.SelectedPage).Name);
                // The controller returns the user data to keep. That result is written back rather
                // than the array passed in.
                SetUserData(objWizardController.OnAfterAction(CommonDomain.WizardManager.Common.ACTIONTYPE.Init, ((WizardControlPage)this.syncFusionWizardControl.SelectedPage).Name, UserData));
            }
        }
        
        /// <summary>
        /// This fuction sets the WizardControl's window icon.
        /// </summary>
        private void SetWizardIcon(Image value)
        {
            // Banner lookups go by the picture box name. If the banner has no children or no such
            // box, the icon is left alone.
            if (this.syncFusionWizardControl.BannerPanel.Controls.Count < 1)
            {
                return;
            }

           

            if (this.syncFusionWizardControl.BannerPanel.Controls[this.pictureBox1.Name] == null)
            {
                return;
            }

            PictureBox wizIconPictureBox = (PictureBox)this.syncFusionWizardControl.BannerPanel.Controls[ this.pictureBox1.Name ];
            wizIconPictureBox.BackColor = Color.Transparent;
            wizIconPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            wizIconPictureBox.BorderStyle = BorderStyle.None;
            
            //If value is empty then lets set the system icon.
            if (value == null)
            {
                //If this value is set then do not do anything.
                if (wizIconPictureBox.Image == null)
                {
                    wizIconPictureBox.Image = WizardRes.WizardTemp;
                }
            }
            else
            {
                wizIconPictureBox.Image = value;
            }
            
        }

        /// <summary>
        /// Sets the Banner panel Control attributes.
        /// </summary>
        private void LoadBannerSettings()
        {         
            // These indexes follow the order in which the designer adds the banner children:
            // description, title, then the step indicator. The picture box comes fourth and gets
            // its transparency in SetWizardIcon instead. Reordering the designer's Controls.Add
            // calls changes what is made transparent.
            this.syncFusionWizardControl.BannerPanel.Controls[0].BackColor = Color.Transparent;
            this.syncFusionWizardControl.BannerPanel.Controls[1].BackColor = Color.Transparent;
            this.syncFusionWizardControl.BannerPanel.Controls[2].BackColor = Color.Transparent;
            this.syncFusionWizardControl.BannerPanel.Border3DStyle = Border3DStyle.Flat;

            Color[] colors = new Color[2];
            colors[0] = Color.Gainsboro;
            colors[1] = Color.White;

            //colors in the bitmap order in which we need go in the banner.
            Syncfusion.Drawing.BrushInfoColorArrayList brushInfoColorArrayList = new Syncfusion.Drawing.BrushInfoColorArrayList(colors);
            // BrushInfoColor's gradient style decides how the color will be blended. 
            Syncfusion.Drawing.BrushInfo brushInfo = new Syncfusion.Drawing.BrushInfo(Syncfusion.Drawing.GradientStyle.Vertical, brushInfoColorArrayList);
            // apply the BrushInfo to the BackgroundColor of the BannerPanel.
            this.syncFusionWizardControl.BannerPanel.BackgroundColor = brushInfo;
        }

        /// <summary>
        /// Resets the wizard buttons as per the wizard parameters.
        /// </summary>
        /// <param name="pageId"></param>
        private void ReSetSyncFusionWizardProperties(string pageId)
        {
            #region Localize buttons.

            // iParams may still be null if this runs before LoadWizardControl has fetched the
            // parameters.
            if (iParams == null)
            {
                iParams = objWizardController.GetWizardParameterInstance();
            }

            IWizardAttributes wizardAttributes = iParams.WizardPageParamterCollection[pageId];

            this.syncFusionWizardControl.BackButton.Text = iParams.BackLabel;
            this.syncFusionWizardControl.NextButton.Text = iParams.NextLabel;
            this.syncFusionWizardControl.CancelButton.Text = iParams.CancelLabel;
            this.syncFusionWizardControl.FinishButton.Text = iParams.FinishLabel;
            this.syncFusionWizardControl.HelpButton.Text = iParams.HelpLabel;

            #endregion
            
            #region Image for the Banner
            // The page bitmap wins. Otherwise the image from the previous page stays, and the
            // default is shown only when nothing is set yet.
            if (wizardAttributes.PageBitmap != null)
            {
                (
                  (PictureBox)this.syncFusionWizardControl.BannerPanel.Controls[this.pictureBox1.Name]
                ).Image = wizardAttributes.PageBitmap;
            }
            else if (( (PictureBox)this.syncFusionWizardControl.BannerPanel.Controls[this.pictureBox1.Name] ).Image == null)
            {
                (
                  (PictureBox)this.syncFusionWizardControl.BannerPanel.Controls[this.pictureBox1.Name]
                ).Image = WizardRes.WizardTemp;
            }
            #endregion

            #region Help Button + Page help keyword
            // Help is enabled only when both a wizard help path and a keyword for this page are
            // present.
            if (string.IsNullOrEmpty(iParams.HelpPath) || string.IsNullOrEmpty(wizardAttributes.HelpKeyword))
            {
                this.syncFusionWizardControl.HelpButton.Enabled = false;
            }
            else
            {
                this.syncFusionWizardControl.HelpButton.Enabled = true;
            }
            #endregion
        }

        /// <summary>
        /// Sets the WizardControl's center page attributes.
        /// </summary>
        private void SetSelectedPageProperties(string PageId)
        {
            IWizardAttributes wizardAttributes = iParams.WizardPageParamterCollection[PageId];

            psLabelTitle.Text       = wizardAttributes.Title;
            psLabelDescription.Text = wizardAttributes.Description;

            SetWizardIcon(wizardAttributes.PageBitmap);
        }

        #endregion LoadingMethods

        #region EventMethods

        #region Wizard_Events_________

        /// <summary>
        /// This method is called by Syncfusion Wizard Control.
        /// All the next functionality is called from here.
        /// </summary>
        void syncFusionWizardControl_BeforeNext(object sender, CancelEventArgs e)
        {
            // Without a selected page there is no page id to hand the controller, so navigation is
            // refused.
            if(this.syncFusionWizardControl.SelectedPage  == null)
            {
                e.Cancel = true;
                return;
            }

            // The controller may set e.Cancel to veto the move, for example on failed validation.
            // It is checked right after so no target page is chosen for a refused step.
            objWizardController.OnBeforeAction(e, ACTIONTYPE.Next, ((WizardControlPage)this.syncFusionWizardControl.SelectedPage).Name, this.UserData);
            if (e.Cancel)
            {
                return;
            }

            //Figure out the Next page to navigate to.
            string next_pageId = objWizardController.GetPageActionId(PAGEACTION.Next, ((WizardControlPage)this.syncFusionWizardControl.SelectedPage).Name);
            // An empty or null next id from the controller keeps the wizard on the current page.
            if (string.IsNullOrEmpty(next_pageId))
            {
                e.Cancel = true;
                return;
            }
            ((WizardControlPage)this.syncFusionWizardControl.SelectedPage).NextPage = WizardPageCollection[next_pageId];
        }

        /// <summary>
        /// This method is called by Syncfusion Wizard Control.
        /// All the back functionality is called from here.
        /// </summary>
        void syncFusionWizardControl_BeforeBack(object sender, CancelEventArgs e)
        {
            if (this.syncFusionWizardControl.SelectedPage == null)
            {
                e.Cancel = true;
                return;
            }

            objWizardController.OnBeforeAction(e, ACTIONTYPE.Back, ((WizardControlPage)this.syncFusionWizardControl.SelectedPage).Name, this.UserData);
        }

        /// <summary>
        /// This method is called by Syncfusion Wizard Control.
        /// All the Validation functionality is called from here.
        /// </summary>
        void syncFusionWizardControl_BeforeFinish(object sender, CancelEventArgs e)
        {
            if (this.syncFusionWizardControl.SelectedPage == null)
            {
                e.Cancel = true;
                return;
            }
            objWizardController.OnBeforeAction(e, ACTIONTYPE.Finish, ((WizardControlPage)this.syncFusionWizardControl.SelectedPage).Name, this.UserData);
        }

        #endregion


        #region Back_Next_Cancel_Finish_Help_Events_________
        /// <summary>
        /// This function calls the OnAfter module of the necessary page as well as
        /// sets the relevant page to the selected page.
        /// </summary>
        void syncFusionWizardControl_BackButton_Click(object sender, EventArgs e)
        {
            if (this.syncFusionWizardControl.SelectedPage  == null)
            {
                return;
            }

            // The banner, step indicator and button texts are all refreshed from the page selected
            // when the click is handled. The same page id then goes to the controller.
            pageSequenceControl1.SetCurrentPage(((WizardControlPage)this.syncFusionWizardControl.SelectedPage).Name);
            SetSelectedPageProperties(((WizardControlPage)this.syncFusionWizardControl.SelectedPage).Name);
            ReSetSyncFusionWizardProperties(((WizardControlPage)this.syncFusionWizardControl.SelectedPage).Name);
            SetUserData(objWizardController.OnAfterAction(ACTIONTYPE.Back, ((WizardControlPage)this.syncFusionWizardControl.SelectedPage).Name, this.UserData));
        }

        /// <summary>
        /// This function calls the OnAfter module of the necessary page as well as
        /// sets the relevant page to the selected page.
        /// </summary>
        void syncFusionWizardControl_NextButton_Click(object sender, EventArgs e)
        {
            if (this.syncFusionWizardControl.SelectedPage == null)
            {
                return;
            }

            pageSequenceControl1.SetCurrentPage(((WizardControlPage)this.syncFusionWizardControl.SelectedPage).Name);
            SetSelectedPageProperties(((WizardControlPage)this.syncFusionWizardControl.SelectedPage).Name);
            ReSetSyncFusionWizardProperties(((WizardControlPage)this.syncFusionWizardControl.SelectedPage).Name);
            SetUserData(objWizardController.OnAfterAction(ACTIONTYPE.Next, ((WizardControlPage)this.syncFusionWizardControl.SelectedPage).Name, this.UserData));
        }

        /// <summary>
        /// This function calls the OnAfter module of the necessary page 
        /// </summary>
        void syncFusionWizardControl_CancelButton_Click(object sender, EventArgs e)
        {
            if (this.syncFusionWizardControl.SelectedPage == null)
            {
                return;
            }
            // The controller gets the last chance to change the user data before the dialog
            // closes.
            SetUserData(objWizardController.OnAfterAction(ACTIONTYPE.Cancel, ((WizardControlPage)this.syncFusionWizardControl.SelectedPage).Name, this.UserData));
            Result[BUTTON_DIALOG_CLICKED_INDEX] = 0;
            // The consumer tells Cancel from Finish by Result[BUTTON_DIALOG_CLICKED_INDEX]: 0
            // here, 1 in the Finish handler.
            this.CloseDialogBox();
        }

        /// <summary>
        /// This function calls the OnAfter module of the necessary page as well as
        /// exits the wizard.
        /// </summary>
        void syncFusionWizardControl_FinishButton_Click(object sender, EventArgs e)
        {
            if (this.syncFusionWizardControl.SelectedPage == null)
            {
                return;
            }
            SetUserData(objWizardController.OnAfterAction(ACTIONTYPE.Finish, ((WizardControlPage)this.syncFusionWizardControl.SelectedPage).Name, this.UserData));
            Result[BUTTON_DIALOG_CLICKED_INDEX] = 1;
            this.CloseDialogBox();
        }

        /// <summary>
        /// This function calls the OnAfter module of the necessary page
        /// </summary>
        void syncFusionWizardControl_HelpButton_Click(object sender, EventArgs e)
        {
            if (this.syncFusionWizardControl.SelectedPage == null)
            {
                return;
            }
            
            // Help does not navigate or close the dialog; only the controller is notified.
            SetUserData(objWizardController.OnAfterAction(ACTIONTYPE.Help, ((WizardControlPage)this.syncFusionWizardControl.SelectedPage).Name, this.UserData));
        }

        #endregion

        #endregion

    }
    #endregion 
}
