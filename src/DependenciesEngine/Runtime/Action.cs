/*
 * Runs a fixed sequence of operation nodes in order and discards what each returns, so an action
 * has effect only through what its operations do when executed.
 */
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;

namespace DependenciesEngine.Runtime
{
    internal class Action
    {
        private readonly List<IOperationNode> actionsToExecute;
        
        public Action(params IOperationNode[] actions)
        {
            actionsToExecute = new List<IOperationNode>(actions);
        }

        public void Execute()
        {
            foreach (IOperationNode action in actionsToExecute)
            {
                action.Execute();
            }
        }
    }
}
