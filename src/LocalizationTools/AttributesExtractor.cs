/*
 * Walks a model tree and collects the attributes that pass optional filters.
 * extractAttributesFromModel starts with the root groups, then the root configurations. Groups
 * recurse into subgroups and take their own attributes. Configurations recurse into
 * subconfigurations, take their own attributes and then those of each parameter. A group filter
 * can prune a whole group subtree and a parameter filter can skip all of a parameter's attributes,
 * while each attribute must still pass the attribute filter. Accepted attributes are kept both in
 * a list and as StringData keyed by path, and the same customData object goes to every filter
 * call.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Configurations;
using System.Collections.Generic;
using ParametersManager.Valorizations.Parameters;
using Localization.Tools.Filter;


namespace LocalizationTools
{
    class AttributesExtractor
    {
        /// <summary>
        /// Every accepted attribute in visit order, duplicates included.
        /// </summary>
        private IList<IExtendedAttribute> attributes = new List<IExtendedAttribute>();
        /// <summary>
        /// Keyed by attribute path; a later attribute with the same path replaces the earlier
        /// entry.
        /// </summary>
        private Dictionary<string, StringData> attrs = new Dictionary<string, StringData>();
        private ILog logger;
        private IAttributeFilter attributeFilter;
        private IGroupFilter groupFilter;
        private IParameterFilter paramFilter;
        /// <summary>
        /// Passed unchanged to every filter call; PMUpdator's filters read it as a three-string
        /// array.
        /// </summary>
        private object customData;

        public AttributesExtractor(ILog logger_p)
        {
            logger = logger_p;
        }

        public AttributesExtractor(ILog logger_p, object customData_p)
        {
            logger = logger_p;
            customData = customData_p;
        }

        /// <summary>
        /// Values of the path-keyed dictionary, so one entry per distinct path.
        /// </summary>
        public ICollection<StringData> stringDatas
        {
            get
            {
                return attrs.Values;
            }
        }

        public IList<IExtendedAttribute> GetAttributes()
        {
            return attributes;
        }


        public void setParamFilter(IParameterFilter paramFilter_p)
        {
            paramFilter = paramFilter_p;
        }

        public void setAttributeFilter(IAttributeFilter attFilter_p)
        {
            attributeFilter = attFilter_p;
        }

        public void setGroupFilter(IGroupFilter groupFilter_p)
        {
            groupFilter = groupFilter_p;
        }

        /// <summary>
        /// Only groups, configurations and configuration parameters are visited; parameters inside
        /// groups are not.
        /// </summary>
        public void extractAttributesFromModel(IModel model_p)
        {
            List <IGroup> groups = new List<IGroup>(model_p.GetRootGroups());
            groups.ForEach(addLocalizableAttributesFromGroup);

            List<IConfiguration> configs = new List<IConfiguration>(model_p.GetRootConfigurations());
            configs.ForEach(addLocalizableAttributesFromConfig);
        }


        private void addLocalizableAttributesFromConfig(IConfiguration config_p)
        {          
            // Subconfigurations are handled before this configuration's own attributes, and
            // configurations have no filter of their own.
            List<IConfiguration> configs_ = new List<IConfiguration>(config_p.GetSubConfigurations());
            configs_.ForEach(addLocalizableAttributesFromConfig);

            Dictionary<String, IExtendedAttribute> config_attrs = config_p.GetAttributes();
            if (config_attrs != null)
            {
                List<IExtendedAttribute> att_list = new List<IExtendedAttribute>(config_attrs.Values);
                att_list.ForEach(addLocalizableAttribute);
            }
            List<IParameter> paramList = new List<IParameter>(config_p.GetParameters());
            paramList.ForEach(addLocalizableAttributesFromParameter);
        }

        private void addLocalizableAttributesFromGroup(IGroup group_p)
        {
            // A rejected group is skipped together with its whole subtree.
            if (groupFilter == null || groupFilter.accepts(group_p, customData))
            {
                List<IGroup> groups_ = new List<IGroup>(group_p.GetSubgroups());
                groups_.ForEach(addLocalizableAttributesFromGroup);

                Dictionary<string, IExtendedAttribute> group_attrs = group_p.GetAttributes();
                if (group_attrs != null)
                {
                    List<IExtendedAttribute> att_list = new List<IExtendedAttribute>(group_attrs.Values);
                    att_list.ForEach(addLocalizableAttribute);
                }
            }
        }

        private void addLocalizableAttribute(IExtendedAttribute attr_p)
        {
            if (attributeFilter == null || attributeFilter.accepts(attr_p, customData))
            {
                storeAttribute(attr_p);
            }
        }


        private void addLocalizableAttributesFromParameter(IParameter param_p)
        {

            // The parameter filter gates the whole parameter, and each attribute still goes
            // through the attribute filter.
            if (paramFilter == null || paramFilter.accepts(param_p, customData))
            {
                Dictionary<String, IExtendedAttribute> param_attrs = param_p.GetAttributes();
                if (param_attrs != null)
                {
                    List<IExtendedAttribute> att_list = new List<IExtendedAttribute>(param_attrs.Values);
                    att_list.ForEach(addLocalizableAttribute);
                }
            }
        }

        private void storeAttribute(IExtendedAttribute attr_p)
        {
            attributes.Add(attr_p);

            string path = attr_p.Path;
            string value = attr_p.AsString();
           
            IAttribute comment = attr_p.GetProperty("Description");
            
            // Empty values get a placeholder. Drive-category attributes read Drive Parameter. All
            // others get not_Def_ plus the path, so path P gives not_Def_P, and are also recorded
            // in StatTrad.
            if (value == "")
            {
                IAttribute attr_Category = attr_p.GetProperty("Category");

                if (attr_Category == null || "Drive".Equals(attr_Category.AsString()) == false)
                {
                    value = "not_Def_" + path;
                    Localization.Tools.StatTrad.AddLabelSansDefaut(path, "");
                }
                else
                {
                    value = "Drive Parameter";
                }
            }
          
            // The Description property, when present, becomes the comment; otherwise the comment
            // is empty.
            attrs[path] = (new StringData() { Id = path, OrgValue = value, Comment = (comment != null) ? comment.AsString() : "" });
           
        }
    }
}
