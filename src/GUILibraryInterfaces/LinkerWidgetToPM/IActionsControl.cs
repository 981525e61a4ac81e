using System.Collections.Generic;

using GUILibraryInterfaces.Common;
using GUILibraryInterfaces.Architecture;
namespace GUILibraryInterfaces.LinkerWidgetToPM
{
	/// <summary>
	/// Widgets which will send an action will have a dictionnary of all theirs actions linked with what'll be send
	/// to presentation manager. This interface will be used for thos widgets.
	/// 
	/// GetEventActionsList : get all actions names of their widget
	/// SetActionSubscriber : to inform the widget which object it have to notify if one of theirs actions is activate
	/// </summary>
	public interface IActionsControl
	{
        /// <summary>
        /// get the list of all actions of a widget
        /// </summary>
        /// <returns></returns>
        Dictionary<string, ActionProperty> GetEventActionsList();

		/// <summary>
		/// Set IUIHandler
		/// </summary>
        /// <param name="handlerIUIOccured"></param>
        void SetActionSubscriber(IUIHandler handlerIUIOccured);
	}
}
