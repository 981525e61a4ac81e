/*
 * Defines a request/response message pair for a panel: the request carries a ParameterId string
 * and the response carries an AttributeValue string. Each class passes the panel id to its base
 * constructor and fills the base's serialization overrides, writing and reading its one string
 * under a fixed key.
 */
using System;
using System.Text;
using System.Runtime.Serialization;

namespace UIMessagesLibrary.UISpecificMessages
{
    #region Message Requests

    [Serializable()]
    public class GetHHIDFromPMRqst : UIBaseMessages.UIDtmRequestMessage
    {
        public string ParameterId
        {
            get;
            set;
        }

        #region Constructors

        /// <summary>
        /// The panel id goes only to the base class, so ParameterId stays null until it is set
        /// afterwards.
        /// </summary>
        public GetHHIDFromPMRqst(string panelId) : base(panelId)
        {
        }

        #endregion

        #region Serialization

        #region Constructors

        /// <summary>
        /// Only forwards to the base; ParameterId is read in UnbuildSerializedSpecificData, not
        /// here.
        /// </summary>
        protected GetHHIDFromPMRqst(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion

        /// <summary>
        /// The key must match the one read in UnbuildSerializedSpecificData, or a round trip fails;
        /// a null ParameterId is stored as null.
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // Add class-specific data to serialized data block.
            info.AddValue("ParameterId", ParameterId);
        }

        /// <summary>
        /// GetString throws a SerializationException if the key is missing.
        /// </summary>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // Retrieve the serialized class-specific data.
            ParameterId = info.GetString("ParameterId");
        }

        #endregion
    }

    #endregion

    #region Message Responses

    [Serializable()]
    public class GetHHIDFromPMRsp : UIBaseMessages.UIDtmResponseMessage
    {
        public string AttributeValue
        {
            get;
            set;
        }

        #region Constructors

        public GetHHIDFromPMRsp(string panelId) : base(panelId)
        {
        }

        #endregion

        #region Serialization

        #region Constructors

        protected GetHHIDFromPMRsp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion

        /// <summary>
        /// The "AttributeValue" key must stay the same here and in UnbuildSerializedSpecificData.
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // Add class-specific data to serialized data block.
            info.AddValue("AttributeValue", AttributeValue);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // Retrieve the serialized class-specific data.
            AttributeValue = info.GetString("AttributeValue");
        }

        #endregion
    }

    #endregion
}
