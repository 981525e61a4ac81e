namespace GUIDeviceLibrary.TopologyPanel.TopologyControl
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// Represents the setting group collection.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class DeviceSettingsCollection : IList, ICollection
    {
        /// <summary>
        /// Represents the setting group collection.
        /// </summary>
        protected List<SettingsGroup> settingsGroup2List;

        /// <summary>
        /// Occurs when a settings group is added from the device settings collection.
        /// </summary>
        public event EventHandler SettingsGroupAdded;

        /// <summary>
        /// Occurs when a settings group is removed from the device settings collection.
        /// </summary>
        public event EventHandler SettingsGroupRemoved;

        /// <summary>
        /// Initializes a new instance of the DeviceSettingsCollection class.
        /// </summary>
        internal DeviceSettingsCollection()
        {
            // The list starts empty. The constructor is internal, so only this assembly creates
            // instances.
            this.settingsGroup2List = new List<SettingsGroup>();
        }

        /// <summary>
        /// Adds a settings group to the device settings collection.
        /// </summary>
        /// <param name="value">Object that defines a settings group.</param>
        /// <returns>The index at which the value has been added.</returns>
        public int Add(object value)
        {
            // A value that is not a SettingsGroup is stored as null and still takes a slot. The
            // returned index is the last position: adding to a list of two returns 2.
            settingsGroup2List.Add(value as SettingsGroup);
            // The event is raised after the list has changed, so handlers already see the new
            // Count.
            this.OnSettingsGroupAdded();
            return settingsGroup2List.Count - 1;
        }

        /// <summary>
        /// Removes all elements from the device settings collection.
        /// </summary>
        public void Clear()
        {
            // Raises neither SettingsGroupAdded nor SettingsGroupRemoved, unlike Add, Insert,
            // Remove and RemoveAt.
            settingsGroup2List.Clear();
        }

        /// <summary>
        /// Determines if the device settings collection contains a specific value.
        /// </summary>
        /// <param name="value">Object that defines the setting group in the collection.</param>
        /// <returns>True if the device settings collection contains a specific value otherwise false.</returns>
        public bool Contains(object value)
        {
            // A value that is not a SettingsGroup is looked up as null, so it matches any null
            // entry in the list.
            return settingsGroup2List.Contains(value as SettingsGroup);
        }

        /// <summary>
        /// Determines the index of a specific item in the device settings collection.
        /// </summary>
        /// <param name="value">The item's value.</param>
        /// <returns>The index if the value is found in the list, otherwise, -1.</returns>
        public int IndexOf(object value)
        {
            return settingsGroup2List.IndexOf(value as SettingsGroup);
        }

        /// <summary>
        /// Inserts an item to the device settings collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which value should be inserted.</param>
        /// <param name="value">Object that defines the setting group inserted in the collection.</param>
        public void Insert(int index, object value)
        {
            // index may equal Count to append. Anything outside 0..Count throws
            // ArgumentOutOfRangeException before the event is raised.
            settingsGroup2List.Insert(index, value as SettingsGroup);
            this.OnSettingsGroupAdded();
        }

        /// <summary>
        /// Gets a value indicating whether the device settings collection has a fixed size.
        /// </summary>
        public bool IsFixedSize
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the device settings collection is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the device settings collection.
        /// </summary>
        /// <param name="value">Object that defines the setting group to remove from the device settings collection.</param>
        public void Remove(object value)
        {
            // SettingsGroupRemoved is raised even when the value was not found and nothing was
            // removed.
            settingsGroup2List.Remove(value as SettingsGroup);
            this.OnSettingsGroupRemoved();
        }

        /// <summary>
        /// Removes an item at the specified index of the device settings collection.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        public void RemoveAt(int index)
        {
            // An index outside 0..Count-1 throws before the event is raised.
            settingsGroup2List.RemoveAt(index);
            this.OnSettingsGroupRemoved();
        }

        /// <summary>
        /// Overrides the default indexing method in the device settings collection.
        /// </summary>
        /// <param name="index">Index of the item in the collection.</param>
        /// <returns>Object that defines the setting group.</returns>
        public virtual SettingsGroup this[int index]
        {
            get
            {
                return settingsGroup2List[index];
            }
            set
            {
                // Replacing an item through either indexer raises no added or removed event.
                settingsGroup2List[index] = value;
            }
        }

        /// <summary>
        /// Overrides the default indexing method in the device settings collection.
        /// </summary>
        /// <param name="index">Index of the item in the collection.</param>
        /// <returns>Object that defines the setting group.</returns>
        object IList.this[int index]
        {
            get
            {
                return settingsGroup2List[index];
            }
            set
            {
                // A value that is not a SettingsGroup is stored as null.
                settingsGroup2List[index] = value as SettingsGroup;
            }
        }

        /// <summary>
        /// Copies the elements of the device settings collection to the specified array at the specified index.
        /// </summary>
        /// <param name="array">The array from which to copy the elements.</param>
        /// <param name="index">The index in the array at which copying begins.</param>
        public void CopyTo(Array array, int index)
        {
            SettingsGroup[] settingsGroup2Array = new SettingsGroup[this.Count];

            for (int i = 0; i < this.Count; i++)
            {
                settingsGroup2Array[i] = settingsGroup2List[i];
            }
            // Array.Copy throws when array has fewer than index + Count slots or an element type
            // that cannot hold SettingsGroup.
            Array.Copy(settingsGroup2Array, 0, array, index, this.Count);
        }

        /// <summary>
        /// Gets the number of elements in the device settings collection.
        /// </summary>
        public int Count
        {
            get
            {
                return settingsGroup2List.Count;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the device settings collection is synchronized.
        /// </summary>
        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets an object that can be used to synchronize access to the device settings collection.
        /// </summary>
        public object SyncRoot
        {
            get
            {
                // The collection itself is the lock object. IsSynchronized is false, so callers
                // must lock on it themselves.
                return this;
            }
        }

        /// <summary>
        /// Returns an enumerator that can iterate through the device settings collection.
        /// </summary>
        /// <returns>An IEnumerator for the device settings collection.</returns>
        public IEnumerator GetEnumerator()
        {
            // Adding or removing while enumerating makes the List enumerator throw
            // InvalidOperationException.
            return settingsGroup2List.GetEnumerator();
        }


        /// <summary>
        /// Raises the SettingGroupAdded event.
        /// </summary>
        protected virtual void OnSettingsGroupAdded()
        {
            if (this.SettingsGroupAdded != null)
            {
                this.SettingsGroupAdded(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the SettingGroupRemoved event.
        /// </summary>
        protected virtual void OnSettingsGroupRemoved()
        {
            if (this.SettingsGroupRemoved != null)
            {
                this.SettingsGroupRemoved(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Store general method to update the selection state.
        /// </summary>
        /// <returns>True if every parameter item of every settings group has a selected value, otherwise false.</returns>
        public bool UpdateTheSelectionStateOfSettingsGroup()
        {
            bool selectionState = true;
            // Every group is updated even after one reports false; the loop never stops early.
            foreach (SettingsGroup settingsGroup in settingsGroup2List)
            {
                // Top-level groups are passed true, so all of their own parameter items are marked
                // selected.
                if (this.UpdateSettingsGroup(settingsGroup, true) == false)
                {
                    selectionState = false;
                }
            }
            return selectionState;
        }
        /// <summary>
        /// General method to update the selection state
        /// </summary>
        /// <param name="settingsGroup">The settings group to update, including its sub groups.</param>
        /// <param name="state">The selection state given to the parameter items of the group.</param>
        /// <returns>True if every parameter item of the group and its sub groups has a selected value, otherwise false.</returns>
        public bool UpdateSettingsGroup(SettingsGroup settingsGroup, bool state)
        {
            bool tmpState = true;
            foreach (ParameterItem pi in settingsGroup.ParameterItemsList)
            {
                // Each item's current value is checked before its state is overwritten. Once one
                // item is unselected, IsValueSelected is no longer called for the rest, but every
                // item still receives state.
                if (tmpState && (pi.IsValueSelected() == false))
                {
                    tmpState = false;
                }
                pi.UpdateSelectionState(state);
            }

            // Sub-groups receive tmpState, not state. If an item above was unselected, or an
            // earlier sub-group returned false, the following sub-groups are updated with false.
            // Example: items A selected and B not gives A and B set to state, every sub-group's
            // own items set to false, and a return of false. Inside each sub-group the check
            // starts again from true.
            foreach (SettingsGroup group in settingsGroup.SubSettingsGroupsCollection)
            {
                if (this.UpdateSettingsGroup(group, tmpState) == false)
                {
                    tmpState = false;
                }
            }

            return tmpState;
        }
    }
}
