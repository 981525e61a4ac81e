/*
 * Names the eleven argument and return formats of the function and screen services;
 * FunctionsDataConvertor registers one converter per value, four in its PS3 table and seven in its
 * FDT table.
 */
namespace TechnologicalKernel.Functions
{
    #region Enumerated values references to services
    /// <summary>
    /// Enumeration of the different services
    /// </summary>
    internal enum FunctionsFormatId
    {
        GetFunctionsArgs,
        GetFunctionsRet,
        InvokeFunctionRequestArgs,
        OpenScreenMessageInModalWindowArgs,
        OpenScreenInEmbbeddedWindowArgs,
        OpenScreenInModalWindowArgs,
        OpenScreenMessageInModalWindowRet,
        OpenScreenInEmbbeddedWindowRet,
        OpenScreenInModalWindowRet,
        SetSystemGuiLabelArgs,
        EnablePrivateDialogArgs
    }
    #endregion

}
