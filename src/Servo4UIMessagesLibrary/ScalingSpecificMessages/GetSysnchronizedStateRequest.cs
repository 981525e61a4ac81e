/*
 * Request with no payload of its own: both serialization hooks are empty, so a serialized instance
 * holds only what the UIDtmRequestMessage base writes. The class alone identifies the request.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;


namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
    [Serializable]
    public class GetSysnchronizedStateRequest : UIDtmRequestMessage
    {
       
        /// <summary>
        /// Deserialization constructor; it adds nothing to what the base restores.
        /// </summary>
        protected GetSysnchronizedStateRequest(SerializationInfo info, StreamingContext context):base(info, context)
        {
        }

        public GetSysnchronizedStateRequest(string panelId):base(panelId)
        {

        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            
        }

    }
}
