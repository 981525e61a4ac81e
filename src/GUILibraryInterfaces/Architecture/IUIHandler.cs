using GUILibraryInterfaces.LinkerWidgetToPM;
using GUILibraryInterfaces.Common;

namespace GUILibraryInterfaces.Architecture
{
    /// <summary>
    /// Callback target given to widgets through SetPropertiesSubscriber and SetActionSubscriber.
    /// Widgets call it on property changes and on user actions.
    /// </summary>
    public interface IUIHandler
    {
        /// <summary>
        /// Called when a widget attribute is change by external
        /// </summary>
        /// <param name="widget">widget which has an attribute modified</param>
        /// <param name="propertyName">name of the attribute modified</param>
       void OnWidgetPropertyChanged(IWidgetControl widget, string propertyName);


       /// <summary>
       /// Called when the widget has received an action from user (input transition)
       /// </summary>
       /// <param name="widget">widget  which has received the action</param>
       /// <param name="eventName">>The unique name of the action received</param>
       /// <param name="action"></param>
       void OnWidgetAction(IActionsControl widget, string eventName, ActionProperty action);

       /// <summary>
       /// Declared as object, not string, so callers must cast the path.
       /// </summary>
       object GetFullAbsoluteBinPath();
    }
}
