namespace RENLAVO.SystemProtocol.Requests.Messaging
{
    /// <summary>
    /// Byte positions in a messaging reply (MessagingSocket, MessagingResult, then the data) and
    /// the values of its result byte.
    /// </summary>
    internal enum ResponseDataIndex
    {
        MessagingSocket = 0,
        MessagingResult = 1,
        MessagingSocketListSize = 2,
        NextData = 3,

        LSBDataFileAddressIndex = 2,
        MSBDataFileAddressIndex = 3,
        FileSizeIndex = 4,
        FileChecksumIndex = 5,

        MessagingResult_NumericValue_OK = 0,
        OpenSystemUploadResult_SystemNeedToSetInFactorySetting = 1,
        OpenSystemUploadResult_SystemIsCompatibilityButNeedFormat = 2,
        OpenSystemUploadResult_DeclaredSizeIsWrongDataLost = 3,
        OpenSystemUploadResult_SystemIsNotCompatible = 4,
        OpenSystemUploadResult_SystemAborted = 5
    }
}
