/*
 * A registry of service objects keyed by the simple type Name rather than the full name. Two types
 * with the same name in different namespaces therefore share one entry.
 */
using System.Collections.Generic;

namespace ScopeGUI.Services
{
    public class ServiceManager
    {
        private readonly Dictionary<string, object> services = new Dictionary<string, object>();

        /// <summary>
        /// It returns default(T), which is null for reference types, when nothing is registered. A
        /// stored object that is not a T makes the cast throw InvalidCastException.
        /// </summary>
        public T GetService<T>()
        {
            if ( !services.ContainsKey( typeof( T ).Name ) )
            {
                return default( T );
            }

            return (T)services[ typeof( T ).Name ];
        }

        /// <summary>
        /// Registering null is ignored for a new key but overwrites an existing entry. The object
        /// is not checked against T when stored.
        /// </summary>
        public void RegisterService<T>( object concreteService )
        {
            if ( services.ContainsKey( typeof( T ).Name ) )
            {
                services[ typeof( T ).Name ] = concreteService;
            }
            else if ( concreteService != null )
            {
                services.Add( typeof( T ).Name, concreteService );
            }
        }

        internal void UnRegisterServices()
        {
            if ( services != null )
            {
                services.Clear();
            }
        }
    }
}
