/*
 * Contract for the two-state switch view. Each state has its own colors, label, picture, enabled
 * and visible flags, an activation call taking the caller as sender, an is-activated query, and
 * entered and left events. The whole switch also reports a combined flag value, State, which
 * StateTitlePictures can map to a title picture, and an update handler may rewrite that value.
 */
using System.Collections.Generic;
using System.Drawing;

namespace DeviceView.CommandPanel.Commands.Generic.Switch
{


    public delegate void SwitchCommandStateEventHandler(object sender, bool state);

    /// <summary>
    /// Defines interface for switch graphical interface.
    /// </summary>
    public interface ISwitchCommandGraphicalInterface : ICommandBaseGraphicalInterface
    {
        SwitchCommand.CommandModes CommandMode{get;set;}

        #region First state
        Color FirstStateBackColor{get;set;}
        Color FirstStateForeColor{get;set;}
        string FirstStateLabel { get;set;}
        Image FirstStatePicture { get;set;}
        bool FirstStatePictureVisible{get;set;}
        bool FirstStateEnabled{get;set;}
        bool FirstStateVisible{get;set;}
        void ActivateFirstState(object sender, bool activate);
        bool FirstStateIsActivated();
        event SwitchCommandStateEventHandler FirstStateEntered;
        event SwitchCommandStateEventHandler FirstStateLeft;

        #endregion
        #region Second state
        Color SecondStateBackColor{get;set;}
        Color SecondStateForeColor{get;set;}
        string SecondStateLabel { get;set;}
        Image SecondStatePicture { get;set;}
        bool SecondStatePictureVisible{get;set;}
        bool SecondStateEnabled{get;set;}
        bool SecondStateVisible{get;set;}
        void ActivateSecondState(object sender, bool activate);
        bool SecondStateIsActivated();
        event SwitchCommandStateEventHandler SecondStateEntered;
        event SwitchCommandStateEventHandler SecondStateLeft;
        #endregion

        #region Title pictures
		SwitchCommandGraphicalState State
		{
			get;
		}
		
       /// <summary>
       /// Dictionary keys are whole flag combinations, so a lookup needs the exact combined value.
       /// For example, a visible, enabled switch whose first state is visible, enabled and on has
       /// the key 0x1 | 0x2 | 0x4 | 0x8 | 0x10 = 0x1F.
       /// </summary>
       IDictionary<SwitchCommandGraphicalState,Image> StateTitlePictures { get;set;}
       SwitchCommandGraphicalStateUpdateHandler TitlePictureGraphicalStateUpdateHandler { get;set;}
       void UpdateTitlePicture();
       #endregion

    }
	/// <summary>
	/// This type represents switch command graphical state
	/// </summary>
	[System.Flags]
	public enum SwitchCommandGraphicalState
	{
		/// <summary>
		/// Zero means no flag is set. Test a single flag with a mask, because a combined value such
		/// as Visible | Enabled equals 0x3 and matches no single member.
		/// </summary>
		NullState = 0,
		
		Visible = 0x1,
		Enabled = 0x2,
		FirstStateVisible = 0x4,
		FirstStateEnabled = 0x8,
		FirstStateOn = 0x10,
		SecondStateVisible = 0x20,
		SecondStateEnabled = 0x40,
		SecondStateOn = 0x80
	}
	/// <summary>
	/// Defines notify switch command state modification method.
	/// </summary>
	public delegate SwitchCommandGraphicalState SwitchCommandGraphicalStateUpdateHandler(object sender, SwitchCommandGraphicalState state);
}
