/*
 * Holds what a device view command panel needs: an owning architecture element, a kernel, a
 * string-keyed dictionary of commands and a string-keyed dictionary of command data, all set
 * through properties and null until then. The kernel must be set before DisplayModalDialogBox is
 * called, because that method reads its elements provider directly. The two path methods instead
 * return null when no kernel is set. Dialogs are shown by handing them to a functions manager
 * brick that the kernel provides, and the exit code is read from the array it returns.
 */
using System.Collections.Generic;

using ArchitectureLayer.Architecture;

namespace DeviceView.CommandPanel.Panels.Generic
{
    /// <summary>
    /// This class can be used to manage a device view command panel.
    /// </summary>
    public class DefaultCommandTool : ICommandTool
    {
        #region API
        #region ArchitectureElementOwner
        /// <summary>
        /// This property allows accessing the architecture element that owns the command panel.
        /// </summary>
        public ArchitectureLayer.Architecture.IArchitectureElement ArchitectureElementOwner
        {
            set
            {
                architectureElementOwner = value;
            }
            get
            {
                return architectureElementOwner;
            }
        }
        #endregion

        #region Kernel
        /// <summary>
        /// This property allow accessing the kernel used in the command panel.
        /// </summary>
        public IKernel Kernel
        {
            set
            {
                kernel = value;
            }
            get
            {
                return kernel;
            }
        }
        #endregion

        #region DisplayModalDialogBox
        /// <summary>
        /// This method can be use to display a modal dialog boxe in the main application frame.
        /// </summary>
        /// <returns>The exit code of the dialog box, or 0 if no functions manager brick is available</returns>
        public int DisplayModalDialogBox(string panelId, params object[] userData)
        {
            // Stays 0 when no functions manager brick is found, which gives the documented
            // fallback result.
            int exitCode = 0;

            IList<RENLAVO.FM.Architecture.FunctionsManagerBrick> functionsManagerBricks =
                                                        kernel.ElementsProvider.GetElements<RENLAVO.FM.Architecture.FunctionsManagerBrick>();

            // When several bricks are returned, only the first is used. An empty list skips the
            // dialog call entirely.
            if (functionsManagerBricks.Count > 0)
            {
                RENLAVO.FM.Architecture.FunctionsManagerBrick functionsManagerBrickPlayingTheFunction = functionsManagerBricks[0];

                object[] returns;
                returns = functionsManagerBrickPlayingTheFunction.DisplayComplexDialogBox(panelId, userData);
                // Reads element _UserChoiceIndex (0) of the returned array. The cast requires that
                // element to be a boxed int.
                exitCode = (int)returns[_UserChoiceIndex];
            }

            return exitCode;
        }
        #endregion
        #endregion

        #region Commands
        /// <summary>
        /// The setter stores the given dictionary reference as is, so later changes the caller
        /// makes to it are seen through this property.
        /// </summary>
        public IDictionary<string, ICommand> Commands
        {
            get
            {
                return commands;
            }
            set
            {
                commands = value;
            }
        }
        #endregion

        #region CommandData
        public IDictionary<string, object> CommandData
        {
            get
            {
                return commandData;
            }
            set
            {
                commandData = value;
            }
        }
        #endregion

        #region Internal
        #region GetFullAbsoluteDataPathFromCommandPanelOwner
        /// <summary>
        /// Resolves the relative path against ArchitectureElementOwner, so the owner should be set
        /// first. Returns null when no kernel has been set.
        /// </summary>
        public string GetFullAbsoluteDataPathFromCommandPanelOwner(string dataRelativePath)
        {
            string fullAbsoluteDataPath = null;

            if (kernel != null)
            {
                fullAbsoluteDataPath = kernel.GetFullAbsoluteDataPath(ArchitectureElementOwner, dataRelativePath);
            }

            return fullAbsoluteDataPath;
        }
        #endregion

        #region GetFullAbsoluteDataPath
        /// <summary>
        /// Same resolution as the owner-based method, but against a caller-supplied element.
        /// </summary>
        public string GetFullAbsoluteDataPath(ArchitectureLayer.Architecture.IArchitectureElement archiElement, string dataRelativePath)
        {
            string fullAbsoluteDataPath = null;

            if (kernel != null)
            {
                fullAbsoluteDataPath = kernel.GetFullAbsoluteDataPath(archiElement, dataRelativePath);
            }

            return fullAbsoluteDataPath;
        }
        #endregion
        #endregion

        #region Error messages
        /// <summary>
        /// Format strings with two placeholders each.
        /// </summary>
        private const string _ErrorMsgNoKernelProvided = "{0}-{1} : no Kernel has been provided. Use the \"Kernel\" accessor.";
        private const string _ErrorMsgCanNotGetAFunctionsManagerBrick = "{0}-{1} : can not get a functions manager brick";
        #endregion

        #region Functions manager
        /// <summary>
        /// Public position, inside the array returned by DisplayComplexDialogBox, of the user's
        /// choice.
        /// </summary>
        public const int _UserChoiceIndex = 0;
        private const string _FunctionNameDisplayModalDialogBox = "DisplayModalDialogBox";
        private const string _FunctionNameGetFullAbsoluteDataPathFromCommandPanelOwner = "GetFullAbsoluteDataPathFromCommandPanelOwner";
        #endregion

        #region Variables
        /// <summary>
        /// Backing field for Kernel. DisplayModalDialogBox needs it set, while the path methods
        /// check it for null.
        /// </summary>
        private ArchitectureLayer.Architecture.IKernel kernel;

        private IDictionary<string, ICommand> commands;
        private IDictionary<string, object> commandData;

        private ArchitectureLayer.Architecture.IArchitectureElement architectureElementOwner;
        #endregion
    }
}
