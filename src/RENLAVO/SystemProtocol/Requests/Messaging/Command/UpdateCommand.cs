/*
 * Base for messaging commands that open their socket with the true flag. The reply must be exactly
 * 6 bytes, decoded as a 32-bit value and a 16-bit command.
 */
using RENLAVO.ProtMgr.Communication;
using ArchitectureLayer.Architecture;

namespace RENLAVO.SystemProtocol.Requests.Messaging.Command
{
    abstract class UpdateCommand : MessagingRequest
    {
        protected UpdateCommand(IKernel kernel, string requestId, Protocol ownerProtocol, IOCTransactionWrapper messagingWrapper, byte deviceServiceId, byte deviceServiceCode) : 
            base(kernel, requestId, ownerProtocol, messagingWrapper, deviceServiceId, deviceServiceCode)
        {
        }

        protected override byte GetSocketId(string actionId)
        {
            return systemProtocol.socketIdManagement.OpenSocket(actionId, true);
        }

        protected override ApplicationDatas GetApplicationObjects(byte[] messagingBytes)
        {
            ApplicationDatas appData = new ApplicationDatas();
            if (messagingBytes.Length == 6)
            {
                // Big-endian decoding: bytes 00 00 01 02 give 0x00000102, which is 258.
                uint lrc = (uint)messagingBytes[0] << 24 | (uint)messagingBytes[1] << 16 | (uint)messagingBytes[2] << 8 | messagingBytes[3];
                // Bytes 4 and 5, high byte first: 0x12 0x34 gives 0x1234.
                ushort command = (ushort)(messagingBytes[4] << 8 | messagingBytes[5]);
              appData.Objects = new object[] { lrc, command };
                appData.Success = true;
            }
            else
            {
                // Any other length fails and leaves Objects unset.
                appData.Success = false;
            }
            return appData;
        }
    }
}
