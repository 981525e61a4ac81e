/*
 * Shows a two-state switch command as two push buttons stacked in a two-row table, one per state,
 * inside the base class's ControlsPanel. A button counts as pressed when its Hot state flag is
 * set. _SetButtonPressedState sets or clears that flag, and both the click handlers and the
 * IsActivated methods read it back. Clicks are wired in Initialize and unwired in Release; each
 * one raises the matching Entered or Left event with OriginalSender as sender, then refreshes the
 * title picture through AutoUpdateTitlePicture. Setters that touch the buttons move themselves
 * onto the UI thread with Invoke before changing anything.
 */
using System;
using System.Drawing;

using System.Windows.Forms;

using DeviceView.CommandPanel.Commands.Generic.Controls;
using DeviceView.CommandPanel.Commands.Generic.GraphicalInterface;

using Syncfusion.Windows.Forms;

namespace DeviceView.CommandPanel.Commands.Generic.Switch.GraphicalInterface
{

public class PushButtonsSwitchCommandGraphicalInterface : CommandBaseGraphicalInterface, ISwitchCommandGraphicalInterface
{
private System.ComponentModel.IContainer components;
private TableLayoutPanel statesTableLayoutPanel;
private Panel firstStatePanel;
private Panel secondStatePanel;
private RectangularShadedButton firstStateButton;
private RectangularShadedButton secondStateButton;
protected override void Dispose(bool disposing)
{
	if (disposing && (components != null))
	{
		components.Dispose();
	}
	base.Dispose(disposing);
}
/// <summary>
/// Builds a one-column table with two rows at 50 percent each. Each row holds a zero-margin panel
/// docked to fill it, with a 74 by 27 push button placed at 15,7 inside. Layout is suspended on
/// every container while properties are set, then resumed without an immediate layout pass.
/// </summary>
private void InitializeComponent()
{
	this.statesTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
	this.firstStatePanel = new System.Windows.Forms.Panel();
	this.firstStateButton = new DeviceView.CommandPanel.Commands.Generic.Controls.RectangularShadedButton();
	this.secondStatePanel = new System.Windows.Forms.Panel();
	this.secondStateButton = new DeviceView.CommandPanel.Commands.Generic.Controls.RectangularShadedButton();
	statesTableLayoutPanel.SuspendLayout();
	firstStatePanel.SuspendLayout();
	secondStatePanel.SuspendLayout();
	SuspendLayout();
	// 
	// statesTableLayoutPanel
	// 
	statesTableLayoutPanel.AutoSize = true;
	statesTableLayoutPanel.ColumnCount = 1;
	statesTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
	statesTableLayoutPanel.Controls.Add(firstStatePanel, 0, 0);
	statesTableLayoutPanel.Controls.Add(secondStatePanel, 0, 1);
	statesTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
	statesTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
	statesTableLayoutPanel.Name = "statesTableLayoutPanel";
	statesTableLayoutPanel.RowCount = 2;
	statesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
	statesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
	statesTableLayoutPanel.Size = new System.Drawing.Size(104, 81);
	statesTableLayoutPanel.TabIndex = 0;
	// 
	// firstStatePanel
	// 
	firstStatePanel.Controls.Add(firstStateButton);
	firstStatePanel.Dock = System.Windows.Forms.DockStyle.Fill;
	firstStatePanel.Location = new System.Drawing.Point(0, 0);
	firstStatePanel.Margin = new System.Windows.Forms.Padding(0);
	firstStatePanel.Name = "firstStatePanel";
	firstStatePanel.Size = new System.Drawing.Size(104, 40);
	firstStatePanel.TabIndex = 2;
	// 
	// firstStateButton
	// 
	firstStateButton.Appearance = ButtonAppearance.Metro;
	firstStateButton.BorderStyleAdv = ButtonAdvBorderStyle.RoundedThickFocused;
	firstStateButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
	firstStateButton.Location = new System.Drawing.Point(15, 7);
	firstStateButton.Name = "firstStateButton";
	firstStateButton.PushButton = true;
	firstStateButton.Size = new System.Drawing.Size(74, 27);
	firstStateButton.TabIndex = 0;
	firstStateButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
	firstStateButton.UseVisualStyle = true;
	// 
	// secondStatePanel
	// 
	secondStatePanel.Controls.Add(secondStateButton);
	secondStatePanel.Dock = System.Windows.Forms.DockStyle.Fill;
	secondStatePanel.Location = new System.Drawing.Point(0, 40);
	secondStatePanel.Margin = new System.Windows.Forms.Padding(0);
	secondStatePanel.Name = "secondStatePanel";
	secondStatePanel.Size = new System.Drawing.Size(104, 41);
	secondStatePanel.TabIndex = 3;
	// 
	// secondStateButton
	// 
	secondStateButton.Appearance = ButtonAppearance.Metro;
	secondStateButton.BorderStyleAdv = ButtonAdvBorderStyle.RoundedThickFocused;
	secondStateButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
	secondStateButton.Location = new System.Drawing.Point(15, 7);
	secondStateButton.Name = "secondStateButton";
	secondStateButton.PushButton = true;
	secondStateButton.Size = new System.Drawing.Size(74, 27);
	secondStateButton.TabIndex = 1;
	secondStateButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
	secondStateButton.UseVisualStyle = true;
	// 
	// ControlsPanel
	// 
	ControlsPanel.Controls.Add(statesTableLayoutPanel);
	// 
	// PushButtonsSwitchCommandGraphicalInterface
	// 
	AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
	Name = "PushButtonsSwitchCommandGraphicalInterface";
	TitlePictureVisible = true;
	statesTableLayoutPanel.ResumeLayout(performLayout: false);
	firstStatePanel.ResumeLayout(performLayout: false);
	secondStatePanel.ResumeLayout(performLayout: false);
	ResumeLayout(performLayout: false);
}
/// <summary>
/// InitializeComponent must run first, because the buttons reached by every other member are
/// created there. The handler assignment goes through TitlePictureManager, so it must come after
/// the manager is created.
/// </summary>
public PushButtonsSwitchCommandGraphicalInterface()
{
	InitializeComponent();
	OriginalSender = this;
	CommandMode = SwitchCommand.CommandModes.Switch;
	
	// The manager is given AutoUpdateTitlePicture as its callback, so later title picture
	// refreshes run through this manager.
	titlePictureManager = new GraphicalInterfaceTitlePictureManagerDefault(this, AutoUpdateTitlePicture);
	TitlePictureGraphicalStateUpdateHandler = TitlePictureManager.TitlePictureGraphicalStateUpdateHandlerDefault;
}
/// <summary>
/// The object passed as sender when the Entered and Left events are raised. ActivateFirstState and
/// ActivateSecondState set it to their caller's sender only for the length of the call, then put it
/// back to this instance.
/// </summary>
protected object OriginalSender
{
	get { return originalSender; }
	set { originalSender = value; }
}
private object originalSender;
/// <summary>
/// Marks a button as pressed or released only through its state flags and border style. Example: a
/// button whose State is Focused becomes Hot with Focused cleared when pressed is true, and false
/// reverses that. Hot is the flag that every activation check tests.
/// </summary>
protected static void _SetButtonPressedState(ButtonAdv button, bool pressed)
{
	if (pressed == true)
	{
		button.State |= ButtonAdvState.Hot;
		button.State &= ~ButtonAdvState.Focused;
		button.BorderStyleAdv = ButtonAdvBorderStyle.RoundedThickFocusedPressed;
	}
	else
	{
		button.State &= ~ButtonAdvState.Hot;
		button.State |= ButtonAdvState.Focused;
		button.BorderStyleAdv = ButtonAdvBorderStyle.RoundedThickFocused;
	}
}
//////////////////////////////////////////////////////////////////////////
private SwitchCommand.CommandModes commandMode;
// We declare the "titlePictureManager" instance variable as "readonly" because, once instantiated, the related
// "GraphicalInterfaceTitlePictureManagerDefault" instance is not supposed to be changed anymore.
private readonly GraphicalInterfaceTitlePictureManagerDefault titlePictureManager;
/// <summary>
/// Each picture field keeps its assigned image even while its visible flag is false, so turning
/// visibility back on restores the image.
/// </summary>
private bool firstStatePictureVisible;
private System.Drawing.Image firstStatePicture;
private bool secondStatePictureVisible;
private System.Drawing.Image secondStatePicture;
protected GraphicalInterfaceTitlePictureManagerDefault TitlePictureManager
{
	get { return titlePictureManager; }
}
public override void UpdateTitlePicture()
{
	TitlePictureManager.UpdateTitlePicture();
}
protected ButtonAdv FirstStateButton
{
get { return firstStateButton; }
}
protected ButtonAdv SecondStateButton
{
get { return secondStateButton; }
}
/// <summary>
/// After a click, reads the first button's pressed state from the Hot flag. If pressed, raises
/// FirstStateEntered with true; otherwise raises FirstStateLeft with false. Either way
/// OriginalSender is the sender, and the title picture is refreshed afterwards. Nothing happens
/// when sender is this control itself.
/// </summary>
private void FirstStateChangedHandler(object sender, EventArgs eventArgs)
{
	bool buttonPressed = false;
	if ((FirstStateButton.State & ButtonAdvState.Hot) == ButtonAdvState.Hot)
	{
		buttonPressed = true;
	}
	if (sender != this)
	{
		if (buttonPressed == true)
		{
			mFirstStateEntered?.Invoke(OriginalSender, true);
		}
		else
		{
			mFirstStateLeft?.Invoke(OriginalSender, false);
		}
		AutoUpdateTitlePicture();
	}
}
/// <summary>
/// Same flow as FirstStateChangedHandler, applied to the second button and its SecondStateEntered
/// and SecondStateLeft events.
/// </summary>
private void SecondStateChangedHandler(object sender, EventArgs eventArgs)
{
	bool buttonPressed = false;
	if ((SecondStateButton.State & ButtonAdvState.Hot) == ButtonAdvState.Hot)
	{
		buttonPressed = true;
	}
	if (sender != this)
	{
		if (buttonPressed == true)
		{
			mSecondStateEntered?.Invoke(OriginalSender, true);
		}
		else
		{
			mSecondStateLeft?.Invoke(OriginalSender, false);
		}
		AutoUpdateTitlePicture();
	}
}
public SwitchCommand.CommandModes CommandMode
{
	get { return commandMode; }
	set { commandMode = value; }
}
public Color FirstStateBackColor
{
	get { return FirstStateButton.BackColor; }
	set { SetFirstStateBackColor(value); }
}
public Color FirstStateForeColor
{
	get { return FirstStateButton.ForeColor; }
	set { SetFirstStateForeColor(value); }
}
public virtual string FirstStateLabel
{
	get { return FirstStateButton.Text; }
	set { SetFirstStateLabel(value); }
}
public System.Drawing.Image FirstStatePicture
{
get { return firstStatePicture; }
// The picture reaches the button only while FirstStatePictureVisible is true; otherwise the button
// image is cleared but the picture is still stored.
set
{
	firstStatePicture = value;
	if (FirstStatePictureVisible == true)
	{
		FirstStateButton.Image = firstStatePicture;
	}
	else
	{
		FirstStateButton.Image = null;
	}
}
}
public bool FirstStatePictureVisible
{
get { return firstStatePictureVisible; }
// Copies the stored picture to the button or clears it, so the picture and this flag can be set in
// either order with the same result.
set
{
	firstStatePictureVisible = value;
	if (firstStatePictureVisible == true)
	{
		FirstStateButton.Image = FirstStatePicture;
	}
	else
	{
		FirstStateButton.Image = null;
	}
}
}
public virtual bool FirstStateEnabled
{
	get { return FirstStateButton.Enabled; }
	// Unlike the colour and label setters, enabled and visible changes are followed by a title
	// picture refresh.
	set
	{
		SetFirstStateEnabled(value);
		AutoUpdateTitlePicture();
	}
}
public virtual bool FirstStateVisible
{
	get { return FirstStateButton.Visible; }
	set
	{
		SetFirstStateVisible(value);
		AutoUpdateTitlePicture();
	}
}
/// <summary>
/// When called off the UI thread, calls itself again through Invoke with the same arguments and
/// returns. On the UI thread it records sender as OriginalSender so the title picture refresh runs
/// with that sender current, then restores this instance. It changes button state but does not
/// itself invoke the Entered or Left events.
/// </summary>
public virtual void ActivateFirstState(object sender, bool activate)
{
	if (InvokeRequired == true)
	{
		// Note that we need to invoke this method in a thread-safe way, because otherwise we will sometimes get
		// exceptions depending on the hardware type used.
		SetBoolSenderDelegate d = ActivateFirstState;
		Invoke(d, new object[] {sender, activate});
		return;
	}
	OriginalSender = sender;
	_SetButtonPressedState(FirstStateButton, activate);
	AutoUpdateTitlePicture();
	OriginalSender = this;
}
/// <summary>
/// True exactly when the Hot flag is set, matching what _SetButtonPressedState writes.
/// </summary>
public virtual bool FirstStateIsActivated()
{
	bool activated = false;
	if ((FirstStateButton.State & ButtonAdvState.Hot) == ButtonAdvState.Hot)
	{
		activated = true;
	}
	return activated;
}
private SwitchCommandStateEventHandler mFirstStateEntered;
/// <summary>
/// The accessors are marked Synchronized, so adding and removing handlers locks on this instance.
/// </summary>
public event SwitchCommandStateEventHandler FirstStateEntered
{
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	add { mFirstStateEntered += value; }
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	remove { mFirstStateEntered -= value; }
}
private SwitchCommandStateEventHandler mFirstStateLeft;
public event SwitchCommandStateEventHandler FirstStateLeft
{
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	add { mFirstStateLeft += value; }
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	remove { mFirstStateLeft -= value; }
}
public System.Drawing.Color SecondStateBackColor
{
	get { return SecondStateButton.BackColor; }
	set { SetSecondStateBackColor(value); }
}
public System.Drawing.Color SecondStateForeColor
{
	get { return SecondStateButton.ForeColor; }
	set { SetSecondStateForeColor(value); }
}
public virtual string SecondStateLabel
{
	get { return SecondStateButton.Text; }
	set { SetSecondStateLabel(value); }
}
public System.Drawing.Image SecondStatePicture
{
	get { return secondStatePicture; }
	set
	{
		secondStatePicture = value;
		if (SecondStatePictureVisible == true)
		{
			SecondStateButton.Image = secondStatePicture;
		}
		else
		{
			SecondStateButton.Image = null;
		}
	}
}
public bool SecondStatePictureVisible
{
	get { return secondStatePictureVisible; }
	set
	{
		secondStatePictureVisible = value;
		if (SecondStatePictureVisible == true)
		{
			SecondStateButton.Image = SecondStatePicture;
		}
		else
		{
			SecondStateButton.Image = null;
		}
	}
}
public virtual bool SecondStateEnabled
{
	get { return SecondStateButton.Enabled; }
	set
	{
		SetSecondStateEnabled(value);
		AutoUpdateTitlePicture();
	}
}
public virtual bool SecondStateVisible
{
	get { return SecondStateButton.Visible; }
	set
	{
		SetSecondStateVisible(value);
		AutoUpdateTitlePicture();
	}
}
/// <summary>
/// Same marshalling and sender handling as ActivateFirstState, applied to the second button.
/// </summary>
public virtual void ActivateSecondState(object sender, bool activate)
{
	if (InvokeRequired == true)
	{
		// Note that we need to invoke this method in a thread-safe way, because otherwise we will sometimes get
		// exceptions depending on the hardware type used.
		SetBoolSenderDelegate d = ActivateSecondState;
		Invoke(d, new object[] { sender, activate });
		return;
	}
	OriginalSender = sender;
	_SetButtonPressedState(SecondStateButton, activate);
	AutoUpdateTitlePicture();
	OriginalSender = this;
}
public virtual bool SecondStateIsActivated()
{
	bool activated = false;
	if ((SecondStateButton.State & ButtonAdvState.Hot) == ButtonAdvState.Hot)
	{
		activated = true;
	}
	return activated;
}
private SwitchCommandStateEventHandler mSecondStateEntered;
public event SwitchCommandStateEventHandler SecondStateEntered
{
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	add { mSecondStateEntered += value; }
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	remove { mSecondStateEntered -= value; }
}
private SwitchCommandStateEventHandler mSecondStateLeft;
public event SwitchCommandStateEventHandler SecondStateLeft
{
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	add { mSecondStateLeft += value; }
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	remove { mSecondStateLeft -= value; }
}
/// <summary>
/// Computed on each read by the title picture manager rather than stored here.
/// </summary>
public SwitchCommandGraphicalState State
{
	get { return TitlePictureManager.GetState(); }
}
/// <summary>
/// Title pictures keyed by graphical state; they are stored by the title picture manager, not in
/// this control.
/// </summary>
public System.Collections.Generic.IDictionary<SwitchCommandGraphicalState, System.Drawing.Image> StateTitlePictures
{
	get
	{
		return TitlePictureManager.StateTitlePictures;
	}
	set
	{
		TitlePictureManager.StateTitlePictures = value;
	}
}
public SwitchCommandGraphicalStateUpdateHandler TitlePictureGraphicalStateUpdateHandler
{
	get { return TitlePictureManager.TitlePictureGraphicalStateUpdateHandler; }
	set { TitlePictureManager.TitlePictureGraphicalStateUpdateHandler = value; }
}
// //////////////////////////////////////////////////////////////////////////
// Virtual functions implementation.
public override void Initialize()
{
	// Each call adds another Click subscription. It must be paired with Release, which removes the
	// handlers before the base release, or one click would raise its events more than once.
	base.Initialize();
	FirstStateButton.Click += FirstStateChangedHandler;
	SecondStateButton.Click += SecondStateChangedHandler;
}
public override void Release()
{
	FirstStateButton.Click -= FirstStateChangedHandler;
	SecondStateButton.Click -= SecondStateChangedHandler;
	base.Release();
}
//////////////////////////////////////////////////////////////////////////
// Thread-safe methods.
protected void SetFirstStateBackColor(Color color)
{
	// Off the UI thread, this calls itself through Invoke, which waits until the UI thread has run
	// it, and then returns so the colour is not set a second time from the wrong thread. Every
	// setter below follows the same pattern.
	if (InvokeRequired)
	{
		SetColorDelegate d = SetFirstStateBackColor;
		Invoke(d, new object[] {color});
		return;
	}
	FirstStateButton.BackColor = color;
}
protected void SetFirstStateForeColor(Color color)
{
	if (InvokeRequired)
	{
		SetColorDelegate d = SetFirstStateForeColor;
		Invoke(d, new object[] {color});
		return;
	}
	FirstStateButton.ForeColor = color;
}
protected void SetFirstStateLabel(string label)
{
	if (InvokeRequired)
	{
		SetTextDelegate d = SetFirstStateLabel;
		Invoke(d, new object[] {label});
		return;
	}
	FirstStateButton.Text = label;
}
protected void SetFirstStateEnabled(bool enabled)
{
	if (InvokeRequired)
	{
		SetBoolDelegate d = SetFirstStateEnabled;
		Invoke(d, new object[] {enabled});
		return;
	}
	FirstStateButton.Enabled = enabled;
}
protected void SetFirstStateVisible(bool visible)
{
	if (InvokeRequired == true)
	{
		SetBoolDelegate d = SetFirstStateVisible;
		Invoke(d, new object[] {visible});
		return;
	}
	FirstStateButton.Visible = visible;
}
protected void SetSecondStateBackColor(Color color)
{
	if (InvokeRequired)
	{
		SetColorDelegate d = SetSecondStateBackColor;
		Invoke(d, new object[] {color});
		return;
	}
	SecondStateButton.BackColor = color;
}
protected void SetSecondStateForeColor(Color color)
{
	if (InvokeRequired)
	{
		SetColorDelegate d = SetSecondStateForeColor;
		Invoke(d, new object[] {color});
		return;
	}
	SecondStateButton.ForeColor = color;
}
protected void SetSecondStateLabel(string label)
{
	if (InvokeRequired)
	{
		SetTextDelegate d = SetSecondStateLabel;
		Invoke(d, new object[] {label});
		return;
	}
	SecondStateButton.Text = label;
}
protected void SetSecondStateEnabled(bool enabled)
{
	if (InvokeRequired)
	{
		SetBoolDelegate d = SetSecondStateEnabled;
		Invoke(d, new object[] {enabled});
		return;
	}
	SecondStateButton.Enabled = enabled;
}
protected void SetSecondStateVisible(bool visible)
{
	if (InvokeRequired)
	{
		SetBoolDelegate d = SetSecondStateVisible;
		Invoke(d, new object[] {visible});
		return;
	}
	SecondStateButton.Visible = visible;
}
/// <summary>
/// The interface's Enabled and Visible map to the whole control's Enabled and Visible, not to
/// either button.
/// </summary>
bool ICommandBaseGraphicalInterface.Enabled
{
	get { return Enabled; }
	set { Enabled = value; }
}
bool ICommandBaseGraphicalInterface.Visible
{
	get { return Visible; }
	set { Visible = value; }
}
}
}
