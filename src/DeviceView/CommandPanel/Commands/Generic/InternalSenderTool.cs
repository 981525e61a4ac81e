namespace DeviceView.CommandPanel.Commands.Generic
{
    using System.Collections.Generic;

    /// <summary>
    /// Class providing services in order to manage internal and outside events.
    /// </summary>
    public class InternalSenderTool
    {
        /// <summary>
        /// The sender of the event when it comes from the outsides.
        /// </summary>
        private readonly object senderForOutside;

        /// <summary>
        /// The list of object that can be internal senders.
        /// </summary>
        private readonly List<object> internalSenders = new List<object>();

        /// <summary>
        /// Initializes a new instance of the <see cref="InternalSenderTool"/> class.
        /// </summary>
        /// <param name="senderForOutside">The sender for the outsides.</param>
        public InternalSenderTool(object senderForOutside)
        {
            // Stored as given. If it is null, internal senders are reported to the outside as
            // null.
            this.senderForOutside = senderForOutside;
        }

        #region RegisterInternalSender method

        /// <summary>
        /// Registers the internal sender.
        /// </summary>
        /// <param name="internalSender">The  internal sender.</param>
        public void RegisterInternalSender(object internalSender)
        {
            // Duplicates are ignored, so a sender is held once however often it registers, and a
            // single unregister call removes it. Contains uses Equals, so objects that override
            // Equals match by value.
            bool senderAlreadyExists = this.internalSenders.Contains(internalSender);
            if (!senderAlreadyExists)
            {
                this.internalSenders.Add(internalSender);
            }
        }
        #endregion

        #region UnregisterInternalSender method

        /// <summary>
        /// Unregisters the internal sender.
        /// </summary>
        /// <param name="internalSender">The internal sender.</param>
        public void UnregisterInternalSender(object internalSender)
        {
            // Unregistering a sender that was never registered does nothing.
            bool senderAlreadyExists = this.internalSenders.Contains(internalSender);
            if (senderAlreadyExists)
            {
                this.internalSenders.Remove(internalSender);
            }
        }

        /// <summary>
        /// Unregister the internal sender.
        /// </summary>
        public void UnregisterInternalSender()
        {
            // Removes every registered sender, after which no sender is treated as internal.
            this.internalSenders.Clear();
        }

        #endregion

        #region IsInternalSender method

        /// <summary>
        /// Determines whether the specified sender is an internal sender or not.
        /// </summary>
        /// <param name="sender">The  sender.</param>
        /// <returns> <c>true</c> if the specified sender is an internal sender; otherwise, <c>false</c>.
        /// </returns>
        public bool IsInternalSender(object sender)
        {
            return this.internalSenders.Contains(sender);
        }

        #endregion

        #region GetSenderForOutside methd

        /// <summary>
        /// Gets the sender for the outside.
        /// </summary>
        /// <param name="sender">The original sender.</param>
        /// <returns>The sender for the outside.</returns>
        public object GetSenderForOutside(object sender)
        {
            object senderToReturn = sender;
            // For example, with A registered and outside sender P, GetSenderForOutside(A) returns
            // P and GetSenderForOutside(B) returns B.
            bool senderIsInternal = this.internalSenders.Contains(sender);

            // now check that the notifier is an internal io update (who would not exist)
            if (senderIsInternal)
            {
                senderToReturn = this.senderForOutside;
            }

            return senderToReturn;
        }

        #endregion
    }
}
