namespace ParametersManager.Valorizations.Groups
{
    //Handler called when a group has been cleared
    public delegate void GroupCleared(IGroup group);
}
