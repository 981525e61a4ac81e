using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using KernelInterfaces.Architecture;
using IDTMUIMessaging;
using KernelInterfaces.Techno;
using UIMessagesLibrary.UISpecificMessages;

namespace TechnologicalKernel.Functions
{
    /// <summary>
    /// Bridges UI-side request and event types to the DTM's serialized messages. It registers
    /// itself as callback on the DTM when built, and Dispose undoes that registration.
    /// </summary>
    class COMConvertor : IAKUIMessaging, IDtmUICallbackMessaging, INoComUIMessaging, INoComUICallBackMessaging, IDisposable
    {
        #region Membres protégés

        private readonly IDtmUiMessaging dtm;
        private readonly INoComUIMessaging noComdtm;
        private readonly Dictionary<string, Delegate> callBackDico;

        /// <summary>
        /// Indique si la couche de l'IHM est distantes du noyau.
        /// </summary>
        public Boolean IsMultiProc { get; set; }

        #endregion
        #region Propriétés publiques

        /// <summary>
        /// Propriété qui identifie l'interface
        /// </summary>
        public string Id { get; private set; }

        #endregion
        #region Constructeurs et init

        /// <summary>
        /// Constructeur de la classe des fonctionnalités
        /// </summary>
        public COMConvertor(IDtmUiMessaging dtm)
        {
            // instanciation de la variable du singleton
            this.dtm = dtm;
            // set du Id
            Id = Guid.NewGuid().ToString("D");
            // Only an in-process DTM implements the no-com interface. When it does, this converter
            // is also its no-com callback and IsMultiProc is false. Otherwise noComdtm stays null
            // and the no-com members cannot be used.
            if (dtm is INoComUIMessaging)
            {
                //test pour savoir si l'ihm est à part et donc si on peut utiliser l'interface nocom pour les envois au noyau
                noComdtm = dtm as INoComUIMessaging;
                noComdtm.RegisterNoComUICallbackMessaging(this);
                IsMultiProc = false;
            }
            else
            {
                IsMultiProc = true;
            }
            
            // Registration happens before callBackDico is created, so a callback arriving in
            // between would find the dictionary still null.
            dtm.RegisterUICallbackMessaging(this);
            callBackDico = new Dictionary<string, Delegate>();
        }
        #endregion

        /// <summary>
        /// The argument is ignored and this converter is always the one registered.
        /// </summary>
        public void RegisterNoComUICallbackMessaging(INoComUICallBackMessaging noComUICallBackMessaging)
        {
            noComdtm.RegisterNoComUICallbackMessaging(this);
        }

        public void UnregisterNoComUICallbackMessaging(INoComUICallBackMessaging noComUICallBackMessaging)
        {
            noComdtm.UnregisterNoComUICallbackMessaging(this);
        }

        #region IAKUIMessaging Members


        /// <summary>
        /// Reception des messages provenant du serveur de communication.
        /// </summary>
        /// <param name="requests">tableaux des reqquetes envoyées au noyau</param>
        /// <param name="callbackSendComplete">fonction callBack appelée en fin d'exécution (ne retourne rien)</param>
        /// <param name="asyncState">objet utilisateur passé lors de l'appel</param>
        /// <returns>IAsyncResult représente l'état de l'exécution</returns>
        public IAsyncResult BeginSendMessages(UiRequestMessage[] requests, Delegate callbackSendComplete, object asyncState)
        {
            bool fromMultiClient = false;

            // transformation des messages depuis le type générique du noyau vers le type paramétré.
            UiComRequestMessage[] messages = new UiComRequestMessage[requests.Length];

            // A callback switches the DTM call to multi-client mode. Its completion then arrives
            // through DtmAsynchronousResponseOccured, keyed by asyncState.
            if (callbackSendComplete != null)
            {
                fromMultiClient = true;
                if (asyncState == null)
                {
                    // Without a caller key, a fresh GUID string serves as the correlation id. Any
                    // non-null asyncState must be a string, or the cast below throws.
                    asyncState = Guid.NewGuid().ToString();
                }

                // When the key is already present, the earlier callback is kept and the new one is
                // silently dropped.
                lock (callBackDico)
                {
                    if (!callBackDico.ContainsKey((string)asyncState))
                    {
                        callBackDico.Add((string)asyncState, callbackSendComplete);
                    }
                }
            }


            // The counter is a ushort, so an array longer than 65535 entries would wrap the
            // counter and never end the loop.
            for (ushort i = 0; i < requests.Length; i++)
            {
                messages[i] = new UiComRequestMessage(requests[i]);
            }

            // Appel de l'api DTM
            return dtm.BeginSendMessages(messages, null, fromMultiClient, asyncState);
        }


        /// <summary>
        /// annulation de niveau fonctionnel - non supportée.
        /// </summary>
        /// <param name="asyncResult"></param>
        public void CancelSendMessages(IAsyncResult asyncResult)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// retour synchrone d'une réponse cFunctionnel au noyau
        /// </summary>
        /// <param name="asyncResult">valeur indiquant l'état de l'exécution</param>
        /// <returns> tableau de réponses du noyau</returns>
        public UiResponseMessage[] EndSendMessages(IAsyncResult asyncResult)
        {
            IUIComMessage[] comResp = null;
            // The DTM fills comResp. Each entry must carry a serialized byte array that
            // deserializes to a UiResponseMessage.
            this.dtm.EndSendMessages(asyncResult, out comResp);

            UiResponseMessage[] resp = new UiResponseMessage[comResp.Length];

            for (ushort i = 0; i < resp.Length; i++)
            {
                if (comResp[i] == null)
                {
                    continue;
                }
                object serialMessage = comResp[i].GetSerialisedData();
                UiComResponseMessage response = new UiComResponseMessage((byte[])serialMessage);
                resp[i] = (UiResponseMessage)response.Deserialize();
            }

            return resp;
        }

        public IAsyncResult BeginSendNoComMessages(UiRequestMessage[] requests)
        {
            return noComdtm.BeginSendNoComMessages(requests);
        }

        public UiResponseMessage[] EndSendNoComMessages(IAsyncResult asyncResult)
        {
            return noComdtm.EndSendNoComMessages(asyncResult);
        }

        #endregion

        #region IDTMUICallbackMessaging Members

        /// <summary>
        /// Guarded by the synchronized add and remove accessors. Raising the event reads the field
        /// without that lock.
        /// </summary>
        private DtmEventOccuredEventHandler specificEventHandler;

        /// <summary>
        /// Evenement déclenché par le DTM en tant que
        /// réponses spécifiques à l'IHM
        /// </summary>
        public event DtmEventOccuredEventHandler DtmSpecificEventOccured
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                specificEventHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                specificEventHandler -= value;
            }
        }

        /// <summary>
        /// méthode d'appel callback du dtm
        /// </summary>
        /// <param name="eventComMessages">tableau de messages de réponse reçus du noyau suitent à une ecoute specifique du dtm</param>
        public void DtmEventOccured(IUIComMessage[] eventComMessages)
        {
            // Every incoming message must deserialize to a UiEventMessage, or the cast throws
            // before any handler runs.
            UiEventMessage[] eventsMessages = new UiEventMessage[eventComMessages.Length];

            // Désérialisation des messages avant l'envoi vers l'IHM
            for (ushort i = 0; i < eventsMessages.Length; i++)
            {
                object serialMessage = eventComMessages[i].GetSerialisedData();
                UiComResponseMessage message = new UiComResponseMessage((byte[])serialMessage);
                eventsMessages[i] = (UiEventMessage)message.Deserialize();
            }

            // Execution de l'evenement
            if (specificEventHandler != null)
            {
                specificEventHandler(eventsMessages);
            }
        }

        /// <summary>
        /// Méthode d'appel callback du dtm
        /// </summary>
        /// <param name="eventComMessage">message de réponse reçu du noyau suitent à une ecoute specifique du dtm</param>
        public void DtmAsynchronousResponseOccured(IUIComMessage eventComMessage)
        {
            // Désérialisation des messages avant l'envoi vers l'IHM
            object serialMessage = eventComMessage.GetSerialisedData();
            UiComResponseMessage message = new UiComResponseMessage((byte[])serialMessage);
            var eventMess = (UiEventMessage)message.Deserialize();

            // The type check is exact, so a subclass of UIDtmAsyncResponseEvent is ignored.
            if (eventMess.GetType() == typeof(UIDtmAsyncResponseEvent))
            {
                var eventMessage = (UIDtmAsyncResponseEvent)eventMess;

                // Responses is wrapped as the single argument, so the stored delegate must take
                // exactly one parameter of that type.
                object[] args = { eventMessage.Responses };
                try
                {
                    // Execution de l'evenement
                    Delegate callback = null;
                    lock (callBackDico)
                    {
                        callBackDico.TryGetValue(eventMessage.AsyncResponseId, out callback);
                    }
                    if (callback != null)
                    {
                        // The entry is removed only after a successful invoke. If the callback
                        // throws, it stays registered and the exception is rethrown wrapped.
                        callback.DynamicInvoke(args);
                        lock (callBackDico)
                        {
                            this.callBackDico.Remove(eventMessage.AsyncResponseId);
                        }
                    }
                }
                catch (System.Exception e)
                {

                    throw new System.Exception("DtmAsynchronousResponseOccured.Execute failed", e);
                }
            }
        }

        #endregion


        #region IDisposable Members

        public void Dispose()
        {
            if (this.dtm != null)
            {
                this.dtm.UnRegisterUICallbackMessaging(this);
            }

            if (this.noComdtm != null)
            {
                this.noComdtm.UnregisterNoComUICallbackMessaging(this);
            }
        }

        #endregion

        /// <summary>
        /// In-process event path: the messages arrive already typed, so no deserialization is
        /// needed. A null array is ignored.
        /// </summary>
        public void DtmNoComEventOccured(UiEventMessage[] eventMessages)
        {
            if (eventMessages != null)
            {
                if (specificEventHandler != null)
                {
                    // Execution de l'evenement
                    specificEventHandler(eventMessages);
                }
            }
        }
    }
}
