/*
 * Response message that carries a help context string for a panel, serializing it as one named
 * entry alongside the base message data.
 */
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    [System.Serializable]
    public class GetHelpContextByPanelIdRsp : UIDtmResponseMessage
    {
        public GetHelpContextByPanelIdRsp(string panelId) : base(panelId)
		{
		}

        public GetHelpContextByPanelIdRsp(SerializationInfo info, StreamingContext context): base(info, context)
		{
		}        

        #region Message Parameters

        /// <summary>
        /// The constructor leaves this null. A null value is stored and restored
        /// as null by Unbuild.
        /// </summary>
        public string HelpContext { get; set; }
		
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
            info.AddValue("HelpContext", this.HelpContext);
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
            // Reads the same key Build writes; renaming one key without the other makes GetValue
            // throw a SerializationException during deserialization.
            this.HelpContext = (string)info.GetValue("HelpContext", typeof(string));
		}		

		#endregion
	}
}
