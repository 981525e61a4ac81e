/*
 * Template for a dependency, made of an id, a condition pattern, action patterns and ordered
 * argument names. BuildNew binds concrete attributes by argument name and produces a runtime
 * Dependency for a group. It builds the condition first and then each action in list order.
 */
using System;
using System.Collections.Generic;
using DependenciesEngine.Loading;
using DependenciesEngine.Runtime;
using ParametersManager.Valorizations.Attributes;

namespace DependenciesEngine.Loading
{
    internal class DependencyPattern
    {
        private readonly string id;
        private readonly ConditionPattern condition;
        private readonly List<ActionPattern> actionsList;
        private readonly IList<string> argumentsName;

        public DependencyPattern(string patternId, ConditionPattern condition, List<ActionPattern> actionsList)
        {
            id = patternId;
            this.condition = condition;
            this.actionsList = actionsList;
            argumentsName = new List<string>();
        }

        public void AddArgumentName(string name)
        {
            argumentsName.Add(name);
        }

        public IList<string> Arguments
        {
            get
            {
                return argumentsName;
            }
        }

        public string Id
        {
            get
            {
                return id;
            }
        }

        public Runtime.Dependency BuildNew(Dictionary<string, IAttribute> attributesArgs, 
                                                       string groupName)
        {
            // Only the counts are compared: a map keyed src and other passes against arguments src
            // and dst, and fails later only if some pattern asks for dst.
            if (attributesArgs.Count != argumentsName.Count)
            {
                throw new ArgumentException("attributesArgs should be consistent with the Arguments property.");
            }
            Condition newCondition;
            
            List<Runtime.Action> newActionsList = new List<Runtime.Action>();
            try
            {
                newCondition = condition.BuildNew(attributesArgs);
            }
            catch (Exception ex)
            {
                // The rewrapped exception keeps only the original message text, not the original
                // exception.
                throw new Exception("Unable to build the condition of the dependency : " + ex.Message);
            }
            try
            {
                foreach (ActionPattern actionPattern in actionsList)
                {
                    newActionsList.Add(actionPattern.BuildNew(attributesArgs));
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to build the action of the dependency : " + ex.Message);
            }
            return new Runtime.Dependency(groupName, newCondition, newActionsList);
        }
    }
}
