using System;
using ParametersManager.Valorizations.Attributes;

namespace ScopeGUI.Architecture.ScopeModel
{
    /// <summary>
    /// Class that store Id and Label of an enumeration. 
    /// </summary>
    public sealed class EnumDataObject : IDisposable
    {
        #region Fields

        private readonly string id;
        private IAttribute labelAttribute;
        private string label;
        // To detect redundant calls
        private bool disposed;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// An class for ID and Label enumeration.
        /// </summary>
        /// <param name="id">An string for refer the index position, not null.</param>
        /// <param name="labelAttribute">An ParametersManager IAttribute informing the enumeration label, if null the label will same as id.</param>
        public EnumDataObject(string id, IAttribute labelAttribute)
        {
            // Id is the sole identity: Equals, == and GetHashCode compare only it, so two objects
            // with different labels but the same Id count as equal.
            this.id = id;
            this.labelAttribute = labelAttribute;

            // With no attribute the label stays null and Label falls back to Id; no change handler
            // is wired in that case.
            if (labelAttribute != null)
            {
                label = labelAttribute.AsString();
                // The subscription keeps this object reachable from the attribute; Dispose only
                // nulls the field and does not unhook this handler.
                this.labelAttribute.ValueChanged += labelAttribute_ValueChanged;
            }
        }

        #endregion Constructor

        #region Event Handlers

        private void labelAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            // A null attribute in the event leaves the previous label in place.
            if (attribute != null)
                label = attribute.AsString();
        }

        #endregion Event Handlers

        #region Properties

        /// <summary>
        /// Gets the enumeration string Id.
        /// </summary>
        public string Id => id;

        /// <summary>
        /// Gets the enumeration Label if present, otherwise will return the Enumeration Id.
        /// </summary>
        public string Label
        {
            // An empty label, as well as a null one, falls back to Id, so assigning "" through the
            // setter shows the Id again.
            get => !String.IsNullOrEmpty(label) ? label : id;
            set => label = value;
        }

        #endregion Properties

        #region Operators

        /// <summary>
        /// Operator override for determining equality between two object instances.
        /// </summary>
        /// <param name="obj">An EnumDataObject object for comparing.</param>
        /// <returns> True if the two objects have the same Id, otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // The exact type is compared, so a subclass instance never equals this one even with
            // the same Id.
            if (obj.GetType() != typeof(EnumDataObject))
                return false;
            return Equals((EnumDataObject)obj);
        }

        /// <summary>
        /// An method for compare with another instance.
        /// </summary>
        /// <param name="obj">An object for compare with.</param>
        /// <returns> True if the two objects have the same Id, otherwise, false.</returns>
        public bool Equals(EnumDataObject obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            return obj.Id == id;
        }

        /// <summary>
        /// Returns an hash code based on Enumeration Id string.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Throws if the object was built with a null id, although Equals tolerates a null id.
            return id.GetHashCode();
        }

        #endregion Operators

        #region Statics

        public static bool operator ==(EnumDataObject left, EnumDataObject right)
        {
            var result = false;
            // Two null references are equal; a null left with a non-null right stays false.
            if (ReferenceEquals(left, right))
                result = true;
            else
            if (!ReferenceEquals(left, null))
                result = left.Equals(right);
            return result;
        }

        public static bool operator !=(EnumDataObject left, EnumDataObject right)
        {
            var result = true;
            // Mirrors operator ==: null against null is not unequal, null against non-null is.
            if (ReferenceEquals(left, right))
                result = false;
            else
            if (!ReferenceEquals(left, null))
                result = !left.Equals(right);
            return result;
        }

        #endregion Statics

        #region Dispose

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            // Repeated calls do nothing after the first.
            if (!disposed)
            {
                if (disposing)
                {
                    //free other IDisposable objects
                    labelAttribute = null;
                }
                // indicate that the instance has been disposed.
                disposed = true;
            }
        }

        #endregion Dispose
    }
}
