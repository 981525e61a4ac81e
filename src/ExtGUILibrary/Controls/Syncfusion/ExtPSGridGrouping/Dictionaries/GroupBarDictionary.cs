/*
 * Stores group bar settings by string key, with three rules layered on the base dictionary: Add
 * overwrites an existing key instead of throwing, a null or empty key reads the entry stored under
 * "Default" when one exists, and reading a missing key returns null instead of throwing.
 */
using System;
using System.Collections.Generic;
using Syncfusion.Windows.Forms.Grid.Grouping;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.Dictionaries
{
    public sealed class GroupBarDictionary : Dictionary<string, GroupBarSetting>
    {
        private const string _DEFAULT_NODETYPEID = "Default";

        public GroupBarDictionary()
            : base()
        {
            
        }

        #region Dictionary MEMBERS

        /// <summary>
        /// These members are declared with new, not override, so code that holds the object as a
        /// plain Dictionary or IDictionary calls the base versions and skips these rules.
        /// </summary>
        public new void Add(string key, GroupBarSetting value)
        {
            if (base.ContainsKey(key))
            {
                this.Remove(key);
            }

            base.Add(key, value);
        }

        public new GroupBarSetting this[string key]
        {
            get
            {
                GroupBarSetting gbSetting = null;

                string defaultKey = String.Empty;
                // For example, with "Default" and "A" stored, this[""] returns the "Default"
                // setting and this["B"] returns null.
                if (this.ContainsDefaultKey(key, out defaultKey))
                {
                    gbSetting = base[defaultKey];
                }
                else if (base.ContainsKey(key))
                {
                    gbSetting = base[key];
                }

                return gbSetting;
            }
        }

        public new bool ContainsKey(string key)
        {
            string s;
            return ContainsDefaultKey(key, out s) || base.ContainsKey(key);
        }

        private bool ContainsDefaultKey(string key, out string defaultKey)
        {
            bool bContains = false;
            defaultKey = String.Empty;
            
            if (String.IsNullOrEmpty(key) && base.ContainsKey(_DEFAULT_NODETYPEID))
            {
                bContains = true;
                defaultKey = _DEFAULT_NODETYPEID;
            }

            return bContains;
        }

        #endregion
    }
}
