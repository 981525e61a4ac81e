/*
 * Shows one digital I/O bit as a single row: a title label, a boolean display, a force check box
 * and a description label, laid out in a four-column table. When InitializeFromParameter runs,
 * each non-empty *Attribute name is looked up as a child of the given parameter. A matching
 * attribute sets the initial state and then keeps it current through its ValueChanged handler, and
 * Destroy detaches those handlers again. User clicks never change the forced state directly: they
 * raise ForceRequired or UnforceRequired, and the check box and display follow only when the
 * force-active state later arrives. Methods that touch controls repost themselves with BeginInvoke
 * when called off the UI thread.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Parameters;
using Servo4GraphicControls.Base;

namespace Servo4Monitoring
{
    public partial class DigitalIOWidget : BaseControl
    {
        private const string DBGCONSTANT = "ringc::IOMonitoring::DigitalIOWidget::";

        // Attributes to read
        private IAttribute forceActiveAttribute;
        /// <summary>
        /// The boolean value of this attribute, ANDed with ControlActive, both enables the force
        /// check box and makes the boolean display forceable.
        /// </summary>
        private IAttribute forceableAttribute;
        /// <summary>
        /// Written only by the ForceableOverride setter; the value itself is stored but not read
        /// anywhere else in this class.
        /// </summary>
        private bool forceableOverride = false;
        /// <summary>
        /// Cached forced value of the bit; ApplyValues shows it while the display is in the forced
        /// state, otherwise unforcedValue.
        /// </summary>
        private bool forcedValue;
        private IAttribute forcedValueAttribute;
        private IAttribute longLabelAttribute;
        private IAttribute shortLabelAttribute;
        private IAttribute swapControlsAttribute;
        private IAttribute swapLabelsAttribute;
        private bool unforcedValue;
        private IAttribute unforcedValueAttribute;
        /// <summary>
        /// Backing field of ReleaseForcing; while true the check box is disabled and the display
        /// cannot be forced.
        /// </summary>
        private bool releaseForcing;

        /// <summary>
        /// controlIsActive is passed as true by both raising paths, the display click and the check
        /// box click.
        /// </summary>
        public delegate void ForceRequiredEvent(DigitalIOWidget sender, bool newForcedValue, bool controlIsActive);
        public event ForceRequiredEvent ForceRequired;
        /// <summary>
        /// controlIsActive is true for user clicks and ReleaseForcing, but false when the request
        /// comes from losing forceability.
        /// </summary>
        public delegate void UnforceRequiredEvent(DigitalIOWidget sender, bool newUnforcedValue, bool controlIsActive);
        public event UnforceRequiredEvent UnforceRequired;

        public DigitalIOWidget()
        {
            // The designer places the title in column 0, the display in column 1, the check box in
            // column 2 and the description in column 3; GetSwapControls and GetSwapLabels judge
            // swapping against these home columns.
            InitializeComponent();
        }

        /// <summary>
        /// Read by InitializeFromParameter and by every forceable change, so set it before
        /// initialization for it to affect the initial enable state.
        /// </summary>
        public bool ControlActive {get; set;}

        // Methods of the widget
        public override void Destroy()
        {
            // Each subscribed handler is detached before its reference is cleared, so an attribute
            // that outlives the widget no longer calls into it.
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

            forceableAttribute = null;
            forcedValueAttribute = null;
            longLabelAttribute = null;
            shortLabelAttribute = null;
            swapControlsAttribute = null;
            swapLabelsAttribute = null;
            unforcedValueAttribute = null;

            // Base cleanup runs last, after this widget's own handlers are gone.
            base.Destroy();
        }

        public override void InitializeFromParameter(IParameter parameterToDisplay)
        {
            // Attribute names that are empty, or that match no child of IAttribute type (the as
            // cast yields null), leave the state driven by the plain properties instead.
            base.InitializeFromParameter(parameterToDisplay);

            if (!string.IsNullOrEmpty(SwapControlsAttribute))
            {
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
                    // Forceability needs both the attribute being true and ControlActive; with
                    // ControlActive false the check box stays disabled even if the attribute is
                    // true.
                    EnableControl(forceCheckBox, forceableAttribute.AsBoolean() && ControlActive);
                    booleanDisplay.Forceable = forceableAttribute.AsBoolean() && ControlActive;
                    forceableAttribute.ValueChanged += forceableAttribute_ValueChanged;
                }
            }
            if (!string.IsNullOrEmpty(ForceActiveAttribute))
            {
                forceActiveAttribute = parameterToDisplay.GetChild(ForceActiveAttribute) as IAttribute;
                if (forceActiveAttribute != null)
                {
                    // The force-active state is applied before the values are loaded; this is
                    // harmless because ChangeUnforcedValue and ChangeForcedValue below call
                    // ApplyValues, which picks the shown value again from the Forced flag.
                    ChangeForceActive(forceActiveAttribute.AsBoolean());
                    forceActiveAttribute.ValueChanged += forceActiveAttribute_ValueChanged;
                }
            }
            if (!string.IsNullOrEmpty(UnforcedValueAttribute))
            {
                unforcedValueAttribute = parameterToDisplay.GetChild(UnforcedValueAttribute) as IAttribute;
                if (unforcedValueAttribute != null)
                {
                    ChangeUnforcedValue(unforcedValueAttribute.AsBoolean());
                    unforcedValueAttribute.ValueChanged += unforcedValueAttribute_ValueChanged;
                }
            }
            if (!string.IsNullOrEmpty(ForcedValueAttribute))
            {
                forcedValueAttribute = parameterToDisplay.GetChild(ForcedValueAttribute) as IAttribute;
                if (forcedValueAttribute != null)
                {
                    ChangeForcedValue(forcedValueAttribute.AsBoolean());
                    forcedValueAttribute.ValueChanged += forcedValueAttribute_ValueChanged;
                }
            }
            if (!string.IsNullOrEmpty(LongLabelAttribute))
            {
                longLabelAttribute = parameterToDisplay.GetChild(LongLabelAttribute) as IAttribute;
                if (longLabelAttribute != null)
                {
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
        /// Skips the longLabelAttribute check that the LongLabel setter makes, so the text appears
        /// even when an attribute is bound, until that attribute next changes.
        /// </summary>
        public void OverwriteLongLabel(string newLongLabel)
        {
            SetDescription(newLongLabel);
        }

        /// <summary>
        /// When called from another thread, this reposts itself with no arguments and returns; the
        /// fields are read only when the posted call runs, so the latest cached values win. For
        /// example, Forced true, forcedValue true and unforcedValue false shows true.
        /// </summary>
        private void ApplyValues()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(ApplyValues));
                return;
            }

            booleanDisplay.Value = booleanDisplay.Forced ? forcedValue : unforcedValue;
        }

        /// <summary>
        /// Because the designer turns AutoCheck off, this method is the only code shown that
        /// changes forceCheckBox.Checked, so the box always mirrors the last force-active state
        /// applied here.
        /// </summary>
        private void ChangeForceActive(bool newForceActive)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<bool>(ChangeForceActive), newForceActive);
                return;
            }

            forceCheckBox.Checked = newForceActive;
            booleanDisplay.Forced = newForceActive;
            booleanDisplay.Value = newForceActive ? forcedValue : unforcedValue;
        }

        /// <summary>
        /// Turning forceability off also drops the forced display and requests an unforce with the
        /// current unforced value, passing controlIsActive as false; turning it on only re-enables
        /// the controls.
        /// </summary>
        private void ChangeForceableValue(bool newForceable)
        {
            EnableControl(forceCheckBox, newForceable);

            if (!newForceable)
            {
                ChangeForceActive(false);
                FireUnforceRequiredEvent(GetUnforcedValue(), false);
            }

            booleanDisplay.Forceable = newForceable;
        }

        /// <summary>
        /// Stores the value first so that ApplyValues, even when it is posted to the UI thread,
        /// reads the new value.
        /// </summary>
        private void ChangeForcedValue(bool newforcedValue)
        {
            forcedValue = newforcedValue;
            ApplyValues();
        }

        private void ChangeUnforcedValue(bool newUnforcedValue)
        {
            unforcedValue = newUnforcedValue;
            ApplyValues();
        }

        /// <summary>
        /// Comparing against the current layout makes repeated calls with the same value do
        /// nothing. When swapping, the display is removed first to free its column, the check box
        /// moves, and the display is re-added: true puts the check box in column 1 and the display
        /// in column 2.
        /// </summary>
        private void DoSwapControls(bool newSwapControls)
        {
            if (newSwapControls == GetSwapControls())
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new Action<bool>(DoSwapControls), newSwapControls);
                return;
            }
            mainLayout.Controls.Remove(booleanDisplay);
            mainLayout.SetColumn(forceCheckBox, newSwapControls ? 1 : 2);
            mainLayout.Controls.Add(booleanDisplay, newSwapControls ? 2 : 1,0);
        }

        /// <summary>
        /// Same pattern for the labels: true moves the description to column 0 and the title to
        /// column 3. Column widths stay fixed, so the swapped description sits in the 40-pixel
        /// column 0.
        /// </summary>
        private void DoSwapLabels(bool newSwapLabel)
        {
            if (newSwapLabel == GetSwapLabels())
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new Action<bool>(DoSwapLabels), newSwapLabel);
                return;
            }
            mainLayout.Controls.Remove(titleLabel);
            mainLayout.SetColumn(descriptionLabel, newSwapLabel ? 0 : 3);
            mainLayout.Controls.Add(titleLabel, newSwapLabel ? 3 : 0, 0);
        }

        private void FireForceRequiredEvent(bool newForcedValue, bool ControlIsActive)
        {
            // Checking for null avoids a NullReferenceException when no one has subscribed.
            if (ForceRequired != null)
            {
                ForceRequired(this, newForcedValue, ControlIsActive);
            }
        }

        private void FireUnforceRequiredEvent(bool newUnforcedValue, bool ControlIsActive)
        {
            if (UnforceRequired != null)
            {
                UnforceRequired(this, newUnforcedValue, ControlIsActive);
            }
        }

        /// <summary>
        /// Mirrors the check box, so the value reflects whatever ChangeForceActive last applied,
        /// whether it came from the attribute or from the property.
        /// </summary>
        private bool GetForceActive()
        {
            return forceCheckBox.Checked;
        }

        /// <summary>
        /// Forceability is reported as the check box's Enabled state, so ReleaseForcing or a false
        /// ControlActive also reads as not forceable.
        /// </summary>
        private bool GetForceableValue()
        {
            return forceCheckBox.Enabled;
        }

        private bool GetForcedValue()
        {
            // A widget that is not forceable reports false whatever forcedValue holds.
            return GetForceableValue() && forcedValue;
        }

        private bool GetSwapControls()
        {
            // Any column other than the home column 1 counts as swapped.
            return !(mainLayout.GetPositionFromControl(booleanDisplay).Column == 1);
        }

        private bool GetSwapLabels()
        {
            return !(mainLayout.GetPositionFromControl(titleLabel).Column == 0);
        }

        private bool GetUnforcedValue()
        {
            return unforcedValue;
        }

        private void SetDescription(string newDescription)
        {
            ChangeText(descriptionLabel, newDescription);
        }

        private void SetTitle(string newTitle)
        {
            ChangeText(titleLabel, newTitle);
        }

        // Methods related to graphic object triggers

        private void booleanDisplay_ValueClicked(bool clickedValue)
        {
            // Clicking the display only requests forcing to the clicked value; the display changes
            // only when the forced state and value later arrive.
            FireForceRequiredEvent(clickedValue, true);
        }

        private void forceActiveAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            ChangeForceActive(forceActiveAttribute.AsBoolean());
        }

        private void forceCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            /*\
            * This method is to make some stuff after the checkbox is checked. In this case, we don't need to do anything.
            \*/
        }

        private void forceCheckBox_Click(object sender, EventArgs e)
        {
            // A disabled check box raises no request.
            if (!forceCheckBox.Enabled)
            {
                return;
            }

            // With AutoCheck off, Checked still holds the state from before the click. An
            // unchecked box therefore asks to force, starting from the current unforced value so
            // the output does not change at the moment of forcing; a checked box asks to unforce.
            var currentForceActive = forceCheckBox.Checked;
            var forceNeeded = !currentForceActive;

            if (forceNeeded)
            {
                FireForceRequiredEvent(GetUnforcedValue(), true);
            }
            else
            {
                FireUnforceRequiredEvent(false, true);
            }
        }

        private void forceableAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            // The whole handler reposts itself, since it touches two controls. ForceableOverride
            // also calls it directly with a null sender, which it ignores.
            if (InvokeRequired)
            {
                BeginInvoke(new Action<object, IAttribute>(forceableAttribute_ValueChanged), sender, attribute);
                return;
            }

            // booleanDisplay.Forceable is set at initialization and kept in step with the
            // checkbox here.
            EnableControl(forceCheckBox, forceableAttribute.AsBoolean() && ControlActive);
            booleanDisplay.Forceable = forceableAttribute.AsBoolean() && ControlActive;
        }

        private void forcedValueAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            ChangeForcedValue(forcedValueAttribute.AsBoolean());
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
            ChangeUnforcedValue(unforcedValueAttribute.AsBoolean());
        }

        // Public properties of the widget
        [Description("Force active status of the bit. Ignored if ForceActiveAttribute is properly set")]
        public bool ForceActive
        {
            get
            {
                return GetForceActive();
            }
            set
            {
                // Without a bound force-active attribute the property drives the state; once one
                // is bound, assignments are silently dropped.
                if (forceActiveAttribute == null)
                {
                    ChangeForceActive(value);
                }
            }
        }

        [Description("Can be a path starting with ATB#.... Taken into account only at initialization")]
        public string ForceActiveAttribute { get; set; }

        public IAttribute ForceBitAttribute
        {
            // Returns null until InitializeFromParameter resolves ForceActiveAttribute to an
            // attribute.
            get
            {
                return forceActiveAttribute;
            }
        }

        public IParameter ForceParameter { get; set; }

        [Description("Tells if bit is forceable. Ignored if ForceableAttribute is properly set")]
        public bool Forceable
        {
            // There is no setter; the value is derived from the check box's enabled state.
            get
            {
                return GetForceableValue();
            }
        }

        [Description("Can be a path starting with ATB#.... Taken into account only at initialization")]
        public string ForceableAttribute { get; set; }

        [Description("Tells that Forceable property will be overriden. Then changing Forceable property")]
        public bool ForceableOverride
        {
            // Write-only. Setting false while a forceable attribute is bound re-runs that
            // attribute's handler. For example, after ReleaseForcing has disabled the box, an
            // attribute value of true with ControlActive true enables it again.
            set
            {
                forceableOverride = value;
                if (!forceableOverride && forceableAttribute != null)
                {
                    forceableAttribute_ValueChanged(null, forceableAttribute);
                }
            }
        }

        public bool ReleaseForcing
        {
            get
            {
                return releaseForcing;
            }
            // True disables the check box, clears the forced display, and then requests an unforce
            // with value false before making the display unforceable. False re-enables both
            // controls without consulting the forceable attribute or ControlActive.
            set
            {
                releaseForcing = value;
                EnableControl(forceCheckBox, !releaseForcing);
                if (releaseForcing)
                {
                    ChangeForceActive(false);
                    FireUnforceRequiredEvent(false, true);
                }
                booleanDisplay.Forceable = !releaseForcing;
            }
        }

        public IAttribute ForcedBitAttribute
        {
            get
            {
                // Returns null until InitializeFromParameter resolves ForcedValueAttribute to an
                // attribute.
                return forcedValueAttribute;
            }
        }

        public IParameter ForcedParameter { get; set; }

        [Description("Forced value of the bit. Ignored if ForcedValueAttribute is properly set")]
        public bool ForcedValue
        {
            get
            {
                return GetForcedValue();
            }
            set
            {
                // Once a forced-value attribute is bound, assignments are ignored and the cached
                // value follows only the attribute.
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
            get
            {
                // Returns the label's current text, which may have come from the attribute, this
                // setter or OverwriteLongLabel.
                return descriptionLabel.Text;
            }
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
        public string ParameterFullPath {get;set;}

        [Description("Label to display as title. Ignored if ShortLabelAttribute is properly set")]
        public string ShortLabel
        {
            get
            {
                // Returns the label's current text, whether it came from the attribute or from
                // this setter.
                return titleLabel.Text;
            }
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
            get
            {
                // Derived from the layout, so it also reports swaps driven by the attribute.
                return GetSwapControls();
            }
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
            get
            {
                // Derived from the title label's current column, so attribute-driven swaps show
                // here too.
                return GetSwapLabels();
            }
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
        public bool UnforcedValue
        {
            get
            {
                return GetUnforcedValue();
            }
            set
            {
                // This setter checks unforcedValueAttribute; assignments are ignored once that
                // attribute is bound at initialization.
                if (unforcedValueAttribute == null)
                {
                    ChangeUnforcedValue(value);
                }
            }
        }

        [Description("Can be a path starting with ATB#.... Taken into account only at initialization")]
        public string UnforcedValueAttribute { get; set; }
    }
}
