/*
 * Delegate taking a service id and variable arguments, returning an object array.
 */
namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    public delegate object[] ServicesManagerExecuteInternalService(string serviceId, params object[] arguments);
}
