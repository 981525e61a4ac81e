/*
 * Holds an ordered list of protocol names, from the top protocol down to the physical one, all
 * lowercased. LinkProtocols clears every link in the given dictionary, then wires each
 * neighbouring pair as parent and sub, so its keys must match these lowercased names.
 */
using System;
using System.Collections.Generic;

namespace RENLAVO.ProtMgr.Communication
{
    internal class ProtocolsChainModel
    {
        private List<string> internalChain;

        public ProtocolsChainModel(IEnumerable<string> protocolsName)
        {
            internalChain = new List<string>();
            foreach (string protocolName in protocolsName)
            {
                // Lowercased, so any dictionary passed to LinkProtocols needs lowercase keys or
                // the lookup throws KeyNotFoundException.
                internalChain.Add(protocolName.ToLower());
            }
        }

        public string PhysicalProtocol
        {
            get
            {
                // An empty chain throws ArgumentOutOfRangeException here and in TopProtocol.
                return internalChain[internalChain.Count - 1];
            }
        }

        public string TopProtocol
        {
            get
            {
                return internalChain[0];
            }
        }

        public void LinkProtocols(Dictionary<string, Protocol> protocolsToLink)
        {
            foreach (Protocol protocol in protocolsToLink.Values)
            {
                // Clearing every protocol first leaves no stale link from a previous chain.
                protocol.ParentProtocol = null;
                protocol.SubProtocol = null;
            }
            Protocol protocolToLink;
            Protocol subProtocolToLink;
            // A chain of one name runs no iteration, so that protocol stays unlinked.
            for (int i = 0; i < internalChain.Count - 1; i++)
            {
                protocolToLink = protocolsToLink[internalChain[i]];
                subProtocolToLink = protocolsToLink[internalChain[i + 1]];
                protocolToLink.SubProtocol = subProtocolToLink;
                subProtocolToLink.ParentProtocol = protocolToLink;
            }
        }
    }
}
