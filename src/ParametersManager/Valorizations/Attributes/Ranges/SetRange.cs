/*
 * Keeps a set of allowed values in a Hashtable that maps each value to its insertion rank, so
 * membership is a hash lookup while Values still lists entries in insertion order. After
 * construction, every access locks on the table itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace ParametersManager.Valorizations.Attributes.Ranges
{
    /// <summary>
    /// Représente la partie "Valeurs de l'ensemble" d'une valeur du type de données "Définition d'un Ensemble de valeurs".
    /// </summary>
    internal sealed class SetRange : ISetRange
    {
        /// <summary>
        /// Never reset: removing a value leaves a gap, and a value added again gets a higher rank
        /// and moves to the end. For example, add a, b, c (ranks 0, 1, 2), remove b, then add b:
        /// Values is a, c, b.
        /// </summary>
        private int rank = 0;
        private Hashtable values = new Hashtable();

        #region Constructors ...
        
        /// <summary>
        /// Constructeur sans paramètre.
        /// NB : Utilisé lors de la construction des range pour les propriétés.
        /// </summary>
        public SetRange()
        { }

        public SetRange(params object[] defaultValues)
        {
            foreach (object value2Add in defaultValues)
            {
                // Hashtable.Add throws ArgumentException on a duplicate and ArgumentNullException
                // on null, so the defaults must be distinct and non-null; AddValue skips
                // duplicates instead.
                this.values.Add(value2Add, rank++);
            }
        }
        #endregion

        #region IValueRange Members

        public List<object> Values
        {
            get
            {
                lock(this.values)
                {
                    List<object> retour = new List<object>();
                    ArrayList valueList = new ArrayList(this.values);

                    // Sorts a copy of the key/rank pairs by rank to restore insertion order,
                    // leaving the table itself unordered.
                    valueList.Sort(new SetRangeValueComparer());

                    foreach (DictionaryEntry kvp in valueList)
                    {
                        retour.Add(kvp.Key);
                    }

                    return retour;
                }
            }
        }

        public int Count
        {
            get
            {
                lock(this.values)
                {
                    return this.values.Count;
                }
            }
        }

        #endregion

        #region ISetRange Members

        public void AddValue(object valueToAdd)
        {
            lock(this.values)
            {
                if (!this.values.Contains(valueToAdd))
                {
                    this.values.Add(valueToAdd, rank++);
                }
            }
        }

        public void RemoveValue(object valueToRemove)
        {
            lock (this.values)
            {
                if (this.values.Contains(valueToRemove))
                {
                    this.values.Remove(valueToRemove);
                }
            }
        }

        #endregion

        #region INumericRange Members

        public IValueRange Clone()
        {
            // Rebuilds from Values, so the clone keeps the order but renumbers ranks from 0.
            return new SetRange(this.Values.ToArray());
        }

        public bool IsInRange(object valueToCheck)
        {
            lock (this.values)
            {
                // Membership uses key equality, so a boxed int 5 does not match a stored ushort 5.
                return this.values.Contains(valueToCheck);
            }
        }

        #endregion

        #region Private classes ...
        private class SetRangeValueComparer : Comparer<DictionaryEntry>
        {
            public override int Compare(DictionaryEntry x, DictionaryEntry y)
            {
                return ((int)x.Value).CompareTo(y.Value);
            }
        }
        #endregion
    }
}
