using System;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Service to get supported data version.
    /// Input : NO INPUT PARAMETER
    /// Output : string containing xmlvalues
    /// </summary>
    [ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute(true)]
    public class GetSupportedDataVersionService : InputService
    {
       #region ATTRIBUTES
        /// <summary>
        /// Kept as the derived brick type because Kernel is read from it when building the data
        /// path.
        /// </summary>
        private SystemDeviceBrick systemDevice;
        #endregion
        

        #region CONSTRUCTORS
		/// <summary>
		/// Initializes a new instance of the GetSupportedDataVersionService
		/// </summary>
        /// <param name="serviceOwner">systemDeviceBrick</param>      
        public GetSupportedDataVersionService(SystemDeviceBrick serviceOwner)
            : base("GetSupportedDataVersion", serviceOwner)
		{    
            systemDevice = serviceOwner;
		}
		#endregion


	    #region PROTECTED METHODS
        /// <summary>
        /// Empty method
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        protected override object[] DecodeParameters(object[] parameters)
		{
			// Returns an empty array rather than null so that the base class goes on to execute
			// and encode.
			return new object[] {};
		}
        
        /// <summary>
        /// empty method
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
		protected override object[] ExecuteService(object[] parameters)
		{
			// Passes the empty array through; the real work happens in EncodeResult.
			return parameters;
		}


		/// <summary>
        /// Allows to get supported data version
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
		protected override object[] EncodeResult(object[] parameters)
		{
            
            String XmlFilePath = "GetSupportedDataVersion.xml";
            String fullPathXML = systemDevice.Kernel.GetFullAbsoluteDataPath(systemDevice, XmlFilePath);

            global::System.Xml.XmlDocument document = new global::System.Xml.XmlDocument();

            // When the kernel is null, the empty document is kept and an empty string is returned.
            if(this.kernel!=null)
                document = kernel.FilesManager.BuildXmlDocument(fullPathXML, document);

            return new object[] { document.InnerXml };
            
		}
		#endregion

        
    }

}
