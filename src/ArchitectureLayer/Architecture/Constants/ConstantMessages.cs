/*
 * Defines the placeholder tokens that message templates embed; callers fill each one in with
 * string.Replace.
 */
namespace ArchitectureLayer.Architecture.Constants
{
    internal class ConstantMessages
	{
		// ------------
        // CONSTANTES 
        // ------------

		// Utilises pour pseudo-constantes dans les messages
		public const string _MESSAGE_ARG1 = "%1";
		/// <summary>
		/// Replace swaps every occurrence, so one template may repeat a token.
		/// </summary>
		public const string _MESSAGE_ARG2 = "%2";
		public const string _MESSAGE_ARG3 = "%3";
		public const string _MESSAGE_ARG4 = "%4";
		public const string _MESSAGE_ARG5 = "%5";
		public const string _MESSAGE_ARG6 = "%6";
		public const string _MESSAGE_ARG7 = "%7";
		public const string _MESSAGE_ARG8 = "%8";
		public const string _MESSAGE_ARG9 = "%9";
	}
}
