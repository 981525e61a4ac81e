/*
 * Shows the drive's operation modes in a combo box and hosts, inside mainArea, the panel belonging
 * to the selected mode. The items come from the zone configuration's sub-configurations. The
 * selection follows the drive's op-mode attribute. Drive value changes, command and
 * synchronization state notifications, the FORCEOPMODEPANEL property and user selections each
 * rebuild or reselect items, then load or unload the panel, then refresh the enabled state.
 * Methods that touch controls re-post themselves to the UI thread when called from elsewhere. The
 * fields currentOpModePanel, isOpmodePanelForced and opModeRequestedByUser are shared across these
 * paths.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using static GUILibraryInterfaces.Common.PropertyModel;
using Linker;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using Servo4.OpModes;
using Servo4CommandServices;
using Servo4Debug;
using Servo4utils;
using Servo4CommonUtils;

namespace Servo4.Zones
{
  public class OpModeZone : CommandZone, IDownloadFinishedHandler
  {
    internal const string BEFORE_LOADING_PROPERTY = "BEFORE_LOADING";

    /// <summary>
    /// Panel id given to the placeholder item built from "Label0"; when it is selected, no panel is
    /// loaded.
    /// </summary>
    private const string NOT_SET_PANELID = "not set";
    /// <summary>
    /// Property set on each panel as it loads, telling it whether the load follows an accepted user
    /// request.
    /// </summary>
    private const string PROPERTY_LOAD_ON_USER_ACTION = "LOAD_ON_USER_ACTION";

    /// <summary>
    /// Holds every configured item, enabled or not, while the combo box holds only the enabled
    /// ones. When "Label0" exists, the placeholder is element 0, which the unsynchronized branch of
    /// UpdateComboBox relies on.
    /// </summary>
    private readonly List<ComboBoxItem> comboBoxItems = new List<ComboBoxItem>();
    /// <summary>
    /// The drive's current op-mode id; its string value decides which item gets selected.
    /// </summary>
    IAttribute DCOM_OPMODE_Attribute;
    OpModePanel currentOpModePanel;
    /// <summary>
    /// True after FORCEOPMODEPANEL selected an item. While set, drive value changes and state
    /// notifications do not reselect or reload; a user selection clears it.
    /// </summary>
    private bool isOpmodePanelForced;

    /// <summary>
    /// Op-mode id, as a string, from the last successful download. Non-empty marks the next panel
    /// load as a user action. It is cleared on a failed download or when the drive reports a
    /// different id.
    /// </summary>
    private string opModeRequestedByUser = string.Empty;

    private System.ComponentModel.IContainer components = null;
    private ComboBox opModesComboBox;

    public OpModeZone()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Unloads the panel first, then detaches every handler this zone attached, so that no
    /// UpdateComboBox runs against released items.
    /// </summary>
    public override void Destroy()
    {
      UnloadCurrentOpModePanel();

      foreach (var comboBoxItem in comboBoxItems)
      {
        if (comboBoxItem.TitleAttribute != null)
        {
          comboBoxItem.TitleAttribute.ValueChanged -= labelAttribute_ValueChanged;
        }

        if (comboBoxItem.EnabledAttribute != null)
        {
          comboBoxItem.EnabledAttribute.ValueChanged -= enabledAttribute_ValueChanged;
        }

        comboBoxItem.Release();
      }

      this.comboBoxItems.Clear();

      if (this.DCOM_OPMODE_Attribute != null)
      {
        DCOM_OPMODE_Attribute.ValueChanged -= DCOM_OPMODE_Attribute_ValueChanged;
        DCOM_OPMODE_Attribute = null;
      }

      base.Destroy();
    }

    public override void InitializeFromConf(IConfiguration zoneConf, ICommandPanel cmdPanel, ICommandManager cmdManager)
    {
      base.InitializeFromConf(zoneConf, cmdPanel, cmdManager);
      // The "as" cast yields null when the element is not an IAttribute, so the subscription below
      // is skipped.
      DCOM_OPMODE_Attribute = cmdManager.DriveDevicePM.GetElement("MDL#DeviceParameters|CFG#Main|CFG#States|ATB#OpModeId") as IAttribute;
      if (this.DCOM_OPMODE_Attribute != null)
      {
        DCOM_OPMODE_Attribute.ValueChanged += DCOM_OPMODE_Attribute_ValueChanged;
      }

      IList<IConfiguration> opModesConfs = zoneConf.GetSubConfigurations();
      // Clearing before rebuilding keeps a repeated initialization from duplicating items.
      comboBoxItems.Clear();

      IExtendedAttribute label = zoneConf.GetAttribute("Label0");
      if (label != null)
      {
        label.ValueChanged += labelAttribute_ValueChanged;

        // Placeholder item with no id or enabled attribute, so it never matches the drive value
        // and maps to no panel.
        comboBoxItems.Add(new ComboBoxItem(null, label, null, NOT_SET_PANELID, null));
      }

      foreach (IConfiguration opModesConf in opModesConfs)
      {
        IAttribute idAttribute = opModesConf.GetAttribute("OpModeId");
        IAttribute titleAttribute = opModesConf.GetAttribute("Title");
        IAttribute enabledAttribute = opModesConf.GetAttribute("Enabled");
        IAttribute panelIdAttribute = opModesConf.GetAttribute("PanelId");

        // An entry missing any of the four attributes is skipped without notice.
        if ((idAttribute != null)
            && (titleAttribute != null)
            && (enabledAttribute != null)
            && (panelIdAttribute != null))
        {
          titleAttribute.ValueChanged += labelAttribute_ValueChanged;
          enabledAttribute.ValueChanged += enabledAttribute_ValueChanged;

          comboBoxItems.Add(
            new ComboBoxItem(
              idAttribute,
              titleAttribute,
              enabledAttribute,
              panelIdAttribute.AsString(),
              opModesConf));
        }
      }

      // Order matters: fill the list, select from the drive value, load the panel for that
      // selection, then set the enabled state.
      UpdateComboBox();
      SelectComboBoxItemFromDCOM_OPMODE();
      LoadCurrentOpModePanel();
      UpdateEnableState();
    }

    /// <summary>
    /// Reacts only to downloads of the op-mode attribute, started by the write in
    /// opModesComboBox_SelectionChangeCommitted.
    /// </summary>
    public void NotifyDownloadFinished(IAttribute localAttribute, bool downloadSuccessful)
    {
      if (DCOM_OPMODE_Attribute == localAttribute)
      {
        if (!downloadSuccessful)
        {
          // restore selection to the latest valid opModeId.
          if (currentOpModePanel != null)
          {
            // Re-enables the panel that the selection handler disabled before the write, since no
            // switch will happen.
            EnableControl(currentOpModePanel, true);
          }

          opModeRequestedByUser = string.Empty;
          // Reverts the combo box to the item matching the value the drive still holds.
          SelectComboBoxItemFromDCOM_OPMODE();
        }
        else
        {
          ConvertionResult conversionResult = Converters.GetInt64ValueInvariant(localAttribute.AsObject());
          if (conversionResult.Success)
          {
            // For example, a value of 3 is stored as "3" and compared later in
            // DCOM_OPMODE_Attribute_ValueChanged.
            opModeRequestedByUser = conversionResult.Value.ToString();
          }
          else
          {
            opModeRequestedByUser = string.Empty;
          }
        }
      }
    }

    public override void SetPropertyValue(string propertyName, object propertyValue)
    {
      base.SetPropertyValue(propertyName, propertyValue);
      if (propertyName == "FORCEOPMODEPANEL")
      {
        // The property value is treated as a panel id, not an op-mode id.
        if (SelectComboboxItemFromForcedOpmode((string)propertyValue))
        {
          DebugOutput.WriteDebug(propertyValue + " is forced now !!!");
          isOpmodePanelForced = true;
          // Loads while isOpmodePanelForced is already true, so the panel gets LOAD_ON_USER_ACTION
          // false.
          LoadCurrentOpModePanel();
          UpdateEnableState();
        }
        else
        {
          DebugOutput.WriteDebug(propertyValue + " could not be forced !!!");
        }
      }
    }

    protected override void NotifyCurrentStateChanged(Servo4CommandServices.Constants.COMMAND_STATES newState)
    {      
      base.NotifyCurrentStateChanged(newState);
      // While a panel is forced, the forced selection and panel stay in place; only the enabled
      // state is refreshed.
      if (!isOpmodePanelForced)
      {
        UpdateComboBox();
        SelectComboBoxItemFromDCOM_OPMODE();
        LoadCurrentOpModePanel();
      }
      UpdateEnableState();
    }

    protected override void NotifySynchronizedStateChanged(bool newSynchronized)
    {
      base.NotifySynchronizedStateChanged(newSynchronized);
      if (!isOpmodePanelForced)
      {
        UpdateComboBox();
        SelectComboBoxItemFromDCOM_OPMODE();
        LoadCurrentOpModePanel();
      }
      UpdateEnableState();
    }

    /// <summary>
    /// Drive-side change of the op mode; this is where a user's switch actually takes effect. The
    /// request is kept only if it matches: with "3" requested, a reported 3 keeps it and the new
    /// panel loads as a user action, while a reported 5 clears it.
    /// </summary>
    void DCOM_OPMODE_Attribute_ValueChanged(object sender, IAttribute attribute)
    {
      if (isOpmodePanelForced)
      {
        return;
      }
      ConvertionResult conversionResult = Converters.GetInt64ValueInvariant(attribute.AsObject());
      if (conversionResult.Success)
      {
        if (opModeRequestedByUser != conversionResult.Value.ToString())
        {
          opModeRequestedByUser = string.Empty;
        }
      }
      else
      {
        opModeRequestedByUser = string.Empty;
      }

      SelectComboBoxItemFromDCOM_OPMODE();
      LoadCurrentOpModePanel();

      UpdateEnableState();
    }

    /// <summary>
    /// Switches panels only when the selection's panel id differs from the loaded one. Two items
    /// sharing a panel id therefore keep the same panel instance.
    /// </summary>
    private void LoadCurrentOpModePanel()
    {
      if (InvokeRequired)
      {
        BeginInvoke(
          (MethodInvoker)LoadCurrentOpModePanel);
        return;
      }

      ComboBoxItem selectedComboBoxItem = (ComboBoxItem)opModesComboBox.SelectedItem;

      if (currentOpModePanel != null)
      {
        if (currentOpModePanel.PanelId != selectedComboBoxItem.PanelId)
        {
          UnloadCurrentOpModePanel();

          if (selectedComboBoxItem.PanelId != NOT_SET_PANELID)
          {
            LoadCurrentOpModePanel(selectedComboBoxItem);
          }
        }
      }
      else 
      {
        if (selectedComboBoxItem.PanelId != NOT_SET_PANELID)
        {
          LoadCurrentOpModePanel(selectedComboBoxItem);          
        }
      }
    }

    /// <summary>
    /// Loads nothing, and leaves currentOpModePanel unchanged, when GetPanel returns something that
    /// is not an OpModePanel.
    /// </summary>
    private void LoadCurrentOpModePanel(ComboBoxItem comboBoxItem)
    {
      if (InvokeRequired)
      {
        BeginInvoke(
          new Action<ComboBoxItem>(LoadCurrentOpModePanel),
          comboBoxItem);
        return;
      }

      // retrieve current operation mode panel
      OpModePanel opModePanel = GetPanel(comboBoxItem.PanelId) as OpModePanel;

      // instantiate operation mode panel
      if (opModePanel != null)
      {
        DebugOutput.WriteInfo("COMMAND : OPMODEZONE : Loading new opmode panel (" + comboBoxItem.PanelId + ")");
        if (opModeRequestedByUser != string.Empty && !isOpmodePanelForced)
        {
          opModePanel.SetPropertyValue(PROPERTY_LOAD_ON_USER_ACTION, true);          
        }
        else 
        {
          opModePanel.SetPropertyValue(PROPERTY_LOAD_ON_USER_ACTION, false);
        }
        // Tracked and added before InitializeFromConf, so a panel whose initialization throws is
        // still shown and later unloaded.
        currentOpModePanel = opModePanel;
        AddToControls(mainArea.Controls, opModePanel);
        opModePanel.Dock = DockStyle.Fill;
        try
        {
          opModePanel.InitializeFromConf(comboBoxItem.OpModeConfiguration, commandPanel, commandManager);
        }
        catch (Exception exception)
        {
          DebugOutput.WriteInfo("COMMAND : OPMODEZONE : EXCEPTION in LoadCurrentOpModePanel (" + comboBoxItem.PanelId + ")");
          DebugOutput.WriteException(exception);
        }
        // The combo box also lives in mainArea, so it is raised above the panel docked to Fill.
        opModesComboBox.BringToFront();
        EnableControl(opModePanel, true);
      }
    }

    /// <summary>
    /// Matches item Id against the drive value's string. Only items currently in the combo box,
    /// which are the enabled ones, qualify. Index 0 is used when unsynchronized or when nothing
    /// matches.
    /// </summary>
    private void SelectComboBoxItemFromDCOM_OPMODE()
    {
      if (InvokeRequired)
      {
        BeginInvoke(
          (MethodInvoker)SelectComboBoxItemFromDCOM_OPMODE);
        return;
      }

      if (nowSynchronized)
      {
        bool selectionMade = false;
        foreach (var comboBoxItem in comboBoxItems)
        {
          if (comboBoxItem.Id == DCOM_OPMODE_Attribute.AsString())
          {
            if (opModesComboBox.Items.Contains(comboBoxItem))
            {
              opModesComboBox.SelectedItem = comboBoxItem;
              selectionMade = true;
              break;
            }
          }
        }

        if (!selectionMade)
        {
          opModesComboBox.SelectedIndex = 0;
        }
      }
      else
      {
        opModesComboBox.SelectedIndex = 0;
      }
    }

    /// <summary>
    /// Uses synchronous Invoke because the caller needs the result. The first item with that panel
    /// id that is shown in the combo box wins.
    /// </summary>
    private bool SelectComboboxItemFromForcedOpmode(string forcedOpmodePanelId)
    {
      if (InvokeRequired)
      {
        return (bool)Invoke(new Func<string, bool>(SelectComboboxItemFromForcedOpmode), forcedOpmodePanelId);
      }

      bool selectionMade = false;
      foreach (var comboBoxItem in comboBoxItems)
      {
        if (comboBoxItem.PanelId == forcedOpmodePanelId)
        {
          if (opModesComboBox.Items.Contains(comboBoxItem))
          {
            opModesComboBox.SelectedItem = comboBoxItem;
            selectionMade = true;
            break;
          }
        }
      }

      return selectionMade;
    }

    /// <summary>
    /// Off the UI thread this only posts the work and returns, so the panel may still be loaded
    /// when the caller continues.
    /// </summary>
    private void UnloadCurrentOpModePanel()
    {
      if (InvokeRequired)
      {
        BeginInvoke(
          (MethodInvoker)UnloadCurrentOpModePanel);
      }
      else 
      {
        if (currentOpModePanel != null)
        {
          DebugOutput.WriteInfo("COMMAND : OPMODEZONE : Unloading current opmode panel (" + currentOpModePanel.PanelId + ")");
          try
          {
            currentOpModePanel.Destroy();
          }
          catch (Exception exception)
          {
            DebugOutput.WriteInfo("COMMAND : OPMODEZONE : EXCEPTION in UnloadCurrentOpModePanel (" + currentOpModePanel.PanelId + ")");
            DebugOutput.WriteException(exception);
          }

          // Removal and clearing run even if Destroy threw, so a failing panel is not left on
          // screen.
          this.mainArea.Controls.Remove(currentOpModePanel);
          currentOpModePanel = null;
        }
      }  
    }

    /// <summary>
    /// Synchronized: enable the box, then add newly enabled items and remove disabled ones.
    /// Additions are appended, so with items A, B, C and B disabled then re-enabled, the box shows
    /// A, C, B. Unsynchronized: keep only the first item available, select it, and lock the box.
    /// </summary>
    private void UpdateComboBox()
    {
      if (InvokeRequired)
      {
        BeginInvoke(
          (MethodInvoker)UpdateComboBox);
        return;
      }

      if (nowSynchronized)
      {
        this.opModesComboBox.Enabled = true;

        ComboBoxItem selection = null;

        if (opModesComboBox.Items.Count > 0)
        {
          selection = (ComboBoxItem)opModesComboBox.SelectedItem;

          // make sure that we select an entry which is enabled
          if (selection != null)
          {
            if (!selection.Enabled)
            {
              // Moves off a now-disabled selection before that item is removed below.
              opModesComboBox.SelectedIndex = 0;
            }
          }
        }

        foreach (ComboBoxItem comboBoxItem in comboBoxItems)
        {
          if (comboBoxItem.Enabled)
          {
            if (!opModesComboBox.Items.Contains(comboBoxItem))
            {
              this.opModesComboBox.Items.Add(comboBoxItem);
            }
          }
          else
          {
            if (opModesComboBox.Items.Contains(comboBoxItem))
            {
              this.opModesComboBox.Items.Remove(comboBoxItem);
            }
          }
        }


        // if we have no selection, we set it to the first item
        if (selection == null)
        {
          // The selection is null when the box was empty on entry, such as the first fill.
          opModesComboBox.SelectedIndex = 0;
        }

        opModesComboBox.Invalidate();
      }
      else
      {
        if (!this.opModesComboBox.Items.Contains(comboBoxItems[0]))
        {
          this.opModesComboBox.Items.Add(comboBoxItems[0]);
        }

        opModesComboBox.Invalidate();
        opModesComboBox.SelectedIndex = 0;
        opModesComboBox.Enabled = false;
      }
    }

    /// <summary>
    /// The zone is usable only when the command state is controlled and the drive is synchronized.
    /// </summary>
    private void UpdateEnableState()
    {
      EnableControl(this, (CurrentStateIsControlled) && (nowSynchronized));
    }

    #region Event handlers

    void enabledAttribute_ValueChanged(object sender, IAttribute attribute)
    {
      UpdateComboBox();
    }

    /// <summary>
    /// A title change also rebuilds, and the Invalidate there repaints the shown text.
    /// </summary>
    void labelAttribute_ValueChanged(object sender, IAttribute attribute)
    {
      UpdateComboBox();
    }

    /// <summary>
    /// User selection. Panels are not switched here: on a real change the current panel is disabled
    /// and the target panel gets BeforeLoad. The value is then written to the drive, and the switch
    /// follows in DCOM_OPMODE_Attribute_ValueChanged. Download failure is handled in
    /// NotifyDownloadFinished.
    /// </summary>
    private void opModesComboBox_SelectionChangeCommitted(object sender, EventArgs e)
    {
      if (opModesComboBox.SelectedItem != null)
      {
        ComboBoxItem comboBoxItem = opModesComboBox.SelectedItem as ComboBoxItem;
        if (comboBoxItem != null)
        {
          string opModeId = comboBoxItem.Id;

          // Stays unsuccessful when the item has no ItemAttribute, such as the placeholder, so
          // nothing is written.
          ConvertionResult conversionResult = new ConvertionResult(false);
          if (comboBoxItem.ItemAttribute != null)
          {

            conversionResult = Converters.GetInt64ValueInvariant(comboBoxItem.ItemAttribute.AsObject());
          }

          if ((this.currentOpModePanel != null) && (conversionResult.Success))
          {
            // find out whether we have to unload the current operation mode
            string currentOpModeId = DCOM_OPMODE_Attribute.AsString();

            if (currentOpModeId != opModeId)
            {
              isOpmodePanelForced = false;
              // we have changed to another OP mode.) 
              // Disable the current OP mode panel
              EnableControl(currentOpModePanel, false);

              // tell the new OP mode panel that it should initialize itself
              ComboBoxItem selectedComboBoxItem = (ComboBoxItem)opModesComboBox.SelectedItem;
              OpModePanel beforeLoadPanel = GetPanel(selectedComboBoxItem.PanelId) as OpModePanel;
              if (beforeLoadPanel != null)
              {
                beforeLoadPanel.BeforeLoad(selectedComboBoxItem.OpModeConfiguration, this.commandPanel, this.commandManager);
              }
            }
            else
            {
              // Picking the mode the drive already has while a panel is forced ends the forcing
              // and reloads the matching panel.
              if (isOpmodePanelForced)
              {
                isOpmodePanelForced = false;
                LoadCurrentOpModePanel();
              }
            }
          }
          // With no panel loaded, the value is still written, without the disable or BeforeLoad
          // step.
          if (conversionResult.Success)
            DCOM_OPMODE_Attribute.ChangeFrom(sender, conversionResult.Value);
        }
      }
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
    /// SelectionChangeCommitted fires only on user changes, not when SelectedItem or SelectedIndex
    /// is set in code, so the programmatic selections here do not re-enter the handler.
    /// </summary>
    private void InitializeComponent()
    {
      this.opModesComboBox = new ComboBox();
      this.mainArea.SuspendLayout();
      this.SuspendLayout();

      this.mainArea.Controls.Add(this.opModesComboBox);

      this.opModesComboBox.FormattingEnabled = true;
      this.opModesComboBox.Location = new Point(3, 15);
      this.opModesComboBox.Name = "opModesComboBox";
      this.opModesComboBox.Size = new Size(140, 21);
      this.opModesComboBox.TabIndex = 0;
      this.opModesComboBox.SelectionChangeCommitted += new EventHandler(this.opModesComboBox_SelectionChangeCommitted);

      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Name = "OpModeZone";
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
      this.ResumeLayout(false);
    }

    #endregion
  }
}
