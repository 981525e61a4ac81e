/*
 * Holds one internal string constant, the single character "#", shared across the assembly.
 */
namespace ArchitectureLayer.Architecture.Constants
{
	internal class Strings
	{
		#region Constantes caracteres
		public const string _FULLIDENTIFIER_SEPARATOR = "#";
		#endregion

	}
}
