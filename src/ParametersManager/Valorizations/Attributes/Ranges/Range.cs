/*
 * Decides whether a value lies in an attribute's range: the value must match no forbidden range
 * and at least one allowed range, unless checking is turned off. The lists live in an
 * InternalRange, which is either filled by parsing a range text or shared with a data type's
 * default range. A shared InternalRange is marked by the DefaultStaticRange flag. Every changing
 * method clones it before the first change, so attributes using the same default never see each
 * other's edits. The lists are read and changed under a lock on the current InternalRange object.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Valorizations.Attributes.Ranges
{
    internal class RangeConstants
    {
        /// <summary>
        /// Bit flags kept together in one state field; both can be set at once.
        /// </summary>
        [Flags]
        public enum RangeState
        {
            None = 0,
            DefaultStaticRange = 1,
            CheckRangeEnabled = 1 << 1,
        }
    }

    public class Range : IRange, IValueRange
    {
        /// <summary>
        /// Created on the first add; while it is null, IsInRange returns false when checking is on.
        /// </summary>
        InternalRange internalRange = null;
        private RangeConstants.RangeState state;

        /// <summary>
        /// The state starts as None, so the setter flips the CheckRangeEnabled bit on.
        /// </summary>
        public Range()
        {
            this.CheckRangeEnabled = true;
        }

        /// <summary>
        /// Fills the range by parsing the data type's own range text.
        /// </summary>
        public Range(IDataType dataType)
            : this()
        {
            UpdateInternalRange(dataType, dataType.GetRange());
        }

        public IList<IValueRange> AllowedValues
        {
            // Returns a new list, so callers can't add or remove entries of the live list; the
            // entries themselves are the same objects.
            get 
            {
                InitializeInternalRange();
                lock (internalRange)
                {
                    return new List<IValueRange>(internalRange.AllowedValues);
                }
            }
        }

        public IList<IValueRange> ForbiddenValues
        {
            get 
            {
                InitializeInternalRange();
                lock(internalRange)
                {
                    return new List<IValueRange>(internalRange.ForbiddenValues);
                }
            }
        }

        /// <summary>
        /// Adds the value to the allowed values unless an allowed range already covers it, then
        /// takes it out of the forbidden values, so the value ends up allowed.
        /// </summary>
        public void AddAllowedValue(Object allowedValue)
        {
            InitializeInternalRange();
            lock (internalRange)
            {
                PrepareInternalRangeForModification();
                AddToValues(internalRange.AllowedValues, allowedValue);
                RemoveFromValues(internalRange.ForbiddenValues, allowedValue);
            }
        }

        /// <summary>
        /// Unlike AddAllowedValue, this leaves the forbidden values as they are; IsInRange still
        /// rejects the value if a forbidden range covers it.
        /// </summary>
        public void AddRawAllowedValue(Object allowedValue)
        {
            InitializeInternalRange();
            lock (internalRange)
            {
                PrepareInternalRangeForModification();
                AddToValues(internalRange.AllowedValues, allowedValue);
            }
        }

        public void AddForbiddenValue(Object forbiddenValue)
        {
            InitializeInternalRange();
            lock (internalRange)
            {
                PrepareInternalRangeForModification();
                AddToValues(internalRange.ForbiddenValues, forbiddenValue);
                RemoveFromValues(internalRange.AllowedValues, forbiddenValue);
            }
        }

        public void AddRawForbiddenValue(Object forbiddenValue)
        {
            InitializeInternalRange();
            lock (internalRange)
            {
                PrepareInternalRangeForModification();
                AddToValues(internalRange.ForbiddenValues, forbiddenValue);
            }
        }

        /// <summary>
        /// Removing a value from the allowed values means forbidding it.
        /// </summary>
        public void RemoveAllowedValue(Object allowedValue)
        {
            AddForbiddenValue(allowedValue);
        }

        public void RemoveForbiddenValue(Object forbiddenValue)
        {
            AddAllowedValue(forbiddenValue);
        }

        public Boolean CheckRangeEnabled
        {
            get
            {
                return IsCheckRangeEnabled(state);
            }

            // Toggles the bit with XOR only when it differs from the wanted value, so setting the
            // same value twice changes nothing.
            set
            {
                if (IsCheckRangeEnabled(state) != value)
                    state ^= RangeConstants.RangeState.CheckRangeEnabled;
            }
        }

        public Boolean IsDefaultRange
        {
            get
            {
                return IsDefaultStaticRange(state);
            }
        }

        private void InitializeInternalRange()
        {
            if (internalRange == null)
            {
                internalRange = new InternalRange();
            }
        }

        /// <summary>
        /// Forbidden ranges are checked first and win, so a value that is both forbidden and
        /// allowed is out of range. With checking on, an empty allowed list puts every value out of
        /// range; with checking off, every value is in range.
        /// </summary>
        public Boolean IsInRange(Object valueToCheck)
        {
            Boolean result = false;
            Boolean forbidden = false;
            if (this.CheckRangeEnabled)
            {
                if (internalRange != null)
                {
                    lock (internalRange)
                    {
                        foreach (IValueRange range in internalRange.ForbiddenValues)
                            if (range.IsInRange(valueToCheck))
                            {
                                forbidden = true;
                                break;
                            }

                        if (!forbidden)
                            foreach (IValueRange range in internalRange.AllowedValues)
                                if (range.IsInRange(valueToCheck))
                                {
                                    result = true;
                                    break;
                                }
                    }
                }
            }
            else
                result = true;
            return result;
        }

        /// <summary>
        /// MemberwiseClone copies the state flags and the InternalRange reference; the reference is
        /// then replaced by a deep clone, so the copy's lists are its own.
        /// </summary>
        public IValueRange Clone()
        {
            Range copy = (Range)MemberwiseClone();
            if (internalRange != null)
            {
                lock (internalRange)
                {
                    copy.internalRange = internalRange.Clone();
                }
            }
            return copy;
        }

        /// <summary>
        /// Only the first range covering the value is changed. A set loses the value and is dropped
        /// from the list once it is empty. A numeric range is replaced by the ranges its Split
        /// returns for that value. A range of any other type is left as it is.
        /// </summary>
        private void RemoveFromValues(List<IValueRange> values, Object value)
        {
            IValueRange matchingRange = null;
            foreach (IValueRange range in values)
                if (range.IsInRange(value))
                {
                    matchingRange = range;
                    break;
                }

            if (matchingRange != null)
            {
                if (typeof(SetRange).IsInstanceOfType(matchingRange))
                {
                    SetRange setRange = (SetRange)matchingRange;
                    setRange.RemoveValue(value);
                    if (setRange.Count == 0)
                        values.Remove(setRange);
                }
                else if (typeof(NumericRange).IsInstanceOfType(matchingRange))
                {
                    NumericRange numericRange = (NumericRange)matchingRange;
                    IValueRange[] newRanges = numericRange.Split(value);
                    values.Remove(matchingRange);
                    values.AddRange(newRanges);
                }
            }
        }

        /// <summary>
        /// Skips the value if any range in the list already covers it. Otherwise the value goes
        /// into the first set range in the list, and a new SetRange is appended when there is none.
        /// So a repeated value is stored once, and loose values gather in one set.
        /// </summary>
        private void AddToValues(ICollection<IValueRange> values, Object value)
        {
            Boolean match = false;
            SetRange setRange = null;
            foreach (IValueRange range in values)
                if (typeof(ISetRange).IsInstanceOfType(range))
                {
                    setRange = (SetRange)range;
                    break;
                }
            foreach (IValueRange range in values)
                if (range.IsInRange(value))
                {
                    match = true;
                    break;
                }
            if (!match)
            {
                if (setRange == null)
                {
                    setRange = new SetRange();
                    values.Add(setRange);
                }
                setRange.AddValue(value);
            }
        }

        private static Boolean IsCheckRangeEnabled(RangeConstants.RangeState s)
        {
            return (s & RangeConstants.RangeState.CheckRangeEnabled) == RangeConstants.RangeState.CheckRangeEnabled;
        }

        private static Boolean IsDefaultStaticRange(RangeConstants.RangeState s)
        {
            return (s & RangeConstants.RangeState.DefaultStaticRange) == RangeConstants.RangeState.DefaultStaticRange;
        }

        /// <summary>
        /// Copy-on-write: while the InternalRange is a shared default, it is swapped for a clone
        /// and the flag is cleared, so changes go to the clone. Callers run this inside their lock
        /// and before touching the lists. Example: after SetDefaultStaticRange(d),
        /// AddAllowedValue(3) clones d and adds 3 to the clone, and d keeps its lists.
        /// </summary>
        private void PrepareInternalRangeForModification()
        {
            if (IsDefaultStaticRange(state) && internalRange != null)
            {
                lock (internalRange)
                {
                    internalRange = internalRange.Clone();
                    state = state & ~RangeConstants.RangeState.DefaultStaticRange;
                }
            }
        }

        /// <summary>
        /// Parses items written one after another with no spaces between them. Each item has an
        /// optional '+' (allow) or '-' (forbid) sign; an item without a sign is allowed. A bracket
        /// item with a low and a high value becomes one numeric range, and a brace item adds each
        /// of its values. Parsing stops silently at the first character that starts no item, or at
        /// any failure inside an item, and the items already added stay. A null or empty text
        /// leaves the range cleared.
        /// </summary>
        private void UpdateInternalRange(IDataType dataType, String newRange)
        {
            // Clearing first makes the new text replace the old lists rather than extend them; on
            // a shared default, Clear works on a clone.
            Clear();
            if (!String.IsNullOrEmpty(newRange))
            {
                Char[] newRangeCharArray = newRange.ToCharArray();
                Boolean isAllowedRange = false;
                Int32 index = 0;
                Int32 nextIndex = 0;
                // The next item starts just after the closing bracket of the previous one.
                for (int i = 0; i < newRangeCharArray.Length; i = nextIndex + 1)
                {
                    if (newRangeCharArray[i] == '+')
                    {
                        isAllowedRange = true;
                        index = i + 1;
                    }
                    else if (newRangeCharArray[i] == '-')
                    {
                        isAllowedRange = false;
                        index = i + 1;
                    }
                    else
                    {
                        isAllowedRange = true;
                        index = i;
                    }

                    // A trailing '+' or '-' with nothing after it ends the parse here.
                    if (index >= newRangeCharArray.Length)
                        break;
                    if (newRangeCharArray[index] == '[')
                    {
                        try
                        {
                            // A missing closing bracket gives -1 here, so Substring gets a
                            // negative length and throws, which ends the parse through the catch.
                            nextIndex = newRange.IndexOf(']', index + 1);
                            String tmp = newRange.Substring(index + 1, nextIndex - index - 1);
                            String[] values = tmp.Split(AttributsConstants.rangeValueSep, StringSplitOptions.RemoveEmptyEntries);
                            // Only the first two values count; fewer than two throws and ends the
                            // parse.
                            NumericRange range = dataType.CreateValueRange(dataType.ParseStringValue(values[0]), dataType.ParseStringValue(values[1]));
                            if (isAllowedRange)
                                AddAllowedValueRange(range);
                            else
                                AddForbiddenValueRange(range);
                        }
                        catch
                        {
                            break;
                        }
                    }
                    else if (newRangeCharArray[index] == '{')
                    {
                        try
                        {
                            nextIndex = newRange.IndexOf('}', index + 1);
                            String tmp = newRange.Substring(index + 1, nextIndex - index - 1);
                            String[] values = tmp.Split(AttributsConstants.setValueSep, StringSplitOptions.RemoveEmptyEntries);
                            foreach (String str in values)
                            {
                                // Raw adds keep both lists as written, so a value listed in an
                                // allowed set and in a forbidden set stays in both, and IsInRange
                                // then treats it as forbidden.
                                Object value = dataType.ParseStringValue(str);
                                if (isAllowedRange)
                                    AddRawAllowedValue(value);
                                else
                                    AddRawForbiddenValue(value);
                            }
                        }
                        catch
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Appends the range as given, without merging it with the other list or removing anything
        /// from it.
        /// </summary>
        public void AddAllowedValueRange(NumericRange range)
        {
            InitializeInternalRange();
            lock (internalRange)
            {
                PrepareInternalRangeForModification();
                internalRange.AllowedValues.Add(range);
            }
        }

        public void AddForbiddenValueRange(NumericRange range)
        {
            InitializeInternalRange();
            lock (internalRange)
            {
                PrepareInternalRangeForModification();
                internalRange.ForbiddenValues.Add(range);
            }
        }

        public void AddAllowedRange(IValueRange range)
        {
            InitializeInternalRange();
            lock (internalRange)
            {
                PrepareInternalRangeForModification();
                internalRange.AllowedValues.Add(range);
            }
        }

        public void AddForbiddenRange(IValueRange range)
        {
            InitializeInternalRange();
            lock (internalRange)
            {
                PrepareInternalRangeForModification();
                internalRange.ForbiddenValues.Add(range);
            }
        }

        /// <summary>
        /// Does nothing while no InternalRange exists; on a shared default it clears a clone.
        /// </summary>
        public void Clear()
        {
            if (internalRange != null)
                lock (internalRange)
                {
                    PrepareInternalRangeForModification();
                    internalRange.AllowedValues.Clear();
                    internalRange.ForbiddenValues.Clear();
                }
        }

        /// <summary>
        /// Gives the live object, not a copy; UpdateRange shares it across attributes through
        /// SetDefaultStaticRange.
        /// </summary>
        public InternalRange InternalRange
        {
            get { return internalRange; }
        }

        /// <summary>
        /// Shares the given lists by reference, and the flag makes the next change clone them
        /// first; the CheckRangeEnabled bit is kept.
        /// </summary>
        public void SetDefaultStaticRange(InternalRange defaultStaticRange)
        {
            this.internalRange = defaultStaticRange;
            state |= RangeConstants.RangeState.DefaultStaticRange;
        }

        /// <summary>
        /// When the text equals the data type's own range text and the type has a default range,
        /// this range shares that default's lists instead of parsing. Any other text is parsed into
        /// this range's own lists. String == compares contents.
        /// </summary>
        public virtual void UpdateRange(IDataType dataType, String newRange)
        {
            if (dataType.GetRange() == newRange && dataType.GetDefaultRange() != null)
                SetDefaultStaticRange(dataType.GetDefaultRange().InternalRange);
            else
                UpdateInternalRange(dataType, newRange);
        }
    }
}
