namespace ArchitectureLayer.Architecture
{
	/// <summary>
	/// Error's message.
	/// </summary>
	public class ErrorMessage
	{
		/// <summary>
		/// Gets the error message.
		/// </summary>
		public virtual string Message { get
		{
			// The message is rebuilt from the reason on every read, so overriding properties can
			// compose their own text.
			message = messageReason;

			return message;
		} }

		/// <summary>
		/// Gets the architecture element who send the error code.
		/// </summary>
		public IArchitectureElement ArchitectureElement
		{
			get { return architectureElement; }
		}


	   private readonly IArchitectureElement architectureElement;
	   private readonly string messageReason;
	   private readonly MessageType messageType;
	   private string message;
	   /// <summary>
	   /// Set only by the constructor, so it never changes after construction.
	   /// </summary>
	   private bool result;

	   /// <summary>
	   /// The message's type.
	   /// </summary>
	   public enum MessageType
	   {
		   ERRROR,
		   WARNING
	   }

	   /// <summary>
	   /// Base constructor.
	   /// </summary>
	   /// <param name="architectureElement">Architecture element who send the error.</param>
	   /// <param name="result">Operation result True or false.</param>
	   /// <param name="messageType">MessageType : Warnig or error</param>
	   /// <param name="messageReason">Reason of the error message.</param>
	   public ErrorMessage(IArchitectureElement architectureElement, bool result, MessageType messageType, string messageReason)
	   {

		   this.architectureElement = architectureElement;
		   this.result = result;
		   this.messageType = messageType;
		   this.messageReason = messageReason;
	   }


	   /// <summary>
	   /// Get the error result : true or false.
	   /// </summary>
	   public bool Result
	   {
		   get { return result; }
	   }
	} 
}
