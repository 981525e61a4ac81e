/*
 * Obsolete button layouts for safety popups; the Obsolete error flag makes any use of this type
 * fail to compile.
 */
using System;

namespace GUIDeviceLibrary.SafetyPopup
{
    [Obsolete("Use the DD.FM.Architecture.SafetyParams.ePopupButtonType type instead of this type",true)]
    public enum ePopupButtonType
    {
        Ok_Cancel,
        AltF_Cancel,
        Ok
    }
}
