/*
 * Keeps three views of one register value in step: an internal attribute of the base type, one
 * boolean attribute per bit, and one attribute per field, where a field is built from a list of
 * bits. A ValueChanged handler on each view pushes a change into the others. Three busy flags stop
 * a change from flowing back into the view that started it. Subclasses supply the conversions
 * between the base type, its bytes and a BitArray. The class also reads and writes a text form
 * naming bits and fields, and hands out bits and fields as child elements.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.DataTypes.Registers.Bits;
using ParametersManager.Valorizations.Attributes.Ranges;

namespace ParametersManager.Valorizations.Attributes
{
    /// <summary>
    /// This enum is used to set the state of a FieldAttribute or a BitAttribute.
    /// </summary>
    public enum RegisterItemAttributeState
    {
        MODIFIABLE,
        READONLY,
        UNUSED
    }

    /// <summary>
    /// A struct: copies made when reading the dictionaries still point at the same
    /// BooleanAttribute, so a change made to that attribute through any copy reaches the shared
    /// one.
    /// </summary>
    public struct BitAttribute
    {
        public String _id;
        /// <summary>
        /// Index into the BitArray built from the register's bytes, where index 0 is the lowest bit
        /// of the first byte.
        /// </summary>
        public Int32 _registerPosition;
        public BooleanAttribute _boolAttribute;
    }

    public struct FieldAttribute
    {
        public String _id;
        /// <summary>
        /// Bit ids ordered from the field's lowest bit: the first id holds bit 0 of the field
        /// value.
        /// </summary>
        public List<String> _bitsIdList;
        public Attribute _value;
    }

    /// <summary>
    /// A RegisterTemplateAttribute is a register attribute with BitAttributes and FieldAttributes (cf. RegisterTypeDesc).
    /// </summary>
    public abstract class RegisterTemplateAttribute<BaseType> : RegisterBaseAttribute 
    {
        #region Internal variables
        private IAttribute internalValue;
        private Dictionary<String, BitAttribute> bitsByIdDico;
        private Dictionary<String, FieldAttribute> fieldsByIdDico;
        /// <summary>
        /// Each handler sets its flag while it runs; the other handlers read it to skip the update
        /// back toward the view that started the change.
        /// </summary>
        private Boolean isBitsUpdating = false;
        private Boolean isInternalValueUpdating = false;
        private Boolean isFieldsUpdating = false;
        #endregion


        #region RegisterTemplateAttribute constructor
        /// <summary>
        /// attributeFactory is the data type whose attributes hold the register value and each
        /// field value.
        /// </summary>
        protected RegisterTemplateAttribute(IDataType type, String myId, Boolean asConstant, String initialValue, DataType attributeFactory)
            : base(type, myId, asConstant, initialValue)
        {
            bitsByIdDico = new Dictionary<String, BitAttribute>();
            fieldsByIdDico = new Dictionary<String, FieldAttribute>();
            RegisterDataTypeTemplate<BaseType> registerDataType = type as RegisterDataTypeTemplate<BaseType>;
            if (registerDataType != null)
            {
                foreach (Bit b in registerDataType.BitsList)
                {
                    BitAttribute bit = new BitAttribute();
                    bit._id = b._id;
                    bit._registerPosition = b._registerPosition;
                    // Bits start as false; the sync from the internal value below sets their real
                    // values.
                    Attribute boolAttr = BooleanTypeFactory._BooleanType.InstantiateAttribute(bit._id, false, "false");
                    boolAttr.UpdateRange(BooleanTypeFactory._BooleanType.GetRange());
                    bit._boolAttribute = (BooleanAttribute)boolAttr;
                    bitsByIdDico.Add(bit._id, bit);
                    boolAttr.ValueChanged += new IAttributeValueChangedHandler(booleanAttribute_ValueChanged);
                }

                foreach (Field field in registerDataType.FieldsList)
                {
                    FieldAttribute fieldAttr = new FieldAttribute();
                    fieldAttr._bitsIdList = new List<String>();
                    fieldAttr._id = field._id;
                    // Each field starts at "0" until the bits are synced.
                    Attribute attr = attributeFactory.InstantiateAttribute(fieldAttr._id, false, "0");
                    attr.UpdateRange(attributeFactory.GetRange());
                    fieldAttr._value = attr;
                    foreach (String bitId in field._bitsIdList)
                    {
                        fieldAttr._bitsIdList.Add(bitId);
                    }
                    fieldsByIdDico.Add(fieldAttr._id, fieldAttr);
                    fieldAttr._value.ValueChanged += new IAttributeValueChangedHandler(fieldAttribute_ValueChanged);
                }
            }
            
            String initVal = "0";

            if (!initialValue.Equals(String.Empty))
                initVal = initialValue;
            // Created after the bits and fields exist, so the sync below has bits to set; its
            // handler is attached only after that sync.
            internalValue = attributeFactory.InstantiateAttribute(myId, false, initVal);
            UpdateBitsValuesFromInternalValue();
            internalValue.ValueChanged += new IAttributeValueChangedHandler(internalValue_ValueChanged);
        }
        #endregion


        #region Observer
        /// <summary>
        /// Raised when the whole register value changes. Unless the bits started the change, the
        /// new value is spread to the bits. In every case the register's own listeners are told.
        /// </summary>
        private void internalValue_ValueChanged(Object sender, IAttribute attribute)
        {
            IsInternalValueUpdating = true;

            if (!IsBitsUpdating)
            {
                UpdateBitsValuesFromInternalValue();
            }

            NotifyValueChanged(sender);

            IsInternalValueUpdating = false;
        }

        /// <summary>
        /// Raised by any single bit. It rebuilds the register value unless the internal value
        /// started the change, and recomputes every field unless a field started it.
        /// </summary>
        private void booleanAttribute_ValueChanged(Object sender, IAttribute attribute)
        {
            IsBitsUpdating = true;

            if (!IsInternalValueUpdating)
            {
                UpdateInternalValueFromBitsValues();
            }

            if (!IsFieldsUpdating)
            {
                UpdateFieldsValuesFromBitsValues();
            }

            IsBitsUpdating = false;
        }

        /// <summary>
        /// Raised by a field. Unless the bits started the change, it writes the field values into
        /// the bits; when their handlers are raised, they rebuild the register value, and the
        /// internal handler then sees IsBitsUpdating and does not write back.
        /// </summary>
        private void fieldAttribute_ValueChanged(Object sender, IAttribute attribute)
        {
            IsFieldsUpdating = true;

            if (!IsBitsUpdating)
            {
                UpdateBitsValuesFromFieldsValues();
            }

            IsFieldsUpdating = false;
        }
        #endregion

        /// <summary>
        /// Walks every bit index of the register's bytes and changes the bit attribute at that
        /// index only when it differs, so unchanged bits raise no change. Example on a
        /// little-endian machine: value 5 sets the bits at positions 0 and 2 to true and all others
        /// to false.
        /// </summary>
        protected void UpdateBitsValuesFromInternalValue()
        {
            byte[] tmpByteArray = GetInternalValueInByteArray();
            BitArray tmpBitArray = new BitArray(tmpByteArray);
            for (int i = 0; i < tmpBitArray.Count; i++)
            {
                foreach (KeyValuePair<String, BitAttribute> kvp in BitsByIdDico)
                {
                    BitAttribute bit = kvp.Value;
                    if (bit._registerPosition == i)
                    {
                        if (tmpBitArray[i] == bit._boolAttribute.Value)
                        {
                            break;
                        }
                        // Set before each use so the bit follows the register's current Parent.
                        bit._boolAttribute.Parent = Parent;
                        bit._boolAttribute.ChangeFrom(this, tmpBitArray[i]);
                        break;
                    }
                }
            }
        }

        protected void UpdateInternalValueFromBitsValues()
        {
            // Bits that have no BitAttribute keep their current value from the register.
            BitArray tmpBitArray = new BitArray(GetInternalValueInByteArray());
            // Sizes the array to the register's width in bits, e.g. 32 for a 4-byte value; a bit
            // position at or past that width throws.
            tmpBitArray.Length = this.Value.AsBytes().Length * 8;

            foreach (KeyValuePair<String, BitAttribute> kvp in BitsByIdDico)
            {
                kvp.Value._boolAttribute.Parent = Parent;
                BitAttribute bit = kvp.Value;
                Int32 position = bit._registerPosition;
                Boolean bitValue = bit._boolAttribute.Value;
                tmpBitArray[position] = bitValue;
            }

            // One ChangeFrom covers all bits, so the register value changes once per call.
            InternalValue.ChangeFrom(this, ConvertBitArrayToBaseTypeValue(tmpBitArray));
        }

        /// <summary>
        /// Rebuilds every field from its bits, where bit i of the field value is the i-th listed
        /// bit. Example: a field listing bits X and Y, with X true and Y false, gets value 1. The
        /// value goes in as text through ChangeFromString, which also notifies the field's
        /// listeners; the field handler then skips writing back because the bits are busy. A listed
        /// id with no bit attribute throws KeyNotFoundException.
        /// </summary>
        protected void UpdateFieldsValuesFromBitsValues()
        {
            foreach (KeyValuePair<String, FieldAttribute> kvp in FieldsByIdDico)
            {
                FieldAttribute field = kvp.Value;
                BitArray bitArr = new BitArray(field._bitsIdList.Count);
                for (int i = 0; i < bitArr.Count; i++)
                {
                    String bitId = field._bitsIdList[i];
                    BitsByIdDico[bitId]._boolAttribute.Parent = Parent;
                    bitArr[i] = BitsByIdDico[bitId]._boolAttribute.Value;
                }
                    object obj = ConvertBitArrayToBaseTypeValue(bitArr);
                field._value.ChangeFromString(this, obj.ToString());
            }
        }

        /// <summary>
        /// Writes every field into its bits, not only the field that changed; bits of the field
        /// value past the field's width are dropped. Example: value 6 in a two-bit field sets its
        /// first bit false and its second true, and the third bit of 6 is lost.
        /// </summary>
        protected void UpdateBitsValuesFromFieldsValues()
        {
            foreach (KeyValuePair<String, FieldAttribute> kvp in FieldsByIdDico)
            {
                FieldAttribute field = kvp.Value;
                byte[] tmpByteArray = GetFiedlValueInByteArray(field);

                BitArray tmpBitArr = new BitArray(tmpByteArray);
                UInt32 nbOfBits = (UInt32)field._bitsIdList.Count;
                for (int i = 0; (i < nbOfBits) && (i < tmpBitArr.Count); i++)
                {
                    String bitId = field._bitsIdList[i];
                    BitsByIdDico[bitId]._boolAttribute.Parent = Parent;
                    BitsByIdDico[bitId]._boolAttribute.ChangeFrom(this, tmpBitArr[i]);
                }
            }
        }

        #region Variables properties
        /// <summary>
        /// Each lock covers only its one read or write; a handler's check of a flag and its later
        /// update are separate locked steps.
        /// </summary>
        protected IAttribute InternalValue
        {
            get
            {
                IAttribute val;
                lock (this)
                {
                    val = internalValue;
                }
                return val;
            }
            set
            {
                lock (this)
                {
                    internalValue = value;
                }
            }
        }

        private Dictionary<String, BitAttribute> BitsByIdDico
        {
            get
            {
                Dictionary<String, BitAttribute> val;
                lock (this)
                {
                    val = bitsByIdDico;
                }
                return val;
            }
            set
            {
                lock (this)
                {
                    bitsByIdDico = value;
                }
            }
        }

        private Dictionary<String, FieldAttribute> FieldsByIdDico
        {
            get
            {
                Dictionary<String, FieldAttribute> val;
                lock (this)
                {
                    val = fieldsByIdDico;
                }
                return val;
            }
            set
            {
                lock (this)
                {
                    fieldsByIdDico = value;
                }
            }
        }

        private Boolean IsBitsUpdating
        {
            get
            {
                Boolean val;
                lock (this)
                {
                    val = isBitsUpdating;
                }
                return val;
            }
            set
            {
                lock (this)
                {
                    isBitsUpdating = value;
                }
            }
        }

        private Boolean IsInternalValueUpdating
        {
            get
            {
                Boolean val;
                lock (this)
                {
                    val = isInternalValueUpdating;
                }
                return val;
            }
            set
            {
                lock (this)
                {
                    isInternalValueUpdating = value;
                }
            }
        }

        private Boolean IsFieldsUpdating
        {
            get
            {
                Boolean val;
                lock (this)
                {
                    val = isFieldsUpdating;
                }
                return val;
            }
            set
            {
                lock (this)
                {
                    isFieldsUpdating = value;
                }
            }
        }
        #endregion
        /// <summary>
        /// Packs the given bits, index 0 lowest, into a value of the base type.
        /// </summary>
        protected abstract object ConvertBitArrayToBaseTypeValue(BitArray bitArray);
        /// <summary>
        /// Returns the register value's bytes; the BitArray built from them sets the width used
        /// when bits are read and written.
        /// </summary>
        protected abstract byte[] GetInternalValueInByteArray();
        /// <summary>
        /// Returns a field value's bytes, read in the same bit order as the register's.
        /// </summary>
        protected abstract byte[] GetFiedlValueInByteArray(FieldAttribute field);

        #region implements IAttribute
        /// <summary>
        /// Gives the internal attribute itself; the setter hands the given object to the internal
        /// attribute's ChangeFrom with no sender.
        /// </summary>
        public override IAttribute Value
        {
            get
            {
                return InternalValue;
            }

            set
            {
                InternalValue.ChangeFrom(null, value);
            }
        }

        public override String AsHexString()
        {
            return InternalValue.AsHexString();
        }

        public override String AsString()
        {
            return InternalValue.AsString();
        }

        public override object AsObject()
        {
            return InternalValue.AsObject();
        }

        /// <summary>
        /// Each change goes to the internal attribute, whose handler, when raised, spreads it to
        /// the bits and fields.
        /// </summary>
        protected override Boolean From(object sender, Object value)
        {
            return InternalValue.ChangeFrom(sender, value);
        }

        protected override Boolean FromString(object sender, String value)
        {
            return InternalValue.ChangeFromString(sender, value);
        }

        protected override Boolean FromHexString(object sender, String value)
        {
            return InternalValue.ChangeFromHexString(sender, value);
        }
        #endregion

        /// <summary>
        /// The edited form of the register, as its bit-field editor reads it: the bits that no
        /// field holds ("BIT#Id#True") and the fields ("REG#Id#number"), by position, separated by
        /// '|'; a register without bits gives its number.
        /// </summary>
        public override string AsEditedValue()
        {
            // Each item carries a position so the output follows register order: a field takes the
            // position of its first listed bit, or 0 if it lists none.
            List<KeyValuePair<Int32, String>> items = new List<KeyValuePair<Int32, String>>();
            List<String> fieldBits = new List<String>();
            foreach (FieldAttribute field in FieldsByIdDico.Values)
            {
                fieldBits.AddRange(field._bitsIdList);
                Int32 position = field._bitsIdList.Count > 0 ? BitsByIdDico[field._bitsIdList[0]]._registerPosition : 0;
                items.Add(new KeyValuePair<Int32, String>(position, "REG#" + field._id + "#" + field._value.AsString()));
            }
            foreach (BitAttribute bit in BitsByIdDico.Values)
            {
                if (!fieldBits.Contains(bit._id))
                {
                    // A Boolean prints as True or False, which Boolean.TryParse reads back.
                    items.Add(new KeyValuePair<Int32, String>(bit._registerPosition, "BIT#" + bit._id + "#" + bit._boolAttribute.Value));
                }
            }
            // A register with no bits and no fields falls back to the plain displayed value.
            if (items.Count == 0)
            {
                return AsDisplayedValue();
            }
            // Example: set bit A at position 0, in no field, and field F on positions 1 and 2
            // holding 3, give "BIT#A#True|REG#F#3".
            items.Sort((a, b) => a.Key.CompareTo(b.Key));
            return String.Join("|", items.ConvertAll(item => item.Value).ToArray());
        }

        /// <summary>
        /// Reads the edited form (see AsEditedValue) as well as a number; the bits and fields that
        /// the text names change, the others keep their value.
        /// </summary>
        protected override Boolean FromDisplayedValue(object sender, String displayedValue)
        {
            // Text without '#' is a plain value and goes to the base reader.
            if (displayedValue == null || displayedValue.IndexOf('#') < 0)
            {
                return base.FromDisplayedValue(sender, displayedValue);
            }
            // Starts from the current bits so that bits not named keep their value; changes
            // collect here and are applied only at the end.
            BitArray bits = new BitArray(GetInternalValueInByteArray());
            foreach (String part in displayedValue.Split('|'))
            {
                String[] items = part.Split('#');
                Boolean bit;
                UInt64 number;
                // Empty parts, such as the one after a trailing '|', are skipped.
                if (part.Trim().Length == 0)
                {
                    continue;
                }
                if (items.Length == 3 && items[0].Trim() == "BIT" && BitsByIdDico.ContainsKey(items[1].Trim()) && Boolean.TryParse(items[2].Trim(), out bit))
                {
                    bits[BitsByIdDico[items[1].Trim()]._registerPosition] = bit;
                }
                else if (items.Length == 3 && items[0].Trim() == "REG" && FieldsByIdDico.ContainsKey(items[1].Trim()) && UInt64.TryParse(items[2].Trim(), out number))
                {
                    List<String> fieldBits = FieldsByIdDico[items[1].Trim()]._bitsIdList;
                    for (int i = 0; i < fieldBits.Count; i++)
                    {
                        // Bit i of the number goes to the field's i-th listed bit, and higher bits
                        // of the number are dropped. Example: "REG#F#2", with F on bits X and Y,
                        // sets X false and Y true.
                        bits[BitsByIdDico[fieldBits[i]]._registerPosition] = ((number >> i) & 1) == 1;
                    }
                }
                else
                {
                    // Any part that is not a known bit or field with a readable value rejects the
                    // whole text, before any change is applied.
                    return false;
                }
            }
            // All named changes reach the register in one ChangeFrom.
            return InternalValue.ChangeFrom(sender, ConvertBitArrayToBaseTypeValue(bits));
        }

        #region IElement impementation

        /// <summary>
        /// "BIT" and "FIELD" ids give the bit's or the field's attribute with its Parent set to the
        /// register's; any other type, or an unknown id, goes to the base lookup. The text form
        /// tags fields "REG", while this lookup uses "FIELD".
        /// </summary>
        protected override IElement getIdentifiedChild(String childType, String childId)
        {
            IElement res = null;
            switch (childType)
            {
                case "BIT":
                    if (BitsByIdDico.ContainsKey(childId))
                    {
                        BitsByIdDico[childId]._boolAttribute.Parent = Parent;
                        res = BitsByIdDico[childId]._boolAttribute;
                    }
                    break;
                case "FIELD":
                    if (FieldsByIdDico.ContainsKey(childId))
                    {
                        FieldsByIdDico[childId]._value.Parent = Parent;
                        res = FieldsByIdDico[childId]._value;
                    }
                    break;
            }
            if (res == null)
            {
                res = base.getIdentifiedChild(childType, childId);
            }
            return res;
        }
        #endregion
        /// <summary>
        /// Both the register's range and the internal attribute's range are set from the same text,
        /// so the internal attribute carries the same range.
        /// </summary>
        public override void UpdateRange(String rangeAsString)
        {
            base.UpdateRange(rangeAsString);
            ((Attribute)InternalValue).UpdateRange(rangeAsString);  // Propagating the new range definition to the internal variable           
        }
    }
}
