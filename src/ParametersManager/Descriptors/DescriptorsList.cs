/*
 * Keeps descriptors indexed by identifier, with every read, addition and filtering pass made under
 * one lock object so calls from several threads do not interleave. When a descriptor is added, the
 * first one stored for a key is kept. Readers get copies of the values, never the live dictionary.
 * Subclasses filter the set by passing an IDescriptorValidator to BuildCustomDescriptorsList.
 */
using System;
using System.Collections.Generic;

namespace ParametersManager.Descriptors {
    /// <summary>
    /// Liste de descripteurs indexés par leur identifiant
    /// </summary>
    internal abstract class DescriptorsList<descriptorType> where descriptorType : class, IIdentifiable {
        public descriptorType GetDescriptor(string descriptorId) {
            // The existence check and the read happen under the same lock, so an addition on
            // another thread cannot slip between them; an unknown id yields null.
            lock (lockObject) {
                descriptorType returnedValue = null;
                bool keyFound = descriptorsDictionary.ContainsKey(descriptorId);
                if (keyFound) {
                    returnedValue = descriptorsDictionary[descriptorId];
                }

                return returnedValue;
            }
        }

        public void AddDescriptor(descriptorType descriptor) {
            lock (lockObject) {
                // A null descriptor is ignored without error, and one the dictionary already
                // reports as contained is not replaced, so the first descriptor added for a key
                // wins.
                if (descriptor != null) {
                    bool dataTypeAlreadyExist = descriptorsDictionary.ContainsKey(descriptor);
                    if (!dataTypeAlreadyExist) {
                        descriptorsDictionary.Add(descriptor);
                    }
                }
            }
        }

        public IList<descriptorType> GetDescriptors() {
            lock (lockObject) {
                // A new list is returned so callers can enumerate or modify it after the lock is
                // released without affecting the stored set.
                return new List<descriptorType>(descriptorsDictionary.Values);
            }
        }
        #region Gestion de l'ensemble des descripteurs de l'objet courant avec contraintes

        protected interface IDescriptorValidator {
            bool IsValid(descriptorType descriptor);
        }


        protected List<descriptorType> BuildCustomDescriptorsList(IDescriptorValidator descriptorValidator) {
            lock (lockObject) {
                // The capacity is the full count because at most every descriptor can pass; a null
                // validator leaves the list empty rather than returning all descriptors.
                var descriptorsList = new List<descriptorType>(descriptorsDictionary.Count);


                if (descriptorValidator != null) {
                    foreach (descriptorType descriptor in descriptorsDictionary.Values) {
                        bool validated = descriptorValidator.IsValid(descriptor);
                        if (validated) {
                            descriptorsList.Add(descriptor);
                        }
                    }
                }

                return descriptorsList;
            }
        }
        #endregion

        /// <summary>
        /// Protected so subclasses lock the same monitor; since C# locks are reentrant, a subclass
        /// may hold it while calling BuildCustomDescriptorsList.
        /// </summary>
        protected object lockObject = new object();

        private readonly IdentifiableDictionary<descriptorType> descriptorsDictionary = new IdentifiableDictionary<descriptorType>();
    }
}
