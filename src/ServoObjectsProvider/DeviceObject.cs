/*
 * Wraps one optional object and reports it as an array that says whether an object is present.
 */
using System;

namespace ServoObjectsProvider
{
    public class DeviceObject
    {
        // Attributes
        //
        private readonly Object deviceObject;
        #region Constructors

        public DeviceObject(Object deviceObject)
        {
            this.deviceObject = deviceObject;
        }

        public DeviceObject()
        {
        }
        #endregion

        public Object[] ToArray()
        {
            // A null object, including one from the parameterless constructor, gives [false]; any
            // other object gives [true, object].
            if (deviceObject == null)
                return new object[] { false};
            else
                return new object[] { true, deviceObject };
        }
    }
}
