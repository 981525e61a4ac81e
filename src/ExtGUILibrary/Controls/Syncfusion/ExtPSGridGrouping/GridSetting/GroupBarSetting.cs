/*
 * Holds one group bar's settings read from a parameter object: its id, node type, linked attribute
 * name, style element type and name. It also holds the styles that apply to the bar, keyed by
 * style element value. The constructor does all the reading; afterwards the values are only
 * exposed through read-only accessors. CompareTo orders settings, or a setting against a plain
 * string, by node type id, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using ExtGUILibrary.Common;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting
{
    public sealed class GroupBarSetting : IComparable
    {
        #region Content
        /// <summary>
        /// Keeps the enum's default value when the parameter has no StyleElementType attribute.
        /// </summary>
        private eElementType m_eStyleElementType;

		// key = ElementValue, value = Style definition
		private Dictionary<string, StyleDefinitionSetting> m_ElementValueStyleDict;

        private string m_strId = string.Empty;
        private string m_strNodeTypeId = string.Empty;
        private string m_strLinkedAttributeName = string.Empty;
        private string m_strStyleElementName = string.Empty;
        #endregion

        #region Constructor
        public GroupBarSetting(IParameter groupBarParam, Dictionary<string, StyleApplicationSetting> styleAppSettingDict)
        {
            m_strId = groupBarParam.Id;

            // Style setting
            m_ElementValueStyleDict = new Dictionary<string, StyleDefinitionSetting>();
            // Only group bar style applications whose GroupBarId equals this id are kept. For a
            // repeated StyleElementValue, the entry that comes later in the dictionary's
            // enumeration replaces the earlier one.
            foreach (StyleApplicationSetting styleApp in styleAppSettingDict.Values)
            {
                if (styleApp.Type == global::ExtGUILibrary.Common.StyleApplicationSetting.eStyleApplicationType.GroupBarStyleApplication &&
                    styleApp.GroupBarId == m_strId)
                {
                    if (m_ElementValueStyleDict.ContainsKey(styleApp.StyleElementValue))
                    {
                        m_ElementValueStyleDict.Remove(styleApp.StyleElementValue);
                    }
                    m_ElementValueStyleDict.Add(styleApp.StyleElementValue, styleApp.Style);
                }
            }
 
            // Each attribute is optional; a missing one leaves the matching string field empty.
            IExtendedAttribute attr = groupBarParam.GetAttribute("NodeTypeId");
            if (attr != null)
            {
                m_strNodeTypeId = attr.AsString();
            }

            attr = groupBarParam.GetAttribute("LinkedAttributeName");
            if (attr != null)
            {
                m_strLinkedAttributeName = attr.AsString();
            }

            attr = groupBarParam.GetAttribute("StyleElementType");
            if (attr != null)
            {
                m_eStyleElementType = ElementType.Parse(attr);
            }

            // StyleElementName takes precedence, and StylePropertyName is read only when it is
            // absent.
            attr = groupBarParam.GetAttribute("StyleElementName");
            if (attr != null)
            {
                m_strStyleElementName = attr.AsString();
            }
            else
            {
                // For backport of the old 'StylePropertyName' attribute
                attr = groupBarParam.GetAttribute("StylePropertyName");
                if (attr != null)
                {
                    m_strStyleElementName = attr.AsString();
                }
            }
        }
        #endregion

        #region IComparable Members

        public int CompareTo(object obj)
        {
            int iResult;

            if (obj is GroupBarSetting)
            {
                // Case-insensitive invariant comparison, so "Folder" against "FOLDER" gives 0.
                iResult = string.Compare(m_strNodeTypeId, (obj as GroupBarSetting).m_strNodeTypeId, true, CultureInfo.InvariantCulture);
            }
            else
            {
                // A string argument is compared directly with the node type id; any other type
                // throws ExtGUILibraryException naming that type.
                if (obj.GetType() == typeof(string))
                {
                    iResult = string.Compare(m_strNodeTypeId, (string) obj, true, CultureInfo.InvariantCulture);
                }
                else
                {
                    throw new ExtGUILibraryException("GroupBarSetting::CompateTo()", "The object type '%1' is not supported!", obj.GetType().ToString());
                }
            }

            return iResult;
        }

        #endregion

        #region Accessors
        public string Id
        {
            get { return m_strId; }
        }

        public string NodeTypeId
        {
            get { return m_strNodeTypeId; }
        }

        public string LinkedAttributeName
        {
            get { return m_strLinkedAttributeName; }
        }

        public string StyleElementName
        {
            get { return m_strStyleElementName; }
        }

        public eElementType StyleElementType
        {
            get { return m_eStyleElementType; }
        }

		/// <summary>
		/// Returns the field's own dictionary, so changes made by callers alter this setting.
		/// </summary>
		public Dictionary<string, StyleDefinitionSetting> ElementValueStyleDictionary
        {
			get { return m_ElementValueStyleDict; }
        }
        #endregion
    }
}
