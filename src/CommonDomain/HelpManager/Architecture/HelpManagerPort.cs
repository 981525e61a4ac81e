using ArchitectureLayer.Architecture;
using CommonDomain.HelpManager.Common;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace CommonDomain.HelpManager.Architecture
{
    /// <summary>
    /// "HelpManagerPort" of the help manager brick. The bricks register their help model
    /// (model "Help": one configuration per help id, holding the attributes HelpFile, HelpContext
    /// and NavigationType) in the help parameters manager; GetHelpData reads them back.
    /// </summary>
    public class HelpManagerPort : FunctionalPort, IHelpManagerPort
    {
        private readonly HelpManagerBrick helpManagerBrick;

        public HelpManagerPort(IArchitectureElement owner) : base(owner)
        {
            this.helpManagerBrick = (HelpManagerBrick)owner;
        }

        protected override void DoRelease()
        {
        }

        public void RegisterHelp(IArchitectureElement owner, string helpModel, string helpProvider)
        {
            if (!string.IsNullOrEmpty(helpModel))
                helpManagerBrick.parametersManager.LoadModelFromResource(helpModel, helpProvider);
        }

        /// <summary>
        /// Returns { help file, navigation type, context, MIME type } for a help id, or null when
        /// the help model holds no file for it.
        /// </summary>
        public object[] GetHelpData(string deviceID)
        {
            IParametersManagerPort helpPM = helpManagerBrick.parametersManager;
            string configurationPath = "MDL#" + Constants._HELPMODEL_ID + "|CFG#" + deviceID + "|ATB#";
            IAttribute helpFile = helpPM == null ? null : helpPM.GetAttribute(configurationPath + Constants._HELPFILE_ATTRIBUTE_ID);
            if (helpFile == null || string.IsNullOrEmpty(helpFile.AsString()))
                return null;

            IAttribute helpContext = helpPM.GetAttribute(configurationPath + Constants._HELPCONTEXT_ATTRIBUTE_ID);
            IAttribute navigationType = helpPM.GetAttribute(configurationPath + Constants._NAVIGATION_TYPE_ATTRIBUTE_ID);
            return new object[]
            {
                helpFile.AsString(),
                navigationType == null ? Constants._NAVIGATION_TYPE_TOPICID.ToString() : navigationType.AsString(),
                helpContext == null ? string.Empty : helpContext.AsString(),
                "application/" + Utilities.GetFileExtension(helpFile.AsString())
            };
        }
    }
}
