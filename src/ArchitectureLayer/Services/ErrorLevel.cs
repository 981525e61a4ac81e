namespace ArchitectureLayer.Services
{
	/// <summary>
	/// Severity of an error notified to the frame; the frame receives its integer value,
	/// read in the order None, Warning, SaveAndUnload, FatalError.
	/// </summary>
	public enum ErrorLevel
	{
		None,
		Warning,
		WARNING = Warning,
		Information = Warning,
		Normal = Warning,
		Medium = Warning,
		Moderate = Warning,
		SaveAndUnload,
		FatalError,
		Fatal = FatalError,
		FATAL = FatalError,
		UNRECOVERABLE = FatalError,
		BLOCKINGERROR = FatalError,
		Error = FatalError,
		ERROR = FatalError,
		Critical = FatalError,
		FAILURE = FatalError,
		major = FatalError
	}
}
