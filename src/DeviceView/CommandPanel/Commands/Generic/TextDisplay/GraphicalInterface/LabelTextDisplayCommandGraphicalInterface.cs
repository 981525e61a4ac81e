/*
 * Shows a text value in one label that fills the base class's ControlsPanel, sized by default to
 * 160 by 108. SetTextValue updates the label on the UI thread and raises TextValueChanged with the
 * caller's sender. The colour, enabled and visible setters likewise move onto the UI thread
 * through Invoke before touching the label.
 */
using System.Drawing;

using System.Windows.Forms;
using DeviceView.CommandPanel.Commands.Generic.GraphicalInterface;

namespace DeviceView.CommandPanel.Commands.Generic.TextDisplay.GraphicalInterface
{
public class LabelTextDisplayCommandGraphicalInterface : CommandBaseGraphicalInterface, ITextDisplayCommandGraphicalInterface
{
/// <summary>
/// Used both by SetDefaultAndCurrentSize in the constructor and as the control Size inside
/// InitializeComponent.
/// </summary>
protected const int _TextCommandDefaultWidth = 160;
protected const int _TextCommandDefaultHeight = 108;
private System.ComponentModel.IContainer components;
private Panel textPanel;
private Label textLabel;
protected override void Dispose(bool disposing)
{
	if (disposing && (components != null))
	{
		components.Dispose();
	}
	base.Dispose(disposing);
}
/// <summary>
/// Docks the label in a panel, then adds that panel to ControlsPanel after layout has been resumed.
/// </summary>
private void InitializeComponent()
{
	this.textPanel = new System.Windows.Forms.Panel();
	this.textLabel = new System.Windows.Forms.Label();
	textPanel.SuspendLayout();
	SuspendLayout();
	// 
	// textPanel
	// 
	textPanel.Controls.Add(textLabel);
	textPanel.Dock = System.Windows.Forms.DockStyle.Fill;
	textPanel.Location = new System.Drawing.Point(0, 0);
	textPanel.Margin = new System.Windows.Forms.Padding(0);
	textPanel.Name = "textPanel";
	textPanel.Size = new System.Drawing.Size(156, 81);
	textPanel.TabIndex = 0;
	// 
	// textLabel
	// 
	textLabel.Dock = System.Windows.Forms.DockStyle.Fill;
	textLabel.Location = new System.Drawing.Point(0, 0);
	textLabel.Name = "textLabel";
	textLabel.Size = new System.Drawing.Size(156, 81);
	textLabel.TabIndex = 0;
	textLabel.Text = "textLabel";
	textLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
	// 
	// LabelTextDisplayCommandGraphicalInterface
	// 
	AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
	Name = "LabelTextDisplayCommandGraphicalInterface";
	Size = new System.Drawing.Size(_TextCommandDefaultWidth, _TextCommandDefaultHeight);
	textPanel.ResumeLayout(performLayout: false);
	ResumeLayout(performLayout: false);
	ControlsPanel.Controls.Add(textPanel);
}
/// <summary>
/// The default and current size are set before InitializeComponent, which assigns the same
/// dimensions again.
/// </summary>
public LabelTextDisplayCommandGraphicalInterface()
{
	SetDefaultAndCurrentSize(_TextCommandDefaultWidth, _TextCommandDefaultHeight);
	
	InitializeComponent();
}
protected Label TextLabel
{
	get { return textLabel; }
}
public Color TextBackColor
{
	get { return TextLabel.BackColor; }
	set { SetTextBackColor(value); }
}
public Color TextForeColor
{
	get { return TextLabel.ForeColor; }
	set { SetTextForeColor(value); }
}
public virtual bool TextEnabled
{
	get { return TextLabel.Enabled; }
	set { SetTextEnabled(value); }
}
public virtual bool TextVisible
{
	get { return TextLabel.Visible; }
	set { SetTextVisible(value); }
}
/// <summary>
/// Every call on the UI thread sets the label and raises TextValueChanged, even when the text is
/// unchanged. The delegate is copied to a local first, so a handler removed on another thread
/// between the null check and the call cannot leave a null to invoke.
/// </summary>
public virtual void SetTextValue(object sender, string textValue)
{
	if (InvokeRequired == true)
	{
		// Note that we need to invoke this method in a thread-safe way, because otherwise we will sometimes get
		// exceptions depending on the hardware type used.
		// The thread unsafe call would be: TextLabel.Text = textValue;
		SetTextSenderDelegate d = SetTextValue;
		Invoke(d, new object[] {sender, textValue});
		return;
	}
	TextLabel.Text = textValue;
	TextDisplayCommandTextChangedEventHandler textEventHandlers = mTextValueChanged;
	if (textEventHandlers != null)
	{
		textEventHandlers(sender, textValue);
	}
}
/// <summary>
/// Reads the label directly, with no thread marshalling.
/// </summary>
public virtual string GetTextValue()
{
	return TextLabel.Text;
}
// ///////////////////////////////////////////////////////////////////////////////////////////
private TextDisplayCommandTextChangedEventHandler mTextValueChanged;
/// <summary>
/// The accessors are marked Synchronized, so adding and removing handlers locks on this instance.
/// </summary>
public event TextDisplayCommandTextChangedEventHandler TextValueChanged
{
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	add { mTextValueChanged += value; }
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	remove { mTextValueChanged -= value; }
}
//////////////////////////////////////////////////////////////////////////
// Thread-safe methods.
protected void SetTextBackColor(Color color)
{
	if (InvokeRequired)
	{
		SetColorDelegate d = SetTextBackColor;
		Invoke(d, new object[] {color});
		return;
	}
	TextLabel.BackColor = color;
}
protected void SetTextForeColor(Color color)
{
	if (InvokeRequired)
	{
		SetColorDelegate d = SetTextForeColor;
		Invoke(d, new object[] {color});
		return;
	}
	TextLabel.ForeColor = color;
}
protected void SetTextEnabled(bool enabled)
{
	if (InvokeRequired)
	{
		SetBoolDelegate d = SetTextEnabled;
		Invoke(d, new object[] {enabled});
		return;
	}
	TextLabel.Enabled = enabled;
}
protected void SetTextVisible(bool visible)
{
	if (InvokeRequired)
	{
		SetBoolDelegate d = SetTextVisible;
		Invoke(d, new object[] {visible});
		return;
	}
	TextLabel.Visible = visible;
}
/// <summary>
/// The interface's Enabled and Visible map to the whole control, while TextEnabled and TextVisible
/// act only on the label.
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
