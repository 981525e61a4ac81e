using System;
using System.Collections.Generic;

namespace ArchitectureLayer.Architecture.ElementsProvider
{
	/// <summary>
	/// Elements getter
	/// </summary>
	public class ElementsProvider
	{
		/// <summary>
		/// Dictionary of instances by type
		/// </summary>
        readonly Dictionary<Type, List<IAccessible>> elementsByType;

	    /// <summary>
		/// Dictionary of instances by Id
		/// </summary>
        readonly Dictionary<string, IAccessible> elementsById;

		/// <summary>
		/// Dictionary of instances by Family
		/// </summary>
        readonly Dictionary<string, List<IAccessible>> elementsByFamily;

        /// <summary>
        /// Construct an ElementProvider
        /// </summary>
		public ElementsProvider()
		{
			elementsById = new Dictionary<string, IAccessible>();

			elementsByFamily = new Dictionary<string, List<IAccessible>>();

			elementsByType = new Dictionary<Type, List<IAccessible>>();
		}

        /// <summary>
        /// Register element
        /// </summary>
		public void RegisterElement(string objectId, IAccessible objectToRegister)
		{
			// Registers by type first. If the id is already taken, Add then throws, leaving the
			// element in the type index.
			RegisterByType(objectToRegister);
			elementsById.Add(objectId, objectToRegister);
		}

        /// <summary>
        /// Register element
        /// </summary>
        /// <param name="elementId">Id of the element</param>
        /// <param name="elementToRegister">The element</param>
        /// <param name="familiesName">Families of the element</param>
		public void RegisterElement(string elementId, IAccessible elementToRegister, IEnumerable<string> familiesName)
		{
			RegisterElement(elementId, elementToRegister);
		
			// A null families list is allowed and registers the element by id and type only.
			if(familiesName != null)
			{
				foreach (string currentName in familiesName)
				{
					List<IAccessible> currentElementlist;
					if(!elementsByFamily.ContainsKey(currentName))
					{
						currentElementlist = new List<IAccessible>();
						elementsByFamily.Add(currentName,currentElementlist);
					}
					else
					{
						currentElementlist = elementsByFamily[currentName];
					}
					// A family name repeated in the list adds the element twice to that family.
					currentElementlist.Add(elementToRegister);
				}
			}
		}

		/// <summary>
		/// Indexes the element under its concrete type, every base type up to Object, and every
		/// interface. GetElements&lt;T&gt; can therefore query with any of them.
		/// </summary>
		private void RegisterByType(IAccessible elementToRegister)
		{
            Type type = elementToRegister.GetType();
			RegisterByType(elementToRegister, type);
		}

		private void RegisterByType(IAccessible elementToRegister, Type type)
		{
			List<IAccessible> list = null;
			if (elementsByType.ContainsKey(type))
			{
				list = elementsByType[type];
			}
			else
			{
				list = new List<IAccessible>();
				elementsByType.Add(type, list);
			}

			// The Contains check stops the recursion repeating work for interfaces reached along
			// several paths. For example, an interface implemented by both a class and its base is
			// listed once.
			if (!list.Contains(elementToRegister))
			{
				list.Add(elementToRegister);

				if (type.BaseType != null)
					RegisterByType(elementToRegister, type.BaseType);

				Type[] types = type.GetInterfaces();
				foreach (Type currentType in types)
				{
					RegisterByType(elementToRegister, currentType);
				}
			}
		}

	    /// <summary>
	    /// Remove an element
	    /// </summary>
		public void UnregisterElement(string elementId)
		{
			// Throws KeyNotFoundException for an unknown id.
			IAccessible founded = elementsById[elementId];

			UnregisterElementFromId(elementId);

			UnregisterElementFromFamily(founded);

			Type type = founded.GetType();
            List<IAccessible> list = elementsByType[type];
			UnregisterByType(founded, type);
		}

		private void UnregisterElementFromId(string elementId)
		{
			elementsById.Remove(elementId);
		}

        private void UnregisterElementFromFamily(IAccessible toUnregister)
		{
            // Empty family keys are collected and removed after the loop, because removing them
            // while enumerating the dictionary would throw.
            List<string> emptyList = new List<string>();
            List<IAccessible> elementList = null;
			foreach (KeyValuePair<string, List<IAccessible>> pair in elementsByFamily)
			{
				if (pair.Value.Contains(toUnregister))
				{
					elementList = pair.Value;
					elementList.Remove(toUnregister);
					if(elementList.Count == 0)
					{
						emptyList.Add(pair.Key);
					}
				}
			}
			foreach (string currentName in emptyList)
			{
				elementsByFamily.Remove(currentName);
			}
		}

		private void UnregisterByType(IAccessible toUnregister, Type type)
		{
			if(elementsByType.ContainsKey(type))
			{
                List<IAccessible> list = elementsByType[type];
				// An element is removed from base and interface lists only if it was in this
				// type's list. This mirrors the registration walk, so partly indexed elements can
				// be left behind.
				if(list.Contains(toUnregister))
				{
					list.Remove(toUnregister);
					if(list.Count == 0)
					{
						elementsByType.Remove(type);
					}

					if (type.BaseType != null)
						UnregisterByType(toUnregister, type.BaseType);

					Type[] types = type.GetInterfaces();
					foreach (Type currentType in types)
					{
						UnregisterByType(toUnregister, currentType);
					}
				}
			}
		}

		/// <summary>
		/// Gets an element by his Id
		/// </summary>
		/// <typeparam name="T">Type of the element</typeparam>
		/// <param name="elementInstanceId">Id of the element</param>
		/// <returns>>The instance</returns>
		public T GetElement<T>(string elementInstanceId) where T : IAccessible
		{
            // Unlike the non-generic overload, this throws for an unknown id, and throws
            // InvalidCastException if the element is not a T.
            IAccessible found = elementsById[elementInstanceId];
			return (T)found;
		}

		/// <summary>
		/// Gets an element by his Id
		/// </summary>
		/// <param name="elementInstanceId">Id of the element</param>
		/// <returns>>The instance</returns>
		public IAccessible GetElement(string elementInstanceId)
		{
            IAccessible element = null;
            if (elementsById.ContainsKey(elementInstanceId))
            {
                element = elementsById[elementInstanceId];
            }
			return element;
		}

		/// <summary>
		/// Gets elements by the familyId
		/// </summary>
		/// <typeparam name="T">Type of the elements</typeparam>
		/// <param name="familyId">Family Id</param>
		/// <returns>>A list of elements</returns>
		public IList<T> GetElements<T>(string familyId) where T : IAccessible
		{
			List<T> results = new List<T>();
			if (elementsByFamily.ContainsKey(familyId))
			{
                foreach (IAccessible currentElement in elementsByFamily[familyId])
				{
					results.Add((T)currentElement);
				}
			}
			return results;
		}

		/// <summary>
		/// Gets elements of a specific type
		/// </summary>
		/// <typeparam name="T">Type of the elements</typeparam>
		/// <returns>A list of elements</returns>
		public IList<T> GetElements<T>() where T : IAccessible
		{
			List<T> results = new List<T>();
			// Exact key lookup: any class, base class or interface indexed at registration will
			// match.
			if (elementsByType.ContainsKey(typeof(T)))
			{
                foreach (IAccessible currentElement in elementsByType[typeof(T)])
				{
					results.Add((T)currentElement);
				}
			}
			return results;
		}

		/// <summary>
		/// Gets a family existence
		/// </summary>
		/// <param name="familyName">Id of the family</param>
		/// <returns>Existence of the family</returns>
		public bool ContainsFamily(string familyName)
		{
			return elementsByFamily.ContainsKey(familyName);
		}

		/// <summary>
		/// Gets an element existence
		/// </summary>
		/// <param name="elementName">Id of the element</param>
		/// <returns>Existence of the element</returns>
		public bool ContainsElement(string elementName)
		{
			return elementsById.ContainsKey(elementName);
		}
	}
}
