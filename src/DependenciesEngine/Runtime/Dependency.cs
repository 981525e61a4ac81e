/*
 * Runtime rule pairing a Condition with Actions, tagged with the group name that unloading matches
 * on and an enable flag that the engine sets; CheckAndExecute runs the actions in list order when
 * enabled and when the condition holds.
 */
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;

namespace DependenciesEngine.Runtime
{
    internal class Dependency
    {
        private readonly Condition condition;
        private readonly List<Action> actionsList;
        public readonly string groupName;

        public bool isActive;

        public Dependency(string groupName, Condition condition, List<Action> actionsList)
        {
            this.groupName = groupName;
            this.condition = condition;
            this.actionsList = actionsList;
            isActive = true;
        }

        public void CheckAndExecute()
        {
            // isActive is tested first, so a disabled rule never evaluates its condition.
            if (isActive && condition.Check())
            {
                foreach (Action action in actionsList)
                {
                    action.Execute();
                }
            }
        }

        /// <summary>
        /// Ignores isActive and runs no action.
        /// </summary>
        public bool CheckOnly()
        {
            return condition.Check();
        }

        public IEnumerable<IAttribute> GetCheckedAttributes()
        {
            return condition.GetInputAttributes();
        }
    }
}
