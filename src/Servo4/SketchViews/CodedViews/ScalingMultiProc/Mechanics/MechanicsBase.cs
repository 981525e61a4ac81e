using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Servo4CommonUtils;
using Servo4GraphicControls;
using KernelInterfaces.Techno;
using Servo4.SketchViews.Properties;
using Servo4UIMessagesLibrary.ScalingSpecificMessages;

namespace Servo4.SketchViews.CodedViews.ScalingMultiProc.Mechanics
{
    /// <summary>
    /// The Mechanics Base class for Rotatory Motors 
    /// which implements the ApplyScaling and PopulateUserInputs method 
    /// This is meant for Rotary Motors.
    /// </summary>
    public abstract class MechanicsBase : GenericSketchViewHMIPanel
    {
        protected const ushort _GEARLESS_MOTOR = 1;
        protected const ushort _GEARLESS_LOAD = 1;

        /// <summary>
        /// The text form holds display strings such as "rpm (motor)" that the presenter compares
        /// against. The value form is what ApplyScaling sends.
        /// </summary>
        protected ScalingFractions scalingFractionsAsText;
        protected ScalingFractions scalingFractionsAsValue;
        protected ushort activeMechanicsId;
        protected ushort selectedMechanicsId;
        /// <summary>
        /// Integer factors sent to the device. The presenter's CalculateScalingFactors produces the
        /// double version.
        /// </summary>
        protected ScalingFactors<int> scalingFactors;
        protected ScalingFactorLimits scalingFactorLimits;
        protected bool isActivePanel;
        protected IDictionary<string, string> loadTypes;
        /// <summary>
        /// Exposed as the live dictionary through MechanicalInputs. Callers that keep it see later
        /// edits.
        /// </summary>
        protected IDictionary<string, ushort> editingMechanicalInputs;
        protected bool isDirty;
        protected bool isApplied;
        protected Panel errorPanel;
        protected PictureBox errorIcon;
        protected Label errorMessage;
        protected bool isInvalidFactors;

        /// <summary>
        /// Delegate to show the Warning message if the device scale limit exceeds the threshold values.
        /// </summary>
        /// <param name="statusData"></param>
        public delegate void UpdateStatus(ScalingStatus statusData);
        /// <summary>
        /// The delegates are public single-cast fields. Assigning with = replaces every earlier
        /// subscriber, and they may be null, so each call site checks first.
        /// </summary>
        public UpdateStatus OnUpdateStatus;

        /// <summary>
        /// Delegate to update the ActivePanel variable whevever a Panel is Activated
        /// </summary>
        /// <param name="activeMechanicsId"></param>
        public delegate void ActivatePanel(ushort activeMechanicsId);
        public ActivatePanel OnPanelActivation;

        /// <summary>
        /// Delegate Used to signal whenever the scaling factors are available for a panel.
        /// </summary>
        /// <param name="scalingFactors"></param>
        public delegate void ScalingFactorsUpdated(ScalingFactors<int> scalingFactors);
        public ScalingFactorsUpdated OnScalingFactorsUpdated;

        /// <summary>
        /// Updates the current data shown in the device monitor section.
        /// </summary>
        /// <param name="state"></param>
        public delegate void RefreshDeviceData(bool state);
        public RefreshDeviceData OnRefreshDeviceData;

        /// <summary>
        /// Delegate to signal that the System is dirty whenever a panel is dirty.
        /// </summary>
        /// <param name="state"></param>
        public delegate void MechanicsSystemDataChanged(bool state);
        public MechanicsSystemDataChanged OnMechanicsSystemDataChanged;

        /// <summary>
        /// Delegate to Reset Status Bar
        /// </summary>
        public delegate void ResetStatusDelegate();
        public ResetStatusDelegate ResetStatusInvoker;

        /// <summary>
        /// Delegate to signal that the scaling is successful.
        /// </summary>
        public delegate void ScalingSuccessful();
        public ScalingSuccessful OnScalingSuccessful;

        /// <summary>
        /// Updates the "isDirty" flag member. Invokes the registered delegates.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return isDirty;
            }
            // Notifies on every assignment, even when the value does not change. Listeners should
            // tolerate repeated calls.
            protected set
            {
                isDirty = value;
                if (OnMechanicsSystemDataChanged != null)
                {
                    OnMechanicsSystemDataChanged(value);
                }
            }
        }

        /// <summary>
        /// Updates the "isApplied" flag.
        /// </summary>
        public bool IsApplied
        {
            get
            {
                return isApplied;
            }
            // Unlike IsDirty, setting this raises no notification.
            protected set
            {
                isApplied = value;
            }
        }

        /// <summary>
        /// Delegate to Apply Button State
        /// </summary>
        /// <param name="state"></param>
        public delegate void SetApplyButtonState(bool state, bool update);
        public SetApplyButtonState OnSetApplyButtonState;

        /// <summary>
        /// Property to indicate if the panel is the Active Mechanics Panel
        /// </summary>
        public bool IsActivePanel
        {
            // Read-only from outside. Only derived panels change isActivePanel.
            get { return isActivePanel; }
        }

        /// <summary>
        /// Returns an object of ScalingFactors of type Integer
        /// </summary>
        public ScalingFactors<int> ScalingFactors
        {
            get
            {
                return scalingFactors;
            }
        }

        /// <summary>
        /// Returns the limits for the numerator and the denominator scaling factors.
        /// </summary>
        public ScalingFactorLimits ScalingFactorLimits
        {
            get
            {
                return scalingFactorLimits;
            }
        }

        /// <summary>
        /// Returns an object of ScalingFractions | string values
        /// </summary>
        public ScalingFractions ScalingFractionsAsText
        {
            get
            {
                return scalingFractionsAsText;
            }
        }

        /// <summary>
        /// Returns an object of ScalingFractions | Unit Type values
        /// </summary>
        public ScalingFractions ScalingFractionsAsValues
        {
            get
            {
                return scalingFractionsAsValue;
            }
        }

        /// <summary>
        /// Returns the dictionary of Mechanical Inputs entered by the user.
        /// </summary>
        public IDictionary<string, ushort> MechanicalInputs
        {
            get
            {
                // Returns the same instance, not a copy. The presenter copies it before putting it
                // in a request.
                return editingMechanicalInputs;
            }
        }

        /// <summary>
        /// Flag indicating that the scaling factors are not within the accepted limit.
        /// </summary>
        public bool IsInvalidFactors
        {
            get
            {
                return isInvalidFactors;
            }
        }

        /// <summary>
        /// The back-end Service performs the scaling by calling the "ApplyScaling()" method.
        /// ApplyScalings sends a Request to the UI Message Dispacther which is responsobile for 
        /// processing all methods for the panel. HMIServiceOlve gets the response from Offline
        /// Service concernng the ApplyScaling, it returns the scaling factors in the response
        /// which is then used to update the ScaingFractions compponents of Mechanics Type.
        /// </summary>
        public abstract void ApplyScaling();
        public abstract void PopulateUserInputs();
        public abstract void EnableInputControls(bool enable);
        protected abstract void UpdateDeveloperZone();

        /// <summary>
        /// Shows the error message in a Message Box
        /// </summary>
        /// <param name="errCode"></param>
        /// <param name="errMessage"></param>
        public virtual void ShowErrorMessage(string errCode, string errMessage)
        {
            // The resource format must accept two arguments: the code as {0} and the message as
            // {1}.
            MessageBox.Show(string.Format(Resources.SHOW_ERROR_Text, errCode, errMessage), Resources.SHOW_ERROR_CAPTION_Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Displays the message box with the specified message, icon and buttons.
        /// </summary>
        /// <param name="message">The message to display.</param>
        /// <param name="icon">The icon to display.</param>
        /// <param name="buttons">The buttons to display.</param>
        public virtual DialogResult ShowMessage(string message, MessageBoxIcon icon, MessageBoxButtons buttons)
        {
            return MessageBox.Show(message, Resources.MESSAGE_CAPTION_Text, buttons, icon);
        }

        /// <summary>
        /// Presents a message box with "Activate Panel?" whenever a panel is activated.
        /// </summary>
        protected void ActivateClicked(object sender, EventArgs e)
        {
            // Modal Yes/No prompt. Answering No changes nothing: no controls are enabled and no
            // listener is notified.
            if (MessageBox.Show(Resources.PANEL_ACTIVATION_Text,
            	Resources.PANEL_ACTIVATION_CAPTION_Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Controls are enabled before listeners hear of the activation, and the developer
                // zone is refreshed last.
                EnableInputControls(true);
                if (OnPanelActivation != null)
                {
                    // Passes selectedMechanicsId. activeMechanicsId is not changed here.
                    OnPanelActivation(selectedMechanicsId);
                }
                UpdateDeveloperZone();
            } 
        }

        /// <summary>
        /// Populates the Load Type in the Combo box.
        /// </summary>
        /// <param name="loadType">The "Combo Box" which displays the Load Type.</param>
        protected void PopulateLoadType(ComboBox loadType)
        {
            // "Key" and "Value" are the KeyValuePair properties that a BindingSource over a
            // dictionary exposes. They are set before DataSource so the first binding already uses
            // them.
            loadType.DisplayMember = "Value";
            loadType.ValueMember = "Key";

            // With null or empty loadTypes, the DataSource is left as it was, so any earlier items
            // stay visible.
            if (loadTypes != null && loadTypes.Count > 0)
            {
                loadType.DataSource = new BindingSource(loadTypes, null);
            }
        }

        /// <summary>
        /// Resources clean up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only when called from Dispose(), not from the
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Valid constructor
        /// </summary>
        protected MechanicsBase()
        {
            // Creates the components container that Dispose releases.
            InitializeComponent();
        }

        private IContainer components;
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
