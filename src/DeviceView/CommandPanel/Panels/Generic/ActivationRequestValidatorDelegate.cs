/*
 * Callback taking the requested activate flag and returning a bool verdict.
 */
namespace DeviceView.CommandPanel.Panels.Generic
{
    public delegate bool ActivationRequestValidatorDelegate(bool activate);
}
