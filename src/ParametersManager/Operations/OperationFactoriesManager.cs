using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Tools;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Operations.BinaryLogic;
using ParametersManager.Operations.Comparison;
using ParametersManager.Operations.Conversions;
using ParametersManager.Operations.List;
using ParametersManager.Operations.Operations;
using ParametersManager.Operations.UnaryLogic;

namespace ParametersManager.Operations
{
    /// <summary>
    /// This structure maintains the translation between OperationSignatures that the framework supports and spects, and their associated Operation factory.
    /// </summary>
    public sealed class OperationFactoriesManager
    {
        /// <summary>
        /// Maps each registered signature to the factory that creates its operations. Built-in
        /// factories are added first; signatures from folder libraries come after them.
        /// </summary>
        private readonly Dictionary<OperationSignatureBase, OperationFactory> operationFactories = new Dictionary<OperationSignatureBase, OperationFactory>();
        
        /// <summary>
        /// Call this only once. A second call adds the built-in signatures again, and
        /// Dictionary.Add throws on a duplicate key.
        /// </summary>
        public void Initialize(String folder)
        {
            //We first add the factories that maintain the default built-in operations.
            BinaryLogicOperationFactory blof = new BinaryLogicOperationFactory();
            UnaryLogicOperationFactory ulof = new UnaryLogicOperationFactory();
            OperationOperationFactory oof = new OperationOperationFactory();
            ComparisonOperationfactory cof = new ComparisonOperationfactory();
            ListOperationsFactory lof = new ListOperationsFactory();
            ConversionOperationsFactory nof = new ConversionOperationsFactory();
            AddOperationFactory(blof);
            AddOperationFactory(ulof);
            AddOperationFactory(oof);
            AddOperationFactory(cof);
            AddOperationFactory(lof);
            AddOperationFactory(nof);

            //Then we add the new operations that come from the extension libraries placed in the given folder.
            Dictionary<OperationSignatureBase, OperationFactory> factories = GetFactoriesFromFolder(folder);
            // GetFactoriesFromFolder has already dropped any signature that a built-in or
            // earlier-loaded one supports, so this Add does not collide with a key from the
            // built-in factories.
            foreach (KeyValuePair<OperationSignatureBase, OperationFactory> kvp in factories)
                operationFactories.Add(kvp.Key, kvp.Value);
            //The procedure of loading the extension libraries is done after all this to prevent the possible overridding of the default operations.
        }

        /// <summary>
        /// Loads Operation Factories from dll in the given folder
        /// </summary>
        /// <returns></returns>
        public Dictionary<OperationSignatureBase, OperationFactory> GetFactoriesFromFolder(String folder)
        {
            //Dictionnary of factories, based on the first operation signature insserted
            Dictionary<OperationSignatureBase, OperationFactory> operationFactoriesFromFolder = new Dictionary<OperationSignatureBase, OperationFactory>();

            // A missing folder is not an error. Only the built-in operations are registered in
            // that case.
            if (Directory.Exists(folder))
            {
                DirectoryInfo operationsDirectory = new DirectoryInfo(folder);
                //We scan the operations directory, but we don't load dynamically link libraries that aren't .NET assemblies
                FileInfo[] operationsLibraries = operationsDirectory.GetFiles("*.dll");

                //We load extension libraries
                foreach (FileInfo library in operationsLibraries)
                {
                    // Throws FactoryException when the types of a library cannot be read. Nothing
                    // here catches it, so one bad dll stops the whole load.
                    IList<OperationFactory> factories = _GetOperationFactories(library.FullName);
                    foreach (OperationFactory factory in factories)
                    {
                        //Check if there are new signatures to add
                        IList<OperationSignatureBase> signatures = factory.GetOperationSignatures();
                        foreach (OperationSignatureBase operationSignature in signatures)
                        {
                            //indicates if the current operation is already supported
                            Boolean operationSupported = false;
                            // A signature is skipped if any already registered signature supports
                            // it. The first library in GetFiles order wins, and later duplicates
                            // are dropped silently.
                            foreach (OperationSignatureBase registeredOperationSignature in operationFactories.Keys)
                            {
                                if (registeredOperationSignature.SupportsSignature(operationSignature))
                                {
                                    operationSupported = true;
                                    break;
                                }
                            }

                            //If operation isn't supported by default signatures (OperationOperation for example)
                            if (!operationSupported)
                            {
                                foreach (OperationSignatureBase registeredOperationSignature in operationFactoriesFromFolder.Keys)
                                {
                                    if (registeredOperationSignature.SupportsSignature(operationSignature))
                                    {
                                        operationSupported = true;
                                        break;
                                    }
                                }
                            }

                            //If operation isn't supported by factories, we add it to the factory list
                            if (!operationSupported)
                            {
                                // The factory is stored once per new signature, so one factory can
                                // appear under several keys.
                                operationFactoriesFromFolder.Add(operationSignature, factory);
                            }
                        }
                    }
                }
            }

            return operationFactoriesFromFolder;
        }

        /// <summary>
        /// Dictionary.Add throws if two built-in factories declare the same signature key.
        /// </summary>
        private void AddOperationFactory(OperationFactory operationFactory)
        {
            foreach (OperationSignatureBase signature in operationFactory.GetOperationSignatures())
                operationFactories.Add(signature, operationFactory);
        }

        /// <summary>
        /// Returns a new instance of the specified operation from the correct factory (this implies the specified operation signature)
        /// </summary>
        public IOperation GetOperation(OperationSignature signature)
        {
            //supports returns true only for supports a signature identical to... The signatures parameters types need to be strictly equal,
            //thus we can't return the correct factory. That's why we have to iterate through factories collection in order to retrieve
            //the factory which lets us creating this operation.
            Operation op = null;
            // Dictionary enumeration order is not defined. If more than one key supports the
            // signature, which factory answers is not fixed.
            foreach (KeyValuePair<OperationSignatureBase, OperationFactory> kv in operationFactories)
            {
                Boolean supports = kv.Key.SupportsSignature(signature);
                if (supports)
                {
                    op = kv.Value.GetNewOperation(signature);
                    break;
                }
            }
            // Null when no registered signature supports the requested one.
            return op;
        }

        /// <summary>
        /// Returns the list of supported operations
        /// </summary>
        public IList<OperationSignature> GetSupportedOperations()
        {
            List<OperationSignature> supportedOperations = new List<OperationSignature>();
            foreach (OperationSignatureBase key in operationFactories.Keys)
                supportedOperations.Add(key);
            return supportedOperations;
        }


        /// <summary>
        /// Retrieves all factories that are defined as Public in an external library. The path to the external library is passed as first and unique parameter.
        /// For each factory, an instance is created and put in the result list.
        /// </summary>
        /// <returns>The list of OperationFactory instances that were defined in the external assembly.</returns>
        /// <exception cref="FactoryException">If something goes wrong while trying to instantiate the factories</exception>
        public static IList<OperationFactory> _GetOperationFactories(String assemblyPath)
        {
            List<OperationFactory> factories = new List<OperationFactory>();
            Assembly assem = null;
            // Reuses an assembly that is already loaded from the same path, so the same file is
            // not loaded a second time.
            foreach (Assembly currentassem in AppDomain.CurrentDomain.GetAssemblies())
            {
                try
                {
                    // The path compare is exact and case-sensitive. A differently written path to
                    // the same file leads to LoadFrom.
                    if (currentassem.Location.Equals(assemblyPath))
                    {
                        assem = currentassem;
                        break;
                    }
                }
                catch
                {
                    //Some assemblies (such as dynamically created ones) throw an exception when we try to access to their Location property.
                    //Thus, we catch the exception, silently, and continue the for loop.
                }
            }
            if (assem == null)  //if we didn't find the already loaded assembly
                assem = Assembly.LoadFrom(assemblyPath);
            Type[] types;
            try
            {
                // GetTypes throws ReflectionTypeLoadException when a dependency cannot be
                // resolved. That exception is wrapped here together with the path.
                types = assem.GetTypes();
            }
            catch (Exception e)
            {
                throw new FactoryException(assem.ToString(), assemblyPath, e);
            }
            foreach (Type ty in types)
            {
                Boolean isOperationFactory = typeof(OperationFactory).IsAssignableFrom(ty);  //has to satisfy a is-a-kinde-of-relationship with the OperationFactory class
                // Interfaces are also abstract, so they are excluded as well.
                if (isOperationFactory && !ty.IsAbstract)    //has to be instantiable
                {
                    // CreateInstance needs a public parameterless constructor. If it returns null,
                    // a null entry is added to the list.
                    Object createdInstance = assem.CreateInstance(ty.FullName);
                    factories.Add(createdInstance as OperationFactory);
                }
            }
            return factories;
        }
    }
}
