/*
 * Holds one imported parameter entry (index, subindex, value, label) and recomputes a 16-bit bus
 * address whenever the index or subindex is set, so MbAddress always reflects the current pair.
 */
using Servo4utils;
using System;
using Servo4CommonUtils;

namespace Servo4Import
{
    public class ParameterRecord
    {
        private string index;
        private ushort mbAddress;
        private string subIndex;

        /// <summary>
        /// Leaves index and subindex null, so MbAddress stays 0 until both are set to parseable
        /// values.
        /// </summary>
        public ParameterRecord()
        {
        }

        public ParameterRecord(string index, string subIndex, string value, string label)
        {
            this.index = index;
            this.subIndex = subIndex;
            this.Value = value;
            this.Label = label;
            UpdateMBAddress();
        }

        public string Index
        {
            get
            {
                return this.index;
            }
            set
            {
                this.index = value;
                UpdateMBAddress();
            }
        }

        public string Label { get; set; }

        /// <summary>
        /// Read-only; it changes only through UpdateMBAddress, which the constructor and both
        /// setters call.
        /// </summary>
        public ushort MbAddress
        {
            get
            {
                return this.mbAddress;
            }
        }

        public string SubIndex
        {
            get
            {
                return this.subIndex;
            }
            set
            {
                this.subIndex = value;
                UpdateMBAddress();
            }
        }

        public string Value { get; set; }

        /// <summary>
        /// Parses both strings as 64-bit integers and combines them: index 2 with subindex 3 gives
        /// (2&lt;&lt;8)+(3&lt;&lt;1) = 512+6 = 518. If either fails to parse, the address is 0.
        /// </summary>
        private void UpdateMBAddress()
        {
            ConvertionResult index = Converters.GetInt64ValueInvariant(this.index);
            ConvertionResult subindex = Converters.GetInt64ValueInvariant(this.subIndex);
            if (index.Success && subindex.Success)
            {
                this.mbAddress = (ushort)((index.Value << 8) + (subindex.Value << 1));
            }
            else
            {
                this.mbAddress = 0;
            }
	    }
    }
}
