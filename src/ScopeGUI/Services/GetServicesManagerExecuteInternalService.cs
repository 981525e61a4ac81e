namespace ScopeGUI.Services {
    /// <summary>
    /// Gets the runner of the kernel's internal services, or null while the kernel has none.
    /// </summary>
    public delegate ServicesManagerExecuteInternalService GetServicesManagerExecuteInternalService();
}
