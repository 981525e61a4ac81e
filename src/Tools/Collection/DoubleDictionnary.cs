/*
 * Stores values under a pair of keys by keeping one inner Dictionary of second keys for each first
 * key. Add creates an inner dictionary the first time a first key is used. Remove,
 * RemoveAllFromSecundKey and RemoveAllFromFirstKey delete any inner dictionary they leave empty.
 * The indexer setter, ContainsKeys and the other lookups all go through the same two-level lookup.
 */
using System.Collections.Generic;

namespace Tools.Collection
{
    public class DoubleDictionnary<Key1,Key2,Value>
    {
        /// <summary>
        /// Maps each first key to its own dictionary of second keys; the removal methods delete the
        /// entry for a first key once its inner dictionary has no values left.
        /// </summary>
        private readonly Dictionary<Key1, Dictionary<Key2, Value>> innerDico;

        public DoubleDictionnary()
        {
            innerDico = new Dictionary<Key1, Dictionary<Key2, Value>>();
        }

        /// <summary>
        /// A repeated (key1, key2) pair throws ArgumentException from the inner Dictionary.Add; use
        /// the indexer to overwrite instead.
        /// </summary>
        public void Add(Key1 key1, Key2 key2, Value value)
        {
            Dictionary<Key2, Value> subDictionary = null;
            if (innerDico.ContainsKey(key1))
            {
                subDictionary = innerDico[key1];
            }
            else
            {
                subDictionary = new Dictionary<Key2, Value>();
                innerDico[key1] = subDictionary;
            }
            subDictionary.Add(key2, value);
        }

        /// <summary>
        /// Throws KeyNotFoundException when key1 is absent, while an absent key2 is ignored.
        /// Dropping an emptied inner dictionary keeps ContainsFirstKey from reporting a first key
        /// with no values.
        /// </summary>
        public void Remove(Key1 key1, Key2 key2)
        {
            Dictionary<Key2, Value> subDictionary = innerDico[key1];
            subDictionary.Remove(key2);
            if (subDictionary.Count == 0)
            {
                innerDico.Remove(key1);
            }
        }

        public void RemoveAllFromFirstKey(Key1 key)
        {
            Dictionary<Key2, Value> subDictionary = innerDico[key];
            subDictionary.Clear();
            innerDico.Remove(key);
        }

        /// <summary>
        /// Visits every inner dictionary, so cost grows with the number of first keys. Emptied
        /// first keys are collected and removed after the loop, because removing from innerDico
        /// while enumerating it would make the enumerator throw.
        /// </summary>
        public void RemoveAllFromSecundKey(Key2 key)
        {
            Dictionary<Key2, Value> subDictionary;
            List<Key1> keysToRemoveFromFirstDico = new List<Key1>();
            foreach (KeyValuePair<Key1, Dictionary<Key2, Value>> pair in innerDico)
            {
                subDictionary = pair.Value;
                if (subDictionary.ContainsKey(key))
                {
                    subDictionary.Remove(key);
                    if (subDictionary.Count == 0)
                    {
                        keysToRemoveFromFirstDico.Add(pair.Key);
                    }
                }
            }
            foreach (Key1 removeKey in keysToRemoveFromFirstDico)
            {
                innerDico.Remove(removeKey);
            }
        }

        /// <summary>
        /// The getter throws KeyNotFoundException if either key is missing. The setter removes an
        /// existing pair before adding, so Add's duplicate check never fires; if that was the last
        /// value, Remove drops the inner dictionary and Add re-creates it.
        /// </summary>
        public Value this[Key1 key1, Key2 key2]
        {
            get
            {
                Dictionary<Key2, Value> subDictionary = innerDico[key1];
                return subDictionary[key2];
            }
            set
            {
                if (ContainsKeys(key1, key2))
                {
                    Remove(key1, key2);
                }
                Add(key1, key2, value);
            }
        }

        /// <summary>
        /// Builds a new list on each read, so later changes to the dictionary do not show in a list
        /// already returned.
        /// </summary>
        public IEnumerable<Value> Values
        {
            get
            {
                List<Value> values = new List<Value>();
                foreach(Dictionary<Key2, Value> subDictionary in innerDico.Values)
                {
                    values.AddRange(subDictionary.Values);
                }
                return values;
            }
        }

        public bool ContainsKeys(Key1 key1, Key2 key2)
        {
            bool result = false;
            if (innerDico.ContainsKey(key1))
            {
                Dictionary<Key2,Value> subDictionary = innerDico[key1];
                if(subDictionary.ContainsKey(key2))
                {
                    result = true;
                }
            }
            return result;
        }

        public bool ContainsFirstKey(Key1 key)
        {
            return innerDico.ContainsKey(key);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown first key rather than returning 0.
        /// </summary>
        public int Count(Key1 key)
        {
            return innerDico[key].Count;
        }

        /// <summary>
        /// Returns the first value the inner dictionary enumerates, which is the only value when
        /// the first key holds exactly one entry; an unknown key throws KeyNotFoundException.
        /// </summary>
        public Value GetAloneEntry(Key1 key)
        {
            Dictionary<Key2,Value> subDictionary = innerDico[key];
            Dictionary<Key2, Value>.ValueCollection subValues = subDictionary.Values;
            Dictionary<Key2, Value>.ValueCollection.Enumerator enumerator = subValues.GetEnumerator();
            enumerator.MoveNext();
            return enumerator.Current;
        }


        public void Clear()
        {
            foreach (Dictionary<Key2, Value> subDictionary in innerDico.Values)
            {
                subDictionary.Clear();
            }
            innerDico.Clear();
        }
    }
}
