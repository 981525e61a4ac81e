using System;
using System.Reflection;
using ArchitectureLayer.Architecture.Constants;

namespace ArchitectureLayer.Architecture.Shared
{
    /// <remarks>
    /// Utilitaire lié au C#
    /// </remarks>
    public class CsUtils
	{
        private const string _EXCEPTION_ASSEMBLYDOESNOTEXIST = "ModulesManager : assemblyPath (" + ConstantMessages._MESSAGE_ARG1 + ") does not refer to an existing file.";
        private const string _EXCEPTION_ASSEMBLYGETTYPES = "Exception while trying to get types from assembly '" +
                                                                   ConstantMessages._MESSAGE_ARG1 + "' from file '" +
                                                                   ConstantMessages._MESSAGE_ARG2 + "' (" + ConstantMessages._MESSAGE_ARG3 + ")";

        /// <summary>
        /// Instancie un objet d'un type quelconque
        /// </summary>
        /// <param name="assemblyPath">Chemin du fichier .dll où est implementé le type</param>
        /// <param name="fullNameTypeToLoad">Le nom complet de la classe qui doit etre chargée</param>
        /// <returns>L'objet instancié</returns>  		
		public static object InstanciateByReflection(string assemblyPath, string fullNameTypeToLoad)
        {
            string location = string.Empty;

            // Fails early with a readable message. Otherwise LoadFrom would raise its own
            // exception for a missing path.
            if (!System.IO.File.Exists(assemblyPath))
            {
                throw new System.IO.FileNotFoundException(_EXCEPTION_ASSEMBLYDOESNOTEXIST.Replace(ConstantMessages._MESSAGE_ARG1, assemblyPath));
            }

            Assembly assembly = null;

            // Reuses an assembly that is already loaded from the same path, so the same file is
            // not loaded a second time into the domain.
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly loadedassembly in assemblies)
            {
                // Location can throw for some assemblies, such as dynamic ones. Those are treated
                // as an empty location so the scan keeps going.
                try
                {
                    location = loadedassembly.Location;
                }
                catch (System.Exception)
                {
                    location = String.Empty;
                }
                // This is an exact, case-sensitive string match. A path that differs only in case
                // or in separators will not match and falls through to LoadFrom.
                if (location == assemblyPath)
                {
                    assembly = loadedassembly;
                    break;
                }
            }

            if (assembly == null)
            {
                assembly = System.Reflection.Assembly.LoadFrom(assemblyPath);
            }

            Type[] assemblyTypes;

            try
            {
                // Recupere tous les types qui definissent cet assembly
                assemblyTypes = assembly.GetTypes();
            }
            catch (Exception e)
            {
                // Oups ! une assembly doit pas etre ok
                throw new Exception(_EXCEPTION_ASSEMBLYGETTYPES.Replace(ConstantMessages._MESSAGE_ARG1, assembly.ToString()).Replace(ConstantMessages._MESSAGE_ARG2, assemblyPath).Replace(ConstantMessages._MESSAGE_ARG3, e.Message));
            }

            // Returns null when no concrete type has the requested full name. Callers must be
            // ready for that null.
            object loadedObj = null;
            // On parcourt tous les types pour voir s'ils sont compatibles
            foreach (Type assemblyType in assemblyTypes)
            {
                // On vérifie que le nom du type correspond bien au nom passé en paramètre
                // Et que le type n'est pas une classe abstraite
                if (assemblyType.FullName.Equals(fullNameTypeToLoad) && !assemblyType.IsAbstract)
                {
                    // Creates the object through the public parameterless constructor. The first
                    // match wins.
                    loadedObj = assembly.CreateInstance(assemblyType.FullName);
                    break;
                }
            }
            return loadedObj;
        }
    }
}
