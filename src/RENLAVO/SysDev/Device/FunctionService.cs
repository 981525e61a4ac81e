/*
 * Runs one subclass-defined function inside the asynchronous service lifecycle and reports its
 * outcome as text. OnRun stores ExecuteFunction's result in a field, and AfterRun reads that field
 * to return a one-element array holding "True" or "False".
 */
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture;

namespace RENLAVO.SysDev.Device
{
    [DefaultService(true)]
    public abstract class FunctionService : AsynchronousServiceSingle, IFunctionService
    {
        /// <summary>
        /// Written by OnRun and read by AfterRun.
        /// </summary>
        bool executionResult;
        protected string functionModelId;

        /// <summary>
        /// Initialize the 'FunctionService' class.
        /// </summary>
        protected FunctionService(string myFunctionModelId, string serviceId, IArchitectureElement serviceOwner) : base(serviceId, (IServiceOwner)serviceOwner)
        {
            functionModelId = myFunctionModelId;
        }

        protected abstract bool ExecuteFunction();

        public string FunctionModelId
        {
            get { return functionModelId; }
        }

        public override bool BeforeRun(params object[] arguments)
        {
            return true;
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            string executionResultString = bool.FalseString;
            // Only a successful, uninterrupted run reports "True": ExecuteFunction returning true
            // with interupted set still yields "False".
            if (executionResult && !interupted)
                executionResultString = bool.TrueString;
            return new object[] { executionResultString };
        }

        protected override void OnRun(params object[] arguments)
        {
            // The reset means that if ExecuteFunction throws, the field holds false rather than
            // the previous run's result.
            this.executionResult = false;
            // Function Execution :
            executionResult = ExecuteFunction();
        }
        #region IFunctionService Membres

        string IFunctionService.Id
        {
            get { return this.Id; }
        }

        #endregion
    }
}
