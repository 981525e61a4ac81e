namespace ParametersManager.Architecture
{
    //Handler called when a parameters manager is being released
    public delegate void ParametersManagerReleasingHandler(IParametersManagerPort sender);
}
