namespace ArchitectureLayer.Architecture
{
	/// <summary>
	/// A port that an architecture element provides to, or consumes from, the other elements.
	/// </summary>
	public interface IFunctionalPort
	{
		string Id { get; set; }

		IArchitectureElement Owner { get; }

		void Initialize();

		void Release();

		event IReleasingHandler Releasing;

		event InitializedHandler Initialized;
	}
}
