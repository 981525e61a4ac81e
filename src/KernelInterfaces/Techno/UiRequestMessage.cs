using System;
using System.Runtime.Serialization;

namespace KernelInterfaces.Techno
{
    /// <summary>
    /// Base of a request that a panel sends to its business presenter through the DTM. It carries
    /// the id of the panel, and crosses the COM channel as the data written by GetObjectData
    /// (UIComMessage serializes it with a BinaryFormatter).
    /// </summary>
    [Serializable]
    public abstract class UiRequestMessage : ISerializable
    {
        protected UiRequestMessage(string panelId)
        {
            this.PanelId = panelId;
        }

        protected UiRequestMessage(SerializationInfo info, StreamingContext context)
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
