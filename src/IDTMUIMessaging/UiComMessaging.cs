/*
 * Wraps any serializable object as a byte array so it can cross the COM boundary between UI and
 * DTM. The payload is serialized once with BinaryFormatter, either at construction or through
 * Serialize. The receiver calls Deserialize, which rebuilds the object and uses
 * TypeDeserializationBinder for type lookup. The wrapper is itself ISerializable and carries only
 * that byte array, so it can be nested or remoted. The request and response subclasses add no
 * state and only mark direction.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;


namespace IDTMUIMessaging
{
    /// <summary>
    /// The IDtmUiMessaging interface expects parameters of this type in order to transfer data via Com.
    /// Data is serialized, so is becomes binary (NOT base64 encoded AFAIK).
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    [Guid("8CE83685-27B7-4db4-8F56-76C3C5A33FAE")]
    public class UIComMessage: IUIComMessage
    {
        /// <summary>
        /// Holds the payload bytes. It stays null until Serialize runs or an array is supplied, and
        /// GetSerialisedData returns this same array.
        /// </summary>
        public byte[] serializedData;

        public UIComMessage()
        {
            serializedData = null;
        }

        public UIComMessage(ISerializable message)
        {
            // Serializes at construction, so later changes to message are not reflected in the
            // stored bytes.
            Serialize(message);
        }

        public UIComMessage(SerializationInfo info, StreamingContext context)
        {
            serializedData = (byte[])info.GetValue("serializedData", typeof(byte[]));
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The key must match the one the serialization constructor reads; only this field is
            // written.
            info.AddValue("serializedData", serializedData);
        }

        public object Deserialize()
        {
            // restore the stream
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new TypeDeserializationBinder();
            // Throws ArgumentNullException when no payload was ever stored.
            MemoryStream stream = new MemoryStream(serializedData);

            return formatter.Deserialize(stream);
        }

        public void Serialize(object toSerialize)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            // ToArray later copies exactly the written bytes, not the stream's larger internal
            // buffer.
            MemoryStream stream = new MemoryStream();

            // serialize the value
            formatter.Serialize(stream, toSerialize);

            // store it
            serializedData = stream.ToArray();
        }


        public byte[] GetSerialisedData()
        {
            return serializedData;
        }
    }

    [Serializable]
    [ComVisible(true)]
    [Guid("4B031F18-F08F-4225-801D-4B071F2C8913")]
    public class UiComRequestMessage : UIComMessage
    {
        /// <summary>
        /// Adds no fields; the SerializationInfo constructor below lets the formatter rebuild this
        /// subclass rather than the base type.
        /// </summary>
        public UiComRequestMessage(ISerializable request)
            : base(request)
        {
        }

        public UiComRequestMessage(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    [Serializable]
    [ComVisible(true)]
    [Guid("B8C3C906-14A1-4bae-8678-7BEE7A3D1B28")]
    [ProgId("IDTMUIMessaging.UiComResponseMessage")]
    public class UiComResponseMessage : UIComMessage
    {
        public UiComResponseMessage(byte[] serialData)
        {
            // Stores the given array reference without copying it; no serialization happens here.
            serializedData = serialData;
        }

        public UiComResponseMessage(ISerializable response)
            : base(response)
        {

        }

        public UiComResponseMessage(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }
    }

    /// <summary>
    /// This interface represents a wrapper for ICOMSerializeable and ISerializeable
    /// </summary>
    [ComVisible(true)]
    public interface IUIComMessage : ICOMSerializable, ISerializable
    {
        /// <summary>
        /// returns the serialised data for a Com serilisable class that is not serializable
        /// </summary>
        byte[] GetSerialisedData();
    }
}
