/*
 * Keeps attribute values in step through rules: each Dependency has a condition over some
 * attributes and actions that run when the condition holds. Loading parses rules into named
 * groups, indexes each rule under every attribute its condition reads, and subscribes once to that
 * attribute's ValueChanged event. A change pushes the attribute onto a stack, and a drain loop
 * checks that attribute's rules. While a drain runs, attributes changed by rule actions are only
 * pushed and are handled by the same loop. Pause defers work into a list that Resume evaluates.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using DependenciesEngine.Loading;
using DependenciesEngine.Runtime;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace DependenciesEngine
{
    /// <summary>
    /// This class offers management of dependencies between attribute values (used to synchronize some values).
    /// </summary>
    /// <example>
    /// Here are some external dependencies :
    /// IP.Addresses.Current.Address.Value.Value = IP.Addresses.Registry.0000.Value.CurrentValue
    /// IP.Addresses.Current.Address.Value.Value = IP.Addresses.Registry.0001.Value.CurrentValue
    /// Here are some internal dependencies :
    ///  Channel.EnableModule = (Channel.Enabled == TRUE || Channel.Selected == TRUE)
    /// </example>
    public class DependenciesEngine : FunctionalPort, IDependenciesEngine
    {
        #region Constants

        /// <summary>
        /// Relative schema path; the module-file overload of LoadDependencies turns it into an
        /// absolute path through the kernel before validating the file.
        /// </summary>
        private const string DEPENDENCIES_SCHEMA_PATH = ".\\data\\Schemas\\CommonFmk\\CommonDomain\\DependenciesEngine\\Dependencies.xsd";

        #endregion

        /// <summary>
        /// Engine-wide pause flag, separate from each Dependency's own isActive: when false, rules
        /// are collected in loadedWhilePaused instead of being checked.
        /// </summary>
        private bool isActive;

        /// <summary>
        /// The group of dependencies.
        /// </summary>
        private readonly Dictionary<string,List<Dependency>> dependencies;

        /// <summary>
        /// A dictionary of all the attributes that will affect dependent objects.
        /// </summary>
        private readonly Dictionary<IAttribute,List<Dependency>> impactedDependencies;

        /// <summary>
        /// The stack of modified attributes which could impact other attributes.
        /// </summary>
        private readonly Stack<IAttribute> modifiedAttributes;

        // This mecanism is used to prevent the evaluation to be done two times (one time here and 
        // another time in the method OnAttributeChanged)
        private bool evaluating;

        /// <summary>
        /// One shared instance: providers registered through RegisterAttributeProvider reach every
        /// Parser that the load methods create.
        /// </summary>
        private readonly DataProvider dataProvider;

        /// <summary>
        /// Rules to evaluate on Resume; a rule queued several times is checked once per entry.
        /// </summary>
        private readonly List<Dependency> loadedWhilePaused;

        /// <summary>
        /// Cast from the owner in the constructor, so an owner of another type throws
        /// InvalidCastException; the load methods reach the kernel through it, and DoRelease sets
        /// it to null.
        /// </summary>
        private DependencyEngineBrick dependencyBrick;

        /// <summary>
        /// Wall-clock time spent in the load methods, summed across calls.
        /// </summary>
        private TimeSpan totalDuration = TimeSpan.Zero;

        #region Inherit from AbstractComponent

        public DependenciesEngine(IArchitectureElement owner) : base(owner)
        {
            dependencies = new Dictionary<string, List<Dependency>>();
            modifiedAttributes = new Stack<IAttribute>();
            impactedDependencies = new Dictionary<IAttribute, List<Dependency>>();
            // Starts unpaused, so rules loaded before any Pause are evaluated as soon as they are
            // added.
            isActive = true;
            dataProvider = new DataProvider();
            loadedWhilePaused = new List<Dependency>();
            evaluating = false;
            dependencyBrick = (DependencyEngineBrick)owner;
        }

         #endregion

        #region Inherit from IDependenciesEngine

        public void LoadDependencies(string dependenciesToLoad, bool enable)
        {
            LoadDependencies(dependenciesToLoad, enable, null);
        }

        /// <summary>
        /// Every group is added and indexed before any is evaluated, so a rule whose action changes
        /// an attribute read by another group in the same buffer already finds that group's rules
        /// indexed. Parse or evaluation errors are reported through NotifyError rather than thrown;
        /// groups added before an evaluation failure stay loaded. The (string, bool, string)
        /// signature takes a buffer, while (string, string, bool) takes a module id and a file
        /// path.
        /// </summary>
        public void LoadDependencies(string dependenciesToLoad, bool enable, string groupId)
        {
            DateTime startDate = DateTime.Now;
            Parser parser = new Parser(this.dataProvider, this.dependencyBrick.Kernel);
            try
            {
                string groupName;
                // Keys are group names; groupId goes through to the parser, which decides the
                // names.
                IDictionary<string, List<Dependency>> allDependencies = parser.ParseBuffer(dependenciesToLoad, groupId);
                foreach (KeyValuePair<string, List<Dependency>> keyValuePair in allDependencies)
                {
                    groupName = keyValuePair.Key;
                    AddDependencies(groupName, keyValuePair.Value, enable);
                }

                // Freshly loaded rules are checked once right away, so target attributes match
                // current inputs without waiting for a change event.
                if (isActive)
                {
                    foreach (List<Dependency> groupOfDependencies in allDependencies.Values)
                    {
                        EvaluateDependenciesFrom(groupOfDependencies);
                    }
                }
                else
                {
                    foreach (List<Dependency> groupOfDependencies in allDependencies.Values)
                    {
                        loadedWhilePaused.AddRange(groupOfDependencies);
                    }
                }
            }
            catch (Exception ex)
            {
                this.dependencyBrick.Kernel.ServicesManager.NotifyError(ErrorLevel.major, "Unable to load a dependency buffer : " + ex.Message);
            }
            DateTime finalDate = DateTime.Now;
            TimeSpan difference = finalDate - startDate;
            // The timing is added after the catch, so failed buffer loads are counted too.
            totalDuration += difference;
        }

        /// <summary>
        /// Loads the rules of a module's file in the group of that module
        /// </summary>
        public void LoadDependencies(string moduleId, string dependenciesFilePath, bool enable)
        {
            LoadDependencies(moduleId, dependenciesFilePath, enable, moduleId);
        }

        public void LoadDependencies(string moduleId, string dependenciesFilePath, bool enable, string groupId)
        {
            DateTime startDate = DateTime.Now;
            Parser parser = new Parser(this.dataProvider, this.dependencyBrick.Kernel);
            string groupName;
            XmlReader reader = null;
            string localIsolatedFilePath = null;
            try
            {
                // The resolved schema path feeds both the error text and CheckAndUpdateModuleId,
                // which returns the reader to parse and may set a local isolated file path.
                string depSchemaPath = this.dependencyBrick.Kernel.GetFullAbsoluteDataPath(null, DEPENDENCIES_SCHEMA_PATH);
                string error = string.Format("Model file {0} is not valid against the schema {1}", dependenciesFilePath, depSchemaPath);
                reader = this.dependencyBrick.CheckAndUpdateModuleId(moduleId, dependenciesFilePath, depSchemaPath, error, out localIsolatedFilePath);
                IDictionary<string, List<Dependency>> allDependencies = parser.ParseBuffer(reader, groupId);
                foreach (KeyValuePair<string, List<Dependency>> keyValuePair in allDependencies)
                {
                    groupName = keyValuePair.Key;
                    AddDependencies(groupName, keyValuePair.Value, enable);
                }

                if (isActive)
                {
                    foreach (List<Dependency> groupOfDependencies in allDependencies.Values)
                    {
                        EvaluateDependenciesFrom(groupOfDependencies);
                    }
                }
                else
                {
                    foreach (List<Dependency> groupOfDependencies in allDependencies.Values)
                    {
                        loadedWhilePaused.AddRange(groupOfDependencies);
                    }
                }
            }
            catch (Exception ex)
            {
                this.dependencyBrick.Kernel.ServicesManager.NotifyError(ErrorLevel.major, "Unable to load a dependency buffer : " + ex.Message);
            }
            finally
            {
                // Runs whether or not parsing succeeded: the reader is closed, and the isolated
                // file made for this load is deleted only while dependencyBrick is still set.
                if (reader != null)
                {
                    reader.Close();
                }
                if (localIsolatedFilePath != null && this.dependencyBrick != null)
                {
                    this.dependencyBrick.DeleteIsolatedStorageFile(localIsolatedFilePath);
                }
            }
            DateTime finalDate = DateTime.Now;
            TimeSpan difference = finalDate - startDate;
            totalDuration += difference;
        }

        public void LoadDependenciesFile(string dependenciesPath, bool enable)
        {
            LoadDependenciesFile(dependenciesPath, enable, null);
        }

        /// <summary>
        /// Unlike the buffer overloads, a failure is rethrown as a new Exception naming the path
        /// and carrying only the original message, so no time is added for it.
        /// </summary>
        public void LoadDependenciesFile(string dependenciesPath, bool enable, string groupId)
        {
            DateTime startDate = DateTime.Now;
            Parser parser = new Parser(this.dataProvider, this.dependencyBrick.Kernel);
            try
            {
                string groupName;
                IDictionary<string, List<Dependency>> allDependencies = parser.ParseFromFile(dependenciesPath, groupId);
                foreach (KeyValuePair<string, List<Dependency>> keyValuePair in allDependencies)
                {
                    groupName = keyValuePair.Key;
                    AddDependencies(groupName, keyValuePair.Value, enable);
                }

                if (isActive)
                {
                    foreach (List<Dependency> groupOfDependencies in allDependencies.Values)
                    {
                        EvaluateDependenciesFrom(groupOfDependencies);
                    }
                }
                else
                {
                    foreach (List<Dependency> groupOfDependencies in allDependencies.Values)
                    {
                        loadedWhilePaused.AddRange(groupOfDependencies);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to load a dependency file " + dependenciesPath + ": " + ex.Message);
            }
            DateTime finalDate = DateTime.Now;
            TimeSpan difference = finalDate - startDate;
            totalDuration += difference;
        }

        /// <summary>
        /// Each rule takes the enable flag here, overriding the true set by its constructor, and is
        /// indexed under every attribute its condition reads. A new group keeps the given list
        /// instance; an existing group gets the rules appended to its list.
        /// </summary>
        private void AddDependencies(string groupName,List<Dependency> dependenciesToAdd, bool enableGroup)
        {
            IEnumerable<IAttribute> checkedAttributes;
            foreach (Dependency dependency in dependenciesToAdd)
            {
                checkedAttributes = dependency.GetCheckedAttributes();
                foreach (IAttribute attribute in checkedAttributes)
                {
                    AddImpactedDependency(attribute, dependency);
                }
                dependency.isActive = enableGroup;
            }
            if (dependencies.ContainsKey(groupName))
            {
                dependencies[groupName].AddRange(dependenciesToAdd);
            }
            else
            {
                dependencies.Add(groupName, dependenciesToAdd);
            }
        }

        /// <summary>
        /// Subscribes to ValueChanged only when an attribute is first seen, so each watched
        /// attribute has one handler however many rules read it. Example: two rules both reading A
        /// give one key A with a two-item list and a single subscription.
        /// </summary>
        private void AddImpactedDependency(IAttribute inputAttribute, Dependency dependency)
        {
            List<Dependency> impactedDependenciesList;
            if (impactedDependencies.ContainsKey(inputAttribute))
            {
                impactedDependenciesList = impactedDependencies[inputAttribute];
            }
            else
            {
                impactedDependenciesList = new List<Dependency>();
                impactedDependencies.Add(inputAttribute, impactedDependenciesList);
                inputAttribute.ValueChanged += OnAttributeChanged;
            }
            impactedDependenciesList.Add(dependency);
        }

        /// <summary>
        /// Flags the group's rules active and, unless paused, checks them at once, so targets catch
        /// up with changes made while the group was disabled. An unknown group name throws
        /// KeyNotFoundException from the dictionary indexer.
        /// </summary>
        public void EnableDependencies(string groupName)
        {
            lock(this)
            {
                IList<Dependency> groupOfDependencies = dependencies[groupName];
                foreach (Dependency dependency in groupOfDependencies)
                {
                    dependency.isActive = true;
                }
                if (isActive)
                {
                    EvaluateDependenciesFrom(groupOfDependencies);
                }
                else
                {
                    loadedWhilePaused.AddRange(groupOfDependencies);
                }
            }
        }

        /// <summary>
        /// Only clears the flags: the rules stay indexed and their attributes stay subscribed, so
        /// changes are still stacked, but CheckAndExecute skips these rules until they are
        /// re-enabled.
        /// </summary>
        public void DisableDependencies(string groupName)
        {
            lock(this)
            {
                IList<Dependency> groupOfDependencies = dependencies[groupName];
                foreach (Dependency dependency in groupOfDependencies)
                {
                    dependency.isActive = false;
                }
            }
        }

        /// <summary>
        /// Only flips the flag; changes arriving afterwards still push their attribute and queue
        /// its rules in loadedWhilePaused.
        /// </summary>
        public void Pause()
        {
            lock(this)
            {
                isActive = false;
            }
        }

        /// <summary>
        /// Runs under the lock. Each queued rule goes through EvaluateOneDependency, whose drain
        /// also handles attributes pushed while paused. The list is cleared only after every rule
        /// has run, so an exception leaves the whole list queued.
        /// </summary>
        public void Resume()
        {
            lock(this)
            {
                isActive = true;
                EvaluateDependenciesFrom(loadedWhilePaused);
                loadedWhilePaused.Clear();
            }
        }

        public void RegisterAttributeProvider(IParametersManagerPort attributesProvider)
        {
            this.dataProvider.RegisterAttributeProvider(attributesProvider);
        }

        public void UnregisterAttributeProvider(IParametersManagerPort attributesProvider)
        {
            this.dataProvider.UnregisterAttributeProvider(attributesProvider);
        }

        public bool GroupExists(string groupName)
        {
            return dependencies.ContainsKey(groupName);
        }

        /// <summary>
        /// Removes the group, then strips from every attribute's list the rules whose groupName
        /// equals the name, and unsubscribes attributes left with no rules. Their keys are removed
        /// in a second loop, because removing keys while enumerating Keys would throw
        /// InvalidOperationException. An unknown group changes nothing.
        /// </summary>
        public void UnloadDependenciesFromGroup(string groupName)
        {
            List<Dependency> dependenciesToRemove = new List<Dependency>();
            List<IAttribute> attributesToRemove = new List<IAttribute>();
            lock (this)
            {
                if (dependencies.ContainsKey(groupName))
                {
                    dependencies.Remove(groupName);
                    foreach (IAttribute inputAttribute in impactedDependencies.Keys)
                    {
                        IList<Dependency> impactedDependenciesList = impactedDependencies[inputAttribute];
                        foreach (Dependency dependency in impactedDependenciesList)
                        {
                            if (dependency.groupName == groupName)
                            {
                                dependenciesToRemove.Add(dependency);
                            }
                        }
                        foreach (Dependency dependency in dependenciesToRemove)
                        {
                            impactedDependenciesList.Remove(dependency);
                        }
                        if (impactedDependenciesList.Count == 0)
                        {
                            attributesToRemove.Add(inputAttribute);
                            inputAttribute.ValueChanged -= OnAttributeChanged;
                        }
                        // The scratch list is reused for the next attribute, so it must be emptied
                        // here.
                        dependenciesToRemove.Clear();
                    }
                    foreach (IAttribute inputAttribute in attributesToRemove)
                    {
                        impactedDependencies.Remove(inputAttribute);
                    }
                    attributesToRemove.Clear();
                }
            }
        }

        /// <summary>
        /// Unsubscribes every watched attribute before clearing, so no handler outlives the index;
        /// attributes still queued are dropped with the stack.
        /// </summary>
        public void UnloadAllDependencies()
        {
            lock(this)
            {
                foreach (IAttribute inputAttribute in impactedDependencies.Keys)
                {
                    inputAttribute.ValueChanged -= OnAttributeChanged;
                }
                modifiedAttributes.Clear();
                impactedDependencies.Clear();
                dependencies.Clear();
            }
        }

        #endregion

        /// <summary>
        /// Entry point for every watched attribute's ValueChanged; the attribute argument is what
        /// gets pushed, and sender is ignored.
        /// </summary>
        private void OnAttributeChanged(object sender, IAttribute attribute)
        {
            this.EvaluateDependenciesFrom(attribute);
        }

        /// <summary>
        /// Pushes in every case. When active and no drain is running, it starts one; when a drain
        /// is already running, it returns and the running loop pops the attribute. Example: A
        /// changes, A is pushed and the drain pops it; if a rule of A sets B and B's event is
        /// raised meanwhile, B is pushed and the same loop then pops B. When paused, the
        /// attribute's rules are queued for Resume and the pushed entry waits on the stack.
        /// </summary>
        private void EvaluateDependenciesFrom(IAttribute attribute)
        {
            this.modifiedAttributes.Push(attribute);
            if (this.isActive)
            {

                if (!evaluating)
                {
                    EvaluateDependenciesFromAttribute();
                }
            }
            else
            {
                loadedWhilePaused.AddRange(impactedDependencies[attribute]);
            }
        }

        /// <summary>
        /// Used for freshly loaded, re-enabled and resumed rules, each going through
        /// EvaluateOneDependency in order.
        /// </summary>
        private void EvaluateDependenciesFrom(IEnumerable<Dependency> toEvaluate)
        {
            foreach (Dependency dependency in toEvaluate)
            {
                EvaluateOneDependency(dependency);
            }
        }

        /// <summary>
        /// evaluating is raised around CheckAndExecute, so attributes changed by the rule's actions
        /// are only stacked and are drained here after the rule finishes. The finally resets the
        /// flag even when an action throws; attributes not yet popped then stay on the stack.
        /// </summary>
        private void EvaluateOneDependency(Dependency toEvaluate)
        {
            evaluating = true;
            try
            {
                toEvaluate.CheckAndExecute();
                while (modifiedAttributes.Count != 0)
                {
                    EvaluateDependenciesFromAttribute();
                }
            }
            finally
            {
                evaluating = false;
            }
        }

        /// <summary>
        /// The stack gives last-in-first-out order: if handling A pushes B and then C, C is
        /// processed before B.
        /// </summary>
        private void EvaluateDependenciesFromAttribute()
        {
            evaluating = true;
            try
            {
                while (modifiedAttributes.Count != 0)
                {
                    List<Dependency> impactedDependenciesList;
                    IAttribute modifiedAttribute = modifiedAttributes.Pop();
                    // Skips the attribute if it was unloaded while still queued.
                    if (impactedDependencies.TryGetValue(modifiedAttribute, out impactedDependenciesList))
                    {
                        CheckDependencies(impactedDependenciesList);
                    }
                }
            }
            finally
            {
                evaluating = false;
            }
        }

        /// <summary>
        /// This function check a list of dependencies and execute them if their condition is OK.
        /// </summary>
        /// <param name="toCheck">The list of dependency to check.</param>
        private void CheckDependencies(IEnumerable<Dependency> toCheck)
        {
            // Rules run in the order they were indexed for the attribute, which follows load
            // order.
            foreach (Dependency dependency in toCheck)
            {
                dependency.CheckAndExecute();
            }
        }

        #region Inherit from AbstractComponent

        /// <summary>
        /// Unsubscribes every watched attribute, so the attributes keep no handler pointing to the
        /// released engine; with dependencyBrick set to null, the load methods must not be called
        /// afterwards.
        /// </summary>
        protected override void DoRelease()
        {
            foreach (IAttribute inputAttribute in this.impactedDependencies.Keys)
            {
                inputAttribute.ValueChanged -= OnAttributeChanged;
            }
            this.dependencies.Clear();
            this.modifiedAttributes.Clear();
            this.impactedDependencies.Clear();
            this.dependencyBrick = null;
        }

        #endregion
    }
}
