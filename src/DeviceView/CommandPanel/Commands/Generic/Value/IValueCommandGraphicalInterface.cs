/*
 * Contract for a view that edits a typed value. It pairs the typed value, with its bounds, steps
 * and ValueChanged event, with a string form shown to the user that has its own colors, flags,
 * bounds and changed and validated events. A write-only per-character delegate lets the owner
 * accept or refuse each entered character by returning a bool.
 */
using System.Drawing;

namespace DeviceView.CommandPanel.Commands.Generic.Value
{
    /// <summary>
    /// Defines notify value modification method.
    /// </summary>
    public delegate void ValueCommandValueChangedDelegate<CommandValueType>(object sender, CommandValueType value);

    /// <summary>
    /// Both the changed and validated delegates carry the displayed string, not a CommandValueType,
    /// so any conversion happens on the listener's side.
    /// </summary>
    public delegate void ValueCommandDisplayedValueChangedDelegate(object sender, string value);
    public delegate void ValueCommandDisplayedValueValidatedDelegate(object sender, string value);
    /// <summary>
    /// Defines notify value validation method.
    /// </summary>
    public delegate bool ValueCommandDisplayedValueCheckCharDelegate(object sender, char value);
    
    public interface IValueCommandGraphicalInterface<CommandValueType> : ICommandBaseGraphicalInterface
    {
        #region Value
        void SetValue(object sender, CommandValueType newValue);
        CommandValueType GetValue();

        CommandValueType MinimumValue { get;set;}
        CommandValueType MaximumValue { get;set;}
        CommandValueType ValueMinimumStep { get;set;}
        CommandValueType ValueMaximumStep { get;set;}

        event ValueCommandValueChangedDelegate<CommandValueType> ValueChanged;
        #endregion
        #region Displayed string value
        Color DisplayedValueBackColor{get;set;}
        Color DisplayedValueForeColor{get;set;}

        bool DisplayedValueEnabled{get;set;}
        bool DisplayedValueVisible{get;set;}

        void SetDisplayedValue(object sender, string newValue);
        string GetDisplayedValue();

        /// <summary>
        /// The displayed bounds are strings kept separate from MinimumValue and MaximumValue;
        /// nothing in this contract ties the two pairs together.
        /// </summary>
        string DisplayedMinimumValue { get;set;}
        string DisplayedMaximumValue { get;set;}

        /// <summary>
        /// Defines the delegate that use to check validity of each new entered character 
        /// </summary>
        ValueCommandDisplayedValueCheckCharDelegate DisplayedValueCheckChar{set;}

        event ValueCommandDisplayedValueChangedDelegate DisplayedValueChanged;
        event ValueCommandDisplayedValueValidatedDelegate DisplayedValueValidated;
        #endregion
        #region Title label
        string ValueLabel{get;set;}
        string MinimumValueLabel{get;set;}
        string MaximumValueLabel{get;set;}

        #endregion
    }
}
