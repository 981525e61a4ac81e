/*
 * Holds an attribute value that is a ring buffer of items of one type: an object array with a head
 * index, a tail index, a count, and a separate read cursor that walks the items without removing
 * them. Enqueue grows the array by ReallocationIncrement until MaxAllocationSize is reached, then
 * drops the oldest item to make room; Dequeue and Read each advance their own index with
 * wrap-around. The value can be set from a List, a Queue or a text form, which the nested
 * CircularQueueConverter parses into CircularQueueData; the same converter turns the contents back
 * into text for AsString. A text form starting with the append marker adds items behind the
 * current ones, while other inputs replace them, and changes raise the base class notification.
 * Most state is read and written through properties that lock on the instance.
 */
using System;
using System.Collections.Generic;
using System.Text;

using ParametersManager.Valorizations.Attributes.Ranges;
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Valorizations.Attributes
{
    /// <summary>
    /// Items are stored as object in the array and cast back to the item type in Dequeue, Read and
    /// ToList. FirstElementToDequeue is the head slot, LastElementEnqueued the tail slot, and Count
    /// the number of items from head to tail with wrap-around. Enqueue makes room before adding, so
    /// Count never exceeds ActualAllocationSize.
    /// </summary>
    public abstract class CircularQueueTemplateAttribute<CircularQueueItemType> : CircularQueueBaseAttribute
    {
        /// <summary>
        /// Smallest array size, the floor MaxAllocationSize is clamped to, and the lower bound a
        /// size read from text must reach to be applied.
        /// </summary>
        protected const int _CIRCULARQUEUE_DEFAULT_MIN_ARRAYSIZE = 10;
        /// <summary>
        /// Marks a size or index that the text form did not give; CircularQueueData starts its
        /// sizes and indices at this value.
        /// </summary>
        protected const int _CIRCULARQUEUE_NOT_SPECIFIED_SIZE = -1;
        /// <summary>
        /// Growth step used until a positive increment is set.
        /// </summary>
        protected const int _CIRCULARQUEUE_DEFAULT_REALLOCATION_ARRAYSIZE = 2000;

        /// <summary>
        /// Parser and formatter for the text form; it must be set before AsString or
        /// ChangeValueFromString run.
        /// </summary>
        private CircularQueueConverter circularQueueConverter = null;

        /// <summary>
        /// Upper limit for the array; once the array reaches it, Enqueue drops the oldest item
        /// instead of growing.
        /// </summary>
        private int maxAllocationSize;
        /// <summary>
        /// Stored only when its setter accepts the value, and the setter then grows the array to at
        /// least that size.
        /// </summary>
        private int minAllocationSize;
        /// <summary>
        /// Length of the array in use; every index wraps back to 0 when it reaches this value.
        /// </summary>
        private int actualAllocationSize;
        /// <summary>
        /// Number of stored items, from 0 up to actualAllocationSize.
        /// </summary>
        private int count = 0;
        private int reallocationIncrement;

        /// <summary>
        /// Ring storage, created at the minimum size to match the ActualAllocationSize set in the
        /// constructor; Dequeue sets each slot it frees to null.
        /// </summary>
        private object[] internalValue = new object[_CIRCULARQUEUE_DEFAULT_MIN_ARRAYSIZE];

        /// <summary>
        /// Slot of the item Read returns next; whether anything is pending there is carried by
        /// haveNextElementToRead, not by the index alone.
        /// </summary>
        private int nextElementToRead;
        private bool haveNextElementToRead = false;

        /// <summary>
        /// Head slot, holding the oldest item, which Dequeue removes next.
        /// </summary>
        private int firstElementToDequeue;

        /// <summary>
        /// Tail slot, holding the newest item; Enqueue advances it before writing.
        /// </summary>
        private int lastElementEnqueued;

        /// <summary>
        /// Sets the converter and starts with a 10-slot array, a maximum of 10 and a growth step of
        /// 2000. Until a larger maximum is set, the queue therefore keeps at most 10 items and
        /// drops the oldest when an 11th arrives.
        /// </summary>
        protected CircularQueueTemplateAttribute(CircularQueueConverter myCircularQueueConverter, IDataType type, string myId, bool asConstant, string initialValue)
            :base(type, myId, asConstant, initialValue)
        {
            // valuesRange comes from the base class and is created only when the base requires
            // range checks; UpdateRange checks it for null for that reason.
            if (RangeCheckRequired)
            {
                this.valuesRange = new Range();
            }

            this.MyCircularQueueConverter = myCircularQueueConverter;
            // The maximum is set while ActualAllocationSize is still 0, so the setter's shrink
            // branch is not taken and no reallocation runs here.
            this.MaxAllocationSize = _CIRCULARQUEUE_DEFAULT_MIN_ARRAYSIZE;
            this.MinAllocationSize = _CIRCULARQUEUE_DEFAULT_MIN_ARRAYSIZE;
            this.ActualAllocationSize = _CIRCULARQUEUE_DEFAULT_MIN_ARRAYSIZE;
            this.ReallocationIncrement = _CIRCULARQUEUE_DEFAULT_REALLOCATION_ARRAYSIZE;
            this.Count = 0 ;
            // A tail index of -1 means that no slot has been used yet, while the head and the read
            // position start at slot 0. The first Enqueue moves LastElementEnqueued from -1 to 0.
            this.NextElementToRead = 0;
            this.HaveNextElementToRead = false;
            this.FirstElementToDequeue = 0;
            this.LastElementEnqueued = -1;
        }

        /// <summary>
        /// Protected so derived types can replace the converter; reads and writes lock on the
        /// instance like the other state properties.
        /// </summary>
        protected CircularQueueConverter MyCircularQueueConverter
        {
            get
            {
                CircularQueueConverter returnValue;
                lock (this)
                {
                    returnValue = this.circularQueueConverter;
                }
                return returnValue;
            }
            set
            {
                lock (this)
                {
                    this.circularQueueConverter = value;
                }
            }
        }

        /// <summary>
        /// Locks on the current array object rather than on the instance. The getter returns the
        /// live array, so writes through it, as in Enqueue and Dequeue, change the stored items
        /// directly.
        /// </summary>
        private object[] InternalValue
        {
            get
            {
                object[] returnValue;
                lock (this.internalValue)
                {
                    returnValue = this.internalValue;
                }
                return returnValue;
            }
            set
            {
                lock (this.internalValue)
                {
                    this.internalValue = value;
                }
            }
        }

        /// <summary>
        /// Locking is re-entrant, so this setter can call Dequeue and internalArrayReallocation,
        /// whose property accesses lock the same instance again on the same thread.
        /// </summary>
        public int MaxAllocationSize
        {
            get
            {
                int returnValue;
                lock (this)
                {
                    returnValue = this.maxAllocationSize;
                }
                return returnValue;
            }
            set
            {
                lock (this)
                {
                    // A value below 10, such as 3, is raised to 10 rather than rejected.
                    if (value < _CIRCULARQUEUE_DEFAULT_MIN_ARRAYSIZE)
                    {
                        value = _CIRCULARQUEUE_DEFAULT_MIN_ARRAYSIZE;
                    }

                    // Shrinking below the current array size drops the oldest items until the rest
                    // fit, then rebuilds the array at the new size. For example, with 15 items and a
                    // new maximum of 12, the three oldest items are removed.
                    if (value < this.ActualAllocationSize)
                    {
                        // Items are removed first so that Count fits the new size, because
                        // internalArrayReallocation copies every remaining item into the new
                        // array.
                        while (this.Count > value)
                        {
                            this.Dequeue();
                        }
                        this.internalArrayReallocation(value);
                    }

                    // Stored after any shrink, so later Enqueue calls grow only up to this limit.
                    maxAllocationSize = value;
                }
            }
        }

        /// <summary>
        /// Only values strictly between 10 and MaxAllocationSize are kept; any other value is
        /// ignored without an error. This setter can grow the array but never shrinks it.
        /// </summary>
        public int MinAllocationSize
        {
            get
            {
                int returnValue;
                lock (this)
                {
                    returnValue = this.minAllocationSize;
                }
                return returnValue;
            }
            set
            {
                lock (this)
                {
                    if ( (value > _CIRCULARQUEUE_DEFAULT_MIN_ARRAYSIZE)
                        && (value < this.MaxAllocationSize) )
                    {
                        // An accepted minimum above the current size grows the array at once, for
                        // example from 10 slots to 50 when 50 is set with a maximum of 100.
                        if (value > this.ActualAllocationSize)
                        {
                            internalArrayReallocation(value);
                        }
                        minAllocationSize = value;
                    }
                }
            }
        }

        /// <summary>
        /// The setter is public; internalArrayReallocation uses it to restore the count after its
        /// Dequeue loop has run it down to 0.
        /// </summary>
        public int Count
        {
            get
            {
                int returnValue;
                lock (this)
                {
                    returnValue = this.count;
                }
                return returnValue;
            }
            set
            {
                lock (this)
                {
                    this.count = value;
                }
            }
        }

        /// <summary>
        /// Added to ActualAllocationSize each time Enqueue finds the array full and still below
        /// MaxAllocationSize.
        /// </summary>
        public int ReallocationIncrement
        {
            get
            {
                int returnValue;
                lock (this)
                {
                    returnValue = this.reallocationIncrement;
                }
                return returnValue;
            }
            set
            {
                lock (this)
                {
                    // A negative or zero increment is ignored and the previous increment is kept.
                    if (value <= 0)
                    {
                        value = reallocationIncrement;
                    }
                    this.reallocationIncrement = value;
                }
            }
        }

        /// <summary>
        /// Within this class it changes only in the constructor and in internalArrayReallocation,
        /// together with the array it describes.
        /// </summary>
        public int ActualAllocationSize
        {
            get
            {
                int returnValue;
                lock (this)
                {
                    returnValue = this.actualAllocationSize;
                }
                return returnValue;
            }
            set
            {
                lock (this)
                {
                    this.actualAllocationSize = value;
                }
            }
        }

        /// <summary>
        /// The index alone does not tell whether an item is pending; HaveNextElementToRead carries
        /// that, and both must be changed together.
        /// </summary>
        protected int NextElementToRead
        {
            get
            {
                int returnValue;
                lock (this)
                {
                    returnValue = this.nextElementToRead;
                }
                return returnValue;
            }
            set
            {
                lock (this)
                {
                    this.nextElementToRead = value;
                }
            }
        }

        /// <summary>
        /// True while at least one item, from NextElementToRead up to the tail, has not yet been
        /// returned by Read.
        /// </summary>
        public bool HaveNextElementToRead
        {
            get
            {
                bool returnValue;
                lock (this)
                {
                    returnValue = this.haveNextElementToRead;
                }
                return returnValue;
            }
            set
            {
                lock (this)
                {
                    this.haveNextElementToRead = value;
                }
            }
        }

        protected int FirstElementToDequeue
        {
            get
            {
                int returnValue;
                lock (this)
                {
                    returnValue = this.firstElementToDequeue;
                }
                return returnValue;
            }
            set
            {
                lock (this)
                {
                    this.firstElementToDequeue = value;
                }
            }
        }

        /// <summary>
        /// Read compares the cursor with this slot to recognize that it is returning the last
        /// pending item.
        /// </summary>
        protected int LastElementEnqueued
        {
            get
            {
                int returnValue;
                lock (this)
                {
                    returnValue = this.lastElementEnqueued;
                }
                return returnValue;
            }
            set
            {
                lock (this)
                {
                    this.lastElementEnqueued = value;
                }
            }
        }

        /// <summary>
        /// Markers of the text form. With the defaults a value looks like
        /// +[min;max;increment]{item§item§item}: the leading + asks for appending, and the bracket
        /// part is optional and may also hold only a maximum, as in [200].
        /// </summary>
        public class CircularQueueStringFormatDataClass
        {
            private string circularQueueAppendFormat;
            private string circularQueueStartFormat;
            private string circularQueueEndFormat ;
            private string circularQueueItemSeparator;
            private string circularQueueAllocationParametersStart;
            private string circularQueueAllocationParametersEnd;
            private string circularQueueAllocationParametersItemsSeparator;

            public string CircularQueueAppendFormat
            {
                get { return circularQueueAppendFormat; }
                set { circularQueueAppendFormat = value; }
            }

            public string CircularQueueStartFormat
            {
                get { return circularQueueStartFormat; }
                set { circularQueueStartFormat = value; }
            }

            public string CircularQueueEndFormat
            {
                get { return circularQueueEndFormat; }
                set { circularQueueEndFormat = value; }
            }

            public string CircularQueueItemSeparator
            {
                get { return circularQueueItemSeparator; }
                set { circularQueueItemSeparator = value; }
            }

            public string CircularQueueAllocationParametersStart
            {
                get { return circularQueueAllocationParametersStart; }
                set { circularQueueAllocationParametersStart = value; }
            }

            public string CircularQueueAllocationParametersEnd
            {
                get { return circularQueueAllocationParametersEnd; }
                set { circularQueueAllocationParametersEnd = value; }
            }

            public string CircularQueueAllocationParametersItemsSeparator
            {
                get { return circularQueueAllocationParametersItemsSeparator; }
                set { circularQueueAllocationParametersItemsSeparator = value; }
            }

            /// <summary>
            /// Default markers; ConvertCircularQueueDataToString always writes with these, whatever
            /// markers the converter holds.
            /// </summary>
            public CircularQueueStringFormatDataClass()
            {
                this.circularQueueAppendFormat = "+";
                this.circularQueueStartFormat = "{";
                this.circularQueueEndFormat = "}";
                this.circularQueueItemSeparator = "§";
                this.circularQueueAllocationParametersStart = "[";
                this.circularQueueAllocationParametersEnd = "]";
                this.circularQueueAllocationParametersItemsSeparator = ";";
            }

            /// <summary>
            /// Copies all seven markers, so the copy can be changed without affecting sourceData,
            /// which must not be null.
            /// </summary>
            public CircularQueueStringFormatDataClass(CircularQueueStringFormatDataClass sourceData)
            {
                this.circularQueueAppendFormat = sourceData.circularQueueAppendFormat;
                this.circularQueueStartFormat = sourceData.circularQueueStartFormat;
                this.circularQueueEndFormat = sourceData.circularQueueEndFormat;
                this.circularQueueItemSeparator = sourceData.circularQueueItemSeparator;
                this.circularQueueAllocationParametersStart = sourceData.circularQueueAllocationParametersStart;
                this.circularQueueAllocationParametersEnd = sourceData.circularQueueAllocationParametersEnd;
                this.circularQueueAllocationParametersItemsSeparator = sourceData.CircularQueueAllocationParametersItemsSeparator;
            }
        }

        /// <summary>
        /// Rebuilds the ring in a new array of newAllocationSize, with the oldest item at slot 0,
        /// by draining the queue through Dequeue. Callers keep Count at or below newAllocationSize
        /// because every item is copied. Example: size 10, items at 7, 8 and 9, head 7, reader at 8
        /// with items pending; the offset is (8-7+10)%10 = 1, so the items land at 0, 1 and 2 and
        /// the reader at 1.
        /// </summary>
        protected void internalArrayReallocation(int newAllocationSize)
        {
            object[] tempArray = new object[newAllocationSize];
            int tmpArrayIndex = 0;
            int tmpActualCount = this.Count;
            // The read position keeps its distance from the head, so a reader stays at the same
            // logical item after the array is rebuilt. A reader with nothing pending stays just
            // past the newest item.
            int tmpReadOffset = tmpActualCount;
            // Adding ActualAllocationSize keeps the difference non-negative when the cursor has
            // wrapped behind the head; for example, cursor 2, head 7 and size 10 give 5.
            if (this.HaveNextElementToRead)
            {
                tmpReadOffset = (this.NextElementToRead - this.FirstElementToDequeue + this.ActualAllocationSize) % this.ActualAllocationSize;
            }
            // Dequeue also moves the cursor while draining, but the saved offset replaces that
            // position afterwards.
            while (this.Count > 0)
            {
                tempArray[tmpArrayIndex] = this.Dequeue();
                tmpArrayIndex++;
            }

            this.InternalValue = tempArray;
            this.ActualAllocationSize = newAllocationSize;
            // The Dequeue loop has run Count down to 0, so the saved count is put back.
            this.Count = tmpActualCount;
            this.FirstElementToDequeue = 0;
            // The tail is the last filled slot, or -1 when the queue was empty, which matches the
            // cleared state.
            this.LastElementEnqueued = tmpArrayIndex - 1;
            // The modulo wraps an offset equal to the full new size back to 0; for example, 10
            // items with nothing pending, rebuilt into exactly 10 slots, put the cursor at slot 0.
            this.NextElementToRead = tmpReadOffset % newAllocationSize;
        }

        /// <summary>
        /// Adds an item at the tail. On a full array it first grows by ReallocationIncrement,
        /// capped at MaxAllocationSize, and at the cap it discards the oldest item instead.
        /// Example: with size 10, an increment of 2000 and a maximum of 500, a full queue grows to
        /// 500 slots, not 2010.
        /// </summary>
        public virtual void Enqueue(CircularQueueItemType newItem)
        {
            if (this.Count == this.ActualAllocationSize)
            {
                if (this.MaxAllocationSize > this.ActualAllocationSize)
                {
                    int tmpAllocationSize = this.ActualAllocationSize + this.ReallocationIncrement;
                    if (tmpAllocationSize > this.MaxAllocationSize)
                    {
                        tmpAllocationSize = this.MaxAllocationSize;
                    }
                    this.internalArrayReallocation(tmpAllocationSize);
                }
                else
                {
                    // At the limit the oldest item is discarded; if the reader was on that item
                    // with it still pending, Dequeue moves the cursor along.
                    this.Dequeue();
                }
            }

            // In a queue just built or cleared, the head, the cursor and the slot the new item
            // takes are all 0, so the new item becomes pending for Read.
            if ((this.NextElementToRead == this.FirstElementToDequeue) && !this.HaveNextElementToRead)
            {
                this.HaveNextElementToRead = true;
            }
            // The tail advances first and wraps to slot 0 past the end of the array, so -1 becomes
            // 0 on the first item.
            this.LastElementEnqueued++;
            if (this.LastElementEnqueued >= this.ActualAllocationSize)
            {
                this.LastElementEnqueued = 0;
            }
            this.InternalValue[this.LastElementEnqueued] = newItem;
            this.Count++;

            // A reader that had read everything sits one past the old tail, which is now the new
            // tail, so this item becomes pending for it.
            if (this.NextElementToRead == this.LastElementEnqueued)
            {
                this.HaveNextElementToRead = true;
            }
        }

        /// <summary>
        /// Removes and returns the oldest item; on an empty queue it throws a plain Exception.
        /// </summary>
        public virtual CircularQueueItemType Dequeue()
        {
            if (this.Count == 0)
            {
                throw new Exception("ParametersManager : " +
                                    "CircularQueueTemplateAttribute : "
                                    + "Dequeue. Cannot dequeue if Queue is empty");
            }
            this.Count--;
            CircularQueueItemType retValue = (CircularQueueItemType) this.InternalValue[this.FirstElementToDequeue];
            // Clearing the slot means the array no longer holds a reference to the removed item.
            this.InternalValue[this.FirstElementToDequeue] = null;
            // If the reader was on the item being removed and still had it to read, its position
            // moves forward with the head.
            if ((this.FirstElementToDequeue == this.NextElementToRead) && this.HaveNextElementToRead)
            {
                this.NextElementToRead++;
                if (this.NextElementToRead >= this.ActualAllocationSize)
                {
                    this.NextElementToRead = 0;
                }
            }
            this.FirstElementToDequeue++;
            if (this.FirstElementToDequeue >= this.ActualAllocationSize)
            {
                this.FirstElementToDequeue = 0;
            }

            return retValue;
        }

        /// <summary>
        /// Raised by Clear after the contents are reset, with the caller's sender and this
        /// attribute.
        /// </summary>
        public event IAttributeValueChangedHandler ValueCleared;

        /// <summary>
        /// Empties the queue by resetting its indices, then raises ValueCleared; the base change
        /// notification is not raised here.
        /// </summary>
        public override void Clear(object sender)
        {
            this.ClearInternal();
            if (this.ValueCleared != null)
            {
                this.ValueCleared(sender, this);
            }
        }

        /// <summary>
        /// Resets the indices and count to the constructed state. The array, its size, the limits
        /// and the slot contents stay as they are, and later Enqueue calls write again from slot 0.
        /// ResetReadIndex then turns reading off because Count is 0.
        /// </summary>
        private void ClearInternal()
        {
            this.Count = 0;
            this.FirstElementToDequeue = 0;
            this.NextElementToRead = 0;
            this.LastElementEnqueued = -1;
            this.ResetReadIndex();
        }

        /// <summary>
        /// Copies Count items, starting at the head and wrapping at the end of the array, into a
        /// new list in dequeue order; the queue and the read cursor are not changed. Example: size
        /// 10, head 8 and three items give slots 8, 9 and 0.
        /// </summary>
        public List<CircularQueueItemType> ToList()
        {
            List<CircularQueueItemType> returnValue = new List<CircularQueueItemType>();
            
            int tmpCount = this.Count;
            int tmpIndex = this.FirstElementToDequeue;
            while (tmpCount > 0)
            {
                returnValue.Add((CircularQueueItemType)this.InternalValue[tmpIndex]);
                tmpCount--;
                tmpIndex++;
                if (tmpIndex >= this.ActualAllocationSize)
                {
                    tmpIndex = 0;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Set by each ChangeValue to the items it just enqueued and exposed through NewPoints; it
        /// is null until the first change.
        /// </summary>
        private IList<CircularQueueItemType> newItems = null;

        public IList<CircularQueueItemType> NewPoints
        {
            get { return newItems; }
        }

        /// <summary>
        /// Returns the item at the cursor and moves the cursor on without removing anything, so
        /// each item can be read once while it stays queued. It throws a plain Exception when
        /// nothing is pending.
        /// </summary>
        public CircularQueueItemType Read()
        {
            if (!this.HaveNextElementToRead)
            {
                throw new Exception("No more element to read");
            }
            // Reaching the tail means this is the last pending item, so the flag is cleared before
            // the item is returned.
            if (this.NextElementToRead == this.LastElementEnqueued)
            {
                this.HaveNextElementToRead = false;
            }
            CircularQueueItemType returnValue = (CircularQueueItemType) this.InternalValue[this.NextElementToRead];
            this.NextElementToRead++;
            if (this.NextElementToRead >= this.ActualAllocationSize)
            {
                this.NextElementToRead = 0;
            }
            return returnValue;
        }

        /// <summary>
        /// Rewinds the cursor to the oldest item so every stored item can be read again; on an
        /// empty queue reading stays off.
        /// </summary>
        public void ResetReadIndex()
        {
            this.NextElementToRead = this.FirstElementToDequeue;
            if (this.Count > 0)
            {
                this.HaveNextElementToRead = true;
            }
            else
            {
                this.HaveNextElementToRead = false;
            }
        }

        /// <summary>
        /// The hex form is the text from AsString passed through Utilities._ConvertToHexString;
        /// FromHexString applies the reverse conversion before parsing.
        /// </summary>
        public override string AsHexString()
        {
            string unformatedResult = AsString();
            return Utilities._ConvertToHexString(unformatedResult);
        }

        /// <summary>
        /// Packs the items in dequeue order with the head, cursor, sizes and count into
        /// CircularQueueData for the converter. The base ConvertCircularQueueDataToString writes
        /// only the three sizes and the items, so the head and cursor positions do not appear in
        /// its text.
        /// </summary>
        public override string AsString()
        {
            CircularQueueConverter.CircularQueueData DataToBeConverted
                = new CircularQueueConverter.CircularQueueData();
            DataToBeConverted.Items = ToList();
            DataToBeConverted.FirstToDequeue = this.FirstElementToDequeue;
            DataToBeConverted.FirstToRead = this.NextElementToRead;
            DataToBeConverted.MaxAllocationSize = this.MaxAllocationSize;
            DataToBeConverted.MinAllocationSize = this.MinAllocationSize;
            DataToBeConverted.ReallocationIncrementSize = this.ReallocationIncrement;
            DataToBeConverted.Count = this.Count;

            return MyCircularQueueConverter.ConvertCircularQueueDataToString(DataToBeConverted);
        }

        /// <summary>
        /// Accepts only a List or a Queue of the item type and replaces the whole contents; any
        /// other value, null included, throws ArgumentException.
        /// </summary>
        protected override bool From(object sender, object value)
        {
            bool retValue = false;

            if (value is List<CircularQueueItemType>)
            {
                List<CircularQueueItemType> tmpItemsList = value as List<CircularQueueItemType>;
                retValue = ChangeValue(sender,tmpItemsList);
            }
            else if (value is Queue<CircularQueueItemType>)
            {
                Queue<CircularQueueItemType> tmpItemsQueue = value as Queue<CircularQueueItemType>;
                retValue = ChangeValue(sender, tmpItemsQueue);
            }
            else
            {
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}-{1} : bad method parameter \"{2}\" value.", GetType().FullName, "From", "value"));
            }

            return retValue;
        }

        /// <summary>
        /// Text input goes straight to ChangeValueFromString.
        /// </summary>
        protected override bool FromString(object sender, string value)
        {
            return ChangeValueFromString(sender,value);
        }

        protected override bool FromHexString(object sender, string value)
        {
            string unformatedValue = Utilities._ConvertFromHexString(value);
            return FromString(sender, unformatedValue);
        }

        /// <summary>
        /// Null or empty text empties the queue and notifies. Otherwise, text without a valid item
        /// block returns false and changes nothing. An item the converter rejects throws
        /// ArgumentException from the parser before any state is touched.
        /// </summary>
        protected bool ChangeValueFromString(object sender, string value)
        {
            bool retValue = false;

            if ((value != null) && (!string.IsNullOrEmpty(value)))
            {
                CircularQueueConverter.CircularQueueData tmpCircularQueueData
                    = this.MyCircularQueueConverter.ConvertStringToCircularQueueData(value, false);

                if (tmpCircularQueueData.IsValid)
                {

                    // The maximum is applied before the minimum, because the MinAllocationSize
                    // setter accepts only values below the current maximum. Example: with a
                    // maximum of 10, [50;100;20] first raises the maximum to 100, then 50 is
                    // accepted and the array grows to 50. A missing size, one below 10, or one
                    // that failed to parse and arrived as 0 keeps the current setting.
                    if ((tmpCircularQueueData.MaxAllocationSize != _CIRCULARQUEUE_NOT_SPECIFIED_SIZE) 
                        && (tmpCircularQueueData.MaxAllocationSize >= _CIRCULARQUEUE_DEFAULT_MIN_ARRAYSIZE))
                    {
                        // A maximum below the current array size drops the oldest items here,
                        // before the new items are applied, even in append mode.
                        this.MaxAllocationSize = tmpCircularQueueData.MaxAllocationSize;
                    }
                    else
                    {
                        if (this.MaxAllocationSize == _CIRCULARQUEUE_NOT_SPECIFIED_SIZE)
                        {
                            this.MaxAllocationSize = _CIRCULARQUEUE_DEFAULT_MIN_ARRAYSIZE;
                        }
                    }

                    if ((tmpCircularQueueData.MinAllocationSize != _CIRCULARQUEUE_NOT_SPECIFIED_SIZE)
                        && (tmpCircularQueueData.MinAllocationSize >= _CIRCULARQUEUE_DEFAULT_MIN_ARRAYSIZE))
                    {
                        this.MinAllocationSize = tmpCircularQueueData.MinAllocationSize;
                    }
                    else
                    {
                        if (this.MinAllocationSize == _CIRCULARQUEUE_NOT_SPECIFIED_SIZE)
                        {
                            this.MinAllocationSize = _CIRCULARQUEUE_DEFAULT_MIN_ARRAYSIZE;
                        }
                    }

                    // A missing, zero or negative increment keeps the current one.
                    if ((tmpCircularQueueData.ReallocationIncrementSize != _CIRCULARQUEUE_NOT_SPECIFIED_SIZE) 
                        && (tmpCircularQueueData.ReallocationIncrementSize > 0))
                    {
                        this.ReallocationIncrement = tmpCircularQueueData.ReallocationIncrementSize;
                    }
                    else
                    {
                        if (this.ReallocationIncrement == _CIRCULARQUEUE_NOT_SPECIFIED_SIZE)
                        {
                            this.ReallocationIncrement = _CIRCULARQUEUE_DEFAULT_REALLOCATION_ARRAYSIZE;
                        }
                    }

                    // Append mode enqueues the parsed items behind the existing ones; otherwise
                    // they replace the contents.
                    if (tmpCircularQueueData.Append)
                    {
                        retValue = ChangeValue(sender, tmpCircularQueueData);
                    }
                    else
                    {
                        List<CircularQueueItemType> tmpList = tmpCircularQueueData.Items;
                        retValue = ChangeValue(sender, tmpList);
                    }
                }
            }
            else
            {
                List<CircularQueueItemType> tmpList = new List<CircularQueueItemType>();
                retValue = ChangeValue(sender, tmpList);
            }

            return retValue;
        }

        // Called by From(sender,string)
        protected bool ChangeValue(object sender, CircularQueueConverter.CircularQueueData circularQueueData )
        {
            bool retValue = true;

            // With Append set, adds the items behind the current ones under the usual grow-or-drop
            // rule and notifies only when at least one item arrived. Without it, the contents are
            // replaced. Items must be set, as it is after a parse that is not a validity test.
            if (circularQueueData.Append)
            {
                foreach (CircularQueueItemType item in circularQueueData.Items )
                {
                    this.Enqueue(item);
                }
                newItems = circularQueueData.Items;
                if (circularQueueData.Items.Count > 0)
                {
                    this.NotifyValueChanged(sender);
                }
            }
            else
            {
                retValue = ChangeValue(sender, circularQueueData.Items);
            }

            return retValue;
        }


        // Called when another unspecialized  circular queue attribute is assigned to the specialized one
        protected bool ChangeValue(object sender,IList<CircularQueueItemType>newValue)
        {
            // Replaces the contents: the indices are reset, then each item is enqueued in list
            // order, so a list longer than MaxAllocationSize keeps only its newest items. For
            // example, 15 items with a maximum of 10 leave the last 10. It notifies even when the
            // list is empty.
            this.ClearInternal();

            foreach(CircularQueueItemType item in newValue)
            {
                this.Enqueue(item);
            }
            // NewPoints gets the caller's own list object, not a copy.
            this.newItems = newValue;
            this.NotifyValueChanged(sender);
            return true;

        }



        // Called when another unspecialized  circular queue attribute is assigned to the specialized one
        protected bool ChangeValue(object sender, Queue<CircularQueueItemType> newValue)
        {
            // Same as the list overload; the queue is enumerated from its front. NewPoints gets a
            // new list built from the queue, because a Queue is not an IList.
            this.ClearInternal();

            foreach (CircularQueueItemType item in newValue)
            {
                this.Enqueue(item);
            }
            this.newItems = new List<CircularQueueItemType>(newValue);
            this.NotifyValueChanged(sender);
            return true;
        }

        /// <summary>
        /// The newRange text is not parsed here; the range is only emptied, when range checks are
        /// on and the range exists.
        /// </summary>
        public override void UpdateRange(string newRange)
        {
            if (RangeCheckRequired && valuesRange != null)
            {
                this.valuesRange.Clear();
            }
        }

        /// <summary>
        /// Trick : as C# Cannot manage static attribute in polymorphic class, we must use this 
        /// non-static nested class to simulate statics properties or method in the time.
        /// this class cannot be defined to static because we need pointer to run.
        /// </summary>
        public abstract class CircularQueueConverter
        {
            protected const string _FunctionNameConvertStringToCircularQueueData = "ConvertStringToCircularQueueData";
            protected const string _ParameterNameValue = "value";
            protected const string _FunctionNameConvertCircularQueueDataToString = "ConvertCircularQueueDataToString";
            /// <summary>
            /// Message for a rejected item: {0} is the item text and {1} the method name.
            /// </summary>
            protected const string _ErrorMsgBadItemStringFormat = "Bad item string format (\"{0}\") for CircularQueueConverter class method {1}.";



            /// <summary>
            /// Markers the parser reads. They must be set before ConvertStringToCircularQueueData
            /// runs, while ConvertCircularQueueDataToString uses the default markers instead.
            /// </summary>
            private CircularQueueStringFormatDataClass circularQueueStringFormatData;

            public CircularQueueStringFormatDataClass CircularQueueStringFormatData
            {
                get { return circularQueueStringFormatData; }
                set { circularQueueStringFormatData = value; }
            }

            /// <summary>
            /// Parses the text of one item; a result with IsValid false makes the parser throw
            /// ArgumentException.
            /// </summary>
            public abstract ConvertStringToItemResult ConvertStringToItem(string itemValue);

            public virtual string ConvertItemToString(CircularQueueItemType item)
            {
                return item.ToString();
            }


            /// <summary>
            /// Parses for real and collects the items.
            /// </summary>
            public virtual CircularQueueData ConvertStringToCircularQueueData(string value)
            {
                return ConvertStringToCircularQueueData(value, false);
            }

            /// <summary>
            /// Parses the text form into CircularQueueData; value must not be null. Only the first
            /// occurrence of each marker is looked at, so only the first [ ] part and the first { }
            /// part count. With isValidityTest true, items are checked but not collected, Items
            /// stays null, and a bad item still throws.
            /// </summary>
            public virtual CircularQueueData ConvertStringToCircularQueueData(string value, bool isValidityTest)
            {
                CircularQueueData retValue = new CircularQueueData();
                retValue.IsValid = false;

                if (!isValidityTest)
                {
                    retValue.Items = new List<CircularQueueItemType>();
                }

                // Surrounding spaces are ignored, so the append marker may follow leading spaces.
                string tmpValue = value.Trim();

                int tmpStartIndex = 0;
                // Append mode is chosen only by the append marker at the very start of the trimmed
                // text, as in +{4}.
                retValue.Append = tmpValue.StartsWith(
                    this.CircularQueueStringFormatData.CircularQueueAppendFormat);
                if (retValue.Append)
                {
                    tmpStartIndex += this.CircularQueueStringFormatData.CircularQueueAppendFormat.Length;
                }

                
                int maxAllocationSizeValue = _CIRCULARQUEUE_NOT_SPECIFIED_SIZE;
                int minAllocationSizeValue = _CIRCULARQUEUE_NOT_SPECIFIED_SIZE;
                int reallocationIncrementSizeValue= _CIRCULARQUEUE_NOT_SPECIFIED_SIZE;
                int tmpStartOfAllocationDataIndex = tmpValue.IndexOf(
                    CircularQueueStringFormatData.CircularQueueAllocationParametersStart);
                int tmpEndOfAllocationDataIndex = tmpValue.IndexOf(
                    CircularQueueStringFormatData.CircularQueueAllocationParametersEnd);
                // The bracket part is optional; unless both markers are present and in order, all
                // three sizes stay -1, meaning not specified.
                if ((tmpStartOfAllocationDataIndex != -1) &&
                    (tmpEndOfAllocationDataIndex != -1) &&
                    (tmpStartOfAllocationDataIndex < tmpEndOfAllocationDataIndex))
                {
                    string tmpAllocationDataString = tmpValue.Substring(
                        tmpStartOfAllocationDataIndex
                            + CircularQueueStringFormatData.CircularQueueAllocationParametersStart.Length
                        , tmpEndOfAllocationDataIndex - tmpStartOfAllocationDataIndex
                            - CircularQueueStringFormatData.CircularQueueAllocationParametersStart.Length);
                    int tmpBeginningOfAllocationParameterIndex = 0;
                    int tmpEndOfAllocationParameterIndex = tmpAllocationDataString.IndexOf(
                        CircularQueueStringFormatData.CircularQueueAllocationParametersItemsSeparator
                        , tmpBeginningOfAllocationParameterIndex);
                    // With no separator, the single number is the maximum, as in [200].
                    // int.TryParse writes 0 when the text is not a number, which
                    // ChangeValueFromString then ignores as below the minimum.
                    if (tmpEndOfAllocationParameterIndex == -1)
                    {
                        // only one value
                        int.TryParse(tmpAllocationDataString, out maxAllocationSizeValue);
                    }
                    else
                    {
                        // Three values
                        string strNumber = tmpAllocationDataString.Substring(
                            tmpBeginningOfAllocationParameterIndex
                            , tmpEndOfAllocationParameterIndex - tmpBeginningOfAllocationParameterIndex);
                        // Three values come in the order min;max;increment, as in [20;100;50]. The
                        // +1 below steps over the separator, so the separator must be one
                        // character long, as the default ; is.
                        int.TryParse(strNumber, out minAllocationSizeValue);
                        tmpBeginningOfAllocationParameterIndex = tmpEndOfAllocationParameterIndex + 1;
                        tmpEndOfAllocationParameterIndex = tmpAllocationDataString.IndexOf(
                                                CircularQueueStringFormatData.CircularQueueAllocationParametersItemsSeparator
                                                , tmpBeginningOfAllocationParameterIndex);
                        strNumber = tmpAllocationDataString.Substring(tmpBeginningOfAllocationParameterIndex
                            , tmpEndOfAllocationParameterIndex - tmpBeginningOfAllocationParameterIndex);
                        int.TryParse(strNumber, out maxAllocationSizeValue);
                        tmpBeginningOfAllocationParameterIndex = tmpEndOfAllocationParameterIndex + 1;
                        strNumber = tmpAllocationDataString.Substring(tmpBeginningOfAllocationParameterIndex
                            , tmpAllocationDataString.Length - tmpBeginningOfAllocationParameterIndex);
                        int.TryParse(strNumber, out reallocationIncrementSizeValue);
                    }
                }

                retValue.MaxAllocationSize = maxAllocationSizeValue;
                retValue.MinAllocationSize = minAllocationSizeValue;
                retValue.ReallocationIncrementSize = reallocationIncrementSizeValue;

                // The item block decides validity: without both markers in order the result stays
                // invalid, whatever the bracket part held.
                int tmpStartIndexOfStringFormattedList
                    = tmpValue.IndexOf(this.CircularQueueStringFormatData.CircularQueueStartFormat);
                int tmpEndIndexOfStringFormattedList
                    = tmpValue.IndexOf(this.CircularQueueStringFormatData.CircularQueueEndFormat);

                if ((tmpStartIndexOfStringFormattedList != -1)
                    && (tmpEndIndexOfStringFormattedList != -1)
                    && (tmpStartIndexOfStringFormattedList < tmpEndIndexOfStringFormattedList)
                    )
                {
                    // The result is valid even when the block is empty and yields no items, so {}
                    // on a replace empties the queue.
                    retValue.IsValid = true;

                    string unformattedTmpValue
                        = tmpValue.Substring(
                            tmpStartIndexOfStringFormattedList
                                + this.CircularQueueStringFormatData.CircularQueueStartFormat.Length
                            , tmpEndIndexOfStringFormattedList
                                - tmpStartIndexOfStringFormattedList
                                - this.CircularQueueStringFormatData.CircularQueueStartFormat.Length);
                    if (!string.IsNullOrEmpty(unformattedTmpValue))
                    {
                        int itemsListInnerBeginIndex = 0;
                        int itemsListInnerEndIndex = unformattedTmpValue.IndexOf(
                            this.CircularQueueStringFormatData.CircularQueueItemSeparator
                            , itemsListInnerBeginIndex);
                        // Splits on the item separator: each piece runs from the current start to
                        // the next separator, or to the end of the block when none is left. For
                        // example, 1§2§3 gives 1, 2 and 3. Two separators in a row pass an empty
                        // piece to ConvertStringToItem.
                        while (true)
                        {
                            if (itemsListInnerEndIndex < 0)
                            {
                                itemsListInnerEndIndex = unformattedTmpValue.Length;
                            }
                            string itemUnconvertedValue
                                = unformattedTmpValue.Substring(itemsListInnerBeginIndex
                                    , itemsListInnerEndIndex - itemsListInnerBeginIndex);

                            ConvertStringToItemResult ParsingResult = ConvertStringToItem(itemUnconvertedValue);
                            if (!ParsingResult.IsValid)
                            {
                                throw new ArgumentException(
                                    string.Format(
                                        System.Globalization.CultureInfo.InvariantCulture
                                        , _ErrorMsgBadItemStringFormat,
                                        itemUnconvertedValue, _FunctionNameConvertStringToCircularQueueData));
                            }
                            else if (!isValidityTest)
                            {
                                retValue.Items.Add(ParsingResult.Item);
                            }

                            // The +1 steps over a one-character separator. Stopping once the start
                            // reaches the end of the block means a trailing separator does not
                            // produce an empty last item.
                            itemsListInnerBeginIndex = itemsListInnerEndIndex + 1;
                            if ((itemsListInnerBeginIndex >= unformattedTmpValue.Length))
                            {
                                break;
                            }
                            else
                            {
                                itemsListInnerEndIndex
                                    = unformattedTmpValue.IndexOf(
                                        this.CircularQueueStringFormatData.CircularQueueItemSeparator
                                        , itemsListInnerBeginIndex);
                            }
                        }
                    }
                }

                return retValue;
            }

            /// <summary>
            /// Writes [min;max;increment]{item§item} with the default markers and no append marker,
            /// so parsing the text back replaces rather than appends. Example: min 20, max 100,
            /// increment 2000 and items 1 and 2 give [20;100;2000]{1§2}. Each item must be non-null
            /// for ToString.
            /// </summary>
            public virtual string ConvertCircularQueueDataToString(CircularQueueData circularQueueData)
            {
                CircularQueueStringFormatDataClass tmpFormatData
                    = new CircularQueueStringFormatDataClass();
                StringBuilder retValue = new StringBuilder();

                retValue.Append(tmpFormatData.CircularQueueAllocationParametersStart);
                retValue.Append(circularQueueData.MinAllocationSize.ToString());
                retValue.Append(tmpFormatData.CircularQueueAllocationParametersItemsSeparator);
                retValue.Append(circularQueueData.MaxAllocationSize.ToString());
                retValue.Append(tmpFormatData.CircularQueueAllocationParametersItemsSeparator);
                retValue.Append(circularQueueData.ReallocationIncrementSize.ToString());
                retValue.Append(tmpFormatData.CircularQueueAllocationParametersEnd);
                retValue.Append(tmpFormatData.CircularQueueStartFormat);
                // Counting down puts the separator only between items, never after the last one.
                int itemCountDown = circularQueueData.Items.Count; ;
                foreach(CircularQueueItemType item in circularQueueData.Items)
                {
                    retValue.Append(item.ToString());
                    itemCountDown--;
                    if (itemCountDown > 0 ) // To avoid last separator
                    {
                        retValue.Append(tmpFormatData.CircularQueueItemSeparator);
                    }
                }
                retValue.Append(tmpFormatData.CircularQueueEndFormat);

                return retValue.ToString();
            }

            /// <summary>
            /// Carries queue state between the attribute and the converter. Every size and index
            /// starts at -1 for not specified, IsValid starts false, and Items stays null until
            /// someone assigns it.
            /// </summary>
            public class CircularQueueData
            {
                private bool isValid = false;
                private List<CircularQueueItemType> items;

                private int maxAllocationSize = _CIRCULARQUEUE_NOT_SPECIFIED_SIZE ; // -1 means not specified
                private int minAllocationSize = _CIRCULARQUEUE_NOT_SPECIFIED_SIZE;// -1 means not specified
                private int reallocationIncrement = _CIRCULARQUEUE_NOT_SPECIFIED_SIZE;// -1 means not specified
                private int firstElementToDequeue = _CIRCULARQUEUE_NOT_SPECIFIED_SIZE;// -1 means not specified
                private int firstElementToRead = _CIRCULARQUEUE_NOT_SPECIFIED_SIZE;// -1 means not specified
                private int lastElementEnqueued = _CIRCULARQUEUE_NOT_SPECIFIED_SIZE;// -1 means not specified
                private int count;

                /// <summary>
                /// Set by the parser when the trimmed text starts with the append marker.
                /// </summary>
                private bool append;

                public bool IsValid
                {
                    get { return isValid; }
                    set { isValid = value; }
                }

                public List<CircularQueueItemType> Items
                {
                    get { return items; }
                    set { items = value; }
                }

                public int MaxAllocationSize
                {
                    get { return maxAllocationSize; }
                    set { maxAllocationSize = value; }
                }

                public int MinAllocationSize
                {
                    get { return minAllocationSize; }
                    set { minAllocationSize = value; }
                }

                public int ReallocationIncrementSize
                {
                    get { return reallocationIncrement; }
                    set { reallocationIncrement = value; }
                }

                public int FirstToDequeue
                {
                    get { return firstElementToDequeue; }
                    set { firstElementToDequeue = value; }
                }

                public int FirstToRead
                {
                    get { return firstElementToRead; }
                    set { firstElementToRead = value; }
                }

                public int LastElementEnqueued
                {
                    get { return lastElementEnqueued; }
                    set { lastElementEnqueued = value; }
                }

                public int Count
                {
                    get { return count; }
                    set { count = value; }
                }

                public bool Append
                {
                    get { return append; }
                    set { append = value; }
                }
            }

            /// <summary>
            /// Result of parsing one item: IsValid tells whether Item holds a parsed value. The
            /// parameterless constructor leaves IsValid false.
            /// </summary>
            public class ConvertStringToItemResult
            {
                public ConvertStringToItemResult()
                {
                }

                public ConvertStringToItemResult(bool myIsValid, CircularQueueItemType myItem)
                {
                    this.isValid = myIsValid;
                    this.item = myItem;
                }

                private bool isValid;
                public bool IsValid
                {
                    get { return this.isValid; }
                    set { this.isValid = value; }
                }

                private CircularQueueItemType item;
                public CircularQueueItemType Item
                {
                    get { return item; }
                    set { item = value; }
                }
            }

        }
    }
}
