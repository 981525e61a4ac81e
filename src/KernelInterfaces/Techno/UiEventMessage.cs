using System;
using System.Runtime.Serialization;

namespace KernelInterfaces.Techno
{
    /// <summary>
    /// Base of an event that the DTM side pushes to the panels. It carries the id of the panel, and
    /// crosses the COM channel as the data written by GetObjectData (UIComMessage serializes it
    /// with a BinaryFormatter).
    /// </summary>
    [Serializable]
    public abstract class UiEventMessage : ISerializable
    {
        protected UiEventMessage(string panelId)
        {
            this.PanelId = panelId;
        }

        protected UiEventMessage(SerializationInfo info, StreamingContext context)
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
