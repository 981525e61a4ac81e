/*
 * Tool-using component with Initialize, Release and an Update refresh call.
 */
namespace DeviceView.CommandPanel.Commands.Generic.InterfaceComponent
{
    public interface IInterfaceComponent : ICommandToolCustomer
    {
        void Initialize();
        void Release();

        void Update();
    }
}
