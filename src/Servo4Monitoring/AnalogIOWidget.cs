/*
 * A Windows Forms control that shows one analog value with a title, a description and a force
 * checkbox. Each of its display values and layout switches comes either from a designer property
 * or from a child attribute of a parameter. InitializeFromParameter resolves each "...Attribute"
 * path under the given parameter, applies its current value and subscribes to its ValueChanged.
 * From then on the matching property setter is ignored. The display shows either forcedValue or
 * unforcedValue according to the force state, and the widget never writes attributes itself.
 * Checkbox clicks, values typed into the display and loss of forceability raise ForceRequired or
 * UnforceRequired for an owner to act on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using Servo4GraphicControls.Base;
using Servo4GraphicControls.Display;
using Servo4utils;
using System.Globalization;
using ParametersManager.Valorizations.Parameters;

namespace Servo4Monitoring
{
    public partial class AnalogIOWidget : BaseControl
    {
        public AnalogIOWidget()
        {
            // Builds the child controls first, so the layout exists before any swap or value
            // method reads it.
            InitializeComponent();

            // The marshalling delegates are created once here so that each BeginInvoke re-post
            // reuses the same instance.
            doSwapControlsDelegate = new DoSwapDelegate(DoSwapControls);
            doSwapLabelsDelegate = new DoSwapDelegate(DoSwapLabels);
            applyValuesDelegate = new ApplyValuesDelegate(ApplyValues);
            changeForceActiveDelegate = new ChangeForceActiveDelegate(ChangeForceActive);
        }

        /// <summary>
        /// Cached delegates that BeginInvoke posts back to the UI thread when a change arrives from
        /// another thread.
        /// </summary>
        private readonly ApplyValuesDelegate applyValuesDelegate;
        private readonly ChangeForceActiveDelegate changeForceActiveDelegate;
        private readonly DoSwapDelegate doSwapControlsDelegate;
        private readonly DoSwapDelegate doSwapLabelsDelegate;
        /// <summary>
        /// Each attribute field stays null until InitializeFromParameter binds it. While it is
        /// null, the matching public property setter still takes effect.
        /// </summary>
        private IAttribute forceActiveAttribute;
        private IAttribute forceableAttribute;
        /// <summary>
        /// The forced and unforced values are held as display strings. When they are bound to
        /// attributes, they are read with the invariant culture.
        /// </summary>
        private string forcedValue;
        private IAttribute forcedValueAttribute;
        private IAttribute longLabelAttribute;
        private IAttribute shortLabelAttribute;
        private IAttribute swapControlsAttribute;
        private IAttribute swapLabelsAttribute;
        private string unforcedValue;
        private IAttribute unforcedValueAttribute;

        /// <summary>
        /// Raised with the value entered or derived; the widget does not change the force state
        /// itself, an owner must do it, typically through the bound attributes.
        /// </summary>
        public event ForceRequiredEvent ForceRequired;
        public event UnforceRequiredEvent UnforceRequired;
        //----------------------------------------------------------------------------------------------------
        // Implémentation du code des propriétés
        //----------------------------------------------------------------------------------------------------
        [Description("Force active status of the bit. Ignored if ForceActiveAttribute is properly set")]
        public bool ForceActive
        {
            // The force state is read back from the checkbox, which ChangeForceActive keeps in
            // step with the display's Forced flag.
            get { return GetForceActive(); }
            set
            {
                // Once a force-active attribute is bound, assignments are dropped so that the
                // attribute alone drives the state.
                if (forceActiveAttribute == null)
                {
                    ChangeForceActive(value);
                }
            }
        }

        /// <summary>
        /// Only read inside InitializeFromParameter; changing it afterwards has no effect until the
        /// next initialization.
        /// </summary>
        [Description("Can be a path starting with ATB#.... Taken into account only at initialization")]
        public string ForceActiveAttribute { get; set; }

        public IAttribute ForceBitAttribute
        {
            // Null until a force-active attribute has been resolved.
            get { return forceActiveAttribute; }
        }

        public IParameter ForceParameter
        {
            get; set;
        }

        [Description("Tells if bit is forceable. Ignored if ForceableAttribute is properly set")]
        public bool Forceable
        {
            // Forceability is read back from the checkbox's Enabled state rather than from a
            // separate field.
            get { return GetForceableValue(); }
            set
            {
                if (forceableAttribute == null)
                {
                    ChangeForceableValue(value);
                }
            }
        }

        [Description("Can be a path starting with ATB#.... Taken into account only at initialization")]
        public string ForceableAttribute { get; set; }

        public IAttribute ForcedBitAttribute
        {
            get { return forcedValueAttribute; }
        }

        public IParameter ForcedParameter
        {
            get;
            set;
        }

        [Description("Forced value of the bit. Ignored if ForcedValueAttribute is properly set")]
        public string ForcedValue
        {
            // Returns the stored string, even while the display is showing the unforced value.
            get { return GetForcedValue(); }
            set
            {
                if (forcedValueAttribute == null)
                {
                    ChangeForcedValue(value);
                }
            }
        }

        [Description("Can be a path starting with ATB#.... Taken into account only at initialization")]
        public string ForcedValueAttribute { get; set; }

        [Description("Label to display as description. Ignored if LongLabelAttribute is properly set")]
        public string LongLabel
        {
            // Reads the label directly, so it also reports text set through the long label
            // attribute.
            get { return descriptionLabel.Text; }
            set
            {
                if (longLabelAttribute == null)
                {
                    SetDescription(value);
                }
            }
        }

        [Description("Can be a path starting with ATB#.... Taken into account only at initialization")]
        public string LongLabelAttribute { get; set; }

        [Description("Full path of the parameter related to this widget. Starts with MDL#... Taken into account only at initialization")]
        public string ParameterFullPath { get; set; }

        public Font SelectedFont
        {
            // Passed straight through to the analog display.
            get { return analogDisplay.SelectedFont; }
            set { analogDisplay.SelectedFont = value; }
        }

        [Description("Label to display as title. Ignored if ShortLabelAttribute is properly set")]
        public string ShortLabel
        {
            get { return titleLabel.Text; }
            set
            {
                if (shortLabelAttribute == null)
                {
                    SetTitle(value);
                }
            }
        }

        [Description("Can be a path starting with ATB#.... Taken into account only at initialization")]
        public string ShortLabelAttribute { get; set; }

        [Description("Allows to swap the position of the check box and the boolean display. Ignored if SwapControlsAttribute is properly set")]
        public bool SwapControls
        {
            // Computed from where the display currently sits in the layout, so it can never
            // disagree with what is on screen.
            get { return GetSwapControls(); }
            set
            {
                if (swapControlsAttribute == null)
                {
                    DoSwapControls(value);
                }
            }
        }

        [Description("Can be a path starting with ATB#.... Taken into account only at initialization")]
        public string SwapControlsAttribute { get; set; }

        [Description("Allows to swap the title and description labels. Ignored if SwapLabelsAttribute is properly set")]
        public bool SwapLabels
        {
            get { return GetSwapLabels(); }
            set
            {
                if (swapLabelsAttribute == null)
                {
                    DoSwapLabels(value);
                }
            }
        }

        [Description("Can be a path starting with ATB#.... Taken into account only at initialization")]
        public string SwapLabelsAttribute { get; set; }

        [Description("Unforced value of the bit. Ignored if ForcedValueAttribute is properly set")]
        public string UnforcedValue
        {
            get { return GetUnforcedValue(); }
            set
            {
                // Guarded by unforcedValueAttribute, the same pattern as the other bindable
                // properties.
                if (unforcedValueAttribute == null)
                {
                    ChangeUnforcedValue(value);
                }
            }
        }

        [Description("Can be a path starting with ATB#.... Taken into account only at initialization")]
        public string UnforcedValueAttribute { get; set; }
        //----------------------------------------------------------------------------------------------------
        // Implémentation des autres méthodes
        //----------------------------------------------------------------------------------------------------
        public override void Destroy()
        {
            // Each handler is detached before its field is cleared, so attribute changes stop
            // calling into this widget.
            if (forceableAttribute != null)
            {
                forceableAttribute.ValueChanged -= forceableAttribute_ValueChanged;
            }
            if (forcedValueAttribute != null)
            {
                forcedValueAttribute.ValueChanged -= forcedValueAttribute_ValueChanged;
            }
            if (forceActiveAttribute != null)
            {
                forceActiveAttribute.ValueChanged -= forceActiveAttribute_ValueChanged;
            }
            if (longLabelAttribute != null)
            {
                longLabelAttribute.ValueChanged -= longLabelAttribute_ValueChanged;
            }
            if (shortLabelAttribute != null)
            {
                shortLabelAttribute.ValueChanged -= shortLabelAttribute_ValueChanged;
            }
            if (swapControlsAttribute != null)
            {
                swapControlsAttribute.ValueChanged -= swapControlsAttribute_ValueChanged;
            }
            if (swapLabelsAttribute != null)
            {
                swapLabelsAttribute.ValueChanged -= swapLabelsAttribute_ValueChanged;
            }
            if (unforcedValueAttribute != null)
            {
                unforcedValueAttribute.ValueChanged -= unforcedValueAttribute_ValueChanged;
            }
            // Clearing these fields makes the corresponding property setters effective again.
            forceableAttribute = null;
            forcedValueAttribute = null;
            longLabelAttribute = null;
            shortLabelAttribute = null;
            swapControlsAttribute = null;
            swapLabelsAttribute = null;
            unforcedValueAttribute = null;
            // Base cleanup runs last, after all of this widget's subscriptions are gone.
            base.Destroy();
        }

        public override void InitializeFromParameter(IParameter parameterToDisplay)
        {
            // The base initialization runs before any attribute is resolved.
            base.InitializeFromParameter(parameterToDisplay);
            // The swaps are applied first, then forceability and force state, then the two values,
            // then the labels. A non-forceable start therefore clears the force state before the
            // force-active attribute sets it from its own value.
            if (!string.IsNullOrEmpty(SwapControlsAttribute))
            {
                // The 'as' cast leaves the field null for a missing or non-attribute child, so the
                // designer property stays in control.
                swapControlsAttribute = parameterToDisplay.GetChild(SwapControlsAttribute) as IAttribute;
                if (swapControlsAttribute != null)
                {
                    DoSwapControls(swapControlsAttribute.AsBoolean());
                    swapControlsAttribute.ValueChanged += swapControlsAttribute_ValueChanged;
                }
            }
            if (!string.IsNullOrEmpty(SwapLabelsAttribute))
            {
                swapLabelsAttribute = parameterToDisplay.GetChild(SwapLabelsAttribute) as IAttribute;
                if (swapLabelsAttribute != null)
                {
                    DoSwapLabels(swapLabelsAttribute.AsBoolean());
                    swapLabelsAttribute.ValueChanged += swapLabelsAttribute_ValueChanged;
                }
            }
            if (!string.IsNullOrEmpty(ForceableAttribute))
            {
                forceableAttribute = parameterToDisplay.GetChild(ForceableAttribute) as IAttribute;
                if (forceableAttribute != null)
                {
                    ChangeForceableValue(forceableAttribute.AsBoolean());
                    forceableAttribute.ValueChanged += forceableAttribute_ValueChanged;
                }
            }
            if (!string.IsNullOrEmpty(ForceActiveAttribute))
            {
                forceActiveAttribute = parameterToDisplay.GetChild(ForceActiveAttribute) as IAttribute;
                if (forceActiveAttribute != null)
                {
                    // The raw value is converted to an integer, falling back to the current
                    // checkbox state. For example, 1 gives true, 0 gives false, null converts to 0
                    // and gives false, and "abc" fails to convert, which keeps the present state.
                    int newForceActive = GetInt32Value(forceActiveAttribute.AsObject(), ForceActive ? 1 : 0);
                    bool forceActive = (newForceActive != 0);
                    ChangeForceActive(forceActive);
                    forceActiveAttribute.ValueChanged += forceActiveAttribute_ValueChanged;
                }
            }
            if (!string.IsNullOrEmpty(UnforcedValueAttribute))
            {
                unforcedValueAttribute = parameterToDisplay.GetChild(UnforcedValueAttribute) as IAttribute;
                if (unforcedValueAttribute != null)
                {
                    // The invariant culture keeps the stored display string independent of the
                    // machine's regional settings.
                    string actualUnforcedValue = ParametersUtils.GetDisplayModeValue(unforcedValueAttribute, CultureInfo.InvariantCulture);
                    ChangeUnforcedValue(actualUnforcedValue);
                    unforcedValueAttribute.ValueChanged += unforcedValueAttribute_ValueChanged;
                }
            }
            if (!string.IsNullOrEmpty(ForcedValueAttribute))
            {
                forcedValueAttribute = parameterToDisplay.GetChild(ForcedValueAttribute) as IAttribute;
                if (forcedValueAttribute != null)
                {
                    string actualForcedValue = ParametersUtils.GetDisplayModeValue(forcedValueAttribute, CultureInfo.InvariantCulture);
                    ChangeForcedValue(actualForcedValue);
                    forcedValueAttribute.ValueChanged += forcedValueAttribute_ValueChanged;
                }
            }
            if (!string.IsNullOrEmpty(LongLabelAttribute))
            {
                longLabelAttribute = parameterToDisplay.GetChild(LongLabelAttribute) as IAttribute;
                if (longLabelAttribute != null)
                {
                    // The labels use the attribute's displayed value rather than an edit or
                    // invariant form.
                    SetDescription(longLabelAttribute.AsDisplayedValue());
                    longLabelAttribute.ValueChanged += longLabelAttribute_ValueChanged;
                }
            }
            if (!string.IsNullOrEmpty(ShortLabelAttribute))
            {
                shortLabelAttribute = parameterToDisplay.GetChild(ShortLabelAttribute) as IAttribute;
                if (shortLabelAttribute != null)
                {
                    SetTitle(shortLabelAttribute.AsDisplayedValue());
                    shortLabelAttribute.ValueChanged += shortLabelAttribute_ValueChanged;
                }
            }
        }
        
        /// <summary>
        /// Any conversion exception is swallowed and replaced by the default. For example, 2.5
        /// rounds to even and gives 2, 3.6 gives 4, and "x" throws and yields defaultValue.
        /// </summary>
        private static Int32 GetInt32Value(Object valueAsObject, Int32 defaultValue)
        {
            try
            {
                return Convert.ToInt32(valueAsObject);
            }
            catch
            {
                return defaultValue;
            }
        }

        private void ApplyValues()
        {
            // When called off the UI thread, the update is posted asynchronously and this call
            // returns before the display changes.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(applyValuesDelegate);
                return;
            }
            // The display's own Forced flag picks which stored string to show, so this must run
            // after Forced is up to date.
            analogDisplay.Value = (analogDisplay.Forced ? forcedValue : unforcedValue);
        }

        private void ChangeForceActive(bool newForceActive)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(changeForceActiveDelegate, new object[] { newForceActive });
                return;
            }
            // The checkbox has AutoCheck off, so this is the only place in this class where its
            // checked state changes.
            forceCheckBox.Checked = newForceActive;

            // Forced is set before Value so that the display is already in the right mode when the
            // matching string arrives.
            analogDisplay.Forced = newForceActive;
            analogDisplay.Value = newForceActive ? forcedValue : unforcedValue;
        }

        private void ChangeForceableValue(bool newForceable)
        {
            if (this.InvokeRequired)
            {
                // A new Action is built on each re-post, unlike the cached delegates used by the
                // other methods.
                this.BeginInvoke(new Action<bool>(ChangeForceableValue), new object[] { newForceable });
                return;
            }
            // Disabling the checkbox also turns Forceable's getter false and makes click handling
            // return early.
            EnableControl(forceCheckBox, newForceable);
            // A non-forceable display cannot be edited, so NewValueEntered cannot produce force
            // requests.
            analogDisplay.ReadOnly = !newForceable;
            // Losing forceability clears the local force state and asks the owner to unforce,
            // passing the unforced edit value.
            if (!newForceable)
            {
                ChangeForceActive(false);
                string editModeValue = GetEditModeValue(false);
                FireUnforceRequiredEvent(new AnalogDisplay.NewValueEnteredArgs(editModeValue));
            }
            // The display's Forceable flag is updated last, after any forced state has been
            // dropped.
            analogDisplay.Forceable = newForceable;
        }

        private void ChangeForcedValue(string newforcedValue)
        {
            this.forcedValue = newforcedValue;
            // Reapplies so the display shows the new string if it is in forced mode; otherwise it
            // simply reshows the unforced value.
            ApplyValues();
        }

        private void ChangeUnforcedValue(string newUnforcedValue)
        {
            this.unforcedValue = newUnforcedValue;
            // Same as ChangeForcedValue, for the unforced side.
            ApplyValues();
        }

        private void DoSwapControls(bool newSwapControls)
        {
            // No change is needed when the layout already matches, which also stops the re-post
            // from looping.
            if (newSwapControls == GetSwapControls())
            {
                return;
            }
            if (this.InvokeRequired)
            {
                this.BeginInvoke(doSwapControlsDelegate, new object[] { newSwapControls });
                return;
            }
            // The display is removed first so its column is free. With true, the checkbox moves to
            // column 1 and the display to column 2; with false, they move back.
            mainLayout.Controls.Remove(analogDisplay);
            mainLayout.SetColumn(forceCheckBox, (newSwapControls ? 1 : 2));
            mainLayout.Controls.Add(analogDisplay, (newSwapControls ? 2 : 1), 0);
        }

        private void DoSwapLabels(bool newSwapLabel)
        {
            // The comparison is with the label's actual column, as in DoSwapControls.
            if (newSwapLabel == GetSwapLabels())
            {
                return;
            }
            if (this.InvokeRequired)
            {
                this.BeginInvoke(doSwapLabelsDelegate, new object[] { newSwapLabel });
                return;
            }
            // With true, the description moves to column 0 and the title to column 3; with false,
            // they return to 3 and 0.
            mainLayout.Controls.Remove(titleLabel);
            mainLayout.SetColumn(descriptionLabel, (newSwapLabel ? 0 : 3));
            mainLayout.Controls.Add(titleLabel, (newSwapLabel ? 3 : 0), 0);
        }

        private void FireForceRequiredEvent(AnalogDisplay.NewValueEnteredArgs newEnteredValue)
        {
            // Raised only when something has subscribed.
            if (ForceRequired != null)
            {
                ForceRequired(this, newEnteredValue);
            }
        }

        private void FireUnforceRequiredEvent(AnalogDisplay.NewValueEnteredArgs newEnteredValue)
        {
            if (UnforceRequired != null)
            {
                UnforceRequired(this, newEnteredValue);
            }
        }

        private string GetEditModeValue(bool asForcedValue)
        {
            // Chooses the forced or unforced attribute and asks ParametersUtils for its editable
            // text in invariant culture with the Traditional format.
            IAttribute attribute = (asForcedValue ? forcedValueAttribute : unforcedValueAttribute);
            return ParametersUtils.GetEditModeValue(attribute, null, CultureInfo.InvariantCulture, ParametersUtils.FormatType.Traditional);
        }

        private bool GetForceActive()
        {
            return forceCheckBox.Checked;
        }

        private bool GetForceableValue()
        {
            return forceCheckBox.Enabled;
        }

        private string GetForcedValue()
        {
            return forcedValue;
        }

        private bool GetSwapControls()
        {
            // The designer places the display in column 1, so any other column means the controls
            // are swapped.
            return (mainLayout.GetPositionFromControl(analogDisplay).Column != 1);
        }

        private bool GetSwapLabels()
        {
            // The designer places the title in column 0, so any other column means the labels are
            // swapped.
            return (mainLayout.GetPositionFromControl(titleLabel).Column != 0);
        }

        private string GetUnforcedValue()
        {
            return unforcedValue;
        }

        private void SetDescription(string newDescription)
        {
            // The text is routed through the base ChangeText helper rather than set directly.
            ChangeText(descriptionLabel, newDescription);
        }

        private void SetTitle(string newTitle)
        {
            ChangeText(titleLabel, newTitle);
        }

        private void analogDisplay_DisplayModeValueNeeded(AnalogDisplay.ValueNeededArgs valueNeededArgs)
        {
            // The checkbox state decides which attribute the display formats. The attribute is
            // read afresh rather than using the cached strings.
            IAttribute attribute = (forceCheckBox.Checked ? forcedValueAttribute : unforcedValueAttribute);
            valueNeededArgs.value = ParametersUtils.GetDisplayModeValue(attribute, CultureInfo.InvariantCulture);
        }

        private void analogDisplay_EditModeValueNeeded(AnalogDisplay.ValueNeededArgs valueNeededArgs)
        {
            // When the display enters edit mode it is given the forced attribute's edit text if
            // forcing is active, otherwise the unforced one.
            valueNeededArgs.value = GetEditModeValue(forceCheckBox.Checked);
        }

        private void analogDisplay_NewValueEntered(AnalogDisplay.NewValueEnteredArgs newEnteredValue)
        {
            // Every value accepted by the display is forwarded as a force request carrying that
            // value.
            FireForceRequiredEvent(newEnteredValue);
        }

        private void forceActiveAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            // Uses the same tolerant conversion as InitializeFromParameter, re-reading the bound
            // attribute instead of using the argument.
            int newForceActive = GetInt32Value(forceActiveAttribute.AsObject(), ForceActive ? 1 : 0);
            bool forceActive = (newForceActive != 0);
            ChangeForceActive(forceActive);
        }

        private void forceCheckBox_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void forceCheckBox_Click(object sender, EventArgs e)
        {
            // A disabled checkbox means not forceable, so clicks are ignored.
            if (!forceCheckBox.Enabled)
            {
                return;
            }
            // Because AutoCheck is off, the click does not toggle the box. The handler only
            // requests the opposite of the current state, and the box changes when
            // ChangeForceActive later runs.
            bool currentForceActive = forceCheckBox.Checked;
            bool forceNeeded = !currentForceActive;
            // Both requests carry the unforced edit value. For example, an unchecked box with
            // unforced value 12 raises ForceRequired with "12" as the proposed forced value.
            string editModeValue = GetEditModeValue(false);
            if (forceNeeded)
            {
                FireForceRequiredEvent(new AnalogDisplay.NewValueEnteredArgs(editModeValue));
            }
            else
            {
                FireUnforceRequiredEvent(new AnalogDisplay.NewValueEnteredArgs(editModeValue));
            }
        }

        private void forceableAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            // Every attribute handler below re-reads its stored field and reuses the same path as
            // initialization.
            ChangeForceableValue(forceableAttribute.AsBoolean());
        }

        private void forcedValueAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            // Converted with the invariant culture, matching the value stored at initialization.
            string actualForcedValue = ParametersUtils.GetDisplayModeValue(forcedValueAttribute, CultureInfo.InvariantCulture);
            ChangeForcedValue(actualForcedValue);
        }

        private void longLabelAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            SetDescription(longLabelAttribute.AsDisplayedValue());
        }

        private void shortLabelAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            SetTitle(shortLabelAttribute.AsDisplayedValue());
        }

        private void swapControlsAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            DoSwapControls(swapControlsAttribute.AsBoolean());
        }

        private void swapLabelsAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            DoSwapLabels(swapLabelsAttribute.AsBoolean());
        }

        private void unforcedValueAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            string actualUnforcedValue = ParametersUtils.GetDisplayModeValue(unforcedValueAttribute, CultureInfo.InvariantCulture);
            ChangeUnforcedValue(actualUnforcedValue);
        }



        /// <summary>
        /// Signatures used only for the BeginInvoke re-posts above.
        /// </summary>
        private delegate void DoSwapDelegate(bool newSwaps);
        private delegate void ApplyValuesDelegate();
        private delegate void ChangeForceActiveDelegate(bool newForceActive);

        /// <summary>
        /// Public event signatures; the argument reuses the display's entered-value type so entered
        /// and derived values travel the same way.
        /// </summary>
        public delegate void ForceRequiredEvent(AnalogIOWidget sender, AnalogDisplay.NewValueEnteredArgs newEnteredValue);
        public delegate void UnforceRequiredEvent(AnalogIOWidget sender, AnalogDisplay.NewValueEnteredArgs newEnteredValue);
    }
}
