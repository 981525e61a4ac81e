#region Using directives

using System;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;

using RENLAVO.SysDev.Architecture;



#endregion
namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Read xml file defining the device properties.
    /// </summary>
    [DefaultService(true)] // called from the UIBrick
    public class GetDeviceInfoService : InputService
    {

        public GetDeviceInfoService(DeviceBrick serviceOwner)
            : base("GetDeviceInfo", serviceOwner)
        {
        }


        /// <summary>
        /// Just returns an empty array.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        protected override object[] DecodeParameters(params object[] parameters)
        {
            // The service takes no input, so any passed parameters are discarded.
            return new object[] {};
        }


        /// <summary>
        /// Do nothing.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        protected override object[] ExecuteService(params object[] parameters)
        {
            return parameters;
        }


        /// <summary>
        /// Read the sketch xml file and replace the root path placeholder.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        protected override object[] EncodeResult(params object[] parameters)
        {
            // The path is resolved through kernel before the null check below, so that check does
            // not guard this call.
            string sketchSourcePath = kernel.GetFullAbsoluteDataPath(serviceOwner, "GetDeviceInfo.xml");
            string sketchFile = null;
            if (kernel != null)
            {
                sketchFile = kernel.FilesManager.BuildStringReader(sketchSourcePath);
            }
            // Every {rootPath} placeholder in the template is replaced with the absolute bin path.
            sketchFile = sketchFile.Replace("{rootPath}", kernel.GetFullAbsoluteBinPath(""));

            return new object[] { sketchFile };
        }
    }
}
