using System;
using System.Runtime.Serialization;

namespace KernelInterfaces.Techno
{
    /// <summary>
    /// Base of the response that a business presenter gives to a panel's request. It carries the id
    /// of the panel, and crosses the COM channel as the data written by GetObjectData (UIComMessage
    /// serializes it with a BinaryFormatter).
    /// </summary>
    [Serializable]
    public abstract class UiResponseMessage : ISerializable
    {
        protected UiResponseMessage(string panelId)
        {
            this.PanelId = panelId;
        }

        protected UiResponseMessage(SerializationInfo info, StreamingContext context)
        {
            this.PanelId = info.GetString("PanelId");
        }

        public string PanelId { get; private set; }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("PanelId", this.PanelId);
        }
    }
}
