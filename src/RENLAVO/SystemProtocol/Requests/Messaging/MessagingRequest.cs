/*
 * Base for device-level requests carried inside the IOC messaging transaction. Execute reads three
 * common arguments, gets a socket id from the subclass, and asks the subclass to validate the
 * arguments and build the application bytes. It then runs the shared messaging wrapper and hands
 * the returned buffer back to the subclass to decode. Every outcome is a two-item array: { true,
 * objects } on success or { false, reason }, where the reason is an error code, a message or
 * "Messaging failed.". Encoding and decoding native frames are not supported at this level.
 */
using RENLAVO.ProtMgr.Communication;
using System;
using ArchitectureLayer.Architecture;

namespace RENLAVO.SystemProtocol.Requests.Messaging
{
    abstract internal class MessagingRequest : Request
    {
        protected readonly byte deviceServiceCode;
        protected readonly byte deviceServiceId;
        protected readonly IOCTransactionWrapper messagingWrapper;

        protected readonly SystemProtocol systemProtocol;

        protected MessagingRequest(IKernel kernel, string requestId, Protocol ownerProtocol, IOCTransactionWrapper messagingWrapper, byte deviceServiceId, byte deviceServiceCode)
            : base(requestId, ownerProtocol, kernel)
        {
            this.messagingWrapper = messagingWrapper;
            this.deviceServiceId = deviceServiceId;
            this.deviceServiceCode = deviceServiceCode;

            // The owner must be a SystemProtocol; any other Protocol throws InvalidCastException
            // here.
            systemProtocol = (SystemProtocol)ownerProtocol;
        }

        #region Request implementation

        public override object[] Execute(params object[] arguments)
        {
            object[] result = null;

            //Load arguments for the IOCTransaction
            byte actionTableIndex = (byte)arguments[0];
            byte actionItemIndex = (byte)arguments[1];
            string socketIdAction = (string)arguments[2];
            
            // The wrapper receives the service id, the service code, the two table indexes, the
            // socket id and the application bytes, in that order.
            object[] iocParams = new object[6];
            iocParams[0] = deviceServiceId;
            iocParams[1] = deviceServiceCode;
            iocParams[2] = actionTableIndex;
            iocParams[3] = actionItemIndex;
            // The socket id is obtained before the arguments are validated, so its effect on
            // socket slots happens even when the request is then rejected.
            iocParams[4] = GetSocketId(socketIdAction);

            ApplicationDatas refAppDatas = GetApplicationDatas(arguments); 
            if (refAppDatas.Success)
            {
                iocParams[5] = refAppDatas.Datas;
                object[] iocResponse = messagingWrapper.Execute(iocParams);
                // A null reply, a reply with fewer than two items, or a false acknowledgement each
                // gives { false, "Messaging failed." }.
                if (iocResponse != null && iocResponse.Length > 1)
                {
                    bool ack = (bool)iocResponse[0];
                    if (ack)
                    {
                        byte[] buffer = (byte[]) iocResponse[1];

                        ApplicationDatas refAppObjects = GetApplicationObjects(buffer);

                        // A decoding failure reports ErrorCode when it is not -1, and ErrorMessage
                        // otherwise.
                        if (refAppObjects.Success)
                        {
                            result = new object[2];
                            result[0] = true;
                            result[1] = refAppObjects.Objects;
                        }
                        else if (refAppObjects.ErrorCode != -1)
                        {
                            result = new object[2];
                            result[0] = false;
                            result[1] = refAppObjects.ErrorCode;
                        }
                        else
                        {
                            result = new object[2];
                            result[0] = false;
                            result[1] = refAppObjects.ErrorMessage;
                        }
                    }
                    else
                    {
                        result = new object[2];
                        result[0] = false;
                        result[1] = "Messaging failed.";
                    }
                }
                else
                {
                    result = new object[2];
                    result[0] = false;
                    result[1] = "Messaging failed.";
                }
            }
            else
            {
                result = new object[2];
                result[0] = false;
                result[1] = refAppDatas.ErrorMessage;
            }

            return result;
        }

        public sealed override byte[] EncodeInNativeFormat(params object[] arguments)
        {
            throw new NotSupportedException();
        }

        public sealed override object[] DecodeFromNativeFormat(byte[] response)
        {
            throw new NotSupportedException();
        }

        #endregion Request implementation

        #region Asbstract functions for parameters

        protected abstract byte GetSocketId(string actionId);

        /// <summary>
        /// Retrieves the application response
        /// </summary>
        /// <param name="messagingBytes">The messaging reponse</param>
        /// <returns></returns>
        protected abstract ApplicationDatas GetApplicationObjects(byte[] messagingBytes);

        /// <summary>
        /// Checks the arguments passed to the request
        /// </summary>
        /// <param name="arguments">The parameter passed to the execute function</param>
        /// <returns></returns>
        protected abstract ApplicationDatas GetApplicationDatas(object[] arguments);

        #endregion Asbstract functions for parameters
    }
}
