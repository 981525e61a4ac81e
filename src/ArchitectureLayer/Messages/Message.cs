namespace ArchitectureLayer.Messages
{
	/// <summary>
	/// Abstract base class for communication between the Application and the Architecture.
	/// </summary>
	public abstract class Message
	{
		/// <summary>
		/// Function execution status.
		/// </summary>
		protected bool succeed;

		/// <summary>
		/// The function returned value.
		/// </summary>
		protected object returnValue;

		/// <summary>
		/// Function parameters.
		/// </summary>
		protected readonly object[] arguments;

		/// <summary>
		/// Execute the command associated with the message.
		/// </summary>
		/// <returns>Function returned value.</returns>
		public abstract object Execute();

		/// <summary>
		/// Return the function value.
		/// </summary>
		/// <returns>Function returned value.</returns>
		public object GetReturnValue()
		{
			return returnValue;
		}

		/// <summary>
		/// Return message execution status.
		/// </summary>
		public bool ExecutionSucceedded()
		{
			return succeed;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="functionArguments">Arguments of the function called by the message</param>
		public Message(params object[] functionArguments)
		{
			// Keeps the params array itself, not a copy; a call with no arguments gives an empty
			// array.
			arguments = functionArguments;
			// Stays false until a derived Execute finishes; it is never reset.
			succeed = false;
		}
	}
}
