using Syncfusion.Windows.Forms.Tools;

namespace Servo4.Zones
{
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Configurations;
    using Servo4CommandServices;
    using Servo4CommandServices.Constants;
    using Servo4GraphicControls.Base;
    using Servo4GraphicControls.Button;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    /// <summary>
    ///     A proceed panel allows several proceeding actions depending
    ///     on the state of the command to process.
    ///     Available commands are appeared on a form of a stack of buttons.
    /// </summary>
    public class ProceedZone : CommandZone
    {
        /// <summary>
        ///     The start button identifier
        /// </summary>
        public const string START_BUTTON_ID = "Start";

        /// <summary>
        ///     Occurs when the zone has been initialized from its configuration.
        /// </summary>
        public event InitializedEvent Initialized
        {
            // The add and remove accessors lock on this instance, so handlers can be attached from
            // other threads.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { initializedHandlers += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { initializedHandlers -= value; }
        }

        /// <summary>
        ///     The map of buttons indexed by their ID. This collection does not describe
        ///     the visual aspect of buttons. To change a button visibility, see
        ///     <see cref="ShowButton" />
        /// </summary>
        private readonly Dictionary<string, ButtonControl> buttons = new Dictionary<string, ButtonControl>();

        /// <summary>
        ///     Gets the proceed zone initialized boolean.
        /// </summary>
        /// <value>
        ///     The proceed zone initialized boolean.
        /// </value>
        public bool ProceedZoneInitialized
        {
            get { return proceedZoneInitialized; }
        }

        /// <summary>
        ///     Indicating if the start button may be enabled even when the
        ///     command state does not allow it.
        /// </summary>
        private bool bAllowStartButtonWhenDisabled;

        /// <summary>Identifiers of the buttons currently displayed.</summary>
        private IList<string> currentListOfButtonstoDisplay = new List<string>();

        /// <summary>
        ///     Indicating if the proceeding panel is currently enabled.
        /// </summary>
        private bool proceedZoneEnabled;

        /// <summary>
        ///     Indicating if the proceeding panel has been initialized from configuration
        ///     and ready to be used.
        /// </summary>
        private volatile bool proceedZoneInitialized;

        /// <summary>Indicates if the command may be started manually.
        /// </summary>
        private bool swStageEnabled;

        /// <summary>
        ///     Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        ///     The layout holding the buttons.
        /// </summary>
        private TableLayoutPanel buttonsLayout;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ProceedZone" /> class.
        /// </summary>
        public ProceedZone()
        {
            InitializeComponent();
        }

        /// <summary>
        ///     Destroys this instance.
        /// </summary>
        public override void Destroy()
        {
            // The flag is cleared first so that SetPropertyValue stops re-enabling buttons while
            // they are being destroyed.
            proceedZoneInitialized = false;
            // Buttons are collected first and removed afterwards, because removing them while
            // enumerating Controls would invalidate the enumeration.
            IList<ButtonControl> lstButtons = new List<ButtonControl>();
            foreach (ButtonControl button in buttonsLayout.Controls)
            {
                button.Destroy();
                lstButtons.Add(button);
            }

            foreach (ButtonControl button in lstButtons)
                buttonsLayout.Controls.Remove(button);

            // The layout is reset to the single-row, single-column shape it has after
            // construction, ready for a new InitializeFromConf.
            buttonsLayout.RowCount = 1;
            buttonsLayout.ColumnCount = 1;
            buttonsLayout.RowStyles.Clear();
            buttonsLayout.ColumnStyles.Clear();

            buttons.Clear();

            base.Destroy();
        }

        /// <summary>Displays the buttons whose identifiers are supplied.
        /// </summary>
        /// <param name="buttonsToDisplay">The buttons to display.</param>
        /// <returns>The buttons actually displayed, indexed by their identifier.</returns>
        public IDictionary<string, ButtonControl> DisplayButtons(IList<string> buttonsToDisplay)
        {
            // The caller's list is copied, so later changes the caller makes to it do not affect
            // the display, and ShowButton edits only this copy.
            currentListOfButtonstoDisplay = new List<string>(buttonsToDisplay);
            return DoDisplayButtons();
        }

        /// <summary>
        ///     Gets a reference to the proceed panel button that has the specified identifier.
        /// </summary>
        /// <param name="buttonId">the nutton identifier to look for</param>
        /// <returns>the button control that corresponds to the supplied identifier</returns>
        public ButtonControl GetButton(string buttonId)
        {
            ButtonControl ret;

            if (buttons.TryGetValue(buttonId, out ret))
                return ret;

            return null;
        }

        /// <summary>
        ///     Initializes this object from a configuration settings.
        /// </summary>
        /// <param name="zoneConf">the configuration object</param>
        public override void InitializeFromConf(IConfiguration zoneConf, ICommandPanel cmdPanel, ICommandManager cmdManager)
        {
            // Configuration may arrive from a non-UI thread. The call is re-posted to the UI
            // thread and returns at once, so the zone is not yet initialized when the caller
            // regains control. Callers should wait for the Initialized event.
            if (InvokeRequired)
            {
                BeginInvoke(new Action<IConfiguration, ICommandPanel, ICommandManager>(InitializeFromConf),
                    zoneConf, cmdPanel, cmdManager);
                return;
            }

            proceedZoneInitialized = false;

            // First call the isInitialized from the base method.
            base.InitializeFromConf(zoneConf, cmdPanel, cmdManager);

            buttons.Clear();
            IExtendedAttribute aLayoutOrg = zoneConf.GetAttribute("Lines");
            IList<IAttribute> lines = aLayoutOrg.GetProperties();
            var nMaxButtonColumns = 1;

            for (var line = 0; line < lines.Count; line++)
            {
                // Lines are looked up by name as "Line0", "Line1", and so on, up to the number of
                // properties under "Lines". A gap in the numbering, or a property that is not a
                // ListOfStringsAttribute, adds no buttons, but that row is still created.
                var lineButtonsId = aLayoutOrg.GetProperty("Line" + line) as ListOfStringsAttribute;
                if (lineButtonsId != null)
                {
                    var countOfButtonsOnLine = lineButtonsId.Count;
                    for (var index = 0; index < countOfButtonsOnLine; index++)
                    {
                        var buttonId = lineButtonsId.GetItem(index);
                        var buttonAttribute = zoneConf.GetAttribute(buttonId);
                        var newButton = new ButtonControl();
                        newButton.InitializeFromLocalizableAttribute(buttonAttribute);
                        newButton.Row = line + 1;
                        newButton.Col = index;
                        newButton.Spanned = (countOfButtonsOnLine == 1); // spanned over the entire width if only one button
                        // nMaxButtonColumns is the widest line's button count,
                        // which becomes the column count. For lines of 3 and 1 buttons it is 3,
                        // and the single button spans all 3 columns.
                        if (index + 1 > nMaxButtonColumns) nMaxButtonColumns = index + 1;
                        // Dictionary.Add throws on a duplicate identifier, so the same button ID
                        // listed twice in the configuration aborts the whole initialization before
                        // the layout is built.
                        buttons.Add(buttonId, newButton);
                    }
                }
            }

            // Set up the columns of the layout.
            buttonsLayout.ColumnCount = nMaxButtonColumns;
            buttonsLayout.ColumnStyles.Clear();
            for (var i = 0; i < nMaxButtonColumns; i++)
            {
                var style = new ColumnStyle();
                style.SizeType = SizeType.Percent;
                style.Width = 100.0F;
                buttonsLayout.ColumnStyles.Add(style);
            }

            // Row 0 is reserved for the waiting message, so configured line N goes to layout row N
            // + 1 (buttons get Row = line + 1). With two configured lines there are three rows,
            // and each starts at 100 percent until DoDisplayButtons resizes them.
            buttonsLayout.RowCount = (lines.Count + 1); // One more line to print the error messages.
            buttonsLayout.RowStyles.Clear();

            for (var i = 0; i < (lines.Count + 1); i++)
            {
                var rowStyle = new RowStyle();
                rowStyle.SizeType = SizeType.Percent;
                rowStyle.Height = 100.0F;
                buttonsLayout.RowStyles.Add(rowStyle);
            }


            // Update all the buttons and their style.
            foreach (var button in buttons.Values)
            {
                // Buttons are added to the layout only here. Destroy, DoDisplayButtons and
                // EnableButtons iterate buttonsLayout.Controls and cast every child to
                // ButtonControl, so no other control type may be placed in this layout.
                buttonsLayout.Controls.Add(button, button.Col, button.Row);
                if (button.Spanned) buttonsLayout.SetColumnSpan(button, nMaxButtonColumns);
            }


            // at first, display nothing.
            DisplayButtons(new List<string>());

            // The flag is set before ApplyState and EnableButtons, so ProceedZoneInitialized
            // already reads true when the Initialized handlers run.
            proceedZoneInitialized = true;
            ApplyState(commandManager.CurrentState);
            EnableButtons();

            // Call the optional Initialized method.
            OnInitialized();
        }

        /// <summary>
        ///     Sets the enable.
        /// </summary>
        /// <param name="newEnable">
        ///     if set to <c>true</c> [new enable].
        /// </param>
        public void SetEnable(bool newEnable)
        {
            // The value given here holds only until the next state change or initialization,
            // because ApplyState overwrites proceedZoneEnabled.
            proceedZoneEnabled = newEnable;
            EnableButtons();
        }

        /// <summary>
        ///     Sets the specified property value.
        /// </summary>
        /// <param name="propertyName">
        ///     Name of the property.
        /// </param>
        /// <param name="propertyValue">
        ///     The property value.
        /// </param>
        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            base.SetPropertyValue(propertyName, propertyValue);

            if (propertyName.Equals("AllowStartButtonWhenDisabled"))
            {
                // The cast throws if the value for this property is not a bool.
                bAllowStartButtonWhenDisabled = ((bool) propertyValue);
                // Before initialization there are no buttons to update. InitializeFromConf calls
                // EnableButtons itself, which picks up the stored flag.
                if (proceedZoneInitialized) EnableButtons();
            }
            return;
        }

        /// <summary>
        ///     Displays the button control given its identifier.
        /// </summary>
        /// <param name="buttonId">
        ///     the identifier of the button to change visibility
        /// </param>
        /// <param name="newVisible">
        ///     <c>true</c> to display the button, otherwise hide
        /// </param>
        public void ShowButton(string buttonId, bool newVisible)
        {
            // Only a real change of visibility triggers a relayout. Showing an already shown
            // button, or hiding a hidden one, returns without touching the layout.
            if (!currentListOfButtonstoDisplay.Contains(buttonId) && newVisible != false)
            {
                currentListOfButtonstoDisplay.Add(buttonId);
            }
            else if (currentListOfButtonstoDisplay.Contains(buttonId) && !newVisible)
            {
                currentListOfButtonstoDisplay.Remove(buttonId);
            }
            else
            {
                return;
            }

            DoDisplayButtons();
        }

        /// <summary>
        ///     Here we notify the current state change to the zone.
        /// </summary>
        /// <param name="newState">the new state for that all the action must take place</param>
        protected override void NotifyCurrentStateChanged(COMMAND_STATES newState)
        {
            base.NotifyCurrentStateChanged(newState);
            ApplyState(newState);
            EnableButtons();
        }

        /// <summary>
        ///     Called when initialized: raises the <see cref="Initialized" /> event.
        /// </summary>
        protected virtual void OnInitialized()
        {
            // The delegate is read directly, so handlers are invoked on the UI thread as part of
            // InitializeFromConf.
            if (initializedHandlers != null)
                initializedHandlers();
        }

        /// <summary>
        ///     Applies state to the current proceed panel.
        /// </summary>
        /// <param name="newState">New state: accept or invalid only</param>
        private void ApplyState(COMMAND_STATES newState)
        {
            switch (newState)
            {
                // An invalid command still allows the zone, for example to cancel or correct, but
                // the start stage stays off. Every state other than InvalidCmd and CmdAccepted
                // disables the whole zone.
                case COMMAND_STATES.InvalidCmd:
                    proceedZoneEnabled = true;
                    swStageEnabled = false;
                    break;

                case COMMAND_STATES.CmdAccepted:
                    proceedZoneEnabled = true;
                    swStageEnabled = true;
                    break;

                default:
                    proceedZoneEnabled = false;
                    swStageEnabled = false;
                    break;
            }
        }

        /// <summary>
        ///     Displays the buttons as described by <see cref="currentListOfButtonstoDisplay" />
        /// </summary>
        private IDictionary<string, ButtonControl> DoDisplayButtons()
        {
            IDictionary<string, ButtonControl> displayedButtons = new Dictionary<string, ButtonControl>();
            // Before initialization, or after Destroy, nothing is resized and an empty map is
            // returned. The requested list is still kept and is applied by the next
            // DoDisplayButtons call.
            if (buttons.Count > 0)
            {
                // the list of rows that are displayed
                List<int> toDisplayRows = new List<int>();

                foreach (ButtonControl button in buttonsLayout.Controls)
                {
                    // Identifiers that match no configured button are silently ignored, so the
                    // returned map may hold fewer entries than were requested.
                    var shown = currentListOfButtonstoDisplay.Contains(button.Id);

                    if (shown)
                    {
                        // add the displayable button
                        displayedButtons.Add(button.Id, button);

                        // add the row of this button to the display row list
                        if (!toDisplayRows.Contains(button.Row))
                            toDisplayRows.Add(button.Row);
                    }
                }

                // resize the rows : show all rows to maximize button use
                {
                    // When no requested button exists in the layout, row 0 (the message row) takes
                    // the whole height. Otherwise it collapses to zero, and only rows holding a
                    // displayed button share the space equally.
                    if (toDisplayRows.Count < 1)
                    {
                        // the result is totally empty : display a waiting message
                        var firstRowStyle = buttonsLayout.RowStyles[0];
                        firstRowStyle.SizeType = SizeType.Percent;
                        firstRowStyle.Height = 100;
                    }
                    else
                    {
                        // something must be displayed, empty the info message
                        var firstRowStyle = buttonsLayout.RowStyles[0];
                        firstRowStyle.SizeType = SizeType.Absolute;
                        firstRowStyle.Height = 0;
                    }

                    // Hide the rows that hold no displayed button.
                    // Start at line 1 to skip over the first line reserved for messages.

                    for (var i = 1; i < buttonsLayout.RowStyles.Count; i++)
                    {
                        var style = buttonsLayout.RowStyles[i];
                        if (toDisplayRows.Contains(i))
                        {
                            style.SizeType = SizeType.Percent;
                            style.Height = 100;
                        }
                        else
                        {
                            style.SizeType = SizeType.Absolute;
                            style.Height = 0;
                        }
                    }

                    foreach (ButtonControl button in buttonsLayout.Controls)
                        SetVisibleControl(button, currentListOfButtonstoDisplay.Contains(button.Id));
                }
            }
            return displayedButtons;
        }

        /// <summary>Enables or disables each button according to the current state.
        /// </summary>
        private void EnableButtons()
        {
            foreach (ButtonControl button in buttonsLayout.Controls)
            {
                // A button is enabled only when the state allows the zone and the panel is
                // synchronized. The start button additionally needs CmdAccepted, unless
                // AllowStartButtonWhenDisabled is set. That flag never overrides a disabled zone
                // or a lost synchronization.
                bool isEnabled = proceedZoneEnabled && nowSynchronized;
                if (button.Id == START_BUTTON_ID) // The start button must check the swStage state.
                {
                    isEnabled = isEnabled && (swStageEnabled || bAllowStartButtonWhenDisabled);
                }

                EnableControl(button, isEnabled);
            }
        }

        /// <summary>Handles the VisibleChanged event of the ProceedZone control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        ///     The <see cref="System.EventArgs" /> instance containing the event data.
        /// </param>
        private void ProceedZone_VisibleChanged(object sender, EventArgs e)
        {
            // Visibility changes re-run the layout so that row sizes and button visibility match
            // the current list when the zone reappears.
            DoDisplayButtons();
        }

        #region "Designer"

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        ///     true if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            buttonsLayout = new System.Windows.Forms.TableLayoutPanel();
            this.mainArea.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainArea
            //
            this.mainArea.Controls.Add(this.buttonsLayout);
            // 
            // buttonsLayout
            // 
            this.buttonsLayout.ColumnCount = 1;
            this.buttonsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(SizeType.Percent, 100F));
            this.buttonsLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonsLayout.Location = new System.Drawing.Point(3, 16);
            this.buttonsLayout.Name = "buttonsLayout";
            this.buttonsLayout.RowCount = 1;
            this.buttonsLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.buttonsLayout.Size = new System.Drawing.Size(365, 298);
            this.buttonsLayout.TabIndex = 4;
            // 
            // ProceedZone
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "ProceedZone";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONEXT;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONEXT;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONEXT;
            this.VisibleChanged += new System.EventHandler(this.ProceedZone_VisibleChanged);
            this.mainArea.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region Event Handling

        /// <summary>
        ///     Delegate used for the callback
        /// </summary>
        public delegate void InitializedEvent();

        /// <summary>
        ///     Event handler for the callback.
        /// </summary>
        private InitializedEvent initializedHandlers;
        #endregion
    }
}
