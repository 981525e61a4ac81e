/*
 * Two buttons write the INH value ON or OFF and download it asynchronously. A separate Power value
 * attribute sets powerEnabled, which decides which button is bold. UpdateButtons is the one path
 * that re-applies both the enable state and the fonts. A click disables both buttons, and
 * UpdateButtons brings them back either at once or from NotifyDownloadFinished. InitializeFromConf
 * must run before any click or Destroy, because both rely on commandManager and
 * powerValueAttribute.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using static GUILibraryInterfaces.Common.PropertyModel;
using Linker;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using Servo4CommandServices;
using Servo4CommandServices.Constants;
using Servo4utils;
using Servo4CommonUtils;

namespace Servo4.Zones
{
  /// <summary>
  /// Switches drive power by writing the INH value. The button matching the reported Power value is
  /// shown in bold.
  /// </summary>
  public class PowerZone : CommandZone, IDownloadFinishedHandler
  {
    /// <summary>
    /// Both fonts are built once in the constructor, so UpdateButtonsFont only swaps references and
    /// never creates fonts.
    /// </summary>
    private readonly Font boldFont;
    private readonly Font normalFont;

    IAttribute INH_Attribute;
    /// <summary>
    /// Written only by powerValueAttribute_ValueChanged and read by UpdateButtonsFont. It stays
    /// false until InitializeFromConf reads the first value.
    /// </summary>
    bool powerEnabled;
    IAttribute powerValueAttribute;

    private System.ComponentModel.IContainer components = null;
    private TableLayoutPanel buttonsLayout;
    private Button enableButton;
    private Button disableButton;

    public PowerZone()
    {
      InitializeComponent();

      // Fonts are taken after InitializeComponent so both derive from the designer font.
      normalFont = (Font)enableButton.Font.Clone();
      boldFont = new Font(enableButton.Font, FontStyle.Bold);
    }

    public override void Destroy()
    {
      // Unsubscribing stops later Power changes from reaching a destroyed zone.
      powerValueAttribute.ValueChanged -= powerValueAttribute_ValueChanged;
      powerValueAttribute = null;

      base.Destroy();
    }

    public override void InitializeFromConf(IConfiguration zoneConf, ICommandPanel cmdPanel, ICommandManager cmdManager)
    {
      base.InitializeFromConf(zoneConf, cmdPanel, cmdManager);

      // initialize power
      powerValueAttribute = commandManager.DriveDevicePM.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#States|PRM#Power|ATB#Value");
      powerValueAttribute.ValueChanged += powerValueAttribute_ValueChanged;
      // Calling the handler directly sets powerEnabled and the fonts from the value already held,
      // without waiting for a change event.
      powerValueAttribute_ValueChanged(powerValueAttribute, powerValueAttribute);
      // Applies the initial button state using the state already held by the base class.
      NotifyCurrentStateChanged(currentState);
    }

    public void NotifyDownloadFinished(IAttribute localAttribute, bool downloadSuccessful)
    {
      // The attribute and the outcome are ignored, so any finished download re-applies the enable
      // state. The bold button follows the Power value and not INH, so a failed download leaves
      // the fonts as they were.
      UpdateButtons();
    }

    protected override void NotifyCurrentStateChanged(Servo4CommandServices.Constants.COMMAND_STATES newState)
    {
      base.NotifyCurrentStateChanged(newState);

      UpdateButtons();
    }

    void RetrieveINH_Attribute()
    {
      // Looked up on first click and kept afterwards.
      if (INH_Attribute == null)
      {
        INH_Attribute = commandManager.DriveDevicePM.GetElement("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P2_30|ATB#Value") as IAttribute;
      }
    }

    private void UpdateButtons()
    {
      // Both buttons are enabled together, only in a controlled state while synchronised.
      bool enableButtons = CurrentStateIsControlled;

      EnableControl(enableButton, (enableButtons) && (nowSynchronized));
      EnableControl(disableButton, (enableButtons) && (nowSynchronized));
      UpdateButtonsFont();
    }

    private void UpdateButtonsFont()
    {
      if (InvokeRequired)
      {
        // Off the UI thread, the font update is queued and this call returns before it runs.
        BeginInvoke(
          (MethodInvoker)UpdateButtonsFont);
        return;
      }
      // Exactly one button is bold: with powerEnabled true, enable is bold and disable is normal.
      enableButton.Font = powerEnabled ? boldFont : normalFont;
      disableButton.Font = powerEnabled ? normalFont : boldFont;
    }

    #region Event handlers

    private void disableButton_Click(object sender, EventArgs e)
    {
      // Both buttons stay disabled until the download ends. NotifyDownloadFinished re-enables them
      // whatever the outcome. If no download starts, they are restored at once.
      EnableControl(enableButton, false);
      EnableControl(disableButton, false);
      RetrieveINH_Attribute();

      // The value is set locally first; the download then sends it, and completion comes back
      // through NotifyDownloadFinished on this zone.
      INH_Attribute.ChangeFrom(this, Servo4Constants.INH.Constant.OFF);
      bool downloadStarted = commandManager.DownloadParameterAsynchronously(INH_Attribute, this);
      if (!downloadStarted)  // no action required when target device is disabled
      {
        UpdateButtons();
      }
    }

    /// <summary>
    /// Mirrors disableButton_Click, writing ON instead of OFF.
    /// </summary>
    private void enableButton_Click(object sender, EventArgs e)
    {
      EnableControl(enableButton, false);
      EnableControl(disableButton, false);
      RetrieveINH_Attribute();

      INH_Attribute.ChangeFrom(this, Servo4Constants.INH.Constant.ON);
      bool downloadStarted = commandManager.DownloadParameterAsynchronously(INH_Attribute, this);
      if (!downloadStarted)  // no action required when target device is disabled
      {
        UpdateButtons();
      }
    }

    private void powerValueAttribute_ValueChanged(object sender, IAttribute attribute)
    {
      powerEnabled = false;
      // Reads the field rather than the argument; both are the same object, since only
      // powerValueAttribute is subscribed.
      ConvertionResult conversionResult = Converters.GetInt64ValueInvariant(powerValueAttribute.AsObject());
      if (conversionResult.Success)
      {
        // Only exactly 1 counts as power on. A value that fails to convert counts as off.
        powerEnabled = (conversionResult.Value == POWER_CONSTANTS.POWER_ENABLED);
      }
      UpdateButtons();
    }

    #endregion

    #region Component Designer generated code

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Row 0 is a fixed 12-pixel spacer and the two buttons split the remaining height equally.
    /// Both buttons start disabled until UpdateButtons runs.
    /// </summary>
    private void InitializeComponent()
    {
      this.buttonsLayout = new TableLayoutPanel();
      this.enableButton = new Button();
      this.disableButton = new Button();
      this.mainArea.SuspendLayout();
      this.buttonsLayout.SuspendLayout();
      this.SuspendLayout();

      this.mainArea.Controls.Add(this.buttonsLayout);

      this.buttonsLayout.ColumnCount = 1;
      this.buttonsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      this.buttonsLayout.Controls.Add(this.enableButton, 0, 1);
      this.buttonsLayout.Controls.Add(this.disableButton, 0, 2);
      this.buttonsLayout.Dock = DockStyle.Fill;
      this.buttonsLayout.Location = new Point(3, 16);
      this.buttonsLayout.Name = "buttonsLayout";
      this.buttonsLayout.RowCount = 3;
      this.buttonsLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 12F));
      this.buttonsLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
      this.buttonsLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
      this.buttonsLayout.Size = new Size(365, 298);
      this.buttonsLayout.TabIndex = 2;

      this.enableButton.Dock = DockStyle.Fill;
      this.enableButton.Enabled = false;
      this.enableButton.Location = new Point(5, 17);
      this.enableButton.Margin = new Padding(5);
      this.enableButton.Name = "enableButton";
      this.enableButton.Size = new Size(355, 133);
      this.enableButton.TabIndex = 0;
      this.enableButton.Tag = "ATB#Label0";
      this.enableButton.Text = "EN";
      this.enableButton.UseVisualStyleBackColor = true;
      this.enableButton.Click += new EventHandler(this.enableButton_Click);

      this.disableButton.Dock = DockStyle.Fill;
      this.disableButton.Enabled = false;
      this.disableButton.Location = new Point(5, 160);
      this.disableButton.Margin = new Padding(5);
      this.disableButton.Name = "disableButton";
      this.disableButton.Size = new Size(355, 133);
      this.disableButton.TabIndex = 1;
      this.disableButton.Tag = "ATB#Label1";
      this.disableButton.Text = "DIS";
      this.disableButton.UseVisualStyleBackColor = true;
      this.disableButton.Click += new EventHandler(this.disableButton_Click);

      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Name = "PowerZone";
      this.PSBackColor.AttributeName = "";
      this.PSBackColor.AttributeType = "";
      this.PSBackColor.Operation = default(OperationValue);
      this.PSVisible.AttributeName = "";
      this.PSVisible.AttributeType = "";
      this.PSVisible.Operation = default(OperationValue);
      this.PSWidgetIdentifer.AttributeName = "";
      this.PSWidgetIdentifer.AttributeType = "";
      this.PSWidgetIdentifer.Operation = default(OperationValue);
      this.mainArea.ResumeLayout(false);
      this.buttonsLayout.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion
  }
}
