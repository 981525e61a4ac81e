using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;

using KernelInterfaces.Techno;
using UIMessagesLibrary.UISpecificMessages;
using Tools.Extensions;
using Tools.Xml;
using GUILibraryInterfaces.UIPresenter;
using GUILibraryInterfaces.Common;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using DependenciesEngine;
using GUIManager.Common;
using GUIManager.Services;
using GUIManager.Architecture;
using Linker;
using ParametersManager.Architecture;
using ArchitectureLayer.HMI;
using DtmEventOccuredEventHandler = KernelInterfaces.Techno.DtmEventOccuredEventHandler;


namespace GUIManager.Manager
{
    /// <summary>
    /// Routes view requests to the panel presenters and runs services. Presenter events are
    /// forwarded to the DtmEventOccured subscribers.
    /// </summary>
    public class GUIManager : IGUIManager, IServiceOwner, IGUIEventManager
    {                
        #region fields

        #region readonly private fields

        /// <summary>
        /// The HMI manager brick.
        /// </summary>
        private readonly GUIManagerBrick guiManagerBrick;

        /// <summary>
        /// The manager that manages the services in the architecture
        /// </summary>
        private readonly IServicesManager serviceManager;

        /// <summary>
        /// The collection which contains all the panels.
        /// </summary>
        private readonly DictionnaryPanels panelsCollection;

        #endregion

        #region private fields
        /// <summary>
        /// Raising this with no subscribers throws, because the raise sites do not check it for
        /// null.
        /// </summary>
        private DtmEventOccuredEventHandler dtmEventOccuredDelegate;
        
        private bool _ShowDtmContextHelp = false;

        #endregion

        #endregion

        public struct InitializationDatas
        {
            /// <summary>
            /// Dependencies engine
            /// </summary>
            public IDependenciesEngine dependenciesEngine;

            /// <summary>
            /// Parameters manager
            /// </summary>
            public IParametersManagerPort parametersManager;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GUIManager"/> class.
        /// </summary>
        /// <param name="guiManagerBrick">The GUI manager brick.</param>
        /// <returns>A new instance of the <see cref="GUIManager"/> class.</returns>
        public GUIManager(GUIManagerBrick guiManagerBrick)
        {
            this.guiManagerBrick = guiManagerBrick;

            // Get reference to the services manager
            this.serviceManager = this.guiManagerBrick.Kernel.ServicesManager;

            // Initialize the panels dictionary
            this.panelsCollection = new DictionnaryPanels();
        }

        /// <summary>
        /// Gets the panels collection.
        /// </summary>
        /// <returns></returns>
        public DictionnaryPanels GetPanelsCollection()
        {
            return this.panelsCollection;
        }

        #region IGUIManager members implementation

        #region Synchronous mode



        /// <summary>
        /// Managess the service synchronous request.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public UiResponseMessage ExecuteSyncWidgetAction(ExecuteSyncActionRqst request)
        {
            object[] syncResult = null;

            // The service id is taken as a "service#arg1#arg2" string.
            ServiceInfo syncServiceInfo = GUIManager.ParseActionProperty(request.ServiceId);

            if (!string.IsNullOrEmpty(syncServiceInfo.serviceId))
            {
                // An id that is unregistered or empty still gets a response, with a null
                // SyncResult, rather than an error.
                if (this.serviceManager.SynchronousServiceRegistered(syncServiceInfo.serviceId))
                {
                    syncResult = serviceManager.ExecuteInternalService(syncServiceInfo.serviceId, syncServiceInfo.arguments);
                }
            }

            ExecuteSyncActionRsp onExecuteSyncActionRsp = new ExecuteSyncActionRsp("NotUse")
            {
                SynchronousServiceId = syncServiceInfo.serviceId,
                SyncResult = syncResult,
            };

            return onExecuteSyncActionRsp;
        }

        #endregion

        #region Asynchronoue mode

        /// <summary>
        /// Managess the service asynchronous request.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public UiResponseMessage ExecuteAsyncWidgetAction(OnExecuteAsyncActionRqst request)
        {
            ActionProperty action = new ActionProperty();
            action.ActionType = ActionType.ServiceAsynchronous;
            action.AsynchronousServiceId = request.AsynchronousServiceId;
            action.SynchronousServiceId = request.SynchronousServiceId;

            OnExecuteAsyncActionRsp rsp = new OnExecuteAsyncActionRsp("NotUse")
            {
                ActionId = action.ToString(),
                Success = false,
            };

            // The owner calls NotifyActionAsyncLauncheEnd when the asynchronous service finishes,
            // and that call chains into the synchronous follow-up.
            AsynchronousActionOwner asynchronousOwner = new AsynchronousActionOwner(action, request.EventName, new NotifyAsynchronousIsFinished(NotifyActionAsyncLauncheEnd));

            if (!string.IsNullOrEmpty(asynchronousOwner.Asynchronous.serviceId))
            {
                // Asynchronous services are tried before graphical ones. Success stays false when
                // the id matches neither kind.
                if (this.serviceManager.AsynchronousServiceRegistered(asynchronousOwner.Asynchronous.serviceId))
                {
                    this.serviceManager.Start(asynchronousOwner.Asynchronous.serviceId, asynchronousOwner, asynchronousOwner.Asynchronous.arguments);
                    rsp.Success = true;
                }
                else
                    if (serviceManager.GraphicalServiceRegistered(asynchronousOwner.Asynchronous.serviceId))
                    {
                        this.serviceManager.ExecuteInternalService(asynchronousOwner.Asynchronous.serviceId, asynchronousOwner, asynchronousOwner.Asynchronous.arguments);
                        rsp.Success = true;
                    }
            }

            return rsp;
        }

        /// <summary>
        /// Notifies the action async launche end.
        /// </summary>
        /// <param name="aSyncOwner">A sync owner.</param>
        /// <param name="asyncResult">The async result.</param>
        public void NotifyActionAsyncLauncheEnd(AsynchronousActionOwner aSyncOwner, object[] asyncResult)
        {

            // Defaults to an empty array, not null, so subscribers always receive a SyncResult.
            object[] syncResult = new object[0];

            if (!string.IsNullOrEmpty(aSyncOwner.Synchronous.serviceId))
            {
                if (this.serviceManager.SynchronousServiceRegistered(aSyncOwner.Synchronous.serviceId))
                {
                    syncResult = this.serviceManager.ExecuteInternalService(aSyncOwner.Synchronous.serviceId, aSyncOwner.Synchronous.arguments);
                }
            }

            OnAsyncActionEvent asyncEvent = new OnAsyncActionEvent("NotUse")
            {
                EventTrigger = aSyncOwner.EventTrigger,
                AsynchronousServiceId = aSyncOwner.Action.AsynchronousServiceId,
                SynchronousServiceId = aSyncOwner.Action.SynchronousServiceId,
                AsyncResult = asyncResult,
                SyncResult = syncResult,
            };

            // This raise is synchronous and blocks the completing service until every subscriber
            // returns.
            dtmEventOccuredDelegate.Invoke(new UiEventMessage[] { asyncEvent });
        }

        /// <summary>
        /// Parses the action.
        /// </summary>
        /// <param name="serviceAndArgs">The service and args.</param>
        /// <returns></returns>
        public static ServiceInfo ParseActionProperty(string serviceAndArgs)
        {
            ServiceInfo serviceInfo = new ServiceInfo();
            serviceInfo.serviceId = null;
            serviceInfo.arguments = null;

            if (serviceAndArgs != null)
            {
                // For example, "Svc#a#b" gives id "Svc" and arguments ["a","b"], and "Svc" alone
                // gives [""].
                string[] tab = serviceAndArgs.Split('#');

                if (tab.Length >= 1)
                {
                    serviceInfo.serviceId = tab[0];

                    if (!string.IsNullOrEmpty(serviceInfo.serviceId))
                    {
                        string replaceRegExp;

                        if (tab.Length == 1)
                        {
                            replaceRegExp = tab[0];
                        }
                        else
                        {
                            replaceRegExp = tab[0] + '#';
                        }

                        // Replace removes every occurrence of the id text, not just the leading
                        // one, so an argument containing "Svc#" is changed too.
                        string argsStr = serviceAndArgs.Replace(replaceRegExp, "");

                        serviceInfo.arguments = argsStr.Split('#');
                    }
                }
            }

            return serviceInfo;
        }

        #endregion

        #region Initialize to Release

        /// <summary>
        /// Manages the eventual initialization requests sent by the PS to the MAN.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public UiResponseMessage InitilaizeBusinessPresenter(InitializePresenterRqst request)
        {
            // An unknown panel id makes panel null and this throws.
            PanelData panel = this.GetPanelsCollection().GetPanelData(request.PanelId);
            IBusinessPresenter presenter = panel.Presenter;

            // Subscribing before InitializePresenter lets events raised during initialization
            // reach the manager.
            panel.SubscribePresenter();
            bool done = presenter.InitializePresenter(panel.Id);

            foreach (string propertyName in request.listPSPropertiesAttribute)
            {
                // Each presenter property is linked to a model attribute of the same name.
                panel.CreateWidgetPropertyLink(propertyName, propertyName);
            }


            InitializePresenterRsp rsp = new InitializePresenterRsp(request.PanelId)
            {
                Success = done,
            };

            return rsp;
        }

        /// <summary>
        /// Manages the eventual release request sent by the PS to the MAN.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public UiResponseMessage ReleaseBusinessPresenter(ReleasePresenterRqst request)
        {
            // An unknown panel or a missing presenter counts as success.
            bool success = true;

            IBusinessPresenter presenter = RetreivePresenter(request.PanelId);

            if (presenter != null)
            {
                success = presenter.ReleasePresenter();
            }

            ReleasePresenterRsp rsp = new ReleasePresenterRsp(request.PanelId)
            {
                success = success,
            };

            return rsp;
        }

        #endregion

        #region Request to Events

        /// <summary>
        /// Manages the requests sent by the HMI to the PS.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public UiResponseMessage SendRequestsToBusinessPresenter(UiRequestMessage request)
        {
            // Process the request in the presenter
            IBusinessPresenter presenter = RetreivePresenter(request.PanelId);
            // A panel whose presenter is already released (the SIM card panel unregisters its links
            // while it unloads) gets no response.
            return presenter == null ? null : presenter.TreatCurrentRequest(request);
        }

        /// <summary>
        /// Retreives the presenter.
        /// </summary>
        /// <param name="panelId">The panel id.</param>
        /// <returns></returns>
        private IBusinessPresenter RetreivePresenter(string panelId)
        {
            IBusinessPresenter presenter = null;

            PanelData infos = panelsCollection.GetPanelData(panelId);

            if (infos != null)
            {
                presenter = infos.Presenter;
            }

            return presenter;
        }

        /// <summary>
        /// Dtms the event occured.
        /// </summary>
        /// <param name="eventMessages">The event messages.</param>
        public event DtmEventOccuredEventHandler DtmEventOccured
        {
            // Synchronized locks this instance so concurrent subscriptions do not lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                dtmEventOccuredDelegate += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                dtmEventOccuredDelegate -= value;
            }
        }

        /// <summary>
        /// Called when business presenter event occured.
        /// </summary>
        /// <param name="eventMessages">The event messages.</param>
        public void OnBusinessEventOccured(UiEventMessage[] eventMessages)
        {
            // BeginInvoke is legal only on a delegate with a single target, so each subscriber
            // is started separately.
            if (eventMessages != null)
            {
                // Raise the event
                foreach (DtmEventOccuredEventHandler handler in this.dtmEventOccuredDelegate.GetInvocationList())
                    handler.BeginInvoke(eventMessages, null, null);
                
            }
        }

        /// <summary>
        /// Called when business presenter event occured.
        /// </summary>
        /// <param name="eventMessages">The event messages.</param>
        /// <param name="asynchronousCall">Indicate if the call should be asynchronous or synchronous</param>
        public void OnBusinessEventOccured(UiEventMessage[] eventMessages, bool asynchronousCall)
        {
            if (eventMessages != null)
            {
                // Raise the event
                if (asynchronousCall)
                {
                    foreach (DtmEventOccuredEventHandler handler in this.dtmEventOccuredDelegate.GetInvocationList())
                        handler.BeginInvoke(eventMessages, null, null);
                }
                else
                {
                    this.dtmEventOccuredDelegate.Invoke(eventMessages);
                }
            }

        }

        #endregion

        #region Request to Create and close

        /// <summary>
        /// Register View
        /// </summary>
        /// <param name="registerViewRqst">Request message</param>
        /// <returns>Rsp message</returns>
        public UiResponseMessage RegisterView(RegisterViewRqst registerViewRqst)
        {
            string viewId = string.Empty;
            // A FunctionId of -1 means "use PanelId"; any other value resolves the view through
            // the GetServiceId service.
            if (registerViewRqst.FunctionId != -1)
            {
                viewId = this.RetrieveViewId(registerViewRqst.FunctionId);
            }
            else if (!string.IsNullOrEmpty(registerViewRqst.PanelId))
            {
                viewId = registerViewRqst.PanelId;
            }

            RegisterViewRsp rsp = null;

            // Create the viewModel
            PanelData infos = this.GetPanelsCollection().GetPanelData(viewId);

            // Null is returned when the view is unknown, so callers must check for it.
            if (infos != null)
            {
                rsp = new RegisterViewRsp(viewId);

                // The presenter is loaded before the response is filled in.
                this.guiManagerBrick.LoadPresenter_Internal(infos);

                // Retreive data from infos and make the response message
                rsp.BinaryPath = this.guiManagerBrick.Kernel.GetFullAbsoluteBinPath(string.Empty);
                rsp.AssemblyPath = infos.Assembly;
                rsp.PanelFullNameType = infos.FullTypeName;
                rsp.OwnerUIModule = infos.OwnerUIModule;
                rsp.ViewId = viewId;
                rsp.IsMultiProcPanel = infos.MultiProcSupported;
                rsp.IsDialogBox = infos.IsDialogBox;
                rsp.DomainId = this.guiManagerBrick.Kernel.DomainId;
                rsp.Configuration = infos.Configuration;
                rsp.IsEnabled = infos.IsEnabled;
                rsp.Visible = infos.Visible;
            }
            
            // if the right view has been found
            return rsp;
        }

        /// <summary>
        /// Unregister View
        /// </summary>
        /// <param name="unRegisterViewRqst">Request message</param>
        /// <returns>Rsp message</returns>
        public UiResponseMessage UnRegisterView(UnRegisterViewRqst unRegisterViewRqst)
        {
            UnRegisterViewRsp rsp = null;

            try
            {
                // Retreive the panel
                PanelData panelData = this.GetPanelsCollection().GetPanelData(unRegisterViewRqst.PanelId);

                if (panelData != null)
                {
                    // Release does not remove the panel from the collection.
                    panelData.Release();
                }

                // Create a success positive answer
                rsp = new UnRegisterViewRsp(unRegisterViewRqst.PanelId, true);
            }
            catch (Exception ex)
            {
                throw new Exception("Release Screen failed", ex);
            }

            // Send the rsp
            return rsp;
        }

        /// <summary>
        /// Retrieve the service ID for the function ID passed in parameter thanks to GetServiceId service. 
        /// </summary>
        /// <param name="functionId">The id of the function to get the service </param>
        /// <returns>The Id of the service (view)</returns>
        private string RetrieveViewId(int functionId)
        {
            string viewId = string.Empty;

            System.Text.StringBuilder strBuilder = new StringBuilder();

            // The request is XML, for example <GetServiceIdArgs functionId="5"/>.
            XmlWriter w = Tools.Xml.Writing.CreateXmlWriter(true, true, strBuilder);

            w.WriteStartDocument();

            w.WriteStartElement("GetServiceIdArgs");
            w.WriteAttributeString("functionId", functionId.ToString());
            w.WriteEndElement();

            w.WriteEndDocument();
            w.Flush();
            w.Close();

            object[] result = serviceManager.ExecuteInternalService("GetServiceId", new object[] { strBuilder.ToString() });

            if (result != null && result.Length > 0)
            {
                string processResult = (string)result[0];

                if (processResult != null)
                {
                    XmlReader r = Tools.Xml.Reading.CreateXmlReader(processResult, true, true, true, new string[] { });
                    // An empty string is returned when the service gives no result. If
                    // GetServiceIdRet is missing, GetAttribute returns null.
                    r.ReadToFollowing("GetServiceIdRet");

                    viewId = r.GetAttribute("serviceId");
                }
            }

            return viewId;
        }

        #endregion

        #region Set Property, FPTs, UserData and Help information

        /// <summary>
        /// Sets the property value on the view
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public UiResponseMessage SetPSPropertyValue(SetPSPropertyRqst request)
        {
            PanelData panel = this.GetPanelsCollection().GetPanelData(request.PanelId);
            panel.WidgetPropertyChanged(request.PropertyName, request.PropertyValue);

            UiResponseMessage rsp = new SetPSPropertyRsp(request.PanelId)
                                        {
                                            Success = true
                                        };

            return rsp;
        }

        /// <summary>
        /// Gets the functionnal properties.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public UiResponseMessage GetFunctionnalProperties(GetListFunctionnalPropertiesRqst request)
        {
            PanelData panel = this.GetPanelsCollection().GetPanelData(request.PanelId);
            Dictionary<string, object> functionPropertiesDico = panel.Presenter.GetFunctionnalProperties();

            GetListFunctionnalPropertiesRsp rsp = new GetListFunctionnalPropertiesRsp(request.PanelId);

            Dictionary<string, object> filteredFunctionPropertiesDico = new Dictionary<string, object>();

            if (functionPropertiesDico != null)
            {
                foreach (KeyValuePair<string, object> pair in functionPropertiesDico)
                {
                    if (!filteredFunctionPropertiesDico.ContainsKey(pair.Key))
                    {
                        filteredFunctionPropertiesDico.Add(pair.Key, pair.Value);
                    }
                }
            }

            // The kernel is always offered under "KERNEL", unless the presenter already supplied
            // that key.
            if (!filteredFunctionPropertiesDico.ContainsKey("KERNEL"))
            {
                filteredFunctionPropertiesDico.Add("KERNEL", guiManagerBrick.Kernel);
            }

            rsp.FunctionalPropertiesDico = filteredFunctionPropertiesDico;

            return rsp;
        }

        /// <summary>
        /// Gets the user data.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>A responce message, containing the requested user data.</returns>
        public UiResponseMessage GetUserData(GetUserDataRqst request)
        {
            // Retreive the panel
            PanelData panel = this.GetPanelsCollection().GetPanelData(request.PanelId);

            // Get te data from the panel
            object[] userData = panel.UserData;

            // Construct the response model
            GetUserDataRsp rsp = new GetUserDataRsp(request.PanelId);

            // Add the data to the response
            rsp.UserData = userData;

            return rsp;
        }

        
        /// <summary>
        /// Gets the help data.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public UiResponseMessage GetHelpData(UiRequestMessage request)
        {
            GetHelpDataRsp rsp = null;
            string deviceID = ((GetHelpDataRqst)request).DeviceID;

            // Call the GUIManager to get the help data assigned to a GUI element
            object[] help = this.guiManagerBrick.GetHelpData(deviceID);

            // Check returned result
            if ((null != help) && (help.Length > 0) && (null != help[0]))
            {
                // Expects at least four entries: path, navigator, context and MIME type. A shorter
                // array throws here.
                int helpNavigator = help[1].ParseNaZ();

                // Initialize the library response
                GetHelpDataRsp helpNS = new GetHelpDataRsp(String.Empty);

                helpNS.FilePath = help[0].ParseNaE();   // Name or Path to the help file
                helpNS.HelpNavigator = helpNavigator;   // HelpNavigator value enfined in HelpProvider service class
                helpNS.HelpContext = help[2].ParseNaE();    // Context ID to use for identifying a context in the target help file                
                helpNS.MimeType = help[3].ParseNaE();   // MIME type for remote help content retrieval

                // Ready to return
                rsp = helpNS;
            }

            return rsp;
        }
        
        /// <summary>
        /// Gets the show help data.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public UiResponseMessage GetShowHelpData(UiRequestMessage request)
        {
            GetShowHelpRsp rsp = new GetShowHelpRsp(String.Empty)
            {
                ShowHelp = this._ShowDtmContextHelp,
            };

            return rsp;
        }


        /// <summary>
        /// Help context of the panel, as the views file gives it
        /// </summary>
        public UiResponseMessage GetHelpContextByPanelId(GetHelpContextByPanelIdRqst request)
        {
            return new GetHelpContextByPanelIdRsp(request.PanelId)
            {
                HelpContext = this.guiManagerBrick.GetHelpContextByPanelId(request.PanelId),
            };
        }

        /// <summary>
        /// Gets the extra data from PM.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public UiResponseMessage GetFromExtraDataPM(UiRequestMessage request)
        {
            GetFromExtraDataPMRsp rsp = null;

            string attributFullPath = ((GetFromExtraDataPMRqst)request).AttributeFullPath;
            object attributeValue = this.guiManagerBrick.GetFromExtraDataPM(attributFullPath);

            rsp = new GetFromExtraDataPMRsp(string.Empty)
            {
                AttributeValue = (attributeValue == null) ? "" : attributeValue,
            };

            return rsp;
        }

        #endregion

        #region Dialog box

        /// <summary>
        /// Sets the dialog result.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public UiResponseMessage SetDialogResult(SetDialogResultRqst request)
        {
            PanelData panel = this.GetPanelsCollection().GetPanelData(request.PanelId);
            // A panel whose presenter is not a dialog presenter gives null here, and the next line
            // throws.
            PSDialogBoxGenericPresenter presenter = panel.Presenter as PSDialogBoxGenericPresenter;

            presenter.SetDialogResult(request.DialogResult);


            return new SetDialogResultRsp(request.PanelId);

        }
        #endregion

        #region Other interface methods

        /// <summary>
        /// Shows the DTM context help.
        /// </summary>
        public void SetShowHelp(bool showDtmContextHelp)
        {
            this._ShowDtmContextHelp = showDtmContextHelp;
        }
        #endregion

        #endregion

    }
}
