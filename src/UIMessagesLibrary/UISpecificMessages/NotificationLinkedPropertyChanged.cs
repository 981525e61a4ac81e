/*
 * Event message reporting that a named property changed to a new value. The name and value are
 * serialized under the keys "InfoId" and "value", not under their property names, and the reader
 * uses the same keys.
 */
using System.Resources;
using System;

using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    [Serializable]
	public class NotificationLinkedPropertyChanged : UIDtmEventMessage
	{
        private string propertyName = string.Empty;
        private Object propertyValue;

		public string PropertyName
        {
            get { return propertyName; }
            set { propertyName = value; }
        }

        public object PropertyValue
        {
            get { return propertyValue; }
            set { propertyValue = value; }
        }

		public NotificationLinkedPropertyChanged(string panelId) : base(panelId)
		{			
		}

		protected NotificationLinkedPropertyChanged(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("InfoId", this.propertyName);
			
            // A null value is replaced before writing, which also changes this instance: after
            // serialization PropertyValue reads "NoArgs" instead of null, both here and on the
            // receiving side.
            if (this.propertyValue == null)
            {
                this.propertyValue = "NoArgs";
            }
            
            info.AddValue("value", this.propertyValue);			
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			this.propertyName = info.GetString("InfoId");
            this.propertyValue = info.GetValue("value", typeof(object));
		}
	}
}
