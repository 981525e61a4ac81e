/*
 * Contract for a value-holding component of a command: Initialize and Release, enabled and
 * activated flags, a value read and written as an untyped object, a ValueChanged event, XML
 * configuration loading and a command tool.
 */
using System;
using System.Xml;

namespace DeviceView.CommandPanel.Commands.Generic.Component
{
    /// <summary>
    /// Defines notify value modification method.
    /// </summary>
    public delegate void ComponentValueChangedDelegate(object sender, EventArgs eventArguments);
    public interface IComponent : ICommandToolCustomer
    {
        void Initialize();
        void Release();

        bool Initialized { get;}
        bool Enabled { get;set;}
        bool Activated { get;set;}

        Object GetValueAsObject();
        bool SetValueFromObject(object sender, Object newValue);
		
        event ComponentValueChangedDelegate ValueChanged;
		
        void LoadConfiguration(XmlReader configurationReader);
    }
}
