using System.Collections.Generic;
using RENLAVO.Servo4Modbus;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;
using Servo4CommonUtils;
using Servo4utils;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;

namespace Servo4Modbus
{
    /// <summary>
    /// The internal service "DriveProxy" of the system device: it holds the one DriveProxy that the
    /// Modbus helpers read before the drive. Its first argument names the command: "GetProxy" gives
    /// { true, proxy }, "ClearProxy" empties it, "FillProxyForMultiLoaderImport" fills it with the
    /// configuration files of a loader file (file id, hexadecimal data) and sets the parameters of the
    /// devices' loader files to the values it then holds.
    /// </summary>
    public class DriveProxyService : Servo4SynchronousService
    {
        private const string MULTILOADER_FILES_PATH = "MDL#DeviceParameters|GRP#MultiLoaderFiles";

        private readonly DriveProxy proxy = new DriveProxy();

        public DriveProxyService(DeviceBrick serviceOwner)
            : base("DriveProxy", serviceOwner)
        {
        }

        protected override object[] ExecuteService(object[] arguments)
        {
            switch (arguments.Length > 0 ? arguments[0] as string : null)
            {
                case "GetProxy":
                    return new object[] { true, proxy };
                case "ClearProxy":
                    proxy.ClearData();
                    return new object[] { true };
                case "FillProxyForMultiLoaderImport":
                    return new object[] { FillForMultiLoaderImport((Dictionary<string, string>)arguments[1]) };
            }
            return new object[] { false };
        }

        private bool FillForMultiLoaderImport(Dictionary<string, string> configFiles)
        {
            foreach (KeyValuePair<string, string> file in configFiles)
            {
                byte[] id = new byte[4];
                string[] idParts = file.Key.Split('.');
                for (int i = 0; i < idParts.Length && i < id.Length; i++)
                {
                    id[i] = byte.Parse(idParts[i]);
                }
                proxy.UpdateProxyWithFile(id[0], id[1], id[2], id[3], HexaTool.HexaStringToByteArray(file.Value));
            }
            proxy.UpdateFinished();

            bool result = true;
            foreach (IDeviceBrick subDevice in device.SubDevices.Values)
            {
                IGroup files = subDevice.ParametersManager.GetElement(MULTILOADER_FILES_PATH) as IGroup;
                if (files == null)
                {
                    continue;
                }
                foreach (IGroup file in files.GetSubgroups())
                {
                    foreach (IParameter parameter in file.GetParameters())
                    {
                        string hexValue = null;
                        IAttribute value = parameter.GetAttribute("Value");
                        if (proxy.GetConfigData(parameter.GetAttribute("mbAddress").AsString(), ref hexValue))
                        {
                            result &= new AttributeChanger(value, Converters.ConvertHexToIntUint(hexValue, value.IsAttributeSigned()), "loader : " + parameter.Id + " = 0x" + hexValue + " %1").Execute(false);
                        }
                    }
                }
            }
            return result;
        }
    }
}
