/*
 * Resolves serialized types by their assembly-qualified name; Type.GetType yields null if the type
 * is not found.
 */
using System.Runtime.Serialization;

namespace IDTMUIMessaging
{
    sealed class TypeDeserializationBinder : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            return System.Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
        }
    }
}
