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
        /// The constructor leaves this null. Set it before sending, because Unbuild calls ToString
        /// on the stored value, which throws for null.
        /// </summary>
        public string HelpContext { get; set; }
		
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
            info.AddValue("HelpContext", this.HelpContext);
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
            this.HelpContext = info.GetValue("HelpContext", typeof(string)).ToString();
		}		

		#endregion
	}
}
