/*
 * Loads plugin instances from assembly files and reads XML attributes as aligned columns. The
 * folder scan passes each DLL path to the assembly loader. The loader reuses an assembly already
 * loaded in the current AppDomain from the same location, and otherwise loads it from the path. It
 * then creates one instance of each concrete type assignable to the requested type. The XML helper
 * returns, for each requested attribute name, a list with one entry per matching node, so the same
 * index in every list refers to the same node.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Globalization;

namespace RENLAVO.SysDev.Architecture
{
    public static class Utilities
    {
        /// <summary>
        /// Returns an empty list when the folder does not exist. Otherwise it appends the instances
        /// from each DLL in the order GetFiles returns them. Only the top directory is searched,
        /// since no SearchOption is passed.
        /// </summary>
        public static IList<ClassType> _GetInstantiatedClassTypesFromFolder<ClassType>(string folder, object[] constructorArguments)
            where ClassType : class
        {
            List<ClassType> instantiatedClassTypes = new List<ClassType>();

            bool bExist = Directory.Exists(folder);
            if (bExist)
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(folder);
                FileInfo[] dllFiles = directoryInfo.GetFiles("*.dll");
                IList<ClassType> classTypeInstancesFromassembly;
                foreach (FileInfo dllFile in dllFiles)
                {
                    classTypeInstancesFromassembly = _GetClassTypeInstancesFromAssembly<ClassType>(dllFile.FullName, constructorArguments);
                    foreach (ClassType classTypeInstance in classTypeInstancesFromassembly)
                    {
                        instantiatedClassTypes.Add(classTypeInstance);
                    }
                }
            }

            return instantiatedClassTypes;
        }


        /// <summary>
        /// typeName, when given, is compared with each type's full name and limits creation to that
        /// type. Null means every assignable concrete type is created.
        /// </summary>
        public static IList<ClassType> _GetClassTypeInstancesFromAssembly<ClassType>(string assemblyPath, object[] constructorArguments, string typeName = null)
            where ClassType : class
        {
            List<ClassType> instantiatedClassTypes = new List<ClassType>();

            Assembly assemblyInstance = null;

            // Location throws NotSupportedException for dynamic assemblies, so those are skipped
            // by the catch below.
            Assembly[] loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly assembly in loadedAssemblies)
            {
                try
                {
                    // This is an exact, case-sensitive string comparison. An equivalent path
                    // written differently does not match here and falls through to LoadFrom.
                    bool bEquals = assembly.Location.Equals(assemblyPath);
                    if (bEquals)
                    {
                        assemblyInstance = assembly;
                        break;
                    }
                }
                catch (NotSupportedException) //Assembly Location not supported in dynamic assemby
                {
                    continue;
                }
            }

            if (assemblyInstance == null)
            {
                assemblyInstance = Assembly.LoadFrom(assemblyPath); 
            }

            Type[] classTypes = null;
            try
            {
                // If GetTypes throws, classTypes stays null and the method returns an empty list.
                classTypes = assemblyInstance.GetTypes();
            }
            catch (Exception)
            {
            }

            if (classTypes != null)
            {
                bool bIsAssignable;
                object classTypeInstance;
                foreach (Type classType in classTypes)
                {
                    bIsAssignable = typeof(ClassType).IsAssignableFrom(classType);
                    // A named type restricts the creation to that type (all types are in one assembly).
                    if (bIsAssignable && !classType.IsAbstract && (typeName == null || classType.FullName == typeName))
                    {
                        // ignoreCase is false, so the full name must match exactly. The
                        // constructor is chosen to fit constructorArguments, and null arguments
                        // select the parameterless constructor.
                        classTypeInstance = assemblyInstance.CreateInstance(classType.FullName, false, BindingFlags.CreateInstance, null, constructorArguments, CultureInfo.InvariantCulture, null);
                        instantiatedClassTypes.Add(classTypeInstance as ClassType);
                    }
                }
            }


            return instantiatedClassTypes;
        }

        /// <summary>
        /// Example: for nodes &lt;a x="1"/&gt; and &lt;a/&gt; with names x and y, the result is x →
        /// ["1", null] and y → [null, null]. attributeNames must be distinct, because
        /// Dictionary.Add throws ArgumentException on a repeated key.
        /// </summary>
        public static IDictionary<string, IList<string>> _GetXmlNodeAttributesValues(XmlNode parentNode, string nodeName, params string[] attributeNames)
        {
            Dictionary<string, IList<string>> attributeValues = new Dictionary<string, IList<string>>();

            //First Initialize all the Lists !
            int howMany = attributeNames.Length;
            for (int count = 0; count < howMany; count++)
            {
                attributeValues.Add(attributeNames[count], new List<string>());
            }

            //List all the nodes
            XmlNodeList xmlNodes = parentNode.SelectNodes(nodeName);
            // nodeName is evaluated by the SelectNodes call above as an XPath expression relative
            // to parentNode. When no node matches, every list stays empty.
            int nodeIndex = 0;
            int nodeCount = xmlNodes.Count;
            XmlNode xmlNode;
            XmlAttributeCollection xmlAttributes;
            XmlAttribute xmlAttribute;
            string attributeName;
            for (nodeIndex = 0; nodeIndex < nodeCount; nodeIndex++)
            {
                xmlNode = xmlNodes[nodeIndex];
                xmlAttributes = xmlNode.Attributes;
                for (int attrCount = 0; attrCount < howMany; attrCount++)
                {
                    attributeName = attributeNames[attrCount];
                    xmlAttribute = xmlAttributes[attributeName];
                    // A missing attribute adds null rather than nothing, which keeps all lists the
                    // same length as the node list.
                    if (xmlAttribute != null)
                    {
                        attributeValues[attributeName].Add(xmlAttribute.Value);
                    }
                    else
                    {
                        attributeValues[attributeName].Add(null);
                    }
                }
            }

            return attributeValues;
        }
    }
}
