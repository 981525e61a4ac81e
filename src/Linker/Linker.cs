/*
 * Keeps two-way links between object ids and attributes held by parameters manager ports, so the
 * owner learns of value changes and can push values back. The constructor builds a map from PM id
 * to port through the kernel's element provider. RegisterLink resolves a path against that map,
 * stores the pair in both dictionaries and hooks the attribute's ValueChanged. Changes then flow
 * through OnAttributeChanged to the owner, and ChangeModelData sends values the other way. When a
 * port announces its release, links to its attributes are dropped and the port map is rebuilt.
 */
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
namespace Linker
{
    public class Linker : ILinker
    {
        /// <summary>
        /// Guards the two link dictionaries; registering, unlinking, release handling and change
        /// notification all take it.
        /// </summary>
        private readonly object locker = new object();
        private ILinkerOwner               linkerOwner;
        /// <summary>
        /// Forward map in which each object id has exactly one attribute, since RegisterLink
        /// ignores an id that is already present.
        /// </summary>
        private readonly Dictionary<object, IAttribute> objectIdToAttributeMap;
        /// <summary>
        /// Reverse map from an attribute to the ids linked to it, used to fan one change out to
        /// several ids and to find the ids to drop when a port is released.
        /// </summary>
        private readonly Dictionary<IAttribute, List<object>> attributeToObjectIdMap;
        /// <summary>
        /// Keyed by PM id and rebuilt wholesale from the kernel, not updated entry by entry.
        /// </summary>
        private Dictionary<string, IParametersManagerPort> parameterManagerPortMap = new Dictionary<string, IParametersManagerPort>();
        private IKernel kernel;
        public Linker(ILinkerOwner linkerOwner, IKernel kernel)
        {
            this.linkerOwner = linkerOwner;
            this.kernel = kernel;
            objectIdToAttributeMap   = new Dictionary<object, IAttribute>();
            attributeToObjectIdMap   = new Dictionary<IAttribute, List<object>>();
            // Filling the port map here lets paths resolve from the start; GetData still refreshes
            // when it meets an unknown PM id.
            RefreshParameterManagerPortMap();
        }
        ~Linker()
        {
            // Detaches from the ports and drops all links when the instance is finalized.
            Unload();
        }
        public void RefreshParameterManagerPortMap()
        {
            // on se débarrasse des ParameterManagers obsolètes (disparus)
            foreach (KeyValuePair<string, IParametersManagerPort> pair in parameterManagerPortMap)
                pair.Value.ParametersManagerReleasing -= OnParametersManagerReleasing;
            parameterManagerPortMap.Clear();

            // on recherche les PM actuellement présents dans l'appli
            IEnumerable<ParametersManagerBrick> bricks = kernel.ElementsProvider.GetElements<ParametersManagerBrick>();
            foreach (ParametersManagerBrick brick in bricks) 
            {
                brick.parameterManagerPort.ParametersManagerReleasing += OnParametersManagerReleasing;
                // Dictionary.Add throws ArgumentException if two bricks report the same PMId.
                parameterManagerPortMap.Add(brick.parameterManagerPort.PMId, brick.parameterManagerPort);
            }
        }
        private void OnParametersManagerReleasing(IParametersManagerPort releasingPMprovider)
        {
            lock (locker)
            {
                // Keys are gathered first because attributeToObjectIdMap cannot be modified while
                // it is being enumerated.
                List<IAttribute> toRemove = new List<IAttribute>();
                // on stocke dans attributesToRemove toutes les clés attributeToObjectIdMap dont les IAttributes appartiennent au PM releasé
                foreach (KeyValuePair<IAttribute, List<object>> pair in attributeToObjectIdMap)
                {
                    if (pair.Key.PMId == releasingPMprovider.Id)
                        toRemove.Add(pair.Key);
                }
                // ainsi que les entrées dans objectIdToAttributeMap pointées par les ObjectId de attributeToObjectIdMap[clé]
                foreach (IAttribute attribute in toRemove)
                {
                    // The handler is detached before the ids are removed, so the released
                    // attribute can no longer reach the owner.
                    attribute.ValueChanged -= OnAttributeChanged<object>;
                    foreach (object id in attributeToObjectIdMap[attribute])
                    {
                        // par précaution on vérifie que l'id pointe sur l'attribut en cours de traitement
                        if (objectIdToAttributeMap[id] == attribute)
                            objectIdToAttributeMap.Remove(id);
                    }
                    attributeToObjectIdMap.Remove(attribute);
                }
                toRemove.Clear();
                // Rebuilds the port map from the kernel while the lock is still held.
                RefreshParameterManagerPortMap();
            }
        }

        /// <summary>
        /// Resolves a global path to an attribute, returning null when the path lacks "ATB" or its
        /// PM id is still unknown after a refresh.
        /// </summary>
        private IAttribute GetData(string dataPath)
        {
            bool hasToConvertPath = true;
            IAttribute attribute = null;

            if (hasToConvertPath && dataPath.Contains("ATB"))
            {
                string pmId;

                // The split is made at the first "|MDL": for "PM1|MDL.A.ATB" the index is 3, so
                // pmId is "PM1" and sDataPath is "MDL.A.ATB", the bar being dropped.
                int index = dataPath.IndexOf("|MDL");
                string sDataPath = dataPath.Substring(index + 1, dataPath.Length - index - 1);
                pmId = dataPath.Substring(0, index);

                // An unknown PM id triggers one refresh, in case its port appeared after the map
                // was built.
                if (!parameterManagerPortMap.ContainsKey(pmId))
                    RefreshParameterManagerPortMap();

                if (parameterManagerPortMap.ContainsKey(pmId))
                {
                    IParametersManagerPort parameterPort = parameterManagerPortMap[pmId];
                    // The element returned by the port is cast directly, so an element that is not
                    // an IAttribute makes the cast throw.
                    attribute = (IAttribute) parameterPort.GetElement(sDataPath);
                }
            }
            return attribute;
        }

        /// <summary>
        /// Links an object id to the attribute at globalDataPath; unresolved paths and ids that are
        /// already linked are ignored without notice.
        /// </summary>
        public void RegisterLink(object objectId, string globalDataPath)
        {
            lock (locker)
            {
                IAttribute attribute = GetData(globalDataPath);
                if (attribute != null)
                {
                    if (!objectIdToAttributeMap.ContainsKey(objectId))
                    {
                        objectIdToAttributeMap.Add(objectId, attribute);
                        if (!attributeToObjectIdMap.ContainsKey(attribute))
                            attributeToObjectIdMap.Add(attribute, new List<object>());
                        // The handler is added on each successful registration, so an attribute
                        // shared by several ids carries one subscription per id.
                        attribute.ValueChanged += OnAttributeChanged<object>;
                        attributeToObjectIdMap[attribute].Add(objectId);
                        // Pushes the current value to the owner at once, so the linked object
                        // starts in step with the model.
                        linkerOwner.NotificationLinkedDataHasChanged(objectId, attribute.AsObject());
                    }
                }
            }
        }

        public void UnRegisterAllLinks()
		{
            lock (locker)
            {
                // Removing entries from the reverse lists during this loop is allowed because only
                // attributeToObjectIdMap changes, not the map being enumerated.
                foreach (KeyValuePair<object, IAttribute> pair in objectIdToAttributeMap)
                {
                    IAttribute attr = pair.Value;
                    if (attributeToObjectIdMap.ContainsKey(attr))
                    {
                        attr.ValueChanged -= OnAttributeChanged<object>;
                        attributeToObjectIdMap[attr].Remove(pair.Key);
                        if (attributeToObjectIdMap[attr].Count == 0)
                            attributeToObjectIdMap.Remove(attr);
                    }
                }
                // Both maps are cleared afterwards anyway, so the loop's lasting effect is
                // detaching one handler per link.
                objectIdToAttributeMap.Clear();
                attributeToObjectIdMap.Clear();
            }
		}
        public void UnRegisterLink(object objectToUnLink)
        {
            lock (locker)
            {
                if (objectIdToAttributeMap.ContainsKey(objectToUnLink))
                {
                    IAttribute attr = objectIdToAttributeMap[objectToUnLink];
                    if (attributeToObjectIdMap.ContainsKey(attr))
                    {
                        // Detaches one handler, matching the one added when this id was
                        // registered.
                        attr.ValueChanged -= OnAttributeChanged<object>;
                        attributeToObjectIdMap[attr].Remove(objectToUnLink);
                        if (attributeToObjectIdMap[attr].Count == 0)
                            attributeToObjectIdMap.Remove(attr);
                    }
                    objectIdToAttributeMap.Remove(objectToUnLink);
                }
            }
        }

        public void Unload()
        {
            // Links are dropped first, then the release handlers, then the owner and kernel
            // references.
            UnRegisterAllLinks();
            foreach (KeyValuePair<string, IParametersManagerPort> pair in parameterManagerPortMap)
                pair.Value.ParametersManagerReleasing -= OnParametersManagerReleasing;
            parameterManagerPortMap.Clear();
            linkerOwner = null;
            kernel = null;
        }
        /// <summary>
        /// Notifies the owner once for each id linked to the changed attribute, passing the
        /// attribute's current value rather than sender.
        /// </summary>
        public void OnAttributeChanged<T>(T sender, IAttribute attribute)
        {
            lock (locker)
            {
                T valueFrom = sender;
                if (attributeToObjectIdMap.ContainsKey(attribute))
                {
                    // Registration hooks this method as OnAttributeChanged<object>, so the ids are
                    // enumerated as object.
                    foreach (T objectId in attributeToObjectIdMap[attribute])
                    {
                        if(sender == null || valueFrom != null)
                            linkerOwner.NotificationLinkedDataHasChanged(objectId, attribute.AsObject());
                    }                    
                }
            }
        }
        private bool IsObjectsEquals<T>(T object1, T object2)
        {
            return object1.Equals(object2);
        }
        /// <summary>
        /// Sends a value to the attribute linked to objectId, naming objectId as the origin through
        /// ChangeFrom; ids with no link are ignored.
        /// </summary>
        public void ChangeModelData<T>(object objectId, T value)
        {
            if (objectIdToAttributeMap.ContainsKey(objectId))
                objectIdToAttributeMap[objectId].ChangeFrom(objectId, value);
        }
        /// <summary>
        /// Returns the attribute linked to linkedObject, or null when none is linked.
        /// </summary>
        public IAttribute GetLinkedAttribute(object linkedObject)
        {
            IAttribute attribute = null;
            if(objectIdToAttributeMap.ContainsKey(linkedObject))
                attribute = objectIdToAttributeMap[linkedObject];
            return attribute;
        }
    }
}
