using System;

using GUILibraryInterfaces.LinkerWidgetToPM;
using GUILibraryInterfaces.Architecture;
using GUILibraryInterfaces.UIPresenter;

namespace GUILibraryInterfaces.BaseClassContainer
{
	/// <summary>
	/// Interface to implement to bean in charge of hmi display.
	/// This bean is depending on gui framework used.
	/// </summary>
    public interface IPanelContainer : IWidgetControl, IUICulture , Linker.ILinkerOwner
    {
        /// <summary>
        /// Gets or Sets PanelContainer owner.
        /// </summary>
        IPanelContainerOwner PanelContainerOwner { get; set; }

        /// <summary>
        /// Builds layout from definition in file contained in directory defined in manager.
        /// Specific implementation should pass in parameter a BuildLayoutArgs object:
        ///     index 0 = specific implementation manager.
        ///     index 1 = resource file name (String)
        /// </summary>
        /// <param name="context"></param>
        void BuildLayout(String context);

        /// <summary>
        /// Destroys all layout widgets from layout
        /// </summary>
        void DestroyLayout() ;

        /// <summary>
        /// Unloads the container. It calls Release presenter method and PanelContainerOwner.UnloadLayout.
        /// </summary>
        void Unload() ;

        /// <summary>
        /// Only a getter is declared, so callers cannot set this flag; the container is unloaded
        /// through Unload.
        /// </summary>
        bool IsUnloaded { get; }

	    /// <summary>
	    /// Indicates that container can be set visible or invisible
	    /// </summary>
	    bool Visible { get; set; }

	    /// <summary>
	    /// If true, it indicate that hmi framewprk can destroy the container else, it cannot
	    /// </summary>
	    bool CanBeClosed { get; set; }

	    /// <summary>
	    /// If true, a warning must appear when container is about to closed
	    /// </summary>
	    bool DisplayWarningBeforeClosing { get; set; }

	    /// <summary>
	    /// Is called when the container is about to be unloaded. If true, unloads else it doesn't.
	    /// </summary>
	    /// <returns></returns>
	    bool BeforeClosing() ;

	    /// <summary>
	        /// Allows to set presenter properties to presenter from hmi persistent xml file.
	        /// </summary>
	        /// <param name="propertyName"></param>
	        /// <param name="propertyValue"></param>
        void SetPresenterProperty(string propertyName, string propertyValue);

        /// <summary>
        /// Takes the value as a string, as SetPresenterProperty does, so values of other types must
        /// be converted by the caller.
        /// </summary>
        void OnPresenterPropertyChanged(string propertyName, string propertyValue);

        /// <summary>
        /// The returned presenter is created for the given panel id.
        /// </summary>
        HMIPresenter CreateHMIPresenter(String panelId);
    }
}
