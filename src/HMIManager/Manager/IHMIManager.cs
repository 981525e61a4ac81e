using System;
using ArchitectureLayer;
using GUILibraryInterfaces.LinkerWidgetToPM;
using GUILibraryInterfaces.Common;

namespace HMIManager.Manager
{
    /// <summary>
    /// HMIManager interface
    /// </summary>
    public interface IHMIManager
    {
        /// <summary>
        /// Call Kernel uppon an action.
        /// </summary>
        /// <param name="widget">Widget that request the action.</param>
        /// <param name="eventName">Event resquesting the action.</param>
        /// <param name="action">Action to do.</param>
        void ExecuteAction(IActionsControl widget, String eventName, ActionProperty action);
        /// <summary>
        /// Returned as object; callers call ToString() to use it as a folder path.
        /// </summary>
        object GetFullAbsoluteBinPath();
    }
}
