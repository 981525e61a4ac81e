/*
 * Stores FDT channels in a dictionary keyed by channel path and exposes them through
 * IFdtChannelCollection. Count and enumeration read the dictionary directly, get_Item finds a
 * channel either by path or by 1-based position, and Add and AddRange fill the dictionary.
 */
using System.Collections.Generic;
using Jigfdt.Fdt100;
using System.Collections;

namespace TechnologicalKernel.Communication
{
    internal class ChannelCollection : IFdtChannelCollection, IEnumerable
    {
        /// <summary>
        /// Keys are channel paths, and the dictionary rejects duplicate and null keys, so each path
        /// appears at most once.
        /// </summary>
        readonly Dictionary<string, IFdtChannel> channels;

        public ChannelCollection()
        {
            this.channels = new Dictionary<string, IFdtChannel>();
        }

        #region IFdtChannelCollection Members

        int IFdtChannelCollection.Count
        {
            get { return this.channels.Count; }
        }

        #endregion
        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            ICollection<IFdtChannel> collChannel = this.channels.Values;
            return collChannel.GetEnumerator();
        }

        /// <summary>
        /// Accepts the index either as a path string or as a 1-based int. Any other type, an
        /// unknown path or an out-of-range position returns null.
        /// </summary>
        public IFdtChannel get_Item(ref object pvarIndex)
        {
            IFdtChannel channelToReturn = null;
            if (pvarIndex is string)
            {
                string channelPath = pvarIndex.ToString();
                if (this.channels.ContainsKey(channelPath)) channelToReturn = this.channels[channelPath];
            }
            else if (pvarIndex is int)
            {
                int index = (int)pvarIndex;
                // Converts to 0-based and walks the pairs in the dictionary's enumeration order.
                // Index 3 becomes 2 and returns the third pair met, while 0 becomes -1 and never
                // matches, so it returns null.
                index--;
                int increment = 0;
                foreach (KeyValuePair<string, IFdtChannel> pair in this.channels)
                {
                    if (increment == index)
                    {
                        channelToReturn = pair.Value;
                        break;
                    }
                    increment++;
                }
            }
            return channelToReturn;
        }

        #endregion
        #region Public methods

        /// <summary>
        /// Add ranges of channels to the collection of channels.
        /// </summary>
        /// <param name="channels">collection of channel.</param>
        public void AddRange(IDictionary<string, IFdtChannel> channels)
        {
            // Adds pairs one at a time. A key that is already present makes Dictionary.Add throw,
            // and the pairs added before it stay in the collection.
            foreach (KeyValuePair<string, IFdtChannel> pair in channels)
            {
                this.channels.Add(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Add a channel to the collection of channels.
        /// </summary>
        /// <param name="channelPath">path of the channel.</param>
        /// <param name="channel">channel to add.</param>
        public void Add(string channelPath, IFdtChannel channel)
        {
            this.channels.Add(channelPath, channel);
        }

        #endregion
    }
}
