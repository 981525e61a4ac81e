namespace Servo4.SketchViews.CodedViews.SIMCard
{
    using GUILibraryInterfaces.DialogBox;
    using GUILibraryInterfaces.UIPresenter;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Servo4UIMessagesLibrary.UISpecificMessages;

    partial class SIMCardPanel
    {
        #region Fields

        private readonly SIMCardPanelHmiPresenter hmiPresenter;

        private bool disableCopyFromCardToDeviceButton;
        private bool disableCopyFromDeviceToCardButton;
        private bool disableAllControls;
        private bool cardIsProtected;

        IContainer components = null;
        private SplitContainer SIMCardChildSplitterContainer;
        private GroupBox GrpWriteProtection;
        private Label lblWriteProtectionStatus;
        private Microsoft.VisualBasic.PowerPacks.ShapeContainer shapeContainer1;
        private Microsoft.VisualBasic.PowerPacks.LineShape lineShape1;
        private GroupBox grpFormattSimCard;
        private Syncfusion.Windows.Forms.ButtonAdv btnProtection;
        private Syncfusion.Windows.Forms.ButtonAdv btnFormattCard;
        private SplitContainer SIMCardMainSplitterContainer;
        private GroupBox GrpCopyData;
        private Syncfusion.Windows.Forms.ButtonAdv BtnCopyFromCardToDevice;
        private Syncfusion.Windows.Forms.ButtonAdv BtnIgnoreCard;
        private Syncfusion.Windows.Forms.ButtonAdv BtnCopyFromDeviceToCard;
        private PictureBox picBoxWriteProtection;
        private Label lblMemoryCardStatus;
        private Label label1;
        private SplitContainer SIMCardOuterSplitterPanel;
        private GroupBox GrpMemoryCardStatus;
        private Label MyNameSpace;

        #endregion

        #region Constructors

        /// <summary>
        /// Initialize a new instance of <see cref="SIMCardPanel"/> class.
        /// </summary>
        public SIMCardPanel()
        {
            base.panelId = "SIMCardPanel";            
            hmiPresenter = new SIMCardPanelHmiPresenter(this);            
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates<see cref="HMIPresenter"/> which is responsible for associating Widgets
        /// with the Parameter Model
        /// </summary>
        /// <param name="id">to distinguish the user control</param>
        /// <returns></returns>
        public override HMIPresenter CreateHMIPresenter(string id)
        {
            return hmiPresenter;
        }

        /// <summary>
        /// Passes the user data on to the base dialog box.
        /// </summary>
        /// <param name="userData">user data for the control.</param>
        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);
        }

        #endregion
    }
}
