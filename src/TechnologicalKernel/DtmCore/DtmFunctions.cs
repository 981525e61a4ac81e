/*
 * Lists the DTM functions as a public enum. Values are implicit and count from 0, so NoDtmFunction
 * is the default value of an unset field.
 */
namespace TechnologicalKernel.DtmCore
{
    /// <summary>
    ///   Functions of the DTM.
    /// </summary>
    public enum DtmFunctions
    {
        /// <summary>
        /// Inserting or reordering members changes the numeric value of every member after that
        /// point.
        /// </summary>
        NoDtmFunction,
        ComInitNew,
        ComLoad,
        ComSave,
        Environment,
        Environment2,
        InitNew,
        Config,
        PrepareToDelete,
        PrepareToRelease,
        GetActiveXGuid,
        GetActiveXProgId,
        GetFunctions,
        InvokeFunctionRequest,
        PrivateDialogEnabled,
        SetSystemGuiLabel,
        GetInformation,
        GetDeviceIdentificationInformation,
        StartApplication,
        ExitApplication,
        PrepareToReleaseCommunication,
        SetCommunication,
        ReleaseCommunication,
        GetParameters,
        GetDocumentation,
        Connecting,
        ConnectSucceeded,
        ConnectFailed,
        Disconnecting,
        DisconnectSucceeded,
        DisconnectFailed,
        DownloadRequest,
        UploadRequest,
        CancelAction,
        SetParameters,
        SetLanguage,
        OnAbort,
        GetChannels
    }
}
