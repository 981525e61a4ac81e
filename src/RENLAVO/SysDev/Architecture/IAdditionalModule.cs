using System.Xml;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.Architecture
{
    /// <summary>Interface of the common methods of a additional module.
    /// An additional module is a node under the root of a device. </summary>
    public interface IAdditionalModule
    {
        /// <summary>Full identifier of the module. </summary>
        /// <returns>The full identifier of the module</returns>
        string FullId
        {
            get;
        }

        /// <summary>Identifier : One part of the full identifier of the module. </summary>
        /// <returns>Identifier of the module</returns>
        string AdditionalModuleId
        {
            get;
        }

        /// <summary>Initializes the content of the additional module. </summary>
        void InitializeModule();

        /// <summary>Device associated to the additional module. </summary>
        /// <returns>Device associated to the module</returns>
        IDeviceBrick AssociatedDevice
        {
            get;
            set;
        }

        /// <summary>Stores the additional data into the xml element provided. </summary>
        /// <param name="parentData">Root of the xml element to store the additional data</param>
        void Save(XmlElement parentData);

        /// <summary>Method for loading data under the xml element provided. </summary>
        /// <param name="elementData">Xml element with the additional data</param>
        void LoadData(XmlElement elementData);
    }
}
