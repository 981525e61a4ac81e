/*
 * Parameterless delegate returning a ServicesManagerExecuteInternalService delegate instance.
 */
namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    public delegate ServicesManagerExecuteInternalService GetServicesManagerExecuteInternalService();
}
