/*
 * Drives jog motion of the drive from two press-and-hold buttons and a speed editor. Pressing or
 * releasing a button, or editing the speed, enqueues a JogCommand. ProcessCommands keeps at most
 * one asynchronous parameter download in flight. The panel is its own download callback:
 * NotifyDownloadFinished lowers the busy flag and sends the next entry, so commands reach the
 * device in the order they were queued. The invert checkbox swaps the direction each button
 * requests.
 */
namespace Servo4.OpModes
{
    using static GUILibraryInterfaces.Common.PropertyModel;
    using Servo4CommandServices;
    using Servo4CommandServices.Constants;
    using Servo4GraphicControls.Base;
    using Servo4GraphicControls.Button;
    using Servo4GraphicControls.Edit;
    using Servo4GraphicControls.Radio;
    using Servo4utils;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using ParametersManager.Valorizations.Attributes;

    /// <summary>
    /// Pannello di comando del movimento JOG.
    /// </summary>
    public partial class JogPanel : OpModePanel, IDownloadFinishedHandler
    {
        /// <summary>
        /// Attributo di velocita' JOG.
        /// </summary>
        private IAttribute SpeedJOGAttribute;

        /// <summary>
        /// Attributo di comando JOG.
        /// </summary>
        private IAttribute CommandJOGAttribute;

        /// <summary>
        /// Flag indicante se si sta gia' processando un comando JOG.
        /// </summary>
        private volatile bool processingCommand = false;

        /// <summary>
        /// Elenco delle azioni pendenti da inviare/completare.
        /// </summary>
        private readonly Queue<JogCommand> actionsInProgress = new Queue<JogCommand>();

        /// <summary>
        /// Bottone della piramide di tipo <<.
        /// </summary>
        private ButtonControl toLeftButton;

        /// <summary>
        /// Bottone della piramide di tipo >>.
        /// </summary>
        private ButtonControl toRightButton;

        public JogPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Drops queued commands and detaches the four handlers attached in
        /// CompleteProceedButtonsInitialization. Removal with a newly built delegate works because
        /// delegates compare by target and method. Nulling the attributes makes the next
        /// InitializeFromConf look them up again.
        /// </summary>
        public override void Destroy()
        {
            actionsInProgress.Clear();

            if (toLeftButton != null)
            {
                toLeftButton.button.Pressed -= new PressableButton.ButtonEvent(toLeftButton_Pressed);
                toRightButton.button.Pressed -= new PressableButton.ButtonEvent(toRightButton_Pressed);

                toRightButton.button.Released -= new PressableButton.ButtonEvent(RightOrLeftButton_Released);
                toLeftButton.button.Released -= new PressableButton.ButtonEvent(RightOrLeftButton_Released);

                toLeftButton = null;
                toRightButton = null;
            }

            SpeedJOGAttribute = null;
            CommandJOGAttribute = null;

            base.Destroy();
        }

        /// <summary>
        /// Attributes are looked up only while null, so repeated calls keep the first ones found
        /// until Destroy clears them. The speed editor is bound only when the speed attribute's
        /// parent is an IParameter.
        /// </summary>
        public override void InitializeFromConf(ParametersManager.Valorizations.Configurations.IConfiguration opModeConf,
                                                ICommandPanel cmdPanel,
                                                ICommandManager cmdManager)
        {
            // invocazione comportamento base
            base.InitializeFromConf(opModeConf, cmdPanel, cmdManager);

            // riferimenti agli attributi
            if (SpeedJOGAttribute == null)
            {
                // ottengo il valore del passo in steps/s
                SpeedJOGAttribute = cmdManager.DriveDevicePM.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_P4_05|ATB#Value");
                // colloco il controllo
                if (SpeedJOGAttribute != null && SpeedJOGAttribute.Parent is ParametersManager.Valorizations.Parameters.IParameter)
                {
                    // inizializzo il controllo
                    stepInControl.InitializeFromParameter(SpeedJOGAttribute.Parent as ParametersManager.Valorizations.Parameters.IParameter);
                }
            }

            if (CommandJOGAttribute == null)
            {
                CommandJOGAttribute = cmdManager.DriveDevicePM.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_25|ATB#Value");
            }

            // Discards entries left from an earlier session.
            actionsInProgress.Clear();
        }

        /// <summary>
        /// Inizializza i bottoni comando del pannello.
        /// </summary>
        protected override void CompleteProceedButtonsInitialization()
        {
            // invocazione comportamento base
            base.CompleteProceedButtonsInitialization();

            // reperimento riferimenti agli elementi
            toLeftButton = proceedButtons["<"];
            // Both "<" and ">" keys must exist in proceedButtons.
            toRightButton = proceedButtons[">"];

            // attachment agli eventi significativi
            toRightButton.button.Pressed += new PressableButton.ButtonEvent(toRightButton_Pressed);
            toLeftButton.button.Pressed += new PressableButton.ButtonEvent(toLeftButton_Pressed);

            // Both buttons share one release handler, so releasing either one stops the jog the
            // same way.
            toRightButton.button.Released += new PressableButton.ButtonEvent(RightOrLeftButton_Released);
            toLeftButton.button.Released += new PressableButton.ButtonEvent(RightOrLeftButton_Released);
        }

        protected override TableLayoutPanel GetPanelLayout()
        {
            return controlsLayout;
        }

        /// <summary>
        /// Sends the head of the queue unless a download is already running. The flag is raised
        /// before the queue is checked and stays raised for the whole download. Only
        /// NotifyDownloadFinished or an empty queue lowers it. Example: press right, then edit the
        /// speed at once. Forward is downloaded while the speed entry waits, and the completion
        /// callback sends it next.
        /// </summary>
        private void ProcessCommands()
        {
            if (!processingCommand)
            {
                processingCommand = true;

                if (actionsInProgress.Count > 0)
                {
                    var command = actionsInProgress.Dequeue();

                    // A None entry is a speed change: only the speed attribute is downloaded, with
                    // the value it holds at that moment. Any other entry first writes its enum
                    // value as a ushort into the command attribute.
                    if (command.command == Servo4Constants.JOG.Activate.None)
                    {
                        commandManager.DownloadParameterAsynchronously(SpeedJOGAttribute, this);
                    }
                    else
                    {
                        CommandJOGAttribute.ChangeFrom(this, (ushort)command.command);
                        commandManager.DownloadParameterAsynchronously(CommandJOGAttribute, this);
                    }
                }
                else
                {
                    processingCommand = false;
                }
            }
        }

        private void stepInControl_ValueChanged()
        {
            // The value attribute must hold a boxed uint; unboxing any other type throws
            // InvalidCastException.
            uint speedValue = (uint)stepInControl.ValueAttribute.AsObject();
            actionsInProgress.Enqueue(new JogCommand { command = Servo4Constants.JOG.Activate.None, speed = speedValue });
            ProcessCommands();
        }

        /*
         * Bottone di sinistra premuto
         * */

        private void toLeftButton_Pressed()
        {
            var speedValue = (uint)stepInControl.ValueAttribute.AsObject();
            // Unchecked gives Backward for the left button; checked gives Forward.
            if (directionInvertCheckBox.Checked)
            {
                // enable forward
                actionsInProgress.Enqueue(new JogCommand { command = Servo4Constants.JOG.Activate.Forward, speed = speedValue });
            }
            else
            {
                // enable backward
                actionsInProgress.Enqueue(new JogCommand { command = Servo4Constants.JOG.Activate.Backward, speed = speedValue });
            }
            ProcessCommands();
        }

        /*
         * Bottone di destra premuto
         * */

        private void toRightButton_Pressed()
        {
            var speedValue = (uint)stepInControl.ValueAttribute.AsObject();
            // Mirror of the left button: unchecked gives Forward, checked gives Backward.
            if (directionInvertCheckBox.Checked)
            {
                // enable backward
                actionsInProgress.Enqueue(new JogCommand { command = Servo4Constants.JOG.Activate.Backward, speed = speedValue });
            }
            else
            {
                // enable forward
                actionsInProgress.Enqueue(new JogCommand { command = Servo4Constants.JOG.Activate.Forward, speed = speedValue });
            }
            ProcessCommands();
        }

        /*
         * Bottoni a piramide rilasciati
         * */

        protected void RightOrLeftButton_Released()
        {
            var speedValue = (uint)stepInControl.ValueAttribute.AsObject();
            
            // Clearing first drops press or speed entries not yet sent. Example: press right and
            // release before the Forward download finishes. Forward still completes, then the
            // callback sends Disabled.
            actionsInProgress.Clear();
            actionsInProgress.Enqueue(new JogCommand { command = Servo4Constants.JOG.Activate.Disabled, speed = speedValue});

            ProcessCommands();
        }

        private class JogCommand
        {
            public Servo4Constants.JOG.Activate command;
            public uint speed;
        }

        #region IDownloadFinishedHandler Members

        /// <summary>
        /// Runs after each download, successful or not, so a failed write does not stall the queue.
        /// </summary>
        public void NotifyDownloadFinished(IAttribute localAttribute, bool downloadSuccessful)
        {
            processingCommand = false;
            ProcessCommands();
        }

        #endregion
    }
}
