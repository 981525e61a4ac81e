/*
 * Names the XML formats of the function services. Most screen-opening entries come as Args and Ret
 * pairs, and each value is the member's position from 0.
 */
namespace TechnologicalKernel.Functions
{
    /// <summary>
    ///   Identifiers of the functions xml formats.
    /// </summary>
    internal enum FunctionsFormatId
    {
        OpenScreenInModalWindowArgs,
        OpenScreenInModalWindowRet,
        OpenScreenInEmbbeddedWindowArgs,
        OpenScreenInEmbbeddedWindowRet,
        OpenScreenMessageInModalWindowArgs,
        OpenScreenMessageInModalWindowRet,
        SetSystemGuiLabelArgs,
        InvokeFunctionRequestArgs,
        GetFunctionsArgs,
        GetFunctionsRet,
        EnablePrivateDialogArgs
    }
}
