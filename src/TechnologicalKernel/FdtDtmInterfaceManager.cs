#region Using Directives

using System;
using Jigfdt.Fdt100;
using CommonTools.IO;
using System.Globalization;
using KernelInterfaces.Architecture;
#endregion

namespace TechnologicalKernel
{
    /// <summary>
    /// Base of all the FDT/DTM Interface Services Manager.
    /// </summary>
    internal abstract class FdtDtmInterfaceManager
    {
        #region Delegates Type

        /// <summary>
        /// Generic delegate type to simplify all external service call.
        /// </summary>
        protected delegate string ExecuteInternalServiceDel(string serviceId, 
                                                            string arguments);
        #endregion

        #region Protected attributes

        /// <summary>
        /// The unique tag name of the running system.
        /// </summary>
        protected string systemTag;

        #endregion

        #region Public attributes

        /// <summary>
        /// The FDT Container to be accessed by the DTM.
        /// </summary>
        public IInternalServicesProvider servicesProvider;
        
        /// <summary>
        /// Allows to send message to the application
        /// </summary>
        protected IMessageExecutor akMessenger;

        /// <summary>
        /// Object responsible to convert data comming from the FDT/DTM to Frame or
        /// other FDT/DTM
        /// </summary>
        protected FdtDtmDataConvertor fdtDtmDataConvertor;

        /// <summary>
        /// The FDT Container.
        /// </summary>
        protected Jigfdt.Fdt100.IFdtContainer fdt;

        /// <summary>
        /// The files manager to use.
        /// </summary>
        protected CommonTools.IO.FilesManager filesManager;

        /// <summary>
        /// The Fdt Container version.
        /// </summary>
        protected FdtDtmVersion fdtVersion = null;

        /// <summary>
        /// The current default culture.
        /// </summary>
        protected System.Globalization.CultureInfo defaultCulture;
         

        #endregion

        #region Constructors

        /// <summary>
        /// Creates the different required members to launch the FDT/DTM communication
        /// </summary>
        public FdtDtmInterfaceManager(IFdtContainer fdt,
                                        string systemTag,
                                        FdtDtmVersion fdtVersion,
                                        FilesManager filesManagerToUse)
        {
            // No argument is checked here; a null container, tag or version is stored as is and
            // only fails when a subclass uses it.
            this.fdt = fdt;
            this.systemTag = systemTag;
            this.filesManager = filesManagerToUse;
            this.fdtVersion = fdtVersion;
            // Numbers and text handed over the FDT boundary are formatted with this fixed culture,
            // not the machine culture, so both sides read the same decimal and list separators.
            this.defaultCulture = new CultureInfo("en-US");
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Executes a specific service.
        /// 
        /// </summary>
        /// <returns> Returns the service return value.</returns>
        /// <param name="serviceId"> The designed service to execute.</param>
        /// <param name="serviceArgs"> The given service arguments.</param>
        public abstract string ExecuteExternalService(string serviceId, 
                                                        string serviceArgs);

        /// <summary>
        /// Throws the specified event to the FDT/DTM 
        /// </summary>
        public abstract void OnEvent(string eventId, 
                                        string eventArgs);

        #endregion

        /// <summary>
        /// Sets the internal services provider to be used
        /// </summary>
        /// <param name="intServicesProvider">the internal services provider to use</param>
        public void SetIntServicesProvider(IInternalServicesProvider intServicesProvider)
        {
            // May be called again later; every SendInternalService call after that goes to the new
            // provider.
            this.servicesProvider = intServicesProvider;
        }

        /// <summary>
        /// Sets the Message Executor
        /// </summary>
        /// <param name="akMessageExecutor">the message executor to use</param>
        public void SetAKMessnger(KernelInterfaces.Architecture.IMessageExecutor akMessageExecutor)
        {
            // Subclasses must test for null before use, since nothing forces this to be set before
            // the first message.
            this.akMessenger = akMessageExecutor;
        }

        /// <summary>
        /// Executes the internal service.
        /// </summary>
        /// <param name="serviceId">the service id to execute</param>
        /// <param name="arguments">the arguments of the service</param>
        /// <returns>the result of the service execution</returns>
        public string SendInternalService(string serviceId, string arguments)
        {
            // Throws NullReferenceException until SetIntServicesProvider has been called.
            return servicesProvider.ExecuteInternalService(serviceId, arguments);
        }
    }
}
