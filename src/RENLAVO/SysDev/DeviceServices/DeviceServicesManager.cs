using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace RENLAVO.SysDev.DeviceServices
{
    /// <summary>
    /// This class define the device services manager. It references and set the protocol services according to the active protocol
    /// </summary>
    public class DeviceServicesManager : IServiceOwner
    {
        /// <summary>
        /// Placeholders %1, %2 and %3 are replaced by the assembly name, the file path and the
        /// loader message.
        /// </summary>
        internal const string _EXCEPTION_ASSEMBLYGETTYPES = "Exception while trying to get types from assembly '%1' from file '%2' (%3)";

        /// <summary>
        /// Table which contains associations betewen protocol ids and assembly paths.
        /// The structure is : &lt;protocol id, &lt;service Id,assemblyPath&gt;&gt;.
        /// </summary>
        private readonly Dictionary<String, Dictionary<String, String>> protocolServicesAssemblies;

        /// <summary>
        /// Types of the services, by service id, as the optional "type" attribute of the definition names them.
        /// </summary>
        private readonly Dictionary<String, String> serviceTypes = new Dictionary<String, String>();

        /// <summary>
        /// Services manager from the Kernel.
        /// </summary>
        private readonly IServicesManager servicesManager;

        /// <summary>
        /// Architecture kernel.
        /// </summary>
        private readonly IKernel kernel;

        /// <summary>
        /// Current services created for the protocol which has been loaded.
        /// </summary>
        private ServicesCreated currentServices;

        /// <summary>
        /// Owning device.
        /// </summary>
        private IDeviceBrick associatedDevice;

        /// <summary>
        /// Structure for associating synchronous and asynchronous services by their id.
        /// </summary>
        private struct ServicesCreated
        {
            /// <summary>
            /// Asynchronous services.
            /// </summary>
            public List<AsynchronousService> asyncServices;

            /// <summary>
            /// Synchronous services.
            /// </summary>
            public List<SynchronousService> syncServices;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="kernel">Kernel instance.</param>
        /// <param name="currentDevice">Related device.</param>
        public DeviceServicesManager(IKernel kernel, IDeviceBrick currentDevice)
        {
            this.protocolServicesAssemblies = new Dictionary<String, Dictionary<string, string>>();
            this.servicesManager = kernel.ServicesManager;
            this.kernel = kernel;
            this.associatedDevice = currentDevice;
        }

        /// <summary>
        /// Cleans all related data.
        /// </summary>
        public void PrepareToRelease()
        {
            servicesManager.UnregisterServices(this);
            protocolServicesAssemblies.Clear();
        }

        /// <summary>
        /// Loads generic device services located in the DD.
        /// </summary>
        /// <param name="servicesByPath">Service ids indexed by the path of their assembly</param>
        /// <returns>Services created.</returns>
        private ServicesCreated LoadDeviceServices(IDictionary<string, List<string>> servicesByPath)
        {
            // The struct holds list references, so the loader below fills these same lists even
            // though the struct is passed by value.
            ServicesCreated result;
            result.syncServices = new List<SynchronousService>();
            result.asyncServices = new List<AsynchronousService>();

            foreach (KeyValuePair<string, List<string>> servicePathTerm in servicesByPath)
            {
                LoadProtocolDeviceServicesFromAssembly(servicePathTerm.Key, servicePathTerm.Value, result);
            }

            return result;
        }

        /// <summary>
        /// Loads the services from its assemblys, and adds them to the lists of services started.
        /// </summary>
        /// <param name="assemblyPath">Path of the assembly.</param>
        /// <param name="serviceIds">Service ids.</param>
        /// <param name="result">Total result that will be updated with the found services.</param>
        private void LoadProtocolDeviceServicesFromAssembly(string assemblyPath, IList<string> serviceIds, ServicesCreated result)
        {
            File.Exists(assemblyPath);

            Assembly assembly = null;

            foreach (Assembly currentAssembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                string fileName = String.Empty;
                try
                {
                    // Dynamic assemblies throw here and keep the empty name, so they never match.
                    fileName = currentAssembly.Location;
                }
                catch (NotSupportedException)
                {
                }
                
                bool sameAssembly = fileName.Equals(assemblyPath);

                if (sameAssembly)
                {
                    assembly = currentAssembly;
                    break;
                }
            }

            if (assembly == null)
                assembly = Assembly.LoadFrom(assemblyPath);

            Type[] types = null;

            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                string msg = _EXCEPTION_ASSEMBLYGETTYPES.Replace("%1", assembly.ToString()).Replace("%2", assemblyPath).Replace("%3", ex.Message);
                // Rethrown as TypeLoadException so the caller receives one message naming the
                // assembly and file.
                throw new TypeLoadException(msg);
            }

            foreach (Type type in types)
            { 
                bool isAsynchronous = typeof(AsynchronousService).IsAssignableFrom(type);
                bool isSynchronous = typeof(SynchronousService).IsAssignableFrom(type);

                if (isAsynchronous || isSynchronous)
                {
                    // Every concrete service type is instantiated with the device as its only
                    // constructor argument before its Id is checked, so each one needs that
                    // constructor even when it is not requested.
                    // When the definition names the types (all services in one assembly), only those are created.
                    if (!type.IsAbstract && (serviceTypes.Count == 0 || serviceTypes.ContainsValue(type.FullName)))
                    { 
                        Service serviceInstance = (Service)assembly.CreateInstance(type.FullName, false, BindingFlags.Public | BindingFlags.Instance, null, new object[] { this.associatedDevice }, CultureInfo.InvariantCulture, null);
                        // Requested ids with no matching type are ignored without any error.
                        if (serviceIds.Contains(serviceInstance.Id))
                        {
                            // A type deriving from both bases is counted as asynchronous.
                            if (isAsynchronous)
                            {
                                result.asyncServices.Add((AsynchronousService) serviceInstance);
                            }
                            else
                            {
                                result.syncServices.Add((SynchronousService) serviceInstance);
                            }
                        }
                    }
                }
            }
        }

         /// <summary>
        /// Loads services that are going to be associated to a device.
        /// </summary>
        /// <param name="deviceServicesDefinition">Xml doc with additional device services.</param>
        /// <param name="deviceId">The device id to check that no mistaken services are created.</param>
        public void LoadDeviceServicesDefinition(XmlElement deviceServicesDefinition, string deviceId)
        {
            if (deviceServicesDefinition != null)
            {
                foreach (XmlNode element in deviceServicesDefinition.ChildNodes)
                {
                    switch (element.Name)
                    {
                        case "Protocol":
                            LoadProtocolServices(element);
                            break;
                        case "NotProtocol":
                            LoadNotProtocolServices(element);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Read the services associated to the protocol.
        /// </summary>
        /// <param name="protocolServices">Node containing the xml element.</param>
        private void LoadProtocolServices(XmlNode protocolServices)
        {
            // A missing id, serviceId or assemblyPath attribute throws NullReferenceException.
            string protocolId = protocolServices.Attributes["id"].Value;

            string serviceId = null;
            string assemblyPath = null;

            Dictionary<string, string> servicesData = new Dictionary<string, string>();

            foreach (XmlNode service in protocolServices.ChildNodes)
            {
                if (service.NodeType != XmlNodeType.Element) continue;
                serviceId = service.Attributes["serviceId"].Value;
                assemblyPath = service.Attributes["assemblyPath"].Value;

                assemblyPath = kernel.GetFullAbsoluteBinPath(assemblyPath);
                if (service.Attributes["type"] != null)
                    serviceTypes[serviceId] = service.Attributes["type"].Value;

                // A service id repeated within the protocol, or the same protocol id defined
                // twice, throws ArgumentException.
                servicesData.Add(serviceId, assemblyPath);
            }

            protocolServicesAssemblies.Add(protocolId, servicesData);
        }

        /// <summary>
        /// Read the services which are not associated to the protocol.
        /// </summary>
        /// <param name="notProtocols">Node containing the xml element.</param>
        private void LoadNotProtocolServices(XmlNode notProtocols)
        {
            String serviceId = null;
            String assemblyPath = null;
            ServicesCreated createdServices;

            Dictionary<string, List<string>> identifiersByPath = new Dictionary<string, List<string>>();

            List<string> serviceIdentifiers;

            foreach (XmlNode service in notProtocols.ChildNodes)
            {
                if (service.NodeType != XmlNodeType.Element) continue;
                serviceId = service.Attributes["serviceId"].Value;
                assemblyPath = service.Attributes["assemblyPath"].Value;
                assemblyPath = kernel.GetFullAbsoluteBinPath(assemblyPath);
                if (service.Attributes["type"] != null)
                    serviceTypes[serviceId] = service.Attributes["type"].Value;

                if (identifiersByPath.ContainsKey(assemblyPath))
                {
                    serviceIdentifiers = identifiersByPath[assemblyPath];
                }
                else
                {
                    serviceIdentifiers = new List<string>();
                    identifiersByPath.Add(assemblyPath, serviceIdentifiers);
                }

                serviceIdentifiers.Add(serviceId);
            }

            createdServices.syncServices = new List<SynchronousService>();
            createdServices.asyncServices = new List<AsynchronousService>();

            foreach (KeyValuePair<string, List<string>> servicePathTerm in identifiersByPath)
            {
                LoadProtocolDeviceServicesFromAssembly(servicePathTerm.Key, servicePathTerm.Value, createdServices);
            }

            RegisterServices(createdServices);
        }

        /// <summary>
        /// Associates the services to the protocol provided. If the protocol id is not provided, it updates the services to null.
        /// </summary>
        /// <param name="protocolId">The protocol id.</param>
        /// <returns>True if the protocol is included into the available protocols provided after Load method is executed.</returns>
        public bool UpdateDeviceServices(string protocolId)
        {
            bool success = false;

            // Previous protocol services are always unregistered first, so an unknown protocol id
            // leaves none registered and returns false.
            if (protocolId != null && protocolId != String.Empty)
            {
                ClearCurrentServices();

                if (protocolServicesAssemblies.ContainsKey(protocolId))
                {
                    IDictionary<String, string> serviceAssemblies = protocolServicesAssemblies[protocolId];

                    IDictionary<String, List<String>> identifiersByPath = IndexByAssemblyPath(serviceAssemblies);

                    currentServices = LoadDeviceServices(identifiersByPath);

                    RegisterServices(currentServices);

                    success = true;
                }
            }
            else
            {
                ClearCurrentServices();
                success = true;
            }

            return success;
        }

        private void RegisterServices(ServicesCreated createdServices)
        {
            foreach (AsynchronousService service in createdServices.asyncServices)
            {
                servicesManager.RegisterAsynchronousService(service);
            }

            foreach (SynchronousService service in createdServices.syncServices)
            {
                servicesManager.RegisterSynchronousService(service);
            }
        }

        /// <summary>
        /// Indexes the assembly paths of the services.
        /// </summary>
        /// <param name="serviceAssemblies">The services with their assembly paths.</param>
        /// <returns>Dictionary with the assembly paths as indices and the collection of services id which are in that assembly as values.</returns>
        private IDictionary<string, List<string>> IndexByAssemblyPath(IDictionary<string, string> serviceAssemblies)
        {
            Dictionary<string, List<string>> result = new Dictionary<string, List<string>>();

            string serviceId;
            string assemblyPath;

            List<string> serviceIdentifiers;

            foreach (KeyValuePair<string, string> serviceAssembly in serviceAssemblies)
            {
                assemblyPath = serviceAssembly.Value;
                serviceId = serviceAssembly.Key;

                if (result.ContainsKey(assemblyPath))
                {
                    serviceIdentifiers = result[assemblyPath];
                }
                else
                {
                    serviceIdentifiers = new List<string>();
                    result.Add(assemblyPath, serviceIdentifiers);
                }

                serviceIdentifiers.Add(serviceId);
            }

            return result;
        }

        /// <summary>
        /// Clear the current services from the kernel.
        /// </summary>
        private void ClearCurrentServices()
        {
            if (currentServices.asyncServices != null)
            {
                foreach (AsynchronousService service in currentServices.asyncServices)
                {
                    servicesManager.UnregisterAsynchronousService(service.Id, associatedDevice);
                }

                currentServices.asyncServices.Clear();
            }

            if (currentServices.syncServices != null)
            {
                foreach (SynchronousService service in currentServices.syncServices)
                {
                    servicesManager.UnregisterSynchronousService(service.Id, associatedDevice);
                }

                currentServices.syncServices.Clear();
            }
        }
    }
}
