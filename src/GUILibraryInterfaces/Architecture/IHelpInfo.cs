using System.Windows.Forms;

namespace GUILibraryInterfaces.Architecture
{
	#region IHelpInfo
    public delegate void ActionEventHandler(string topicId);

	/// <summary>
	/// ActionEvents handlers receive the help topic id as a string.
	/// </summary>
	public interface IHelpInfo
	{
		event ActionEventHandler ActionEvents;
		void OnActionChnage(string topicId);

	}
	#endregion // IHelpInfo

	#region IHelpManager

	/// <summary>
	/// Both ShowHelp overloads must be implemented. Only the one without a Control reports a
	/// result.
	/// </summary>
	public interface IHelpManager
	{
		/// <summary>
		/// This method has been modified from HMI4 core : it is not used anymore
		/// It may be used for similar purpose
		/// </summary>
		///<param name="deviceID">The id of the topic to be displayed. This id is the name of .hlp file</param>
        /// <returns></returns>	
		bool ShowHelp(string deviceID);
				
		void ShowHelp(Control control,string deviceID);
		object GetFromExtraDataPM(string attributeFullPath);
	}
	#endregion // IHelpManager
}
