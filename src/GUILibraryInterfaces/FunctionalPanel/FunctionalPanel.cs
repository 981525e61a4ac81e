using System.Collections.Generic;
using GUILibraryInterfaces.BaseClassContainer;

namespace GUILibraryInterfaces.FunctionalPanel
{
    /// <summary>
    /// A panel that only stores property values in a dictionary. Its overrides replace the base
    /// handling, so PSVisible and PSBackColor are not applied to the control here.
    /// </summary>
    public class FunctionalPanel : PanelContainer
    {
        const string FUNCTIONAL_PROPERTY_ALREADY_ADDED_EXCEPTION = "PanelExtended: Unable to add the Functionnal Property: %1 already added";
        public const string KERNEL_PROPERTY = "KERNEL";
        public const string GUI_MANAGER_PROPERTY = "GUI_MANAGER_PROPERTY";
        public const string UI_OWNER_ID_NAME_PROPERTY = "UI_OWNER_ID_NAME_PROPERTY";

        /// <summary>
        /// Container used by the FunctionalPanel
        /// </summary>
        private IGUITool guiTool = null;

        /// <summary>
        /// Holding the properties that will be used by inherited classes.
        /// </summary>
        readonly Dictionary<string, object> functionalProperties = new Dictionary<string, object>();

        /// <summary>
        /// The base constructor has already filled the property list, so PSWidgetIdentifer exists
        /// when InitializeComponent sets its attributes.
        /// </summary>
        public FunctionalPanel()
        {
            InitializeComponent();
        }

        #region BasePanelContainer Members

        #region Properties management
        /// <summary>
        /// Apply the ui's properties at creation
        /// </summary>
        /// <param name="propertyName">Name of the property to apply</param>
        /// <param name="propertyValue">Value of the property to apply</param>
        public override void ApplyProperty(string propertyName, object propertyValue)
        {
            SetPropertyValue(propertyName, propertyValue);
        }

        /// <summary>
        /// Set a property's value to the container
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="propertyValue">Property value</param>
        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            // Adds the value or overwrites it, with no thread marshalling. A null name throws
            // ArgumentNullException. The screen's loading and the messaging thread's events set
            // properties at the same time, so one at a time.
            lock (functionalProperties)
            {
                if (!functionalProperties.ContainsKey(propertyName))
                    functionalProperties.Add(propertyName, propertyValue);
                else
                    functionalProperties[propertyName] = propertyValue;
            }
        }

        /// <summary>
        /// Get a property's value
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        /// <returns>Value of the property</returns>
        public override object GetPropertyValue(string propertyName)
        {
            object value = null;
            if (functionalProperties.ContainsKey(propertyName))
                value = functionalProperties[propertyName];
            return value;
        }

        /// <summary>
        /// request to know if the property is supported
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <returns>true if the property is supported, false if not</returns>
        public override bool IsPropertySupported(string propertyName)
        {
            // A name counts as supported only after SetPropertyValue has stored it.
            return functionalProperties.ContainsKey(propertyName);
        }

        /// <summary>
        /// Update the value of a properties --> for remote UI
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="propertyValue">Property value</param>
        /// <returns>True if the update succeeded, false if the property is not supported</returns>
        public override bool UpdatePropertyValue(string propertyName, object propertyValue)
        {
            // Unlike SetPropertyValue, this never adds a name; unknown names return false.
            bool updated = false;
            if (functionalProperties.ContainsKey(propertyName))
            {
                functionalProperties[propertyName] = propertyValue;
                updated = true;
            }
            return updated;
        }


        /// <summary>
        /// Get the property value list
        /// </summary>
        /// <returns></returns>
        public override Dictionary<string, object> GetPropertiesValues()
        {
            // Returns the live dictionary, so changes made by the caller change this panel's
            // values.
            return functionalProperties;
        }
        #endregion Properties management

        #endregion BasePanelContainer Members


        #region Container Layout Management
        public void SetGUITool(IGUITool myGuiTool)
        {
            guiTool = myGuiTool;
        }

        public IGUITool GUITool
        {
            get { return guiTool; }
        }
        #endregion Container Layout Management

        #region PanelExtended Specific Functions
        /// <summary>
        /// Retrieve a panel from the GUIManager
        /// </summary>
        /// <param name="thePanelId">Panel's Id to retrieve</param>
        /// <returns>IPanelContainer instance</returns>
        protected IPanelContainer GetPanel(string thePanelId)
        {
            // SetGUITool must be called first or this throws NullReferenceException. The
            // referenced-panel methods below skip the call instead.
            return guiTool.GetPanel(thePanelId);
        }

        /// <summary>
        /// Retrieve a referenced panel froom the GUI Manager
        /// </summary>
        /// <param name="uiOwner"></param>
        /// <param name="referencedPanelContainer">Referenced panel container</param>
        public void GetReferencedPanel(string uiOwner, ReferencedPanelContainer referencedPanelContainer)
        {
            if (guiTool != null)
            {
                guiTool.GetReferencedPanel(uiOwner, referencedPanelContainer);
            }
        }

        /// <summary>
        /// Release a referenced panel from the GUI Manager
        /// </summary>
        /// <param name="uiOwner"></param>
        /// <param name="referencedPanelContainer">Referenced panel container</param>
        public void ReleaseReferencedPanel(string uiOwner, ReferencedPanelContainer referencedPanelContainer)
        {
            if (guiTool != null)
            {
                guiTool.ReleaseReferencedPanel(uiOwner, referencedPanelContainer);
            }
        }

        public override void Unload()
        {
            // The base unload runs first, then the stored values are dropped.
            base.Unload();
            functionalProperties.Clear();
        }
        #endregion PanelExtended Specific Functions

        #region Methods and functions defined for BasePanelContainer
        /// <summary>  
        /// Required method for Designer support - do not modify   
        /// the contents of this method with the code editor.  
        /// </summary>  
        void InitializeComponent()
        {
            this.SuspendLayout();
            //PanelContainer
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            Name = "FunctionalPanel";
            PSWidgetIdentifer.AttributeName = "";
            PSWidgetIdentifer.AttributeType = "";
            this.ResumeLayout(false);
        }
        #endregion Methods and functions defined for BasePanelContainer

        public interface IGUITool
        {
            IPanelContainer GetPanel(string thePanelId);
            void GetReferencedPanel(string uiOwner, ReferencedPanelContainer referencedPanelContainer);
            void ReleaseReferencedPanel(string uiOwner, ReferencedPanelContainer referencedPanelContainer);
            void ChangePanelVisibility(string panelId, bool visible);
            void Unload();
        }
    }
}
