/*
 * Binds the panel to a device brick and wires every nested child control to it. Setting the owner
 * id property picks the brick whose DeviceId matches that value. It then walks every descendant
 * control: it gives link controls this panel as their link manager, initializes control elements,
 * and fills parameter-backed controls from the matching parameter. It also subscribes to their
 * value changes, so an edit is sent to the device through an asynchronous service. As link
 * manager, it turns a link id into a label by searching the groups of the extra-data models, and
 * it selects the linked node in the parameter list tree view. Both link methods rely on Drive,
 * which stays null until the owner id property has been set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ArchitectureLayer.Services;
using RENLAVO.ParametersList.Panel;
using RENLAVO.SysDev.Architecture;
using ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView;
using GUILibraryInterfaces;
using GUILibraryInterfaces.FunctionalPanel;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using Servo4GraphicControls.Base;
using Servo4GraphicControls.Links;
using Servo4GraphicControls.Numeric;
using KernelInterfaces;



namespace Servo4GraphicControls
{
    /// <summary>
    /// GenericSketchViewPanel is the mother class for every widget library panels.
    /// </summary>
    public class GenericSketchViewPanel : FunctionalPanel, IAsynchronousServiceLauncher, ILinkManager
    {
        #region Variables

        /// <summary>
        /// The SysDev brick attached to the panel.
        /// </summary>
        private DeviceBrick drive;

        /// <summary>
        /// Filled on each SelectNode call so that Control.Invoke can re-enter SelectNode on the
        /// tree view's thread.
        /// </summary>
        private SelectNodeDelegate selectNodeDelegate;

        #endregion


        /// <summary>
        /// Creates a new panel for the widget library.
        /// </summary>
        public GenericSketchViewPanel()
        {
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// Gets or sets if the panel should be docking.
        /// </summary>
        [Browsable(false)]
        public override System.Windows.Forms.DockStyle Dock
        {
            get
            {
                return base.Dock;
            }
            set
            {
                base.Dock = value;
            }
        }

        /// <summary>
        /// Gets the device brick.
        /// </summary>
        [Browsable(false)]
        public DeviceBrick Drive
        {
            get
            {
                return drive;
            }
        }
        #endregion


        /// <summary>
        /// Extracts all controls from a control collection and returns all children by control type.
        /// </summary>
        public List<T> GetAllControlsOfType<T>(System.Windows.Forms.Control.ControlCollection controls) where T : Control
        {
            // Depth-first pre-order walk: a matching control is added before its descendants. For
            // example, asking for Control on a panel holding a GroupBox with a TextBox returns the
            // GroupBox, then the TextBox.
            List<T> controlsToReturn = new List<T>();
            foreach (Control control in controls)
            {
                if (control is T)
                {
                    controlsToReturn.Add(control as T);
                }
                if (control.Controls.Count != 0)
                {
                    controlsToReturn.AddRange(GetAllControlsOfType<T>(control.Controls));
                }
            }
            return controlsToReturn;
        }
       
        
        #region ILinkManager Members

        /// <summary>
        /// Gets the visible label matching the link.
        /// </summary>
        public string GetLabelForLink(string linkId)
        {
            // GetNodeDisplayName returns null for "not found in this group tree", so the loops
            // below stop at the first model and root group that yields a non-null label.
            string label = String.Empty;
            IEnumerable<IModel> models = Drive.ExtraDataParametersManager.GetModels();
            foreach (IModel model in models)
            {
                foreach (IGroup group in model.GetRootGroups())
                {
                    label = GetNodeDisplayName(group, linkId);
                    if (label != null)
                        break;
                }
                if (label != null)
                    break;
            }
            // A null label, left when the last group searched did not match, becomes an empty
            // string, so callers never receive null.
            if (label == null)
                label = String.Empty;
            return label;
        }

        /// <summary>
        /// Goes to the linked panel with its id.
        /// </summary>
        public void GoToLinkedPanel(string linkId)
        {
            // The panel is found by a dotted path name. If that panel is missing, is not a
            // ParametersListPanel, or has no selected tree view, navigation does nothing.
            ParametersListPanel panel = GetPanel("DeviceView.TabsPanel.ParametersListPanel") as ParametersListPanel;
            if (panel != null)
            {
                ExtPSTreeView treeView = panel.CurrentSelectedTreeView;
                if (treeView != null)
                    SelectNode(treeView, linkId);
            }
        }


        #endregion

        /// <summary>
        /// Notifies asynchronous service execution finished.
        /// </summary>
        public virtual void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        { }

       

        /// <summary>
        /// Sets the specified property value.
        /// </summary>
        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            base.SetPropertyValue(propertyName, propertyValue);

            // Only the owner id property rebinds the brick and rewires the children; every other
            // property is only stored by the base call above.
            if (propertyName == "UI_OWNER_ID_NAME_PROPERTY")
            {
                //Gets the sysdev brick with its Id
                IList<DeviceBrick> bricks = kernel.ElementsProvider.GetElements<DeviceBrick>();
                foreach (DeviceBrick brick in bricks)
                {
                    // Reads back the value the base call just stored; the first brick whose
                    // DeviceId equals it is kept. If no brick matches, drive keeps its earlier
                    // value.
                    object currentOwner = GetPropertyValue("UI_OWNER_ID_NAME_PROPERTY");
                    if (brick.DeviceId.Equals(currentOwner))
                    {
                        drive = brick;

                        break;
                    }
                }

                //Looks for link, param or initialize control widgets and components
                foreach (Control control in GetAllControlsOfType<Control>(this.Controls))
                {
                    if (control is ILinkControl)
                    {
                        (control as ILinkControl).SetLinkManager(this);
                    }

                    if (control is IControlElement)
                    {
                        (control as IControlElement).ParentPanel = this;
                        (control as IControlElement).InitializeControl();
                    }
                    // Lookup order: the main parameters manager first, then the extra-data manager
                    // with the same full path. A control whose path resolves in neither stays
                    // uninitialized and unsubscribed.
                    if (Drive != null && control is BaseControl && control is IControlProperties)
                    {
                        IParameter param = Drive.ParametersManager.GetElement((control as IControlProperties).ParameterFullPath) as IParameter;
                        if(param == null)
                            param = Drive.ExtraDataParametersManager.GetElement((control as IControlProperties).ParameterFullPath) as IParameter;
                        if (param != null)
                        {
                            (control as BaseControl).InitializeFromParameter(param);
                            (control as BaseControl).ValueChanged += new BaseControl.ValueChangedHandler(SendValueToDrive);
                        }
                    }

                }
            }
        }
        
       
        /// <summary>
        /// Gets the node display name matching the Id thanks to the group.
        /// </summary>
        static protected string GetNodeDisplayName(IGroup group, string linkId)
        {
            // Three outcomes: null when neither this group nor any subgroup has the id; an empty
            // string when the group matches but has no display attribute; otherwise the
            // attribute's displayed text. Subgroups are searched depth-first and the search stops
            // at the first match.
            string displayName = null;
            if (group.Id.Equals(linkId))
            {
                displayName = String.Empty;
                IExtendedAttribute displayNameAtt = group.GetAttribute("area1Value");
                if (displayNameAtt != null)
                    displayName = displayNameAtt.AsDisplayedValue();
            }
            else
            {
                foreach (IGroup subGroup in group.GetSubgroups())
                {
                    displayName = GetNodeDisplayName(subGroup, linkId);
                    if (displayName != null)
                        break;
                }
            }
            return displayName;
        }

       
       
       

        #region treeview node functions
        /// <summary>
        /// Selects the node based on its Id.
        /// </summary>
        private bool SelectNode(ExtPSTreeView treeView, string nodeId)
        {
            // Off the UI thread, Invoke calls this same method again on the tree view's thread.
            // There InvokeRequired is false and the direct SelectNode runs; its result returns as
            // an object and is cast back to bool.
            selectNodeDelegate = SelectNode;
            bool result;
            if (treeView.InvokeRequired)
            {
                result = (bool)treeView.Invoke(selectNodeDelegate, treeView, nodeId);
            }
            else
            {
                result = treeView.SelectNode(nodeId);
            }
            return result;
        }

        #endregion
        #region sendValue2drive
        /// <summary>
        /// Send value to drive.
        /// </summary>
        void SendValueToDrive(object sender, bool ChangeIsOk)
        {

            // Sends only when the sender opts in through SendValueToDevice and exposes a parameter
            // path; the ChangeIsOk flag is not consulted. Only the main parameters manager is
            // searched, so a control bound to an extra-data parameter triggers no download.
            if (Drive != null && sender is ISendToDrive && (sender as ISendToDrive).SendValueToDevice && sender is IControlProperties)
            {
                IParameter param = Drive.ParametersManager.GetElement((sender as IControlProperties).ParameterFullPath) as IParameter;
                if(param != null)
                    Drive.ExecuteAsynchronousDeviceService("StartSynchronous", this, new object[] { "DownloadParameter", param});
            }
        }
        #endregion


        //For designer

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is null unless designer code creates it, so the check avoids disposing a
            // container that was never made.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // GenericSketchViewPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Name = "GenericSketchViewPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.SET;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.SET;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.SET;
            this.ResumeLayout(false);
        }

        #endregion
        /// <summary>
        /// Signature matches SelectNode so the method can be passed to Control.Invoke with the tree
        /// view and node id as arguments.
        /// </summary>
        private delegate bool SelectNodeDelegate(ExtPSTreeView treeView, string nodeId);

    }
}
