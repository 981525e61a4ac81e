using System;

using Tools.Extensions;


namespace GUIManager.Common
{
    /// <summary>
    /// Container for exception types used by the GUI manager.
    /// </summary>
    internal class UITools
    {        
        /// <summary>
        /// GUIManagerException
        /// </summary>
        public class GUIManagerException : Exception
        {
            // As we are wrapping ReflectionTypeLoadException it is important that error message contain all original detail.
            private const string ExceptionInAssemblyGetTypes = "Exception while trying to get types from assembly '%1' from file '%2' (%3)";

            /// <summary>
            /// Initializes a new instance of the <see cref="GUIManagerException"/> class.
            /// </summary>
            /// <param name="assemblyName">Name of the assembly.</param>
            /// <param name="assemblyPath">The assembly path.</param>
            /// <param name="innerException">The inner exception used by the branding loader when the assembly could not be fetched/load.</param>
            /// <returns>A new instance of the <see cref="GUIManagerException"/> class.</returns>
            /// <remarks>This constructor is used to wrap a <see cref="ReflectionTypeLoadException"/>.</remarks>
            public GUIManagerException(string assemblyName, string assemblyPath, Exception innerException)
                : this(ExceptionInAssemblyGetTypes.Replace("%1", assemblyName).Replace("%2", assemblyPath).Replace("%3", innerException.Message), innerException)
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="GUIManagerException"/> class.
            /// </summary>
            /// <param name="message">The message.</param>
            /// <param name="innerException">The inner exception.</param>
            /// <returns>A new instance of the <see cref="GUIManagerException"/> class.</returns>
            public GUIManagerException(string message, Exception innerException)
                : base(message, innerException)
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="GUIManagerException"/> class.
            /// </summary>
            /// <returns>A new instance of the <see cref="GUIManagerException"/> class.</returns>
            public GUIManagerException()
                : base()
            {
            }
        }
    }
}
