/*
 * Models an attribute whose value is either one of an enumeration's named codes or a plain number.
 * It does this by composing an enum attribute and a numeric attribute built from the two halves of
 * a MixedType. Setters try the enum side first and fall back to the numeric side; on an enum match
 * the numeric attribute is set to the enum's underlying value, so the number stays current.
 * currentCode records which side holds the value: non-null means an enum code, and the exports
 * read the enum attribute; null means a plain number. A third helper attribute only parses
 * interval bounds when UpdateRange splits a combined range across the parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ParametersManager.Descriptors.DataTypes.Mixed;
using System.Text.RegularExpressions;
using ParametersManager.Descriptors.DataTypes.Enums;
using ParametersManager.Valorizations.Attributes.Ranges;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Descriptors.DataTypes;
using System.Collections;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes.Mixed;

namespace ParametersManager.Valorizations.Attributes.Mixed
{
    /// <summary>
    /// Adds label lookups and stepping to Attribute, so callers can treat a mixed attribute as both
    /// enumerable and incrementable without knowing BaseType.
    /// </summary>
    public abstract class AbstractMixedAttribute
        : Attribute, IEnumerableAttribute, IIncrementable
    {
        public AbstractMixedAttribute(IDataType myDataType, string myId, bool asConstant, string myInitialValue)
            : base(myDataType, myId, asConstant, myInitialValue)
        {}

        /// <summary>
        /// Renvoie la liste des valeurs possibles de cet attribut.
        /// </summary>
        /// <returns>La liste des valeurs possibles de cet attribut.</returns>
        public abstract IEnumerable<string> GetPossibleDisplayedValues();

        public abstract string GetDisplayedValueFromCode(string code);

        public abstract string GetCodeValueFromDisplayedValue(string displayedValue);

        public abstract bool Increment(object sender, object step);

        public abstract bool Decrement(object sender, object step);
    }

    public abstract class MixedAttribute<BaseType>
        : AbstractMixedAttribute
        where BaseType : IComparable
    {
        /// <summary>
        /// Enum part: handles codes, labels and possible values; in UpdateRange its range receives
        /// only set members that parse as strings.
        /// </summary>
        protected readonly EnumAttribute<BaseType> enumAttribute;
        private readonly EnumType<BaseType> enumDataType;
        private readonly DataType numericDataType;
        /// <summary>
        /// Numeric part: holds the current number in both modes, and takes numeric intervals and
        /// non-string set members in UpdateRange.
        /// </summary>
        protected readonly Attribute numericAttribute;
        /// <summary>
        /// Never holds a value of interest; UpdateRange feeds it a rebuilt +[lo;hi] string and
        /// reads a NumericRange back from its range.
        /// </summary>
        protected readonly Attribute createValueRangeAttribute;

        /// <summary>
        /// Assigned only in NotifyMixedAttributeChanged and starts null, so the attribute is in
        /// numeric mode until an enum code is matched.
        /// </summary>
        private string currentCode;

        protected MixedAttribute(MixedType<BaseType> mixedDataType, string myId, bool asConstant, string myInitialValue)
            : base(mixedDataType, myId, asConstant, myInitialValue)
        {
            // valuesRange is filled only in UpdateRange, which acts only when RangeCheckRequired
            // is set, so it is created under the same condition.
            if (this.RangeCheckRequired)
            {
                this.valuesRange = new Range();
            }

            this.numericDataType = (DataType)mixedDataType.NumericDataType;

            // Sub-attribute ids derive from this id; for example, id speed gives inner_speed,
            // For_speed.CreateValueRange_Purpose and enum_speed.
            StringBuilder numericAttributeId = new StringBuilder();
            numericAttributeId.Append("inner_");
            numericAttributeId.Append(myId);

            // Both numeric helpers start from the numeric type's default value; the inner one also
            // takes the type's range, so numeric input is checked before any UpdateRange call.
            this.numericAttribute = this.numericDataType.InstantiateAttribute(numericAttributeId.ToString(), false, this.numericDataType.GetDefaultValue());
            this.numericAttribute.UpdateRange(this.numericDataType.GetRange());

            StringBuilder rangeAttributeId = new StringBuilder();
            rangeAttributeId.Append("For_");
            rangeAttributeId.Append(myId);
            rangeAttributeId.Append(".CreateValueRange_Purpose");

            this.createValueRangeAttribute = this.numericDataType.InstantiateAttribute(rangeAttributeId.ToString(), false, this.numericDataType.GetDefaultValue());

            this.enumDataType = (EnumType<BaseType>)mixedDataType.EnumDataType;

            StringBuilder enumAttributeId = new StringBuilder();
            enumAttributeId.Append("enum_");
            enumAttributeId.Append(myId);

            // The cast throws InvalidCastException unless the enum type instantiates an
            // EnumAttribute of the same BaseType.
            this.enumAttribute = (EnumAttribute<BaseType>)this.enumDataType.InstantiateAttribute(enumAttributeId.ToString(), false, this.enumDataType.GetDefaultValue());
            this.enumAttribute.UpdateRange(this.enumDataType.GetRange());
            mixedDataType.DisplayedValueChanged += mixedDataType_DisplayedValueChanged;

            // Applies the initial value only here, after all three sub-attributes exist, through
            // the same enum-then-number path as any string assignment.
            this.FromString(this, myInitialValue);
        }

        void mixedDataType_DisplayedValueChanged(string code)
        {
            // Reports a relabel only when it hits the selected code; in numeric mode currentCode
            // is null, so a relabel of any non-null code is ignored.
            if (code == this.currentCode)
            {
                this.NotifyValueChanged(this.DataType);
            }
        }


        #region AbstractMixedAttribute Membres

        public override IEnumerable<string> GetPossibleDisplayedValues()
        {
            return this.enumAttribute.GetPossibleDisplayedValues();
        }

        public override string GetDisplayedValueFromCode(string code)
        {
            return this.enumAttribute.GetDisplayedValueFromCode(code);
        }

        public override string GetCodeValueFromDisplayedValue(string displayedValue)
        {
            return this.enumAttribute.GetCodeValueFromDisplayedValue(displayedValue);
        }

        #endregion

        /// <summary>
        /// Raises one notification when either the code or the number changed, with oldValue
        /// captured by each caller before it touches the sub-attributes. For example, numeric 5 to
        /// numeric 7 keeps the code null, but 5 compares unequal to 7, so it notifies.
        /// </summary>
        private void NotifyMixedAttributeChanged(object sender, BaseType oldValue, string newCode)
        {
            // CompareTo receives the boxed current number, which must be a BaseType for the
            // comparison to succeed.
            if (this.currentCode != newCode || oldValue.CompareTo(this.numericAttribute.AsObject())!=0)
            {
                this.currentCode = newCode;
                this.NotifyValueChanged(sender);
            }
        }

        public override IElement GetChild(string childPath)
        {
            IElement retour = base.GetChild(childPath);

            if (retour == null)
            {
                // Same fallback as in the enum attribute, but the lookup goes straight to the enum
                // data type.
                string firstElementType = ElementPath._GetFirstElementType(childPath);

                if (firstElementType == "ATB")
                {
                    // C'est un enfant direct : on split le path pour récupérer l'id de l'enfant
                    string childId = ElementPath._GetFirstElementId(childPath);

                    if (!string.IsNullOrEmpty(childId))
                    {
                        retour = this.enumDataType.GetValueByCode(childId);
                    }
                }
            }
            return retour;
        }

        /// <summary>
        /// Each export branches on currentCode: in enum mode the enum attribute answers, and in
        /// numeric mode the inner numeric attribute does.
        /// </summary>
        public override string AsDisplayedValue()
        {
            string retour;

            if (this.currentCode != null)
            {
                retour = this.enumAttribute.AsDisplayedValue();
            }
            else
            {
                retour = this.numericAttribute.AsDisplayedValue();
            }

            return retour;
        }

        public override string AsHexString()
        {
            string retour;

            if (this.currentCode != null)
            {
                retour = this.enumAttribute.AsHexString();
            }
            else
            {
                retour = this.numericAttribute.AsHexString();
            }

            return retour;
        }

        public override object AsObject()
        {
            object retour;

            if (this.currentCode != null)
            {
                retour = this.enumAttribute.AsObject();
            }
            else
            {
                retour = this.numericAttribute.AsObject();
            }

            return retour;
        }

        public override string AsString()
        {
            // Yields the code itself in enum mode and the number's string otherwise, so a code can
            // be passed back to FromString.
            return this.currentCode ?? this.numericAttribute.AsString();
        }

        public override byte[] AsBytes()
        {
            byte[] retour;

            if (this.currentCode != null)
            {
                retour = this.enumAttribute.AsBytes();
            }
            else
            {
                retour = this.numericAttribute.AsBytes();
            }

            return retour;
        }

        /// <summary>
        /// Redéfinit la valeur pour la plage de valeurs admissibles pour cet attribut.
        /// </summary>
        /// <param name="newRange">La plage de valeurs admissibles pour cet attribut.</param>
        public override void UpdateRange(string newRange)
        {
            // With range checking off the call does nothing, leaving the sub-attributes with the
            // ranges set in the constructor.
            if (this.RangeCheckRequired)
            {
                // All four ranges are cleared first, so the new specification replaces the
                // previous one rather than extending it.
                if (this.valuesRange != null)
                {
                    this.valuesRange.Clear();
                }

                if (this.createValueRangeAttribute != null && this.createValueRangeAttribute.Range != null)
                {
                    this.createValueRangeAttribute.Range.Clear();
                }

                if (this.numericAttribute != null && this.numericAttribute.Range != null)
                {
                    this.numericAttribute.Range.Clear();
                }

                if (this.enumAttribute != null && this.enumAttribute.Range != null)
                {
                    this.enumAttribute.Range.Clear();
                }

                // Each token is + (allowed) or - (forbidden), optionally followed by an interval
                // [lo;hi] or a set {a§b} with no nested brackets or braces; for example,
                // +[0;100]-{50} yields one allowed interval and one forbidden set member. A sign
                // with neither part still matches but adds nothing.
                Regex regex = new Regex(@"(?:(?<allowed>\+)|(?<forbidden>-))(?:(?:\[(?<valuerange>[^\[\]\{\}]*)\])|(?:\{(?<setrange>[^\[\]\{\}]*)\}))?");

                MatchCollection matches = regex.Matches(newRange);

                foreach (Match m in matches)
                {
                    Group allowed = m.Groups["allowed"];

                    bool isAllowed = false;

                    // The forbidden group needs no separate test, because a match without the plus
                    // capture must have matched the minus sign.
                    if (allowed.Captures.Count > 0)
                    {
                        isAllowed = true;
                    }

                    Group valueRange = m.Groups["valuerange"];
                    Group setRange = m.Groups["setrange"];

                    if (valueRange.Captures.Count > 0)
                    {
                        try
                        {
                            string value = valueRange.Captures[0].Value;

                            // Empty pieces are dropped before the bounds are rebuilt, so [;5]
                            // leaves one piece, bornes[1] throws, and the catch skips the whole
                            // token; pieces beyond the second are ignored.
                            string[] bornes = value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                            string rangeStr = "+[" + bornes[0] + ";" + bornes[1] + "]";

                            // Reuses the numeric type's own range parsing through the helper
                            // attribute to turn the bounds into a NumericRange, read back as the
                            // first allowed entry of the helper's range.
                            this.createValueRangeAttribute.UpdateRange(rangeStr);

                            NumericRange range = this.createValueRangeAttribute.Range.AllowedValues[0] as NumericRange;

                            // Intervals go to the combined range and to the numeric part only; the
                            // enum part never receives them.
                            if (isAllowed)
                            {
                                this.valuesRange.AddAllowedValueRange(range);
                                this.numericAttribute.Range.AddAllowedRange(range);
                            }
                            else
                            {
                                this.valuesRange.AddForbiddenValueRange(range);
                                this.numericAttribute.Range.AddForbiddenRange(range);
                            }
                        }
                        catch
                        {
                        }
                    }
                    else if (setRange.Captures.Count > 0)
                    {
                        try
                        {
                            string set = setRange.Captures[0].Value;

                            // Set members are split on § with empties dropped, and each is parsed
                            // by DataType.ParseStringValue. A member that parses as a string goes
                            // to the enum part's range and any other to the numeric part's; both
                            // also enter the combined range. An exception stops at that member,
                            // keeping those already added.
                            string[] elements = set.Split(new char[] { '§' }, StringSplitOptions.RemoveEmptyEntries);

                            foreach (string valueStr in elements)
                            {
                                object val = DataType.ParseStringValue(valueStr);

                                if (isAllowed)
                                {
                                    this.valuesRange.AddRawAllowedValue(val);

                                    if (val is string)
                                    {
                                        this.enumAttribute.Range.AddAllowedValue(val);
                                    }
                                    else
                                    {
                                        this.numericAttribute.Range.AddAllowedValue(val);
                                    }
                                }
                                else
                                {
                                    this.valuesRange.AddRawForbiddenValue(val);

                                    if (val is string)
                                    {
                                        this.enumAttribute.Range.AddForbiddenValue(val);
                                    }
                                    else
                                    {
                                        this.numericAttribute.Range.AddForbiddenValue(val);
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        protected override bool FromDisplayedValue(object sender, string displayedValue)
        {
            // Unboxing to BaseType throws InvalidCastException unless the numeric attribute
            // returns exactly a boxed BaseType.
            BaseType oldValue = (BaseType)this.numericAttribute.AsObject();

            string newCode = null;
            // Tries the text first as an enum label, then as one of the enum's possible values
            // mapped to its code, and finally as a displayed number; the first success wins.
            bool retour = this.enumAttribute.ChangeFromDisplayedString(sender, displayedValue);

            if (!retour)
            {
                string code = this.enumDataType.GetCodeFromPossibleValue(displayedValue);

                if (code != null)
                {
                    retour = this.enumAttribute.ChangeFromString(sender, code);
                }

                if (!retour)
                {
                    // Only this fallback leaves newCode null, which switches the attribute into
                    // numeric mode.
                    retour = this.numericAttribute.ChangeFromDisplayedString(this, displayedValue);
                }
                else
                {
                    newCode = this.enumAttribute.AsString();
                    // Keeps the numeric part equal to the enum's underlying value, so numeric mode
                    // and Increment start from it.
                    this.numericAttribute.ChangeFrom(this, this.enumAttribute.AsObject());
                }
            }
            else
            {
                newCode = this.enumAttribute.AsString();
                retour = this.numericAttribute.ChangeFrom(sender, this.enumAttribute.AsObject());
            }

            if (retour)
            {
                this.NotifyMixedAttributeChanged(sender, oldValue, newCode);
            }

            return retour;
        }

        /// <summary>
        /// Same enum-first order for a raw object: a value the enum side accepts selects its code,
        /// and anything else is stored as a plain number.
        /// </summary>
        protected override bool From(object sender, object value)
        {
            BaseType oldValue = (BaseType)this.numericAttribute.AsObject();

            string newCode = null;
            bool retour = this.enumAttribute.ChangeFrom(sender, value);

            if (!retour)
            {
                retour = this.numericAttribute.ChangeFrom(this, value);
            }
            else
            {
                newCode = this.enumAttribute.AsString();
                this.numericAttribute.ChangeFrom(this, this.enumAttribute.AsObject());
            }

            if (retour)
            {
                this.NotifyMixedAttributeChanged(sender, oldValue, newCode);
            }

            return retour;
        }

        /// <summary>
        /// Hex input follows the same order, with no possible-value step between the two parts.
        /// </summary>
        protected override bool FromHexString(object sender, string value)
        {
            BaseType oldValue = (BaseType)this.numericAttribute.AsObject();

            string newCode = null;
            bool retour = this.enumAttribute.ChangeFromHexString(sender, value);

            if (!retour)
            {
                retour = this.numericAttribute.ChangeFromHexString(this, value);
            }
            else
            {
                newCode = this.enumAttribute.AsString();
                this.numericAttribute.ChangeFrom(this, this.enumAttribute.AsObject());
            }

            if (retour)
            {
                this.NotifyMixedAttributeChanged(sender, oldValue, newCode);
            }

            return retour;
        }

        /// <summary>
        /// Sealed, so subclasses cannot change the path the constructor takes for the initial
        /// value. The order is code, then possible value, then number; for example, a string that
        /// is not a code but equals one of the enum's values selects that value's code.
        /// </summary>
        protected sealed override bool FromString(object sender, string value)
        {
            BaseType oldValue = (BaseType)this.numericAttribute.AsObject();

            string newCode = null;
            bool retour = this.enumAttribute.ChangeFromString(sender, value);

            if (!retour)
            {
                string code = this.enumDataType.GetCodeFromPossibleValue(value);

                if (code != null)
                {
                    retour = this.enumAttribute.ChangeFromString(sender, code);
                }


                if (!retour)
                {
                    retour = this.numericAttribute.ChangeFromString(this, value);
                }
                else
                {
                    newCode = this.enumAttribute.AsString();
                    this.numericAttribute.ChangeFrom(this, this.enumAttribute.AsObject());
                }
            }
            else
            {
                newCode = this.enumAttribute.AsString();
                this.numericAttribute.ChangeFrom(this, this.enumAttribute.AsObject());
            }

            if (retour)
            {
                this.NotifyMixedAttributeChanged(sender, oldValue, newCode);
            }

            return retour;
        }

        public override bool SetDefaultValue(string defaultValue)
        {
            // Defaults take the FromString path with a null sender, so they are range-checked and
            // notify like any other assignment.
            return this.FromString(null, defaultValue);
        }

        #region IIncrementable Members

        public override bool Increment(object sender, object step)
        {
            BaseType oldValue = (BaseType)this.numericAttribute.AsObject();

            // The step is applied to the numeric part, and the cast throws InvalidCastException
            // unless that part implements IIncrementable.
            bool retour = ((IIncrementable)this.numericAttribute).Increment(sender, step);

            if (retour)
            {
                // The new number is then re-applied through ChangeFrom, so the enum side gets a
                // chance to match it.
                retour = this.ChangeFrom(sender, this.numericAttribute.AsObject());
            }

            if (retour)
            {
                // Compares against the number from before the step, so a step that changes only
                // the number still notifies.
                this.NotifyMixedAttributeChanged(sender, oldValue, this.currentCode);
            }

            return retour;
        }

        /// <summary>
        /// Mirrors Increment, using the numeric part's Decrement.
        /// </summary>
        public override bool Decrement(object sender, object step)
        {
            BaseType oldValue = (BaseType)this.numericAttribute.AsObject();

            bool retour = ((IIncrementable)this.numericAttribute).Decrement(sender, step);

            if (retour)
            {
                retour = this.ChangeFrom(sender, this.numericAttribute.AsObject());
            }

            if (retour)
            {
                this.NotifyMixedAttributeChanged(sender, oldValue, this.currentCode);
            }

            return retour;
        }

        #endregion
   }
}
