namespace ParametersManager.Valorizations
{
    using System;
    using System.Text;

    using ArchitectureLayer;
    using ArchitectureLayer.Architecture;
    using ArchitectureLayer.Architecture.ElementsProvider;

    using ParametersManager.Architecture;
    using ParametersManager.Valorizations.Attributes;


    /// <summary>
    /// Describes methods for managing path to architecture elements.
    /// </summary>
    public sealed class ElementPath
    {
        /// <summary>
        /// Name of the get existing attribute function.
        /// </summary>
        private const String _FunctionNameGetExistingAttribute = "GetExistingAttribute";

        /// <summary>
        /// Error message for can not retrieve attribute from full path.
        /// </summary>
        private const String _ErrorMsgCanNotRetrieveAttributeFromFullPath = "{0}-{1} : can not retrieve the attribute with full path \"{2}\".";

        /// <summary>
        /// Error message for can not retrieve attribute relative path from full path.
        /// </summary>
        private const String _ErrorMsgCanNotRetrieveAttributeRelativePathFromFullPath = "{0}-{1} : can not retrieve the attribute relative path from full path \"{2}\".";

        /// <summary>
        /// Error message for can not retrieve parameters manager from id.
        /// </summary>
        private const String _ErrorMsgCanNotRetrieveParametersManagerFromId = "{0}-{1} : can not retrieve the parameters manager with id \"{2}\".";

        /// <summary>
        /// Error message for can not retrieve parameters manager from full path.
        /// </summary>
        private const String _ErrorMsgCanNotRetrieveParametersManagerFromPath = "{0}-{1} : can not retrieve the parameters manager from attribute path \"{2}\".";

        public const String _IdSeparator = "#";

        public const String _PathSeparator = "|";

        public const String _DeviceElementIdentifier = "DEV";

        public const String _ModelElementIdentifier = "MDL";

        public const String _ConfigurationElementIdentifier = "CFG";

        public const String _GroupElementIdentifier = "GRP";

        public const String _AttributeElementIdentifier = "ATB";

        public const String _DataTypeElementIdentifier = "TYP";

        /// <summary>
        /// Gets the type of the element which the path refers to.
        /// </summary>
        /// <param name="myPath">The path to an element.</param>
        /// <returns>The type of the element which the path refers to.</returns>
        public static String _GetFirstElementType(String myPath)
        {
            // Returns an empty string when the first node has no "#" or begins with one; for
            // "Manager#Main|Group#A" it returns "Manager".
            String result = String.Empty;

            // Get first node of path.
            String firstNode = ElementPath._GetFirstNode(myPath);

            Int32 separatorPosition = firstNode.IndexOf("#");

            if (separatorPosition > 0)
            {
                result = firstNode.Substring(0, separatorPosition);
            }

            return result;
        }

        /// <summary>
        /// Gets the Id of the element which the path refers to.
        /// </summary>
        /// <param name="myPath">The path to an element.</param>
        /// <returns>The Id of the element which the path refers to.</returns>
        public static String _GetFirstElementId(String myPath)
        {
            String result = String.Empty;

            // Get first node of path.
            String firstNode = ElementPath._GetFirstNode(myPath);

            // For "Manager#Main" the id is "Main"; "Manager#" and "#Main" both give an empty
            // string.
            Int32 separatorPosition = firstNode.IndexOf("#");

            if (separatorPosition > 0)
            {
                Int32 idFirstPosition = separatorPosition + 1;

                if (idFirstPosition < firstNode.Length)
                {
                    result = firstNode.Substring(idFirstPosition);
                }
            }

            return result;
        }

        /// <summary>
        /// Creates a node of path from element type and element id.
        /// </summary>
        /// <param name="elementType">Type of the element.</param>
        /// <param name="elementId">Id of the element.</param>
        /// <returns>The node of path.</returns>
        public static String _CreateNode(String elementType, String elementId)
        {
            // Inverse of _GetFirstElementType and _GetFirstElementId: for "Manager" and "Main" it
            // returns "Manager#Main".
            StringBuilder builder = new StringBuilder(elementType);
            builder.Append("#");
            builder.Append(elementId);
            return builder.ToString();
        }

        /// <summary>
        /// Gets the first node of path.
        /// </summary>
        /// <param name="myPath">The path.</param>
        /// <returns>The first node of path.</returns>
        public static String _GetFirstNode(String myPath)
        {
            String result = String.Empty;

            // A path that begins with "|" gives an empty string, because the separator is found at
            // position 0.
            Int32 separatorPosition = myPath.IndexOf("|");

            if (separatorPosition > 0)
            {
                result = myPath.Substring(0, separatorPosition);
            }
            else if (separatorPosition < 0)
            {
                // A path with no "|" is a single node and is returned whole.
                result = myPath;
            }

            return result;
        }

        /// <summary>
        /// Removes the first node of path.
        /// </summary>
        /// <param name="myPath">The path.</param>
        /// <returns>The path without its first node.</returns>
        public static String _RemoveFirstNode(String myPath)
        {
            String result = String.Empty;

            // The path is cut at the first "|" only: "A#1|B#2|C#3" gives "B#2|C#3"; a path with no
            // separator, or ending in one, gives an empty string.
            Int32 separatorPosition = myPath.IndexOf("|");

            if (separatorPosition >= 0)
            {
                Int32 nodeFirstPosition = separatorPosition + 1;

                if (nodeFirstPosition < myPath.Length)
                {
                    result = myPath.Substring(nodeFirstPosition);
                }
            }

            return result;
        }

        /// <summary>
        /// Creates a path from nodes.
        /// </summary>
        /// <param name="nodes">Nodes of the path.</param>
        /// <returns>The path.</returns>
        public static String _CreatePathFromNodes(params String[] nodes)
        {
            StringBuilder result = new StringBuilder();

            // An empty array gives an empty string, and one node gives that node unchanged; nodes
            // "A#1" and "B#2" give "A#1|B#2".
            Int32 lastIndex = nodes.Length - 1;
            for (Int32 index = 0; index <= lastIndex; index++)
            {
                result.Append(nodes[index]);

                if (index < lastIndex)
                {
                    result.Append("|");
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Concatenate two paths.
        /// </summary>
        /// <param name="pathStart">Path to start with.</param>
        /// <param name="pathEnd">Path to end with.</param>
        /// <returns>The concatenation of the two paths.</returns>
        public static String _ConcatenatePaths(String pathStart, String pathEnd)
        {
            StringBuilder builder = new StringBuilder(pathStart);
            // The separator is always added, even when either part is empty, so an empty pathEnd
            // leaves a trailing "|".
            builder.Append("|");
            builder.Append(pathEnd);

            return builder.ToString();
        }

        /// <summary>
        /// Builds a new path to an element from its parent path, element type and element Id.
        /// </summary>
        /// <param name="parentPath">The path leading to the parent element.</param>
        /// <param name="elementType">The type of the element.</param>
        /// <param name="elementId">The Id of the element.</param>
        /// <returns>The path to the element.</returns>
        public static String _CreatePath(String parentPath, String elementType, String elementId)
        {
            // Equal to concatenating parentPath with _CreateNode(elementType, elementId).
            StringBuilder builder = new StringBuilder(parentPath);
            builder.Append("|");
            builder.Append(elementType);
            builder.Append("#");
            builder.Append(elementId);
            return builder.ToString();
        }

        /// <summary>
        /// Gets the existing attribute indexed by a full path.
        /// </summary>
        /// <param name="attributeFullPath">Self standing path to an attribute.</param>
        /// <param name="kernel">The kernel giving access to architecture elements.</param>
        /// <returns>The existing attribute if it exists, null otherwise.</returns>
        public static IAttribute GetExistingAttribute(String attributeFullPath, IKernel kernel)
        {
            IAttribute myAttribute = null;

            ElementsProvider myElementsProvider = kernel.ElementsProvider;

            // The first node names the parameters manager; the rest of the path is looked up
            // inside that manager.
            String paramManagerFullpath = ElementPath._GetFirstNode(attributeFullPath);

            Boolean ok = !String.IsNullOrEmpty(paramManagerFullpath);

            // If path reaches a parameters manager.
            if (ok)
            {
                // Checks presence before GetElement, so an unknown manager path gives null instead
                // of whatever GetElement would do.
                Boolean managerExists = kernel.ElementsProvider.ContainsElement(paramManagerFullpath);
                if (managerExists)
                {
                    ParametersManagerBrick myPManagerBrick = myElementsProvider.GetElement<ParametersManagerBrick>(paramManagerFullpath);

                    if (myPManagerBrick != null)
                    {
                        // Extracts from attribute paths the part which is relative to the parameters manager.
                        String attributeLogicalPath = ElementPath._RemoveFirstNode(attributeFullPath);

                        ok = !String.IsNullOrEmpty(attributeLogicalPath);

                        // If path reaches the attribute.
                        if (ok)
                        {
                            // A found element that is not an IAttribute also gives null, because
                            // of the "as" cast.
                            myAttribute = myPManagerBrick.GetElement(attributeLogicalPath) as IAttribute;
                        }
                    }
                }
            }

            return myAttribute;
        }

        /// <summary>
        /// Gets the existing attribute indexed by a full path.
        /// </summary>
        /// <param name="attributeFullPath">Self standing path to an attribute.</param>
        /// <param name="kernel">The kernel giving access to architecture elements.</param>
        /// <returns>The existing attribute if it exists, null otherwise.</returns>
        public static IAttribute GetAttribute(String attributeFullPath, IKernel kernel)
        {
            IAttribute myAttribute = null;

            ElementsProvider myElementsProvider = kernel.ElementsProvider;

            // Same lookup as GetExistingAttribute; a missing manager or a missing attribute both
            // give null.
            String paramManagerFullpath = ElementPath._GetFirstNode(attributeFullPath);

            Boolean ok = !String.IsNullOrEmpty(paramManagerFullpath);

            // If path reaches a parameters manager.
            if (ok)
            {
                Boolean managerExists = myElementsProvider.ContainsElement(paramManagerFullpath);
                if (managerExists)
                {
                    ParametersManagerBrick myPManagerBrick = myElementsProvider.GetElement<ParametersManagerBrick>(paramManagerFullpath);

                    if (myPManagerBrick != null)
                    {
                        // Extracts from attribute paths the part which is relative to the parameters manager.
                        String attributeLogicalPath = ElementPath._RemoveFirstNode(attributeFullPath);

                        ok = !String.IsNullOrEmpty(attributeLogicalPath);

                        // If path reaches the attribute.
                        if (ok)
                        {
                            myAttribute = myPManagerBrick.GetElement(attributeLogicalPath) as IAttribute;
                        }
                    }
                }
            }

            return myAttribute;
        }
    }
}
