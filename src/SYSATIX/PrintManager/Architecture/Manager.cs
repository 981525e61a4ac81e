/*
 * Exposes print-management operations as a functional port by forwarding every public call to one
 * PrintableDataSetContextManager that the constructor builds from the same owner and kernel.
 * Registration, unregistration, hierarchy and property loading, and context switching all act on
 * that one object, so context state set by ActivateContext or RestorePreviousContext is seen by
 * later registrations. The class keeps no print state of its own.
 */
using System;
using ArchitectureLayer.Architecture;
using SYSATIX.PrintManager.Services;

namespace SYSATIX.PrintManager.Architecture
{
    /// <summary>
    /// Implements IPrintManagerPort through the forwarding methods below, with FunctionalPort as
    /// its base.
    /// </summary>
    public class Manager : FunctionalPort, IPrintManagerPort
    {
        #region constants declarations

        protected const String _FunctionNameManager = "Manager";

        protected const String _ParameterNameMyKernel = "myKernel";
        protected const String _ParameterNameMyOwner = "myOwner";

        protected const String _ErrorMsgNullParameter = "{0}-{1} : null is not allowed for parameter : \"{2}\".";

        #endregion

        #region private field declarations

        /// <summary>
        /// Readonly and created once per Manager, so every forwarded call shares one instance and
        /// its state.
        /// </summary>
        private readonly PrintableDataSetContextManager printableDataSetContextManager;

        #endregion

        #region constructor

        /// <summary>
        /// The same owner goes to the base port and to the context manager, so both refer to one
        /// architecture element; the kernel is used only by the context manager.
        /// </summary>
        public Manager(IArchitectureElement myOwner, IKernel myKernel) : base(myOwner)
        {
            printableDataSetContextManager = new PrintableDataSetContextManager(myOwner, myKernel);
        }

        #endregion

        #region properties declarations
        /// <summary>
        /// Internal accessor that returns the same instance the public methods use, so code in this
        /// assembly that goes through it sees the same registrations and context.
        /// </summary>
        internal PrintableDataSetContextManager MyPrintableDataSetContextManager
        {
            get
            {
                return printableDataSetContextManager;
            }
        }
        #endregion

        #region override methods definitions

        /// <summary>
        /// Release does no work at this level, and the context manager is not touched here.
        /// </summary>
        protected override void DoRelease()
        {
        }

        #endregion

        /// <summary>
        /// Forwards to the file registration of the context manager.
        /// </summary>
        public void RegisterPrintableDataModelFromFile(string theModelId, IDataToPrintProvider theProvider, string theDescriptionFile, string contextId)
        {
            MyPrintableDataSetContextManager.RegisterPrintableDataModelFromFile(theModelId, theProvider, theDescriptionFile, contextId);
        }

        public void RegisterPrintableDataModelFromBuffer(string theModelId, IDataToPrintProvider theProvider, string theDescriptionBuffer, string contextId)
        {
            MyPrintableDataSetContextManager.RegisterPrintableDataModelFromBuffer(theModelId, theProvider, theDescriptionBuffer, contextId);
        }

        /// <summary>
        /// This overload also takes a module id and passes both ids, the provider, the path-named
        /// argument and the context id, in that order, to the context manager's matching overload.
        /// </summary>
        public void RegisterPrintableDataModelFromBuffer(string moduleId, string theModelId, IDataToPrintProvider theProvider, string theDescriptionBufferFilePath, string contextId)
        {
            MyPrintableDataSetContextManager.RegisterPrintableDataModelFromBuffer(moduleId, theModelId, theProvider, theDescriptionBufferFilePath, contextId);
        }

        /// <summary>
        /// Takes no context id and calls the context manager's single-argument overload, so which
        /// context is affected is decided there.
        /// </summary>
        public void UnregisterPrintableDataModel(string theModelId)
        {
            MyPrintableDataSetContextManager.UnregisterPrintableDataModel(theModelId);
        }

        public void UnregisterPrintableDataModel(string theModelId, string contextId)
        {
            MyPrintableDataSetContextManager.UnregisterPrintableDataModel(theModelId, contextId);
        }

        /// <summary>
        /// The public name says PrintableDataHierarchy, but it calls SetPrintableDataModelHierarchy
        /// on the context manager.
        /// </summary>
        public void SetPrintableDataHierarchy(string thePrintableDataHierarchyDescriptionFile)
        {
            MyPrintableDataSetContextManager.SetPrintableDataModelHierarchy(thePrintableDataHierarchyDescriptionFile);
        }

		public void AddPrintableDataPropertiesFromFile(string thePrintableDataPropertiesDescriptionFile)
		{
			MyPrintableDataSetContextManager.AddPrintableDataModelPropertiesFromFile(thePrintableDataPropertiesDescriptionFile);
		}

		public void AddPrintableDataPropertiesFromBuffer(string thePrintableDataPropertiesDescriptionBuffer)
		{
			MyPrintableDataSetContextManager.AddPrintableDataModelPropertiesFromBuffer(thePrintableDataPropertiesDescriptionBuffer);
		}

		/// <summary>
		/// Activating a context and restoring the previous one change state held only by the
		/// context manager, so the order of these calls is tracked there and not here.
		/// </summary>
		public void ActivateContext(string contextId)
		{
			MyPrintableDataSetContextManager.ActivateContext(contextId);
		}

		public void RestorePreviousContext()
		{
			MyPrintableDataSetContextManager.RestorePreviousContext();
		}
    }
}
