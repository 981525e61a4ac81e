using System;

namespace ArchitectureLayer.Messages
{
	/// <summary>
	/// Define an architecture message that executes a delegate function.
	/// </summary>
	public class MessageDel : Message
	{
		/// <summary>
		/// Delegate to be executed.
		/// </summary>
		protected readonly Delegate internalDel;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="del">Delegate to execute</param>
		/// <param name="args">arguments to use during the delegate calling</param>
		public MessageDel(Delegate del, params object[] args)
			: base(args)
		{
			internalDel = del;
		}

		/// <summary>
		/// Execute the delegate and return the function value.
		/// </summary>
		public override object Execute()
		{
			// If the delegate throws, DynamicInvoke wraps the exception in
			// TargetInvocationException and succeed stays false. Argument count and types are
			// checked only at this point.
			returnValue = internalDel.DynamicInvoke(arguments);
			succeed = true;
			return returnValue;
		}
	}
}
