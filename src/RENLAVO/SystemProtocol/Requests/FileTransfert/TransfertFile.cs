/*
 * Base for requests that move a file as a begin, packet and end sequence of transactions.
 * Subclasses name the three transactions through the factory methods. The Get...IOCWrapper
 * accessors wrap each one with the shared polling loop, protocol and kernel the first time it is
 * asked for, and return the same wrapper afterwards. Such a request is driven only through
 * Execute: encoding and decoding belong to the wrapped transactions, so both native-format methods
 * throw NotSupportedException.
 */
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;
using System;

namespace RENLAVO.SystemProtocol.Requests.FileTransfert
{
    abstract internal class TransfertFile : Request
    {
        public const string UNKNOWN_ERROR = "Unknwon error";

        /// <summary>
        /// Polling loop handed to every wrapper this request creates.
        /// </summary>
        protected readonly SendPolling pollingLoop;
        protected readonly SystemProtocol systemProtocol;

        IOCTransactionWrapper beginTranfertWrapper;
        IOCTransactionWrapper endTranfertWrapper;
        IOCTransactionWrapper transfertPacketWrapper;

        protected TransfertFile(string requestId, SystemProtocol ownerProtocol, IKernel kernel, SendPolling pollingLoop)
            : base(requestId, ownerProtocol, kernel)
        {
            systemProtocol = ownerProtocol;
            this.pollingLoop = pollingLoop;
        }

        public override byte[] EncodeInNativeFormat(params object[] arguments)
        {
            throw new NotSupportedException();
        }

        public override object[] DecodeFromNativeFormat(byte[] response)
        {
            throw new NotSupportedException();
        }

        #region Class methods
        /// <summary>
        /// Each wrapper is labelled with the wrapped transaction's Id.
        /// </summary>
        protected IOCTransactionWrapper GetIOCWrapper(IOCTransaction transaction)
        {
            return new IOCTransactionWrapper(transaction, pollingLoop, transaction.Id, systemProtocol, kernel);
        }

        protected IOCTransactionWrapper GetBeginTransfertIOCWrapper()
        {
            // Created on first use and kept for the life of this request, so each factory runs at
            // most once per request instance.
            if (beginTranfertWrapper == null)
            {
                IOCTransaction transaction = InstantiateBeginTranfertTransaction();
                beginTranfertWrapper = GetIOCWrapper(transaction);
            }

            return beginTranfertWrapper;
        }

        protected IOCTransactionWrapper GetTransfertPacketIOCWrapper()
        {
            if (transfertPacketWrapper == null)
            {
                IOCTransaction transaction = InstantiateTranfertPacketTransaction();
                transfertPacketWrapper = GetIOCWrapper(transaction);
            }

            return transfertPacketWrapper;
        }

        protected IOCTransactionWrapper GetEndTransfertIOCWrapper()
        {
            if (endTranfertWrapper == null)
            {
                IOCTransaction transaction = InstantiateEndTranfertTransaction();
                endTranfertWrapper = GetIOCWrapper(transaction);
            }

            return endTranfertWrapper;
        }
        #endregion

        #region Class abstract methods
        protected abstract IOCTransaction InstantiateBeginTranfertTransaction();
        protected abstract IOCTransaction InstantiateTranfertPacketTransaction();
        protected abstract IOCTransaction InstantiateEndTranfertTransaction();
        #endregion
    }
}
