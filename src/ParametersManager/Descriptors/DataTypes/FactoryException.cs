/*
 * Exception for factory problems. Besides the standard Exception constructors, one constructor
 * builds its message from an assembly name, a file path and an inner exception.
 */
using System;
using System.Runtime.Serialization;


namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// Managed exceptions linked to factory problems.
	/// </summary>
    public class FactoryException : Exception
	{
		private const string ExceptionInAssemblyGetTypes = "Exception while trying to get types from assembly '%1' from file '%2' (%3)";

		/// <summary>
		/// Fills the %1, %2 and %3 placeholders by plain string replacement, not string.Format;
		/// innerException must be non-null because its Message is read.
		/// </summary>
		public FactoryException(string assemblyName, string assemblyPath, Exception innerException)
			: this(ExceptionInAssemblyGetTypes.Replace("%1", assemblyName).Replace("%2", assemblyPath).Replace("%3", innerException.Message), innerException)
		{
		}

        public FactoryException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
		public FactoryException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
		public FactoryException(string message)
			: base(message)
		{
		}
		public FactoryException()
			: base()
		{
		}
	}
}
