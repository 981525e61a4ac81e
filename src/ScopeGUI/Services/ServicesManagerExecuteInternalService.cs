namespace ScopeGUI.Services {
    /// <summary>
    /// Runs an internal service of the kernel's services manager by its id.
    /// </summary>
    public delegate object[] ServicesManagerExecuteInternalService(string serviceId, params object[] arguments);
}
