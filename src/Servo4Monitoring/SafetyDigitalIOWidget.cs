/*
 * Shows two boolean indicators (channel A and channel B) and a title label, each driven either by
 * its plain property setter or by an attribute looked up from a parameter in
 * InitializeFromParameter. Once an attribute is bound, the matching setter does nothing, and
 * updates arrive through that attribute's ValueChanged handler instead. Every change to the
 * indicators goes through ChangeChannelActiveValue or ChangeChannelValue, which move the work onto
 * the UI thread when needed. Destroy unsubscribes the handlers and clears the bindings, after
 * which the plain setters take effect again.
 */
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using Servo4GraphicControls.Base;
using System;
using System.ComponentModel;
using Valorizations = ParametersManager.Valorizations.Parameters;

namespace Servo4Monitoring {
	/// <summary>
	/// Widget that displays the two channels of a safety digital bit, with a title.
	/// </summary>
	public partial class SafetyDigitalIOWidget : BaseControl {
		#region Fields

		/// <summary>
		/// Attributes bound by InitializeFromParameter; null means unbound, and then the matching
		/// public setter writes to the display directly.
		/// </summary>
		private IAttribute channelAActiveAttribute;
		private IAttribute channelAValueAttribute;
		private IAttribute channelBActiveAttribute;
		private IAttribute channelBValueAttribute;
		private IAttribute shortLabelAttribute;

		#endregion

		#region Constructor and designer

		//Constructor
		public SafetyDigitalIOWidget() {
			InitializeComponent();
		}

		#endregion

		#region Properties

		[Description("Tells if channel A is active. Ignored if ChannelAActiveAttribute is properly set")]
		public bool ChannelAActive {
			// Reads the indicator's Visible; in WinForms this also reads false while the widget
			// itself is hidden, even if "active" was set to true.
			get { return channelABooleanDisplay.Visible; }
			set
			{
				// While an attribute is bound, this setter is a no-op, so designer or code values
				// cannot override live data.
				if (channelAActiveAttribute == null)
					ChangeChannelActiveValue(true, value);
			}
		}

		/// <summary>
		/// The path strings are read only inside InitializeFromParameter; changing them afterwards
		/// has no effect until it runs again.
		/// </summary>
		[Description ("Can be a path starting with ATB#.... Taken into account only at initialization")]
		public string ChannelAActiveAttribute {get; set;}

		/// <summary>
		/// Null until InitializeFromParameter resolves ChannelAValueAttribute to an IAttribute.
		/// </summary>
		public IAttribute ChannelAAttribute { get { return channelAValueAttribute; } }

		[Description("Channel A value of the bit. Ignored if ChannelAValueAttribute is properly set")]
		public bool ChannelAValue {
			get { return channelABooleanDisplay.Value; }
			set
			{
				if (channelAValueAttribute == null)
					ChangeChannelValue(true, value);
			}
		}

		[Description ("Can be a path starting with ATB#.... Taken into account only at initialization")]
		public string ChannelAValueAttribute {get; set;}

		[Description("Tells if channel B is active. Ignored if ChannelAActiveAttribute is properly set")]
		public bool ChannelBActive
		{
			get { return channelBBooleanDisplay.Visible; }
			set
			{
				if (channelBActiveAttribute == null)
					ChangeChannelActiveValue(false, value);
			}
		}

		[Description ("Can be a path starting with ATB#.... Taken into account only at initialization")]
		public string ChannelBActiveAttribute {get; set;}

		public IAttribute ChannelBAttribute { get { return channelBValueAttribute; } }

		[Description("Channel B value of the bit. Ignored if ChannelBValueAttribute is properly set")]
		public bool ChannelBValue {
			get { return channelBBooleanDisplay.Value; }
			set
			{
				if (channelBValueAttribute == null)
					ChangeChannelValue(false, value);
			}
		}

		[Description ("Can be a path starting with ATB#.... Taken into account only at initialization")]
		public string ChannelBValueAttribute {get; set;}

		[Description("Full path of the parameter related to this widget. Starts with MDL#... Taken into account only at initialization")]
		public string ParameterFullPath {get; set;}

		[Description("Label to display as title. Ignored if ShortLabelAttribute is properly set")]
		public string ShortLabel {
			// When ShortLabelAttribute is bound, this returns the attribute's displayed value,
			// since that is what was written to the label.
			get { return titleLabel.Text; }
			set
			{
				if (shortLabelAttribute == null)
					SetTitle(value);
			}
		}

		[Description ("Can be a path starting with ATB#.... Taken into account only at initialization")]
		public string ShortLabelAttribute {get; set;}

		#endregion

		#region Public methods

		/// <summary>
		/// Each handler is removed while the field still holds the attribute; the fields are nulled
		/// only afterwards, because removal needs the reference.
		/// </summary>
		public override void Destroy()
		{
			if (channelAActiveAttribute != null)
				channelAActiveAttribute.ValueChanged -= channelAActiveAttribute_ValueChanged;

			if (channelBActiveAttribute != null)
				channelBActiveAttribute.ValueChanged -= channelBActiveAttribute_ValueChanged;

			if (channelAValueAttribute != null)
				channelAValueAttribute.ValueChanged -= channelAValueAttribute_ValueChanged;

			if (channelBValueAttribute != null)
				channelBValueAttribute.ValueChanged -= channelBValueAttribute_ValueChanged;

			if (shortLabelAttribute != null)
				shortLabelAttribute.ValueChanged -= shortLabelAttribute_ValueChanged;

			channelAActiveAttribute = null;
			channelBActiveAttribute = null;
			channelAValueAttribute = null;
			channelBValueAttribute = null;
			shortLabelAttribute = null;

			base.Destroy();
		}

		/// <summary>
		/// For each non-empty path, the child is looked up on the parameter, the current value is
		/// pushed to the display, and only then is ValueChanged subscribed, so the display is
		/// correct before the first change event. A path that is null or empty leaves that field
		/// untouched, and the plain setter keeps working.
		/// </summary>
		public override void InitializeFromParameter(Valorizations.IParameter parameterToDisplay)
		{
			base.InitializeFromParameter(parameterToDisplay);

			if (!string.IsNullOrEmpty(ChannelAActiveAttribute))
			{
				// The as-cast yields null when the child is missing or is not an IAttribute; the
				// channel then stays unbound and nothing is subscribed.
				channelAActiveAttribute = parameterToDisplay.GetChild(ChannelAActiveAttribute) as IAttribute;

				if (channelAActiveAttribute != null)
				{
					ChangeChannelActiveValue(true, channelAActiveAttribute.AsBoolean());
					channelAActiveAttribute.ValueChanged += channelAActiveAttribute_ValueChanged;
				}
			}

			if (!string.IsNullOrEmpty(ChannelBActiveAttribute))
			{
				channelBActiveAttribute = parameterToDisplay.GetChild(ChannelBActiveAttribute) as IAttribute;

				if (channelBActiveAttribute != null)
				{
					ChangeChannelActiveValue(false, channelBActiveAttribute.AsBoolean());
					channelBActiveAttribute.ValueChanged += channelBActiveAttribute_ValueChanged;
				}
			}

			if (!string.IsNullOrEmpty(ChannelAValueAttribute))
			{
				channelAValueAttribute = parameterToDisplay.GetChild(ChannelAValueAttribute) as IAttribute;

				if (channelAValueAttribute != null)
				{
					ChangeChannelValue(true, channelAValueAttribute.AsBoolean());
					channelAValueAttribute.ValueChanged += channelAValueAttribute_ValueChanged;
				}
			}

			if (!string.IsNullOrEmpty(ChannelBValueAttribute))
			{
				channelBValueAttribute = parameterToDisplay.GetChild(ChannelBValueAttribute) as IAttribute;

				if (channelBValueAttribute != null)
				{
					ChangeChannelValue(false, channelBValueAttribute.AsBoolean());
					channelBValueAttribute.ValueChanged += channelBValueAttribute_ValueChanged;
				}
			}

			if (!string.IsNullOrEmpty(ShortLabelAttribute))
			{
				shortLabelAttribute = parameterToDisplay.GetChild(ShortLabelAttribute) as IAttribute;

				if (shortLabelAttribute != null)
				{
					// The title uses the attribute's displayed text form rather than a boolean.
					SetTitle(shortLabelAttribute.AsDisplayedValue());
					shortLabelAttribute.ValueChanged += shortLabelAttribute_ValueChanged;
				}
			}
		}

		#endregion

		#region Private methods
		/// <summary>
		/// Called from a non-UI thread, it re-posts itself with BeginInvoke and returns, so the
		/// change is applied later and asynchronously; a getter read right after may still see the
		/// old value. forChannelA true selects A, false selects B.
		/// </summary>
		private void ChangeChannelActiveValue(bool forChannelA, bool newValue)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new Action<bool, bool>(ChangeChannelActiveValue),
					forChannelA,
					newValue);

				return;
			}

			if (forChannelA)
				channelABooleanDisplay.Visible = newValue;
			else
				channelBBooleanDisplay.Visible = newValue;
		}

		/// <summary>
		/// Same thread handling as ChangeChannelActiveValue, but sets the indicator's Value instead
		/// of its Visible.
		/// </summary>
		private void ChangeChannelValue(bool forChannelA, bool newValue)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new Action<bool, bool>(ChangeChannelValue),
					forChannelA,
					newValue);

				return;
			}

			if (forChannelA)
				channelABooleanDisplay.Value = newValue;
			else
				channelBBooleanDisplay.Value = newValue;
		}

		/// <summary>
		/// Every title change, whether it comes from the property or from the attribute, goes
		/// through BaseControl's ChangeText.
		/// </summary>
		private void SetTitle(string newTitle)
		{
			ChangeText(titleLabel, newTitle);
		}

		#region Event handler
		/// <summary>
		/// The handlers ignore their arguments and re-read the bound field; they may run on any
		/// thread, so the marshalling is left to the Change methods.
		/// </summary>
		private void channelAActiveAttribute_ValueChanged(object sender, IAttribute attribute)
		{
			ChangeChannelActiveValue(true, channelAActiveAttribute.AsBoolean());
		}

		private void channelAValueAttribute_ValueChanged(object sender, IAttribute attribute)
		{
			ChangeChannelValue(true, channelAValueAttribute.AsBoolean());
		}

		private void channelBActiveAttribute_ValueChanged(object sender, IAttribute attribute)
		{
			ChangeChannelActiveValue(false, channelBActiveAttribute.AsBoolean());
		}

		private void channelBValueAttribute_ValueChanged(object sender, IAttribute attribute)
		{
			ChangeChannelValue(false, channelBValueAttribute.AsBoolean());
		}

		private void shortLabelAttribute_ValueChanged(object sender, IAttribute attribute)
		{
			SetTitle(shortLabelAttribute.AsDisplayedValue());
		}

		private void titleLabel_FontChanged(object sender, EventArgs e)
		{

		}
		#endregion
		#endregion
	}
}
