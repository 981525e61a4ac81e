using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Valorizations.Groups
{
    //Handler called when a parameter has been added to a group
    public delegate void ParameterAdded(IGroup group, IParameter parameter);
}
