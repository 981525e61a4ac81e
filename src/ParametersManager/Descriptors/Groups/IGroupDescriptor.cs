using System.Collections.Generic;
using ParametersManager.Descriptors.Attributes;

namespace ParametersManager.Descriptors.Groups
{
    //Interface of a group descriptor
    public interface IGroupDescriptor : IAttributeSetDescriptor, IPersistent
    {
        //True if the group is not a sub group
        bool IsRoot { get; set; }

        //Template of the group
        IGroupDescriptor GetTemplate();

        //Descriptors of the sub groups
        IList<IGroupDescriptor> GetSubgroupDescriptors();

        //Descriptor of a sub group knowing its identifier
        IGroupDescriptor GetSubgroupDescriptor(string subgroupDescriptorId);

        //Full paths of the parameters (local id, full path)
        IDictionary<string, string> GetParameterFullPaths();

        //Full path of a parameter knowing its local identifier
        string GetParameterFullPath(string parameterId);

        //Links to parameters of other models (local id, path)
        IDictionary<string, string> GetLinksToParameter();
    }
}
