/*
 * Drives the auto-tune tab of the servo drive GUI, which swaps tuning sub-panels into one cell of
 * a table layout and shows or hides the tuning buttons depending on whether the drive grants
 * exclusive access. Configuration resolves the drive attributes and the opmode panel. When the
 * KERNEL property arrives, the GUI manager is looked up and the exclusive-access link is
 * registered, and that link's notifications drive the button row. A button press or SelectAutoTune
 * unloads the current sub-panel, loads the chosen one and forces the auto-tune opmode panel to the
 * matching tune type. A post-tune status of 2 switches to the global gain screen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Attributes;
using static GUILibraryInterfaces.Common.PropertyModel;
using GUILibraryInterfaces.BaseClassContainer;
using Servo4CommandServices;
using Servo4.Zones;
using System.Runtime.CompilerServices;
using Servo4utils;
using Servo4utils.Services;
using Servo4.OpModes.AutoTune;
using Servo4.OpModes;
using ParametersManager;
using RENLAVO.SysDev.Architecture;
using GUIManager.Architecture;
using Servo4CommonUtils;

namespace Servo4.TabPanel
{
    /// <summary>
    /// Tab zone that owns the auto-tune sub-panels and acts as their loader, so that a loaded
    /// screen can call ChangeScreen on it.
    /// </summary>
    public class AutoTuneTabPanel : CommandZone, IAutoTuneTabPanelLoader
    {
        #region Private Fields

        /// <summary>
        /// Parameter-model path of the active control mode attribute, read from the drive device
        /// model in InitializeFromConf.
        /// </summary>
        protected const string ACTIVECONTROLMODE_PATH = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P11_42|ATB#Value";
        /// <summary>
        /// Parameter-model path of the post-tune status attribute, whose value changes are watched
        /// to detect the end of a tuning run.
        /// </summary>
        protected const string POSTTUNESTATUS_PATH = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_30|ATB#Value";
        /// <summary>
        /// Link id registered in RetrieveObjects and matched by identity in
        /// NotificationLinkedDataHasChanged.
        /// </summary>
        private const string EXCLUSIVE_ACCESS = "ExclusiveAccess";

        private volatile bool autotuneOpModeActive;

        /// <summary>
        /// Sub-panel now shown in the layout's third row; it is replaced on every ChangeScreen.
        /// </summary>
        private AutoTuneTabSubPanel currentScreen;
        /// <summary>
        /// True between BuildLayout and DestroyLayout; SelectAutoTune does nothing while it is
        /// false. It is volatile because it may be read off the UI thread.
        /// </summary>
        private volatile bool displayed;
        private IGUIManagerPort guiManager;
        /// <summary>
        /// Set only from the exclusive-access link; while false, the tuning buttons are replaced by
        /// the read-only text box and tune selection is refused.
        /// </summary>
        private bool hasExclusiveAccess = false;
        private OpModePanel opModeAutoTunePanel;
        /// <summary>
        /// Set just before forcing the opmode panel, so the next AUTOTUNE_OPMODE_ACTIVE property
        /// does not reset the screen back to the description.
        /// </summary>
        private bool opModeWasForced = false;
        private IAttribute activeControlModeAttribute;
        private IAttribute postTuneStatusAttribute;

        #endregion Private Fields


        #region Public Constructors

        public AutoTuneTabPanel()
        {
            InitializeComponent();
        }

        #endregion Public Constructors


        #region Private Enums

        /// <summary>
        /// Panel ids passed to GetPanel to fetch each tuning screen.
        /// </summary>
        private class AutotuneTabPanelScreen
        {
            #region Public Fields

            // Opmode panel ids
            public const string EASY = "AutoTuneTabPanelEasy";
            public const string COMFORT = "AutoTuneTabPanelComfort";
            public const string MACHINECYCLE1 = "AutoTuneTabPanelMachineCycle1";
            public const string MACHINECYCLE2 = "AutoTuneTabPanelMachineCycle2";
            public const string DESCRIPTION = "AutoTuneTabPanelDescription";
            public const string GLOBALGAINADJ = "AutoTuneTabPanelGlobalGainAdj";

            #endregion Public Fields
        }

        #endregion Private Enums


        #region Public Methods

        /// <summary>
        /// Marks the tab as displayed before the base layout is built, then always resets to the
        /// description screen.
        /// </summary>
        public override void BuildLayout(string context)
        {
            this.displayed = true;

            base.BuildLayout(context);

            this.UpdateHMI();
        }

        /// <summary>
        /// Unload must come first: LoadScreen adds the new screen to the same layout cell, row 2
        /// column 0, that the old one held.
        /// </summary>
        public void ChangeScreen(string newPanelId)
        {
            this.UnloadCurrentScreen();

            this.LoadScreen(newPanelId);
        }

        /// <summary>
        /// Unloads the shown screen before the references are dropped, and detaches the post-tune
        /// handler so the attribute no longer calls back into a destroyed panel.
        /// </summary>
        public override void Destroy()
        {
            this.UnloadCurrentScreen();

            this.opModeAutoTunePanel = null;
            this.guiManager = null;

            if (null != this.postTuneStatusAttribute)
            {
                this.postTuneStatusAttribute.ValueChanged -= postTuneStatusAttribute_ValueChanged;
                this.postTuneStatusAttribute = null;
            }

            base.Destroy();
        }

        public override void DestroyLayout()
        {
            this.displayed = false;

            base.DestroyLayout();
        }

        public override void InitializeFromConf(IConfiguration zoneConf, ICommandPanel cmdPanel, ICommandManager cmdManager)
        {
            base.InitializeFromConf(zoneConf, cmdPanel, cmdManager);
            // The generic main area is hidden and the table layout is brought to the front, so
            // that only the tab's own controls show.
            SetVisibleControl(this.mainArea, false);
            this.controlsLayout.BringToFront();
            this.opModeAutoTunePanel = base.GetPanel("AutoTunePanel") as OpModePanel;

            // activeControlMode attribute
            this.activeControlModeAttribute = this.commandManager.DriveDevicePM.GetAttribute(ACTIVECONTROLMODE_PATH);

            // Add a listener for tune finish
            if (null == this.postTuneStatusAttribute)
            {
                // postTuneStatus attribute
                this.postTuneStatusAttribute = this.commandManager.DriveDevicePM.GetAttribute(POSTTUNESTATUS_PATH);

                // Add a listener for tune finish
                if (null != this.postTuneStatusAttribute)
                {
                    // The outer null check means repeated initialisation subscribes only once.
                    this.postTuneStatusAttribute.ValueChanged += new IAttributeValueChangedHandler(this.postTuneStatusAttribute_ValueChanged);
                }
            }

            // The tab starts on the description screen, with the machine-cycle buttons shown or
            // hidden according to IsAutotuneMethodSupported.
            this.UpdateHMI();
        }

        /// <summary>
        /// Can be raised from the attribute's own thread; ChangeScreen copes because LoadScreen and
        /// UnloadCurrentScreen each marshal to the UI thread.
        /// </summary>
        private void postTuneStatusAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            if (null != this.postTuneStatusAttribute)
            {
                // A value that cannot be converted to a 64-bit integer is ignored and leaves the
                // screen unchanged.
                ConvertionResult result = Converters.GetInt64ValueInvariant(this.postTuneStatusAttribute.AsObject());
                if (result.Success)
                {
                    // Post tune status 2: tuning finished
                    if ((2 == result.Value) && this.hasExclusiveAccess)
                    {
                        // Move to the global gain adjustment screen
                        this.SelectGlobalGainAdj();
                    }
                }
            }
        }

        /// <summary>
        /// Receives the linked exclusive-access value registered in RetrieveObjects; other ids are
        /// ignored.
        /// </summary>
        public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            // ReferenceEquals compares identity, not content, so the id must be the
            // EXCLUSIVE_ACCESS instance itself.
            if (object.ReferenceEquals(objectId, EXCLUSIVE_ACCESS))
            {
                ConvertionResult result = Converters.GetInt64ValueInvariant(newValue);

                // Any value that fails conversion counts as no access. For example, 1 gives false
                // and 2 gives true.
                this.hasExclusiveAccess = false;
                if (result.Success)
                {
                    // Values above 1 grant exclusive access
                    if (result.Value > 1)
                    {
                        this.hasExclusiveAccess = true;
                    }
                }

                // Runs on every notification, including unchanged ones, so the button row always
                // reflects the latest value.
                this.updateActionButtons(this.hasExclusiveAccess);
            }
        }

        /// <summary>
        /// Entry point used from outside the tab. It is refused while the tab is hidden or without
        /// exclusive access, and methods not listed in the switch are ignored.
        /// </summary>
        public void SelectAutoTune(AutotuneMethod newAutoTune)
        {
            if (false == this.displayed
                || false == this.hasExclusiveAccess)
            {
                return;
            }

            switch (newAutoTune)
            {
                case AutotuneMethod.easy:
                    this.SelectEasyTuning();
                    break;
                case AutotuneMethod.comfort:
                    this.SelectComfortTuning();
                    break;
                case AutotuneMethod.autoMachineCycle1:
                    this.SelectMachineCycleTuning(AutotuneTabPanelScreen.MACHINECYCLE1);
                    break;
                case AutotuneMethod.autoMachineCycle2:
                    this.SelectMachineCycleTuning(AutotuneTabPanelScreen.MACHINECYCLE2);
                    break;
            }
        }

        /// <summary>
        /// The base class handles the property first; only two property names get extra handling
        /// here.
        /// </summary>
        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            base.SetPropertyValue(propertyName, propertyValue);

            switch (propertyName)
            {
                case "AUTOTUNE_OPMODE_ACTIVE":
                    {
                        bool newValue = false;

                        try
                        {
                            // If the conversion throws, finally still stores false before the
                            // exception propagates, so a bad value reads as inactive.
                            newValue = Convert.ToBoolean(propertyValue);
                        }
                        finally
                        {
                            this.autotuneOpModeActive = newValue;
                        }

                        // Right after ForceAutoTunePanel, the opmode change is not allowed to
                        // reset the screen the user just chose; the flag is consumed by this one
                        // property update.
                        if (false == this.opModeWasForced)
                        {
                            this.UpdateHMI();
                        }
                        else
                        {
                            this.opModeWasForced = false;
                        }

                        break;
                    }
                case "KERNEL":
                    {
                        // RetrieveObjects needs kernel, so it is only run once the KERNEL
                        // property arrives; it runs on the panel's thread, where the link's first
                        // notification changes the buttons.
                        this.RetrieveObjects();

                        break;
                    }
            }
        }

        #endregion Public Methods


        #region Support Methods

        /// <summary>
        /// Only the easy and comfort methods are reported as supported. UpdateHMI uses this result
        /// to hide both machine-cycle buttons.
        /// </summary>
        public bool IsAutotuneMethodSupported(AutotuneMethod autotuneMethod)
        {
            bool isSupported = true;

            if (AutotuneMethod.autoMachineCycle1 == autotuneMethod || AutotuneMethod.autoMachineCycle2 == autotuneMethod)
            {
                isSupported = false;
            }

            return isSupported;
        }

        #endregion Support Methods


        #region Private Methods

        /// <summary>
        /// This does nothing if no GUI manager was found. In that case opModeWasForced stays false
        /// and the next opmode property update resets the screen.
        /// </summary>
        private void ForceAutoTunePanel()
        {
            if (null != this.guiManager)
            {
                // The flag is set before the request, so a property update raised during
                // SetFunctionalProperty already sees it.
                this.opModeWasForced = true;
                this.guiManager.SetFunctionalProperty("OpModeZone", "FORCEOPMODEPANEL", "AutoTunePanel");
            }
        }

        /// <summary>
        /// Fetches the screen by panel id and places it under the button row, spanning six columns;
        /// unknown ids or panels of another type load nothing.
        /// </summary>
        private void LoadScreen(string panelId)
        {
            if (this.InvokeRequired)
            {
                // Invoke is synchronous, so the screen is in place when ChangeScreen returns.
                this.Invoke(new Action<string>(this.LoadScreen), panelId);
            }
            else
            {
                // The loader link is set before BuildLayout, so the screen can call back into this
                // tab while building.
                AutoTuneTabSubPanel tuningScreen = base.GetPanel(panelId) as AutoTuneTabSubPanel;

                if (null != tuningScreen)
                {
                    tuningScreen.SetParent(this);

                    // Add a control in the table in its future position
                    this.controlsLayout.Controls.Add(tuningScreen, 0, 2);
                    this.controlsLayout.SetColumnSpan(tuningScreen, 6);
                    tuningScreen.Dock = DockStyle.Fill;

                    // Build the panel once it is in the table: its controls have their handles,
                    // so the drive's values that it asks for reach them on the UI thread
                    tuningScreen.BuildLayout(string.Empty);

                    // Store the current screen
                    this.currentScreen = tuningScreen;
                }
            }
        }

        /// <summary>
        /// Caches the GUI manager from the kernel's "System" device. If that device is missing,
        /// guiManager stays null and later lookups try again.
        /// </summary>
        private void RetrieveGUIManager()
        {
            if (null != this.guiManager)
            {
                return;
            }

            DeviceBrick deviceBrick = ServoUtils.GetDevice(this.kernel, "System");

            if (null != deviceBrick)
            {
                this.guiManager = deviceBrick.guiManager;
            }
        }

        /// <summary>
        /// Needs kernel, which is why SetPropertyValue calls it only for the KERNEL property.
        /// </summary>
        private void RetrieveObjects()
        {
            this.RetrieveGUIManager();
            // The link target is the drive's States/Command value under the kernel's domain id;
            // its changes arrive in NotificationLinkedDataHasChanged.
            this.Linker.RegisterLink(EXCLUSIVE_ACCESS, string.Format("{0}#DEV#Drive#DeviceModule.CD.ParameterModel|MDL#DeviceParameters|CFG#Main|CFG#States|PRM#Command|ATB#Value", kernel.DomainId));
        }

        /// <summary>
        /// The screen change comes first and the opmode panel is then told the tune type; without
        /// an opmode panel only the screen changes. The easy and machine-cycle variants follow the
        /// same order.
        /// </summary>
        private void SelectComfortTuning()
        {
            this.ChangeScreen(AutotuneTabPanelScreen.COMFORT);
            if (null != this.opModeAutoTunePanel)
            {
                this.ForceAutoTunePanel();
                this.opModeAutoTunePanel.SetPropertyValue("AUTOTUNETYPE", "Comfort");
            }
        }

        private void SelectEasyTuning()
        {
            this.ChangeScreen(AutotuneTabPanelScreen.EASY);
            if (null != this.opModeAutoTunePanel)
            {
                this.ForceAutoTunePanel();
                this.opModeAutoTunePanel.SetPropertyValue("AUTOTUNETYPE", "Easy");
            }
        }

        private void SelectMachineCycleTuning(string machineCycleScreenId)
        {
            this.ChangeScreen(machineCycleScreenId);
            if (null != this.opModeAutoTunePanel)
            {
                this.ForceAutoTunePanel();
                this.opModeAutoTunePanel.SetPropertyValue("AUTOTUNETYPE", "MachineCycle");
            }
        }

        /// <summary>
        /// Only the screen changes here; the opmode panel is not forced.
        /// </summary>
        private void SelectGlobalGainAdj()
        {
            this.ChangeScreen(AutotuneTabPanelScreen.GLOBALGAINADJ);
        }

        /// <summary>
        /// Takes the shown screen down and removes it from the layout cell so the next screen can
        /// take that cell.
        /// </summary>
        private void UnloadCurrentScreen()
        {
            if (this.InvokeRequired)
            {
                // Invoke waits for the UI thread, so the old screen is gone before LoadScreen
                // runs.
                this.Invoke(new Action(this.UnloadCurrentScreen), null);
            }
            else
            {
                if (null != this.currentScreen)
                {
                    // The layout is torn down before removal, while the control is still parented.
                    this.currentScreen.DestroyLayout();
                    this.controlsLayout.Controls.Remove(this.currentScreen);
                }
            }
        }

        /// <summary>
        /// Resets the tab to the description screen and sets the visibility of the machine-cycle
        /// buttons. Visibility survives updateActionButtons, which only moves the buttons in and
        /// out of the layout.
        /// </summary>
        private void UpdateHMI()
        {
            this.ChangeScreen(AutotuneTabPanelScreen.DESCRIPTION);

            bool autoCyle1IsVisible = this.IsAutotuneMethodSupported(AutotuneMethod.autoMachineCycle1);
            this.machineCycle1Bouton.Visible = autoCyle1IsVisible;

            bool autoCyle2IsVisible = this.IsAutotuneMethodSupported(AutotuneMethod.autoMachineCycle2);
            this.machineCycle2Bouton.Visible = autoCyle2IsVisible;
        }
        #endregion Private Methods

        private void button1_Click(object sender, EventArgs e)
        {
            // Switch to the Autotune opmode
            if (null != this.guiManager)
            {
                this.guiManager.SetFunctionalProperty("OpModeZone", "FORCEOPMODEPANEL", "AutoTunePanel");
            }
        }

        /// <summary>
        /// Executes the comfortButton Click event.
        /// </summary>
        /// <param name="sender">The comfortButton reference.</param>
        /// <param name="e">The event parameter.</param>
        private void comfortButton_Click(object sender, EventArgs e)
        {
            this.SelectComfortTuning();
        }

        /// <summary>
        /// The EasyButton Click event.
        /// </summary>
        /// <param name="sender">The EasyButton sender object.</param>
        /// <param name="e">The event parameter.</param>
        private void easybutton_Click(object sender, EventArgs e)
        {
            this.SelectEasyTuning();
        }

        /// <summary>
        /// Executes the machineCycle1Bouton Click event.
        /// </summary>
        /// <param name="sender">The machineCycle1Bouton reference.</param>
        /// <param name="e">The event parameter.</param>
        private void AutoTuneTabPanelMachineCycle1Button_Click(object sender, EventArgs e)
        {
            this.SelectMachineCycleTuning(AutotuneTabPanelScreen.MACHINECYCLE1);
        }

        /// <summary>
        /// Executes the machineCycle2Bouton Click event.
        /// </summary>
        /// <param name="sender">The machineCycle2Bouton reference.</param>
        /// <param name="e">The event parameter.</param>
        private void AutoTuneTabPanelMachineCycle2Button_Click(object sender, EventArgs e)
        {
            this.SelectMachineCycleTuning(AutotuneTabPanelScreen.MACHINECYCLE2);
        }

        /// <summary>
        /// Swaps row 0 of the layout between the four tuning buttons and the exclusive-access text
        /// box.
        /// </summary>
        private void updateActionButtons(bool hasExclusiveAccess)
        {
            if (this.InvokeRequired)
            {
                // BeginInvoke does not wait, so a notification thread is never blocked on the UI
                // thread.
                this.BeginInvoke(new Action<bool>(this.updateActionButtons), hasExclusiveAccess);
            }
            else
            {
                if (hasExclusiveAccess)
                {
                    // Buttons return to columns 1 to 4, the same cells InitializeComponent gave
                    // them.
                    this.controlsLayout.Controls.Remove(this.TextBoxExclusiveAccess);
                    this.controlsLayout.Controls.Add(this.machineCycle2Bouton, 4, 0);
                    this.controlsLayout.Controls.Add(this.machineCycle1Bouton, 3, 0);
                    this.controlsLayout.Controls.Add(this.comfortButton, 2, 0);
                    this.controlsLayout.Controls.Add(this.easyButton, 1, 0);
                }
                else
                {
                    this.controlsLayout.Controls.Remove(this.machineCycle2Bouton);
                    this.controlsLayout.Controls.Remove(this.machineCycle1Bouton);
                    this.controlsLayout.Controls.Remove(this.comfortButton);
                    this.controlsLayout.Controls.Remove(this.easyButton);
                    // Adding the text box to the layout moves it out of the panel's own controls,
                    // where InitializeComponent put it. It spans the four button columns.
                    this.controlsLayout.Controls.Add(this.TextBoxExclusiveAccess, 1, 0);
                    this.controlsLayout.SetColumnSpan(this.TextBoxExclusiveAccess, 4);
                }
            }
        }

        #region Components

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel controlsLayout;
        private System.Windows.Forms.Label tabTitleLabel;
        private System.Windows.Forms.Button separatorLine;
        private Syncfusion.Windows.Forms.ButtonAdv easyButton;
        private Syncfusion.Windows.Forms.ButtonAdv comfortButton;
        private Syncfusion.Windows.Forms.ButtonAdv machineCycle1Bouton;
        private System.Windows.Forms.TextBox TextBoxExclusiveAccess;
        private System.Windows.Forms.Label MyNameSpace;
        private Syncfusion.Windows.Forms.ButtonAdv machineCycle2Bouton;

        /// <summary>
        /// Disposes the designer container before the base class releases the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout: row 0 holds the title and the four buttons, and row 1 holds a
        /// five-column separator. The text box starts on the panel itself until updateActionButtons
        /// moves it. Texts and sizes come from the resource file.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoTuneTabPanel));
            this.controlsLayout = new System.Windows.Forms.TableLayoutPanel();
            this.tabTitleLabel = new System.Windows.Forms.Label();
            this.easyButton = new Syncfusion.Windows.Forms.ButtonAdv();
            this.comfortButton = new Syncfusion.Windows.Forms.ButtonAdv();
            this.machineCycle1Bouton = new Syncfusion.Windows.Forms.ButtonAdv();
            this.machineCycle2Bouton = new Syncfusion.Windows.Forms.ButtonAdv();
            this.separatorLine = new System.Windows.Forms.Button();
            this.TextBoxExclusiveAccess = new System.Windows.Forms.TextBox();
            this.MyNameSpace = new System.Windows.Forms.Label();
            this.controlsLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainArea
            // 
            resources.ApplyResources(this.mainArea, "mainArea");
            // 
            // controlsLayout
            // 
            resources.ApplyResources(this.controlsLayout, "controlsLayout");
            this.controlsLayout.Controls.Add(this.tabTitleLabel, 0, 0);
            this.controlsLayout.Controls.Add(this.easyButton, 1, 0);
            this.controlsLayout.Controls.Add(this.comfortButton, 2, 0);
            this.controlsLayout.Controls.Add(this.machineCycle1Bouton, 3, 0);
            this.controlsLayout.Controls.Add(this.machineCycle2Bouton, 4, 0);
            this.controlsLayout.Controls.Add(this.separatorLine, 0, 1);
            this.controlsLayout.Name = "controlsLayout";
            // 
            // tabTitleLabel
            // 
            resources.ApplyResources(this.tabTitleLabel, "tabTitleLabel");
            this.tabTitleLabel.Name = "tabTitleLabel";
            this.tabTitleLabel.Tag = "ATB#Label0";
            // 
            // easyButton
            // 
            resources.ApplyResources(this.easyButton, "easyButton");
            this.easyButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Metro;
            this.easyButton.Name = "easyButton";
            this.easyButton.UseVisualStyle = true;
            this.easyButton.Click += new System.EventHandler(this.easybutton_Click);
            // 
            // comfortButton
            // 
            resources.ApplyResources(this.comfortButton, "comfortButton");
            this.comfortButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Metro;
            this.comfortButton.Name = "comfortButton";
            this.comfortButton.UseVisualStyle = true;
            this.comfortButton.Click += new System.EventHandler(this.comfortButton_Click);
            // 
            // machineCycle1Bouton
            // 
            resources.ApplyResources(this.machineCycle1Bouton, "machineCycle1Bouton");
            this.machineCycle1Bouton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Metro;
            this.machineCycle1Bouton.Name = "machineCycle1Bouton";
            this.machineCycle1Bouton.UseVisualStyle = true;
            this.machineCycle1Bouton.Click += new System.EventHandler(this.AutoTuneTabPanelMachineCycle1Button_Click);
            // 
            // machineCycle2Bouton
            // 
            resources.ApplyResources(this.machineCycle2Bouton, "machineCycle2Bouton");
            this.machineCycle2Bouton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Metro;
            this.machineCycle2Bouton.Name = "machineCycle2Bouton";
            this.machineCycle2Bouton.UseVisualStyle = true;
            this.machineCycle2Bouton.Click += new System.EventHandler(this.AutoTuneTabPanelMachineCycle2Button_Click);
            // 
            // separatorLine
            // 
            resources.ApplyResources(this.separatorLine, "separatorLine");
            this.controlsLayout.SetColumnSpan(this.separatorLine, 5);
            this.separatorLine.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.separatorLine.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Black;
            this.separatorLine.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Black;
            this.separatorLine.Name = "separatorLine";
            this.separatorLine.UseVisualStyleBackColor = true;
            // 
            // TextBoxExclusiveAccess
            // 
            this.TextBoxExclusiveAccess.BackColor = System.Drawing.Color.White;
            this.TextBoxExclusiveAccess.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.TextBoxExclusiveAccess, "TextBoxExclusiveAccess");
            this.TextBoxExclusiveAccess.Name = "TextBoxExclusiveAccess";
            this.TextBoxExclusiveAccess.ReadOnly = true;
            // 
            // MyNameSpace
            // 
            resources.ApplyResources(this.MyNameSpace, "MyNameSpace");
            this.MyNameSpace.Name = "MyNameSpace";
            // 
            // AutoTuneTabPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.MyNameSpace);
            this.Controls.Add(this.controlsLayout);
            this.Controls.Add(this.TextBoxExclusiveAccess);
            this.Name = "AutoTuneTabPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.none;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.none;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.none;
            this.Controls.SetChildIndex(this.TextBoxExclusiveAccess, 0);
            this.Controls.SetChildIndex(this.mainArea, 0);
            this.Controls.SetChildIndex(this.controlsLayout, 0);
            this.Controls.SetChildIndex(this.MyNameSpace, 0);
            this.controlsLayout.ResumeLayout(false);
            this.controlsLayout.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Components
    }
}
