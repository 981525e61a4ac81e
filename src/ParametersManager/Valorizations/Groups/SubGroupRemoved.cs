namespace ParametersManager.Valorizations.Groups
{
    //Handler called when a sub group has been removed from a group
    public delegate void SubGroupRemoved(IGroup group, IGroup subGroup);
}
