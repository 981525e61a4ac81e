using System;
using System.Threading;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using Servo4Debug;
using Syncfusion.Windows.Forms.Tools;

// The View layer.
namespace Servo4.Messages
{
    public partial class MessagesZone : UserControl
    {
        /// <summary>
        /// Holds a text box and the text for it, so that the append can be started as a thread
        /// entry point.
        /// </summary>
        private class AppendTextThreadStarter
        {
            private readonly TextBox textBox;
            private readonly string textToAppend;

            public AppendTextThreadStarter(TextBox textBox, string textToAppend)
            {
                this.textBox = textBox;
                this.textToAppend = textToAppend;
            }

            public void Append()
            {
                // This is always true for the thread started in AppendText, so the append is
                // marshalled onto the text box's UI thread. Invoke blocks that worker until the
                // append is done.
                if (textBox.InvokeRequired)
                {
                    textBox.Invoke(new Action<string>(textBox.AppendText), new object[] { textToAppend });
                    return;
                }

                textBox.AppendText(textToAppend);
            }
        }

        /// <summary>
        /// Contains the time of the animation in ms.
        /// </summary>
        private const int TIME_ANIMATION_MS = 1000;

        /// <summary>
        /// Each attribute maps to one control. If the configuration returns the same attribute for
        /// a second tag, Add throws.
        /// </summary>
        protected Dictionary<IAttribute, Component> linkedControls = new Dictionary<IAttribute, Component>();
        private IAttribute STD_STOPFAULT_Attribute;
        private bool animationIsGrowing;
        private IDeviceBrick drive;
        private IConfiguration errorCodesConfiguration;
        private bool expanded;
        /// <summary>
        /// The state to return to on mouse leave. True keeps the panel open when the pointer leaves
        /// the strip.
        /// </summary>
        private bool expandedBeforeMouseEnter;
        /// <summary>
        /// True only while the panel is open because an error opened it from collapsed. The clear
        /// button collapses the panel only in that case.
        /// </summary>
        private bool expandedTroughError;
        private IConfiguration floatingMessageBoxConfiguration;
        private int maximumWidth;
        /// <summary>
        /// False before Initialize and after Destroy, and LogError ignores messages during those
        /// times.
        /// </summary>
        private bool panelIsReady;
        private SystemDeviceBrick systemDevice;

        /// <summary>
        /// Initializes a new instance of the MessagesZone.
        /// </summary>
        public MessagesZone()
        {
            InitializeComponent();
            // The designer width is taken as the fully expanded width.
            maximumWidth = Width;
        }

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the MessagesZone is expanded.
        /// </summary>
        public bool Expanded
        {
            get
            {
                return expanded;
            }

            set
            {
                expanded = value;
                // Setting the property runs the animation at once. Recording the state afterwards
                // keeps a mouse leave from undoing it.
                RefreshMessagesZone();
                expandedBeforeMouseEnter = expanded;
            }
        }

        /// <summary>
        /// Gets or sets the maximum width.
        /// </summary>
        public int MaximumWidth
        {
            get
            {
                return maximumWidth;
            }

            set
            {
                maximumWidth = value;
                RefreshMessagesZone();
            }
        }
        
        #endregion Properties

        #region Public methods

        /// <summary>
        /// Destroy the object.
        /// </summary>
        public void Destroy()
        {
            // Cleared first, so LogError stops appending while the links and the drive are
            // released.
            panelIsReady = false;
            UnregisterLabelLinks();
            // Detaches the stop-fault handler and drops the attribute.
            SetDrive(null);
            floatingMessageBoxConfiguration = null;
            errorCodesConfiguration = null;
            systemDevice = null;
        }

        /// <summary>
        /// Initializes the messages zone.
        /// </summary>
        /// <param name="systemDeviceBrick">The SystemDeviceBrick object reference.</param>
        public void Initialize(SystemDeviceBrick systemDeviceBrick)
        {
            systemDevice = systemDeviceBrick;
            // Both lookups must resolve. RegisterLabelLink dereferences the first for every tagged
            // control, and GetErrortext dereferences the second for every nonzero stop fault.
            floatingMessageBoxConfiguration = systemDevice.ParametersManager.GetElement("MDL#CMDPanel|CFG#FloatingMessageBoxConfiguration") as IConfiguration;
            errorCodesConfiguration = systemDevice.ParametersManager.GetElement("MDL#Errorcodes|CFG#Errorcodes") as IConfiguration;

            // This must follow the configuration lookups, because each tag is resolved against
            // floatingMessageBoxConfiguration.
            InitializeControlsFromTag(Controls);

            // Set last, so LogError drops messages until binding is complete.
            panelIsReady = true;
        }

        /// <summary>
        /// Notify a new error message.
        /// </summary>
        /// <param name="errorToLog">The error to log.</param>
        public void LogError(string errorToLog)
        {
            if (!string.IsNullOrEmpty(errorToLog) && panelIsReady)
            {
                AppendText(logBox1.textBox, errorToLog + Environment.NewLine);

                // Only an error that opens a collapsed panel sets the flag, so clearing the log
                // does not close a panel the user opened.
                if (!expanded)
                {
                    expandedTroughError = true;
                }

                // This runs even when the panel is already open. The loop then stops at the first
                // step that adds width, leaving maximumWidth.
                ExpandMessagesZone();
            }
        }

        /// <summary>
        /// Notify that the specified service has finished an asynchronous service execution.
        /// </summary>
        /// <param name="serviceId">The service identifier.</param>
        /// <param name="owner">The service owner.</param>
        /// <param name="result">{bool, string}: execution status and information message.</param>
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
        }

        /// <summary>
        /// Sets the IDeviceBrick that must be used.
        /// </summary>
        /// <param name="deviceBrick">The IDeviceBrick that must be used.</param>
        public void SetDrive(IDeviceBrick deviceBrick)
        {
            drive = deviceBrick;

            // A null drive detaches the stop-fault handler, and the fault field keeps its last
            // text.
            if (drive == null)
            {
                if (STD_STOPFAULT_Attribute != null)
                {
                    STD_STOPFAULT_Attribute.ValueChanged -= STD_STOPFAULT_Attribute_ValueChanged;
                    STD_STOPFAULT_Attribute = null;
                }
            }
            else
            {
                // This is null when the drive lacks the parameter, and then the stop-fault display
                // never updates.
                STD_STOPFAULT_Attribute = drive.ParametersManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_STD_STOPFAULT|ATB#Value");

                if (STD_STOPFAULT_Attribute != null)
                {
                    STD_STOPFAULT_Attribute.ValueChanged += STD_STOPFAULT_Attribute_ValueChanged;
                }
            }
        }

        #endregion Public methods

        #region Protected methods

        /// <summary>
        /// Changes a Bitmap to a PictureBox.
        /// </summary>
        /// <param name="pictureBox">The PictureBox to change.</param>
        /// <param name="bitmapPath">Path of the bitmap to use.</param>
        protected void ChangePictureBitmap(PictureBox pictureBox, string bitmapPath)
        {
            if (InvokeRequired)
            {
                // BeginInvoke posts the call and returns without waiting for it to run.
                BeginInvoke(new Action<PictureBox, string>(ChangePictureBitmap), new object[]{ pictureBox, bitmapPath });
                return;
            }

            // A missing file leaves the current image in place.
            if (File.Exists(bitmapPath))
            {
                pictureBox.ImageLocation = bitmapPath;
            }
        }

        /// <summary>
        /// Changes the Text of a Component.
        /// </summary>
        /// <param name="controlToChange">The Component to change.</param>
        /// <param name="newText">The new text to set.</param>
        protected void ChangeText(Component controlToChange, string newText)
        {
            if (InvokeRequired)
            {
                // The call is posted rather than invoked, so an attribute event raised on a worker
                // thread does not wait for the UI thread.
                BeginInvoke(new Action<Component, string>(ChangeText), new object[]{ controlToChange, newText });
                return;
            }

            Control winformControl = controlToChange as Control;
            if (winformControl != null)
            {
                winformControl.Text = newText;
                return;
            }

            // ToolStripItem is not a Control, so it needs its own branch. Other Component types
            // are left unchanged.
            ToolStripItem toolStripItemControl = controlToChange as ToolStripItem;
            if (toolStripItemControl != null)
            {
                toolStripItemControl.Text = newText;
            }
        }

        /// <summary>
        /// Initialize the components on the controls collection with the tags.
        /// </summary>
        /// <param name="controls">The collection of controls.</param>
        protected virtual void InitializeControlsFromTag(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                if (!string.IsNullOrEmpty(control.Tag as string))
                {
                    var tag = (string)control.Tag;

                    // The whole tag, prefix included, is the path looked up under
                    // floatingMessageBoxConfiguration.
                    if (tag.StartsWith("ATB#"))
                    {
                        RegisterLabelLink(control, tag);
                    }
                }

                // Recurse into child controls. Strip items are not in Controls, and only
                // ToolStripEx strips have their items walked; items of a plain ToolStrip are not.
                InitializeControlsFromTag(control.Controls);

                var toolstripEx = control as ToolStripEx;
                if (toolstripEx != null)
                {
                    InitializeControlsFromTag(toolstripEx.Items);
                }
            }
        }

        /// <summary>
        /// Initialize the components on the Items collection with the tags.
        /// </summary>
        /// <param name="toolStripItems">The collection of toolstrip items.</param>
        protected virtual void InitializeControlsFromTag(ToolStripItemCollection toolStripItems)
        {
            // Only top-level items are visited, not drop-down sub-items.
            foreach (ToolStripItem control in toolStripItems)
            {
                var controlTag = control.Tag as string;
                if (!string.IsNullOrEmpty(controlTag))
                {
                    if (controlTag.StartsWith("ATB#"))
                    {
                        RegisterLabelLink(control, controlTag);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the labels linked to an attribute value.
        /// </summary>
        protected virtual void RefreshLabels()
        {
            foreach (var linkItem in linkedControls)
            {
                // Pushes the current displayed value of every bound attribute, whether or not it
                // changed.
                ChangeText(linkItem.Value, linkItem.Key.AsDisplayedValue());
            }
        }

        /// <summary>
        /// Registers a label to be linked with an IAttribute.
        /// </summary>
        /// <param name="control">The control to consider as Label</param>
        /// <param name="attributePath">Path of the parameter to bind as label.</param>
        protected virtual void RegisterLabelLink(Component control, string attributePath)
        {
            var attribute = floatingMessageBoxConfiguration.GetChild(attributePath) as IAttribute;
            // A path that does not resolve leaves the control unbound and showing its designer
            // text.
            if (attribute != null)
            {
                attribute.ValueChanged += labelAttribute_ValueChanged;
                // Set now so the label shows the current value without waiting for a change.
                ChangeText(control, attribute.AsDisplayedValue());
                linkedControls.Add(attribute, control);
            }
        }

        /// <summary>
        /// Unregisters link previously registered with RegisterLabelLink method.
        /// </summary>
        protected virtual void UnregisterLabelLinks()
        {
            foreach (var linkItem in linkedControls)
            {
                // Each handler must be detached before clearing, or the attributes would keep
                // calling into this control.
                linkItem.Key.ValueChanged -= labelAttribute_ValueChanged;
            }
            linkedControls.Clear();
        }

        #endregion Protected methods

        #region Private methods

        /// <summary>
        /// Appends a text to a TextBox.
        /// </summary>
        /// <param name="textBox">The TextBox to append the text to.</param>
        /// <param name="textToAppend">The text to appends.</param>
        private static void AppendText(TextBox textBox, string textToAppend)
        {
            // Each message gets its own thread, which then invokes onto the UI thread, so the
            // caller returns without waiting for the append.
            AppendTextThreadStarter appendTextObject = new AppendTextThreadStarter(textBox, textToAppend);
            new Thread(appendTextObject.Append).Start();
        }

        /// <summary>
        /// Gets the error code.
        /// </summary>
        /// <param name="errorAttribute">IAttribute with errorCode.</param>
        /// <returns>The errorCode.</returns>
        private static uint GetErrorCode(IAttribute errorAttribute)
        {
            // Starts at 0 so that a failed conversion reads as no fault.
            uint errorCode = 0;

            try
            {
                // A null value converts to 0. A negative or non-numeric value throws and is logged
                // here.
                errorCode = Convert.ToUInt32(errorAttribute.AsObject());
            }
            catch (Exception exception)
            {
                DebugOutput.WriteException(exception);
            }

            return errorCode;
        }

        private void ChangeMessagesZone()
        {
            if (!expanded)
            {
                ExpandMessagesZone();
            }
            else
            {
                CollapseMessagesZone();
            }
        }

        /// <summary>
        /// This runs synchronously on the calling thread and sleeps 2 ms per step. The elapsed-time
        /// cap ends it after at most 501 steps. If maximumWidth equals the collapsed width, every
        /// delta is 0, so a panel already at that width runs all 501 steps.
        /// </summary>
        private void ChangeWidth()
        {
            int currentTimeElapsed = 0;
            bool continueAnimation = true;

            while (continueAnimation)
            {
                Thread.Sleep(2);

                currentTimeElapsed += 2;
                int widthDelta = GetWidthDelta(currentTimeElapsed);
                int newWidth;

                if (animationIsGrowing)
                {
                    newWidth = Width + widthDelta;

                    if (newWidth > maximumWidth || currentTimeElapsed > TIME_ANIMATION_MS)
                    {
                        newWidth = maximumWidth;
                        // PinOff marks the panel as open, and Pin marks it as closed.
                        showHideButtonAdv.ButtonType = Syncfusion.Windows.Forms.Tools.ButtonTypes.PinOff;
                        continueAnimation = false;
                    }
                }
                else
                {
                    newWidth = Width - widthDelta;
                    // The collapsed width leaves only the show/hide button and the vertical strip
                    // visible.
                    int minimumWidth = showHideButtonAdv.Width + messagesZoneToolStripEx.Width;

                    if (newWidth < minimumWidth || currentTimeElapsed > TIME_ANIMATION_MS)
                    {
                        newWidth = minimumWidth;
                        showHideButtonAdv.ButtonType = Syncfusion.Windows.Forms.Tools.ButtonTypes.Pin;
                        continueAnimation = false;
                    }
                }

                Width = newWidth;
            }
        }

        private void CollapseMessagesZone()
        {
            expanded = false;
            // Any collapse clears the error flag, so a later clear does not collapse the panel
            // again.
            expandedTroughError = false;
            animationIsGrowing = false;
            ChangeWidth();
        }

        private void ExpandMessagesZone()
        {
            expanded = true;
            animationIsGrowing = true;
            ChangeWidth();
        }

        /// <summary>
        /// Gets the Message meaning the error code.
        /// </summary>
        /// <param name="errorcode">ErrorCode as decimals numbers.</param>
        /// <returns>The message codified in the parameters.</returns>
        private string GetErrortext(object errorcode)
        {
            string errorText = string.Empty;

            // The code is written as at least four uppercase hex digits. For example, 4660 gives
            // "PRM#ID_E1234|ATB#ErrText", and 0x12345 gives "PRM#ID_E12345|ATB#ErrText".
            string path = string.Format("PRM#ID_E{0:X4}|ATB#ErrText", errorcode);
            IAttribute errorMessage = errorCodesConfiguration.GetChild(path) as IAttribute;

            // An unknown code yields empty text, so the line shows only the "E1234 : " prefix.
            if (errorMessage != null)
            {
                errorText = errorMessage.AsDisplayedValue();
            }
            return errorText;
        }

        private int GetWidthDelta(int time)
        {
            decimal timeProportionInTimeAnimation = decimal.Divide(time, TIME_ANIMATION_MS);
            // The delta grows with elapsed time, so the steps speed up and usually cover the range
            // well before TIME_ANIMATION_MS. With a 350-pixel range the deltas run 1, 3, 4, 6 and
            // so on up to 31, and their sum passes 350 at 44 ms.
            return Convert.ToInt32((2 * (maximumWidth - (showHideButtonAdv.Width + messagesZoneToolStripEx.Width))) * timeProportionInTimeAnimation);
        }

        /// <summary>
        /// Replays the current state through the animation, for example after MaximumWidth changes.
        /// </summary>
        private void RefreshMessagesZone()
        {
            if (expanded)
            {
                ExpandMessagesZone();
            }
            else
            {
                CollapseMessagesZone();
            }
        }

        #endregion Private methods

        #region Events

        /// <summary>
        /// Callback for STD_STOPFAULT attribute.
        /// </summary>
        /// <param name="sender">eventSender.</param>
        /// <param name="attribute">IAttribute with data</param>
        private void STD_STOPFAULT_Attribute_ValueChanged(object sender, IAttribute attribute)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<object, IAttribute>(STD_STOPFAULT_Attribute_ValueChanged), new object[] { sender, attribute });
                return;
            }

            uint errorCode = GetErrorCode(STD_STOPFAULT_Attribute);

            // Zero means no fault, and a failed conversion lands here too. The field is cleared,
            // nothing is logged, and the panel stays as it is.
            if (errorCode == 0)
            {
                ChangeText(logBox1.lastErrorField, string.Empty);
                return;
            }

            var errortext = string.Format("E{0:X4} : ", errorCode) + GetErrortext(errorCode);
            ChangeText(logBox1.lastErrorField, errortext);

            // The same line goes to the log, so each nonzero change adds one entry.
            AppendText(logBox1.textBox, errortext + Environment.NewLine);

            if (!expanded)
            {
                expandedTroughError = true;
            }

            ExpandMessagesZone();
            // Unlike LogError, a stop fault also pins the open state, so moving the pointer off
            // the strip does not collapse the panel.
            expandedBeforeMouseEnter = true;
        }

        /// <summary>
        /// Triggered when the user clicks on the clear button.
        /// </summary>
        /// <param name="sender">eventSender.</param>
        /// <param name="e">eventArg</param>
        private void clearToolStripButton_Click(object sender, EventArgs e)
        {
            logBox1.textBox.Clear();
            // Collapse only if an error opened the panel; a panel the user opened stays open.
            if (expandedTroughError)
            {
                CollapseMessagesZone();
            }
        }

        /// <summary>
        /// Triggered when a linked label attribute gets a new value.
        /// </summary>
        /// <param name="sender">eventSender.</param>
        /// <param name="attribute">The IAttribute sender.</param>
        private void labelAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            // Events from attributes that are no longer linked are ignored.
            if (linkedControls.ContainsKey(attribute))
            {
                var controlToUpdate = linkedControls[attribute];
                ChangeText(controlToUpdate, attribute.AsDisplayedValue());
            }
        }

        /// <summary>
        /// Triggered when the mouse on messagesZoneToolStripEx.
        /// </summary>
        /// <param name="sender">eventSender.</param>
        /// <param name="e">eventArg.</param>
        private void messagesZoneToolStripEx_MouseEnter(object sender, EventArgs e)
        {
            // Remembers the state before hovering so the leave handler can restore it.
            expandedBeforeMouseEnter = expanded;

            if (!expanded)
            {
                ExpandMessagesZone();
            }
        }

        /// <summary>
        /// Triggered when the mouse leave messagesZoneToolStripEx.
        /// </summary>
        /// <param name="sender">eventSender.</param>
        /// <param name="e">eventArg.</param>
        private void messagesZoneToolStripEx_MouseLeave(object sender, EventArgs e)
        {
            // Collapses only a panel that the hover itself opened.
            if (expanded && !expandedBeforeMouseEnter)
            {
                CollapseMessagesZone();
            }
        }

        /// <summary>
        /// Triggered when the user clicks on the show/hide button.
        /// </summary>
        /// <param name="sender">eventSender.</param>
        /// <param name="e">eventArg.</param>
        private void showHideButtonAdv_Click(object sender, EventArgs e)
        {
            ChangeMessagesZone();
            // Recorded after the toggle so the next mouse leave keeps the user's choice.
            expandedBeforeMouseEnter = expanded;
        }

        #endregion Events
    }
}
