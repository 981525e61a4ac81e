namespace ParametersManager.Valorizations.Groups
{
    //Handler called when a sub group has been added to a group
    public delegate void SubGroupAdded(IGroup group, IGroup subGroup);
}
