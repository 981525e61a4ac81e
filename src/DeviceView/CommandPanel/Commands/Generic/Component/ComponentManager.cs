using System;
using System.Collections.Generic;
using System.Collections;
using DeviceView.CommandPanel.Panels.Generic;


namespace DeviceView.CommandPanel.Commands.Generic.Component
{
    /// <summary>
    /// Representation des composants compositants une commande.
    /// </summary>
    /// <remarks>Elle implemente l'interface IDictionnary.</remarks>
    public class ComponentManager : IDictionary<String, IComponent>, ICommandToolCustomer, ICollection<KeyValuePair<String, IComponent>>
    {
        #region Champs

        /// <summary> dictionnaire des composants</summary>
        readonly Dictionary<String, IComponent> components = new Dictionary<String, IComponent>();
        /// <summary> référence sur l'outil associé à la commande.</summary>
        ICommandTool commandTool;

        #endregion

        #region Constructeurs

        /// <summary>
        /// Constructeur par défaut.
        /// </summary>
        public ComponentManager()
        {
        }

        #endregion

        #region Methodes

        /// <summary>
        /// Procédure qui initialise les composants.
        /// </summary>
        public void InitializeComponents()
        {
            // Iterates over the live dictionary, so Initialize must not add or remove components,
            // or the enumeration throws.
            foreach (IComponent component in components.Values)
            {
                component.Initialize();
            }

        }

        /// <summary> 
        /// Procédure qui libère les composants.
        /// </summary>
        public void ReleaseComponents()
        {
            foreach (IComponent component in components.Values)
            {
                component.Release();
            }

        }
        /// <summary>
        /// Autorise ou non la validation des composants de la commande.
        /// </summary>
        /// <param name="enabled">état de validation.</param>
        public void EnabledComponents(bool enabled)
        {
            foreach (IComponent component in components.Values)
            {
                component.Enabled = enabled;
            }
        }
        /// <summary>
        /// Detecte ou non l'activation des composants de la commande.
        /// </summary>
        /// <param name="activated">détection de l'état activé.</param>
        public void ActivateComponents( bool activated)
        {
            foreach (IComponent component in components.Values)
            {
                component.Activated = activated;
            }
        }

        /// <summary>
        /// Enumérateur sur l'ensemble des composants.
        /// </summary>
        /// <returns>Enumérateur sur l'ensemble des composants.</returns>
        public IEnumerator<KeyValuePair<String, IComponent>> GetEnumerator()
        {
            return components.GetEnumerator();
        }

        /// <summary>
        /// Enumérateur sur l'ensemble des composants.
        /// </summary>
        /// <returns>Enumérateur sur l'ensemble des composants.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Ajout d'un composant à l'ensemble.
        /// </summary>
        /// <param name="item">élément à ajouter.</param>
        public void Add(KeyValuePair<String, IComponent> item)
        {
            Add(item.Key, item.Value);
        }

        /// <summary>
        /// Purge l'ensemble des composants.
        /// </summary>
        public void Clear()
        {
            // Nécessaire pour donner accès à la méthode Remove appelée plus
            // bas et mettre à jour la référence sur l'outil associé à la commande des composants.
            foreach (KeyValuePair<String, IComponent> component in new List<KeyValuePair<String, IComponent>>(components))
            {
                // Goes through Remove so that each component's Tool is set to null before it
                // leaves the collection.
                Remove(component);
            }
            components.Clear();
        }

        /// <summary>
        /// Teste la présence dans l'ensemble d'un composant.
        /// </summary>
        /// <param name="item">élément à tester.</param>
        /// <returns>Vrai si l'élément est présent, faux sinon.</returns>
        public bool Contains(KeyValuePair<String, IComponent> item)
        {
            // The key and the value are checked separately, so this is true even when the value
            // sits under another key than item.Key.
            return components.ContainsKey(item.Key) &&
                components.ContainsValue(item.Value);
        }

        /// <summary>
        /// Transfère les composants dans un tableau de paires clé/valeur.
        /// </summary>
        /// <param name="array">tableau recevant les éléments du header.</param>
        /// <param name="arrayIndex">position dans le tableau de destination.</param>
        public void CopyTo(KeyValuePair<String, IComponent>[] array,
                           int arrayIndex)
        {
            ((ICollection<KeyValuePair<String, IComponent>>)components).
                CopyTo(array, arrayIndex);
            // Nécessaire pour mettre à jour la référence sur l'outil associé
            // à la commande des composants.
            for (int index = arrayIndex; index < arrayIndex + components.Count; index++)
            {
                // Sets Tool on the components written into the array; the array must have room for
                // Count entries from arrayIndex onward.
                array[index].Value.Tool = commandTool;
            }
        }

        /// <summary>
        /// Supprime un composant de l'ensemble.
        /// </summary>
        /// <param name="item">élément à supprimer.</param>
        /// <returns>Vrai si l'élément à bien été supprimé, faux sinon.</returns>
        public bool Remove(KeyValuePair<String, IComponent> item)
        {
            // Because Contains tests key and value separately, Tool can be set to null on the
            // component under item.Key even when the removal below does not match and returns
            // false.
            bool componentIsMemorized = Contains(item);
            if (componentIsMemorized)
            {
                // Remise à blanc de la reférence sur l'outil associé à
                // la commande.
                components[item.Key].Tool = null;
            }

            return ((ICollection<KeyValuePair<String, IComponent>>)components).
                Remove(item);
        }

        /// <summary>
        /// Nombre de composants compris dans l'ensemble.
        /// </summary>
        public Int32 Count
        {
            get
            {
                return ((ICollection<KeyValuePair<String, IComponent>>)components).Count;
            }
        }

        /// <summary>
        /// Indique si la collection des composants est en lecture seule.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return ((ICollection<KeyValuePair<String, IComponent>>)components).IsReadOnly;
            }
        }

        /// <summary>
        /// Teste la présence d'un composant via son identifiant.
        /// </summary>
        /// <param name="key">Identifiant du composant.</param>
        /// <returns>Vrai si le composant est présent, faux sinon.</returns>
        public bool ContainsKey(String key)
        {
            return components.ContainsKey(key);
        }

        /// <summary>
        /// Ajout d'un composant dans l'ensemble.
        /// </summary>
        /// <param name="key">identifiant du composant à ajouter.</param>
        /// <param name="value">composant à ajouter.</param>
        public void Add(String key, IComponent value)
        {
            // The tool is set before the insert, so a duplicate key that throws still leaves the
            // new component pointing at this tool.
            value.Tool = commandTool;
            components.Add(key, value);
        }

        /// <summary>
        /// Supprime un composant de la collection via son identifiant.
        /// </summary>
        /// <param name="key">Identifiant du composant à supprimer.</param>
        /// <returns>Vrai si l'élément a bien été supprimé, faux sinon.</returns>
        public bool Remove(String key)
        {
            bool returnValue = false;
            bool isPresent = components.ContainsKey(key);
            if (isPresent)
            {
                // Tool is cleared before removal so the component no longer refers to the tool
                // once it is out of the set.
                components[key].Tool = null;
                returnValue = components.Remove(key);
            }
            return returnValue;
        }

        /// <summary>
        /// Tente de retrouver un composant dans la collection via son identifiant. Le composant est placé dans "value" s'il est trouvé.
        /// </summary>
        /// <param name="key">identifiant du composant à tester.</param>
        /// <param name="value">Composant associé à l'identifiant.</param>
        /// <returns>Vrai si l'identifiant est présent, faux sinon.</returns>
        public bool TryGetValue(String key, out IComponent value)
        {
            return components.TryGetValue(key, out value);
        }

        /// <summary>
        /// Détecte la valeur associée à un identifiant dans le dictionnaire.
        /// </summary>
        /// <param name="key">identifiant du composant à détecter.</param>
        /// <returns>la valeur recherché.</returns>
        public IComponent this[String key]
        {
            get
            {
                return (components[key]);
            }
            set
            {
                // Replacing an entry does not clear Tool on the component it replaces; a null
                // value throws on the next line after it has been stored.
                components[key] = value;
                value.Tool = commandTool;
            }
        }

        /// <summary>
        /// Collection des clés identifiant les commposants de l'ensemble.
        /// </summary>
        public ICollection<String> Keys
        {
            get
            {
                return components.Keys;
            }
        }

        /// <summary>
        /// Collection des composants de l'ensemble.
        /// </summary>
        public ICollection<IComponent> Values
        {
            get
            {
                return components.Values;
            }
        }

        /// <summary>
        /// Référence sur l'outil associé à la commande.
        /// </summary>
        public ICommandTool Tool
        {
            get
            {
                return commandTool;
            }
            set
            {
                commandTool = value;
                // Passes the new tool, null included, to every component currently in the set;
                // components added later get it in Add or the indexer.
                foreach (IComponent component in components.Values)
                {
                    component.Tool = commandTool;
                }
            }
        }

        #endregion
    }
}
