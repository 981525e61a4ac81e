/*
 * Builds lookup tables of safety message data from a device parameter model. Four named groups
 * each give one severity category, with a popup title and a consequence statement. Every parameter
 * that a category group lists is mapped to that category. Subgroups of the parameter-message group
 * then add hazard and avoidance texts to parameters that are already registered. The properties
 * return the internal dictionaries themselves, so callers see each refill.
 */
using System;
using System.Collections.Generic;
using GUILibraryInterfaces;
using ParametersManager.Valorizations.Model;
using GUIDeviceLibrary;
using RENLAVO.FM.Architecture;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace GUIDeviceLibrary.SafetyPopup
{
    /// <summary>
    /// Helper class used to store all infomration relating to safety mesages inside a dictionary to be recalled
    /// when a popup needs to be constructed
    /// </summary>
    public class SafetyMessages
    {
        #region Constants
        /// <summary>
        /// Model group names; the first four map to severity types, and the last holds
        /// per-parameter message subgroups.
        /// </summary>
        private const string _SAFETY_DANGER_GROUP = "Safety.Danger";
        private const string _SAFETY_WARNING_GROUP = "Safety.Warning";
        private const string _SAFETY_CAUTION_GROUP = "Safety.Caution";
        private const string _SAFETY_CAUTIONEXCLAM_GROUP = "Safety.CautionWithoutExclamationMark";
        private const string _SAFETY_PARAM_MSG_GROUP = "Safety.ParameterMessage";

        /// <summary>
        /// Attributes read from each category group.
        /// </summary>
        private const string _SAFETY_POPUPTITLE_ATTRIB = "PopupTitle";
        private const string _SAFETY_CONSEQUENCE_ATTRIB = "StatementOfConsequence";

        /// <summary>
        /// Attributes read from each per-parameter message subgroup.
        /// </summary>
        private const string _SAFETY_PARAMETERID_ATTRIB = "ParameterId";
        private const string _SAFETY_HAZARD_ATTRIB = "StatementOfHazard";
        private const string _SAFETY_AVOIDANCE_ATTRIB = "StatementOfAvoidance";
        #endregion

        #region Private Members

        /// <summary>
        /// At most one category per severity type, present only if its group exists in the model.
        /// </summary>
        private Dictionary<SafetyParams.eSafetyType, SafetyCategory> m_safetyGroups = new Dictionary<SafetyParams.eSafetyType,SafetyCategory>();

        /// <summary>
        /// Keyed by parameter Id; every entry points at the category of the first group that listed
        /// it.
        /// </summary>
        private Dictionary<string, SafetyParameter> m_safetyParams = new Dictionary<string, SafetyParameter>();
        #endregion

        #region Public Methods
        /// <summary>
        /// Constructor
        /// </summary>
        public SafetyMessages()
        {

        }
        #endregion

        #region Rpoperties
        /// <summary>
        /// Getter for the dictionary of Safety Category information
        /// </summary>
        public IDictionary<SafetyParams.eSafetyType, SafetyCategory> SafetyCategories
        {
            get
            {
                return m_safetyGroups;
            }
        }

        /// <summary>
        /// Getter for the dicitonary holding parameter information
        /// </summary>
        public IDictionary<string, SafetyParameter> SafetyParameters
        {
            get
            {
                return m_safetyParams;
            }
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Fills the internal dictionaries with the information conatained in the PM
        /// </summary>
        /// <param name="devicePM"></param>
        public void FillSafetyDictionaries(IModel devicePM)
        {
            // Clear existing data
            m_safetyGroups.Clear();
            // Both tables are emptied first, so a null model or missing groups leave no entries
            // from an earlier fill.
            m_safetyParams.Clear();

            if (devicePM != null)
            {
                // The groups are visited from DANGER to CAUTION_WITHOUT_EXCLAMATION_MARK. Because
                // the first registration of a parameter wins, one listed under both Safety.Danger
                // and Safety.Caution is tied to DANGER.
                IGroup safetyDangerGroup = devicePM.GetGroup(_SAFETY_DANGER_GROUP);
                if (safetyDangerGroup != null)
                {
                    AddSafetyCategory(SafetyParams.eSafetyType.DANGER, safetyDangerGroup);
                }

                IGroup safetyWarningGroup = devicePM.GetGroup(_SAFETY_WARNING_GROUP);
                if (safetyWarningGroup != null)
                {
                    AddSafetyCategory(SafetyParams.eSafetyType.WARNING, safetyWarningGroup);
                }

                IGroup safetyCautionGroup = devicePM.GetGroup(_SAFETY_CAUTION_GROUP);
                if (safetyCautionGroup != null)
                {
                   AddSafetyCategory(SafetyParams.eSafetyType.CAUTION, safetyCautionGroup);
                }

                IGroup safetyCautionExclamGroup = devicePM.GetGroup(_SAFETY_CAUTIONEXCLAM_GROUP);
                if (safetyCautionExclamGroup != null)
                {
                    AddSafetyCategory(SafetyParams.eSafetyType.CAUTION_WITHOUT_EXCLAMATION_MARK, safetyCautionExclamGroup);
                }

                // Processed last, because UpdateSafetyParameters can only annotate parameters that
                // the category groups have already registered.
                IGroup safetyParamGroup = devicePM.GetGroup(_SAFETY_PARAM_MSG_GROUP);
                if (safetyParamGroup != null)
                {
                    IList<IGroup> safetyParamsGroups = safetyParamGroup.GetSubgroups();
                    if (safetyParamsGroups != null)
                    {
                        UpdateSafetyParameters(safetyParamsGroups);
                    }
                }

            }
        }

        /// <summary>
        /// A missing title or consequence attribute becomes an empty string. If the type is already
        /// present, its existing category is reused and the texts just read are ignored.
        /// </summary>
        private void AddSafetyCategory(SafetyParams.eSafetyType type, IGroup safetyGroup)
        {
            string title = string.Empty;
            string statementOfConsequence = string.Empty;

            IExtendedAttribute titleAtt = safetyGroup.GetAttribute(_SAFETY_POPUPTITLE_ATTRIB);
            if (titleAtt != null)
            {
                title = titleAtt.AsString();
            }

            IExtendedAttribute consequenceAtt = safetyGroup.GetAttribute(_SAFETY_CONSEQUENCE_ATTRIB);
            if (consequenceAtt != null)
            {
                statementOfConsequence = consequenceAtt.AsString();
            }
            SafetyCategory safety;
            if (!m_safetyGroups.ContainsKey(type))
            {
                safety = new SafetyCategory(type, title, statementOfConsequence);
                m_safetyGroups.Add(type, safety);
            }
            else
            {
                safety = m_safetyGroups[type];
            }

            IList<IParameter> parameters = safetyGroup.GetParameters();
            if (parameters != null)
            {
                foreach (IParameter safetyParameter in parameters)
                {
                    // Parameters already tied to an earlier, more severe category keep that
                    // category.
                    if (!m_safetyParams.ContainsKey(safetyParameter.Id))
                    {
                        m_safetyParams.Add(safetyParameter.Id, new SafetyParameter(safetyParameter.Id, safety));
                    }
                }
            }

        }

        /// <summary>
        /// A subgroup whose ParameterId matches no registered parameter is skipped. When several
        /// subgroups name the same parameter, the last one wins. A missing hazard or avoidance
        /// attribute overwrites the text with an empty string.
        /// </summary>
        private void UpdateSafetyParameters(IList<IGroup> safetyParams)
        {
            foreach (IGroup safetyParamMsg in safetyParams)
            {
                string parameterId = string.Empty;
                string hazardStatement = string.Empty;
                string avoidanceStatement = string.Empty;

                IExtendedAttribute paramIdAtt = safetyParamMsg.GetAttribute(_SAFETY_PARAMETERID_ATTRIB);
                if (paramIdAtt != null)
                {
                    parameterId = paramIdAtt.AsString();
                }
                IExtendedAttribute hazardAtt = safetyParamMsg.GetAttribute(_SAFETY_HAZARD_ATTRIB);
                if (hazardAtt != null)
                {
                    hazardStatement = hazardAtt.AsString();
                }
                IExtendedAttribute avoidanceAtt = safetyParamMsg.GetAttribute(_SAFETY_AVOIDANCE_ATTRIB);
                if (avoidanceAtt != null)
                {
                    avoidanceStatement = avoidanceAtt.AsString();
                }

                if (m_safetyParams.ContainsKey(parameterId))
                {
                    m_safetyParams[parameterId].StatementOfHazard = hazardStatement;
                    m_safetyParams[parameterId].StatementOfAvoidance = avoidanceStatement;
                }
            }
        }
        #endregion
        #region Private Types
        /// <summary>
        /// Immutable after construction; one instance is shared by every parameter its group lists.
        /// </summary>
        public class SafetyCategory
        {
            public SafetyCategory(SafetyParams.eSafetyType type,
                                    string title,
                                    string statementOfConsequence)
            {
                Type = type;
                Title = title;
                StatementOfConsequence = statementOfConsequence;
            }

            #region Properties
            public SafetyParams.eSafetyType Type
            {
                get;
                private set;
            }

            public string Title
            {
                get;
                private set;
            }

            public string StatementOfConsequence
            {
                get;
                private set;
            }
            #endregion
        }

        /// <summary>
        /// Mnemo holds the parameter Id. The two statements stay null until a matching message
        /// subgroup sets them.
        /// </summary>
        public class SafetyParameter
        {
            public SafetyParameter(string mnemo, SafetyCategory category)
            {
                Mnemo = mnemo;
                Category = category;          
            }

            #region Properties
            public string Mnemo
            {
                get;
                private set;
            }

            public SafetyCategory Category
            {
                get;
                private set;
            }

            public string StatementOfHazard
            {
                get;
                set;
            }

            public string StatementOfAvoidance
            {
                get;
                set;
            }
            #endregion
        }

        #endregion

    }
}
