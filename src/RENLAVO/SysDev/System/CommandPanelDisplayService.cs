/*
 * Asynchronous service that flips the checked status of a function on each run. Initialize stores
 * the panel container and function provider, looks up the function module's parameter model, and
 * subscribes to a hidden-status attribute there. OnRun then toggles "Status.checked" through the
 * function provider, unless "Status.hidden" is true. Initialize must be called before any run,
 * because the toggle reads functionManager. BeforeRun allows every run, and AfterRun returns an
 * empty array.
 */
using GUILibraryInterfaces.BaseClassContainer;
using RENLAVO.FM.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.System
{
    using ArchitectureLayer.Architecture.Attributes;

    [DefaultService(true)]
    class CommandPanelDisplayService : AsynchronousService
    {
        #region services attributes ...

        /// <summary>
        /// The service ID is also the function name passed to GetFunctionState and
        /// ChangeFunctionState under "SystemFunctions".
        /// </summary>
        public const string _ServiceId = "CommandPanelDisplay";

        /// <summary>
        /// This is appended to kernel.DomainId to build the element key. For example, a domain ID
        /// "D" gives "D#FunctionModule#FunctionModule.CD.ParameterModel".
        /// </summary>
        private const string functionsDataProvider = "#FunctionModule#FunctionModule.CD.ParameterModel";

        #endregion // services attributes

        #region function attributes

        private IPanelContainer commandPanel;
        private IFunctionsProvider functionManager;

        #endregion // function attributes

        #region constructors ...

        public CommandPanelDisplayService(IServiceOwner myServiceOwner)
            : base(_ServiceId, myServiceOwner)
        {
        }

        public override bool BeforeRun(params object[] arguments)
        {
            return true;
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            return new object[] { };
        }

        protected override void OnRun(params object[] arguments)
        {
            UpdateCommandPanelState();
        }

        #endregion // constructors ...

        #region function interface ...
            
        /// <summary>
        /// Must run before OnRun, since UpdateCommandPanelState uses functionManager, which is set
        /// only here.
        /// </summary>
        public void Initialize(IPanelContainer theCommandPanel, IFunctionsProvider theFunctionsManager)
        {
            this.commandPanel = theCommandPanel;
            this.functionManager = theFunctionsManager;

            // FM parameters model provider
            IParametersManagerPort parametersManager = kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>
                                                       (kernel.DomainId + functionsDataProvider).parameterManagerPort;

            // The path selects the hidden attribute of the Status parameter in the
            // CommandPanelDisplay configuration of the SystemFunctions model.
            IAttribute functionHiddenAttribute = parametersManager.GetAttribute("MDL#SystemFunctions|CFG#CommandPanelDisplay|PRM#Status|ATB#hidden");

            // The handler is subscribed on every call, so repeated Initialize calls add duplicate
            // subscriptions.
            functionHiddenAttribute.ValueChanged += new ParametersManager.Valorizations.Attributes.IAttributeValueChangedHandler(functionHiddenAttribute_ValueChanged);
        }

        void functionHiddenAttribute_ValueChanged(object sender, IAttribute attribute)
        {
        }

        public void UpdateCommandPanelState()
        {
            // Toggling happens only while the function is visible; a hidden panel keeps its
            // checked state.
            if (!(bool)functionManager.GetFunctionState("SystemFunctions", _ServiceId, "Status.hidden"))
            {
                // Both state values must be boxed bools for these casts to succeed.
                bool checkState = (bool)functionManager.GetFunctionState("SystemFunctions", _ServiceId, "Status.checked");
                // The new state is passed as bool.ToString(), so "True" or "False" with a capital
                // letter.
                functionManager.ChangeFunctionState("SystemFunctions", _ServiceId, "Status.checked", (!checkState).ToString());
            }
        }


        #endregion // function interface
    }
}
