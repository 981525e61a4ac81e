/*
 * Obsolete safety levels for popups; any use fails to compile because of the Obsolete error flag.
 */
using System;

namespace GUIDeviceLibrary.SafetyPopup
{
    [Obsolete("Use the DD.FM.Architecture.SafetyParams.eSafetyType type instead of this type",true)]
    public enum eSafetyType { Danger, Warning, Caution, CautionWithoutExclam }
}
