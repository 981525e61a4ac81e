/*
 * Exposes two COM-visible classes for Lexium28: a kernel derived from DtmWrapper that supplies its
 * identifiers and archive list through overrides, and an empty ActiveX class derived from
 * HMIActiveX. The kernel points to the ActiveX class by its ProgId string.
 */
using System;
using System.Runtime.InteropServices;
using TechnologicalKernel.DtmCore;
using TechnologicalKernel.Functions;

namespace Lexium28DTM.Kernel
{
    /// <summary>
    /// Основной класс реализации DTM.
    /// </summary>
    [ComVisible(true)]
    [Guid("F66DE11E-A1CB-456b-A914-02B51ACB6175")]
    [ProgId("Lexium28")]
    public class Lexium28DTMKernel : DtmWrapper
    {
        #region Поля и свойства

        #region Реализация абстрактных свойств
        /// <summary>
        /// ProgID ActiveX.
        /// </summary>
        public override string GetActiveXProgId()
        {
            // This string must equal the ProgId attribute on Lexium28ActiveX below, or the
            // kernel's reference no longer matches that class.
            return "Lexium28.ActiveX";
        }

        /// <summary>
        /// GUID ActiveX.
        /// </summary>
        public override string GetActiveXGuid()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Идентификатор приложения.
        /// </summary>
        protected override string GetAppId()
        {
            // Same text as this class's own ProgId attribute.
            return "Lexium28";
        }

        protected override object[] GetArchiveList()
        {
            // The first element is a boolean flag and the second the archive file name, in that
            // order.
            return new object[] {false, "data.zip"};
        }

        #endregion
        #endregion
    }

    /// <summary>
    /// Класс, реализующий ActiveX-интерфейс для DTM.
    /// </summary>
    [ComVisible(true)]
    [Guid("99ABFD68-EEDF-4671-B3C5-1EAB01727844")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ProgId("Lexium28.ActiveX")]
    public class Lexium28ActiveX : HMIActiveX
    {
    }
}
