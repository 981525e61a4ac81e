using System.ComponentModel;
using System.Windows.Forms;
using GUILibraryInterfaces.Architecture;


namespace GUILibraryInterfaces.DialogBox
{
	/// <summary>
    /// Description résumée de PSDialogBoxStandard.
	/// </summary>
	public partial class PSDialogBoxStandard : PSDialogBoxGeneric
	{
		// Stop pressing key or click button
		protected const int WM_SYSKEYDOWN = 0x0104;
        protected const int WM_SYSKEYUP   = 0x0105;
        protected const int WM_KEYDOWN    = 0x0100;
        protected const int WM_KEYUP      = 0x0101;
        public const int SC_CLOSE         = 0xF060;
        protected const int WM_SYSCOMMAND = 0x112;
        
        public const int BUTTON_DIALOG_CLICKED_INDEX = 0;

		public PSDialogBoxStandard()
		{
			//
			// Requis pour la prise en charge du concepteur Windows Form
			//
			InitializeComponent();

			// Subscribing here sends every command bar button press to the virtual
			// OnButtonClicked, so overrides see all clicks, including Help.
			commandBar.ButtonClickedEvent += new CommandBar.CommandBarActionHandler(OnButtonClicked);
		}

		/// <summary>
		/// Nettoyage des ressources utilisées.
		/// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
                }
			}
			base.Dispose(disposing);
		}

        #region Widget behavior
        /// <summary>
        /// This function is necesssary because results and Dialog box title are not 
        /// refreshed correctly when the dialog box is call many times
        /// </summary>
        /// <param name="context"></param>
        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);

            if (Result != null)
            {
                // Slot 0 holds the clicked button index. Resetting it to 0 (cancel) means a dialog
                // box shown again reads as cancelled until a button is pressed.
                Result[0] = 0;
            }
        }

        /// <summary>
        /// Gets or sets the predefined buttons of the command bar
        /// </summary>
        [Description("Predefined DialogResult Box")]
        [Category("PSSettings")]
        public DialogBoxStyle DialogBoxStyle
        {
            get { return commandBar.DialogBoxStyle; }
            set { commandBar.DialogBoxStyle = value; }
        }

		#endregion

        #region Notify
        // Notes : Button click indexes are cancel (0) ok (1) help (2)
		
        /// <summary>
		/// To override by inheritance
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="result"></param>
        protected virtual void OnButtonClicked(object sender, int result)
		{
			bool bCloseDialogBox  = false;

			// The raw index is stored before dispatch, so an index other than 0, 1 or 2 is still
			// recorded while the dialog stays open.
			Result[0] = result;
			switch (result)
			{
				case 1: // Ok
					// The dialog closes after OK only when ValidateDialog returns true.
					bCloseDialogBox = ValidateDialog();
					break;

				case 0:	// Cancel 
					bCloseDialogBox = true;
					CancelOrCloseDialog();
					break;
			
				case 2:	// Help
					// Help always leaves the dialog box open.
					bCloseDialogBox = false;
					HelpDialog();
					break;
				
				default :
					break;
			}
			if (bCloseDialogBox)
			{
				CloseDialogBox();
			}
		}

		/// <summary>
        /// To override by inheritance
		/// </summary>
        protected virtual bool ValidateDialog()
		{
            return true;
		}

        /// <summary>
        /// To override by inheritance
        /// </summary>
        protected virtual void CancelOrCloseDialog()
        {
        }

		/// <summary>
		/// To override by inheritance
		/// </summary>
        protected virtual void HelpDialog()
		{
		}

		#endregion

        #region Inetrnal Properties
        public CommandBar CommandBar
        {
            get { return commandBar; }
        }        
        #endregion

	}

}
