/*
 * Gives the base forward/reverse command the root node name for this command's configuration and
 * an absolute path to its schema file. The constructor stores the root name. The overridden getter
 * resolves the relative schema path through Tool each time it is read.
 */
using ArchitectureLayer.Architecture;

namespace DeviceView.CommandPanel.Commands.Galrivan.ForwardReverse
{
	public class ForwardReverseCommandGalrivan : Standard.ForwardReverse.ForwardReverseCommandBase
	{
		#region Private senders

		private const string _FunctionNameConfigurationXsdFilePath = "ConfigurationXsdFilePath";

		private const string _ErrorMsgNoTool = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";

		#endregion

		#region Public senders

		/// <summary>
		/// Data Identifier for state to forward
		/// </summary>
		public const string _ForwardStateCommandDataId = "ForwardReverseCommand.State";

		#endregion

		#region Private properties

		/// <summary>
		/// Configuration path
		/// </summary>
		private const string _CommandConfigurationXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Commands\Galrivan\ForwardReverse\ForwardReverseCommandGalrivanConfigurationSchema.xsd";

		private const string _RootXmlNodeName = "ForwardReverseCommandGalrivanConfiguration";
		#endregion

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="commandId">command Id</param>
		public ForwardReverseCommandGalrivan(string commandId, IKernel kernel) : base(commandId, kernel)
		{
			ConfigurationRootNodeName = _RootXmlNodeName;
		}

		#endregion

		protected override string ConfigurationXsdFilePath
		{
			get
			{
				string absolutePath = null;

				// Without a Tool there is nothing to resolve the relative path against, so the
				// getter returns null instead of throwing.
				if (Tool != null)
				{
					// The relative schema path is passed with a null first argument and comes back
					// as a full absolute path.
					absolutePath = Tool.GetFullAbsoluteDataPath(null, _CommandConfigurationXsdPath);
				}

				return absolutePath;
			}
		}
	}
}
