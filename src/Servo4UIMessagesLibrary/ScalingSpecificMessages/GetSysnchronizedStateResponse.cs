/*
 * Response that carries one state string, written under the State key and read back with
 * GetString.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;


namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
    [Serializable]
    public class GetSysnchronizedStateResponse : UIDtmResponseMessage
    {
        public string state;

        protected GetSysnchronizedStateResponse(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public GetSysnchronizedStateResponse(string panelId):base(panelId)
        {

        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // A null state is accepted here, and GetString returns it as null on the reading side.
            info.AddValue("State", state, typeof(string));
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // The key must match the one written in BuildSerializedSpecificData exactly, case
            // included.
            state = info.GetString("State");
        }

    }
}
