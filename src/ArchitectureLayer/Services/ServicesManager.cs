/*
 * Keeps registries of synchronous, asynchronous and graphical services and routes calls to them.
 * Synchronous and asynchronous services are keyed by id and owner; graphical services are keyed by
 * id alone. An internal service call passes three checks before Execute runs: the kernel's states
 * manager, the tkExchangesAllowed flag, and an optional CheckIsServiceAuthorized service. A
 * refused call is answered with a small XML error string. Each asynchronous service runs in an
 * AsynchronousServiceThread tracked in runningAsynchronousServices, and that table also serves as
 * the lock for start, stop, pause and continue. Errors and events are forwarded to the techno
 * layer, and open domain actions are counted to drive a states-manager condition.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Xml;
using ArchitectureLayer.Architecture;
using KernelInterfaces.Architecture;
using States = ArchitectureLayer.Architecture.States;

#region

#endregion

#endregion

namespace ArchitectureLayer.Services
{
    /// <summary>
    /// The same instance is passed as the manager argument to every AsynchronousServiceThread it
    /// creates, so threads can report back through NotifyAsynchronousServiceExecutionFinished.
    /// </summary>
    internal class ServicesManager : IServicesManager, IThreadListener, IInternalServicesProvider, Architecture.ElementsProvider.IAccessible
    {
        /// <summary>
        /// These names build two XML shapes: an Error element with a type attribute for refused
        /// calls, and an ErrorOccuredArgs root with level and message attributes for NotifyError.
        /// </summary>
        private const string _ERROR_ELEMENT_NAME = "Error";
        private const string _ERROR_ROOT_ELEMENT_LEVEL_ATTRIBUTE_NAME = "level";
        private const string _ERROR_ROOT_ELEMENT_MESSAGE_ATTRIBUTE_NAME = "message";
        private const string _ERROR_ROOT_ELEMENT_NAME = "ErrorOccuredArgs";
        private const string _ERROR_TYPE_ATTRIBUTE_NAME = "type";
        private const string _ERROR_TYPE_NOTSUPPORTED_ATTRIBUTE_VALUE = "notSupported";
        private const string _ERROR_TYPE_CANCELLED_ATTRIBUTE_VALUE = "cancelled";

        /// <summary>
        /// In these message templates, %1 is replaced with the text from GetExceptionMessage or
        /// with the not-allowed text below.
        /// </summary>
        private const string _EXCEPTION_EXECUTEINTERNALSERVICE_FAILED = "ExecuteInternalService failed : %1";
        private const string _EXCEPTION_FUNCTIONCALLNOTALLOWED_FAILED = "not allowed";
        private const int CHECK_IS_SERVICE_AUTHORIZED_RESULT_REJECTED = 0;
        private const int CHECK_IS_SERVICE_AUTHORIZED_RESULT_CANCELLED = 1;
        private const int CHECK_IS_SERVICE_AUTHORIZED_RESULT_ACCECTPED = 2;
        private const string _EXCEPTION_GETGRAPHICALSERVICE_FAILED = "GetGraphicalServiceScreen failed : %1";
        private const string _EXCEPTION_STARTDOMAINACTION_FAILED = "StartDomainAction failed : %1";
        private const string _EXCEPTION_STOPDOMAINACTION_FAILED = "StopDomainAction failed : %1";
        private const string ERROR_SERVICE_REGISTERED_BEGIN = "The service '";
        private const string ERROR_SERVICE_REGISTERED = "' is allready registered with this id and owner.";
        private const string ERROR_MORE_THAN_ONE = "' is not registered only one time : ";


        /// <summary>
        /// Two-key registry with the service id first and the owner second, so one id can be
        /// registered by several owners; the Count call in SynchronousServiceRegistered relies on
        /// this.
        /// </summary>
        private readonly Tools.Collection.DoubleDictionnary<String, IServiceOwner, AsynchronousService>
            registeredAsynchronousServices;

        /// <summary>
        /// Keyed by id only, so a second graphical service with the same id replaces the first
        /// whatever its owner.
        /// </summary>
        private readonly Dictionary<String, GraphicalService> registeredGraphicalServices;

        private readonly Tools.Collection.DoubleDictionnary<String, IServiceOwner, SynchronousService>
            registeredSynchronousServices;

        /// <summary>
        /// Holds threads of started asynchronous services, keyed like the registry; an entry here
        /// is what makes Start refuse a second launch of the same id or pair. Start, Stop, Pause,
        /// Continue and the finish notification lock on this collection itself.
        /// </summary>
        private readonly Tools.Collection.DoubleDictionnary<String, IServiceOwner, AsynchronousServiceThread>
            runningAsynchronousServices;

        /// <summary>
        /// Holds ids handed out by StartDomainAction and not yet stopped; while the list is
        /// non-empty the DOMAIN_ACTIONS_STILL_RUNNING condition stays set. The list is also the
        /// lock object for both domain action methods.
        /// </summary>
        private readonly List<Guid> runningActions = new List<Guid>();
        /// <summary>
        /// Handed to every registered service and thread; its StatesManager gates internal service
        /// calls, screen requests and domain actions. Release sets it to null, after which those
        /// gated calls land in their catch blocks.
        /// </summary>
        private Architecture.IKernel kernel;
        /// <summary>
        /// Receives events and errors through OnEvent and serves external service calls; while it
        /// is null those calls go nowhere or answer as not supported.
        /// </summary>
        private KernelInterfaces.Techno.ITechnoLayer remoteServicesProvider;
        /// <summary>
        /// Starts false, so internal service calls and screen requests are refused until
        /// AllowTKExchanges(true) is called.
        /// </summary>
        private bool tkExchangesAllowed;
        /// <summary>
        /// This culture is passed to each asynchronous thread when it starts, and ChangeUICulture
        /// replaces it.
        /// </summary>
        private CultureInfo currentUICulture;


        /// <summary>
        /// Caches the synchronous service registered under the id CheckIsServiceAuthorized;
        /// CheckServiceIsAuthorized fills it on first need.
        /// </summary>
        private SynchronousService checkIsServiceAuthorized;

        /// <summary>
        /// The constructor only stores its arguments and creates empty registries; nothing is
        /// registered, and exchanges stay disallowed.
        /// </summary>
        public ServicesManager(Architecture.IKernel kernelInstance, KernelInterfaces.Techno.ITechnoLayer externalServicesProvider)
        {
            //Initialize dictionaries
            registeredSynchronousServices = new Tools.Collection.DoubleDictionnary<String, IServiceOwner, SynchronousService>();
            registeredAsynchronousServices = new Tools.Collection.DoubleDictionnary<String, IServiceOwner, AsynchronousService>();
            registeredGraphicalServices = new Dictionary<String, GraphicalService>();
            runningAsynchronousServices = new Tools.Collection.DoubleDictionnary<String, IServiceOwner, AsynchronousServiceThread>();


            kernel = kernelInstance;
            remoteServicesProvider = externalServicesProvider;
            // The UI culture is taken from whichever thread builds the manager, not from the
            // threads that later start services.
            currentUICulture = Thread.CurrentThread.CurrentUICulture;
        }

        #region IDefine_ServicesProvider Members

        /// <summary>
        /// Wraps the level and the message into a one-element XML document and raises it as the
        /// KI_ErrorOccured event on the techno layer.
        /// </summary>
        public void NotifyError(ErrorLevel errorLevel, String errorMessage)
        {
            // Errors are dropped silently when no remote layer is present, including after
            // Release.
            if (remoteServicesProvider != null)
            {
                var errorDocument = new XmlDocument();
                XmlElement root = errorDocument.CreateElement(_ERROR_ROOT_ELEMENT_NAME);
                errorDocument.AppendChild(root);

                // The level is written as the enum's integer value, not its name.
                root.SetAttribute(_ERROR_ROOT_ELEMENT_LEVEL_ATTRIBUTE_NAME, ((int) errorLevel).ToString());
                // SetAttribute escapes the value when the document is serialized, so quotes or
                // angle brackets in the message do not break the XML.
                root.SetAttribute(_ERROR_ROOT_ELEMENT_MESSAGE_ATTRIBUTE_NAME, errorMessage);
                // InnerXml serializes only the root element with no XML declaration, because none
                // was added to the document.
                remoteServicesProvider.OnEvent("KI_ErrorOccured", errorDocument.InnerXml);
            }
        }

        #endregion

        #region IServicesManager Members

        public void Initialize()
        {
        }

        /// <summary>
        /// Stops every running thread before clearing the table, then drops the kernel and remote
        /// layer references so later gated calls cannot reach them.
        /// </summary>
        public void Release()
        {
            lock (this)
            {
                foreach (var serv in runningAsynchronousServices.Values)
                {
                    // Each thread is stopped while the lock is still held, so Release waits for
                    // every Stop call to return before it clears the table.
                    serv.Stop();
                }
                runningAsynchronousServices.Clear();
                kernel = null;
                remoteServicesProvider = null;
            }
        }

        /// <summary>
        /// Opens or closes the gate checked by every internal service entry point and both screen
        /// request methods.
        /// </summary>
        public void AllowTKExchanges(Boolean allow)
        {
            lock (this)
            {
                tkExchangesAllowed = allow;
            }
        }

        private void CheckRegistration(Service allreadyPresent, Service newService)
        {
        }

        /// <summary>
        /// Returns null when no owner has registered the id. With an owner given, the lookup uses
        /// the exact id and owner pair.
        /// </summary>
        private SynchronousService GetInternalService(String serviceId, IServiceOwner owner)
        {
            SynchronousService returnValue = null;

            if (registeredSynchronousServices.ContainsFirstKey(serviceId))
            {
                if (owner == null)
                {
                    // Without an owner the id must be registered by a single owner; GetAloneEntry
                    // is used, so how several owners are handled depends on DoubleDictionnary.
                    returnValue = registeredSynchronousServices.GetAloneEntry(serviceId);
                }
                else
                {
                    returnValue = registeredSynchronousServices[serviceId, owner];
                }
            }
            return returnValue;
        }


        /// <summary>
        /// Runs the service's BeforeExecute hook and returns its answer; an unknown id gives false,
        /// and no authorization check is made here.
        /// </summary>
        private bool DoInitInternalService(String serviceId, IServiceOwner owner, object[] arguments)
        {
            bool returnValue = false;
            SynchronousService service = GetInternalService(serviceId, owner);

            if (service != null)
            {
                returnValue = service.BeforeExecute();
            }
            return returnValue;
        }

        /// <summary>
        /// The result takes one of three forms. An accepted call returns whatever Execute returns.
        /// Cancelled gives a one-element array with the cancelled XML. Rejected, any other result
        /// value, or an unknown id give the not-supported XML.
        /// </summary>
        private object[] DoExecuteInternalService(String serviceId, IServiceOwner owner, object[] arguments)
        {
            object[] returnValue = null;
            SynchronousService service = GetInternalService(serviceId, owner);

            if (service != null)
            {
                ServiceResult serviceResult = CheckServiceIsAuthorized(serviceId, arguments, service);
                if (serviceResult == ServiceResult.Accepted)
                {
                    returnValue = service.Execute(arguments);
                }
                else if (serviceResult == ServiceResult.Cancelled)
                {
                    // The single element is the string <Error type="cancelled" />.
                    returnValue = new object[] {BuildServiceCancelledResult().InnerXml};
                }
                else if (serviceResult == ServiceResult.Rejected)
                {
                    returnValue = new object[] {BuildServiceNotSupportedResult().InnerXml};
                }
                else
                {
                    // This branch is reached when the checker's second element casts to a
                    // ServiceResult value that is none of the three members named above.
                    returnValue = new object[] {BuildServiceNotSupportedResult().InnerXml};
                }
            }
            else
            {
                returnValue = new object[] {BuildServiceNotSupportedResult().InnerXml};
            }
            return returnValue;
        }


        /// <summary>
        /// Asks the authorization service about a launch, passing the requested id and the original
        /// argument array as two elements; the arguments are not flattened into the call.
        /// </summary>
        private ServiceResult CheckServiceIsAuthorized(String serviceId, object[] serviceArgs, Service serviceToLaunch)
        {
            ServiceResult returnValue = ServiceResult.Accepted;
            if (checkIsServiceAuthorized == null)
            {
                // The lookup passes no owner, so the checker has to be reachable through
                // GetAloneEntry.
                checkIsServiceAuthorized = GetInternalService("CheckIsServiceAuthorized", null);
            }

            // The authorization service is looked up once and cached; if it is registered later
            // than the first call, it is found on a later call because the cache stays null until
            // then. Services whose CheckAuthorization flag is false skip the check and are
            // accepted.
            if ((checkIsServiceAuthorized) != null && serviceToLaunch.CheckAuthorization)
            {
                // The checker is run through its own Execute, not through
                // DoExecuteInternalService, so it is never itself sent for authorization.
                object[] result = checkIsServiceAuthorized.Execute(new object[] {serviceId, serviceArgs});
                // The checker must return a Boolean first; true with a second element lets that
                // element be cast to ServiceResult, so the checker can answer Cancelled even when
                // the first value is true. A null, empty or false result means Rejected.
                if (result != null && result.Length > 0 && (Boolean) result[0])
                {
                    if (result.Length > 1)
                    {
                        // For example, a result of {true, ServiceResult.Cancelled} gives
                        // Cancelled, {true} gives Accepted, and {false} or an empty array gives
                        // Rejected.
                        returnValue = (ServiceResult) result[1];
                    }
                    else
                    {
                        returnValue = ServiceResult.Accepted;
                    }
                }
                else
                {
                    returnValue = ServiceResult.Rejected;
                }
            }
            return returnValue;
        }


        /// <summary>
        /// Runs the service's EndExecute hook; an unknown id does nothing, and no authorization
        /// check is made.
        /// </summary>
        private void DoEndInternalService(String serviceId, IServiceOwner owner, object[] arguments)
        {
            SynchronousService service = GetInternalService(serviceId, owner);

            if (service != null)
            {
                service.EndExecute();
            }
        }


        /// <summary>
        /// Asks the graphical service to build its screen and returns its answer; an unknown id
        /// gives false and nothing is built.
        /// </summary>
        private Boolean DoGetGraphicalServiceScreen(String serviceId)
        {
            Boolean returnValue = false;

            if (registeredGraphicalServices.ContainsKey(serviceId))
            {
                returnValue = registeredGraphicalServices[serviceId].CreateScreen();
            }
            return returnValue;
        }

        private Boolean DoGetGraphicalServiceScreen(String serviceId, out Size controlSize)
        {
            Boolean returnValue = false;

            // Default size returned when the service is not registered or the state check fails;
            // the service may overwrite it.
            controlSize = new Size(500, 700);

            if (registeredGraphicalServices.ContainsKey(serviceId))
            {
                // C# requires CreateScreen to assign its out parameter, so the 500 by 700 default
                // survives only when the id is not registered.
                returnValue = registeredGraphicalServices[serviceId].CreateScreen(out controlSize);
            }
            return returnValue;
        }

        /// <summary>
        /// Builds the reply used for refused, unknown and disallowed calls; its InnerXml is
        /// &lt;Error type="notSupported" /&gt;.
        /// </summary>
        private XmlDocument BuildServiceNotSupportedResult()
        {
            XmlDocument resultDocument = new XmlDocument();

            XmlElement result = resultDocument.CreateElement(_ERROR_ELEMENT_NAME);
            resultDocument.AppendChild(result);

            result.SetAttribute(_ERROR_TYPE_ATTRIBUTE_NAME, _ERROR_TYPE_NOTSUPPORTED_ATTRIBUTE_VALUE);

            return resultDocument;
        }

        /// <summary>
        /// Builds the same shape with type cancelled; only DoExecuteInternalService uses it, when
        /// the checker answers Cancelled.
        /// </summary>
        private XmlDocument BuildServiceCancelledResult()
        {
            XmlDocument resultDocument = new XmlDocument();

            XmlElement result = resultDocument.CreateElement(_ERROR_ELEMENT_NAME);
            resultDocument.AppendChild(result);

            result.SetAttribute(_ERROR_TYPE_ATTRIBUTE_NAME, _ERROR_TYPE_CANCELLED_ATTRIBUTE_VALUE);

            return resultDocument;
        }

        #endregion

        #region IDefine_ServicesProvider Members

        /// <summary>
        /// Gives the service the current kernel before storing it, so a service registered after
        /// Release receives a null kernel.
        /// </summary>
        public void RegisterSynchronousService(SynchronousService synchronousService)
        {
            String id = synchronousService.Id;
            IServiceOwner owner = synchronousService.Owner;

            synchronousService.Kernel = kernel;

            // Registering the same id and owner again replaces the earlier service.
            registeredSynchronousServices[id, owner] = synchronousService;
        }

        /// <summary>
        /// Removes the id for every owner at once.
        /// </summary>
        public void UnregisterSynchronousService(String serviceId)
        {
            registeredSynchronousServices.RemoveAllFromFirstKey(serviceId);
        }

        /// <summary>
        /// Removes only this owner's registration; other owners of the same id keep theirs.
        /// </summary>
        public void UnregisterSynchronousService(String serviceId, IServiceOwner owner)
        {
            registeredSynchronousServices.Remove(serviceId, owner);
        }

        public Boolean SynchronousServiceRegistered(String serviceId, IServiceOwner owner)
        {
            return registeredSynchronousServices.ContainsKeys(serviceId, owner);
        }

        public Boolean SynchronousServiceRegistered(String serviceId)
        {
            int entryFound = 0;
            Boolean returnValue = false;

            if (registeredSynchronousServices.ContainsFirstKey(serviceId))
            {
                entryFound = registeredSynchronousServices.Count(serviceId);
            }

            // True only when exactly one owner has registered the id; zero or several owners both
            // give false.
            if (entryFound == 1)
            {
                returnValue = true;
            }
            return returnValue;
        }

        /// <summary>
        /// Stores the service under its id and owner, replacing any earlier service for that pair;
        /// a thread already running for the replaced service stays in runningAsynchronousServices.
        /// </summary>
        public void RegisterAsynchronousService(AsynchronousService asynchronousService)
        {
            String id = asynchronousService.Id;
            IServiceOwner owner = asynchronousService.Owner;

            asynchronousService.Kernel = kernel;
            // kernel must be set before this call; after Release it is null and this line throws.
            asynchronousService.MessageExecutor = kernel.MessageExecutor;
            registeredAsynchronousServices[id, owner] = asynchronousService;
        }

        /// <summary>
        /// Stops the running thread for the id, if there is one, and then removes every owner's
        /// registration of that id.
        /// </summary>
        public void UnregisterAsynchronousService(String serviceId)
        {
            AsynchronousServiceThread idle = null;
            lock (runningAsynchronousServices)
            {
                if (runningAsynchronousServices.ContainsFirstKey(serviceId))
                {
                    // Only one running entry is fetched, through GetAloneEntry, while the registry
                    // removal below covers all owners.
                    idle = runningAsynchronousServices.GetAloneEntry(serviceId);
                }
            }

            //do stop is not locked because it can take some time to be executed 
            if (idle != null)
            {
                idle.Stop();
            }
            // Nothing is removed from runningAsynchronousServices here; entries leave that table
            // only through the finish notification, a failed or refused start, or Release.
            registeredAsynchronousServices.RemoveAllFromFirstKey(serviceId);
        }

        /// <summary>
        /// The owner form stops and unregisters only this id and owner pair; the thread is found by
        /// the exact pair.
        /// </summary>
        public void UnregisterAsynchronousService(String serviceId, IServiceOwner owner)
        {
            AsynchronousServiceThread idle = null;
            lock (runningAsynchronousServices)
            {
                if (runningAsynchronousServices.ContainsKeys(serviceId, owner))
                {
                    idle = runningAsynchronousServices[serviceId, owner];
                }
            }

            //do stop is not locked because it can take some time to be executed 
            if (idle != null)
            {
                idle.Stop();
            }
            registeredAsynchronousServices.Remove(serviceId, owner);
        }

        public Boolean AsynchronousServiceRegistered(String serviceId, IServiceOwner owner)
        {
            return registeredAsynchronousServices.ContainsKeys(serviceId, owner);
        }

        /// <summary>
        /// True when any owner has registered the id, whereas SynchronousServiceRegistered(id)
        /// needs exactly one owner.
        /// </summary>
        public Boolean AsynchronousServiceRegistered(String serviceId)
        {
            return registeredAsynchronousServices.ContainsFirstKey(serviceId);
        }

        /// <summary>
        /// The owner is not part of the key; UnregisterServices reads it back from the stored
        /// service.
        /// </summary>
        public void RegisterGraphicalService(GraphicalService graphicalService)
        {
            String id = graphicalService.Id;
            graphicalService.Kernel = kernel;
            registeredGraphicalServices[id] = graphicalService;
        }

        /// <summary>
        /// Returns null for an unknown id instead of throwing.
        /// </summary>
        public GraphicalService GetRegisterGraphicalService(String serviceId)
        {
            GraphicalService returnValue = null;
            if (registeredGraphicalServices.ContainsKey(serviceId))
            {
                returnValue = registeredGraphicalServices[serviceId];
            }
            return returnValue;
        }

        public void UnregisterGraphicalService(String serviceId)
        {
            if (registeredGraphicalServices.ContainsKey(serviceId))
            {
                // Screens are unloaded before the entry is removed so they are not left behind
                // without their service.
                registeredGraphicalServices[serviceId].UnloadAllScreens();
                registeredGraphicalServices.Remove(serviceId);
            }
        }

        public Boolean GraphicalServiceRegistered(String serviceId)
        {
            return (registeredGraphicalServices.ContainsKey(serviceId));
        }

        /// <summary>
        /// Removes every synchronous, asynchronous and graphical registration that belongs to one
        /// owner. That owner's running asynchronous threads are not stopped here, unlike in
        /// UnregisterAsynchronousService.
        /// </summary>
        public void UnregisterServices(IServiceOwner owner)
        {
            registeredSynchronousServices.RemoveAllFromSecundKey(owner);
            registeredAsynchronousServices.RemoveAllFromSecundKey(owner);

            // The keys are copied first because UnregisterGraphicalService removes entries while
            // this loop runs, which would break enumeration of the live key collection.
            List<String> listGraphicalService = new List<String>(registeredGraphicalServices.Keys);

            foreach (String service in listGraphicalService)
            {
                // Owners are compared by reference: IServiceOwner is an interface type, and
                // interfaces cannot overload ==.
                if (registeredGraphicalServices[service].Owner == owner)
                {
                    UnregisterGraphicalService(service);
                }
            }
        }

        #endregion

        #region IDefine_ServicesProvider Members

        /// <summary>
        /// The owner-less form passes null, so the id has to resolve through GetAloneEntry.
        /// </summary>
        public object[] ExecuteInternalService(String serviceId, params object[] arguments)
        {
            return ExecuteInternalService(serviceId, null, arguments);
        }

        public object[] ExecuteInternalService(String serviceId, IServiceOwner owner, params object[] arguments)
        {
            try
            {
                // The same state check and the tkExchangesAllowed flag gate Execute, Init and End;
                // until AllowTKExchanges(true) is called every internal service call answers as
                // not supported.
                bool checkRunningOut = kernel.StatesManager.FunctionCanBeLaunched(States.Functions.IInternalServicesProvider_ExecuteInternalService);

                if (checkRunningOut && tkExchangesAllowed)
                {
                    return DoExecuteInternalService(serviceId, owner, arguments);
                }
                else
                {
                    // A disallowed call answers with <Error type="notSupported" /> as its only
                    // element, the same reply as an unknown id.
                    string resultString = BuildServiceNotSupportedResult().InnerXml;
                    return new object[] {resultString};
                }
            }
            catch (Exception exception)
            {
                NotifyError(ErrorLevel.Warning,
                            _EXCEPTION_EXECUTEINTERNALSERVICE_FAILED.Replace("%1", GetExceptionMessage(exception)));
                // On an exception the caller gets an empty array, not the not-supported XML, so
                // callers must check the length before reading element zero.
                return new object[0];
            }
        }

        public void EndInternalService(String serviceId, params object[] arguments)
        {
            EndInternalService(serviceId, null, arguments);
        }

        /// <summary>
        /// Uses the same gate and the same function id as ExecuteInternalService; a refused call
        /// does nothing and reports no error.
        /// </summary>
        public void EndInternalService(String serviceId, IServiceOwner owner, params object[] arguments)
        {
            try
            {
                bool checkRunningOut = kernel.StatesManager.FunctionCanBeLaunched(States.Functions.IInternalServicesProvider_ExecuteInternalService);
                if (checkRunningOut && tkExchangesAllowed)
                {
                    DoEndInternalService(serviceId, owner, arguments);
                }
            }
            catch (Exception exception)
            {
                // Failures reuse the ExecuteInternalService message template, so the warning text
                // does not say that End was the call that failed.
                NotifyError(ErrorLevel.Warning,
                            _EXCEPTION_EXECUTEINTERNALSERVICE_FAILED.Replace("%1", GetExceptionMessage(exception)));
            }
        }

        public bool InitInternalService(String serviceId, params object[] arguments)
        {
            return InitInternalService(serviceId, null, arguments);
        }

        /// <summary>
        /// Returns false when the gate is closed, the id is unknown, BeforeExecute answers false,
        /// or an exception was reported.
        /// </summary>
        public bool InitInternalService(String serviceId, IServiceOwner owner, params object[] arguments)
        {
            bool returnValue = false;

            try
            {
                bool checkRunningOut = kernel.StatesManager.FunctionCanBeLaunched(States.Functions.IInternalServicesProvider_ExecuteInternalService);

                if (checkRunningOut && tkExchangesAllowed)
                {
                    returnValue = DoInitInternalService(serviceId, owner, arguments);
                }
            }
            catch (Exception exception)
            {
                NotifyError(ErrorLevel.Warning,
                            _EXCEPTION_EXECUTEINTERNALSERVICE_FAILED.Replace("%1", GetExceptionMessage(exception)));
            }
            return returnValue;
        }


        /// <summary>
        /// Passes the call straight to the techno layer, with no states-manager check, no
        /// tkExchangesAllowed check and no authorization service.
        /// </summary>
        public String ExecuteExternalService(String serviceId, String serviceArguments)
        {
            String result;

            // Without a remote layer the caller gets the not-supported XML instead of an
            // exception.
            if (remoteServicesProvider != null)
            {
                result = remoteServicesProvider.ExecuteExternalService(serviceId, serviceArguments);
            }
            else
            {
                result = BuildServiceNotSupportedResult().InnerXml;
            }
            return result;
        }

        /// <summary>
        /// Forwards an event to the techno layer unchanged; it is dropped when no layer is present.
        /// </summary>
        public void NotifyEvent(String eventId, String eventArguments)
        {
            if (remoteServicesProvider != null)
            {
                remoteServicesProvider.OnEvent(eventId, eventArguments);
            }
        }

        #endregion

        #region IDefine_ServicesProvider Members

        /// <summary>
        /// The owner-less start refuses when any owner's thread for the id is already running, and
        /// picks the registration through GetAloneEntry.
        /// </summary>
        public bool Start(String serviceId, IAsynchronousServiceLauncher launcher, params object[] arguments)
        {
            bool returnValue = false;
            AsynchronousServiceThread serviceContainer = null;
            AsynchronousService serviceToLaunch = null;
            ServiceResult result;

            // Checking and adding under one lock keeps two concurrent callers from both creating a
            // thread for the same id.
            lock (runningAsynchronousServices)
            {
                if (!runningAsynchronousServices.ContainsFirstKey(serviceId) &&
                    registeredAsynchronousServices.ContainsFirstKey(serviceId))
                {
                    serviceToLaunch = registeredAsynchronousServices.GetAloneEntry(serviceId);
                    serviceContainer = new AsynchronousServiceThread(launcher, serviceToLaunch, this, kernel);
                    // The entry is added before authorization, so the id counts as running while
                    // the check runs; ExecuteAsynchronousService removes the entry again if the
                    // start does not go ahead.
                    runningAsynchronousServices.Add(serviceToLaunch.Id, serviceToLaunch.Owner, serviceContainer);
                }
            }

            // When the service is already running or not registered, serviceContainer is null and
            // ExecuteAsynchronousService returns false without checking authorization.
            returnValue = ExecuteAsynchronousService(serviceToLaunch, serviceContainer, serviceId, out result, arguments);

            return returnValue;
        }

        /// <summary>
        /// Works like the first Start but hands the authorization outcome back through
        /// serviceResult.
        /// </summary>
        public bool Start(String serviceId, IAsynchronousServiceLauncher launcher, out ServiceResult serviceResult,
                          params object[] arguments)
        {
            bool returnValue = false;
            AsynchronousServiceThread serviceContainer = null;
            AsynchronousService serviceToLaunch = null;

            lock (runningAsynchronousServices)
            {
                if (!runningAsynchronousServices.ContainsFirstKey(serviceId) &&
                    registeredAsynchronousServices.ContainsFirstKey(serviceId))
                {
                    serviceToLaunch = registeredAsynchronousServices.GetAloneEntry(serviceId);
                    serviceContainer = new AsynchronousServiceThread(launcher, serviceToLaunch, this, kernel);
                    runningAsynchronousServices.Add(serviceToLaunch.Id, serviceToLaunch.Owner, serviceContainer);
                }
            }

            returnValue = ExecuteAsynchronousService(serviceToLaunch, serviceContainer, serviceId, out serviceResult,
                                                     arguments);

            return returnValue;
        }

        /// <summary>
        /// The owner form blocks only on the same id and owner pair, so another owner's running
        /// thread with this id does not prevent a start.
        /// </summary>
        public bool Start(String serviceId, IServiceOwner owner, IAsynchronousServiceLauncher launcher,
                          params object[] arguments)
        {
            bool returnValue = false;
            AsynchronousServiceThread serviceContainer = null;
            AsynchronousService serviceToLaunch = null;
            ServiceResult result;

            lock (runningAsynchronousServices)
            {
                // An id and owner that are not registered start nothing and give false.
                if (!runningAsynchronousServices.ContainsKeys(serviceId, owner) && registeredAsynchronousServices.ContainsKeys(serviceId, owner))
                {
                    serviceToLaunch = registeredAsynchronousServices[serviceId, owner];
                    serviceContainer = new AsynchronousServiceThread(launcher, serviceToLaunch, this, kernel);
                    runningAsynchronousServices.Add(serviceId, owner, serviceContainer);
                }
            }

            returnValue = ExecuteAsynchronousService(serviceToLaunch, serviceContainer, serviceId, out result, arguments);


            return returnValue;
        }

        /// <summary>
        /// Returns true for an accepted and started service and also for a cancelled one, so a
        /// caller cannot tell a cancel from a start by the return value alone; use the
        /// serviceResult out value for that. Rejected returns false.
        /// </summary>
        private bool ExecuteAsynchronousService(Service serviceToLaunch,
                                                AsynchronousServiceThread serviceContainer, String serviceId,
                                                out ServiceResult serviceResult, object[] arguments)
        {
            bool returnValue = false;
            // Accepted is the default reported when no container was created, so serviceResult is
            // Accepted even though nothing ran.
            serviceResult = ServiceResult.Accepted;

            if (serviceContainer != null)
            {
                serviceResult = CheckServiceIsAuthorized(serviceId, arguments, serviceToLaunch);
                if (serviceResult == ServiceResult.Accepted)
                {
                    // The thread receives the culture current at this moment; later changes reach
                    // it through ChangeUICulture.
                    returnValue = serviceContainer.Start(currentUICulture, arguments);
                    //if the service can not be started we have to remove from running service
                    if (!returnValue)
                    {
                        lock (runningAsynchronousServices)
                        {
                            // Removal is by id for all owners, not just the owner that was added,
                            // so a same-id entry of another owner is dropped too.
                            runningAsynchronousServices.RemoveAllFromFirstKey(serviceId);
                        }
                    }
                }
                else if (serviceResult == ServiceResult.Cancelled)
                {
                    lock (runningAsynchronousServices)
                    {
                        runningAsynchronousServices.RemoveAllFromFirstKey(serviceId);
                    }

                    // For example, if the checker returns {true, Cancelled}, the running entry is
                    // removed, serviceResult is Cancelled and the method returns true.
                    returnValue = true;
                }
                else if (serviceResult == ServiceResult.Rejected)
                {
                    lock (runningAsynchronousServices)
                    {
                        // Rejected removes the entry and leaves returnValue false.
                        runningAsynchronousServices.RemoveAllFromFirstKey(serviceId);
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Returns true when a thread for the id was found and asked to stop, even if stopping then
        /// fails; an id that is registered but idle gives false.
        /// </summary>
        public bool Stop(String serviceId)
        {
            bool returnValue = false;
            AsynchronousServiceThread serviceToStop = null;

            lock (runningAsynchronousServices)
            {
                if (runningAsynchronousServices.ContainsFirstKey(serviceId))
                {
                    returnValue = true;
                    serviceToStop = runningAsynchronousServices.GetAloneEntry(serviceId);
                }
            }

            //stop is not in lock because it can take some time
            if (serviceToStop != null)
            {
                serviceToStop.Stop();
            }

            return returnValue;
        }

        public bool Stop(String serviceId, IServiceOwner owner)
        {
            bool returnValue = false;
            AsynchronousServiceThread serviceToStop = null;

            lock (runningAsynchronousServices)
            {
                if (runningAsynchronousServices.ContainsKeys(serviceId, owner))
                {
                    returnValue = true;
                    serviceToStop = runningAsynchronousServices[serviceId, owner];
                }
            }
            //stop is not in lock because it can take some time
            if (serviceToStop != null)
            {
                serviceToStop.Stop();
            }

            return returnValue;
        }

        /// <summary>
        /// In the event form, evtStopped is handed to the thread's Stop; this method sets the event
        /// itself only when no thread was found or Stop threw.
        /// </summary>
        public bool Stop(String serviceId, IServiceOwner owner, ManualResetEvent evtStopped)
        {
            bool returnValue = false;
            AsynchronousServiceThread serviceToStop = null;
            lock (runningAsynchronousServices)
            {
                if (runningAsynchronousServices.ContainsKeys(serviceId, owner))
                {
                    returnValue = true;
                    serviceToStop = runningAsynchronousServices[serviceId, owner];
                }
            }

            // The event is always set, even when nothing is running or Stop throws, so a caller
            // waiting on it is never left blocked.
            try
            {
                if (serviceToStop != null)
                {
                    serviceToStop.Stop(evtStopped);
                }
                else
                {
                    evtStopped.Set();
                }
            }
            catch (Exception)
            {
                // The exception is swallowed without NotifyError, and the return value still
                // reports that a thread was found.
                evtStopped.Set();
            }

            return returnValue;
        }

        /// <summary>
        /// Always returns true; unlike the single Pause methods, each thread is paused while the
        /// lock is held.
        /// </summary>
        public bool PauseAllServices(List<string> exceptions)
        {
            lock (runningAsynchronousServices)
            {
                foreach (AsynchronousServiceThread serv in runningAsynchronousServices.Values)
                {
                    var bIsException = false;
                    // Exceptions are matched on the running thread's ServiceId; a null list pauses
                    // every running service that is not already paused.
                    if (exceptions != null && exceptions.Contains(serv.ServiceId))
                    {
                        bIsException = true;
                    }
                    if (!serv.Paused && !bIsException)
                    {
                        serv.Pause();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Resumes only threads whose Paused flag is set, while holding the lock, and always
        /// returns true.
        /// </summary>
        public bool ContinueAllServices()
        {
            lock (runningAsynchronousServices)
            {
                foreach (AsynchronousServiceThread serv in runningAsynchronousServices.Values)
                {
                    if (serv.Paused)
                    {
                        serv.Continue();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Uses the same lookup as Stop(serviceId): true means a running thread was found and asked
        /// to pause.
        /// </summary>
        public bool Pause(String serviceId)
        {
            bool returnValue = false;
            AsynchronousServiceThread serviceToStop = null;

            lock (runningAsynchronousServices)
            {
                if (runningAsynchronousServices.ContainsFirstKey(serviceId))
                {
                    returnValue = true;
                    serviceToStop = runningAsynchronousServices.GetAloneEntry(serviceId);
                }
            }

            //stop is not in lock because it can take some time
            if (serviceToStop != null)
            {
                serviceToStop.Pause();
            }

            return returnValue;
        }

        public bool Pause(String serviceId, IServiceOwner owner)
        {
            bool returnValue = false;
            AsynchronousServiceThread serviceToStop = null;

            lock (runningAsynchronousServices)
            {
                if (runningAsynchronousServices.ContainsKeys(serviceId, owner))
                {
                    returnValue = true;
                    serviceToStop = runningAsynchronousServices[serviceId, owner];
                }
            }
            //stop is not in lock because it can take some time
            if (serviceToStop != null)
            {
                serviceToStop.Pause();
            }

            return returnValue;
        }

        /// <summary>
        /// Mirrors the event form of Stop: this method sets evtPaused itself only when nothing is
        /// running or Pause throws.
        /// </summary>
        public bool Pause(String serviceId, IServiceOwner owner, ManualResetEvent evtPaused)
        {
            bool returnValue = false;
            AsynchronousServiceThread serviceToPause = null;


            lock (runningAsynchronousServices)
            {
                if (runningAsynchronousServices.ContainsKeys(serviceId, owner))
                {
                    returnValue = true;
                    serviceToPause = runningAsynchronousServices[serviceId, owner];
                }
            }

            try
            {
                if (serviceToPause != null)
                {
                    serviceToPause.Pause(evtPaused);
                }
                else
                {
                    evtPaused.Set();
                }
            }
            catch (Exception)
            {
                evtPaused.Set();
            }

            return returnValue;
        }

        /// <summary>
        /// The owner-less event form finds the thread through GetAloneEntry, then follows the same
        /// rule for setting the event.
        /// </summary>
        public bool Pause(String serviceId, ManualResetEvent evtPaused)
        {
            bool returnValue = false;
            AsynchronousServiceThread serviceToPause = null;
            lock (runningAsynchronousServices)
            {
                if (runningAsynchronousServices.ContainsFirstKey(serviceId))
                {
                    returnValue = true;
                    serviceToPause = runningAsynchronousServices.GetAloneEntry(serviceId);
                }
            }

            try
            {
                if (serviceToPause != null)
                {
                    serviceToPause.Pause(evtPaused);
                }
                else
                {
                    evtPaused.Set();
                }
            }
            catch (Exception)
            {
                evtPaused.Set();
            }

            return returnValue;
        }

        /// <summary>
        /// True means a running thread for the id was found and asked to continue, whether or not
        /// it was paused.
        /// </summary>
        public bool Continue(String serviceId)
        {
            bool returnValue = false;
            AsynchronousServiceThread serviceToStop = null;

            lock (runningAsynchronousServices)
            {
                if (runningAsynchronousServices.ContainsFirstKey(serviceId))
                {
                    returnValue = true;
                    serviceToStop = runningAsynchronousServices.GetAloneEntry(serviceId);
                }
            }

            //stop is not in lock because it can take some time
            if (serviceToStop != null)
            {
                serviceToStop.Continue();
            }

            return returnValue;
        }

        /// <summary>
        /// The owner form looks the thread up by the exact id and owner pair.
        /// </summary>
        public bool Continue(String serviceId, IServiceOwner owner)
        {
            bool returnValue = false;
            AsynchronousServiceThread serviceToStop = null;

            lock (runningAsynchronousServices)
            {
                if (runningAsynchronousServices.ContainsKeys(serviceId, owner))
                {
                    returnValue = true;
                    serviceToStop = runningAsynchronousServices[serviceId, owner];
                }
            }

            //stop is not in lock because it can take some time
            if (serviceToStop != null)
            {
                serviceToStop.Continue();
            }

            return returnValue;
        }

        /// <summary>
        /// This method sets evtContinue itself only when no thread was found or Continue threw;
        /// otherwise the event is handed to the thread.
        /// </summary>
        public bool Continue(String serviceId, IServiceOwner owner, ManualResetEvent evtContinue)
        {
            bool returnValue = false;
            AsynchronousServiceThread serviceToContinue = null;

            lock (runningAsynchronousServices)
            {
                if (runningAsynchronousServices.ContainsKeys(serviceId, owner))
                {
                    returnValue = true;
                    serviceToContinue = runningAsynchronousServices[serviceId, owner];
                }
            }

            try
            {
                if (serviceToContinue != null)
                {
                    serviceToContinue.Continue(evtContinue);
                }
                else
                {
                    evtContinue.Set();
                }
            }
            catch (Exception)
            {
                evtContinue.Set();
            }

            return returnValue;
        }

        /// <summary>
        /// The owner-less event form finds the thread through GetAloneEntry, then follows the same
        /// rule for setting the event.
        /// </summary>
        public bool Continue(String serviceId, ManualResetEvent evtContinue)
        {
            bool returnValue = false;
            AsynchronousServiceThread serviceToContinue = null;

            lock (runningAsynchronousServices)
            {
                if (runningAsynchronousServices.ContainsFirstKey(serviceId))
                {
                    returnValue = true;
                    serviceToContinue = runningAsynchronousServices.GetAloneEntry(serviceId);
                }
            }

            try
            {
                if (serviceToContinue != null)
                {
                    serviceToContinue.Continue(evtContinue);
                }
                else
                {
                    evtContinue.Set();
                }
            }
            catch (Exception)
            {
                evtContinue.Set();
            }

            return returnValue;
        }

        public void ChangeUICulture(CultureInfo newCulture)
        {
            currentUICulture = newCulture;

            // This loop takes the same lock as the other walks over runningAsynchronousServices;
            // currentUICulture is updated first so services started afterwards get the new
            // culture.
            lock (runningAsynchronousServices)
            {
                foreach (AsynchronousServiceThread serv in runningAsynchronousServices.Values)
                {
                    // Only threads in the running table are told; idle registered services pick up
                    // the culture when they are next started.
                    serv.ChangeUICulture(newCulture);
                }
            }
        }

        /// <summary>
        /// Returns the culture last set by ChangeUICulture, or the constructing thread's UI culture
        /// if it was never changed.
        /// </summary>
        public CultureInfo GetUICulture()
        {
            return currentUICulture;
        }

        /// <summary>
        /// Asynchronous registrations are checked first, so when an id is registered both ways only
        /// the asynchronous service is consulted.
        /// </summary>
        public bool IsRunning(String serviceId)
        {
            bool returnValue = false;

            if (registeredAsynchronousServices.ContainsFirstKey(serviceId))
            {
                // GetAloneEntry is used here, so this path assumes the id is registered under a
                // single owner.
                returnValue = registeredAsynchronousServices.GetAloneEntry(serviceId).IsRunning;
                // A registered asynchronous service counts as running only if it reports IsRunning
                // and also still has a thread entry in runningAsynchronousServices; either
                // condition alone gives false.
                returnValue = returnValue & runningAsynchronousServices.ContainsFirstKey(serviceId);
            }
            else if (registeredSynchronousServices.ContainsFirstKey(serviceId))
            {
                // For a synchronous service, only the service's own IsRunning flag counts.
                returnValue = registeredSynchronousServices.GetAloneEntry(serviceId).IsRunning;
            }
            return returnValue;
        }

        #endregion

        #region IDefine_ServicesProvider Members

        /// <summary>
        /// Each call gets a new Guid, so a caller must pass back exactly the id it received to
        /// StopDomainAction.
        /// </summary>
        public Guid StartDomainAction()
        {
            Guid idAction = Guid.Empty;

            try
            {
                lock (runningActions)
                {
                    // The id is created only when the states manager allows it; otherwise
                    // Guid.Empty is returned, and passing that to StopDomainAction does nothing
                    // because it is never in the list.
                    if (kernel.StatesManager.FunctionCanBeLaunched(States.Functions.IServicesManager_StartDomainAction))
                    {
                        idAction = Guid.NewGuid();
                        runningActions.Add(idAction);
                        // The condition is set on every start, even when earlier actions already
                        // set it.
                        kernel.StatesManager.ChangeCondition(States.Conditions.DOMAIN_ACTIONS_STILL_RUNNING, true);
                    }
                }
            }
            catch (Exception exception)
            {
                NotifyError(ErrorLevel.Warning,
                            _EXCEPTION_STARTDOMAINACTION_FAILED.Replace("%1", GetExceptionMessage(exception)));
            }

            return idAction;
        }

        /// <summary>
        /// Unknown ids are ignored, including Guid.Empty and ids already stopped, so a second stop
        /// of the same id changes nothing.
        /// </summary>
        public void StopDomainAction(Guid startedActionId)
        {
            try
            {
                lock (runningActions)
                {
                    if (runningActions.Contains(startedActionId))
                    {
                        runningActions.Remove(startedActionId);
                        // The condition is cleared only when the last started action stops; with
                        // actions A and B running, stopping A leaves it set and stopping B clears
                        // it.
                        if (runningActions.Count < 1)
                        {
                            kernel.StatesManager.ChangeCondition(States.Conditions.DOMAIN_ACTIONS_STILL_RUNNING, false);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                NotifyError(ErrorLevel.Warning,
                            _EXCEPTION_STOPDOMAINACTION_FAILED.Replace("%1", GetExceptionMessage(exception)));
            }
        }

        /// <summary>
        /// Change the Time between two steps from a loop service
        /// </summary>
        /// <param name="serviceId"></param>
        /// <param name="timeBetweenSteps">the new time in ms</param>
        public void ChangeWaitTimeFromAsynchronousServiceLoop(string serviceId, int timeBetweenSteps)
        {
            // Only loop services accept a new wait time; other asynchronous services with this id
            // are left unchanged.
            if (registeredAsynchronousServices.ContainsFirstKey(serviceId) &&
                registeredAsynchronousServices.GetAloneEntry(serviceId) is AsynchronousServiceLoop)
            {
                // The registration is fetched twice through GetAloneEntry, once for the type test
                // and once for the cast.
                AsynchronousServiceLoop loopService =
                    (AsynchronousServiceLoop) registeredAsynchronousServices.GetAloneEntry(serviceId);

                // No range check is made here; the value is passed to the loop service unchanged.
                loopService.ChangeWaitTime(timeBetweenSteps);
            }
        }

        /// <summary>
        /// Tell to the service manager that a particular asynchronous service execution has stopped
        /// </summary>
        /// <param name="serviceId"></param>
        /// <param name="owner"></param>
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner)
        {
            // Called when a service execution ends so the id can be started again; without this
            // removal Start would keep seeing the service as running.
            lock (runningAsynchronousServices)
            {
                // The containment check turns a late or repeated notification for a pair already
                // removed into a no-op.
                if (runningAsynchronousServices.ContainsKeys(serviceId, owner))
                {
                    runningAsynchronousServices.Remove(serviceId, owner);
                }

            }
        }

        #endregion

        /// <summary>
        /// When the gate is closed, a screen request is reported as a not-allowed warning, whereas
        /// the internal service methods refuse quietly.
        /// </summary>
        bool IInternalServicesProvider.GetGraphicalServiceScreen(String serviceId)
        {
            Boolean returnValue = false;
            try
            {
                if (kernel.StatesManager.FunctionCanBeLaunched(
                    States.Functions.IInternalServicesProvider_GetGraphicalServiceScreen) && tkExchangesAllowed)
                {
                    returnValue = DoGetGraphicalServiceScreen(serviceId);
                }
                else
                {
                    NotifyError(ErrorLevel.Warning,
                                _EXCEPTION_GETGRAPHICALSERVICE_FAILED.Replace("%1", _EXCEPTION_FUNCTIONCALLNOTALLOWED_FAILED));
                }
            }
            catch (Exception exception)
            {
                NotifyError(ErrorLevel.Warning,
                            _EXCEPTION_GETGRAPHICALSERVICE_FAILED.Replace("%1", GetExceptionMessage(exception)));
                returnValue = false;
            }
            return returnValue;
        }

        /// <summary>
        /// The caller gets 500 by 700 when the gate is closed or the id is not registered.
        /// </summary>
        bool IInternalServicesProvider.GetGraphicalServiceScreen(String serviceId, out Size controlSize)
        {
            Boolean returnValue = false;
            controlSize = new Size(500, 700);
            try
            {
                if (
                    kernel.StatesManager.FunctionCanBeLaunched(
                        States.Functions.IInternalServicesProvider_GetGraphicalServiceScreen) && tkExchangesAllowed)
                {
                    returnValue = DoGetGraphicalServiceScreen(serviceId, out controlSize);
                }
                else
                {
                    NotifyError(ErrorLevel.Warning,
                                _EXCEPTION_GETGRAPHICALSERVICE_FAILED.Replace("%1", _EXCEPTION_FUNCTIONCALLNOTALLOWED_FAILED));
                }
            }
            catch (Exception exception)
            {
                NotifyError(ErrorLevel.Warning,
                            _EXCEPTION_GETGRAPHICALSERVICE_FAILED.Replace("%1", GetExceptionMessage(exception)));
                returnValue = false;
            }
            return returnValue;
        }

        String IInternalServicesProvider.ExecuteInternalService(String serviceId,
                                                                String arguments)
        {
            String result;
            try
            {
                if (kernel.StatesManager.FunctionCanBeLaunched(
                    States.Functions.IInternalServicesProvider_ExecuteInternalService) && tkExchangesAllowed)
                {
                    // The arguments string becomes the single element of the argument array, and
                    // no owner is passed, so the id must resolve through GetAloneEntry.
                    object[] returnValue = DoExecuteInternalService(serviceId, null, new object[] {arguments});
                    // Only the first element is returned; every non-accepted path of
                    // DoExecuteInternalService yields a one-element array holding an XML string,
                    // but an accepted service's own Execute result is cast as is, so it must put a
                    // String first or this cast throws and the caller receives an empty string.
                    result = (String) returnValue[0];
                }
                else
                {
                    result = BuildServiceNotSupportedResult().InnerXml;
                }
            }
            catch (Exception exception)
            {
                NotifyError(ErrorLevel.Warning,
                            _EXCEPTION_EXECUTEINTERNALSERVICE_FAILED.Replace("%1", GetExceptionMessage(exception)));
                // An exception here yields an empty string, not the not-supported XML.
                result = "";
            }
            return result;
        }

        #region Utils methods

        /// <summary>
        /// Builds the text innermost exception first, each one followed by its own message and
        /// stack trace, so the root cause is at the top of the report; a null exception gives an
        /// empty string.
        /// </summary>
        public static String GetExceptionMessage(Exception exception)
        {
            string returnValue = string.Empty;
            if (exception != null)
            {
                if (exception.InnerException != null)
                {
                    // For example, an outer exception that wraps one inner exception gives:
                    // newline, inner message, newline, inner stack, then newline, outer message,
                    // newline, outer stack.
                    returnValue += GetExceptionMessage(exception.InnerException);
                }
                string message = returnValue;
                // StackTrace is null for an exception that was never thrown; concatenating it then
                // adds nothing.
                returnValue = message + Environment.NewLine + exception.Message + Environment.NewLine + exception.StackTrace;

            }
            return returnValue;
        }

        #endregion
    }
}
