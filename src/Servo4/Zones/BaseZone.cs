/*
 * Base panel for command zones that binds itself to a configuration node and to a command manager.
 * InitializeFromConf stores both, caches the current command state and sync flag, subscribes to
 * their change events, maps controls tagged with an "ATB#" path to configuration attributes, and
 * fills their text. After that, panelIsReady is raised. Until it is raised, the event handlers
 * only update cached state. After it, they also call the virtual Notify hooks that derived zones
 * override. Destroy undoes the subscriptions and links, so it needs InitializeFromConf to have run
 * first, or commandManager is null. The protected setters marshal UI changes onto the control's
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using Servo4CommandServices;
using Servo4CommandServices.Constants;
using GUILibraryInterfaces.FunctionalPanel;

namespace Servo4.Zones
{
    public partial class BaseZone : FunctionalPanel, ICommandZone, IConfigurable
    {
        public BaseZone()
        {
            InitializeComponent();
        }

        #region IConfigurable implementation

        public virtual void Destroy()
        {
            // Cleared first so handlers that are still running stop calling the hooks.
            panelIsReady = false;
            // Unsubscribing before nulling the reference stops the manager from keeping this panel
            // alive and calling into it after teardown.
            commandManager.CurrentStateChanged -= commandManager_CurrentStateChanged;
            commandManager.SynchronizedStateChanged -= commandManager_SynchronizedStateChanged;
            commandManager = null;
            commandPanel = null;
            relatedConfiguration = null;
            // Detaches the ValueChanged handlers from every linked attribute before the map is
            // emptied.
            UnregisterLabelLinks();
            linkedControls.Clear();
        }

        public virtual void InitializeFromConf(IConfiguration zoneConf, ICommandPanel cmdPanel, ICommandManager cmdManager)
        {
            relatedConfiguration = zoneConf;
            commandPanel = cmdPanel;
            commandManager = cmdManager;

            // The initial state is read before subscribing, and later changes arrive through the
            // handler.
            this.currentState = cmdManager.CurrentState;
            cmdManager.CurrentStateChanged += commandManager_CurrentStateChanged;

            this.nowSynchronized = cmdManager.SynchronizedAttribute.AsBoolean();
            cmdManager.SynchronizedStateChanged += commandManager_SynchronizedStateChanged;

            // Emptied so a repeated initialization starts from a fresh map instead of keeping
            // entries from an earlier one.
            linkedControls.Clear();
            RegisterLabelLinks(this.Controls);
            // Pushes the current attribute values into the linked controls, since ValueChanged
            // fires only on later changes.
            RefreshLabels();

            // Set last so that no Notify hook runs before the links and cached state are in place.
            panelIsReady = true;
        }

        #endregion

        #region ActionZone Members

        protected Servo4CommandServices.ICommandManager commandManager;
        protected ICommandPanel commandPanel;
        protected bool nowSynchronized;
        protected COMMAND_STATES currentState;
        /// <summary>
        /// True only for CONTROL_UNIT and LOCAL_UNIT, as decided by IsInControlledState.
        /// </summary>
        protected bool CurrentStateIsControlled
        {
            get { return IsInControlledState(currentState); }
        }

        private void commandManager_CurrentStateChanged(COMMAND_STATES newState)
        {
            // Taken before currentState is overwritten, because the property reads the old value.
            bool currentStateWasControlled = CurrentStateIsControlled;

            bool newStateIsControlled = IsInControlledState(newState);
            this.currentState = newState;
            if (panelIsReady)
            {
                NotifyCurrentStateChanged(newState);
                // The hook fires only when being controlled flips. For example, CONTROL_UNIT to
                // LOCAL_UNIT keeps both sides controlled and sends no notification. CONTROL_UNIT
                // to any state outside those two calls NotifyControlledStateChanged(false).
                if ((currentStateWasControlled && !newStateIsControlled) || (!currentStateWasControlled && newStateIsControlled!=false))
                    NotifyControlledStateChanged(newStateIsControlled);
            }
        }

        protected bool IsInControlledState(COMMAND_STATES state)
        {
            return ((state == COMMAND_STATES.CONTROL_UNIT) || (state == COMMAND_STATES.LOCAL_UNIT));
        }

        private void commandManager_SynchronizedStateChanged(bool newSynchronized)
        {
            this.nowSynchronized = newSynchronized;
            if (panelIsReady)
            {
                NotifySynchronizedStateChanged(newSynchronized);
            }
        }

        #endregion

        #region IConfigurable Members

        protected Dictionary<IAttribute, Control> linkedControls = new Dictionary<IAttribute, Control>();
        /// <summary>
        /// Volatile because the event handlers may run on another thread and must see the latest
        /// value set by InitializeFromConf or Destroy.
        /// </summary>
        protected volatile bool panelIsReady;

        //These methods are to be used by GUI thread
        protected void ChangeButtonImage(ButtonBase buttonToChange, Image newImage)
        {
            // Off the UI thread, the call is queued with BeginInvoke and returns at once. When the
            // queued call re-enters on the UI thread, it takes the else branch. The same pattern
            // is used by the other setters below.
            if (this.InvokeRequired)
            {
                this.BeginInvoke((Action<ButtonBase, Image>)this.ChangeButtonImage, new object[] { buttonToChange, newImage });
                return;
            }
            else
                buttonToChange.Image = newImage;
        }

        protected void SetVisibleControl(Control controlToChange, bool newVisible)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((Action<Control, bool>)this.SetVisibleControl, new object[] { controlToChange, newVisible });
                return;
            }
            else
                controlToChange.Visible = newVisible;
        }

        protected void EnableControl(Control controlToChange, bool newEnable)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((Action<Control, bool>)this.EnableControl, new object[] { controlToChange, newEnable });
                return;
            }
            else
                controlToChange.Enabled = newEnable;
        }

        protected void ChangeText(Control controlToChange, string newText)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((Action<Control, string>)this.ChangeText, new object[] { controlToChange, newText });
                return;
            }
            else
                controlToChange.Text = newText;
        }

        protected void AddToControls(Control.ControlCollection controls, Control control)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((Action<Control.ControlCollection, Control>)this.AddToControls, new object[] { controls, control });
                return;
            }
            else
                controls.Add(control);
        }

        protected void RemoveFromControls(Control.ControlCollection controls, Control control)
        {
            if (this.InvokeRequired)
            {
                // Unlike the other setters, this one uses Invoke, so the caller waits until the
                // control has been removed.
                this.Invoke((Action<Control.ControlCollection, Control>)this.RemoveFromControls, new object[] { controls, control });
                return;
            }
            else
                controls.Remove(control);
        }

        protected void ChangeBackColor(Control controlToChange, Color newColor)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((Action<Control, Color>)this.ChangeBackColor, new object[] { controlToChange, newColor });
                return;
            }
            else
                controlToChange.BackColor = newColor;
        }

        //These methods can be reimplemented in derived classes
        public virtual void NotifyValueOfLinkChanged(object linkedObject, object newValue)
        {
        }

        protected virtual void NotifySynchronizedStateChanged(bool newSynchronized)
        {
        }

        protected virtual void NotifyControlledStateChanged(bool newStateIsControlled)
        {
        }

        protected virtual void NotifyCurrentStateChanged(COMMAND_STATES newState)
        {
        }

        //These methods are used internally
        protected IConfiguration relatedConfiguration;

        protected virtual void RegisterLabelLinks(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                // The continue also skips recursion, so nothing inside a nested configurable
                // control is linked here.
                if (control is IConfigurable)
                    continue; //Don't loop links for children controls of nested configurable widgets

                string attributePath = control.Tag as string;

                if ((attributePath != null) && attributePath.StartsWith("ATB#")) //Used attribute path: "ATB#actionZone.title"
                {
                    // The full tag, "ATB#" prefix included, is passed on as the path.
                    RegisterLabelLink(control, attributePath);
                }

                RegisterLabelLinks(control.Controls);
            }
        }

        protected virtual void RegisterLabelLink(Control control, string attributePath)
        {
            string path = attributePath;
            // A path that resolves to nothing, or to a child that is not an IAttribute, is
            // ignored.
            IAttribute atb = relatedConfiguration.GetChild(path) as IAttribute;
            if (atb != null)
            {
                atb.ValueChanged += labelAttribute_ValueChanged;
                // If two controls carry the same path, the first control registered keeps the map
                // entry.
                if (!linkedControls.ContainsKey(atb))
                {
                    linkedControls.Add(atb, control);
                }
            }
        }

        protected virtual void UnregisterLabelLinks()
        {
            foreach (KeyValuePair<IAttribute, Control> entry in linkedControls)
                entry.Key.ValueChanged -= labelAttribute_ValueChanged;

            linkedControls.Clear();
        }

        private void labelAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            // Guards against events that arrive after the links have been removed.
            if (linkedControls.ContainsKey(attribute))
            {
                Control control = linkedControls[attribute];
                // Goes through ChangeText, so an attribute changed on a worker thread updates the
                // control on the UI thread.
                ChangeText(control, attribute.AsString());
            }
        }

        protected virtual void RefreshLabels()
        {
            foreach (KeyValuePair<IAttribute, Control> entry in linkedControls)
                ChangeText(entry.Value, entry.Key.AsString());
        }
        #endregion
    }
}
