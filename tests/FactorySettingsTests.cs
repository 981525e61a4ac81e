/*
 * Checks that the system device resets only the selected group. Two drive parameters are edited
 * first. Then either the ramps group's factory settings or the fast ramps macro configuration is
 * applied, using a hierarchy XML that the system device builds with the selection marked in it, as
 * its screen would mark it. The hierarchy is requested with a Collector, which the system device
 * fills with each device's data provider.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Xml;
using ArchitectureLayer.Architecture;
using Frame;
using GroupHierarchyTools.Tools;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.SystemTools;
using Servo4utils;
using TechnologicalKernel.DtmCore;
using Xunit;

namespace Tests
{
    // Factory settings of the drive, through the system device as its screen uses it.
    public class FactorySettingsTests
    {
        private const string AccelerationTime = "MDL#DeviceParameters|CFG#Settings|PRM#AccelerationTime|ATB#Value";
        private const string SpeedLimit = "MDL#DeviceParameters|CFG#Settings|PRM#SpeedLimit|ATB#Value";

        // Keeps each device's data provider, as the screen showing the hierarchy does.
        private class Collector : IHierarchyDataProvidersCollector
        {
            /// <summary>
            /// Keyed by full device id; a second call with the same id replaces the earlier
            /// provider.
            /// </summary>
            private readonly Dictionary<string, IHierarchyDeviceDataProvider> providers = new Dictionary<string, IHierarchyDeviceDataProvider>();

            public void SetDeviceDataProvider(string deviceFullId, IHierarchyDeviceDataProvider deviceDataProvider)
            {
                providers[deviceFullId] = deviceDataProvider;
            }

            public IHierarchyDeviceDataProvider GetDeviceDataProvider(string deviceId)
            {
                // An id that was never set makes the indexer throw a KeyNotFoundException.
                return providers[deviceId];
            }
        }

        /// <summary>The system's hierarchy with every device and the given group selected.</summary>
        private static string Select(string hierarchy, string groupId)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(hierarchy);
            // The union XPath matches every DeviceGroupHierarchy element and the Group with the
            // given groupId, and each gets selected="true". A groupId with no match leaves only
            // the hierarchy selected.
            foreach (XmlElement node in document.SelectNodes("//DeviceGroupHierarchy|//Group[@groupId='" + groupId + "']"))
            {
                node.SetAttribute("selected", "true");
            }
            return document.OuterXml;
        }

        /// <summary>Changes two parameters, then applies the factory settings of the ramps group alone, or the fast ramps macro configuration alone.</summary>
        private void Apply(FrameWindow frame, bool macroConfiguration)
        {
            IKernel kernel = (IKernel)typeof(DtmWrapper).GetField("archiLayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frame.Dtm);
            DeviceBrick drive = ServoUtils.GetDevice(kernel, "Drive");
            SystemDeviceBrick system = (SystemDeviceBrick)ServoUtils.GetDevice(kernel, "System");
            // Both parameters are changed away from their defaults, so the check below can tell
            // reset values from kept ones.
            drive.ParametersManager.GetAttribute(AccelerationTime).ChangeFromString(this, "321");
            drive.ParametersManager.GetAttribute(SpeedLimit).ChangeFromString(this, "1234");
            if (macroConfiguration)
            {
                system.ApplyMacroConfigurations(Select(system.GetMacroConfigurations(new Collector()), "MacroConfiguration_FastRamps"));
            }
            else
            {
                system.ApplyFactorySettings(Select(system.GetFactorySettings(new Collector()), "FactorySettings_Ramps"));
            }
            // The ramps factory setting puts the acceleration time back to 200, while the fast
            // ramps macro sets 50. The speed limit stays at 1234 in both cases, because its group
            // is not selected.
            Assert.Equal(macroConfiguration ? "50" : "200", drive.ParametersManager.GetAttribute(AccelerationTime).AsString());
            Assert.Equal("1234", drive.ParametersManager.GetAttribute(SpeedLimit).AsString());
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ASelectedGroupTakesItsValuesAndAnUnselectedGroupKeepsItsValues(bool macroConfiguration)
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            try
            {
                Apply(frame, macroConfiguration);
            }
            finally
            {
                // The frame is released in finally, so a failed assertion still releases it.
                frame.Release();
            }
        }
    }
}
