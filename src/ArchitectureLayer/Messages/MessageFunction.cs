/*
 * Wraps a delegate as a message whose Execute runs it with the stored arguments and keeps the
 * result.
 */
using KernelInterfaces.Architecture;

using ArchitectureLayer.Architecture;

namespace ArchitectureLayer.Messages
{
    internal class MessageFunction : Message
    {
        private readonly ExecuteMessage internalFunction;

        public MessageFunction(ExecuteMessage function, params object[] functionArguments) : base(functionArguments)
        {
            internalFunction = function;
        }

        public override object Execute()
        {
            returnValue = internalFunction(arguments);
            // Reached only if the delegate returns, so an exception leaves succeed unchanged.
            succeed = true;
            return returnValue;
        }
    }
}
