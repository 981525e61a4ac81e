/*
 * Holds a set of identification strings for one device or module, one public field per item, and
 * lets the whole set be emptied with Clear so the same object can be reused for a new read.
 */
namespace RENLAVO.Servo4Modbus
{
    class IdentificationObject
    {
        public string m_minorMajorVersion;
        public string m_modelName;
        public string m_moduleConfiguration;
        public string m_motorName;
        public string m_motorNumber;
        public string m_productCode;
        public string m_productName;
        public string m_serialNumber;
        public string m_softwareDate;
        public string m_trComServices;
        public string m_trImplementationClass;
        public string m_userApplicationName;
        public string m_vendorName;

        /// <summary>
        /// Sets all thirteen fields back to null; a field added to the class must also be added
        /// here or it keeps its old value after a Clear.
        /// </summary>
        public void Clear()
        {
            m_vendorName = null;
            m_productCode = null;
            m_minorMajorVersion = null;
            m_productName = null;
            m_modelName = null;
            m_userApplicationName = null;
            m_trImplementationClass = null;
            m_trComServices = null;
            m_softwareDate = null;
            m_serialNumber = null;
            m_motorNumber = null;
            m_motorName = null;
            m_moduleConfiguration = null;
        }

    }

}
