/*
 * Holds a list-valued attribute's items in a List of ListItemType and converts between that list
 * and delimited text through a ListConverter subclass supplied by the derived class. Text arriving
 * through FromString or FromHexString is parsed by ConvertStringToListData into a ListData. When
 * that text carries the append prefix, its items are merged with the current ones, and the result
 * goes to ChangeValue, which compares it with the current list, checks each item against Range,
 * refills the stored list and calls NotifyValueChanged. Direct mutators such as Add, Insert and
 * Remove edit the stored list in place and notify with no range check. The accessors lock the
 * instance only while reading a reference, so work on the returned list happens outside the lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Valorizations.Attributes
{
    /// <summary>
    /// List-valued attribute stored as a List of ListItemType and read or written as text such as
    /// "{1§2§3}" or "+{4}" through a ListConverter.
    /// </summary>
    public abstract class ListTemplateAttribute<ListItemType> : ListBaseAttribute
    {
        /// <summary>
        /// Set by the constructor and replaceable through MyListConverter; ListOfUInt16Attribute
        /// passes one static converter, so a converter instance can be shared by many attributes.
        /// </summary>
        private ListConverter listConverter;
        /// <summary>
        /// The constructor replaces this empty list with one built from the parsed items. After
        /// that, ChangeValue clears and refills the same instance instead of assigning a new one,
        /// so a reference obtained from AsObject or AsList keeps reflecting the value.
        /// </summary>
        private List<ListItemType> internalValue = new List<ListItemType>();

        protected ListTemplateAttribute(ListConverter myListConverter, IDataType type, string myId, bool asConstant, string initialValue)
            : base(type, myId, asConstant, initialValue)
        {
            this.listConverter = myListConverter;
            // The initial value is parsed into a list at construction, so initialValue must not be
            // null: the converter trims it. A malformed item throws.
            ListConverter.ListData listData = this.MyListConverter.ConvertStringToListData(initialValue);
            // Items is non-null here because the converter is called without isValidityTest. If
            // the delimiters are missing, for example "1§2" without braces, IsValid is false but
            // Items is empty, so the attribute starts as an empty list instead of throwing. No
            // range check or notification happens at construction.
            internalValue = new List<ListItemType>(listData.Items);
        }


        /// <summary>
        /// The lock covers only reading or writing the converter reference, not the converter's own
        /// format data.
        /// </summary>
        protected ListConverter MyListConverter
        {
            get
            {
                ListConverter result;
                            
                lock (this)
                {
                    result = this.listConverter;
                }
                return result;
            }
            set
            {                   
                lock (this)
                {
                    this.listConverter = value;
                }
            }
        }
        /// <summary>
        /// Every read in this class goes through this getter, which hands out the stored list
        /// itself rather than a copy.
        /// </summary>
        private List<ListItemType> InternalValue
        {
            get
            {
                List<ListItemType> result;
                            
                lock (this)
                {
                    result = this.internalValue;
                }
                return result;
            }
            set
            {
                lock (this)
                {
                    this.internalValue = value;
                }
            }
        }
        /// <summary>
        /// The getter returns a copy, so changing the returned list does not change the attribute.
        /// AsObject and AsList, by contrast, return the live list.
        /// </summary>
        public IList<ListItemType> Value  //Return a copy of the Value
        {
            get
            {
                return new List<ListItemType>(InternalValue);
            }
            set
            {
                // Routes through ChangeValue with a null sender. An equal list or one with an
                // out-of-range item leaves the value as it was, and the bool result is discarded,
                // so the caller gets no indication.
                ChangeValue(null, value);
            }
        }
        
        public override int Count
        {
            get
            {
                return InternalValue.Count;
            }
        }

        public ListItemType GetItem(int position)
        {
            // Uses the List indexer, so a position outside 0..Count-1 throws
            // ArgumentOutOfRangeException.
            return InternalValue[position];
        }
        public override string GetItemAsString(int position)
        {
            // The text comes from the converter, so for the UInt16 converter GetItemAsString(0) on
            // {1§2} gives "1" in invariant culture.
            return this.MyListConverter.ConvertItemToString(this.GetItem(position));
        }
        public bool Contains(ListItemType value)
        {
            // List.Contains uses the default equality comparer, not ItemsAreEqual, so overriding
            // ItemsAreEqual does not affect this result.
            return this.InternalValue.Contains(value);
        }

        /// <summary>
        /// A string that fails to convert counts as not contained. UInt16ListConverter throws
        /// before returning an invalid result.
        /// </summary>
        public override bool ContainsAsString(string value)
        {
            bool result = false;
            ListConverter.ConvertStringToItemResult convertedItem = this.MyListConverter.ConvertStringToItem(value);
            if (convertedItem.IsValid)
            {
                result = this.Contains(convertedItem.Item);
            }
            return result;
        }

        public int IndexOf(ListItemType value)
        {
            // Searches from index 0 and returns -1 when the item is absent, as List.IndexOf does.
            return this.IndexOf(value, 0);
        }
        public int IndexOf(ListItemType value, int startIndex)
        {
            // startIndex must lie in 0..Count, otherwise List.IndexOf throws
            // ArgumentOutOfRangeException.
            return this.InternalValue.IndexOf(value, startIndex);
        }
        
        public override int IndexOfAsString(string value)
        {
            return this.IndexOfAsString(value, 0);
        }
        public override int IndexOfAsString(string value, int startIndex)
        {
            // _ReturnCodeItemNotFound is returned only when the string does not convert to a valid
            // item; a valid but absent item gives List.IndexOf's -1.
            int result = _ReturnCodeItemNotFound;
            ListConverter.ConvertStringToItemResult convertedItem = this.MyListConverter.ConvertStringToItem(value);
            if (convertedItem.IsValid)
            {
                result = this.InternalValue.IndexOf(convertedItem.Item, startIndex);
            }
            return result;
        }

        /// <summary>
        /// The mutators below notify on every call, even when nothing changed, for example Remove
        /// of an absent item. They skip range checking.
        /// </summary>
        public void Add(ListItemType value)
        {
            this.InternalValue.Add(value);
            NotifyValueChanged(this);
        }
        
        public void Insert(int position, ListItemType value)
        {
            // Accepts positions 0..Count, and Count appends. A larger position throws before
            // NotifyValueChanged is reached.
            this.InternalValue.Insert(position,value);
            NotifyValueChanged(this);
        }
        
        public void Remove(ListItemType value)
        {
            // List.Remove drops only the first equal item, so on {1§2§1} removing 1 leaves {2§1}.
            this.InternalValue.Remove(value);
            NotifyValueChanged(this);
        }
        
        public void Clear()
        {
            this.InternalValue.Clear();
            NotifyValueChanged(this);            
        }

        public override void RemoveAt(int position)
        {
            // A position outside 0..Count-1 throws, and then no notification is sent.
            this.InternalValue.RemoveAt(position);
            NotifyValueChanged(this);
        }

        /// <summary>
        /// Notifies only when the new item differs according to ItemsAreEqual.
        /// </summary>
        public void SetItem(int position, ListItemType value)
        {
            // Reading the current item first means an invalid position throws before anything
            // changes. As with the other mutators, no range check is made.
            ListItemType currentItem = this.InternalValue[position];
            bool itemsAreEqual = this.ItemsAreEqual(currentItem, value);
            if (!itemsAreEqual)
            {
                this.InternalValue[position] = value;
                NotifyValueChanged(this);
            }
        }

        /// <summary>
        /// In append mode the items are added without range checks, and listeners are told only
        /// when at least one item was added.
        /// </summary>
        protected bool ChangeValue(object sender, ListConverter.ListData listData)
        {
            bool changeValueIsValid = true;
            if (listData.Append)
            {
                // Adds straight into the stored list without comparison or range check. It needs
                // Items to be non-null, which a ListData produced in validity-test mode does not
                // satisfy. This branch always returns true.
                InternalValue.AddRange(listData.Items);
                if (listData.Items.Count > 0)
                {
                    NotifyValueChanged(sender);
                }
            }
            else
            {
                // Non-append data replaces the whole list through the comparing, range-checked
                // overload below.
                changeValueIsValid = this.ChangeValue(sender, listData.Items);
            }
            return changeValueIsValid;
        }
        /// <summary>
        /// A replacement with the same length and equal items, or with any item out of range,
        /// leaves the list untouched. For example, {1§2} set to {1§2} causes no notification.
        /// </summary>
        protected bool ChangeValue(object sender, IList<ListItemType> newValue)
        {
            bool changeValueIsValid = true;
            int currentCount = InternalValue.Count;
            int countUpdated = newValue.Count;
            // A change in length is enough to go on to the range check; only equal lengths need
            // the item-by-item comparison.
            bool sizeChanged = (currentCount != countUpdated);
            if (!sizeChanged)
            {
                // Starts as 'no change' and flips to true at the first differing item, so {1§2}
                // compared with {1§3} flips at index 1 and the loop stops.
                changeValueIsValid = false;
                for (int index = 0; index < currentCount; index++)
                {
                    ListItemType currentItem = InternalValue[index];
                    ListItemType itemUpdated = newValue[index];
                    bool itemsAreEqual = this.ItemsAreEqual(currentItem, itemUpdated);
                    if(!itemsAreEqual)
                    {
                        
                        changeValueIsValid = true;
                        break;
                    }
                }
            }

            //Test range validity
            bool itemsAreInRange = true;
            // Skipped for an equal list, so a list identical to the current one returns true even
            // if its items would now fail the range.
            if(changeValueIsValid)
            {
                foreach(ListItemType item in newValue)
                {
                    bool itemIsInRange = this.IsInRange(item);
                    if(!itemIsInRange)
                    {
                        changeValueIsValid = false;
                        itemsAreInRange = false;
                        break;
                    }
                }
            }
            
            if (changeValueIsValid)
            {
                // Clearing and refilling, instead of assigning newValue, keeps earlier AsObject or
                // AsList references in step and stops the stored list from becoming the caller's
                // object.
                InternalValue.Clear();
                InternalValue.AddRange(newValue);
                // The sender is passed through unchanged; the Value setter supplies null.
                NotifyValueChanged(sender);
            }
            // An equal list needs no change and gives true; an item out of range gives false.
            return itemsAreInRange;
        }

        /// <summary>
        /// Every item passes when range checking is off or when no Range is set.
        /// </summary>
        protected virtual bool IsInRange(ListItemType listItem)
        {
            // With checking on and a Range set, the decision is left entirely to Range.IsInRange.
            if (!RangeCheckRequired || Range == null)
            {
                return true;
            }
            return Range.IsInRange(listItem);
        }

        public override string AsHexString()
        {
            string simpleString = AsString();
            // The hex form is the hex encoding of the text form, so FromHexString reverses it by
            // decoding and then reusing FromString.
            return Utilities._ConvertToHexString(simpleString);
        }

        public override string AsString()
        {
            ListConverter.ListData listData = new ListConverter.ListData();
            // Only Items is set, and it is the stored list itself. For example, items 1, 2 and 3
            // give "{1§2§3}".
            listData.Items = InternalValue;
            return MyListConverter.ConvertListDataToString(listData);
        }
        public override object AsObject()
        {
            // A caller that modifies this list changes the attribute without any range check or
            // NotifyValueChanged.
            return InternalValue;
        }
        public override IList AsList()
        {
            return InternalValue;
        }

        protected override bool From(object sender, object value)
        {
            bool changeValueIsValid;
            // Only an IList of exactly this item type passes the cast; a List of int given to a
            // UInt16 attribute fails and throws below.
            IList<ListItemType> listValue = value as IList<ListItemType>;
            if(listValue != null)
            {
                changeValueIsValid = ChangeValue(sender, listValue);
            }
            else
            {
                // Gives a message of the form "<full type name>-From : bad method parameter
                // "value" value.".
                string message = string.Format(CultureInfo.InvariantCulture,
                    "{0}-{1} : bad method parameter \"{2}\" value.", GetType().FullName, "From", "value");
                throw new ArgumentException(message);
            }
            return changeValueIsValid;
        }

        protected override bool FromString(object sender, string value)
        {
            return this.ChangeValueFromString(sender, value);
        }

        /// <summary>
        /// A null or empty string clears the list. A string with an append prefix, for example
        /// "+{5}" on {1§2}, gives {1§2§5} and goes through the range check. A string without the
        /// delimiters is ignored and returns false.
        /// </summary>
        protected bool ChangeValueFromString(object sender, string value)
        {
            // Stays false when the text has bad delimiters, so the list is then left untouched.
            bool changeValueIsValid = false;

            IList<ListItemType> newValue;
            bool valueIsNotNull = false;
            if (value != null)
            {
                // Null and "" are treated alike. Whitespace such as "  " is not empty and reaches
                // the converter, where trimming leaves no delimiters, so IsValid becomes false.
                valueIsNotNull = !string.IsNullOrEmpty(value);
            }
            if (valueIsNotNull)
            {
                ListConverter.ListData listData = MyListConverter.ConvertStringToListData(value);

                if (listData.IsValid)
                {
                    if (listData.Append)
                    {
                        // Works on a copy rather than adding to the stored list, so an
                        // out-of-range appended item leaves the current list untouched.
                        newValue = new List<ListItemType>(InternalValue);
                        foreach (ListItemType listItem in listData.Items)
                        {
                            newValue.Add(listItem);
                        }
                    }
                    else
                    {
                        // Items is non-null because the converter was called without
                        // isValidityTest. For example, "{}" yields an empty list here.
                        newValue = listData.Items;
                    }
                    changeValueIsValid = ChangeValue(sender, newValue);
                }
            }
            else
            {
                // Clearing also goes through ChangeValue, so clearing a list that is already empty
                // sends no notification and returns true.
                newValue = new List<ListItemType>();
                changeValueIsValid = ChangeValue(sender, newValue);
            }
            return changeValueIsValid;
        }

        protected override bool FromHexString(object sender, string value)
        {
            string simpleString = Utilities._ConvertFromHexString(value);
            return this.FromString(sender, simpleString);
        }

        /// <summary>
        /// Uses Equals, so a reference-type item that is null throws here.
        /// </summary>
        public virtual bool ItemsAreEqual(ListItemType item1, ListItemType item2)
        {
            return item1.Equals(item2);
        }


        /// <summary>
        /// Delimiters for the text form. The defaults give "+" to append, "{" and "}" around the
        /// list, and "§" between items.
        /// </summary>
        public class ListStringFormatDataClass
        {
            private string listAppendFormat;

            public string ListAppendFormat
            {
                get { return listAppendFormat; }
                set { listAppendFormat = value; }
            }
            private string listStartFormat;

            public string ListStartFormat
            {
                get { return listStartFormat; }
                set { listStartFormat = value; }
            }
            private string listEndFormat;

            public string ListEndFormat
            {
                get { return listEndFormat; }
                set { listEndFormat = value; }
            }
            private string listItemSeparator;

            public string ListItemSeparator
            {
                get { return listItemSeparator; }
                set { listItemSeparator = value; }
            }

            public ListStringFormatDataClass()
            {
                this.listAppendFormat = "+";
                this.listStartFormat = "{";
                this.listEndFormat = "}";
                this.listItemSeparator = "§";
            }

            /// <summary>
            /// Copies the four strings field by field; sourceData must not be null.
            /// </summary>
            public ListStringFormatDataClass(ListStringFormatDataClass sourceData)
            {
                this.listAppendFormat = sourceData.listAppendFormat;
                this.listStartFormat = sourceData.listStartFormat;
                this.listEndFormat = sourceData.listEndFormat;
                this.listItemSeparator = sourceData.listItemSeparator;
            }
        }

        public abstract class ListConverter
        {
            /// <summary>
            /// These names are only inserted into error messages.
            /// </summary>
            protected const string _FunctionNameConvertStringToListData = "ConvertStringToListData";
            protected const string _ParameterNameValue = "value";

            protected const string _FunctionNameConvertListDataToString = "ConvertListDataToString";

            protected const string _ErrorMsgBadItemStringFormat = "Bad item string format (\"{0}\") for ListConverter class method {1}.";

            private ListStringFormatDataClass listStringFormatData;

            /// <summary>
            /// If a derived converter returns IsValid false, ConvertStringToListData throws an
            /// ArgumentException that quotes the rejected item text.
            /// </summary>
            public abstract ConvertStringToItemResult ConvertStringToItem(string itemValue);

            /// <summary>
            /// Must be set before any conversion, because the methods below use it without a null
            /// check.
            /// </summary>
            public ListStringFormatDataClass ListStringFormatData
            {
                get { return listStringFormatData; }
                set { listStringFormatData = value; }
            }

            public virtual string ConvertItemToString(ListItemType item)
            {
                // The default uses the item's own ToString. UInt16ListConverter overrides this
                // with invariant culture so that output does not depend on the current culture.
                return item.ToString();
            }

            public virtual ListData ConvertStringToListData(string value)
            {
                return ConvertStringToListData(value, false);
            }

            /// <summary>
            /// With isValidityTest set, Items stays null and only the format is checked, although
            /// an unparsable item still throws. Note that IsValid reflects only the delimiters.
            /// </summary>
            public virtual ListData ConvertStringToListData(string value, bool isValidityTest)
            {
                ListData listData = new ListData();
                listData.IsValid = true;
                if (!isValidityTest)
                {
                    listData.Items = new List<ListItemType>();
                }
                // Trim throws for a null value, so callers must pass a string;
                // ChangeValueFromString filters out null first. Surrounding whitespace is allowed,
                // as in " {1} ".
                string valueTrimed = value.Trim();
                int position = 0;
                // For example, "+{4}" sets Append and moves position to 1, where the start
                // delimiter is then expected.
                listData.Append = valueTrimed.StartsWith(listStringFormatData.ListAppendFormat);
                if (listData.Append)
                {
                    position += listStringFormatData.ListAppendFormat.Length;
                }

                // Compares the start delimiter at the position just after any append prefix, so
                // the start delimiter must follow the prefix immediately.
                int comparisonResult = string.Compare(listStringFormatData.ListStartFormat, 0, valueTrimed, position,
                                                      listStringFormatData.ListStartFormat.Length);
                bool endFormatFound = valueTrimed.EndsWith(listStringFormatData.ListEndFormat);
                // Both ends must match. "{1§2" fails the end check and gives IsValid false without
                // throwing.
                if (comparisonResult == 0 && endFormatFound != false)
                {
                    // Skips the start delimiter by one character, which assumes ListStartFormat is
                    // a single character. For example, "+{1§2}" gives "1§2".
                    string localValue = valueTrimed.Substring(position + 1,
                        valueTrimed.Length - position - listStringFormatData.ListStartFormat.Length - listStringFormatData.ListEndFormat.Length);

                    // An empty body, as in "{}" or "+{}", produces no items and still counts as
                    // valid.
                    bool localValueIsNotNull = !string.IsNullOrEmpty(localValue);
                    if (localValueIsNotNull)
                    {
                        string itemString;
                        ConvertStringToItemResult convertedItem;
                        int localPosition = 0;
                        // Separators are located with IndexOf; the first separator's index sets
                        // where the first item ends.
                        int localNextPosition = localValue.IndexOf(listStringFormatData.ListItemSeparator);
                        while (true)
                        {
                            if (localNextPosition < 0)
                            {
                                //On traite le dernier élément.
                                localNextPosition = localValue.Length;
                            }
                            // For "1§2", the first pass takes Substring(0,1) = "1". Then
                            // localPosition becomes 2, IndexOf returns -1, and the last pass takes
                            // Substring(2,1) = "2".
                            itemString = localValue.Substring(localPosition, localNextPosition - localPosition);

                            convertedItem =
                                ConvertStringToItem(itemString);
                            if (convertedItem.IsValid)
                            {
                                if (!isValidityTest)
                                {
                                    listData.Items.Add(convertedItem.Item);
                                }
                            }
                            else
                            {
                                string message = string.Format(CultureInfo.InvariantCulture,
                                    _ErrorMsgBadItemStringFormat, itemString, _FunctionNameConvertStringToListData); 
                                throw new ArgumentException(message);
                            }

                            // Advances by one character, which assumes a single-character
                            // separator. A trailing separator, as in "1§", ends the loop without
                            // adding an empty item.
                            localPosition = localNextPosition + 1;
                            if (localPosition >= localValue.Length)
                            {
                                break;
                            }
                            else
                            {
                                localNextPosition = localValue.IndexOf(listStringFormatData.ListItemSeparator, localPosition);
                            }
                        }
                    }
                }
                else
                {
                    // Bad delimiters only clear IsValid and never throw; Items stays empty, or
                    // null in a validity test.
                    listData.IsValid = false;
                }

                return listData;
            }

            /// <summary>
            /// Writes "{" + items joined by the separator + "}". It never writes the append prefix.
            /// </summary>
            public virtual string ConvertListDataToString(ListData listData)
            {
                StringBuilder localValue = new StringBuilder();
                localValue.Append(listStringFormatData.ListStartFormat);
                // An empty list writes "{}", which ConvertStringToListData reads back as a valid
                // empty list.
                for (int index = 0, count = listData.Items.Count; index < count; index++)
                {
                    if (index > 0)
                    {
                        localValue.Append(listStringFormatData.ListItemSeparator);
                    }

                    ListItemType item = listData.Items[index];
                    string itemValue = this.ConvertItemToString(item);
                    localValue.Append(itemValue);
                }
                localValue.Append(listStringFormatData.ListEndFormat);
                return localValue.ToString();
            }

            /// <summary>
            /// With the parameterless constructor, IsValid is false and Item is
            /// default(ListItemType) until they are set.
            /// </summary>
            public class ConvertStringToItemResult
            {
                private bool isValid;
                private ListItemType item;

                public ConvertStringToItemResult()
                {
                }

                public ConvertStringToItemResult(bool myIsValid, ListItemType myItem)
                {
                    this.isValid = myIsValid;
                    this.item = myItem;
                }

                public bool IsValid
                {
                    get { return isValid; }
                    set { isValid = value; }
                }

                public ListItemType Item
                {
                    get { return item; }
                    set { item = value; }
                }
            }

            /// <summary>
            /// Append is false and Items is null until set. ConvertStringToListData sets IsValid to
            /// true first and clears it only when the delimiters do not match.
            /// </summary>
            public class ListData
            {
                private bool isValid;

                public bool IsValid
                {
                    get { return isValid; }
                    set { isValid = value; }
                }

                private IList<ListItemType> items;

                public IList<ListItemType> Items
                {
                    get { return items; }
                    set { items = value; }
                }

                private bool append;

                public bool Append
                {
                    get { return append; }
                    set { append = value; }
                }
            }
        }
    }
}
