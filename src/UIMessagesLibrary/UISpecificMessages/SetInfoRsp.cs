/*
 * Response message reporting whether setting an info identifier succeeded, written under "InfoId"
 * and "Success" and read back with GetString and GetBoolean.
 */
using System.Resources;
using System;

using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    [Serializable]
    public class SetInfoRsp : UIDtmResponseMessage
	{		
		public string InfoId { get; set; }

        /// <summary>
        /// Success is false by default, so a response that is never filled in reports failure.
        /// </summary>
        public bool Success { get; set; }

		public SetInfoRsp(string panelId) : base(panelId)
		{		
			this.InfoId = string.Empty;
		}

		protected SetInfoRsp(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("InfoId", this.InfoId);
            info.AddValue("Success", this.Success);
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			this.InfoId = info.GetString("InfoId");
            this.Success = info.GetBoolean("Success");
        }
	}
}
