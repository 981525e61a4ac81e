/*
 * A WinForms panel that shows one monitored parameter through a set of widgets, one at a time,
 * chosen with a combo box. It takes value changes through the ILinkerOwner callback, where the
 * object id is a RegisteredBaseItem or a RegisteredItem. The new value is turned into display
 * text, by a Parameters Manager internal service when one is available, and then goes either to a
 * widget's property or to the panel's own SetPropertyValue. The panel's SetPropertyValue only acts
 * on PSHidden, which toggles the panel's visibility on the UI thread. On disposal the linker is
 * unloaded before the designer components are released.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using GUILibrary.Panels;
using GUILibraryInterfaces.LinkerWidgetToPM;
using Linker;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Services;
using KernelInterfaces.Architecture;

namespace DeviceView.TabsPanel.MonitoringPanel.SubPanels
{
    public partial class MonitoringDynamicPanelChild : DynamicPanelChild, ILinkerOwner, IPropertyValue
    {
        /// <summary>
        /// Property name that SetPropertyValue handles: a value of true hides the panel, and false
        /// shows it.
        /// </summary>
        const string _PSHIDDEN_PROPERTY_NAME = "PSHidden";
        
        /// <summary>
        /// Combo box entry that pairs a display label with the widget it reveals; ToString returns
        /// the label, so the combo box lists labels.
        /// </summary>
        private class CmbViewItem
        {
            public string  Label
	        {
		        get { return label;}
		        set { label = value;}
	        }
            public Control Widget
	        {
		        get { return widget;}
		        set { widget = value;}
	        }
	
            string label;
            Control widget;
            
            public override string ToString()
            {
                return label;
            }
        }

        /// <summary>
        /// Regroups some elements used to update widget
        /// </summary>
        private class RegisteredBaseItem
        {
            /// <summary>
            /// Name passed to SetPropertyValue, on either the widget or the panel, when the linked
            /// value changes.
            /// </summary>
            public string PsPropertyName
            {
                get;
                set;
            }

            /// <summary>
            /// When set, and a service executor exists, this attribute is sent to the Parameters
            /// Manager to build the display text; when null, the raw ToString of the value is
            /// shown.
            /// </summary>
            public IAttribute RelatedAttribute
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Regroups some elements used to update widget
        /// </summary>
        private class RegisteredItem : RegisteredBaseItem
        {
            /// <summary>
            /// Target widget; an item of this type sends values to the widget rather than to the
            /// panel itself.
            /// </summary>
            public IWidgetControl Widget
            {
                get;
                set;
            }
        }

        #region Variables

        #region Private
        
        /// <summary>
        /// Containing container
        /// </summary>
        private IContainer components = null;

        private ComboBox cmbView;
        private Panel panel1;
        private Linker.ILinker linker;

        /// <summary>
        /// Parameter to monitor
        /// </summary>
        private IParameter currentParameter = null;
        
        #endregion
        
        #region Internal

        /// <summary>
        /// Delegate used to execute an internal service of the Parameters Manager
        /// </summary>
        public delegate object[] ServicesManagerExecuteInternalService(String serviceId, params object[] arguments);
        /// <summary>
        /// While null, NotificationLinkedDataHasChanged skips display conversion and shows the raw
        /// value string.
        /// </summary>
        private ServicesManagerExecuteInternalService m_ExecuteInternalService = null;
        /// <summary>
        /// Services id of Parameters Manager
        /// </summary>
        public const string PARAMETERS_MANAGER_SERVICES_ID = "ParametersManagerServices";

       
        #endregion
        
        #endregion

        #region Disposal

        /// <summary>
        /// Clean runs on every call, whether disposing is true or false, and before the components
        /// and base are disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Clean();

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion


        #region Properties
        /// <summary>
        ///      Gets or sets the parameter to monitor
        /// </summary>
        public IParameter CurrentParameter
        {
            get { return currentParameter; }
            set { currentParameter = value; }
        }

        /// <summary>
        /// Gets the PM Id of the panel
        /// </summary>
        public String PMid
        {
            // Reads through currentParameter, so a parameter must have been supplied by the
            // constructor or by CurrentParameter first.
            get { return currentParameter.PMId; }
        }


        #endregion

        #region Constructors


        /// <summary>
        /// Designer setup runs first so that pnContainer and cmbView exist; currentParameter is
        /// assigned only by InitializeComponent3, after the other two steps.
        /// </summary>
        public MonitoringDynamicPanelChild(IParameter parameterToDisplay, IList<WidgetDescription> allowedWidgets, IKernel kernel)
        {
            InitializeComponent();

            InitializeComponent2(parameterToDisplay, allowedWidgets, kernel);

            InitializeComponent3(parameterToDisplay);
        }


        #endregion

        #region Methods

         #region Private methods

        private void InitializeComponent3(IParameter parameterToDisplay)
        {
            currentParameter = parameterToDisplay;
        }

        /// <summary>
        /// Count the PS3 widgets in the specified container
        /// </summary>
        /// <param name="container">container to search in</param>
        /// <returns>number of PS3 widget founded</returns>
        private int CountPS3WidgetFrom(Control container)
        {
            // Counts only the direct children of the container; widgets nested deeper are not
            // counted.
            int c = 0;

            foreach (Control control in container.Controls)
            {
                if (control is IWidgetControl)
                {
                    ++c;
                }
            }

            return c;
        }

        /// <summary>
        /// Gets the PS3 widget contains in the specified container
        /// </summary>
        /// <param name="container">The container</param>
        /// <returns>The first psWidget founded</returns>
        private IWidgetControl GetPS3WidgetFrom(Control container)
        {
            // Returns the first direct child, in Controls order, that implements IWidgetControl,
            // or null when there is none.
            IWidgetControl widgetControl = null;

            foreach (Control control in container.Controls)
            {
                if (control is IWidgetControl)
                {
                    widgetControl = (IWidgetControl)control;
                    break;
                }
            }

            return widgetControl;
        }

        /// <summary>
        /// Clean all adopted behaviors
        /// </summary>
        private void Clean()
        {
            linker.Unload();
        }

        /// <summary>
        /// Brings the selected entry's widget to the front, fills it and makes it visible, and
        /// undocks and hides every other entry's widget, so only one widget shows. Suspending
        /// layout batches these changes into a single layout pass.
        /// </summary>
        private void cmbView_SelectedIndexChanged(object sender, EventArgs e)
        {
            CmbViewItem selectedItem = (CmbViewItem)cmbView.SelectedItem;

            pnContainer.SuspendLayout();

            foreach (CmbViewItem item in cmbView.Items)
            {
                if (item == selectedItem)
                {
                    item.Widget.BringToFront();
                    item.Widget.Dock = DockStyle.Fill;
                    item.Widget.Visible = true;
                }
                else 
                {
                    item.Widget.Dock = DockStyle.None;
                    item.Widget.Visible = false;
                }
            }

            pnContainer.ResumeLayout();
        }

        #endregion


        #region ILinkerOwner Members

        public void NotificationLinkedDataHasChanged(Object objectId, Object newValue)
        {
            // Update the widget shown value

            // Retrieve the text to display (by now a simple string replacement)
            string convertedValue = newValue.ToString();
            // The object id must be a RegisteredBaseItem; any other type makes this cast throw.
            RegisteredBaseItem item = (RegisteredBaseItem)objectId;
            if (item.RelatedAttribute != null && m_ExecuteInternalService != null)
            {
                object[] res = null;

                // If the service throws or returns an empty array, the raw string is kept; for
                // example, a newValue of 50 is displayed as "50".
                try
                {
                    res = m_ExecuteInternalService.Invoke(MonitoringDynamicPanelChild.PARAMETERS_MANAGER_SERVICES_ID, new object[] { PMServicesType.InternalGenerateDisplayValue, item.RelatedAttribute, newValue.ToString() });
                }
                catch
                { 
                    // No need to track this exception
                    res = null;
                }
                if (res != null && res.Length > 0)
                {
                    convertedValue = (String)res[0];
                }
            }
            
            // A RegisteredItem writes to its own widget; a plain base item is applied to this
            // panel, which in practice only reacts to PSHidden.
            if (objectId is RegisteredItem)
            {
                RegisteredItem currentRegisteredItem = objectId as RegisteredItem;
                currentRegisteredItem.Widget.SetPropertyValue(currentRegisteredItem.PsPropertyName, convertedValue);
            }
            else
            {
                this.SetPropertyValue(item.PsPropertyName, convertedValue);
            }            
        }

        private string BuildCompletePath(IParameter parameter, string attributeID)
        {
            // Joins the three parts with pipes; for example, PMId "pm1", Path "a/b" and attribute
            // "x" give "pm1|a/b|x".
            return parameter.PMId + "|" + parameter.Path + "|" + attributeID;
        }

        #endregion

        #region IPropertyValue Members

        public void SetPropertyValue(string propertyName, object propertyValue)
        {
            //Use standard library value to set up widget's property value
            switch (propertyName)
            {
                case _PSHIDDEN_PROPERTY_NAME:
                    bool visible = false;
                    // Only text that bool.TryParse accepts changes anything; other text is
                    // ignored. The value is inverted, so a PSHidden of "True" sets Visible to
                    // false.
                    if (bool.TryParse(propertyValue.ToString(), out visible))
                        this.Visibility(!visible);
                    break;
                default:
                    break;
            }
        }

        delegate void InvokePanelFunction(bool visible);

        /// <summary>
        /// Reading properties is not supported; every call throws.
        /// </summary>
        public object GetPropertyValue(string propertyName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// When called off the UI thread, it queues itself through BeginInvoke and returns at once,
        /// so the change happens later on the UI thread.
        /// </summary>
        private void Visibility(bool bVisible)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new InvokePanelFunction(Visibility), bVisible);
            }
            else
            {
                this.Visible = bVisible;
            }
        }

        #endregion

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.cmbView = new System.Windows.Forms.ComboBox();
            this.pnContainer.SuspendLayout();
            this.pnTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnContainer
            // 
            this.pnContainer.BackColor = System.Drawing.SystemColors.ControlLight;
            this.pnContainer.Controls.Add(this.cmbView);
            this.pnContainer.Controls.Add(this.panel1);
            this.pnContainer.Size = new System.Drawing.Size(260, 206);
            // 
            // pnTop
            // 
            this.pnTop.Size = new System.Drawing.Size(260, 24);
            // 
            // btnClose
            // 
            this.btnClose.FlatAppearance.BorderSize = 0;
            this.btnClose.Location = new System.Drawing.Point(236, 0);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 191);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(260, 15);
            this.panel1.TabIndex = 1;
            // 
            // cmbView
            // 
            this.cmbView.Cursor = System.Windows.Forms.Cursors.Hand;
            this.cmbView.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.cmbView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbView.FormattingEnabled = true;
            this.cmbView.Items.AddRange(new object[] {
            "Angular gauge",
            "Bar gauge",
            "Led"});
            this.cmbView.Location = new System.Drawing.Point(0, 170);
            this.cmbView.Name = "cmbView";
            this.cmbView.Size = new System.Drawing.Size(260, 21);
            this.cmbView.TabIndex = 2;
            this.cmbView.SelectedIndexChanged += new System.EventHandler(this.cmbView_SelectedIndexChanged);
            // 
            // MonitoringDynamicPanelChild
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.CaptionTitle = "A frequency";
            this.CaptionTitleFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "MonitoringDynamicPanelChild";
            this.Size = new System.Drawing.Size(260, 230);
            this.pnContainer.ResumeLayout(false);
            this.pnTop.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
