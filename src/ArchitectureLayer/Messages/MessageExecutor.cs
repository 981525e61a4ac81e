using System;
using System.Collections.Generic;
using System.Threading;
using KernelInterfaces.Architecture;

namespace ArchitectureLayer.Messages
{
    /// <summary>
    /// Executes methods in multithread workspace
    /// </summary>
    public class MessageExecutor : IMessageExecutor
	{
		#region fields

        /// <summary>
        /// Set by Start and cleared by CleanUp. Nothing shown here reads it.
        /// </summary>
        private bool started;
        /// <summary>
        /// Checked by MainLoop right after each wait, so a stop takes priority over any messages
        /// still pending.
        /// </summary>
        private bool stopRequired;

        /// <summary>
        /// The list of messages waiting to be processed. This queue is protected by locking. 
        /// </summary>
        private readonly MessagesQueue pendingMessages;

        /// <summary>
        /// An event that triggers the end of the thread.
        /// </summary>
        private readonly AutoResetEvent stopRequested;

        /// <summary>
        /// Combines the stopping event and the message queueing event for use with the WaitAny method. 
        /// </summary>
        private readonly EventWaitHandle[] events;

        /// <summary>
        /// The message that is executed at a given point in time by the thread.
        /// </summary>
        private Message currentMessage;

        /// <summary>
        /// Messages that are sent with the Execute method and return a result. 
        /// Protected by locking.
        /// </summary>
        private readonly Dictionary<Message, AutoResetEvent> messagesFinished;


        /// <summary>
        /// Key = Id of the async message.
        /// </summary>
        private readonly Dictionary<string, CustomAsyncResult> asyncResults;

        /// <summary>
        /// Reference to am object used to lock the access to the asyncResults dictionary
        /// </summary>
        private object lockerAsyncResults = new object(); 

        #endregion


        public MessageExecutor()
        {
            stopRequested    = new AutoResetEvent(false);
            pendingMessages = new MessagesQueue();
            asyncResults = new Dictionary<string, CustomAsyncResult>();

            // The order is significant. WaitAny returns on whichever handle is signalled, and
            // MainLoop then tests stopRequired before dequeuing anything.
            events          = new EventWaitHandle[2] 
                              { 
                                  pendingMessages.messageToProcess,     
                                  stopRequested 
                              };

            messagesFinished = new Dictionary<Message, AutoResetEvent>();

            started          = false;
            stopRequired     = false;
        }

        #region Functions

        /// <summary>
        /// Executes synchronously the specified method.
        /// </summary>
        /// <param name="del">The delegate to execute</param>
        /// <param name="args">The arguments of the delegate</param>
        /// <returns>Result of the executed method</returns>
        public object Execute(Delegate del, params object[] args)
        {
            // crée un message avec ces arguments
            MessageDel message = new MessageDel(del, args);

            // indique au thread qu'un nouveau message est arrivé
            return Execute(message);
        }

        // ---------------------------------------------------
        /// <summary>
        /// Executes synchronously the specified function.
        /// </summary>
        /// <param name="function">The function to execute</param>
        /// <param name="args">The arguments of the function</param>
        /// <returns>Result of the executed function</returns>
        public object Execute(ExecuteMessage function, params object[] args)
        {
            // crée un message avec ces arguments
            MessageFunction message = new MessageFunction(function, args);

            // indique au thread qu'un nouveau message est arrivé
            return Execute(message);
        }
     
        // ---------------------------------------------------
        /// <summary>
        /// Executes asynchronously the specified method.
        /// </summary>
        /// <param name="del">The delegate to execute</param>
        /// <param name="args">The arguments of the delegate</param>
        public void ExecuteAsync(Delegate del, params object[] args)
        {
            // crée un message avec ces arguments
            MessageDel message = new MessageDel(del, args);

            ExecuteAsync(message);
        }

        // ---------------------------------------------------
        /// <summary>
        /// Executes asynchronously the specified method.
        /// </summary>
        /// <param name="del">The delegate to execute</param>
        /// <param name="callback">Callback</param>
        /// <param name="asyncState">Async State</param>
        /// <param name="args">The arguments of the delegate</param>
        public IAsyncResult ExecuteAsync(Delegate del, AsyncCallback callback, object asyncState, params object[] args)
        {
            // The registered id lets EndExecute find the instance this executor created, even when
            // the caller passes a different object.
            CustomAsyncResult customAsyncResult = GetNewAsyncResult(callback, asyncState);
            
            // crée un message avec ces arguments
            MessageAsyncResult message = new MessageAsyncResult(del, customAsyncResult, args);

            ExecuteAsync(message);

            return customAsyncResult;
        }

        /// <summary>
        /// The id is created and added under the lock, so concurrent callers cannot collide while
        /// the dictionary is being modified.
        /// </summary>
        private CustomAsyncResult GetNewAsyncResult(AsyncCallback callback, object asyncState)
        {
            string id;
            CustomAsyncResult customAsyncResult;

            lock (lockerAsyncResults)
            {
                id = Guid.NewGuid().ToString("D");
                customAsyncResult = new CustomAsyncResult(callback, asyncState, id);
                asyncResults.Add(id, customAsyncResult);
            }
            
            return customAsyncResult;
        }

        private void RemoveAsyncResult(string asyncResultKey)
        {
            lock (lockerAsyncResults)
            {
                asyncResults.Remove(asyncResultKey);
            }
        }

        // ---------------------------------------------------
        /// <summary>
        /// Cancels the asynchronous execution. 
        /// </summary>
        /// <param name="asyncResult">Async result to cancel</param>
        public void CancelExecute(IAsyncResult asyncResult)
        {
            CustomAsyncResult customAsyncResult = (CustomAsyncResult)asyncResult; 
            
            // On positionne le drapeau de la fonction asynchrone pour indiquer que l'utilisateur demande l'avortement de l'opération.
            customAsyncResult.CancelExecution(); 
        }

        // ---------------------------------------------------
        /// <summary>
        /// Ends the asynchronous execution. 
        /// </summary>
        /// <param name="asyncResult">Async result</param>
        /// <returns>Return value of the delegate</returns>
        public object EndExecute(IAsyncResult asyncResult)
        {
            object returnValue = null;

            CustomAsyncResult customAsyncResult = (CustomAsyncResult)asyncResult;
            // L'objet passé peut être un faux. Il faut le retrouver.
            lock (lockerAsyncResults)
            {
                asyncResults.TryGetValue(customAsyncResult.Id, out customAsyncResult);
            }

            if (customAsyncResult != null)
            {
                // On attend que le delegate rendent les valeurs de retours
                asyncResult.AsyncWaitHandle.WaitOne();

                // On recupere le resultat
                returnValue = customAsyncResult.Result;

                // L'asyncResult est détruit
                RemoveAsyncResult(customAsyncResult.Id);
            }

            return returnValue;
        }

        // ---------------------------------------------------
        /// <summary>
        /// Executes asynchronously the specified method.
        /// </summary>
        /// <param name="function">The function to execute</param>
        /// <param name="args">The arguments of the function</param>
        public void ExecuteAsync(ExecuteMessage function, params object[] args)
        {
            // crée un message avec ces arguments
            MessageFunction message = new MessageFunction(function, args);

            ExecuteAsync(message);
        }

        #endregion

        #region Private methods

        // ---------------------------------------------------
        private object Execute(Message message)
        {
            // Declared outside the try block so the abort handler can close it.
            AutoResetEvent messageFinished = null;
            object returnValue = null;

            try
            {
                // Event qui va être déclanché lorsque le message aura été executé :
                messageFinished = new AutoResetEvent(false);

                // on commence par enregistrer le message sans interrompre le thread
                lock (pendingMessages)
                {
                    // on associe au message un evenement qui permettra de bloquer l'appelant
                    // et de le debloquer lorsque le message sera executé
                    messagesFinished.Add(message, messageFinished);

                    // on ajoute le message a la file d'attente
                    // ce qui fera passer le prochain WaitHandle.WaitAny
                    // du MainLoop en mode notification ( si ce n'était pas deja fait )
                    pendingMessages.Enqueue(message);
                }

                // on attend que le message soit executé par le thread
                messageFinished.WaitOne();
                // Closed here once it has been signalled. MainLoop has already dropped its
                // reference to it by this point.
                messageFinished.Close();

                // une fois la reponse du thread obtenue, on la renvoie
                returnValue = message.GetReturnValue();
            }

            catch ( ThreadAbortException exc )
            {
                // If an abort hits while the caller is waiting and the message has not started
                // yet, its wait entry is removed so the loop will never signal a closed event.
                lock (pendingMessages)
                {
                    // Le message n'a pas encore commence son execution
                    if (!pendingMessages.IsInQueue(message) &&  currentMessage != message)
                    {
                        // il doit etre supprime de la table des messages attendus
                        messagesFinished.Remove(message);

                        if (messageFinished != null)
                        {
                            messageFinished.Close();
                        }
                    }
                }
                // The original exception is rethrown, although this resets its stack trace.
                throw exc;
            }

            return returnValue;
        }

        // ---------------------------------------------------
        private void ExecuteAsync(Message message)
        {
            try
            {
                lock (pendingMessages)
                {
                    // on ajoute le message a la file d'attente
                    // ce qui fera passer le prochain WaitHandle.WaitAny
                    // du MainLoop en mode notification ( si ce n'était pas deja fait )
                    pendingMessages.Enqueue(message);
                }
            }

            catch (ThreadAbortException exc)
            {
                lock (pendingMessages)
                {
                    // Le message n'a pas encore commence son execution
                    if (!pendingMessages.IsInQueue(message) && currentMessage != message)
                    {
                        // il doit etre supprime de la table des messages attendus
                        messagesFinished.Remove(message);
                    }
                }
                throw exc;
            }
        }

        // ---------------------------------------------------
        /// Starts a new thread with default name.
        public void Start()
        {
            // The default thread name is "ExecutorThread".
            Start("ExecutorThread");
        }

        // ---------------------------------------------------
        /// Starts a new thread with a specified name.
        public void Start(string threadName )
        {
            // initialise les champs afin que le thread puisse démarrer correctement
            started = true;
            // Start creates a new thread on every call. Calling it twice runs two loops against
            // the same queue.
            stopRequired = false;

            // lance le thread
            Thread myThread = new Thread( new ThreadStart( MainLoop ) );
            myThread.Name = threadName;
            myThread.Start(); 
        }

        // ---------------------------------------------------
        /// Stops the thread in a clean manner.
        public void Stop()
        {
            // pour etre certain qu'aucun autre thread ne soit en train d'acceder a stopRequested
            lock (stopRequested)
			{
				// stopRequired is set before the event is signalled, so the loop sees the flag as
				// soon as WaitAny returns.
				stopRequired = true;
				stopRequested.Set();
			}
        }
        
        
        // ---------------------------------------------------
        private void CleanUp()
        {
            // libere tous les threads bloques par le WaitOne dans Execute
            foreach (KeyValuePair<Message, AutoResetEvent> pair in messagesFinished)
            {
                // Releases every caller still waiting in Execute. Those callers then read the
                // return value of a message that never ran.
                pair.Value.Set();
            }
            messagesFinished.Clear();
            // Completes, with no result, the asynchronous calls whose messages are dropped below,
            // so that EndExecute does not wait for them forever.
            lock (lockerAsyncResults)
            {
                foreach (CustomAsyncResult asyncResult in asyncResults.Values)
                {
                    if (!((IAsyncResult)asyncResult).IsCompleted)
                    {
                        asyncResult.SetCompleted(null);
                    }
                }
            }

            // remet a zero les evenements de communication avec le thread
            pendingMessages.Reset();
            // Clears the signals so that a later Start begins from a clean state.
            stopRequested.Reset();

            // remet a zero ses drapeaux booleens pour qu'il puisse redemarrer
            started = false;
            stopRequired = false;
        }


        // ---------------------------------------------------
        /// <summary>
        /// Main synchronization loop, executed by the thread.
        /// </summary>
        private void MainLoop()
        {			
            // Holds the event for the current message only, and is reset after each message.
            AutoResetEvent actualMessageFinished = null; 
			
			while (true)
            {			
                // Wakes up when the queue is non-empty, because its manual reset event stays set,
                // or when a stop is requested.
                WaitHandle.WaitAny( events );

                // requete de fermeture emise de l'exterieur (thread parent)
                if (stopRequired)
                {
                    // Messages still in the queue are discarded by CleanUp and never executed.
                    break;
                }
                
                // Critical Section Start :
                lock ( pendingMessages )
                {
                    // on enleve le message a la file d'attente
                    // ce qui fera passer le prochain WaitHandle.WaitAny
                    // du MainLoop en mode Wait ( si la file d'attente vient a etre vide )
                    currentMessage = pendingMessages.Dequeue() ;

                    // si le message provient d'un appel de Execute
                    // le thread principal est en attente de sa réponse
                    // on retient l'evenement a declancher par Execute pour débloquer le thread principal
                    if (messagesFinished.ContainsKey(currentMessage))
                    {
                        // The entry is taken out under the lock, so the abort handler in Execute
                        // cannot close this event afterward.
                        actualMessageFinished = messagesFinished[currentMessage];
                        // considere que le message va etre maintenant execute et donc la notification faite.
                        // Il ne faut donc pas la repeter une nouvelle fois à la fin du message.
                        messagesFinished.Remove(currentMessage);
                    }
                }
                // Critical Section End		

                // execute le message regu
                // !!ATTENTION!! le code lance ne doit pas necessiter l'interaction avec le thread principal
                // au risque de provoquer un DEADLOCK
                currentMessage.Execute();

                // si le message provient d'un appel de Execute
                // le thread principal est en attente de sa réponse
                // on lui envoie au travers de l'evenement que l'on a retenu plus haut
                if (actualMessageFinished != null)
                {
                    // Signalled only after Execute has returned, so the caller always reads a
                    // completed return value.
                    actualMessageFinished.Set();
                    actualMessageFinished = null;
                }

                // Cleared so that the abort handlers can tell the message is no longer running.
                currentMessage = null;

				// laisse en general la place aux autres thread de s'executer entre deux messages                
                Thread.Sleep(1);
            }

            // Runs on the executor thread after the loop exits. It is not synchronized with
            // callers that are still enqueuing.
            CleanUp();
        }
		#endregion
	}
}
