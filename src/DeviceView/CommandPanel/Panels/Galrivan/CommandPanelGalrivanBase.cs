namespace DeviceView.CommandPanel.Panels.Galrivan
{
    using System.Xml;
    using DeviceView.CommandPanel.Panels.Generic;
    using ParametersManager.Valorizations.Attributes;

    /// <summary>
    /// This is the class for a GALRIVAN command panel.
    /// </summary>
    public abstract class CommandPanelGalrivanBase : CommandPanelBase
    {
        #region Private constants
        /// <summary>
        /// Function and error-message names; the XML attribute names below must match the schema at
        /// _CommandPanelConfigurationXsdPath.
        /// </summary>
        private const string _FunctionNameLoadBehaviourDataSafetyDataConfiguration = "LoadBehaviourDataSafetyDataConfiguration";
        private const string _FunctionNameValidateActivationRequest = "ValidateActivationRequest";
        private const string _FunctionNameHasDriveCommand = "HasDriveCommand";
        private const string _FunctionNameHasNotDriveCommand = "HasNotDriveCommand";
        private const string _FunctionNameLocalStopAttributeValueChanged = "LocalStopAttributeValueChanged";
        private const string _FunctionNameForceRunAttributeValueChanged = "ForceRunAttributeValueChanged";
        private const string _FunctionNameForcedLocalAttributeValueChanged = "ForcedLocalAttributeValueChanged";
        private const string _FunctionNameLocalStopAttribute = "LocalStopAttribute";
        private const string _FunctionNameForceRunAttribute = "ForceRunAttribute";
        private const string _FunctionNameForcedLocalAttribute = "ForcedLocalAttribute";
        private const string _ErrorMsgCanNotFindAttribute = "{0}-{1} : can not find the attribute \"{2}\".";
        private const string _ErrorMsgCanNotGetValueTypeFromAttribute = "{0}-{1} : can not get a \"{2}\" value type from the attribute \"{3}\".";
		private const string _CommandPanelConfigurationXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Panels\Galrivan\CommandPanelGalrivanBaseConfigurationSchema.xsd";
		private const string _RootXmlNodeName = "CommandPanelGalrivanBaseDescription";
        /// <summary>
        /// Each of these five XML attributes is optional. A missing or empty one leaves the
        /// matching safety attribute as it was.
        /// </summary>
        private const string _BehaviourDataSafetyDataHasDriveCommandXmlAttributeName = "hasDriveCommandAttributeFullPath";
        private const string _BehaviourDataSafetyDataHasNotDriveCommandXmlAttributeName = "hasNotDriveCommandAttributeFullPath";
        private const string _BehaviourDataSafetyDataForcedLocalXmlAttributeName = "forcedLocalAttributeFullPath";
        private const string _BehaviourDataSafetyDataForceRunXmlAttributeName = "forceRunAttributeFullPath";
        private const string _BehaviourDataSafetyDataLocalStopXmlAttributeName = "localStopAttributeFullPath";
        #endregion

        #region Protected constants
        /// <summary>
        /// The Id of the local stop warning screen panel 
        /// </summary>
        protected const string _LocalStopWarningScreenPanelId = "DeviceView.CommandPanel.LocalStopWarningScreen";

        /// <summary>
        /// The Id of the forced local warning screen
        /// </summary>
        protected const string _LocalForcingWarningScreenPanelId = "DeviceView.CommandPanel.LocalForcingWarningScreen";

        /// <summary>
        /// The Id of the force run warning screen
        /// </summary>
        protected const string _LocalRuningWarningScreenPanelId = "DeviceView.CommandPanel.LocalRuningWarningScreen";

        /// <summary>
        /// The Id of the command already active warning screen
        /// </summary>
        protected const string _CommandAlreadyActiveWarningScreenPanelId = "DeviceView.CommandPanel.CommandAlreadyActiveWarningScreen";
        #endregion

        #region Private fields
        private IAttribute hasDriveCommandAttribute;
        private IAttribute hasNotDriveCommandAttribute;
        private IAttribute localStopAttribute;
        private IAttribute forceRunAttribute;
        private IAttribute forcedLocalAttribute;

        /// <summary>
        /// Last known safety states. They only change when an attribute value parses as a bool, so
        /// an unreadable value keeps the previous state.
        /// </summary>
        private bool localStopIsActivated = false;
        private bool forceRunIsActivated = false;
        private bool forcedLocalIsActivated = false;

        /// <summary>
        /// True only while ValidateActivationRequest runs UpdateFromSafetyStates, so warnings show
        /// for a panel that is not active yet.
        /// </summary>
        private bool activatedIsAsked = false;
        #endregion

        #region Constructors
        /// <summary>
        /// Protected constructor to instantiate a <see cref="CommandPanelGalrivanBase"/>.
        /// </summary>
        protected CommandPanelGalrivanBase()
            : base()
        {
            // The panel configuration is read under this root element name instead of the base
            // one.
            this.CommandPanelConfigurationRootNodeName = _RootXmlNodeName;
        }
        #endregion

        #region Protected properties
        /// <summary>
        /// Gets the command panel configuration XSD file path.
        /// </summary>
        protected override string ConfigurationXsdFilePath
        {
            get
            {
                // Resolved through CommandTool on every read, so CommandTool must be set before
                // the schema path is needed.
                return this.CommandTool.GetFullAbsoluteDataPath(null, _CommandPanelConfigurationXsdPath);
            }
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Loads the behaviour data safety data configuration. 
        /// </summary>
        /// <param name="configurationReader">Input - The xml configuration reader.</param>
        protected override void LoadBehaviourDataSafetyDataConfiguration(XmlReader configurationReader)
        {
            // The base configuration is loaded first. Each safety setter below reads the
            // attribute's current value at once, so state updates, and possibly warning dialogs,
            // can run while loading.
            base.LoadBehaviourDataSafetyDataConfiguration(configurationReader);

            // Get if it has drive command attribute full path
            string hasDriveCommandAttributeFullPath = configurationReader[_BehaviourDataSafetyDataHasDriveCommandXmlAttributeName];

            // If path to drive is defined 
            if (!string.IsNullOrEmpty(hasDriveCommandAttributeFullPath))
            {
                // Get the drive attribute
                IAttribute hasDriveCommandAttributePointer = this.GetAttribute(hasDriveCommandAttributeFullPath);

                // Set the drive attribute
                this.HasDriveCommandAttribute = hasDriveCommandAttributePointer;
            }

            // Get if it has not drive command attribute full path
            string hasNotDriveCommandAttributeFullPath = configurationReader[_BehaviourDataSafetyDataHasNotDriveCommandXmlAttributeName];

            // If path to not drive is defined
            if (!string.IsNullOrEmpty(hasNotDriveCommandAttributeFullPath))
            {
                // Get the not drive attribute
                IAttribute hasNotDriveCommandAttributePointer = this.GetAttribute(hasNotDriveCommandAttributeFullPath);

                // Set the not drive attribute
                this.HasNotDriveCommandAttribute = hasNotDriveCommandAttributePointer;
            }

            // Get the local stop attribute full path
            string localStopAttributeFullPath = configurationReader[_BehaviourDataSafetyDataLocalStopXmlAttributeName];

            // If the attribute full path is defined
            if (!string.IsNullOrEmpty(localStopAttributeFullPath))
            {
                // Get the attribute
                IAttribute localStopAttributePointer = this.GetAttribute(localStopAttributeFullPath);

                // Set the local stop attribute
                this.LocalStopAttribute = localStopAttributePointer;
            }

            // Get the forced local attribute full path
            string forcedLocalAttributeFullPath = configurationReader[_BehaviourDataSafetyDataForcedLocalXmlAttributeName];

            // If the attribute full path is defined
            if (!string.IsNullOrEmpty(forcedLocalAttributeFullPath))
            {
                // Get the attribute
                IAttribute forcedLocalAttributePointer = this.GetAttribute(forcedLocalAttributeFullPath);

                // Set the forced local attribute
                this.ForcedLocalAttribute = forcedLocalAttributePointer;
            }

            // Get the force run attribute full path
            string forceRunAttributeFullPath = configurationReader[_BehaviourDataSafetyDataForceRunXmlAttributeName];

            // If the attribute full path is defined
            if (!string.IsNullOrEmpty(forceRunAttributeFullPath))
            {
                // Get the attribute
                IAttribute forceRunAttributePointer = this.GetAttribute(forceRunAttributeFullPath);

                // Set the force run attribute
                this.ForceRunAttribute = forceRunAttributePointer;
            }
        }
        #endregion

        #region Public methods
        /// <inheritdoc />
        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);

            // The safety setters only react to changes, so after the layout exists all three
            // states are pushed once to bring the commands and the Enabled state in line with the
            // current values.
            this.UpdateFromSafetyStates();
        }
        #endregion

        #region Protected properties
        /// <summary>
        /// Gets or sets a value indicating whether the activate command panel command is asked or not.
        /// </summary>
        protected bool ActivatedIsAsked
        {
            get { return this.activatedIsAsked; }
            set { this.activatedIsAsked = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the panel has drive command authorization or not.
        /// </summary>
        protected virtual bool HasDriveCommand
        {
            get 
            {
                // False when no attribute is configured or its text is not a bool. TryParse
                // accepts "True"/"false" in any case and leaves value false on failure.
                bool value = false;

                if (this.HasDriveCommandAttribute != null)
                {
                    // Try to get the safety attribute value as bool
                    bool.TryParse(this.HasDriveCommandAttribute.AsString(), out value);
                }

                return value;
            }

            set
            {
                // Without a configured attribute the assignment is silently dropped.
                if (this.HasDriveCommandAttribute != null)
                {
                    // Set the safety attribute value
                    this.HasDriveCommandAttribute.ChangeFrom(this, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the panel has not drive command authorization or not.
        /// </summary>
        protected virtual bool HasNotDriveCommand
        {
            get
            {
                // Same rule as HasDriveCommand: false when the attribute is missing or unparsable.
                bool value = false;

                if (this.HasNotDriveCommandAttribute != null)
                {
                    // Try to get the safety attribute value as bool
                    bool.TryParse(this.HasNotDriveCommandAttribute.AsString(), out value);
                }

                return value;
            }

            set
            {
                if (this.HasNotDriveCommandAttribute != null)
                {
                    // Set the safety attribute value
                    this.HasNotDriveCommandAttribute.ChangeFrom(this, value);
                }
            }
        }
        #endregion

        #region Override methods
        /// <inheritdoc />
        protected override bool ComputeActivateCommandPanelCommandEnabled()
        {
            // Local stop never disables the activate command here. Only forced local or force run
            // do, and only while the panel is active or activation is being asked.
            bool result = base.ComputeActivateCommandPanelCommandEnabled();

            if (this.ForcedLocalIsActivated || this.ForceRunIsActivated)
            {
                if (this.IsActive || this.ActivatedIsAsked)
                {
                    result = false;
                }
            }

            return result;
        }

        /// <inheritdoc />
        protected override bool ValidateActivationRequest(bool wantedActiveState)
        {
            // A deactivation request (false) skips the safety checks and goes straight to the base
            // arbitration.
            bool isValid = true;

            // If reactivate is request
            if (wantedActiveState)
            {
                // if local stop force local or force run are activated
                if (this.LocalStopIsActivated
                    || this.ForcedLocalIsActivated
                    || this.ForceRunIsActivated)
                {
                    // Raising ActivatedIsAsked makes the update methods show their warning dialogs
                    // although IsActive is still false. It is lowered again right after, so it
                    // never stays set. Local stop alone only shows its warning and does not reject
                    // the request.
                    this.ActivatedIsAsked = true;
                    this.UpdateFromSafetyStates();

                    // Forced local and force run have a priority on local stop and drive authorization.
                    // Force run and forced local has a higher priority than the drive or not drive flags.
                    if (this.ForcedLocalIsActivated || this.ForceRunIsActivated)
                    {
                        // The panel must not be active with force local or force run
                        isValid = false;
                    }

                    this.ActivatedIsAsked = false;
                }
            }

            // If the panel can be activate
            if (isValid)
            {
                // Apply the generic arbitration
                isValid = base.ValidateActivationRequest(wantedActiveState);
            }

            return isValid;
        }
        #endregion

        #region Protected properties
        /// <summary>
        /// Gets or sets the has drive command attribute.
        /// </summary>
        protected IAttribute HasDriveCommandAttribute
        {
            get { return this.hasDriveCommandAttribute; }
            set { this.hasDriveCommandAttribute = value; }
        }

        /// <summary>
        /// Gets or sets the has not drive command attribute.
        /// </summary>
        protected IAttribute HasNotDriveCommandAttribute
        {
            get { return this.hasNotDriveCommandAttribute; }
            set { this.hasNotDriveCommandAttribute = value; }
        }

        /// <summary>
        /// Gets or sets the local stop attribute.
        /// </summary>
        protected IAttribute LocalStopAttribute
        {
            get { return this.localStopAttribute; }
            
            // The old attribute is unsubscribed first, so reassigning the same attribute never
            // adds a second handler.
            set
            {
                // If the attribute have already been set
                if (this.localStopAttribute != null)
                {
                    // Unsubscribe from the value changed event
                    this.localStopAttribute.ValueChanged -= this.LocalStopAttributeValueChanged;
                }

                // Put the attribute to null
                this.localStopAttribute = null;

                // The attribute is kept and subscribed only if its current text parses as a bool.
                // Otherwise, or when value is null, the field stays null and LocalStopIsActivated
                // keeps its previous value.
                if (value != null)
                {
                    // Try to compute value
                    bool localStopIsActivatedValue;
                    bool localStopIsActivatedValueIsOk = bool.TryParse(value.AsString(), out localStopIsActivatedValue);

                    // If value is present in attribute
                    if (localStopIsActivatedValueIsOk)
                    {
                        // Set the attribute
                        this.localStopAttribute = value;

                        // Subscribe to the attribute valude changed event
                        this.localStopAttribute.ValueChanged += this.LocalStopAttributeValueChanged;

                        // Explicitly call state changed because, State is not sent at event registration
                        this.LocalStopIsActivated = localStopIsActivatedValue;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the force run attribute.
        /// </summary>
        protected IAttribute ForceRunAttribute
        {
            get { return this.forceRunAttribute; }

            // Same rules as LocalStopAttribute: unsubscribe first, keep only a bool-parsable
            // attribute, push its current value.
            set
            {
                // If the attribute have already been set
                if (this.forceRunAttribute != null)
                {
                    // Unsubscribe from the value changed event
                    this.forceRunAttribute.ValueChanged -= this.ForceRunAttributeValueChanged;
                }

                // Put the attribute to null
                this.forceRunAttribute = null;

                if (value != null)
                {
                    // Try to compute value
                    bool forceRunIsActivatedValue;
                    bool forceRunIsActivatedValueIsOk = bool.TryParse(value.AsString(), out forceRunIsActivatedValue);

                    // If value is present in attribute
                    if (forceRunIsActivatedValueIsOk)
                    {
                        // Set the attribute
                        this.forceRunAttribute = value;

                        // Subscribe to the attribute valude changed event
                        this.forceRunAttribute.ValueChanged += this.ForceRunAttributeValueChanged;

                        // Explicitly call state changed because, State is not sent at event registration
                        this.ForceRunIsActivated = forceRunIsActivatedValue;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the forced local attribute.
        /// </summary>
        private IAttribute ForcedLocalAttribute
        {
            get { return this.forcedLocalAttribute; }

            // Same rules as LocalStopAttribute: unsubscribe first, keep only a bool-parsable
            // attribute, push its current value.
            set
            {
                // If the attribute have already been set
                if (this.forcedLocalAttribute != null)
                {
                    // Unsubscribe from the value changed event
                    this.forcedLocalAttribute.ValueChanged -= this.ForcedLocalAttributeValueChanged;
                }

                // Put the attribute to null
                this.forcedLocalAttribute = null;

                if (value != null)
                {
                    // Try to compute value
                    bool forcedLocalIsActivatedValue;
                    bool forcedLocalIsActivatedValueIsOk = bool.TryParse(value.AsString(), out forcedLocalIsActivatedValue);

                    // If value is present in attribute
                    if (forcedLocalIsActivatedValueIsOk)
                    {
                        // Set the attribute
                        this.forcedLocalAttribute = value;

                        // Subscribe to the attribute valude changed event
                        this.forcedLocalAttribute.ValueChanged += this.ForcedLocalAttributeValueChanged;

                        // Explicitly call state changed because, State is not sent at event registration
                        this.ForcedLocalIsActivated = forcedLocalIsActivatedValue;
                    }
                }
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Called when the local stop attribute value changed.
        /// </summary>
        /// <param name="sender">Input - The attribute sender object.</param>
        /// <param name="attribute">Input - The attribute.</param>
        private void LocalStopAttributeValueChanged(object sender, IAttribute attribute)
        {
            // If local stop state has not been sent from this object
            if (sender != this)
            {
                // Try to compute value
                bool localStopIsActivatedValue;
                // Changes this panel made itself (sender == this) are ignored. An unparsable value
                // leaves the flag unchanged.
                bool localStopIsActivatedValueIsOk = bool.TryParse(attribute.AsString(),
                    out localStopIsActivatedValue);

                // If value is present in attribute
                if (localStopIsActivatedValueIsOk)
                {
                    // Set the local stop
                    this.LocalStopIsActivated = localStopIsActivatedValue;
                }
            }
        }

        /// <summary>
        /// Called when the force run attribute value changed.
        /// </summary>
        /// <param name="sender">Input - The attribute sender object.</param>
        /// <param name="attribute">Input - The attribute.</param>
        private void ForceRunAttributeValueChanged(object sender, IAttribute attribute)
        {
            // If force run state has not been sent from this object
            if (sender != this)
            {
                // Try to compute value
                bool forceRunIsActivatedValue;
                // Same filtering as the local stop handler: own changes and unparsable values are
                // ignored.
                bool forceRunIsActivatedValueIsOk = bool.TryParse(attribute.AsString(),
                    out forceRunIsActivatedValue);

                // If value is present in attribute
                if (forceRunIsActivatedValueIsOk)
                {
                    // Set the force run
                    this.ForceRunIsActivated = forceRunIsActivatedValue;
                }
            }
        }

        /// <summary>
        /// Called when the forced local attribute value changed.
        /// </summary>
        /// <param name="sender">Input - The attribute sender object.</param>
        /// <param name="attribute">Input - The attribute.</param>
        private void ForcedLocalAttributeValueChanged(object sender, IAttribute attribute)
        {
            // If forced local state has not been sent from this object
            if (sender != this)
            {
                // Try to compute value
                bool forcedLocalIsActivatedValue;
                // Same filtering as the local stop handler: own changes and unparsable values are
                // ignored.
                bool forcedLocalIsActivatedValueIsOk = bool.TryParse(attribute.AsString(),
                    out forcedLocalIsActivatedValue);

                // If value is present in attribute
                if (forcedLocalIsActivatedValueIsOk)
                {
                    // Set the forced local
                    this.ForcedLocalIsActivated = forcedLocalIsActivatedValue;
                }
            }
        }
        #endregion

        #region Safety status
        /// <summary>
        /// Gets or sets a value indicating whether the local stop is activated or not.
        /// </summary>
        protected virtual bool LocalStopIsActivated
        {
            get { return this.localStopIsActivated; }

            set
            {
                // If the local stop status changed
                if (this.localStopIsActivated != value)
                {
                    this.localStopIsActivated = value;

                    this.UpdateFromLocalStopState();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the force run is activated or not.
        /// </summary>
        protected virtual bool ForceRunIsActivated
        {
            get { return this.forceRunIsActivated; }

            set
            {
                // If the force run status changed
                if (this.forceRunIsActivated != value)
                {
                    // While the panel is inactive, switching force run on only stores the flag: no
                    // command is notified and no dialog appears. Switching it off always updates.
                    this.forceRunIsActivated = value;

                    // If the panel is active or the state is no activated
                    if (this.IsActive || !value)
                    {
                        this.UpdateFromForceRunState();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the forced local is activated or not.
        /// </summary>
        protected virtual bool ForcedLocalIsActivated
        {
            get { return this.forcedLocalIsActivated; }

            set
            {
                // If the forced local status changed
                if (this.forcedLocalIsActivated != value)
                {
                    // While the panel is inactive, switching forced local on only stores the flag.
                    // Switching it off always updates.
                    this.forcedLocalIsActivated = value;

                    // If the panel is active or the state is no activated
                    if (this.IsActive || !value)
                    {
                        this.UpdateFromForcedLocalState();
                    }
                }
            }
        }

        /// <summary>
        /// Updates the panel from local stop state.
        /// </summary>
        protected virtual void UpdateFromLocalStopState()
        {
            // Notify the command
            foreach (ICommand command in this.RegisteredCommands.Values)
            {
                // Only commands implementing IGalrivanCommand are told about the state. Other
                // registered commands are skipped.
                if (command is Commands.Galrivan.IGalrivanCommand)
                {
                    Commands.Galrivan.IGalrivanCommand galrivanCommand = command as Commands.Galrivan.IGalrivanCommand;

                    galrivanCommand.NotifyLocalStopState(this.LocalStopIsActivated);
                }
            }

            // If panel is active or the activation is asked
            if (this.IsActive || this.ActivatedIsAsked)
            {
                // If local stop is activated
                if (this.LocalStopIsActivated)
                {
                    // Display local stop warning screen
                    this.DisplayLocalStopWarningScreen();
                }
            }
        }

        /// <summary>
        /// Updates the panel from force run state.
        /// </summary>
        protected virtual void UpdateFromForceRunState()
        {
            // Notify the command
            foreach (ICommand command in this.RegisteredCommands.Values)
            {
                if (command is Commands.Galrivan.IGalrivanCommand)
                {
                    Commands.Galrivan.IGalrivanCommand galrivanCommand = command as Commands.Galrivan.IGalrivanCommand;

                    galrivanCommand.NotifyForceRunState(this.ForceRunIsActivated);
                }
            }

            // If panel is active or the activation is asked
            if (this.IsActive || this.ActivatedIsAsked)
            {
                // If force run is activated
                if (this.ForceRunIsActivated)
                {
                    // Display force run warning screen
                    this.DisplayForceRunWarningScreen();
                }
            }

            // If the panel is active or the state is not activated
            if (this.IsActive || !this.ForceRunIsActivated)
            {
                // Update command panel command enabled
                this.ActivateCommandPanelCommandEnabled = 
                    this.ComputeActivateCommandPanelCommandEnabled();

                // If force run is active
                if (this.ForceRunIsActivated)
                {
                    // Deactivate the panel
                    this.IsActive = false;

                    // Disable the panel
                    this.Enabled = false;
                }
                else
                {
                    // Enable the panel
                    this.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Updates the panel from forced local state.
        /// </summary>
        protected virtual void UpdateFromForcedLocalState()
        {
            // Notify the command
            foreach (ICommand command in this.RegisteredCommands.Values)
            {
                if (command is Commands.Galrivan.IGalrivanCommand)
                {
                    Commands.Galrivan.IGalrivanCommand galrivanCommand = command as Commands.Galrivan.IGalrivanCommand;

                    galrivanCommand.NotifyForcedLocalState(this.ForcedLocalIsActivated);
                }
            }

            // If panel is active, enabled or the activation is asked
            if (this.IsActive || this.Enabled || this.ActivatedIsAsked)
            {
                // If forced local is activated
                if (this.ForcedLocalIsActivated)
                {
                    // Display forced local warning screen
                    this.DisplayForcedLocalWarningScreen();
                }
            }

            // If the panel is active, enabled or the state is not activated
            if (this.IsActive || this.Enabled || !this.ForcedLocalIsActivated)
            {
                // Update command panel command enabled
                this.ActivateCommandPanelCommandEnabled =
                    this.ComputeActivateCommandPanelCommandEnabled();

                // If forced local is active
                if (this.ForcedLocalIsActivated)
                {
                    // Deactivate the panel
                    this.IsActive = false;

                    // Disable the panel
                    this.Enabled = false;
                }
                else
                {
                    // Enable the panel
                    this.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Updates the panel from safety states.
        /// </summary>
        protected virtual void UpdateFromSafetyStates()
        {
            // Forced local runs last, so when more than one state applies its Enabled decision is
            // the one that remains. Local stop first, since it never touches Enabled.
            this.UpdateFromLocalStopState();

            this.UpdateFromForceRunState();

            this.UpdateFromForcedLocalState();
        }

        /// <summary>
        /// Displays the local stop warning screen.
        /// </summary>
        protected void DisplayLocalStopWarningScreen()
        {
            // Opens the dialog registered under the panel id, with no extra argument.
            this.CommandTool.DisplayModalDialogBox(_LocalStopWarningScreenPanelId, null);
        }

        /// <summary>
        /// Displays the forced local warning screen.
        /// </summary>
        protected void DisplayForcedLocalWarningScreen()
        {
            this.CommandTool.DisplayModalDialogBox(_LocalForcingWarningScreenPanelId, null);
        }

        /// <summary>
        /// Displays the force run warning screen.
        /// </summary>
        protected void DisplayForceRunWarningScreen()
        {
            this.CommandTool.DisplayModalDialogBox(_LocalRuningWarningScreenPanelId, null);
        }

        /// <summary>
        /// Displays the command already active warning screen.
        /// </summary>
        protected void DisplayCommandAlreadyActiveWarningScreen()
        {
            this.CommandTool.DisplayModalDialogBox(_CommandAlreadyActiveWarningScreenPanelId, null);
        }
        #endregion
    }
}
