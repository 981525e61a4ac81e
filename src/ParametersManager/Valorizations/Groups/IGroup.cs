using System.Collections.Generic;
using ParametersManager.Descriptors.Groups;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Valorizations.Groups
{
    //Interface of a valorized group: a set of parameters of configurations, with sub groups
    public interface IGroup : IElement
    {
        //Get all the attributes of the group
        Dictionary<string, IExtendedAttribute> GetAttributes();

        //Get an attribute knowing its identifier
        IExtendedAttribute GetAttribute(string attributeId);

        //Get all the parameters of the group
        IList<IParameter> GetParameters();

        //Get the parameters by their local identifiers
        IDictionary<string, IParameter> GetParametersByLocalId();

        //Get a parameter knowing its local identifier
        IParameter GetParameter(string parameterId);

        //Get the sub groups
        IList<IGroup> GetSubgroups();

        //Get a sub group knowing its identifier
        IGroup GetSubgroup(string groupId);

        //Add a parameter under a local identifier
        bool AddParameter(IParameter parameter, string parameterId);

        //Remove a parameter knowing its local identifier
        bool RemoveParameter(string parameterId);

        //Add a sub group
        bool AddSubGroup(IGroup subGroupToAdd);

        //Remove a sub group knowing its identifier
        bool RemoveSubGroup(string subGroupId);

        //Remove all the parameters and sub groups
        void Clear();

        //True if the group is not a sub group
        bool IsRoot { get; }

        //True if the values of the group are saved
        bool IsPersistent { get; }

        //Get or set if the group has been persisted
        bool Persisted { get; set; }

        //Get the descriptor of the group
        IGroupDescriptor GetDescriptor();

        //Raised when a parameter is added
        event ParameterAdded OnParameterAdded;

        //Raised when a parameter is removed
        event ParameterRemoved OnParameterRemoved;

        //Raised when a sub group is added
        event SubGroupAdded OnSubGroupAdded;

        //Raised when a sub group is removed
        event SubGroupRemoved OnSubGroupRemoved;

        //Raised when the group is cleared
        event GroupCleared OnGroupCleared;
    }
}
