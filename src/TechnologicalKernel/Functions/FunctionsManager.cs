/*
 * Connects an FDT container to the internal services layer for DTM functions. Container requests
 * (list functions, invoke one, enable private dialog, set the GUI label) go through
 * fdtDtmDataConvertor into PS3 buffers and are sent as internal services, and the replies are read
 * back with schema-validating XML readers. In the other direction, ExecuteExternalService forwards
 * screen-opening requests to the container's ActiveX and dialog interfaces, and OnEvent turns
 * service events into IDtmEvents callbacks. invokeFunctionIds links a function id to its container
 * invoke id from InvokeFunctionRequest until the FunctionFinished event. Each application window
 * runs on its own thread and message loop and is tracked in windows and applicationThreads under
 * the windows lock, so ExitApplication can close it and join its thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using TechnologicalKernel.Shared;
using KernelInterfaces.Architecture;
using CommonTools.IO;
using Jigfdt.Fdt100;
using System.Drawing;
using System.Windows.Forms;
using TechnologicalKernel;
using TechnologicalKernel.DtmCore;
using System.Threading;

namespace TechnologicalKernel.Functions
{
    using CommonTools = TechnologicalKernel.Shared.CommonTools;


    internal class FunctionsManager : FdtDtmInterfaceManager, IScreenProvider
    {
        /// <summary>
        /// Namespace that ExtractFunctionId uses to read the functionId attribute of the
        /// FDTFunctionCall element.
        /// </summary>
        public const string NS_FUNCTION_NAMESPACE = "x-schema:DTMFunctionsSchema.xml";
        public const string NS_OPERATION_PHASE_NAMESPACE = "x-schema:FDTOperationPhaseSchema.xml";
        /// <summary>
        /// Open application windows keyed by invoke id. Reads and writes happen on several threads,
        /// always under a lock on this dictionary.
        /// </summary>
        Dictionary<string, ApplicationForm> windows;
        /// <summary>
        /// Thread that runs each window's message loop, keyed by invoke id. It is guarded by the
        /// lock on windows, not by its own lock, so both maps change together.
        /// </summary>
        private Dictionary<string, Thread> applicationThreads;
        /// <summary>
        /// The container is hard-cast to these three interfaces, so construction throws
        /// InvalidCastException if it lacks any of them. IFdtActiveX2 uses as and may be null, and
        /// OpenScreenModalDlg checks for that.
        /// </summary>
        private Jigfdt.Fdt100.IDtmEvents dtmEvents;
        private Jigfdt.Fdt100.IFdtActiveX2 fdtActiveX2;
        private Jigfdt.Fdt100.IFdtActiveX fdtActiveX;
        private Jigfdt.Fdt100.IFdtDialog fdtDialog;
        private string guiLabel;
        /// <summary>
        /// Maps functionId to the container's invokeId for functions that have started but not
        /// finished. Every access takes a lock on this dictionary because FunctionFinished events
        /// arrive independently of the invoking call.
        /// </summary>
        private Dictionary<string, string> invokeFunctionIds;
        DtmWrapper dtmWrapper;
        private Thread currentThreadApplication;
        private bool notificationInProgess = false;

        private delegate IScreen GetGraphicalScreenDel(string serviceId);

        public FunctionsManager(Jigfdt.Fdt100.IFdtContainer fdt, string systemTag, FdtDtmVersion fdtVersion, FilesManager filesManagerToUse,
                                DtmWrapper dtmWrapper)
            : base(fdt, systemTag, fdtVersion, filesManagerToUse)
        {
            this.guiLabel = string.Empty;
            this.dtmEvents = (Jigfdt.Fdt100.IDtmEvents)fdt;
            this.fdtActiveX2 = fdt as Jigfdt.Fdt100.IFdtActiveX2;
            this.fdtActiveX = (Jigfdt.Fdt100.IFdtActiveX)fdt;
            this.fdtDialog = (Jigfdt.Fdt100.IFdtDialog)fdt;
            this.dtmWrapper = dtmWrapper;
            invokeFunctionIds = new Dictionary<string, string>();
            windows = new Dictionary<string, ApplicationForm>();
            applicationThreads = new Dictionary<string, Thread>();
            // Sets the converter field used by every method here to translate between FDT/DTM
            // buffers and PS3 buffers.
            fdtDtmDataConvertor = new FunctionsDataConvertor(filesManagerToUse, systemTag);
        }

        /// <summary>
        /// Wraps operationState in a one-element list for the converter. If the converted arguments
        /// are null or empty, no service is called and an empty string is returned. Otherwise the
        /// GetFunctions reply is converted back to FDT/DTM format.
        /// </summary>
        public string GetFunctions(string operationState)
        {
            List<string> inputValues = new List<string>(1);
            inputValues.Add(operationState);
            string getFunctionArgs = fdtDtmDataConvertor.FromFdtDtmToPS3(inputValues, FunctionsFormatId.GetFunctionsArgs);
            string getFunctionRet = string.Empty;
            if (!String.IsNullOrEmpty(getFunctionArgs))
            {
                string getFunctionRetPS3 = servicesProvider.ExecuteInternalService("GetFunctions", getFunctionArgs);
                List<string> inputValues2 = new List<string>(1);
                inputValues2.Add(getFunctionRetPS3);
                getFunctionRet = fdtDtmDataConvertor.FromPS3ToFdtDtm(inputValues2, FunctionsFormatId.GetFunctionsRet);
            }
            return getFunctionRet;
        }

        public bool InvokeFunctionRequest(string invokeId, string functionCall)
        {
            bool started = false;
            string functionId = ExtractFunctionId(functionCall);
            if (!String.IsNullOrEmpty(functionId))
            {
                // The entry is added before the service runs, so a FunctionFinished event handled
                // while the call is still in progress can find the invoke id. A functionId that is
                // already pending makes Dictionary.Add throw.
                lock (invokeFunctionIds) invokeFunctionIds.Add(functionId, invokeId);
                string callBufferEndodedWithPs3 = fdtDtmDataConvertor.FromFdtDtmToPS3(FunctionsFormatId.InvokeFunctionRequestArgs, functionCall);
                string invokeFunctionRetPS3 = servicesProvider.ExecuteInternalService("InvokeFunctionRequest", callBufferEndodedWithPs3);
                if (!String.IsNullOrEmpty(invokeFunctionRetPS3))
                {
                    XmlReader invokeFunctionXmlReader = CommonTools.CreateXmlReader(filesManager, invokeFunctionRetPS3, true, true, true, Path.Combine(filesManager.DataFolderAbsolutePath, @"./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/Internal/App/InvokeFunctionRet.xsd"));
                    bool atleastOneInvokeFunctionReqRetFoundInDoc = invokeFunctionXmlReader.ReadToFollowing("InvokeFunctionRequestRet");
                    if (atleastOneInvokeFunctionReqRetFoundInDoc)
                    {
                        string started_attribute = invokeFunctionXmlReader.GetAttribute("started");
                        // TryParse leaves started false when the attribute is missing or is not
                        // "true" or "false".
                        bool.TryParse(started_attribute, out started);
                    }
                }
                // When the function did not start, no FunctionFinished event is expected, so the
                // pending entry is dropped.
                if (!started) lock (invokeFunctionIds) invokeFunctionIds.Remove(functionId);
            }
            return started;
        }

        /// <summary>
        /// Scans forward to the first element named FDTFunctionCall and stops there. If there is no
        /// such element, or it lacks the namespaced functionId, the value stays null and an
        /// XmlError is reported.
        /// </summary>
        private string ExtractFunctionId(string functionCall)
        {
            XmlReader xmlFunctionCallReader = CommonTools.CreateXmlReader(filesManager, functionCall, true, true, true);
            string functionIdValue = null;

            while (xmlFunctionCallReader.Read())
            {
                if (xmlFunctionCallReader.Name == "FDTFunctionCall")
                {
                    // Function id.
                    functionIdValue = xmlFunctionCallReader.GetAttribute("functionId", NS_FUNCTION_NAMESPACE);
                    break;
                }
            }
            if (functionIdValue == null) CoreManager._ThrowError(TechnologicalKernelExceptionType.XmlError, "Unable to extract the functionId, from the functionCall buffer.");

            return functionIdValue;
        }

        public bool PrivateDialogEnabled(bool enabled)
        {
            // Sends the flag as lowercase "true" or "false".
            string enabledValue = enabled.ToString(defaultCulture).ToLower(defaultCulture);
            string enablePrivateDialogBufArgsPS3 = fdtDtmDataConvertor.FromFdtDtmToPS3(FunctionsFormatId.EnablePrivateDialogArgs, enabledValue);
            string enablePrivateDialogRetPS3 = this.SendInternalService("EnablePrivateDialog", enablePrivateDialogBufArgsPS3);
            XmlReader xmlReader = CommonTools.CreateXmlReader(filesManager, enablePrivateDialogRetPS3, true, true, true, Path.Combine(filesManager.DataFolderAbsolutePath, @"./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/Internal/App/EnablePrivateDialogRet.xsd"));
            bool enablePrivateDialogOK = false;
            while (xmlReader.Read())
            {
                if (xmlReader.Name == "EnablePrivateDialogRet")
                {
                    string attributeValue = xmlReader.GetAttribute("successed");
                    // Boolean.Parse throws when the successed attribute is missing or is not a
                    // boolean string. Only the first EnablePrivateDialogRet element is read.
                    enablePrivateDialogOK = Boolean.Parse(attributeValue);
                    break;
                }
            }
            return enablePrivateDialogOK;
        }

        public bool SetSystemGuiLabel(string systemGuiLabel)
        {
            // The label is stored before the service is called, so it stays set even when the
            // reply reports failure.
            guiLabel = systemGuiLabel;
            string setSystemGuiLabelArgsPS3 = fdtDtmDataConvertor.FromFdtDtmToPS3(FunctionsFormatId.SetSystemGuiLabelArgs, guiLabel);
            string setSystemGuiLabelRetPS3 = this.SendInternalService("SetSystemGuiLabel", setSystemGuiLabelArgsPS3);
            XmlReader xmlReader = CommonTools.CreateXmlReader(filesManager, setSystemGuiLabelRetPS3, true, true, true, Path.Combine(filesManager.DataFolderAbsolutePath, @"./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/Internal/App/SetSystemGuiLabelRet.xsd"));
            bool setSystemGuiLabelOK = false;
            // The loop does not stop at a match, so when several SetSystemGuiLabelRet elements
            // appear, the last one's success attribute decides the result.
            while (xmlReader.Read())
            {
                if (xmlReader.Name == "SetSystemGuiLabelRet")
                {
                    string attributeValue = xmlReader.GetAttribute("success");
                    setSystemGuiLabelOK = Boolean.Parse(attributeValue);
                }
            }
            return setSystemGuiLabelOK;
        }

        
        /// <summary>
        /// Raises the container callback on a new thread so that OnEvent returns without waiting
        /// for the container. The system tag is packed into an object array because the thread's
        /// start method takes one object.
        /// </summary>
        private void NotifyAsynchronouslyFunctionsListChanged()
        {
           
            object[] arg = {systemTag};
            Thread th = new Thread(OnFunctionChanged);
            th.Start(arg);
        }

       


        private void OnFunctionChanged(object args)
        {
            object[] argsTab = (object[])args;
            string sysTag = (string)argsTab[0];
          
            try
            {
                // Exceptions from the container are swallowed, because an unhandled exception on
                // this background thread would end the process.
                dtmEvents.OnFunctionChanged(systemTag);
            }
            catch (ExecutionEngineException) { }
            catch (Exception) { }
        }

        /// <summary>
        /// Reads functionId and success from FunctionFinishedArgs. The loop does not break, so the
        /// last such element wins, and bool.Parse throws on a missing or non-boolean success.
        /// </summary>
        private void NotifyFunctionFinished(string functionFinishedEventArgs)
        {
            string funcId = null;
            bool success = false;
            XmlReader xmlFunctionFinishedReader = CommonTools.CreateXmlReader(filesManager, functionFinishedEventArgs, true, true, true, Path.Combine(filesManager.DataFolderAbsolutePath, @"./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Events/FunctionFinishedArgs.xsd"));
            while (xmlFunctionFinishedReader.Read())
            {
                if (xmlFunctionFinishedReader.Name == "FunctionFinishedArgs")
                {
                    // Function id attribute.
                    funcId = xmlFunctionFinishedReader.GetAttribute("functionId");

                    // Success attribute.
                    success = bool.Parse(xmlFunctionFinishedReader.GetAttribute("success"));
                }
            }

            if (funcId == null)
            {
                CoreManager._ThrowError(TechnologicalKernelExceptionType.XsltError, "Function id of the finished function is null.");
            }

            // An unknown funcId makes the indexer throw KeyNotFoundException, which the catch
            // below swallows. The entry is removed only after the container callback returns
            // normally, so a throwing callback leaves it pending.
            lock (invokeFunctionIds)
            {
                try
                {
                    // Notify the Dtm about the end of the function.
                    dtmEvents.OnInvokedFunctionFinished(invokeFunctionIds[funcId], success);
                    // Now the function has finished.
                    invokeFunctionIds.Remove(funcId);
                }
                catch (ExecutionEngineException) { }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Converts the PS3 call into container arguments, asks the container for a modal ActiveX
        /// dialog, and converts the boolean result back to PS3 as its string form.
        /// </summary>
        private string OpenScreenModalDlg(string ps3FunctionCall)
        {
            string fdtOpenDialogActiveXControlRequestArgs = fdtDtmDataConvertor.FromPS3ToFdtDtm(FunctionsFormatId.OpenScreenInModalWindowArgs, ps3FunctionCall);
            string ps3OpenScreenBufferRet;
            if (fdtActiveX2 != null)
            {
                bool fdtOpenDialogActiveXResult = fdtActiveX2.OpenDialogActiveXControlRequest(systemTag, fdtOpenDialogActiveXControlRequestArgs);
                ps3OpenScreenBufferRet = fdtDtmDataConvertor.FromFdtDtmToPS3(FunctionsFormatId.OpenScreenInModalWindowRet, fdtOpenDialogActiveXResult.ToString());
            }
            else
            {
                // A container without IFdtActiveX2 cannot open modal dialogs, so null is returned
                // to the caller.
                ps3OpenScreenBufferRet = null;
            }
            return ps3OpenScreenBufferRet;
        }

        /// <summary>
        /// Same round trip as the modal case, but through IFdtActiveX to open an embedded control.
        /// It has no null check because that interface is required by the constructor.
        /// </summary>
        private string OpenScreenEmbeddedDlg(string ps3FunctionCall)
        {
            string fdtOpenActiveXControlRequestArgs = fdtDtmDataConvertor.FromPS3ToFdtDtm(FunctionsFormatId.OpenScreenInEmbbeddedWindowArgs, ps3FunctionCall);
            bool fdtOpenActiveXControlResult = fdtActiveX.OpenActiveXControlRequest(systemTag, fdtOpenActiveXControlRequestArgs);
            return fdtDtmDataConvertor.FromFdtDtmToPS3(FunctionsFormatId.OpenScreenInEmbbeddedWindowRet, fdtOpenActiveXControlResult.ToString());
        }

        /// <summary>
        /// Shows a message through the container's UserDialog and converts the container's string
        /// answer back to PS3.
        /// </summary>
        private string OpenScreenMessageDlg(string ps3FunctionCall)
        {
            string fdtDisplayMessageArgs = fdtDtmDataConvertor.FromPS3ToFdtDtm(FunctionsFormatId.OpenScreenMessageInModalWindowArgs, ps3FunctionCall);
            string fdtMessageResult = fdtDialog.UserDialog(systemTag, fdtDisplayMessageArgs);
            return fdtDtmDataConvertor.FromFdtDtmToPS3(FunctionsFormatId.OpenScreenMessageInModalWindowRet, fdtMessageResult);
        }

        /// <summary>
        /// Builds a GetServiceIdArgs document carrying functionId, asks the GetServiceId service
        /// for the matching serviceId, then asks servicesProvider whether that service has a
        /// graphical screen. An empty reply returns false.
        /// </summary>
        public bool LoadUseOfScreen(string functionId)
        {
            bool serviceHasScreen = false;
             
            StringBuilder builder = new StringBuilder();
            XmlWriter writer = CommonTools.CreateXmlWriter(true, builder);
            writer.WriteStartDocument();
            writer.WriteStartElement("GetServiceIdArgs");
            writer.WriteAttributeString("functionId", functionId);
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            writer.Close();
            // Send internalservice 
            string getServicesRetPS3 = servicesProvider.ExecuteInternalService("GetServiceId", builder.ToString());

            // Read it.
            if (!String.IsNullOrEmpty(getServicesRetPS3))
            {
                XmlReader reader = CommonTools.CreateXmlReader(filesManager, getServicesRetPS3, true, true, true);
                // If GetServiceIdRet is absent, the reader ends at end of input and GetAttribute
                // yields null, which is passed on as the service id.
                reader.ReadToFollowing("GetServiceIdRet");
                string serviceId = reader.GetAttribute("serviceId");
              
            
                    // Get Graphical screen if defined.
                    serviceHasScreen = servicesProvider.GetGraphicalServiceScreen(serviceId);
                  
            }
            return serviceHasScreen;
        }

        public bool LoadUseOfScreen(string functionId, out Size controSize)
        {
            bool serviceHasScreen = false;
            // 700 by 500 is the size reported when the GetServiceId reply is empty. Otherwise
            // GetGraphicalServiceScreen overwrites it through its out parameter.
            controSize = new Size(700, 500);
            StringBuilder builder = new StringBuilder();
            XmlWriter writer = CommonTools.CreateXmlWriter(true, builder);
            writer.WriteStartDocument();
            writer.WriteStartElement("GetServiceIdArgs");
            writer.WriteAttributeString("functionId", functionId);
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            writer.Close();
            // Send internalservice 
            string getServicesRetPS3 = servicesProvider.ExecuteInternalService("GetServiceId", builder.ToString());

            // Read it.
            if (!String.IsNullOrEmpty(getServicesRetPS3))
            {
                XmlReader reader = CommonTools.CreateXmlReader(filesManager, getServicesRetPS3, true, true, true);
                reader.ReadToFollowing("GetServiceIdRet");
                string serviceId = reader.GetAttribute("serviceId");

                    // Get Graphical screen if defined.
                    serviceHasScreen = servicesProvider.GetGraphicalServiceScreen(serviceId, out controSize);

            }
            return serviceHasScreen;
        }

        /// <summary>
        /// Closes the control on a new thread and returns false at once, so the result never
        /// reflects whether the close succeeded.
        /// </summary>
        public bool CloseHMI(string invokeId)
        {
            Thread closeHMIThread = new Thread(CloseHMIAsync);
            closeHMIThread.Start(invokeId);
            return false;
        }

        private void CloseHMIAsync(object args)
        {
            string invokeId = args as string;
            // A null or empty invoke id sends no close request.
            if(!string.IsNullOrEmpty(invokeId))
            {
                fdtActiveX.CloseActiveXControlRequest(invokeId);
            }
        }

        /// <summary>
        /// Always allows the close, with no checks.
        /// </summary>
        public bool BeforeCloseHMI()
        {
            return true;
        }

        public void OnHmiRelease(string invokeId)
        {
            // Exceptions from the container's OnApplicationClosed are swallowed, so a failing
            // container does not propagate into the caller.
            try
            {
                dtmEvents.OnApplicationClosed(invokeId);
            }
            catch (ExecutionEngineException) { }
            catch (Exception) { }

        }


        public override string ExecuteExternalService(string serviceId, string serviceArgs)
        {
                string retServiceValue = null;

                // Dispatches on the exact service id; any unrecognized id returns null.
                if (serviceId.CompareTo("OpenScreenInModalWindow") == 0)
                {
                    retServiceValue = OpenScreenModalDlg(serviceArgs);
                }
                else if (serviceId.CompareTo("OpenScreenMessageInModalWindow") == 0)
                {
                    retServiceValue = OpenScreenMessageDlg(serviceArgs);
                }
                else if (serviceId.CompareTo("OpenScreenInEmbbeddedWindow") == 0)
                {
                        retServiceValue = OpenScreenEmbeddedDlg(serviceArgs);
                }
            

            return retServiceValue;
        }

        public override void OnEvent(string eventId, string eventArgs)
        {
                // Only FunctionsListChanged and FunctionFinished are handled; any other event id
                // is reported as a framework error naming the id.
                if (eventId.CompareTo("FunctionsListChanged") == 0)
                {
                    NotifyAsynchronouslyFunctionsListChanged();
                }
                else if (eventId.CompareTo("FunctionFinished") == 0)
                {
                    NotifyFunctionFinished(eventArgs);
                }
                else
                {
                    CoreManager._ThrowError(TechnologicalKernelExceptionType.FmkError, "Unknow event : " + eventId.ToString());
                }
        }

        /// <summary>
        /// Returns true as soon as the thread starts, before the window exists or the HMI has been
        /// initialized.
        /// </summary>
        public bool StartApplication(string invokeId, string functionCall, string windowTitle)
        {
            Object[] objects = { invokeId, functionCall, windowTitle };
            // Only the most recent application thread is kept in this field; ExitApplication joins
            // the thread recorded for the given invoke id.
            currentThreadApplication = new Thread(StartApplicationAsync);
            currentThreadApplication.Start(objects);
            return true;
        }

        /// <summary>
        /// Runs on the thread created by StartApplication, which becomes the UI thread of the new
        /// window.
        /// </summary>
        private void StartApplicationAsync(object parameters)
        {
            //Build form
            Object[] objects = (object[])parameters;
            string invokeId = (string)objects[0];
            string functionCall = (string)objects[1];
            string windowTitle = (string)objects[2];

            // The window map is read and written from several threads under a lock.
            ApplicationForm newWindow;
            lock (windows)
            {
                // A second start for the same invoke id reuses the window. BringToFront is
                // marshalled with BeginInvoke because the form belongs to another thread. If its
                // handle is not created yet, nothing is done, and this thread ends without a loop.
                if (windows.ContainsKey(invokeId))
                {
                    ApplicationForm existingWindow = windows[invokeId];
                    if (existingWindow.IsHandleCreated) existingWindow.BeginInvoke(new MethodInvoker(existingWindow.BringToFront));
                    return;
                }

                newWindow = new ApplicationForm();
            
                windows.Add(invokeId, newWindow);
                // The thread is recorded under the same lock as the window so ExitApplication can
                // join the exact thread that owns this form.
                applicationThreads[invokeId] = Thread.CurrentThread;
            }
            newWindow.Text = windowTitle;
            // FormClosed notifies the container, and Closing routes a close started from the
            // window through ExitApplication.
            newWindow.FormClosed += OnWindowclosed;
            newWindow.Closing += newWindow_Closing;

            //add hmi
            HMIActiveX hmi = new HMIActiveX();
            hmi.Init(invokeId, functionCall, dtmWrapper);

            //store for exit application
            newWindow.invokeId = invokeId;

            // embed hmi
            newWindow.SetEmbeddedHMI(hmi);

            //show
            newWindow.Show();
            // After Show, Application.Run starts this thread's message loop and blocks until the
            // form closes, so the thread lives exactly as long as the window.
            newWindow.BringToFront();

            //block thread
            Application.Run(newWindow);
      
        }

        /// <summary>
        /// Looks up the window under the lock, but calls CanClose and the close outside it, so
        /// other window operations are not blocked while the form closes.
        /// </summary>
        public bool ExitApplication(string invokeId)
        {
            bool closed = false;
            ApplicationForm newWindow = null;
            
            lock (windows)
            {
                if (windows.ContainsKey(invokeId)) newWindow = windows[invokeId];
            }
            if (newWindow != null)
            {
            
                // When the form refuses to close, the maps are left untouched and false is
                // returned.
                bool canClose = newWindow.CanClose();
                if (canClose)
                {
                    newWindow.CloseApplicationForm();
                    // Calls the closed handler directly with null event args, so the container's
                    // OnApplicationClosed is raised as part of this call.
                    OnWindowclosed(newWindow, null);
                    Thread applicationThread = null;
                    lock (windows)
                    {
                        // Both map entries are removed under one lock, so a later StartApplication
                        // with the same invoke id creates a fresh window.
                        windows.Remove(invokeId);
                        if (applicationThreads.ContainsKey(invokeId))
                        {
                            applicationThread = applicationThreads[invokeId];
                            applicationThreads.Remove(invokeId);
                        }
                    }
                    closed = true;
                   
                    
                    // Waits for the window thread's message loop to end, unless called on it.
                    if (applicationThread != null && applicationThread != Thread.CurrentThread) applicationThread.Join();
                    // Clears the field regardless of which application was closed, since it only
                    // ever held the most recent thread.
                    currentThreadApplication = null;
                    
                }
            }
                
            return closed;
        }


        //called on form close event
        void newWindow_Closing(Object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Routes a close started from the window through ExitApplication, unless the form's
            // closing flag is already set. On the window's own thread, ExitApplication finds the
            // current thread and does not join it.
            ApplicationForm form = (ApplicationForm)sender;
            if (!form.closing)
            {
                ExitApplication(form.invokeId);
            }
           
        }

        private void OnWindowclosed(object sender, FormClosedEventArgs e)
        {
            ApplicationForm formGraphicalScreen = (ApplicationForm)sender;
         
            try
            {
                // The invoke id stored on the form identifies the application to the container.
                // Failures from the container are swallowed.
                dtmEvents.OnApplicationClosed(formGraphicalScreen.invokeId);
            }
            catch (ExecutionEngineException) { }
            catch (Exception ) {  }
        }
    }
}
