using System.Drawing;
using System.Collections;
using System.Collections.Generic;

namespace DeviceView.CommandPanel.Commands.Generic.Switch
{
	/// <summary>
	/// This the class Command GUI title picture manager
	/// </summary>
	public class GraphicalInterfaceTitlePictureManagerDefault
	{
        #region Private fields
        /// <summary>
        /// Read without a null check in GetState and UpdateTitlePicture, so the constructor must
        /// receive a non-null interface.
        /// </summary>
        private readonly ISwitchCommandGraphicalInterface graphicalInterface;

        /// <summary>
        /// Null until set. With no dictionary, or no entry for the current state, the title picture
        /// is cleared.
        /// </summary>
        private IDictionary<SwitchCommandGraphicalState, Image> stateTitlePictures = null;
        
        private SwitchCommandGraphicalStateUpdateHandler titlePictureGraphicalStateUpdateHandler = null;

        private readonly TitlePictureUpdaterHandler titlePictureUpdaterHandler = null;
        #endregion
        
        #region Constructors
        /// <summary>
        /// Creates a new instance of the Gui Title picture manager
        /// </summary>
        /// <param name="graphicalInterface">Input - The gui interface that will be manage</param>
        /// <param name="titlePictureUpdaterHandler">Input - The method that will be called when the title picture is updated (event is applying on stateTitlePictures set accessor)</param>
        public GraphicalInterfaceTitlePictureManagerDefault(
            ISwitchCommandGraphicalInterface graphicalInterface,
            TitlePictureUpdaterHandler titlePictureUpdaterHandler)
        {
            this.graphicalInterface = graphicalInterface;
            this.titlePictureUpdaterHandler = titlePictureUpdaterHandler;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the state title pictures
        /// </summary>
        public IDictionary<SwitchCommandGraphicalState, Image> StateTitlePictures
        {
            get { return this.stateTitlePictures; }
            set
            {
                // The updater handler runs on every assignment, including reassigning the same
                // dictionary, so the new pictures show at once.
                this.stateTitlePictures = value;

                if (this.titlePictureUpdaterHandler != null)
                {
                    this.titlePictureUpdaterHandler();
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets the current state of the associate GUI interface manager
        /// </summary>
        /// <returns>Returns the current state of the associate GUI interface manager</returns>
        public SwitchCommandGraphicalState GetState()
        {
            // Flags are combined, so a dictionary key must equal the whole combination. For
            // example, a visible, enabled switch with only its first state visible, enabled and on
            // gives Visible | Enabled | FirstStateVisible | FirstStateEnabled | FirstStateOn.
            SwitchCommandGraphicalState state = SwitchCommandGraphicalState.NullState;

            if (this.graphicalInterface.Visible)
            {
                state |= SwitchCommandGraphicalState.Visible;
            }

            if (this.graphicalInterface.Enabled)
            {
                state |= SwitchCommandGraphicalState.Enabled;
            }

            if (this.graphicalInterface.FirstStateVisible)
            {
                state |= SwitchCommandGraphicalState.FirstStateVisible;
            }

            if (this.graphicalInterface.FirstStateEnabled)
            {
                state |= SwitchCommandGraphicalState.FirstStateEnabled;
            }

            bool isFirstStateToBeActivated = this.graphicalInterface.FirstStateIsActivated();
            if (isFirstStateToBeActivated)
            {
                state |= SwitchCommandGraphicalState.FirstStateOn;
            }

            if (this.graphicalInterface.SecondStateVisible)
            {
                state |= SwitchCommandGraphicalState.SecondStateVisible;
            }

            if (this.graphicalInterface.SecondStateEnabled)
            {
                state |= SwitchCommandGraphicalState.SecondStateEnabled;
            }

            bool isSecondStateToBeActivated = this.graphicalInterface.SecondStateIsActivated();
            if (isSecondStateToBeActivated)
            {
                state |= SwitchCommandGraphicalState.SecondStateOn;
            }


            return state;
        }

        /// <summary>
        /// This method update interface title picture
        /// </summary>
        public void UpdateTitlePicture()
        {
            // Get current command state
            SwitchCommandGraphicalState state = this.GetState();

            // If there is an 'UpdateState' method then use it
            if (this.TitlePictureGraphicalStateUpdateHandler != null)
            {
                // The handler can reduce the state before lookup, for example to NullState or with
                // the _Remove helpers, so fewer dictionary entries are needed.
                state = this.TitlePictureGraphicalStateUpdateHandler.Invoke(this, state);
            }

            // No matching entry leaves this null, which clears the picture on the interface.
            Image titlePicture = null;

            // If there are some state titles pictures for each system state.
            if (this.StateTitlePictures != null)
            {
                // See if the couple has been defined for the system state
                if (this.StateTitlePictures.ContainsKey(state))
                {
                    // Gets the command title picture from the system state
                    titlePicture = this.StateTitlePictures[state];
                }
            }

            // Set the graphical interface title picture
            this.graphicalInterface.TitlePicture = titlePicture;
        }

        #endregion

        #region Public delegate

        public delegate void TitlePictureUpdaterHandler();

        #endregion

        #region Events

        /// <summary>
        /// The title picture update
        /// </summary>
        public SwitchCommandGraphicalStateUpdateHandler TitlePictureGraphicalStateUpdateHandler { 
            get { return this.titlePictureGraphicalStateUpdateHandler; }
            set { this.titlePictureGraphicalStateUpdateHandler = value; } 
        }

        /// <summary>
        /// The title picture update handler
        /// </summary>
        /// <param name="sender">The sender of the update</param>
        /// <param name="state">The state of the Gui</param>
        /// <returns>Returns the new 'ui state' according to the properties (Enabled/Visible) of the GUI interface.</returns>
        public SwitchCommandGraphicalState TitlePictureGraphicalStateUpdateHandlerDefault(
            object sender, SwitchCommandGraphicalState state)
        {
            // If the GUI is not enabled
            if ((state & SwitchCommandGraphicalState.Enabled) == 0)
            {
                // Set the state to nullState.
                // No title picture will be found in dictionary as it is not defined there,
                // so a blank title picture (null) will be set to the Gui.
                state = SwitchCommandGraphicalState.NullState;
            }

            return state;
        }
        #endregion


        #region Public static method

        public static SwitchCommandGraphicalState _RemoveFirstStateData(
            SwitchCommandGraphicalState state)
        {
            // Clears only the three first-state bits. For example, Visible | Enabled |
            // FirstStateOn | SecondStateOn becomes Visible | Enabled | SecondStateOn.
            state &= ~(
                SwitchCommandGraphicalState.FirstStateEnabled |
                SwitchCommandGraphicalState.FirstStateOn |
                SwitchCommandGraphicalState.FirstStateVisible);

            return state;
        }

        public static SwitchCommandGraphicalState _RemoveSecondStateData(
            SwitchCommandGraphicalState state)
        {
            // Clears only the three second-state bits and keeps the first-state and overall bits.
            state &= ~(
                SwitchCommandGraphicalState.SecondStateEnabled |
                SwitchCommandGraphicalState.SecondStateOn |
                SwitchCommandGraphicalState.SecondStateVisible);

            return state;
        }

        #endregion
	}
}
