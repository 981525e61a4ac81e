/*
 * Specializes the device view panel for a drive. On its first layout it finds the drive device,
 * walks the tab control's pages and removes the capture and position-register tabs whose drive
 * function is not checked. Setting FdtName stores the name and passes it on to the command panel,
 * either at once or, if that panel is not loaded yet, when a control is later added to its
 * container. The command-panel-display "hidden" attribute is fetched once, and this panel's
 * handler is put first in that attribute's ValueChanged list. While the stored FDT name equals one
 * specific value, that handler changes the attribute back to false.
 */
using System;
using System.Windows.Forms;
using GUILibraryInterfaces.Common;
using GUILibraryInterfaces.BaseClassContainer;
using ParametersManager.Valorizations.Attributes;
using System.Reflection;
using System.Collections.Generic;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using DeviceView.TabsPanel;
using GUILibraryInterfaces.FunctionalPanel;
using System.ComponentModel;

namespace Servo4DeviceView
{
    public  class Servo4DeviceViewPanel : DeviceView.DeviceViewPanel
    {
        /// <summary>
        /// This is the function id queried in GetFunctionState, while CAPTURE_PANEL_ID is the
        /// referenced-panel identifier looked for inside the tab pages.
        /// </summary>
        public const string CAPTURE_FUNCTION_MODEL_ID = "TabCaptureFunction";
        public const string CAPTURE_PANEL_ID = "TabPositionCapturePanel";
        
        public const string POSITION_REGISTER_FUNCTION_MODEL_ID = "TabPositionRegisterFunction";
        public const string POSITION_REGISTER_PANEL_ID = "TabPositionRegisterPanel";

        /// <summary>
        /// The tab ids passed to the RemoveTab service differ from the panel ids used to find the
        /// pages.
        /// </summary>
        private const string TAB_CAPTURE_PANEL_ID = "TabPositionCapture";
        private const string TAB_POSITION_REGISTER_PANEL_ID = "TabPositionRegister";

        /// <summary>
        /// Fetched lazily and only once; a non-null value means the handler insertion has already
        /// been attempted.
        /// </summary>
        private IAttribute commandDisplayFunctionHiddenAttribute;
        private string fdtName;
        /// <summary>
        /// Ensures the device lookup and tab removal run once per instance, however often
        /// BuildLayout is called.
        /// </summary>
        private bool firstBuildLayoutDone;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Stays empty until the drive device is found, and is passed with each RemoveTab request.
        /// </summary>
        private string deviceId = string.Empty;
        
        public override void BuildLayout(string context)
        {
            // Runs on every call, before the first-layout guard, so the attribute reset is
            // reapplied on each layout. The reset happens only if FdtName was already set.
            RetrieveCommandDisplayFunctionHiddenAttribute();
            UpdateCommandDisplayFunctionHiddenAttributeAgainstSoMachine(this);

            base.BuildLayout(context);

            if (firstBuildLayoutDone)
            {
                return;
            }
            // The flag is set before the device lookup, so a missing device or tab control is
            // never retried.
            firstBuildLayoutDone = true;
            DeviceBrick deviceBrick = kernel.ElementsProvider.GetElement(kernel.DomainId + "#DEV#Drive#DeviceModule.DD.Device") as DeviceBrick;
            if (deviceBrick == null)
            {
                return;
            }

            deviceId = deviceBrick.DeviceId;

            TabsPanel tabsPanel = GetPanel("DeviceView.TabsPanel") as TabsPanel;
            ExtTabControl tabControl = null;
            if (tabsPanel != null)
            {
                tabControl = GetControlFromName("tabControl", tabsPanel) as ExtTabControl;
            }

            if (tabControl == null)
            {
                return;
            }

            // A page is checked for both panel ids, so one page holding both could request both
            // removals.
            foreach (TabPage page in tabControl.TabPages)
            {
                 if (IsPanelChildOf(Servo4DeviceViewPanel.CAPTURE_PANEL_ID, page))
                {
                    // The cast expects the function state to be a boxed bool; null or another type
                    // throws.
                    bool checkFunctionFlag = (bool)systemDevice.FunctionManager.GetFunctionState("DEV#DriveFunctions", Servo4DeviceViewPanel.CAPTURE_FUNCTION_MODEL_ID, "Status.checked");
                    if (!checkFunctionFlag)
                    {
                        this.HideTabPanel(TAB_CAPTURE_PANEL_ID);
                    }
                }
                if (IsPanelChildOf(Servo4DeviceViewPanel.POSITION_REGISTER_PANEL_ID, page))
                {
                    bool checkFunctionFlag = (bool)systemDevice.FunctionManager.GetFunctionState("DEV#DriveFunctions", Servo4DeviceViewPanel.POSITION_REGISTER_FUNCTION_MODEL_ID, "Status.checked");
                    if (!checkFunctionFlag)
                    {
                        this.HideTabPanel(TAB_POSITION_REGISTER_PANEL_ID);
                    }
                }
            }
        }

        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            // FdtName is handled here only and never reaches the base implementation.
            if (propertyName == "FdtName")
            {
                ReferencedPanelContainer commandPanelContainerPanel = GetControlFromName("commandPanelContainer", this) as ReferencedPanelContainer;
                if (commandPanelContainerPanel != null)
                {
                    if (commandPanelContainerPanel.ReferencedPanel != null)
                    {
                        commandPanelContainerPanel.ReferencedPanel.SetPropertyValue(propertyName, propertyValue);
                    }
                    else
                    {
                        // The command panel is not loaded yet, so the name is delivered later by
                        // commandPanelContainer_ControlAdded.
                        commandPanelContainerPanel.ControlAdded += commandPanelContainer_ControlAdded;
                    }
                }

                // A null or non-string value is stored as an empty string, which never matches the
                // reset condition.
                fdtName = propertyValue as string ?? string.Empty;
            }
            else
            {
                base.SetPropertyValue(propertyName, propertyValue);
            }
            // Runs for every property set, so the attribute may be fetched before the first
            // BuildLayout.
            RetrieveCommandDisplayFunctionHiddenAttribute();
           
        }


        /// <summary>
        /// Depth-first search: direct children are checked by Name first, then each child's subtree
        /// in order, returning the first match. A null parent yields null.
        /// </summary>
        private static Control GetControlFromName(string name, Control parentControl)
        {
            if (parentControl == null)
            {
                return null;
            }
            if (parentControl.Controls.ContainsKey(name))
            {
                return parentControl.Controls[name];
            }
            foreach (Control c in parentControl.Controls)
            {
                Control foundControl = GetControlFromName(name, c);
                if (foundControl != null)
                {
                    return foundControl;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches all descendants at any depth for a ReferencedPanelContainer whose referenced
        /// panel identifier equals panelId. The parent must not be null.
        /// </summary>
        private static bool IsPanelChildOf(string panelId, Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                ReferencedPanelContainer rpc = c as ReferencedPanelContainer;
                if (rpc != null)
                {
                    string identifierPanel = rpc.PSReferencedPanelId.identifierPanel;
                    if (identifierPanel == panelId)
                    {
                        return true;
                    }
                }
                bool isChild = IsPanelChildOf(panelId, c);
                if (isChild)
                {
                    return true;
                }
            }
            return false;
        }

        private void HideTabPanel(string tabPanelId)
        {
            kernel.ServicesManager.ExecuteInternalService("DeviceView.TabsPanel.RemoveTab", new object[] { deviceId, tabPanelId });
        }

        /// <summary>
        /// Uses reflection to read the private ValueChanged delegate field declared on Attribute,
        /// so the argument must be that type or derive from it. It rebuilds the invocation list
        /// with this panel's handler first, for example [A, B] becomes [own, A, B], so the reset
        /// runs before existing listeners. If the field is null (no subscribers yet), nothing is
        /// inserted.
        /// </summary>
        private void InsertHandlerAtTheBegining(IAttribute attributeToModify)
        {
            Type type = typeof(ParametersManager.Valorizations.Attributes.Attribute);
            FieldInfo field = type.GetField("ValueChanged", BindingFlags.NonPublic | BindingFlags.Instance);
            object value = field.GetValue(attributeToModify);
            if (value != null)
            {
                MulticastDelegate ValueChangedDelegate = (MulticastDelegate)value;
                Delegate[] delegates = ValueChangedDelegate.GetInvocationList();
                List<Delegate> newDelegates = new List<Delegate>();
                newDelegates.Add(new IAttributeValueChangedHandler(commandDisplayFunctionHiddenAttribute_ValueChanged));
                foreach (Delegate d in delegates)
                {
                    newDelegates.Add(d);
                }

                MulticastDelegate newDelegate = (MulticastDelegate)Delegate.Combine(newDelegates.ToArray());
                field.SetValue(attributeToModify, newDelegate);
            }
        }

        private void RetrieveCommandDisplayFunctionHiddenAttribute()
        {
            if (commandDisplayFunctionHiddenAttribute == null)
            {
                // Both the element id and the attribute path are fixed strings; the element id is
                // prefixed with the current domain id.
                ParametersManagerBrick parametersManagerBrick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + "#FunctionModule#FunctionModule.CD.ParameterModel");
                IParametersManagerPort parametersManagerPort = parametersManagerBrick.parameterManagerPort;

                commandDisplayFunctionHiddenAttribute = parametersManagerPort.GetAttribute("MDL#SystemFunctions|CFG#CommandPanelDisplay|PRM#Status|ATB#hidden");

                InsertHandlerAtTheBegining(commandDisplayFunctionHiddenAttribute);
            }
        }

        private void UpdateCommandDisplayFunctionHiddenAttributeAgainstSoMachine(object sender)
        {
            // Both conditions must hold; before retrieval, or for any other FDT name, the
            // attribute is left unchanged.
            if (fdtName == "SoMachine" && commandDisplayFunctionHiddenAttribute != null)
            {
                commandDisplayFunctionHiddenAttribute.ChangeFrom(sender, false);
            }
        }

        private void commandDisplayFunctionHiddenAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            // The original sender is passed through to ChangeFrom.
            UpdateCommandDisplayFunctionHiddenAttributeAgainstSoMachine(sender);
        }

        void commandPanelContainer_ControlAdded(object sender, ControlEventArgs e)
        {
            // Only FunctionalPanel controls receive the name, and they get the value stored at the
            // moment of adding, not at the moment of subscribing.
            if (e.Control is FunctionalPanel)
            {
                ((FunctionalPanel)e.Control).SetPropertyValue("FdtName", this.fdtName);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components is disposed only when called from Dispose() and only if it was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Servo4DeviceViewPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "Servo4DeviceViewPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.PSNone;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.PSNone;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.PSNone;
            this.Size = new System.Drawing.Size(681, 653);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
