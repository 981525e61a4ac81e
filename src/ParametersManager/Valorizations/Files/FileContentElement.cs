/*
 * Immutable record that ties an attribute to the group and the configuration it belongs to in file
 * content. The constructor stores the three references as given, without checking for null, and
 * the getters return them unchanged.
 */
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Descriptors;
using ParametersManager.Valorizations.Configurations;

namespace ParametersManager.Valorizations.Files
{
    public sealed class FileContentElement
    {
        readonly IAttribute attribute;
        readonly IGroup groupReference;
        readonly IConfiguration parent;

        public FileContentElement(IAttribute referencedAtt, IGroup groupReference,IConfiguration parent)
        {
            this.attribute = referencedAtt;
            this.groupReference = groupReference;
            this.parent = parent;
        }

        public IAttribute GetAttribute()
        {
            return attribute;
        }

        public IConfiguration GetParentConfiguration()
        {
            return parent;
        }

        public IGroup GetParentGroup()
        {
            return groupReference;
        }
    }
}
