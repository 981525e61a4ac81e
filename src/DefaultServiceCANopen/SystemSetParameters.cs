using System;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;
using Tools.Xml;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;


namespace DefaultServiceCANopen
{
    /// <summary>
    /// Set the specified parameters via CANOpen to the device's Devices.
    /// This is the entrance service for the PatientBox.
    /// </summary>
    public class SystemSetParameters : ParametersIndex
    {
        public SystemSetParameters(ArchitectureLayer.Services.IServiceOwner serviceOwner)
            : base("SystemSetParameters", serviceOwner)
        {
        }

        /// <summary>
        /// SetParameters : Reads the XML buffer of Params and forwards them to the sub devices
        /// Only parameters known by the devices are set, the rest is not touched.
        /// </summary>
        /// <param name="arguments">the raw XMLBuffer containing the Parameters requested to set.</param>
        protected override object[] InternalDoExecute(params object[] arguments)
        {
            Tools.Collection.DoubleDictionnary<uint, uint, CANopenParameter> sortedParams = new Tools.Collection.DoubleDictionnary<uint, uint, CANopenParameter>();
            // arguments[0] is the raw XML text; each Param element needs decimal index and
            // subIndex attributes or uint.Parse throws.
            System.Xml.XmlReader reader = Tools.Xml.Reading.CreateXmlReader((string)arguments[0], true, true, true);
            while (reader.ReadToFollowing("Param"))
            {
                uint index = uint.Parse(reader.GetAttribute("index"));
                uint subIndex = uint.Parse(reader.GetAttribute("subIndex"));
                String value = reader.GetAttribute("value");
                CANopenParameter cOParam = new CANopenParameter(index, subIndex, value);
                // A repeated index and subindex in the buffer goes through Add, whose behaviour on
                // duplicates belongs to DoubleDictionnary.
                sortedParams.Add(index, subIndex, cOParam);
            }

            // The same dictionary is sent to every sub-device; each sets only the entries it
            // knows.
            foreach (IDeviceBrick child in this.deviceOwner.SubDevices.Values)
            {
                if (child.SynchronousServiceExists("SetParameters"))
                {
                    child.ExecuteSynchronousDeviceService("SetParameters", sortedParams);
                }
            }

            // An empty array is returned whether or not any sub-device accepted a parameter.
            return new object[0];
        }
    }
}
