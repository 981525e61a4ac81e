/*
 * Event message holding a request type plus either an integer or a text payload, depending on
 * which constructor is used. All three fields are written on every serialization, whatever
 * constructor built the message, so the reader sees defaults for the unused ones.
 */
using System.Resources;
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{	
    [Serializable]
	public class HMILocaleEventMessage : UIDtmEventMessage
	{
        public string RequestType { get; set; }
        public int Value { get; set; }
        public string Message { get; set; }

        public HMILocaleEventMessage(string panelId, string requestType)
			: base(panelId)
		{
            RequestType = requestType;            
		}

        /// <summary>
        /// For example, new HMILocaleEventMessage("p", "t", 5) leaves Message null; it is written
        /// as null and read back as null.
        /// </summary>
        public HMILocaleEventMessage(string panelId, string requestType, int value)
            : base(panelId)
        {
            RequestType = requestType;            
            Value = value;
        }

        public HMILocaleEventMessage(string panelId, string requestType, string message)
            : base(panelId)
        {
            RequestType = requestType;
            Message = message;
        }

		protected HMILocaleEventMessage(SerializationInfo info, StreamingContext context)
            : base(info, context)
		{			
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
            info.AddValue("RequestType", RequestType);
            info.AddValue("Value", Value);
            info.AddValue("Message", Message);
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
            Message = (string)info.GetValue("Message", typeof(string));
            // Unboxing to int holds because Value is always written as an int; a message built
            // without a number round-trips with Value 0.
            Value = (int)info.GetValue("Value", typeof(int));
            RequestType = info.GetString("RequestType");
		}
	}
}
