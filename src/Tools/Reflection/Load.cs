/*
 * Creates objects by reflection from the types in an assembly file. Each method first looks for an
 * assembly already loaded in the current AppDomain whose Location equals the given path, and
 * otherwise calls Assembly.LoadFrom. The first two methods repeat this lookup inline, and the last
 * two call LoadAssembly for it. The types are scanned in GetTypes order and matching concrete
 * types are created with Assembly.CreateInstance, which needs a public parameterless constructor.
 * The three InstanciateByReflection* methods return the first match or null, and
 * InstanciateAllFromAbstract returns one instance per match.
 */
using System;
using System.Collections.Generic;
using System.Reflection; 

namespace Tools.Reflection
{
    #region Public Statics Class
    public static class Load
    {
        #region Methods

        public static object InstanciateByReflection(string assemblyPath, Type typeToLoad)
        {
            string loadedAssemblyPath = string.Empty;
            Assembly assembly = null;
            Assembly[] loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly loadedAssembly in loadedAssemblies)
            {
                try
                {
                    // Location can throw for some assemblies, such as dynamic ones; treating those
                    // as an empty path lets the scan continue.
                    loadedAssemblyPath = loadedAssembly.Location;
                }
                catch (Exception)
                {
                    loadedAssemblyPath = string.Empty;
                }
                // Exact, case-sensitive string comparison, so the same file given with a different
                // spelling or a relative path is not recognised and goes to LoadFrom.
                if (loadedAssemblyPath.Equals(assemblyPath))
                {
                    assembly = loadedAssembly;
                    break;
                }
            }
            if (assembly == null)
            {
                assembly = Assembly.LoadFrom(assemblyPath);
            }

            Type[] types = null;
            types = assembly.GetTypes();

            object returnValue = null;
            foreach (Type type in types)
            {
                // GetInterface searches only interfaces, so this matches concrete types
                // implementing the interface named by typeToLoad; a class passed as typeToLoad
                // matches nothing. Interfaces are abstract and are skipped.
                if (type.GetInterface(typeToLoad.FullName) != null && !type.IsAbstract)
                {
                    // Throws MissingMethodException if the matched type has no public
                    // parameterless constructor.
                    returnValue = assembly.CreateInstance(type.FullName);
                    break;
                }
            }
            return returnValue;
        }

        public static object InstanciateByReflection(string assemblyPath, string fullNameTypeToLoad)
        {
            string loadedAssemblyPath = string.Empty;
            Assembly assembly = null;
            Assembly[] loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly loadedAssembly in loadedAssemblies)
            {
                try
                {
                    loadedAssemblyPath = loadedAssembly.Location;
                }
                catch (Exception)
                {
                    loadedAssemblyPath = string.Empty;
                }
                if (loadedAssemblyPath == assemblyPath)
                {
                    assembly = loadedAssembly;
                    break;
                }
            }
            if (assembly == null)
            {
                assembly = Assembly.LoadFrom(assemblyPath);
            }

            Type[] types = assembly.GetTypes();

            object returnValue = null;
            foreach (Type type in types)
            {
                // Needs the exact full name, including namespace; nested types use '+' between the
                // outer and inner names.
                if (type.FullName.Equals(fullNameTypeToLoad) && !type.IsAbstract)
                {
                    returnValue = assembly.CreateInstance(type.FullName);
                    break;
                }
            }
            return returnValue;
        }

        private static Assembly LoadAssembly(string assemblyPath)
        {
            string loadedAssemblyPath = string.Empty;
            Assembly assembly = null;
            Assembly[] loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly loadedAssembly in loadedAssemblies)
            {
                try
                {
                    loadedAssemblyPath = loadedAssembly.Location;
                }
                catch (Exception)
                {
                    loadedAssemblyPath = string.Empty;
                }
                if (loadedAssemblyPath == assemblyPath)
                {
                    assembly = loadedAssembly;
                    break;
                }
            }
            if (assembly == null)
            {
                assembly = Assembly.LoadFrom(assemblyPath);
            }
            return assembly;
        }

        public static object InstanciateByReflectionFromAbstract(string assemblyPath, Type abstractType)
        {
            Assembly assembly = LoadAssembly(assemblyPath);
            Type[] types = assembly.GetTypes();
            object returnValue = null;
            foreach (Type type in types)
            {
                // IsAssignableFrom also accepts abstractType itself when it is concrete, as well
                // as any implementer when it is an interface.
                if (!type.IsAbstract && abstractType.IsAssignableFrom(type))
                {
                    returnValue = assembly.CreateInstance(type.FullName);
                    break;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Every type created here is assignable to T, so the cast cannot fail; the list is empty
        /// when no concrete type matches.
        /// </summary>
        public static IEnumerable<T> InstanciateAllFromAbstract<T>(string assemblyPath)
        {
            Assembly assembly = LoadAssembly(assemblyPath);
            List<T> returnValue = new List<T>();
            Type[] types = assembly.GetTypes();
            Type requestedAbstractType = typeof(T);
            foreach (var type in types)
            {
                if (!type.IsAbstract && requestedAbstractType.IsAssignableFrom(type))
                {
                    T createdInstance = (T)assembly.CreateInstance(type.FullName);
                    returnValue.Add(createdInstance);
                }
            }
            return returnValue;
        }
        #endregion
    }
    #endregion
}
