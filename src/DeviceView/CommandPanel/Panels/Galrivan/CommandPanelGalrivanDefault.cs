/*
 * Abstract command panel that builds the standard Galrivan command set. RegisterCommands creates
 * the activation, forward/reverse, run/stop, state, fault and reset commands with fixed ids and
 * the shared kernel, then hands each one to RegisterCommand. State and fault are two instances of
 * one report class, told apart only by their ids. Every id is a public constant except the
 * activation command's.
 */
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using DeviceView.CommandPanel.Commands.Generic;
using DeviceView.CommandPanel.Commands.Galrivan.ActivateCommandPanel;
using DeviceView.CommandPanel.Commands.Galrivan.ForwardReverse;
using DeviceView.CommandPanel.Commands.Galrivan.Reset;
using DeviceView.CommandPanel.Commands.Galrivan.RunStop;
using DeviceView.CommandPanel.Commands.Galrivan.SingleReport;

namespace DeviceView.CommandPanel.Panels.Galrivan
{
	/// <summary>
	/// Holds the standard Galrivan command set. Derived panels reach each command through the protected
	/// accessors below.
	/// </summary>
	public abstract class CommandPanelGalrivanDefault : CommandPanelGalrivanBase
	{
		#region Constants
		protected const string _ActivateCommandPanelCommandGalrivanId = "ActivateCommandGalrivan";
		public const string _RunStopCommandGalrivanId = "RunStopCommandGalrivan";
		public const string _ForwardReverseCommandGalrivanId = "ForwardReverseCommandGalrivan";
		public const string _ResetCommandGalrivanId = "ResetCommandGalrivan";
		public const string _StateCommandGalrivanId = "StateCommandGalrivan";
		public const string _FaultCommandGalrivanId = "FaultCommandGalrivan";
		#endregion

		#region Commands
		private ActivateCommandPanelCommandGalrivan activateCommandPanelCommand;
		private RunStopCommandGalrivan runStopCommand;
		private ForwardReverseCommandGalrivan forwardReverseCommand;
		private ResetCommandGalrivan resetCommand;
		/// <summary>
		/// Same class as faultCommand; only the id given at creation separates the two.
		/// </summary>
		private SingleReportCommandGalrivan stateCommand;
		private SingleReportCommandGalrivan faultCommand;
		#endregion
		#region Constructors
		/// <summary>
		/// Takes no kernel; RegisterCommands uses the inherited kernel when it creates the
		/// commands.
		/// </summary>
		public CommandPanelGalrivanDefault()
		{
		}
		#endregion

		#region Command registration
		/// <summary>
		/// All six commands are created and registered here, the activation command first. The
		/// accessors return null until this method has run.
		/// </summary>
		protected override void RegisterCommands()
		{
			activateCommandPanelCommand = new ActivateCommandPanelCommandGalrivan(_ActivateCommandPanelCommandGalrivanId, kernel);
			forwardReverseCommand = new ForwardReverseCommandGalrivan(_ForwardReverseCommandGalrivanId, kernel);
			runStopCommand = new RunStopCommandGalrivan(_RunStopCommandGalrivanId, kernel);
			stateCommand = new SingleReportCommandGalrivan(_StateCommandGalrivanId, kernel);
			faultCommand = new SingleReportCommandGalrivan(_FaultCommandGalrivanId, kernel);
			resetCommand = new ResetCommandGalrivan(_ResetCommandGalrivanId, kernel);

			// The accessors read the fields assigned above, so these calls must stay after the
			// creation lines.
			RegisterCommand(ActivateCommandPanelCommand);
			// Registration order differs from creation order: run/stop is registered before
			// forward/reverse, and reset before state and fault. Only these calls decide the order
			// in which RegisterCommand receives the commands.
			RegisterCommand(RunStopCommand);
			RegisterCommand(ForwardReverseCommand);
			RegisterCommand(ResetCommand);
			RegisterCommand(StateCommand);
			RegisterCommand(FaultCommand);
		}
		/// <summary>
		/// The accessors are read-only, and only RegisterCommands assigns the fields, so calling it
		/// again replaces all six with new instances.
		/// </summary>
		protected ActivateCommandPanelCommandGalrivan ActivateCommandPanelCommand
		{
			get
			{
				return activateCommandPanelCommand;
			}
		}
		protected RunStopCommandGalrivan RunStopCommand
		{
			get
			{
				return runStopCommand;
			}
		}
		protected ForwardReverseCommandGalrivan ForwardReverseCommand
		{
			get
			{
				return forwardReverseCommand;
			}
		}
		protected ResetCommandGalrivan ResetCommand
		{
			get
			{
				return resetCommand;
			}
		}
		protected SingleReportCommandGalrivan StateCommand
		{
			get
			{
				return stateCommand;
			}
		}
		protected SingleReportCommandGalrivan FaultCommand
		{
			get
			{
				return faultCommand;
			}
		}
		#endregion
	}
}
