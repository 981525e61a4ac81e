/*
 * Declares the conversions a protocol convertor offers between the internal request and response
 * XML and the FDT XML. It also declares queries for the managed protocol id, the process channels
 * and basic channel parameters.
 */
using System.Collections.Generic;
using System.Xml;

namespace TechnologicalKernel.Communication
{
    /// <summary>
    ///   Converts requests and responses between the internal and the FDT formats of a protocol.
    /// </summary>
    internal interface IProtocolConvertor
    {
        string FromPS3DeviceIdentificationToFdt(string fromPS3DeviceIdentificationToFdt);

        string GetManagedProtocolId();

        string ToFdtConnectionRequest(XmlReader ps3ComRequest);

        string ToPs3ConnectionResponse(XmlReader fdtComResponse);

        string ToFdtDisconnectionRequest(XmlReader ps3ComRequest);

        string ToPs3DisconnectionResponse(XmlReader fdtComResponse);

        string ToAbortRequest(XmlReader ps3Request);

        string ToFdtTransactionRequest(XmlReader ps3ComRequest);

        string ToPs3TransactionResponse(XmlReader fdtComResponse);

        /// <summary>
        /// Writes its result into the caller's writer instead of returning a string, as
        /// AppendChannelReference does too.
        /// </summary>
        void AppendConnectionInfo(XmlWriter writer, XmlReader ps3Information);

        void AppendChannelReference(XmlWriter writer);

        bool SupportsProcessChannel();

        Dictionary<string, string> GetChannels();

        string ToPs3ConnectionInfo(XmlReader fdtConnectionInfo);

        string GetBasicChannelParameter(string channelId);
    }
}
