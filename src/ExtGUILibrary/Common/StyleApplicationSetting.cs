using System;
using System.Collections.Generic;
using System.Globalization;

using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;

namespace ExtGUILibrary.Common
{
    /// <summary>
    /// Class that represents a style application setting
    /// </summary>
    public sealed class StyleApplicationSetting : IComparable
    {
        #region Structures & Enumerations
        /// <summary>
        /// Enumeration of the types of style application
        /// </summary>
        public enum eStyleApplicationType
        {

            CellStyleApplication = 0,
            GroupBarStyleApplication = 1,
            NodeStyleApplication = 2
        }
        #endregion Structures & Enumerations

        #region Private members
        private string m_strId = string.Empty; // Id
        private eStyleApplicationType m_eStyleApplicationType; // Type of style application
        private string m_strStyleElementValue; // Element value of the element
        private StyleDefinitionSetting m_StyleDefinitionSetting; // Style definition

        private string m_strColumnId; // Column Id
        private string m_strGroupBarId; // Group bar Id
        private string m_strNodeId; // Node Id
        private int m_iAreaNumber; // Area number inside the node
        #endregion Private members

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="styleApplicationParam">IParameter containing the style application setting</param>
        /// <param name="styleDefSettingDict">Dictionary of defined styles</param>
        public StyleApplicationSetting(IParameter styleApplicationParam, Dictionary<string, StyleDefinitionSetting> styleDefSettingDict)
        {
            m_strId = styleApplicationParam.Id;

            // Extract the style application type
            try
            {
                // The type comes from the template id, not from an attribute. A template name that
                // is not a known type aborts construction.
                m_eStyleApplicationType = (eStyleApplicationType)Enum.Parse(typeof(eStyleApplicationType), styleApplicationParam.TemplateId);
            }
            catch (Exception ex)
            {
                throw new ExtGUILibraryException("StyleApplicationSetting::StyleApplicationSetting()", "The '%1' template cannot be parsed! (%2)", styleApplicationParam.TemplateId, ex.Message);
            }
            // Extract the element value
            IExtendedAttribute attribStyleElementValue = styleApplicationParam.GetAttribute("StyleElementValue");
            if (attribStyleElementValue != null)
            {
                m_strStyleElementValue = attribStyleElementValue.AsString();
            }
            else
            {
                // StylePropertyValue is a fallback read only when StyleElementValue is absent. If
                // both are missing, the value stays null, and ColumnSetting then fails when it
                // uses that value as a dictionary key.
                attribStyleElementValue = styleApplicationParam.GetAttribute("StylePropertyValue");
                if (attribStyleElementValue != null)
                {
                    m_strStyleElementValue = attribStyleElementValue.AsString();
                }
            }

            // Extract the style definition setting from its style id
            IExtendedAttribute attribStyleId = styleApplicationParam.GetAttribute("StyleId");
            // If the style id is unknown, Style stays null instead of throwing, so callers must
            // handle a null style.
            if ((attribStyleId != null) && (styleDefSettingDict.ContainsKey(attribStyleId.AsString())))
            {
                m_StyleDefinitionSetting = styleDefSettingDict[attribStyleId.AsString()];
            }

            // Only the id field that matches the application type is filled. The others stay null,
            // and AreaNumber stays 0.
            if (m_eStyleApplicationType == eStyleApplicationType.CellStyleApplication)
            {
                // Column Id
                IExtendedAttribute attribColumnId = styleApplicationParam.GetAttribute("ColumnId");
                if (attribColumnId != null)
                {
                    m_strColumnId = attribColumnId.AsString();
                }
            }
            else if (m_eStyleApplicationType == eStyleApplicationType.GroupBarStyleApplication)
            {
                // Configuration Group Bar Id
                IExtendedAttribute attribGroupBarId = styleApplicationParam.GetAttribute("GroupBarId");
                if (attribGroupBarId != null)
                {
                    m_strGroupBarId = attribGroupBarId.AsString();
                }
            }
            else if (m_eStyleApplicationType == eStyleApplicationType.NodeStyleApplication)
            {
                // Node Id
                IExtendedAttribute attribNodeId = styleApplicationParam.GetAttribute("NodeId");
                if (attribNodeId != null)
                {
                    m_strNodeId = attribNodeId.AsString();
                }
                // Area Number
                IExtendedAttribute attribAreaNumber = styleApplicationParam.GetAttribute("AreaNumber");
                if (attribAreaNumber != null)
                {
                    try
                    {
                        // An area number that is not a number or is out of the int range leaves
                        // AreaNumber at 0.
                        m_iAreaNumber = int.Parse(attribAreaNumber.AsString(), CultureInfo.InvariantCulture);
                    }
                    catch (System.FormatException)
                    {
                    }
                    catch (System.OverflowException)
                    {
                    }
                }

            }
        }
        #endregion Constructor

        #region Public accessors
        /// <summary>
        /// Id of the style application
        /// </summary>
        public string Id
        {
            get { return m_strId; }
        }

        /// <summary>
        /// Style application type
        /// </summary>
        public eStyleApplicationType Type
        {
            get { return m_eStyleApplicationType; }
        }

        /// <summary>
        /// Styled element value
        /// </summary>
        public string StyleElementValue
        {
            get { return m_strStyleElementValue; }
        }

        /// <summary>
        /// Style encapsulated
        /// </summary>
        public StyleDefinitionSetting Style
        {
            get { return m_StyleDefinitionSetting; }
        }

        /// <summary>
        /// Column Id -- USAGE: style application col type
        /// </summary>
        public string ColumnId
        {
            get { return m_strColumnId; }
        }

        /// <summary>
        /// Group bar Id -- USAGE: style application group bar type
        /// </summary>
        public string GroupBarId
        {
            get { return m_strGroupBarId; }
        }

        /// <summary>
        /// Node Id -- USAGE: style application node type
        /// </summary>
        public string NodeId
        {
            get { return m_strNodeId; }
        }

        /// <summary>
        /// Area number in the node -- USAGE: style application node type
        /// </summary>
        public int AreaNumber
        {
            get { return m_iAreaNumber; }
        }
        #endregion Public accessors

        #region IComparer Members
        // Compare the style application id
        /// <summary>
        /// Implementation of the ICompare interface
        /// </summary>
        /// <param name="obj">Object to be compared to the StyleApplicationSetting</param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            if (obj is StyleApplicationSetting)
            {
                // The comparison ignores case under the invariant culture, so ids that differ only
                // in case compare as equal.
                return String.Compare(m_strId, (obj as StyleApplicationSetting).m_strId, true, CultureInfo.InvariantCulture);
            }
            // A null obj throws NullReferenceException on GetType.
            if (obj.GetType() == typeof(string))
            {
                return String.Compare(m_strId, (string)obj, true, CultureInfo.InvariantCulture);
            }

            throw new ExtGUILibraryException("StyleApplicationSetting::CompateTo()", "The object type '%1' is not supported!", obj.GetType().ToString());
        }
        #endregion IComparer Members
    }
}
