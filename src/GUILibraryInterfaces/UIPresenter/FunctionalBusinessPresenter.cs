/*
 * Keeps presenter properties in a private name-to-value dictionary instead of raising UI events.
 * SetPropertyValue and ApplyProperty store values, GetPropertyValue and UpdatePropertyValue read
 * or change entries that already exist, and GetPropertiesValues hands out the dictionary itself.
 * Unload runs the base cleanup first and then empties the dictionary.
 */
using System;
using System.Collections.Generic;
using Linker;
using UIMessagesLibrary;
using KernelInterfaces.Techno;
using ArchitectureLayer.Architecture;
using System.Windows.Forms;
using GUILibraryInterfaces.Common;

namespace GUILibraryInterfaces.UIPresenter
{
    public abstract class FunctionalBusinessPresenter : BusinessPresenter
    {

        #region PRIVATE/PROTECTED ATTRIBUTES

        private readonly Dictionary<String,Object> functionalProperties = new Dictionary<String, object>();
       
        #endregion

        #region PUBLIC ATRIBUTES
        /// <summary>
        /// Shared key names for well-known entries; this class never stores anything under them
        /// itself.
        /// </summary>
        public const string KERNEL_PROPERTY = "KERNEL";
        public const string GUI_MANAGER_PROPERTY = "GUI_MANAGER_PROPERTY";
        public const string UI_OWNER_ID_NAME_PROPERTY = "UI_OWNER_ID_NAME_PROPERTY";
        #endregion

       

        #region PUBLIC METHODS

        #region PUBLIC OVERRIDES

        public abstract override UiResponseMessage TreatCurrentRequest(UiRequestMessage request);

        public override void ApplyProperty(string panelId, string propertyName, object propertyValue)
        {
            SetPropertyValue(panelId, propertyName, propertyValue);
        }
        /// <summary>
        /// Inserts or overwrites by name and ignores panelId; unlike the base version it raises no
        /// event, so UI subscribers are not notified.
        /// </summary>
        public override void SetPropertyValue(string panelId, string propertyName, object propertyValue)
        {
            if (!functionalProperties.ContainsKey(propertyName))
                this.functionalProperties.Add(propertyName, propertyValue);
            else
                this.functionalProperties[propertyName] = propertyValue;
        }

        /// <summary>
        /// Returns null both for a missing name and for an entry stored as null, so the two cases
        /// look the same to the caller.
        /// </summary>
        public override object GetPropertyValue(string propertyName)
        {
            object resultValue = null;

            if (functionalProperties.ContainsKey(propertyName))
                resultValue = this.functionalProperties[propertyName];

            return resultValue;
        }

        public override bool IsPropertySupported(string propertyName)
        {
            return false;
        }

        /// <summary>
        /// Changes only existing entries: after SetPropertyValue("A", 1), UpdatePropertyValue("A",
        /// 2) returns true, but UpdatePropertyValue("B", 2) returns false and adds nothing.
        /// </summary>
        public override bool UpdatePropertyValue(string propertyName, object propertyValue)
        {
            bool res = false;

            if (functionalProperties.ContainsKey(propertyName))
            {
                this.functionalProperties[propertyName] = propertyValue;
                res = true;
            }
            
            return res;
        }
        /// <summary>
        /// Returns the live dictionary, so changes made by callers show up in later
        /// GetPropertyValue calls, and Unload clears what callers hold.
        /// </summary>
        public override Dictionary<string, Object> GetPropertiesValues()
        {
            return this.functionalProperties;
        }

        public override void Unload()
        {
            base.Unload();
            this.functionalProperties.Clear();
        }

        #endregion

        
        #endregion

        #region PROTECTED/PRIVATE METHODS

        #endregion
    }


}
