/*
 * Stores string key/value attributes and resolves them on read for a given node. AddAttribute
 * stores raw text. GetAttribute looks up the key and passes the text through ParseValue, which
 * adds the node ID to '$NodeID'-relative values and rewrites numbers starting with '0' as decimal
 * text.
 */
using System;
using System.Collections.Generic;

namespace EDSParser.EDS
{
    class AttributesOwner
    {
        protected Dictionary<string, string> attributes;

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the key is already present, so each attribute
        /// can be set only once.
        /// </summary>
        public void AddAttribute(string key, string value)
        {
            this.attributes.Add(key, value);
        }

        public AttributesOwner()
        {
            this.attributes = new Dictionary<string, string>();
        }

        /// <summary>
        /// Returns null when the attribute is absent. Otherwise it returns the resolved value and
        /// discards whether that value depended on the node ID.
        /// </summary>
        public string GetAttribute(string attributeId, uint nodeId)
        {
            bool dependsOnNodeId;
            string attValue = null;
            if (this.attributes.ContainsKey(attributeId))
            {
                attValue = ParseValue(this.attributes[attributeId], nodeId, out dependsOnNodeId);
            }
            return attValue;
        }

        public string GetAttribute(string attributeId, uint nodeId, out bool dependsOnNodeId)
        {
            string attValue = null;
            if (this.attributes.ContainsKey(attributeId))
            {
                attValue = ParseValue(this.attributes[attributeId], nodeId, out dependsOnNodeId);
            }
            else
            {
                dependsOnNodeId = false;
            }
            return attValue;
        }

        private string ParseValue(string value, uint nodeId, out bool dependsOnNodeId)
        {
            uint valUint;
            string valStr;

            // Search for the '$NodeID' prefix, which means that an aggregation of NodeID
            // value and offset value is required.
            if (value.StartsWith("$NodeID", true, null))
            {
                dependsOnNodeId = true;

                // Splits at the first '+' only. For example, '$NODEID+0x180' gives the offset
                // '0x180'; if GetNumberBase returns 16 for it, that is 384, and with nodeId 5 the
                // result is '389'. Without a '+', the result is the node ID alone.
                string[] val = value.Split(new char[] { '+' }, 2);
                if (val.Length == 2)
                {
                    value = val[1].Trim();
                    valUint = Convert.ToUInt32(value, EDSParser.GetNumberBase(value));
                    valUint += nodeId;
                }
                else
                {
                    valUint = nodeId;
                }

                valStr = valUint.ToString();
            }
            else
            {
                dependsOnNodeId = false;
                // Text starting with '0' is treated as a number and rewritten in decimal, so '010'
                // comes back in whatever base GetNumberBase picks. Anything else is returned
                // verbatim.
                if (value.StartsWith("0"))
                {
                    valUint = Convert.ToUInt32(value, EDSParser.GetNumberBase(value));
                    valStr = valUint.ToString();
                }
                else
                {
                    valStr = value;
                }
            }

            return valStr;
        }


    }
}
