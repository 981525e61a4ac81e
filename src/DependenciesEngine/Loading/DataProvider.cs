using System;
using System.Collections.Generic;
using ParametersManager.Architecture;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Operations;
using ParametersManager.Valorizations.Attributes;
using System.Xml;

namespace DependenciesEngine.Loading
{
    /// <summary>
    /// This class holds the different elements required  by the Dependencies Engine to link application through  business links. 
    /// It allows us to register parameters managers containing attributes and constants and provides methods to get thoses attributes.
    /// It also allows us to operations, such as equality, sum or multiplication, that are defined by the provider of parameter managers.
    /// So it holds a reference on the operations which are supported by the type managers.
    /// </summary>
    class DataProvider
    {
        /// <summary>
        /// We define attributes providers that are registered into the dependency engine so that we can return an attribute without browsing the whole set of registered providers
        /// at each call of GetAttribute() method.
        /// </summary>
        private readonly Dictionary<string, IParametersManagerPort> attributeProviders;

        /// <summary>
        /// This dictionnary registers the lists of providers an operation can register. This operation is identified by its name and the types of its arguments.
        /// The entries are :
        /// - operation name : string
        /// - operation providers by signature : Dictionary of OperationSignature to List of IParametersManagerPort
        /// </summary>
        private readonly Dictionary<string, Dictionary<OperationSignature, List<IParametersManagerPort>>> operationProviders;

        /// <summary>
        /// This dictionnary registers constants providers.
        /// The entries are :
        /// - constant type : string
        /// - list of constant providers : List of IParametersManagerPort
        /// </summary>
        private readonly Dictionary<string, List<IParametersManagerPort>> constantProviders;

        public DataProvider()
        {
            constantProviders = new Dictionary<string, List<IParametersManagerPort>>();
            attributeProviders = new Dictionary<string, IParametersManagerPort>();
            operationProviders = new Dictionary<string, Dictionary<OperationSignature, List<IParametersManagerPort>>>();
        }

        /// <summary>
        /// The attribute providers are registered so that we can make a direct call to the parameters manager which owns the requested attribute when a dependency is loaded.
        /// </summary>
        /// <param name="attributeProvider">The attribute provider we want to add in the pool</param>
        public void RegisterAttributeProvider(IParametersManagerPort attributeProvider)
        {
            // Add throws on a duplicate PMId, so registering the same provider twice fails before
            // any constant, operation or event wiring happens.
            attributeProviders.Add(attributeProvider.PMId, attributeProvider);
            RegisterConstantProvider(attributeProvider);
            RegisterOperationProvider(attributeProvider);
            // Subscribing after the initial registration keeps constantProviders in step with
            // types the provider adds or removes later.
            attributeProvider.TypesAdded += OnTypeAdded;
            attributeProvider.TypesRemoved += OnTypeRemoved;
        }

        /// <summary>
        /// A provider is appended once per supported type; a null SupportedTypes list registers
        /// nothing.
        /// </summary>
        private void RegisterConstantProvider(IParametersManagerPort constantProvider)
        {
            IList<string> supportedTypes = constantProvider.SupportedTypes;
            if (supportedTypes != null)
            {
                foreach (string type in supportedTypes)
                {
                    if (constantProviders.ContainsKey(type))
                    {
                        constantProviders[type].Add(constantProvider);
                    }
                    else
                    {
                        List<IParametersManagerPort> list = new List<IParametersManagerPort>();
                        list.Add(constantProvider);
                        constantProviders.Add(type, list);
                    }
                }
            }
        }

        /// <summary>
        /// Emptied type entries are collected and removed after the loop, because removing keys
        /// while enumerating the dictionary would throw.
        /// </summary>
        private void UnregisterConstantProvider(IParametersManagerPort constantProvider)
        {
            bool found = false;
            List<string> keysToRemove = new List<string>();

            foreach (KeyValuePair<string, List<IParametersManagerPort>> keyPair in constantProviders)
            {
                found = false;
                foreach (IParametersManagerPort port in keyPair.Value)
                {
                    if (port == constantProvider)
                    {
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    keyPair.Value.RemoveAll(p => p == constantProvider);
                    if (keyPair.Value.Count == 0)
                    {
                        keysToRemove.Add(keyPair.Key);
                    }
                }
            }
            foreach (string key in keysToRemove)
            {
                constantProviders.Remove(key);
            }
        }

        /// <summary>
        /// Providers are grouped per operation name, then under the first stored signature that
        /// SupportsSignature accepts, so compatible signatures share one provider list.
        /// </summary>
        private void RegisterOperationProvider(IParametersManagerPort operationProvider)
        {
            IList<OperationSignature> supportedDependencyOperations = operationProvider.SupportedOperations;
            string operationName;
            Dictionary<OperationSignature, List<IParametersManagerPort>> subDictionnary;
            List<IParametersManagerPort> operationProvidersList = null;
            if (supportedDependencyOperations != null)
            {
                foreach (OperationSignature operation in supportedDependencyOperations)
                {
                    operationName = operation.Name;
                    if (operationProviders.ContainsKey(operationName))
                    {
                        subDictionnary = operationProviders[operationName];
                    }
                    else
                    {
                        subDictionnary = new Dictionary<OperationSignature, List<IParametersManagerPort>>();
                        operationProviders.Add(operationName, subDictionnary);
                    }
                    // Reset for each operation so a match from the previous signature is not
                    // reused.
                    operationProvidersList = null;
                    foreach (OperationSignature registeredSignature in subDictionnary.Keys)
                    {
                        // A signature shared by several providers is its own key, even where it
                        // does not support its own arguments (the mixed comparison signatures).
                        if (registeredSignature == operation || operation.SupportsSignature(registeredSignature))
                        {
                            operationProvidersList = subDictionnary[registeredSignature];
                            break;
                        }
                    }
                    if (operationProvidersList == null)
                    {
                        operationProvidersList = new List<IParametersManagerPort>();
                        // The first signature seen for a compatible group becomes the key that
                        // later signatures are matched against.
                        subDictionnary.Add(operation, operationProvidersList);
                    }

                    operationProvidersList.Add(operationProvider);
                }
            }
        }

        /// <summary>
        /// Empty signature lists and then empty operation names are pruned in separate passes after
        /// enumeration, since neither dictionary can be modified while it is being iterated.
        /// </summary>
        private void UnregisterOperationProvider(IParametersManagerPort operationProvider)
        {
            List<string> operationKeysToRemove = new List<string>();
            List<OperationSignature> signatureToRemove = new List<OperationSignature>();
            List<IParametersManagerPort> operationParametersManagerPort = null;
            foreach (KeyValuePair<string, Dictionary<OperationSignature, List<IParametersManagerPort>>> operationKeyValuePair in operationProviders)
            {
                signatureToRemove.Clear();
                foreach (KeyValuePair<OperationSignature, List<IParametersManagerPort>> signatureKeyValuePair in operationKeyValuePair.Value)
                {
                    operationParametersManagerPort = signatureKeyValuePair.Value;
                    if (operationParametersManagerPort.Contains(operationProvider))
                    {
                        operationParametersManagerPort.RemoveAll(p => Equals(p, operationProvider));
                        if (operationParametersManagerPort.Count == 0)
                        {
                            //line is empty it will be removed afterwards to avoid heavy recursion
                            signatureToRemove.Add(signatureKeyValuePair.Key);
                        }
                    }
                }
                foreach (OperationSignature signature in signatureToRemove)
                {
                    operationKeyValuePair.Value.Remove(signature);
                }
                if (operationKeyValuePair.Value.Count == 0)
                {
                    operationKeysToRemove.Add(operationKeyValuePair.Key);
                }
            }
            foreach (string key in operationKeysToRemove)
            {
                operationProviders.Remove(key);
            }
        }

        /// <summary>
        /// Reverses RegisterAttributeProvider; an unknown PMId is tolerated and the constant,
        /// operation and event cleanup still runs.
        /// </summary>
        public void UnregisterAttributeProvider(IParametersManagerPort attributesProvider)
        {
            string key = attributesProvider.PMId;
            if (attributeProviders.ContainsKey(key))
            {
                attributeProviders.Remove(key);
            }

            UnregisterConstantProvider(attributesProvider);

            UnregisterOperationProvider(attributesProvider);

            attributesProvider.TypesAdded -= OnTypeAdded;
            attributesProvider.TypesRemoved -= OnTypeRemoved;
        }

        /// <summary>
        /// A type already registered gets the sender appended, so the same provider can appear
        /// twice in a list if it announces a type it already had.
        /// </summary>
        private void OnTypeAdded(IParametersManagerPort sender, IList<string> types)
        {
            List<IParametersManagerPort> providersList = null;
            foreach (string type in types)
            {
                if (constantProviders.ContainsKey(type))
                {
                    providersList = constantProviders[type];
                }
                else
                {
                    providersList = new List<IParametersManagerPort>();
                    constantProviders.Add(type, providersList);
                }
                providersList.Add(sender);
            }
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for a type that has no entry.
        /// </summary>
        private void OnTypeRemoved(IParametersManagerPort sender, IList<string> types)
        {
            IList<IParametersManagerPort> typeProviders;
            foreach (string type in types)
            {
                typeProviders = constantProviders[type];
                // When only one provider is left, the whole entry is dropped without checking that
                // it is the sender.
                if (typeProviders.Count == 1)
                {
                    constantProviders.Remove(type);
                }
                else
                {
                    typeProviders.Remove(sender);
                }
            }
        }

        /// <summary>
        /// Returns null when no registered signature accepts the argument types; the first provider
        /// in the matching list is the one asked for the operation.
        /// </summary>
        public IOperation GetOperation(string operationName, params IDataType[] argumentTypes)
        {
            IOperation operation = null;
            IParametersManagerPort provider = null;
            Dictionary<OperationSignature, List<IParametersManagerPort>> operationProvidersList;
            OperationSignature opSignature = new OperationSignature(operationName, argumentTypes);
            if (operationProviders.ContainsKey(operationName))
            {
                operationProvidersList = operationProviders[operationName];
                foreach (KeyValuePair<OperationSignature, List<IParametersManagerPort>> providerPair in operationProvidersList)
                {
                    if (providerPair.Key.SupportsSignature(opSignature))
                    {
                        // Lists stored in the dictionary are never empty, because emptied entries
                        // are removed on unregister.
                        provider = providerPair.Value[0];
                        break;
                    }
                }
            }
            if (provider != null)
            {
                operation = provider.GetOperation(opSignature);
            }
            return operation;
        }

        /// <summary>
        /// Throws XmlException because callers are parsing a rule file, so an unknown provider id
        /// is reported as a bad document.
        /// </summary>
        public IAttribute GetAttribute(string providerId, string attributePath)
        {
            if (!attributeProviders.ContainsKey(providerId))
            {
                throw new XmlException("Unknown attribute provider : '" + providerId + "'");
            }

            return attributeProviders[providerId].GetAttribute(attributePath);
        }

        public IAttribute GetConstant(string typeId, string value)
        {
            if (!constantProviders.ContainsKey(typeId))
            {
                throw new XmlException("Unknown constant provider for this type : '" + typeId + "'");
            }

            // When several providers support a type, the first one registered builds the constant.
            return constantProviders[typeId][0].BuildConstantAttribute(value, typeId);
        }
    }
}
