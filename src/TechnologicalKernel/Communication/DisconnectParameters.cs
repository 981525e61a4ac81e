using System;
using Jigfdt.Fdt100;

namespace TechnologicalKernel.Communication
{
    /// <summary>
    /// Parametri di disconnessione da periferica
    /// </summary>
    class DisconnectParameters : RequestParameters
    {
        /// <summary>
        /// Devizione pacchetto per la disconnessione dalla periferica
        /// </summary>
        private readonly string disconnectRequest;


        /// <summary>
        /// Invia il pacchetto definito alla periferica
        /// </summary>
        /// <returns>
        /// Esito dell'operazione
        /// True  - Operazione terminata con successo
        /// False - Operazione terminata con errore
        /// </returns>
        protected override bool SendRequest()
        {
            // Returns false when the call fails or throws; the exception is swallowed and does not
            // reach the caller.
            bool result = false;
            try
            {
                // The stored disconnect packet is sent together with the invokeId handed to the
                // constructor.
                result = fdtCommunication.DisconnectRequest(invokeId, disconnectRequest);
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Costruttore completo con parametri
        /// </summary>
        public DisconnectParameters(string disconnectRequest,IFdtCommunication comDtm, string invokeId, IFdtCommunicationEvents launcher, string systemTag) : base(comDtm, invokeId, launcher,systemTag)
        {
            this.disconnectRequest = disconnectRequest;
        }
    }
}
