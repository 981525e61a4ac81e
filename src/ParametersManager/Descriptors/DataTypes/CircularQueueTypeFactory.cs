using System;
using System.Globalization;


namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// Managed factory for the circular queue data types family.
	/// </summary>
    public sealed class CircularQueueTypeFactory : DataTypeFactory
	{
		/// <summary>
		/// Shared singletons: every model that asks for a circular queue type gets the same
		/// instance.
		/// </summary>
		internal static CircularQueueOfDoubleType _CircularQueueOfDoubleType = new CircularQueueOfDoubleType();
		internal static CircularQueueOfPairDoubleType _CircularQueueOfPairDoubleType = new CircularQueueOfPairDoubleType();

		/// <summary>
		/// Builds a basic Circular queue data type factory.
		/// </summary>
		/// <remarks>
		/// Just initiates the associated standard DataTypeFactory.
		/// </remarks>
		public CircularQueueTypeFactory(): base(CircularQueueTypeFactoryConstants._CircularQueueType)
		{
            lock(this)
            {
                // Nothing to do
            }
		}

		/// <summary>
		/// Only the two known queue type ids are accepted; any other id throws ArgumentException
		/// with the id in the message.
		/// </summary>
		public override IDataType InstantiateDataType(string dataTypeId)
		{
            lock(this)
            {
                switch (dataTypeId)
                {
                    case CircularQueueOfDoubleType._Name:
                        return _CircularQueueOfDoubleType;
                        
                    case CircularQueueOfPairDoubleType._Name:
                        return _CircularQueueOfPairDoubleType;
                    
                    default:
                        throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, CircularQueueTypeFactoryConstants._DebugErrorMsgUnknownType, dataTypeId));
                    
                }            
            }
		}
	}
}
