using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting;
using System;
using System.Collections.Generic;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.Dictionaries
{
    /// <summary>
    /// Edition widget setting dictionary. key is DataType Name
    /// 
    /// Default widget setting belongs to default datatype widget set
    /// 
    /// generic type data applies to ALL EXIsting datatype of specific type(ie. enum datatype)
    /// eg, key Enum belongs to all enums
    /// 
    /// Note that a widget for a specific enumtype(eg a widget for enum type EnumKeyHV)
    /// can be created and added by registering a specific key:"Enum_EnumKeyHV" 
    /// it overwrites key "Enum" for this enum type data.
    /// </summary>
    public sealed class EditionWidgetDictionary : Dictionary<string, EditionWidgetSetting>
    {
        #region constructor
        /// <summary>
        /// Edition widget setting dictionary.
        ///                /// 
        /// <para>Add Default widget setting.</para>
        /// </summary>
        public EditionWidgetDictionary()
        {
            // Each default is stored under its own DataTypeName; a later Add with the same name
            // replaces it.
            foreach (EditionWidgetSetting widgetSetting in new EditionWidgetSetting[]
            { 
                EditionWidgetSetting._DefaultBooleanWidgetSetting(),
                EditionWidgetSetting._DefaultDoubleWidgetSetting(),
                EditionWidgetSetting._DefaultEnumWidgetSetting(),
                EditionWidgetSetting._DefaultInt16WidgetSetting(),
                EditionWidgetSetting._DefaultInt32WidgetSetting(),
                EditionWidgetSetting._DefaultListWidgetSetting(),
                EditionWidgetSetting._DefaultMixedWidgetSetting(),
                EditionWidgetSetting._DefaultRegisterWidgetSetting(),
                EditionWidgetSetting._DefaultStringWidgetSetting(),
                EditionWidgetSetting._DefaultUInt16WidgetSetting(),
                EditionWidgetSetting._DefaultUInt32WidgetSetting()
            })
            {
                Add(widgetSetting.DataTypeName, widgetSetting);
            }

        }
        #endregion constructor

        #region public methods
        /// <summary>
        /// Hides the base Add so a duplicate key replaces the earlier setting instead of throwing.
        /// </summary>
        public void Add(string key, EditionWidgetSetting value)
        {
            if (base.ContainsKey(key))
            {
                Remove(key);
            }
            base.Add(key, value);
        }

        /// <summary>
        ///Overriden method. Provide side effect to avoid generic data type need changes in every client    
        ///after adding a specific enum widget setting, it supercedes the default one for that specific enum.    
        ///both subset and full set key name must be match, subset name must be same as enum widget name in given file.    
        ///Note that a widget for a specific enumtype(eg a widget for enum type EnumKeyHV)    
        ///can be created and added by registering a specific key:"Enum_EnumKeyHV"    
        ///it overwrites key "Enum" for this enum type data.    
        /// </summary>
        /// <param name="key">dataTypeName</param>
        /// <returns></returns>
        public new EditionWidgetSetting this[string key]
        {
            // Exact key first, then the generic prefix key, e.g. "Enum_EnumKeyHV" falls back to
            // "Enum_" when no specific entry exists. Returns null rather than throwing when
            // neither is found.
            get
            {
                EditionWidgetSetting result = null;
                string genericTypeName = string.Empty;
                if (base.ContainsKey(key))
                {
                    result = base[key];
                }
                else if (ContainsGenericKey(key, out genericTypeName))
                {
                    result = base[genericTypeName];
                }

                return result;
            }
        }

        /// <summary>
        ///Overriden method. Provide side effect to avoid generic data type need changes in every client.    
        ///both subset and full set key name must be match, subset name must be same as enum widget name in given file.    
        ///Note that a widget for a specific enumtype(eg a widget for enum type EnumKeyHV)    
        ///can be created and added by registering a specific key:"Enum_EnumKeyHV"    
        ///it overwrites key "Enum" for this enum type data.    
        /// </summary>
        /// <param name="key">dataTypeName</param>
        /// <returns></returns>
        public new bool ContainsKey(string key)
        {
            // Also true when only the generic prefix entry matches, so this agrees with the
            // indexer.
            string genericTypeName = string.Empty;
            return base.ContainsKey(key) || ContainsGenericKey(key, out genericTypeName);
        }

        /// <summary>
        /// Only the four prefixes below are generic. The fallback key is the prefix itself with its
        /// trailing underscore, so it works only if a setting is registered under exactly that key.
        /// The first matching prefix wins.
        /// </summary>
        private bool ContainsGenericKey(string key, out string genericKey)
        {
            bool result = false;
            genericKey = string.Empty;
            // StartsWith throws on a null key.
            if (key.StartsWith("Enum_") && base.ContainsKey("Enum_"))
            {
                result = true;
                genericKey = "Enum_";
            }
            else if (key.StartsWith("Mixed_") && base.ContainsKey("Mixed_"))
            {
                result = true;
                genericKey = "Mixed_";
            }
            else if (key.StartsWith("Reg_") && base.ContainsKey("Reg_"))
            {
                result = true;
                genericKey = "Reg_";
            }
            else if (key.StartsWith("List_") && base.ContainsKey("List_"))
            {
                result = true;
                genericKey = "List_";
            }

            return result;
        }

        #endregion public Methods
    }
}
