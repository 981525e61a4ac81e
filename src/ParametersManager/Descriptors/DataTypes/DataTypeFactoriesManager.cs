/*
 * Keeps a registry of data type factories keyed by id and fills it with the built-in factories
 * plus any found in the assemblies of a folder. Initialize registers the fixed built-in set first
 * and then scans the folder. During the scan, _GetFactoriesFromFolder walks each .dll, and
 * _GetDataTypeFactories loads or reuses that assembly and instantiates every concrete
 * DataTypeFactory type it holds. Lookups through the indexer and HasFactory read the same
 * dictionary, and each access takes a lock on the manager instance.
 */
namespace ParametersManager.Descriptors.DataTypes
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;

    public sealed class DataTypeFactoriesManager
    {
        #region Private members

        /// <summary>
        /// Dictionary to store the several type ids with the object Type
        /// </summary>
        private readonly IdentifiableDictionary<IDataTypeFactory> dataTypeFactories = new IdentifiableDictionary<IDataTypeFactory>();
        private object lockObject = new object();

        #endregion Private members

        #region Public Functions 

        public IDataTypeFactory this[string id]
        {
            get
            {
                lock (this)
                {
                    // An id with no registered factory yields null, so callers must check the
                    // result or call HasFactory first.
                    IDataTypeFactory value = null;

                    // Get the type from the dictionary
                    bool hasFactory = dataTypeFactories.ContainsKey(id);

                    if (hasFactory)
                    {
                        value = this.dataTypeFactories[id];
                    }

                    return value;
                }
            }

            set
            {
                lock (this)
                {
                    // The key comes from value.Id, not from the index argument, so value must not
                    // be null.
                    this.dataTypeFactories[value.Id] = value;
                }
            }
        }

        public IDictionary<string, IDataTypeFactory> DataTypeFactories
        {
            get
            {
                lock (this)
                {
                    // This returns the live dictionary, so changes made through it reach the
                    // registry directly.
                    return this.dataTypeFactories;
                }
            }
        }

        public bool HasFactory(string typeName)
        {
            lock (this)
            {
                return this.dataTypeFactories.ContainsKey(typeName);
            }
        }

        public void Initialize(string folder)
        {
            lock (this)
            {
                dataTypeFactories.Add(new BooleanTypeFactory());
                dataTypeFactories.Add(new Int16TypeFactory());
                dataTypeFactories.Add(new UInt16TypeFactory());
                dataTypeFactories.Add(new Int32TypeFactory());
                dataTypeFactories.Add(new UInt32TypeFactory());
                dataTypeFactories.Add(new DoubleTypeFactory());
                dataTypeFactories.Add(new StringTypeFactory());
                dataTypeFactories.Add(new PairDoubleTypeFactory());
                dataTypeFactories.Add(new ListTypeFactory());
                dataTypeFactories.Add(new EnumTypeFactory());
                dataTypeFactories.Add(new CircularQueueTypeFactory());
                // Unlike the other built-in factories, this one is given the manager itself.
                dataTypeFactories.Add(new TypeDataTypeFactory(this));
                dataTypeFactories.Add(new RegisterTypeFactory());
                dataTypeFactories.Add(new Mixed.MixedTypeFactory());

                // Library factories are added after the built-in ones, and the folder scan keeps
                // only the first factory it sees for each id.
                IDictionary<string, IDataTypeFactory> initializationLibraryFactories = _GetFactoriesFromFolder(folder);
                // Add factories from library.
                foreach (IDataTypeFactory factory in initializationLibraryFactories.Values)
                {
                    dataTypeFactories.Add(factory);
                }
            }
        }

        #endregion Public Functions 

        public static Dictionary<string, IDataTypeFactory> _GetFactoriesFromFolder(string folder)
        {
            Dictionary<string, IDataTypeFactory> retVal = new Dictionary<string, IDataTypeFactory>();


            // Verification of validity of sent folder
            bool folderExists = Directory.Exists(folder);
            // A missing folder skips the scan and returns an empty dictionary. Otherwise only the
            // .dll files directly in the folder are read, not those in subfolders, in the order
            // the file system lists them, and that order decides which factory wins when two files
            // share an id.
            if (folderExists)
            {
                // Create the Directory Info to access.
                DirectoryInfo dirInfo = new DirectoryInfo(folder);
                // Get the asked files.
                FileInfo[] files = dirInfo.GetFiles("*.dll");

                IList<DataTypeFactory> curFileDataTypeFactories;
                bool sameIdExists;
                foreach (FileInfo file in files)
                {
                    // Get factories from lib,
                    curFileDataTypeFactories = _GetDataTypeFactories(file.FullName);

                    // Add assembly Descriptors to existing ones.
                    foreach (DataTypeFactory factory in curFileDataTypeFactories)
                    {
                        // Example: if a.dll and b.dll both define id "X", the factory from the
                        // file listed first stays and the other is dropped without notice.
                        sameIdExists = retVal.ContainsKey(factory.Id);
                        // Add if not existing yet.
                        if (!sameIdExists)
                        {
                            retVal.Add(factory.Id, factory);
                        }
                    }
                }
            }

            return retVal;
        }

        public static IList<DataTypeFactory> _GetDataTypeFactories(string assemblyPath)
        {
            List<DataTypeFactory> retVal = new List<DataTypeFactory>();

            Assembly assembly = null;
            // Check if the assembly is already loaded.
            Assembly[] arrayAssemblies = AppDomain.CurrentDomain.GetAssemblies();

            foreach (Assembly curAssembly in arrayAssemblies)
            {
                try
                {
                    // Location is compared with ordinal, case-sensitive string equality, so the
                    // same file given with other casing or as a relative path is not matched here.
                    bool locationEquality = curAssembly.Location.Equals(assemblyPath);
                    if (locationEquality)
                    {
                        assembly = curAssembly;
                        break;
                    }
                }
                catch
                {
                    // Some assemblies raise an exception for the location call; they are skipped.
                }
            }

            if (assembly == null)
            {
                // If not loaded yet, load it.
                assembly = Assembly.LoadFrom(assemblyPath);
            }

            // Gets all types in this dynamic library.

            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (Exception e)
            {
                // A failure to list the types, such as a dependency that cannot be resolved, is
                // rethrown as FactoryException carrying the assembly name and path.
                throw new FactoryException(assembly.ToString(), assemblyPath, e);
            }

            foreach (Type curType in types)
            {
                // Check if the new type derives from the requested class and is not abstract.
                bool isCorrectType = typeof(DataTypeFactory).IsAssignableFrom(curType);
                // Interfaces also report IsAbstract, so only concrete classes pass. Each one needs
                // a public parameterless constructor for CreateInstance; otherwise the exception
                // from that call leaves this method.
                if (isCorrectType && !curType.IsAbstract)
                {
                    object loadedAssemblyContainer = assembly.CreateInstance(curType.FullName);
                    retVal.Add(loadedAssemblyContainer as DataTypeFactory);
                }
            }

            return retVal;
        }
    }
}
