/*
 * Carries three optional maps of scaling settings in a request and flattens each into numbered
 * KeyValuePair entries for serialization. BuildSerializedSpecificData writes every non-null map as
 * a block of entries bounded by Min and Max keys. UnbuildSerializedSpecificData reads the same
 * keys back into new dictionaries and uses HasKey to find which blocks exist. Any change to a key
 * prefix or bounds name on one side needs the same change on the other.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;
using System.Collections.Generic;

namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
    [Serializable]
    public class ApplyScalingRequest : UIDtmRequestMessage
    {
        public IDictionary<string, string> scalingFractions;
        public IDictionary<string, int> scalingFactors;
        public IDictionary<string, ushort> mechanicalInputs;

        protected ApplyScalingRequest(SerializationInfo info, StreamingContext context):base(info, context)
        {
        }

        public ApplyScalingRequest(string panelId):base(panelId)
        {

        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // One counter runs across all three blocks, so indices continue rather than restart.
            // With 2 fractions and 3 factors, fractions use Fractions0..1 (Min 0, Max 2) and
            // factors use Factors2..4 (Min 2, Max 5). Each Max is exclusive.
            int i = 0;

            if (scalingFractions != null)
            {
                // The Min key is written only when the map is non-null, so the paired reader checks
                // for it before reading the block.
                info.AddValue("FractionsMin", i);

                foreach (var scalingFraction in scalingFractions)
                {
                    // Each pair is stored whole under an indexed name, in the dictionary's
                    // enumeration order.
                    info.AddValue(string.Format("Fractions{0}", i), scalingFraction, typeof(KeyValuePair<string, string>));
                    i++;
                }
                info.AddValue("FractionsMax", i);

            }

            if (scalingFactors != null)
            {
                info.AddValue("FactorsMin", i);

                foreach (var scalingFactor in scalingFactors)
                {
                    info.AddValue(string.Format("Factors{0}", i), scalingFactor, typeof(KeyValuePair<string, int>));
                    i++;
                }
                info.AddValue("FactorsMax", i);

            }

            if (mechanicalInputs != null)
            {
                info.AddValue("MechanicsMin", i);

                foreach (var mechanicalInput in mechanicalInputs)
                {
                    info.AddValue(string.Format("Mechanics{0}", i), mechanicalInput, typeof(KeyValuePair<string, ushort>));
                    i++;
                }
                info.AddValue("MechanicsMax", i);

            }
            
            
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // Each map is replaced by a new dictionary before its block is read, so all three
            // fields are non-null once this method returns.
            scalingFractions = new Dictionary<string, string>();

            // Bounds are read with GetInt16 though they were written as int, so a count above
            // Int16 range would not convert. A block whose Min key is absent was a null map and is
            // left empty.
            if (HasKey(info, "FractionsMin"))
            for (int i = info.GetInt16("FractionsMin"); i < info.GetInt16("FractionsMax"); i++)
            {
                // Add is used, not the indexer, so a repeated key within a block would throw
                // ArgumentException.
                scalingFractions.Add((KeyValuePair<string, string>)info.GetValue(string.Format("Fractions{0}", i), typeof(KeyValuePair<string, string>)));
            }

            scalingFactors = new Dictionary<string, int>();

            if (HasKey(info, "FactorsMin"))
            for (int i = info.GetInt16("FactorsMin"); i < info.GetInt16("FactorsMax"); i++)
            {
                scalingFactors.Add((KeyValuePair<string, int>)info.GetValue(string.Format("Factors{0}", i), typeof(KeyValuePair<string, int>)));
            }

            mechanicalInputs = new Dictionary<string, ushort>();

            if (HasKey(info, "MechanicsMin"))
            for (int i = info.GetInt16("MechanicsMin"); i < info.GetInt16("MechanicsMax"); i++)
            {
                mechanicalInputs.Add((KeyValuePair<string, ushort>)info.GetValue(string.Format("Mechanics{0}", i), typeof(KeyValuePair<string, ushort>)));
            }
        }

        /// <summary>
        /// Scans every entry, comparing names with ordinal, case-sensitive equality, and returns
        /// false for an empty info. The scan is needed because SerializationInfo getters throw
        /// SerializationException for an absent name.
        /// </summary>
        internal static bool HasKey(SerializationInfo info, string name)
        {
            foreach (SerializationEntry entry in info)
            {
                if (entry.Name == name) return true;
            }
            return false;
        }

    }
}
