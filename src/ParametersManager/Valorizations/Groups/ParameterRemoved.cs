using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Valorizations.Groups
{
    //Handler called when a parameter has been removed from a group
    public delegate void ParameterRemoved(IGroup group, IParameter parameter);
}
