/*
 * Holds shared constants for the property grid's categories and action ids, plus ActionProperty,
 * which the property grid edits to describe which service a panel action launches. Setting
 * ActionProperty.ActionType recomputes two read-only flags. The DynamicBrowsable attributes on the
 * two service-id properties name those flags, and GetProperties hands the object to
 * DynamicTypeDescriptor. ActionPropertyConverter lets the grid expand the object and shows it
 * collapsed as the action type followed by the service id that matches that type.
 */
using System.ComponentModel;
using System;
using System.Drawing.Design;
using GUILibraryInterfaces.BaseClassContainer;

namespace GUILibraryInterfaces.Common
{
    /// <summary>
    /// The category names are used as Category attribute values, as ActionProperty does with
    /// PS_ACTIONS_CATEGORY_NAME. SEPARATOR_ACTION_ID is the same '#' used in the service-id
    /// examples in ActionProperty's descriptions.
    /// </summary>
    public class Constants
    {

        /// <summary>
        /// UI properties Name in the PSPropertyGrid
        /// </summary>
        public const string PS_PROPERTIES_CATEGORY_NAME = "PSProperties";
        /// <summary>
        /// UI settings values Name in the PSPropertyGrid
        /// </summary>
        public const string PS_SETTINGS_CATEGORY_NAME = "PSSettings";
        /// <summary>
        /// UI Actions Name in the PSPropertyGrid
        /// </summary>
        public const string PS_ACTIONS_CATEGORY_NAME = "PSActions";
        /// <summary>
        /// Miscellaneous Name in the PSPropertyGrid
        /// </summary>
        public const string PS_MISCELEANEOUS_CATEGORY_NAME = "PSMisceleaneous";

        /// <summary>
        /// Separator between Action and data for Synchronous action from panel to presenter 
        /// </summary>
        public const char SEPARATOR_ACTION_ID = '#';
        /// <summary>
        /// Number of parameter excepted for Synchronous action
        /// </summary>
        public const int ACTION_PARAMETERS_NUMBER = 1;

        /// <summary>
        /// Synchronous action
        /// </summary>
        public const string SYNCHRONOUS_SERVICE_TAG = "SYNC";
       
        /// <summary>
        /// Single Asynchronous action
        /// </summary>
        public const string SINGLE_ASYNCHRONOUS_SERVICE_TAG = "ASYNC";

        /// <summary>
        /// Loop Asynchronous action
        /// </summary>
        public const string LOOP_ASYNCHRONOUS_SERVICE_TAG = "ASYNCLOOP";

        /// <summary>
        /// HH header
        /// </summary>
        public const string _HHID = "HHID";
        /// <summary>
        /// HH Id Delimiter
        /// </summary>
        public const char _HHID_DELIMITER = ';';

        /// <summary>
        /// Edit Topology operation (standard operation)
        /// </summary>
        public const string _OPERATION_EDIT_TOPOLOGY = "EditTopology";

        ///<summary>
        ///Container parent for the panel --> to control the reference count
        ///</summary>
        public static readonly Type _TYPE_OF_VIEW = typeof(PanelContainer);
    }

    #region ActionsProperty

    [Category(Constants.PS_ACTIONS_CATEGORY_NAME)]
    [TypeConverter(typeof(ActionPropertyConverter))]
    public class ActionProperty : ICustomTypeDescriptor
    {
        /// <summary>
        /// Only the ActionType setter writes this field, so the two flags below always match the
        /// last type that was assigned.
        /// </summary>
        ActionType actionType;
        string synchronousServiceId;
        string aSynchronousServiceId;
        /// <summary>
        /// These flags have getters only. They change solely as a side effect of setting
        /// ActionType.
        /// </summary>
        bool hasAsyncTypeFlag;
        bool hasSyncTypeFlag;

        public ActionProperty()
        {
           
         
            // The constructor assigns through the property rather than the field, so the setter
            // runs. A new instance therefore starts with HasSyncTypeFlag true and HasAsyncTypeFlag
            // false, which agrees with their DefaultValue attributes.
            ActionType = ActionType.Synchronous;
            // Both ids start as empty strings, so a new action shows blank service ids rather than
            // null ones.
            synchronousServiceId = "";
            aSynchronousServiceId = "";
        }

        #region Flags
        
        /// <summary>
        /// The flag is hidden from the grid with Browsable(false). It exists to be named by the
        /// DynamicBrowsable attribute on AsynchronousServiceId.
        /// </summary>
        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(false)]
        public bool HasAsyncTypeFlag
        {
            get
            {
                return hasAsyncTypeFlag;
            }
        }

        /// <summary>
        /// This flag is true for both Synchronous and Asynchronous, so it only turns off for an
        /// action type this switch does not handle.
        /// </summary>
        [DefaultValue(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(false)]
        public bool HasSyncTypeFlag
        {
            get
            {
                return hasSyncTypeFlag;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// RefreshProperties.All makes the grid re-read the property list after a change, so the
        /// service-id rows appear or disappear as soon as the type changes.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Type of the Service to launch")]
        public ActionType ActionType
        {
            get
            {
                return actionType;
            }

            set
            {
                actionType = value;

                switch (actionType)
                {
                    #region Synchronous

                    case ActionType.Synchronous:
                        hasSyncTypeFlag = true;
                        hasAsyncTypeFlag = false;
                        break;
                    #endregion Synchronous

                    #region Asynchronous
                    // Asynchronous sets both flags, so both the synchronous and the asynchronous
                    // id become visible.
                    case ActionType.Asynchronous:
                        hasSyncTypeFlag = true;
                        hasAsyncTypeFlag = true;
                        break;
                    #endregion Asynchronous

                    // Any other ActionType value leaves both flags as the previous type set them.
                    default:
                        break;
                } // end of switch (ActionType)
            }
        }

        /// <summary>
        /// This property is visible while HasSyncTypeFlag is true, which holds for both handled
        /// action types.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DynamicBrowsable("HasSyncTypeFlag")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Synchronous Service Id ex: service1#arg1#arg2#arg ...")]
        public string SynchronousServiceId 
        { 
            get
            {
                return synchronousServiceId;
            } 
            set
            {
                synchronousServiceId = value;
            }
        
        }

        /// <summary>
        /// This property is visible only after ActionType has been set to Asynchronous.
        /// </summary>
        [DynamicBrowsable("HasAsyncTypeFlag")]
        [RefreshProperties(RefreshProperties.All)]
        [Description("Asynchronous Service Id ex: service1#arg1#arg2#arg ...")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string AsynchronousServiceId
        {
            get
            {
                return aSynchronousServiceId;
            }
            set
            {
                aSynchronousServiceId = value;
            }
        }
       
        #endregion 

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }
        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }
        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }
        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }
        public Object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }
        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }
        /// <summary>
        /// The attribute filter is ignored, so this returns the same set as the parameterless
        /// overload.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return GetProperties();


        }
        /// <summary>
        /// Property visibility is resolved here through DynamicTypeDescriptor, which receives this
        /// object along with its flag-named DynamicBrowsable attributes.
        /// </summary>
        public PropertyDescriptorCollection GetProperties()
        {
            return DynamicTypeDescriptor.GetProperties(this);
        }
        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }
        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }
        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }
        public String GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

    }

    /// <summary>
    /// Deriving from ExpandableObjectConverter gives the grid the expandable child rows. This class
    /// only overrides the collapsed text.
    /// </summary>
    class ActionPropertyConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType)
        {
            object returnValue = null;
            ActionProperty convertValue = (ActionProperty)value;
            if (destType == typeof(string))
            {
                // A null culture falls back to the current culture, so the list-separator lookup
                // below always has a culture to read.
                if (culture == null) culture = System.Globalization.CultureInfo.CurrentCulture;

                string[] parameters = new string[2];
                parameters[0] = convertValue.ActionType.ToString();
                // Only the id that matches the type goes into the summary. For Asynchronous, the
                // synchronous id is not shown in it.
                switch(convertValue.ActionType)
                {
                    case ActionType.Synchronous:
                        parameters[1] = convertValue.SynchronousServiceId;
                    break;

                    case ActionType.Asynchronous:
                        parameters[1] = convertValue.AsynchronousServiceId;
                    break;
                    // Any ActionType other than the two handled values throws instead of producing
                    // text.
                    default:
                        throw new ArgumentOutOfRangeException();
                }// end of switch

                // Example: with a "," list separator, a Synchronous action whose id is
                // "service1#arg1" displays as "Synchronous, service1#arg1".
                returnValue = string.Join(culture.TextInfo.ListSeparator + " ", parameters);
            }
            else
            {
                // Any destination type other than string is handled by the base converter.
                returnValue = base.ConvertTo(context, culture, value, destType);
            }
            
          
            
            return returnValue;
        }
    }
    #endregion
}
