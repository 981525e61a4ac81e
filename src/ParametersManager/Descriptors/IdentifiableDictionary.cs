/*
 * A string-keyed dictionary in which each item is stored under its own Id. Its Add overload skips
 * null items and ids that are already present, so the first item stored under an id is the one
 * kept.
 */
using System.Collections.Generic;

namespace ParametersManager.Descriptors
{
    internal sealed class IdentifiableDictionary<identifiable> : Dictionary<string, identifiable>
        where identifiable : class, IIdentifiable
    {
        public IdentifiableDictionary()
        {
        }

        // Add the item under its id, unless it is null or already present
        public void Add(identifiable item)
        {
            if (item != null)
            {
                if (!base.ContainsKey(item.Id))
                {
                    base.Add(item.Id, item);
                }
            }
        }

        /// <summary>
        /// The item is dereferenced for its Id, so passing null throws NullReferenceException.
        /// </summary>
        public bool ContainsKey(identifiable item)
        {
            return base.ContainsKey(item.Id);
        }
    }
}
