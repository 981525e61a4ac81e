/*
 * Returns the FDT tool name, read as a string from the owner's extra-data parameters manager at a
 * fixed attribute path. When that attribute is not found, it returns an empty string.
 */
using System;
using System.Diagnostics;

namespace RENLAVO.SysDev.src.System
{
    using ArchitectureLayer.Services;
    using RENLAVO.SysDev.Architecture;
    using ParametersManager.Valorizations.Attributes;
    using ArchitectureLayer.Architecture.Attributes;

    [DefaultService(true)]
    class GetFDTName : SynchronousService
    {
        private SystemDeviceBrick systemDevice = null;

        private string FDT_NAME = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#FdtToolIdentification|ATB#Name";

        public GetFDTName(IServiceOwner serviceOwner)
            : base("GetFDTName", serviceOwner)
        {
            // An owner that is not a SystemDeviceBrick leaves this null, and DoExecute then throws
            // NullReferenceException.
            this.systemDevice = serviceOwner as SystemDeviceBrick;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            string fdtName = "";
            // NB : le séparateur de sous-niveau MDL doit être "|" et non pas "\"
            IAttribute attr = systemDevice.extraDataParametersManager.GetAttribute(FDT_NAME);
            if(attr!=null)
            {
                // The trace is written only when the attribute exists.
                Trace.WriteLine("FdtToolIdentification:: GetFDTName() service: attribute: " + attr.Path + " value: " + attr.AsString());
                fdtName = attr.AsString();
            }

            // Always a single-element array; the element is empty when the attribute is missing.
            return new object[] { fdtName };
        }
          
    }
}
