// Stand-in for the COM interop interface IPropertyBag (UCOMIPropertyBag): named values a frame stores for a DTM.
namespace Jigfdt.COMInterop
{
    public interface UCOMIPropertyBag
    {
        void Read(string pszPropName, out object pVar, UCOMIErrorLog pErrorLog);
        void Write(string pszPropName, ref object pVar);
    }
}
