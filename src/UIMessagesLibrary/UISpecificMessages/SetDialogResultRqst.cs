/*
 * Carries a dialog's result, an array of arbitrary objects, as a serializable request; the array
 * is its only data beyond the base message.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Hands the result of the dialog box PanelId to its presenter.
    /// </summary>
    [Serializable]
    public class SetDialogResultRqst : UIDtmRequestMessage
    {
        public object[] DialogResult { get; set; }

        public SetDialogResultRqst(string panelId)
            : base(panelId)
        {
        }

        protected SetDialogResultRqst(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // The array travels as an object graph, so every element must be serializable too; a
            // null array is stored and read back as null.
            info.AddValue("DialogResult", this.DialogResult);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            this.DialogResult = (object[])info.GetValue("DialogResult", typeof(object[]));
        }
    }
}
