/*
 * Base for register data types: it stores the range string passed to the three-argument
 * constructor and treats every register type as compatible with every other.
 */
namespace ParametersManager.Descriptors.DataTypes
{
    public abstract class GenericRegisterType : DataType
    {
        /// <summary>
        /// Stays null when the one-argument constructor is used.
        /// </summary>
        private string range;

        protected GenericRegisterType(string myId)
            : base(myId)
        {}

        protected GenericRegisterType(string myId, string myDefaultValue, string myRange)
            : base(myId, myDefaultValue, myRange)
        {
            range = myRange;
        }

        public override string GetRange()
        {
            lock (this)
            {
                return range;
            }
        }

        /// <summary>
        /// Accepts any target that is a GenericRegisterType, whatever its Id, so two registers with
        /// different Ids still match.
        /// </summary>
        public override bool SupportsType(IDataType targetType)
        {
            lock (this)
            {
                return typeof (GenericRegisterType).IsInstanceOfType(targetType);
            }
        }
    }
}
