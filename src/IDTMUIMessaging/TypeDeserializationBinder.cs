using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using KernelInterfaces.Techno;
using Servo4CommonUtils.Operate;
using Servo4SketchViewBusinessPresenters.Scaling.Mechanics;
using UIMessagesLibrary;

namespace IDTMUIMessaging
{
    /// <summary>
    /// Binds only the types that the UI messages carry: the messages, the objects that they hold
    /// (the operate screen's parameters, the linear motion references, the wizard and its pages),
    /// primitives, strings, enums, and arrays, lists, string-keyed dictionaries and key/value pairs
    /// of these. Any other type that the message bytes name is refused.
    /// </summary>
    sealed class TypeDeserializationBinder : SerializationBinder
    {
        private static readonly Type[] carriedTypes =
        {
            typeof(UiRequestMessage), typeof(UiResponseMessage), typeof(UiEventMessage),
            typeof(ParamControlInfo), typeof(LinearMotionReference), typeof(CommonObjects.Wizard), typeof(CommonObjects.WizardPage)
        };

        private static readonly Type[] carriedGenerics = { typeof(List<>), typeof(Dictionary<,>), typeof(KeyValuePair<,>) };

        public override System.Type BindToType(string assemblyName, string typeName)
        {
            System.Type type = System.Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
            // A null type would let the formatter bind the name itself, so a type not carried throws.
            if (type == null || !IsCarried(type))
            {
                throw new SerializationException("A UI message does not carry the type " + typeName);
            }
            return type;
        }

        private static bool IsCarried(Type type)
        {
            if (type.IsArray)
            {
                return IsCarried(type.GetElementType());
            }
            if (type.IsGenericType && Array.IndexOf(carriedGenerics, type.GetGenericTypeDefinition()) >= 0)
            {
                return Array.TrueForAll(type.GetGenericArguments(), IsCarried);
            }
            // The dictionaries' keys are strings, and they carry the strings' default comparer.
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(object) || type == EqualityComparer<string>.Default.GetType()
                || Array.Exists(carriedTypes, carried => carried.IsAssignableFrom(type));
        }
    }
}
