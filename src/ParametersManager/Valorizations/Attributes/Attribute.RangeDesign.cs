using System;
using ParametersManager.Descriptors;
using ParametersManager.Valorizations.Attributes.Ranges;

namespace ParametersManager.Valorizations.Attributes
{
    /// <summary>
    /// This class represents a generic attribute. It's the base class for all attributes such as IntegerAttribute, etc.
    /// </summary>
    public abstract class Attribute : Element, IAttribute
    {
        #region Range
        protected IRange range;

        /// <summary>
        /// Returns the range of the Attribute.
        /// </summary>
        /// <returns>An object which implements the IRange interface to indicate the set of allowed and forbidden values for data stored by this Attribute.</returns>
        public IRange GetRange()
        {
            return range;
        }

        /// <summary>
        /// Changes the range of the attribute and valorizes it with a new delacred string fashioned range.
        /// </summary>
        /// <param name="rangeAsString">The range to be applied</param>
        public virtual void UpdateRange(String rangeAsString)
        {
            // Resolves the data type through the descriptor dictionary, not from the range itself.
            range.UpdateRange(DataTypeDescDico.Instance.GetTypeDesc(Type), rangeAsString);
        }
        #endregion

        #region Constructors
        protected Attribute(IDataType type, String myId)
            : this(type, myId, false, String.Empty)
        {
        }

        protected Attribute(IDataType type, String myId, Boolean asConstant)
            : this(type, myId, asConstant, String.Empty)
        {
        }

        /// <summary>
        /// Constructor for an Attribute.
        /// </summary>
        /// <param name="type">The IDataType of the attribute to create.</param>
        /// <param name="myId">The string identifier of the attribute to create.</param>
        /// <param name="asConstant">boolean representing whether or not the attribute is a constant (i.e.: a read-only variable).</param>
        /// <param name="initialValue">
        /// The string which represents the initial value of the attribute. If this value doesn't satisfy the range declared for this attribute, the program will crash when running.
        /// Indeed, the Attribute will throw an OutOfRangeException from the static constructor, and therefore will make the calling method crash, probably without any explicit explanation message.
        /// </param>
        protected Attribute(IDataType type, String myId, Boolean asConstant, String initialValue)
            : base(type, myId)
        {
            // The range must exist before FromString runs, so that derived classes can check the
            // initial value against it.
            range = new Range(type);

            // FromString is virtual and is called here from the base constructor, before any field
            // of a derived class has been set. Its result is ignored.
            if (!initialValue.Equals(String.Empty))
                FromString(null, initialValue);

            // IsConstant is set only after the initial value is written, so a constant attribute
            // can still receive its starting value.
            IsConstant = asConstant;
        }
        #endregion

        #region interface implementation
        public abstract string AsHexString();  //that's done is the derived classes
        public abstract byte[] AsBytes();  //that's done is the derived classes
        public abstract String AsString();
        public abstract object AsObject();

        public ErrorState ErrorState 
        {
            get
            {
                return GetErrorState();
            }
        }

        protected virtual ErrorState GetErrorState()
        {
            return ErrorState.NO_ERROR;
        }


        public Boolean IsConstant { get; set; }

        public Boolean IsRegister { get; set; }

        public String RangeAsString
        {
            get
            {
                return range.ToString();
            }
        }

        /// <summary>
        /// Returns false, and changes nothing, when the attribute is constant.
        /// </summary>
        public Boolean ChangeFrom(object sender, Object value)
        {
            Boolean ret = false;
            if (!IsConstant)
            {
                ret = From(sender, value);
            }

            return ret;
        }


        public Boolean ChangeFromString(Object sender, String value)
        {
            Boolean ret = false;

            if (!IsConstant)
            {
                ret = FromString(sender, value);
                // Listeners are notified even when FromString returned false. ChangeFrom and
                // ChangeFromHexString do not notify here.
                NotifyValueChanged(sender);
            }

            return ret;
        }

        public Boolean ChangeFromHexString(Object sender, String value)
        {
            Boolean ret = false;

            if (!this.IsConstant)
            {
                ret = FromHexString(sender, value);
            }

            return ret;
        }

        #endregion

        #region abstract
        //To be implemented
        protected abstract Boolean From(object sender, Object value);
        protected abstract Boolean FromString(object sender, String value);
        protected abstract Boolean FromHexString(object sender, String value);

        protected override IElement getIdentifiedChild(String childType, String childId)
        {
            return null;
        }
        #endregion
    }
}
