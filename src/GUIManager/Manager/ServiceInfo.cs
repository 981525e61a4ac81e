namespace GUIManager.Manager
{
    /// <summary>
    /// A service id and its arguments, parsed from "service#arg1#arg2".
    /// </summary>
    public struct ServiceInfo
    {
        public string serviceId;
        public object[] arguments;
    }
}
