/*
 * Binds an operating-mode panel to its configuration, a command panel and a command manager.
 * InitializeFromConf stores these references, binds tagged child controls to drive parameters or
 * configuration attributes, and sets up the proceed zone's buttons, deferring that until the zone
 * reports it is initialized. Attribute ValueChanged events are routed through dictionaries keyed
 * by attribute, so the linked label text or bitmap is refreshed. Every UI change goes through
 * helpers that re-post themselves to the UI thread with BeginInvoke. Destroy undoes the binding,
 * and subclasses adjust behaviour through the virtual hooks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;
using GUILibraryInterfaces.FunctionalPanel;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using Servo4.Zones;
using Servo4CommandServices;
using Servo4GraphicControls.Base;
using Servo4GraphicControls.Button;
using Servo4utils;

namespace Servo4.OpModes
{
   public partial class OpModePanel : FunctionalPanel, IConfigurable
   {
      #region Constructors

      /// <summary>
      /// Only builds the designer layout; the panel stays unbound until InitializeFromConf runs.
      /// </summary>
      public OpModePanel()
      {
         InitializeComponent();
      }

      #endregion

      #region Protected Fields

      /// <summary>
      /// These names are used as keys in the dictionary returned by the proceed zone and are passed
      /// to its GetButton, so lookups find nothing unless they match the zone's button names.
      /// </summary>
      protected const string CLEAR_HALT_BUTTON_NAME = "Clear Halt";

      protected const string SET_HALT_BUTTON_NAME = "Set Halt";

      protected const string STOP_BUTTON_NAME = "Stop";

      protected const string START_BUTTON_NAME = "Start";

      protected const string LEFT_BUTTON_NAME = "<";

      protected const string RIGHT_BUTTON_NAME = ">";

      /// <summary>
      /// Assigned together with setHaltButton when either halt button is displayed, and Destroy
      /// checks only this one before clearing both.
      /// </summary>
      protected ButtonControl clearHaltButton;

      protected ICommandManager commandManager;

      protected ICommandPanel commandPanel;

      protected string id;

      /// <summary>
      /// Holds the names read from the ProceedButtons attribute, or an empty list when that
      /// attribute is missing or is not a list-of-strings attribute.
      /// </summary>
      protected List<string> initialProceedButtons;

      /// <summary>
      /// Set on every stop click before the StopButtonClicked hook runs; the default behaviour
      /// lowers it again.
      /// </summary>
      protected bool isStopping;

      protected IConfiguration opModeConfiguration;

      protected TableLayoutPanel panelLayout;

      protected ProceedZone proceedZone;

      protected ButtonControl setHaltButton;

      protected ButtonControl stopButton;

      #endregion

      #region Public Properties

      /// <summary>
      /// Copied from the configuration's Id in InitializeFromConf and null before that.
      /// </summary>
      public string Id => id;

      #endregion

      #region Public Methods

      /// <summary>
      /// Empty hook for subclasses; nothing in this class calls it.
      /// </summary>
      public virtual void BeforeLoad(IConfiguration opModeConfiguration, ICommandPanel commandPanel, ICommandManager commandManager)
      {
      }

      /// <summary>
      /// Unsubscribes label and picture box links first, then releases command controls, then
      /// resets the proceed zone, so no attribute event reaches controls that are being torn down.
      /// </summary>
      public virtual void Destroy()
      {
         UnregisterLabelLinks();
         UnregisterPictureBoxLinks();

         ReleaseControls(Controls);

         if (proceedZone != null)
         {
            // Passing an empty list to DisplayButtons resets the zone's displayed set, and the
            // dictionary it returns replaces proceedButtons.
            proceedButtons = proceedZone.DisplayButtons(new List<string>());
            proceedZone = null;
         }

         if (clearHaltButton != null)
         {
            clearHaltButton = null;
            setHaltButton = null;
         }

         if (stopButton != null)
         {
            // Unsubscribes before dropping the reference; otherwise the button would keep this
            // panel's handler and call it on later clicks.
            stopButton.Click -= stopButton_Click;
            stopButton = null;
         }

         opModeConfiguration = null;
         commandPanel = null;
         commandManager = null;
      }

      #endregion

      #region Protected Methods

      /// <summary>
      /// opModeConf must not be null because its Id is read. The steps run in order: references,
      /// kernel, layout, tag binding, PanelId, then the proceed zone.
      /// </summary>
      public virtual void InitializeFromConf(IConfiguration opModeConf, ICommandPanel cmdPanel, ICommandManager cmdManager)
      {
         opModeConfiguration = opModeConf;
         commandPanel = cmdPanel;
         commandManager = cmdManager;

         if (commandManager != null)
         {
            // kernel is only overwritten when a command manager is given; otherwise the value
            // already held is used by the fallback drive lookup in the tag pass.
            kernel = commandManager.SystemDevice.Kernel;
         }

         panelLayout = GetPanelLayout();

         id = opModeConf.Id;

         // Initialize local controls with command parameters
         linkedControls.Clear();
         // Runs after commandManager and kernel are set because the binding reads both.
         // linkedControls was emptied just before, so Dictionary.Add in RegisterLabelLink does not
         // throw on a repeated call.
         InitializeControlsFromTag(Controls);

         // Add UI variables links to optionnal PanelId
         panelId = opModeConfiguration.GetAttribute("PanelId")?.AsString();

         // Wait for proceed zone to be fully init before initializing buttons

         if (cmdPanel != null)
         {
            // The as cast gives null when the zone is absent or of another type, which skips all
            // proceed-button setup.
            proceedZone = cmdPanel.GetZone("ProceedZone") as ProceedZone;
         }

         if (proceedZone != null)
         {
            // Pushes the subclass's choice to the zone before any buttons are displayed.
            proceedZone.SetPropertyValue("AllowStartButtonWhenDisabled", IsStartAllowedWhenDisabled());

            // Buttons are built now if the zone is ready, or later from its Initialized event,
            // because DisplayButtons needs a fully initialized zone.
            if (proceedZone.ProceedZoneInitialized)
            {
               CompleteProceedButtonsInitialization();
            }
            else
            {
               proceedZone.Initialized += ProceedZone_Initialized;
            }
         }

         // The bitmap link dictionaries are emptied last, so overrides should register bitmap
         // links only after calling this base method.
         linkedPictureBoxs.Clear();
         linkedPictureButtons.Clear();
      }

      /// <summary>
      /// Off the UI thread it re-queues itself with BeginInvoke and returns before the control is
      /// actually added; the other Change and Set helpers follow the same pattern.
      /// </summary>
      protected void AddToControls(Control.ControlCollection controls, Control control)
      {
         if (InvokeRequired)
         {
            BeginInvoke((MethodInvoker)delegate { AddToControls(controls, control); });
         }
         else
         {
            controls.Add(control);
         }
      }

      protected void ChangeBackColor(Control controlToChange, Color newColor)
      {
         if (InvokeRequired)
         {
            BeginInvoke((MethodInvoker)delegate { ChangeBackColor(controlToChange, newColor); });
         }
         else
         {
            controlToChange.BackColor = newColor;
         }
      }

      protected void ChangeButtonBitmap(Button buttonPicture, string bitmapPath)
      {
         if (InvokeRequired)
         {
            BeginInvoke((MethodInvoker)delegate { ChangeButtonBitmap(buttonPicture, bitmapPath); });
         }
         else
         {
            // A missing file leaves the current image unchanged. Image.FromFile keeps the file
            // open for as long as the image exists.
            if (File.Exists(bitmapPath))
            {
               buttonPicture.BackgroundImage = Image.FromFile(bitmapPath);
            }
         }
      }

      protected void ChangePictureBitmap(PictureBox pictureBox, string bitmapPath)
      {
         if (InvokeRequired)
         {
            BeginInvoke((MethodInvoker)delegate { ChangePictureBitmap(pictureBox, bitmapPath); });
         }
         else
         {
            if (File.Exists(bitmapPath))
            {
               pictureBox.ImageLocation = bitmapPath;
            }
         }
      }

      protected void ChangeText(Control controlToChange, string newText)
      {
         if (InvokeRequired)
         {
            BeginInvoke((MethodInvoker)delegate { ChangeText(controlToChange, newText); });
         }
         else
         {
            // Text for a RichTextBox is applied as RTF markup, and invalid RTF makes the setter
            // throw; every other control gets plain Text.
            RichTextBox richTextBox = controlToChange as RichTextBox;
            if (richTextBox != null)
            {
               richTextBox.Rtf = newText;
            }
            else
            {
               controlToChange.Text = newText;
            }
         }
      }

      protected void ChangeValue(ProgressBar controlToChange, int newValue)
      {
         if (InvokeRequired)
         {
            BeginInvoke((MethodInvoker)delegate { ChangeValue(controlToChange, newValue); });
         }
         else
         {
            // A value outside the bar's Minimum to Maximum range throws
            // ArgumentOutOfRangeException.
            controlToChange.Value = newValue;
         }
      }

      /// <summary>
      /// Reached either directly from InitializeFromConf or through the zone's Initialized event,
      /// so overrides run in both cases.
      /// </summary>
      protected virtual void CompleteProceedButtonsInitialization()
      {
         InitializeProceedButtons();
      }

      protected void EnableControl(Control controlToChange, bool newEnable)
      {
         if (InvokeRequired)
         {
            BeginInvoke((MethodInvoker)delegate { EnableControl(controlToChange, newEnable); });
         }
         else
         {
            controlToChange.Enabled = newEnable;
         }
      }

      /// <summary>
      /// Returns null by default; subclasses return their own layout, which is stored in
      /// panelLayout.
      /// </summary>
      protected virtual TableLayoutPanel GetPanelLayout()
      {
         return null;
      }

      /// <summary>
      /// Walks the whole control tree. A CommandControl with a string Tag is initialized from the
      /// drive parameter at that path. Any other control is linked to a configuration attribute
      /// only when its Tag starts with "ATB#", and other tags are ignored.
      /// </summary>
      protected virtual void InitializeControlsFromTag(Control.ControlCollection controls)
      {
         foreach (Control control in controls)
         {
            string linkedParameterPath;

            if (!string.IsNullOrEmpty(control.Tag as string))
            {
               linkedParameterPath = (string)control.Tag;
               if (control is CommandControl)
               {
                  IParametersManagerPort manager = null;
                  if (commandManager != null)
                  {
                     manager = commandManager.DriveDevicePM;
                  }
                  // When no command manager or drive parameters manager is available, it falls
                  // back to the "DEV#Drive" device found through kernel.
                  if (manager == null)
                  {
                     DeviceBrick device = ServoUtils.GetDevice(kernel, "DEV#Drive");
                     if (device != null)
                     {
                        manager = device.ParametersManager;
                     }
                  }
                  CommandControl linkedControl = control as CommandControl;

                  // An unknown path or a missing manager leaves the control uninitialized without
                  // raising an error.
                  IParameter parameter = manager?.GetElement(linkedParameterPath) as IParameter;
                  if (parameter != null)
                  {
                     linkedControl.InitializeFromParameter(parameter);
                  }
               }
               else
               {
                  if (linkedParameterPath.StartsWith("ATB#"))
                  {
                     RegisterLabelLink(control, linkedParameterPath);
                  }
               }
            }

            // Children are visited whether or not the parent had a tag.
            InitializeControlsFromTag(control.Controls);
         }
      }

      protected virtual bool IsStartAllowedWhenDisabled()
      {
         return false;
      }

      /// <summary>
      /// Re-pushes the current displayed value of every linked attribute, whether or not a
      /// ValueChanged event has fired.
      /// </summary>
      protected virtual void RefreshLabels()
      {
         foreach (KeyValuePair<IAttribute, Control> pair in linkedControls)
         {
            ChangeText(pair.Value, pair.Key.AsDisplayedValue());
         }
      }

      /// <summary>
      /// Looks up the attribute by id with GetAttribute, whereas label links use GetChild with a
      /// path. The attribute's value is a relative bitmap path resolved through kernel. Registering
      /// the same attribute twice throws on Dictionary.Add after the handler is already attached.
      /// </summary>
      protected void RegisterBitmapLink(PictureBox pictureBox, string attributeId)
      {
         IExtendedAttribute attribute = opModeConfiguration.GetAttribute(attributeId);
         if (attribute != null)
         {
            attribute.ValueChanged += relativeBitmapPathAttribute_ValueChanged;
            ChangePictureBitmap(pictureBox, kernel.GetFullAbsoluteBitmapsPath(attribute.AsDisplayedValue()));
            linkedPictureBoxs.Add(attribute, pictureBox);
         }
      }

      protected void RegisterButtonBitmapLink(Button pictureButton, string attributeId)
      {
         IExtendedAttribute attribute = opModeConfiguration.GetAttribute(attributeId);
         if (attribute != null)
         {
            attribute.ValueChanged += relativeBitmapPathAttribute_ValueChanged;
            ChangeButtonBitmap(pictureButton, kernel.GetFullAbsoluteBitmapsPath(attribute.AsDisplayedValue()));
            linkedPictureButtons.Add(attribute, pictureButton);
         }
      }

      /// <summary>
      /// Shows the current value at once and then follows ValueChanged. Attributes that are not
      /// found are skipped silently.
      /// </summary>
      protected virtual void RegisterLabelLink(Control control, string attributePath)
      {
         IAttribute attribute = opModeConfiguration.GetChild(attributePath) as IAttribute;
         if (attribute != null)
         {
            attribute.ValueChanged += labelAttribute_ValueChanged;
            ChangeText(control, attribute.AsDisplayedValue());
            linkedControls.Add(attribute, control);
         }
      }

      /// <summary>
      /// Destroys every CommandControl at any depth of the tree; other controls are only traversed.
      /// </summary>
      protected virtual void ReleaseControls(Control.ControlCollection controls)
      {
         foreach (Control control in controls)
         {
            CommandControl linkedControl = control as CommandControl;
            if (linkedControl != null)
            {
               linkedControl.Destroy();
            }

            ReleaseControls(control.Controls);
         }
      }

      protected readonly Dictionary<IAttribute, PictureBox> linkedPictureBoxs = new Dictionary<IAttribute, PictureBox>();

      protected readonly Dictionary<IAttribute, Button> linkedPictureButtons = new Dictionary<IAttribute, Button>();

      /// <summary>
      /// Keyed by attribute so labelAttribute_ValueChanged can find the control from the event's
      /// argument; each attribute drives one control.
      /// </summary>
      protected Dictionary<IAttribute, Control> linkedControls = new Dictionary<IAttribute, Control>();

      /// <summary>
      /// Name-to-button map from the zone's DisplayButtons; it stays empty until the buttons are
      /// initialized.
      /// </summary>
      protected IDictionary<string, ButtonControl> proceedButtons = new Dictionary<string, ButtonControl>();

      protected void SetVisibleControl(Control controlToChange, bool newVisible)
      {
         if (InvokeRequired)
         {
            BeginInvoke((MethodInvoker)delegate { SetVisibleControl(controlToChange, newVisible); });
         }
         else
         {
            controlToChange.Visible = newVisible;
         }
      }

      /// <summary>
      /// Overrides return true when they have handled the stop click themselves, which skips
      /// StopButtonDefaultBehaviour.
      /// </summary>
      protected virtual bool StopButtonClicked()
      {
         return false;
      }

      protected virtual void StopButtonDefaultBehaviour()
      {
         isStopping = false;
      }

      /// <summary>
      /// Detaches the handler from every linked attribute before clearing the map, so later
      /// attribute changes no longer reach this panel.
      /// </summary>
      protected virtual void UnregisterLabelLinks()
      {
         foreach (KeyValuePair<IAttribute, Control> pair in linkedControls)
         {
            pair.Key.ValueChanged -= labelAttribute_ValueChanged;
         }

         linkedControls.Clear();
      }

      #endregion

      #region Private Methods

      /// <summary>
      /// Requires opModeConfiguration and proceedZone to be set, so it only runs through
      /// CompleteProceedButtonsInitialization after InitializeFromConf.
      /// </summary>
      private void InitializeProceedButtons()
      {
         ListOfStringsAttribute allowedButtonsAttribute = opModeConfiguration.GetAttribute("ProceedButtons") as ListOfStringsAttribute;
         if (allowedButtonsAttribute != null)
         {
            initialProceedButtons = allowedButtonsAttribute.AsList() as List<string>;
         }
         else
         {
            initialProceedButtons = new List<string>();
         }

         proceedButtons = proceedZone.DisplayButtons(initialProceedButtons);

         // Get needed buttons
         if (proceedButtons.ContainsKey(SET_HALT_BUTTON_NAME) || proceedButtons.ContainsKey(CLEAR_HALT_BUTTON_NAME))
         {
            // Both halt buttons are fetched when either halt name is among the displayed buttons.
            clearHaltButton = proceedZone.GetButton(CLEAR_HALT_BUTTON_NAME);
            setHaltButton = proceedZone.GetButton(SET_HALT_BUTTON_NAME);
         }

         if (proceedButtons.ContainsKey(STOP_BUTTON_NAME))
         {
            stopButton = proceedZone.GetButton(STOP_BUTTON_NAME);
            // This subscription is removed in Destroy.
            stopButton.Click += stopButton_Click;
         }
      }

      /// <summary>
      /// Hooked to the zone's Initialized event when the zone was not ready during
      /// InitializeFromConf.
      /// </summary>
      private void ProceedZone_Initialized()
      {
         CompleteProceedButtonsInitialization();
      }

      private void UnregisterPictureBoxLinks()
      {
         foreach (KeyValuePair<IAttribute, PictureBox> pair in linkedPictureBoxs)
         {
            pair.Key.ValueChanged -= relativeBitmapPathAttribute_ValueChanged;
         }

         linkedPictureBoxs.Clear();
      }

      /// <summary>
      /// Attributes no longer in linkedControls, for example after UnregisterLabelLinks, are
      /// ignored.
      /// </summary>
      private void labelAttribute_ValueChanged(object sender, IAttribute attribute)
      {
         if (linkedControls.ContainsKey(attribute))
         {
            Control control = linkedControls[attribute];
            ChangeText(control, attribute.AsDisplayedValue());
         }
      }

      /// <summary>
      /// Picture boxes are checked first, so an attribute found in both maps updates only its
      /// picture box.
      /// </summary>
      private void relativeBitmapPathAttribute_ValueChanged(object sender, IAttribute attribute)
      {
         if (linkedPictureBoxs.ContainsKey(attribute))
         {
            ChangePictureBitmap(linkedPictureBoxs[attribute], kernel.GetFullAbsoluteBitmapsPath(attribute.AsDisplayedValue()));
         }
         else if (linkedPictureButtons.ContainsKey(attribute))
         {
            ChangeButtonBitmap(linkedPictureButtons[attribute], kernel.GetFullAbsoluteBitmapsPath(attribute.AsDisplayedValue()));
         }
      }

      /// <summary>
      /// isStopping is raised before the hook so overrides can read it; when the hook returns
      /// false, the default behaviour clears it.
      /// </summary>
      private void stopButton_Click(object sender, EventArgs e)
      {
         isStopping = true;

         if (!StopButtonClicked())
         {
            StopButtonDefaultBehaviour();
         }
      }

      #endregion
   }
}
