using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GUILibraryInterfaces.Architecture;
using GUILibraryInterfaces.Common;
using GUILibraryInterfaces.LinkerWidgetToPM;

namespace GUILibrary.Controls
{
    /// <summary>
    /// The binding properties of one widget (PSText, PSVisible...), keyed by name, and the
    /// handler that the HMI manager subscribes to the widget.
    /// </summary>
    internal class WidgetProperties
    {
        private readonly Dictionary<string, PropertyModel> properties = new Dictionary<string, PropertyModel>();
        private readonly IWidgetControl widget;
        private IUIHandler handler;

        public WidgetProperties(IWidgetControl widget, params string[] names)
        {
            this.widget = widget;
            for (int i = 0; i < names.Length; i++)
                properties.Add(names[i], new PropertyModel(i));
        }

        public PropertyModel this[string name]
        {
            get { return properties[name]; }
            set { properties[name] = value; }
        }

        public Dictionary<string, PropertyModel> List
        {
            get { return properties; }
        }

        public void Subscribe(IUIHandler uiHandler)
        {
            handler = uiHandler;
        }

        /// <summary>
        /// Tells the subscriber that the user changed a linked property.
        /// </summary>
        public void NotifyChanged(string name)
        {
            if (handler != null && properties.ContainsKey(name) && !string.IsNullOrEmpty(properties[name].AttributeName))
                handler.OnWidgetPropertyChanged(widget, name);
        }

        /// <summary>
        /// Hands an action of the widget to the subscriber.
        /// </summary>
        public void NotifyAction(IActionsControl actionsControl, string eventName, ActionProperty action)
        {
            if (handler != null && action != null && action.ActionType != ActionType.None)
                handler.OnWidgetAction(actionsControl, eventName, action);
        }

        /// <summary>
        /// A linked boolean, inverted by the NOT operation.
        /// </summary>
        public bool ToBoolean(string name, object value)
        {
            bool result = Convert.ToBoolean(value);
            return properties[name].Operation == PropertyModel.OperationValue.NOT ? !result : result;
        }

        /// <summary>
        /// Sets the binding that a widget shares with the others: PSText (the text), PSEnabled or
        /// PSVisible, where the widget has it.
        /// </summary>
        public void SetControlValue(Control control, string name, object value)
        {
            if (!properties.ContainsKey(name))
                return;
            if (name == "PSText")
                control.Text = value == null ? string.Empty : value.ToString();
            else if (name == "PSEnabled")
                control.Enabled = ToBoolean(name, value);
            else if (name == "PSVisible")
                control.Visible = ToBoolean(name, value);
        }

        /// <summary>
        /// The value of PSText, PSEnabled or PSVisible where the widget has it, else null.
        /// </summary>
        public object GetControlValue(Control control, string name)
        {
            if (!properties.ContainsKey(name))
                return null;
            if (name == "PSText")
                return control.Text;
            if (name == "PSEnabled")
                return control.Enabled;
            return name == "PSVisible" ? (object)control.Visible : null;
        }

        /// <summary>
        /// Runs the change on the control's thread; returns true when it was posted there.
        /// </summary>
        public static bool PostToControlThread(Control control, MethodInvoker method)
        {
            if (control.InvokeRequired)
            {
                control.BeginInvoke(method);
                return true;
            }
            return false;
        }
    }
}
