/*
 * Holds a function identifier paired with an operation phase, both given to the constructor.
 */
namespace TechnologicalKernel.Functions
{
    public class HMIFunctionCall
    {
        public string functionId;
        public string operationPhase;

        public HMIFunctionCall(string functionId, string operationPhase)
        {
            this.functionId = functionId;
            this.operationPhase = operationPhase;
        }
    }
}
